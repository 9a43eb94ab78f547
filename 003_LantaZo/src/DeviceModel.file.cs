using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Win32.Kernel32;

namespace LantaZo
{
    /// <summary>
    /// Provides one file or folder of a drive's tree. The root folder has the empty GUID as its
    /// ID; every other entry has a parent folder. A deleted file keeps its row with its names
    /// cleared until its deletion is uploaded.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "DeviceModel", Name = "file")]
    public class file : EntityObject
    {
        private string _file_id;
        private string _name_long;
        private string _name_short;
        private bool _is_folder;
        private long _size;
        private DateTime? _modify_date;
        private DateTime? _scanned;
        private DateTime? _synchronized;
        private string _shuttle_drive_id;
        private string _md5;
        private int _retry_count;

        /// <summary>
        /// The context the entry was read or created through; it knows the drive and device.
        /// </summary>
        [NonSerialized]
        internal DeviceEntities Context;

        /// <summary>
        /// Gets the entry of an absolute path, e.g. "E:\Docs\a.txt"; "E:" is the root folder.
        /// </summary>
        /// <param name="path">The absolute path.</param>
        /// <param name="context">The drive's model.</param>
        /// <param name="create">Whether missing entries of the path are added, from the files on disk.</param>
        /// <returns>The entry.</returns>
        /// <exception cref="FileNotFoundException">The entry is missing and create is false, or the file is not on disk.</exception>
        public static file GetFromAbsolutePath(string path, DeviceEntities context, bool create)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Path is '" + path + "'");
            string rootId = Guid.Empty.ToString();
            file current = context.file.Where(f => f.file_id == rootId).First();
            current.Context = context;

            string currentPath = path.Substring(0, 2);
            foreach (string name in path.Substring(2).Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                currentPath += "\\" + name;
                file child = FindChild(context, current, name);
                if (child == null)
                {
                    if (!create)
                        throw new FileNotFoundException("The model has no entry for the path.", path);
                    child = GetFromParent(currentPath, context, current, true, ConvenienceMethods.GetFileInfo(currentPath));
                }
                current = child;
            }
            return current;
        }

        /// <summary>
        /// Gets the entry of a file or folder directly inside a folder.
        /// </summary>
        /// <param name="path">The absolute path; its last part is the name.</param>
        /// <param name="context">The drive's model.</param>
        /// <param name="parent">The folder's entry.</param>
        /// <param name="create">Whether a missing entry is added.</param>
        /// <param name="fileInfo">The file on disk, describing a new entry.</param>
        /// <returns>The entry.</returns>
        /// <exception cref="FileNotFoundException">The entry is missing and create is false.</exception>
        public static file GetFromParent(string path, DeviceEntities context, file parent, bool create, MMFileInfo fileInfo)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Path is '" + path + "'");
            string name = path.Substring(path.LastIndexOf('\\') + 1);
            file child = FindChild(context, parent, name);
            if (child == null)
            {
                if (!create)
                    throw new FileNotFoundException("The model has no entry for the path.", path);

                bool isFolder = (fileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory;
                child = Createfile(Guid.NewGuid().ToString(), isFolder, isFolder ? 0 : (long)fileInfo.Length, 0);
                child.name_long = name;
                child.name_short = fileInfo.ShortName;
                child.modify_date = fileInfo.ModifyTime;
                child.Context = context;
                context.AddTofile(child);
                child.parent = parent;
            }
            return child;
        }

        /// <summary>
        /// Finds a named entry of a folder, saved or just added.
        /// </summary>
        private static file FindChild(DeviceEntities context, file parent, string name)
        {
            string parentId = parent.file_id;
            file child = context.file.Where(f => f.parent.file_id == parentId && f.name_long == name).FirstOrDefault();
            if (child == null)
                child = parent.children.FirstOrDefault(f => f.EntityState == System.Data.Entity.EntityState.Added && f.name_long == name);
            if (child != null)
                child.Context = context;
            return child;
        }

        /// <summary>
        /// Gets the path on the drive, "/Docs/a.txt"; the root folder's is "".
        /// </summary>
        public string DeviceRelativePath_Persistent
        {
            get
            {
                if (file_id == Guid.Empty.ToString())
                    return "";
                if (parent == null)
                    parentReference.Load();
                return parent.DeviceRelativePath_Persistent + "/" + name_long;
            }
        }

        /// <summary>
        /// Gets the absolute path, "E:\Docs\a.txt"; the root folder's is "E:".
        /// </summary>
        public string AbsolutePath
        {
            get
            {
                return Context.DriveLetter + ":" + DeviceRelativePath_Persistent.Replace('/', '\\');
            }
        }

        /// <summary>
        /// Gets the UUID of the device the entry belongs to.
        /// </summary>
        public string DeviceUUID
        {
            get
            {
                return Context.DeviceUUID;
            }
        }

        /// <summary>
        /// Initializes a new instance of the file object.
        /// </summary>
        /// <param name="file_id">The entry ID, a GUID.</param>
        /// <param name="is_folder">Whether the entry is a folder.</param>
        /// <param name="size">The size in bytes; 0 for folders.</param>
        /// <param name="retry_count">The number of failed uploads.</param>
        /// <returns>Returns the file instance.</returns>
        public static file Createfile(global::System.String file_id, global::System.Boolean is_folder, global::System.Int64 size, global::System.Int32 retry_count)
        {
            file file = new file();
            file.file_id = file_id;
            file.is_folder = is_folder;
            file.size = size;
            file.retry_count = retry_count;
            return file;
        }

