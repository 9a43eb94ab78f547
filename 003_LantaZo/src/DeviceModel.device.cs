using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace LantaZo
{
    /// <summary>
    /// Provides the device a drive's model describes; each model holds one row.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "DeviceModel", Name = "device")]
    public class device : EntityObject
    {
        private string _device_id;
        private string _mount_point;
        private string _shuttle_drive_id;

        /// <summary>
        /// Initializes a new instance of the device object.
        /// </summary>
        /// <param name="device_id">The device UUID.</param>
        /// <param name="mount_point">The drive root, e.g. "E:\".</param>
        /// <returns>Returns the device instance.</returns>
        public static device Createdevice(global::System.String device_id, global::System.String mount_point)
        {
            device device = new device();
            device.device_id = device_id;
            device.mount_point = mount_point;
            return device;
        }

        /// <summary>
        /// Gets or sets the device UUID.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public string device_id
        {
            get
            {
                return _device_id;
            }
            set
            {
                ReportPropertyChanging("device_id");
                _device_id = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("device_id");
            }
        }

        /// <summary>
        /// Gets or sets the drive root the device is mounted at, e.g. "E:\".
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public string mount_point
        {
            get
            {
                return _mount_point;
            }
            set
            {
                ReportPropertyChanging("mount_point");
                _mount_point = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("mount_point");
            }
        }

        /// <summary>
        /// Gets or sets the ShuttleDrive the device was last loaded onto.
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
    }
}
