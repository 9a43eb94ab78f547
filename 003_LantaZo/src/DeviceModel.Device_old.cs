[assembly: global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipAttribute("DeviceModel", "FK_SyncRoot_0", "Device_old", global::System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(global::LantaZo.Device_old), "SyncRoot", global::System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(global::LantaZo.SyncRoot))]
[assembly: global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipAttribute("DeviceModel", "FK_SyncFile_0", "SyncRoot", global::System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(global::LantaZo.SyncRoot), "SyncFile", global::System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(global::LantaZo.SyncFile))]

namespace LantaZo {
    
    
    /// <summary>
    /// There are no comments for Device_old in the schema.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="DeviceModel", Name="Device_old")]
    [global::System.Serializable()]
    public partial class Device_old : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject {
        /// <summary>
        /// Create a new Device_old object.
        /// </summary>
        /// <param name="deviceID">Initial value of the DeviceID property.</param>
        /// <param name="databaseVersion">Initial value of the DatabaseVersion property.</param>
        /// <param name="deviceUUID">Initial value of the DeviceUUID property.</param>
        /// <param name="logicalPath">Initial value of the LogicalPath property.</param>
        /// <param name="accountUUID">Initial value of the AccountUUID property.</param>
        public static Device_old CreateDevice_old(long deviceID, decimal databaseVersion, string deviceUUID, string logicalPath, string accountUUID) {
            // The factory sets only the required, non-nullable columns; ShuttleDrivePending,
            // FscrLastUpdate and LastScanCompleted stay null until assigned, and no SyncRoot rows
            // are attached.
            Device_old device_old = new Device_old();
            device_old.DeviceID = deviceID;
            device_old.DatabaseVersion = databaseVersion;
            device_old.DeviceUUID = deviceUUID;
            device_old.LogicalPath = logicalPath;
            device_old.AccountUUID = accountUUID;
            return device_old;
        }
        /// <summary>
        /// There are no comments for Property DeviceID in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long DeviceID {
            get {
                return this._DeviceID;
            }
            set {
                // Every setter runs in this order: the Changing hook, the change report to the
                // state manager, the validated store, the Changed report, then the Changed hook.
                // Reordering breaks change tracking, so the entity is not saved as modified.
                this.OnDeviceIDChanging(value);
                this.ReportPropertyChanging("DeviceID");
                // DeviceID is the entity key, so changing it on an attached entity makes Entity
                // Framework throw instead of rekeying the row.
                this._DeviceID = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DeviceID");
                this.OnDeviceIDChanged();
            }
        }
        private long _DeviceID;
        partial void OnDeviceIDChanging(long value);
        partial void OnDeviceIDChanged();
        