        /// <summary>
        /// Gets or sets the entry ID.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public string file_id
        {
            get
            {
                return _file_id;
            }
            set
            {
                ReportPropertyChanging("file_id");
                _file_id = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("file_id");
            }
        }

        /// <summary>
        /// Gets or sets the name; null once the file is deleted.
        /// </summary>
        [DataMember]
        [EdmScalarProperty]
        public string name_long
        {
            get
            {
                return _name_long;
            }
            set
            {
                ReportPropertyChanging("name_long");
                _name_long = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("name_long");
            }
        }

        /// <summary>
        /// Gets or sets the 8.3 name; null once the file is deleted.
        /// </summary>
        [DataMember]
        [EdmScalarProperty]
        public string name_short
        {
            get
            {
                return _name_short;
            }
            set
            {
                ReportPropertyChanging("name_short");
                _name_short = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("name_short");
            }
        }

        /// <summary>
        /// Gets or sets whether the entry is a folder.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public bool is_folder
        {
            get
            {
                return _is_folder;
            }
            set
            {
                ReportPropertyChanging("is_folder");
                _is_folder = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("is_folder");
            }
        }

        /// <summary>
        /// Gets or sets the size in bytes.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public long size
        {
            get
            {
                return _size;
            }
            set
            {
                ReportPropertyChanging("size");
                _size = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("size");
            }
        }

        /// <summary>
        /// Gets or sets the last write time on disk.
        /// </summary>
        [DataMember]
        [EdmScalarProperty]
        public DateTime? modify_date
        {
            get
            {
                return _modify_date;
            }
            set
            {
                ReportPropertyChanging("modify_date");
                _modify_date = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("modify_date");
            }
        }

        /// <summary>
        /// Gets or sets the UTC time of the last scan; null until scanned.
        /// </summary>
        [DataMember]
        [EdmScalarProperty]
        public DateTime? scanned
        {
            get
            {
                return _scanned;
            }
            set
            {
                ReportPropertyChanging("scanned");
                _scanned = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("scanned");
            }
        }

        /// <summary>
        /// Gets or sets the UTC time the current content was backed up; null while pending.
        /// </summary>
        [DataMember]
        [EdmScalarProperty]
        public DateTime? synchronized
        {
            get
            {
                return _synchronized;
            }
            set
            {
                ReportPropertyChanging("synchronized");
                _synchronized = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("synchronized");
            }
        }

        /// <summary>
        /// Gets or sets the ShuttleDrive holding the file until the service has loaded it.
        /// </summary>
        [DataMember]
        [EdmScalarProperty]
        public string shuttle_drive_id
        {
            get
            {
                return _shuttle_drive_id;
            }
            set
            {
                ReportPropertyChanging("shuttle_drive_id");
                _shuttle_drive_id = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("shuttle_drive_id");
            }
        }

        /// <summary>
        /// Gets or sets the MD5 of the content copied to a ShuttleDrive.
        /// </summary>
        [DataMember]
        [EdmScalarProperty]
        public string md5
        {
            get
            {
                return _md5;
            }
            set
            {
                ReportPropertyChanging("md5");
                _md5 = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("md5");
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
        /// Gets or sets the folder holding the entry; null for the root folder.
        /// </summary>
        [EdmRelationshipNavigationProperty("DeviceModel", "FK_file_0", "parent")]
        [SoapIgnore]
        [DataMember]
        [XmlIgnore]
        public file parent
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<file>("DeviceModel.FK_file_0", "parent").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<file>("DeviceModel.FK_file_0", "parent").Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the reference to the folder holding the entry.
        /// </summary>
        [DataMember]
        [System.ComponentModel.Browsable(false)]
        public EntityReference<file> parentReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<file>("DeviceModel.FK_file_0", "parent");
            }
            set
            {
                if (value != null)
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<file>("DeviceModel.FK_file_0", "parent", value);
            }
        }

        /// <summary>
        /// Gets or sets the entries of a folder.
        /// </summary>
        [EdmRelationshipNavigationProperty("DeviceModel", "FK_file_0", "children")]
        [SoapIgnore]
        [DataMember]
        [XmlIgnore]
        public EntityCollection<file> children
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<file>("DeviceModel.FK_file_0", "children");
            }
            set
            {
                if (value != null)
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<file>("DeviceModel.FK_file_0", "children", value);
            }
        }

        /// <summary>
        /// Gets or sets the changes of the entry waiting for upload.
        /// </summary>
        [EdmRelationshipNavigationProperty("DeviceModel", "FK_eventjournal_0", "eventjournal")]
        [SoapIgnore]
        [DataMember]
        [XmlIgnore]
        public EntityCollection<eventjournal> eventjournal
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<eventjournal>("DeviceModel.FK_eventjournal_0", "eventjournal");
            }
            set
            {
                if (value != null)
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<eventjournal>("DeviceModel.FK_eventjournal_0", "eventjournal", value);
            }
        }
    }
}
