using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LantaZo
{
    /// <summary>
    /// Provides one change of a drive's file waiting for upload.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "DeviceModel", Name = "eventjournal")]
    public class eventjournal : EntityObject
    {
        /// <summary>
        /// The kinds of change; event_type stores the name.
        /// </summary>
        public enum eventjournal_type { Created, Changed, Deleted, Renamed, Scanned };

        private string _eventjournal_id;
        private string _event_type;
        private DateTime _event_date;
        private string _path;
        private string _original_path;
        private int _retry_count;

        /// <summary>
        /// Initializes a new instance of the eventjournal object.
        /// </summary>
        /// <param name="eventjournal_id">The ID, "&lt;guid&gt;.&lt;20-digit counter&gt;", which sorts in journal order.</param>
        /// <param name="event_type">The name of an eventjournal_type.</param>
        /// <param name="event_date">The UTC time of the change.</param>
        /// <param name="path">The drive-relative path, e.g. "/Docs/a.txt".</param>
        /// <param name="retry_count">The number of failed uploads.</param>
        /// <returns>Returns the eventjournal instance.</returns>
        public static eventjournal Createeventjournal(global::System.String eventjournal_id, global::System.String event_type, global::System.DateTime event_date, global::System.String path, global::System.Int32 retry_count)
        {
            eventjournal eventjournal = new eventjournal();
            eventjournal.eventjournal_id = eventjournal_id;
            eventjournal.event_type = event_type;
            eventjournal.event_date = event_date;
            eventjournal.path = path;
            eventjournal.retry_count = retry_count;
            return eventjournal;
        }

        /// <summary>
        /// Gets or sets the kind of change, stored in event_type as its name.
        /// </summary>
        public eventjournal_type EventType
        {
            get
            {
                return (eventjournal_type)Enum.Parse(typeof(eventjournal_type), event_type);
            }
            set
            {
                event_type = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the journal entry ID.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public string eventjournal_id
        {
            get
            {
                return _eventjournal_id;
            }
            set
            {
                ReportPropertyChanging("eventjournal_id");
                _eventjournal_id = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("eventjournal_id");
            }
        }

        /// <summary>
        /// Gets or sets the name of the kind of change.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public string event_type
        {
            get
            {
                return _event_type;
            }
            set
            {
                ReportPropertyChanging("event_type");
                _event_type = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("event_type");
            }
        }

        /// <summary>
        /// Gets or sets the UTC time of the change.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public DateTime event_date
        {
            get
            {
                return _event_date;
            }
            set
            {
                ReportPropertyChanging("event_date");
                _event_date = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("event_date");
            }
        }

        /// <summary>
        /// Gets or sets the drive-relative path, e.g. "/Docs/a.txt".
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public string path
        {
            get
            {
                return _path;
            }
            set
            {
                ReportPropertyChanging("path");
                _path = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("path");
            }
        }

        /// <summary>
        /// Gets or sets the drive-relative path a renamed file had before.
        /// </summary>
        [DataMember]
        [EdmScalarProperty]
        public string original_path
        {
            get
            {
                return _original_path;
            }
            set
            {
                ReportPropertyChanging("original_path");
                _original_path = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("original_path");
            }
        }

        /// <summary>
        /// Gets or sets the number of failed uploads.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public int retry_count
        {
            get
            {
                return _retry_count;
            }
            set
            {
                ReportPropertyChanging("retry_count");
                _retry_count = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("retry_count");
            }
        }

        /// <summary>
        /// Gets or sets the file the change belongs to.
        /// </summary>
        [EdmRelationshipNavigationProperty("DeviceModel", "FK_eventjournal_0", "file")]
        [SoapIgnore]
        [DataMember]
        [XmlIgnore]
        public file file
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<file>("DeviceModel.FK_eventjournal_0", "file").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<file>("DeviceModel.FK_eventjournal_0", "file").Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the reference to the file the change belongs to.
        /// </summary>
        [DataMember]
        [System.ComponentModel.Browsable(false)]
        public EntityReference<file> fileReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<file>("DeviceModel.FK_eventjournal_0", "file");
            }
            set
            {
                if (value != null)
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<file>("DeviceModel.FK_eventjournal_0", "file", value);
            }
        }
    }
}