        /// <summary>
        /// There are no comments for Property DatabaseVersion in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public decimal DatabaseVersion {
            get {
                return this._DatabaseVersion;
            }
            set {
                this.OnDatabaseVersionChanging(value);
                this.ReportPropertyChanging("DatabaseVersion");
                // SetValidValue for a value type just returns the value, so any decimal is
                // accepted here; range limits come only from the database column.
                this._DatabaseVersion = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DatabaseVersion");
                this.OnDatabaseVersionChanged();
            }
        }
        private decimal _DatabaseVersion;
        partial void OnDatabaseVersionChanging(decimal value);
        partial void OnDatabaseVersionChanged();
        
        /// <summary>
        /// There are no comments for Property DeviceUUID in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DeviceUUID {
            get {
                return this._DeviceUUID;
            }
            set {
                this.OnDeviceUUIDChanging(value);
                this.ReportPropertyChanging("DeviceUUID");
                // Passing false means a null string is rejected with an exception before the field
                // changes, matching IsNullable=false on the column.
                this._DeviceUUID = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("DeviceUUID");
                this.OnDeviceUUIDChanged();
            }
        }
        private string _DeviceUUID;
        partial void OnDeviceUUIDChanging(string value);
        partial void OnDeviceUUIDChanged();
        
        /// <summary>
        /// There are no comments for Property LogicalPath in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string LogicalPath {
            get {
                return this._LogicalPath;
            }
            set {
                this.OnLogicalPathChanging(value);
                this.ReportPropertyChanging("LogicalPath");
                // The path is stored exactly as given, with no trimming or normalising, so two
                // spellings of the same folder count as different values.
                this._LogicalPath = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("LogicalPath");
                this.OnLogicalPathChanged();
            }
        }
        private string _LogicalPath;
        partial void OnLogicalPathChanging(string value);
        partial void OnLogicalPathChanged();
        
        /// <summary>
        /// There are no comments for Property AccountUUID in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string AccountUUID {
            get {
                return this._AccountUUID;
            }
            set {
                this.OnAccountUUIDChanging(value);
                this.ReportPropertyChanging("AccountUUID");
                // Like DeviceUUID, a null AccountUUID throws here, so the factory call fails early
                // for a missing account.
                this._AccountUUID = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("AccountUUID");
                this.OnAccountUUIDChanged();
            }
        }
        private string _AccountUUID;
        partial void OnAccountUUIDChanging(string value);
        partial void OnAccountUUIDChanged();
        
        /// <summary>
        /// There are no comments for Property ShuttleDrivePending in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<bool> ShuttleDrivePending {
            get {
                return this._ShuttleDrivePending;
            }
            set {
                this.OnShuttleDrivePendingChanging(value);
                this.ReportPropertyChanging("ShuttleDrivePending");
                // This is a nullable flag, so null stays distinct from false; code that reads it
                // must handle all three states.
                this._ShuttleDrivePending = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ShuttleDrivePending");
                this.OnShuttleDrivePendingChanged();
            }
        }
        private global::System.Nullable<bool> _ShuttleDrivePending;
        partial void OnShuttleDrivePendingChanging(global::System.Nullable<bool> value);
        partial void OnShuttleDrivePendingChanged();
        
        /// <summary>
        /// There are no comments for Property FscrLastUpdate in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> FscrLastUpdate {
            get {
                return this._FscrLastUpdate;
            }
            set {
                this.OnFscrLastUpdateChanging(value);
                this.ReportPropertyChanging("FscrLastUpdate");
                // DateTime values are stored with whatever Kind they carry; nothing here converts
                // them to local or UTC time.
                this._FscrLastUpdate = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("FscrLastUpdate");
                this.OnFscrLastUpdateChanged();
            }
        }
        private global::System.Nullable<global::System.DateTime> _FscrLastUpdate;
        partial void OnFscrLastUpdateChanging(global::System.Nullable<global::System.DateTime> value);
        partial void OnFscrLastUpdateChanged();
        
        /// <summary>
        /// There are no comments for Property LastScanCompleted in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> LastScanCompleted {
            get {
                return this._LastScanCompleted;
            }
            set {
                this.OnLastScanCompletedChanging(value);
                this.ReportPropertyChanging("LastScanCompleted");
                this._LastScanCompleted = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("LastScanCompleted");
                this.OnLastScanCompletedChanged();
            }
        }
        private global::System.Nullable<global::System.DateTime> _LastScanCompleted;
        partial void OnLastScanCompletedChanging(global::System.Nullable<global::System.DateTime> value);
        partial void OnLastScanCompletedChanged();
        
        /// <summary>
        /// There are no comments for SyncRoot in the schema.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("DeviceModel", "FK_SyncRoot_0", "SyncRoot")]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<global::LantaZo.SyncRoot> SyncRoot {
            get {
                // Each get fetches the collection from the relationship manager, so the result is
                // the live tracked set and not a copy.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<global::LantaZo.SyncRoot>("DeviceModel.FK_SyncRoot_0", "SyncRoot");
            }
            set {
                // A null assignment is ignored, so the collection can't be cleared by setting it
                // to null; remove the items instead.
                if ((value != null)) {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<global::LantaZo.SyncRoot>("DeviceModel.FK_SyncRoot_0", "SyncRoot", value);
                }
            }
        }
    }
    
    /// <summary>
    /// There are no comments for SyncRoot in the schema.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="DeviceModel", Name="SyncRoot")]
    [global::System.Serializable()]
    public partial class SyncRoot : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject {
        /// <summary>
        /// Create a new SyncRoot object.
        /// </summary>
        /// <param name="syncRootId">Initial value of the SyncRootId property.</param>
        /// <param name="userId">Initial value of the UserId property.</param>
        /// <param name="rootFolder">Initial value of the RootFolder property.</param>
        /// <param name="recurseSubfolders">Initial value of the RecurseSubfolders property.</param>
        public static SyncRoot CreateSyncRoot(long syncRootId, long userId, string rootFolder, bool recurseSubfolders) {
            // The parent device is not set here; assign Device_old or Device_oldReference before
            // saving.
            SyncRoot syncRoot = new SyncRoot();
            syncRoot.SyncRootId = syncRootId;
            syncRoot.UserId = userId;
            syncRoot.RootFolder = rootFolder;
            syncRoot.RecurseSubfolders = recurseSubfolders;
            return syncRoot;
        }
        /// <summary>
        /// There are no comments for Property SyncRootId in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long SyncRootId {
            get {
                return this._SyncRootId;
            }
            set {
                this.OnSyncRootIdChanging(value);
                this.ReportPropertyChanging("SyncRootId");
                // SyncRootId is the key of this entity; keep it unchanged once the entity is
                // attached to a context.
                this._SyncRootId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("SyncRootId");
                this.OnSyncRootIdChanged();
            }
        }
        private long _SyncRootId;
        partial void OnSyncRootIdChanging(long value);
        partial void OnSyncRootIdChanged();
        
        /// <summary>
        /// There are no comments for Property UserId in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long UserId {
            get {
                return this._UserId;
            }
            set {
                this.OnUserIdChanging(value);
                this.ReportPropertyChanging("UserId");
                this._UserId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("UserId");
                this.OnUserIdChanged();
            }
        }
        private long _UserId;
        partial void OnUserIdChanging(long value);
        partial void OnUserIdChanged();
        
        /// <summary>
        /// There are no comments for Property RootFolder in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string RootFolder {
            get {
                return this._RootFolder;
            }
            set {
                this.OnRootFolderChanging(value);
                this.ReportPropertyChanging("RootFolder");
                // A null RootFolder throws here, since the column is declared non-nullable.
                this._RootFolder = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("RootFolder");
                this.OnRootFolderChanged();
            }
        }
        private string _RootFolder;
        partial void OnRootFolderChanging(string value);
        partial void OnRootFolderChanged();
        
        /// <summary>
        /// There are no comments for Property RecurseSubfolders in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool RecurseSubfolders {
            get {
                return this._RecurseSubfolders;
            }
            set {
                this.OnRecurseSubfoldersChanging(value);
                this.ReportPropertyChanging("RecurseSubfolders");
                this._RecurseSubfolders = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("RecurseSubfolders");
                this.OnRecurseSubfoldersChanged();
            }
        }
        private bool _RecurseSubfolders;
        partial void OnRecurseSubfoldersChanging(bool value);
        partial void OnRecurseSubfoldersChanged();
        
        /// <summary>
        /// There are no comments for Device_old in the schema.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("DeviceModel", "FK_SyncRoot_0", "Device_old")]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        public global::LantaZo.Device_old Device_old {
            get {
                // Reading Value returns null when the reference has not been loaded, even if a
                // parent row exists in the database.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<global::LantaZo.Device_old>("DeviceModel.FK_SyncRoot_0", "Device_old").Value;
            }
            set {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<global::LantaZo.Device_old>("DeviceModel.FK_SyncRoot_0", "Device_old").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for Device_old in the schema.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<global::LantaZo.Device_old> Device_oldReference {
            get {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<global::LantaZo.Device_old>("DeviceModel.FK_SyncRoot_0", "Device_old");
            }
            set {
                // A null value leaves the existing reference in place instead of clearing it.
                if ((value != null)) {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<global::LantaZo.Device_old>("DeviceModel.FK_SyncRoot_0", "Device_old", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for SyncFile in the schema.
        /// </summary>
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("DeviceModel", "FK_SyncFile_0", "SyncFile")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<global::LantaZo.SyncFile> SyncFile {
            get {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<global::LantaZo.SyncFile>("DeviceModel.FK_SyncFile_0", "SyncFile");
            }
            set {
                // As with the other collections, a null assignment does nothing.
                if ((value != null)) {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<global::LantaZo.SyncFile>("DeviceModel.FK_SyncFile_0", "SyncFile", value);
                }
            }
        }
    }
    
    /// <summary>
    /// There are no comments for SyncFile in the schema.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="DeviceModel", Name="SyncFile")]
    [global::System.Serializable()]
    public partial class SyncFile : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject {
        /// <summary>
        /// There are no comments for Property SyncFileId in the schema.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long SyncFileId {
            get {
                return this._SyncFileId;
            }
            set {
                this.ReportPropertyChanging("SyncFileId");
                this._SyncFileId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("SyncFileId");
            }
        }
        private long _SyncFileId;
    }
}
