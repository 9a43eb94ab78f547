using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace LantaZo
{
    /// <summary>
    /// Provides one file of a ShuttleDrive archive: where its content sits in the archive and
    /// which device file it is.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "ShuttleModel", Name = "filemap")]
    public class filemap : EntityObject
    {
        private long _file_id;
        private string _device;
        private string _path;
        private long _size;
        private string _md5;
        private DateTime _date;

        /// <summary>
        /// Gets or sets the index of the file in the archive.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public long file_id
        {
            get
            {
                return _file_id;
            }
            set
            {
                ReportPropertyChanging("file_id");
                _file_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("file_id");
            }
        }

        /// <summary>
        /// Gets or sets the device UUID.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public string device
        {
            get
            {
                return _device;
            }
            set
            {
                ReportPropertyChanging("device");
                _device = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("device");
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
        /// Gets or sets the MD5 of the content.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public string md5
        {
            get
            {
                return _md5;
            }
            set
            {
                ReportPropertyChanging("md5");
                _md5 = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("md5");
            }
        }

        /// <summary>
        /// Gets or sets the last write time.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public DateTime date
        {
            get
            {
                return _date;
            }
            set
            {
                ReportPropertyChanging("date");
                _date = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("date");
            }
        }
    }
}
