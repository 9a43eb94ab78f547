/*
 * Maps the client database's User row to an Entity Framework entity and finds the row for the
 * signed-in Windows account. GetCurrent(context, createUser) caches the lower-cased Windows
 * identity name in a static field, loads the user rows and matches them case-insensitively. On any
 * failure it logs and, if asked, inserts a new row holding only the Windows name. The
 * parameterless GetCurrent returns ClientEntities.LoggerUser when that is set; otherwise it opens
 * its own context, looks up without creating, and detaches the result. Each property setter
 * reports the change before and after assigning, so the owning context tracks edits.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Xml.Serialization;

namespace LantaZo
{
    /// <summary>
    /// Provides methods and parameter refinements for the client users resource type.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "ClientModel", Name = "User")]
    public class User : EntityObject
    {
        /// <summary>
        /// Backing fields for the mapped columns; the three nullable flags are not set by
        /// CreateUser, so a newly created user starts with all three null.
        /// </summary>
        private long _UserId;
        private string _UserName_OS;
        private string _AccountUUID;
        private string _ClientUUID;
        private byte[] _Certificate;
        private bool? _NotifyHotSwapEvents;
        private bool? _LoggingEventViewer;
        private bool? _SetupWizardComplete;

        /// <summary>
        /// Gets the current user.
        /// </summary>
        /// <param name="clientContext">The client context.</param>
        /// <param name="createUser">if set to <c>true</c> [create user record].</param>
        /// <returns>A user object.</returns>
        public static User GetCurrent(ClientEntities clientContext, Boolean createUser)
        {
            // Only assigned on the creation path; the lookup path returns directly.
            User user;
            try
            {
                ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Retrieving current user record", null);
                // The name is computed once and then reused for the life of the process, since
                // nothing in this class resets it.
                if (UserName == null)
                    UserName = WindowsIdentity.GetCurrent().Name.ToLowerInvariant();
                // ToList brings every user row into memory before comparing, and both sides are
                // lower-cased, so "DOMAIN\Bob" matches a stored "domain\bob". First throws when
                // nothing matches, which sends an empty table or a missing row into the catch
                // below.
                return clientContext.User.ToList().First(u => u.UserName_OS.ToLowerInvariant() == UserName);
            }
            catch (Exception ex)
            {
                // Every failure in the lookup reaches this point, whether no row matched or
                // something else threw, and is logged at INFO.
                ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Current user does not have database record", ex);
                if (createUser)
                {
                    // Create new record
                    ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Creating new user record", null);
                    // Stores the Windows name in its original case rather than the lower-cased
                    // cached name, which still matches later because the lookup lower-cases both
                    // sides. The UUIDs are empty strings and the certificate is a zero-length
                    // array, which satisfies the non-nullable columns.
                    user = User.CreateUser(0, WindowsIdentity.GetCurrent().Name, "", "", new byte[0]);
                    clientContext.AddToUser(user);
                    // Runs outside the try, so a failed insert propagates to the caller instead of
                    // returning null.
                    clientContext.SaveChanges();
                    return user;
                }
                // No matching row and creation not requested.
                return null;
            }
        }

        /// <summary>
        /// Gets the current user.
        /// </summary>
        /// <returns>A user object.</returns>
        public static User GetCurrent()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Retrieving current user record without context", null);
            User user = null;
            try
            {
                // A user already stored in LoggerUser is returned as is, without any database
                // access.
                user = ClientEntities.LoggerUser;
                if (user == null)
                {
                    using (ClientEntities clientContext = ClientEntities.ConnectToModel())
                    {
                        // Passing false means a missing row yields null here instead of a new row
                        // being inserted.
                        user = User.GetCurrent(clientContext, false);
                        // Detaching lets the returned entity be used after the context is disposed
                        // at the end of this using block.
                        clientContext.Detach(user);
                    }
                }
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Could not retrieve current user record without context", ex);
                // Callers receive null on any failure and must check for it.
                return null;
            }
            return user;
        }

        /// <summary>
        /// Initializes a new instance of the User object.
        /// </summary>
        /// <param name="userId">The user ID.</param>
        /// <param name="userName_OS">The user_ OS.</param>
        /// <param name="accountUUID">The account UUID.</param>
        /// <param name="clientUUID">The client UUID.</param>
        /// <param name="certificate">The certificate.</param>
        /// <returns>Returns the user instance.</returns>
        public static User CreateUser(global::System.Int64 userId, global::System.String userName_OS, global::System.String accountUUID, global::System.String clientUUID, global::System.Byte[] certificate)
        {
            // Sets only the non-nullable properties; the nullable flags and the UserVolume
            // collection are left untouched.
            User user = new User();
            user.UserId = userId;
            user.UserName_OS = userName_OS;
            user.AccountUUID = accountUUID;
            user.ClientUUID = clientUUID;
            user.Certificate = certificate;
            return user;
        }

        /// <summary>
        /// Gets or sets the user ID.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public long UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                ReportPropertyChanging("UserId");
                // The key is a value type, so no null check applies here.
                _UserId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("UserId");
            }
        }

        /// <summary>
        /// Gets or sets the OS user name.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        [DataMember]
        public string UserName_OS
        {
            get
            {
                return _UserName_OS;
            }
            set
            {
                ReportPropertyChanging("UserName_OS");
                // The false argument marks the value as non-nullable, so assigning null throws
                // rather than storing it; the other string and byte-array setters follow the same
                // rule.
                _UserName_OS = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("UserName_OS");
            }
        }

        /// <summary>
        /// Gets or sets the account UUID.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        [DataMember]
        public string AccountUUID
        {
            get
            {
                return _AccountUUID;
            }
            set
            {
                ReportPropertyChanging("AccountUUID");
                _AccountUUID = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AccountUUID");
            }
        }

        /// <summary>
        /// Gets or sets the client UUID.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public string ClientUUID
        {
            get
            {
                return _ClientUUID;
            }
            set
            {
                ReportPropertyChanging("ClientUUID");
                _ClientUUID = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("ClientUUID");
            }
        }

        /// <summary>
        /// Gets or sets the certificate.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        [DataMember]
        public byte[] Certificate
        {
            get
            {
                return StructuralObject.GetValidValue(_Certificate);
            }
            set
            {
                ReportPropertyChanging("Certificate");
                _Certificate = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Certificate");
            }
        }

        /// <summary>
        /// Gets or sets whether hot swap events are notified.
        /// </summary>
        [EdmScalarProperty]
        [DataMember]
        public bool? NotifyHotSwapEvents
        {
            get
            {
                return _NotifyHotSwapEvents;
            }
            set
            {
                ReportPropertyChanging("NotifyHotSwapEvents");
                _NotifyHotSwapEvents = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("NotifyHotSwapEvents");
            }
        }

        /// <summary>
        /// Gets or sets whether logging to the event viewer is enabled.
        /// </summary>
        [DataMember]
        [EdmScalarProperty]
        public bool? LoggingEventViewer
        {
            get
            {
                return _LoggingEventViewer;
            }
            set
            {
                ReportPropertyChanging("LoggingEventViewer");
                _LoggingEventViewer = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("LoggingEventViewer");
            }
        }

        /// <summary>
        /// Gets or sets whether the setup wizard is complete.
        /// </summary>
        [EdmScalarProperty]
        [DataMember]
        public bool? SetupWizardComplete
        {
            get
            {
                return _SetupWizardComplete;
            }
            set
            {
                ReportPropertyChanging("SetupWizardComplete");
                _SetupWizardComplete = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("SetupWizardComplete");
            }
        }

        /// <summary>
        /// Gets or sets the user volumes.
        /// </summary>
        [EdmRelationshipNavigationProperty("ClientModel", "FK_UserVolume_0", "UserVolume")]
        [SoapIgnore]
        [DataMember]
        [XmlIgnore]
        public EntityCollection<UserVolume> UserVolume
        {
            get
            {
                // The collection comes from the relationship manager under the FK_UserVolume_0
                // association, which the assembly-level attribute declares as one User to many
                // UserVolume rows.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<UserVolume>("ClientModel.FK_UserVolume_0", "UserVolume");
            }
            set
            {
                // A null assignment is ignored, so the existing related collection stays in place.
                if (value != null)
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<UserVolume>("ClientModel.FK_UserVolume_0", "UserVolume", value);
            }
        }

        /// <summary>
        /// Lower-cased identity name shared by every caller in the process; it stays null until the
        /// first GetCurrent lookup sets it.
        /// </summary>
        private static string UserName;
    }
}
