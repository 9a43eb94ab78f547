/*
 * Defines the UserVolume entity of the ClientModel model: a row keyed by UserVolumeId with an
 * optional volume serial number, linked to one User through the FK_UserVolume_0 relationship.
 * Scalar setters report each change to the change tracker between Changing and Changed partial
 * hooks. Both navigation members reach the related user through the entity's RelationshipManager
 * instead of a stored field.
 */
using System;

namespace LantaZo {
	#region Entities

	/// <summary>
	/// There are no comments for LantaZo.UserVolume in the schema.
	/// </summary>
	[global::System.Serializable()]
	[global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
	[global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName = "ClientModel", Name = "UserVolume")]
	public partial class UserVolume : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject {
		
		#region Factory Method
		
	    /// <summary>
	    /// Create a new UserVolume object.
	    /// </summary>
	    /// <param name="userVolumeId">Initial value of the UserVolumeId property.</param>
		public static UserVolume CreateUserVolume(global::System.Int64 userVolumeId) {
			// Only the key is set; the serial number starts as null and no User is linked.
			UserVolume userVolume = new UserVolume();
			userVolume.UserVolumeId = userVolumeId;
			return userVolume;
		}

		#endregion

		#region Primitive Properties
		
		/// <summary>
		/// There are no comments for Property UserVolumeId in the schema.
		/// </summary>
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public global::System.Int64 UserVolumeId {
			get {
				return _UserVolumeId;
			}
			set {
				OnUserVolumeIdChanging(value);
				ReportPropertyChanging("UserVolumeId");
				// Once the entity is tracked, the change tracker rejects key changes, so assign
				// the id before attaching.
				_UserVolumeId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
				ReportPropertyChanged("UserVolumeId");
				OnUserVolumeIdChanged();
			}
		}
		private global::System.Int64 _UserVolumeId;
		
		/// <summary>
		/// There are no comments for Property VolumeSerialNumber in the schema.
		/// </summary>
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute()]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public global::System.String VolumeSerialNumber {
			get {
				return _VolumeSerialNumber;
			}
			set {
				OnVolumeSerialNumberChanging(value);
				ReportPropertyChanging("VolumeSerialNumber");
				// The true argument marks the string as nullable, so null is stored instead of
				// raising an exception.
				_VolumeSerialNumber = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
				ReportPropertyChanged("VolumeSerialNumber");
				OnVolumeSerialNumberChanged();
			}
		}
		private global::System.String _VolumeSerialNumber;

		#endregion

		#region Partial Methods

		/// <summary>
		/// Unimplemented partial methods and their calls are dropped at compile time.
		/// </summary>
		partial void OnUserVolumeIdChanging(global::System.Int64 value);
		partial void OnUserVolumeIdChanged();
		partial void OnVolumeSerialNumberChanging(global::System.String value);
		partial void OnVolumeSerialNumberChanged();

		#endregion

		#region Navigation Properties
		
		/// <summary>
		/// There are no comments for User in the schema.
		/// </summary>
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("ClientModel", "FK_UserVolume_0", "User")]
		[global::System.Xml.Serialization.XmlIgnoreAttribute()]
		[global::System.Xml.Serialization.SoapIgnoreAttribute()]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public LantaZo.User User {
			get {
				// Reads the User held by the relationship reference, or null when no user is
				// linked.
				return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<LantaZo.User>("ClientModel.FK_UserVolume_0", "User").Value;
			}
			// Assigning Value links a user, and assigning null removes the link. The change is
			// recorded as a relationship change, not as a scalar property change.
			set {
				((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<LantaZo.User>("ClientModel.FK_UserVolume_0", "User").Value = value;
			}
		}
		/// <summary>
		/// There are no comments for UserReference in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::System.ComponentModel.BrowsableAttribute(false)]
		public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<LantaZo.User> UserReference {
			// Returns the EntityReference itself, which exposes IsLoaded and Load so callers can
			// fetch the related user explicitly.
			get {
				return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<LantaZo.User>("ClientModel.FK_UserVolume_0", "User");
			}
			set {
				// A null assignment is ignored and the current reference stays in place. A
				// non-null value is used to initialize the relationship.
				if ((value != null)) {
					((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<LantaZo.User>("ClientModel.FK_UserVolume_0", "User", value);
				}
			}
		}

		#endregion

	}

	#endregion

	
}
