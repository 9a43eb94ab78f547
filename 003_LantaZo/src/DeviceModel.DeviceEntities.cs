using System;
using System.Collections.Generic;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;

[assembly: global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipAttribute("DeviceModel", "FK_file_0", "parent", global::System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.ZeroOrOne, typeof(LantaZo.file), "children", global::System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LantaZo.file))]
[assembly: global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipAttribute("DeviceModel", "FK_eventjournal_0", "file", global::System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(LantaZo.file), "eventjournal", global::System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LantaZo.eventjournal))]

namespace LantaZo
{
    /// <summary>
    /// Provides the model of one drive: the device, its file tree, its backup rules and the
    /// journal of changes waiting for upload. The database sits at the drive's root, one per
    /// account, named PrivaTix-Account-&lt;account UUID&gt;.db.
    /// </summary>
    public class DeviceEntities : ObjectContext
    {
        /// <summary>
        /// Raised when the model of a monitored drive cannot be opened for an update.
        /// </summary>
        public static event EventHandler<UnableToMonitorDriveEventArgs> UnableToMonitorDrive;

        /// <summary>
        /// Drives being removed: their models are not opened until the removal completes.
        /// </summary>
        private static readonly List<char> DisconnectPendingDrives = new List<char>();

        /// <summary>
        /// One lock per drive letter, so updates of one drive's model run one after another.
        /// </summary>
        private static readonly Dictionary<char, object> UpdateModelLocks = new Dictionary<char, object>();

        /// <summary>
        /// Creates the tables of a new model.
        /// </summary>
        private const String CREATE_MODEL_SCRIPT = "\r\nCREATE TABLE [device] (\r\n    [device_id] text PRIMARY KEY NOT NULL,\r\n    [mount_point] text NOT NULL,\r\n    [shuttle_drive_id] text NULL\r\n);\r\nCREATE TABLE [file] (\r\n    [file_id] text PRIMARY KEY NOT NULL,\r\n    [parent_id] text NULL REFERENCES [file] ([file_id]) ON DELETE CASCADE,\r\n    [name_long] text NULL,\r\n    [name_short] text NULL,\r\n    [is_folder] bit NOT NULL,\r\n    [size] integer NOT NULL,\r\n    [modify_date] datetime NULL,\r\n    [scanned] datetime NULL,\r\n    [synchronized] datetime NULL,\r\n    [shuttle_drive_id] text NULL,\r\n    [md5] text NULL,\r\n    [retry_count] int NOT NULL\r\n);\r\nCREATE INDEX [IX_file_parent_id] ON [file] ([parent_id]);\r\nCREATE TABLE [eventjournal] (\r\n    [eventjournal_id] text PRIMARY KEY NOT NULL,\r\n    [event_type] text NOT NULL,\r\n    [event_date] datetime NOT NULL,\r\n    [path] text NOT NULL,\r\n    [original_path] text NULL,\r\n    [retry_count] int NOT NULL,\r\n    [file_id] text NOT NULL REFERENCES [file] ([file_id]) ON DELETE CASCADE\r\n);\r\nCREATE INDEX [IX_eventjournal_file_id] ON [eventjournal] ([file_id]);\r\nCREATE TABLE [fscr] (\r\n    [fscr_id] text PRIMARY KEY NOT NULL,\r\n    [root_folder] text NOT NULL,\r\n    [path_filter] text NULL,\r\n    [fc] text NULL,\r\n    [exclude] bit NOT NULL,\r\n    [is_fcr] bit NOT NULL,\r\n    [is_system] bit NOT NULL,\r\n    [hidden] bit NULL,\r\n    [system] bit NULL,\r\n    [min_size] integer NULL,\r\n    [max_size] integer NULL,\r\n    [order] integer NOT NULL\r\n);";

        private ObjectQuery<device> _device;
        private ObjectQuery<file> _file;
        private ObjectQuery<eventjournal> _eventjournal;
        private ObjectQuery<fscr> _fscr;
        private String _DeviceUUID;
        private List<LantaZo.fscr> _Fscr_Rules;

        /// <summary>
        /// Initializes a new DeviceEntities object.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        public DeviceEntities(string connectionString) : base(connectionString, "DeviceEntities")
        {
            // Every file read through this context learns its drive and device from it.
            ObjectMaterialized += (sender, e) =>
            {
                if (e.Entity is LantaZo.file)
                    ((LantaZo.file)e.Entity).Context = this;
            };
        }

        /// <summary>
        /// Gets the letter of the drive the model sits on.
        /// </summary>
        internal char DriveLetter { get; private set; }

        /// <summary>
        /// Gets the UUID of the device the model describes.
        /// </summary>
        internal String DeviceUUID
        {
            get
            {
                if (_DeviceUUID == null)
                    _DeviceUUID = device.First().device_id;
                return _DeviceUUID;
            }
        }

        /// <summary>
        /// Gets the device set.
        /// </summary>
        public ObjectQuery<device> device
        {
            get
            {
                if (_device == null)
                    _device = base.CreateQuery<device>("[device]");
                return _device;
            }
        }

        /// <summary>
        /// Gets the file set.
        /// </summary>
        public ObjectQuery<file> file
        {
            get
            {
                if (_file == null)
                    _file = base.CreateQuery<file>("[file]");
                return _file;
            }
        }

        /// <summary>
        /// Gets the eventjournal set.
        /// </summary>
        public ObjectQuery<eventjournal> eventjournal
        {
            get
            {
                if (_eventjournal == null)
                    _eventjournal = base.CreateQuery<eventjournal>("[eventjournal]");
                return _eventjournal;
            }
        }

        /// <summary>
        /// Gets the fscr set.
        /// </summary>
        public ObjectQuery<fscr> fscr
        {
            get
            {
                if (_fscr == null)
                    _fscr = base.CreateQuery<fscr>("[fscr]");
                return _fscr;
            }
        }

        /// <summary>
        /// Adds a new object to the device set.
        /// </summary>
        /// <param name="device">The device.</param>
        public void AddTodevice(device device)
        {
            base.AddObject("device", device);
        }

        /// <summary>
        /// Adds a new object to the file set.
        /// </summary>
        /// <param name="file">The file.</param>
        public void AddTofile(file file)
        {
            base.AddObject("file", file);
        }

        /// <summary>
        /// Adds a new object to the eventjournal set.
        /// </summary>
        /// <param name="eventjournal">The journal entry.</param>
        public void AddToeventjournal(eventjournal eventjournal)
        {
            base.AddObject("eventjournal", eventjournal);
        }

        /// <summary>
        /// Adds a new object to the fscr set.
        /// </summary>
        /// <param name="fscr">The backup rule.</param>
        public void AddTofscr(fscr fscr)
        {
            base.AddObject("fscr", fscr);
        }

        #region Model Files

        /// <summary>
        /// Gets the path of the account's model on a drive, e.g. "E:\PrivaTix-Account-&lt;uuid&gt;.db".
        /// The separator is the platform's, so that native SQLite opens the same file.
        /// </summary>
        private static String GetModelPath(char driveLetter, String accountUuid)
        {
            return Path.Combine(driveLetter + ":" + Path.DirectorySeparatorChar, "PrivaTix-Account-" + accountUuid + ".db");
        }

        /// <summary>
        /// Indicates whether the drive holds a model for the account.
        /// </summary>
        /// <param name="driveLetter">The drive letter.</param>
        /// <param name="accountUuid">The account UUID.</param>
        public static Boolean ModelExists(char driveLetter, String accountUuid)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Drive is '" + driveLetter + "'");
            return File.Exists(GetModelPath(driveLetter, accountUuid));
        }

        /// <summary>
        /// Deletes the account's model from the drive.
        /// </summary>
        /// <param name="driveLetter">The drive letter.</param>
        /// <param name="accountUuid">The account UUID.</param>
        /// <returns>False when the model could not be deleted, e.g. because it is in use.</returns>
        public static Boolean DeleteModel(char driveLetter, String accountUuid)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Drive is '" + driveLetter + "'");
            Boolean result = false;
            try
            {
                String path = GetModelPath(driveLetter, accountUuid);
                File.Delete(path);
                File.Delete(path + "-journal");
                result = true;
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "Unable to delete the model on drive '" + driveLetter + "'", ex);
            }
            return result;
        }

        /// <summary>
        /// Indicates whether a device may be created on the drive: it must be readable and hold no
        /// model of another account.
        /// </summary>
        /// <param name="accountUuid">The account UUID.</param>
        /// <param name="driveLetter">The drive letter.</param>
        public static Boolean OkToCreateNewDevice(String accountUuid, char driveLetter)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Drive is '" + driveLetter + "'");
            try
            {
                String ownModel = Path.GetFileName(GetModelPath(driveLetter, accountUuid));
                foreach (String model in Directory.GetFiles(driveLetter + ":" + Path.DirectorySeparatorChar, "PrivaTix-Account-*.db"))
                {
                    if (Path.GetFileName(model) != ownModel)
                        return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.WARN, "Drive '" + driveLetter + "' cannot hold a model", ex);
                return false;
            }
        }

        /// <summary>
        /// Registers the drive as a new device of the current user with the service and creates
        /// its model: the device row and the root folder, whose ID is the empty GUID.
        /// </summary>
        /// <param name="accountUuid">The account UUID.</param>
        /// <param name="driveLetter">The drive letter.</param>
        /// <param name="deviceType">The device type reported to the service.</param>
        /// <returns>A context on the new model; the caller disposes it.</returns>
        public static DeviceEntities CreateNewDevice(String accountUuid, char driveLetter, sms.deviceType deviceType)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Drive is '" + driveLetter + "'");
            String mountPoint = driveLetter + ":\\";
            String deviceId = null;
            using (sms.smsExternalServiceClient client = sms.smsExternalServiceClient.CreateHttps())
            {
                client.setDevice(ref deviceId, mountPoint, true, deviceType);
            }
            ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Creating the model of device '" + deviceId + "' on drive '" + driveLetter + "'");

            using (SQLiteConnection c = new SQLiteConnection(String.Format(DatabaseConstants.CONNECTION_STRING_FORMAT, GetModelPath(driveLetter, accountUuid))))
            {
                c.Open();
                DatabaseConstants.InitializeConnection(c);

                using (SQLiteCommand m = new SQLiteCommand(CREATE_MODEL_SCRIPT, c))
                {
                    m.ExecuteNonQuery();
                }
            }

            DeviceEntities context = ConnectToModel(driveLetter, accountUuid);
            context.AddTodevice(LantaZo.device.Createdevice(deviceId, mountPoint));
            LantaZo.file root = LantaZo.file.Createfile(Guid.Empty.ToString(), true, 0, 0);
            root.name_long = "";
            context.AddTofile(root);
            context.SaveChanges();
            return context;
        }

        #endregion

        #region Connections

        /// <summary>
        /// Opens the model of a device on whichever drive holds it.
        /// </summary>
        /// <param name="deviceUuid">The device UUID.</param>
        /// <param name="accountUuid">The account UUID.</param>
        /// <exception cref="FileNotFoundException">No drive holds the device's model.</exception>
        public static DeviceEntities ConnectToModel(String deviceUuid, String accountUuid)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Device is '" + deviceUuid + "'");
            // The machine's drives (on a host without letters, "/"), then every drive letter.
            foreach (char driveLetter in DriveInfo.GetDrives().Select(d => d.Name[0]).Union(Enumerable.Range('A', 26).Select(i => (char)i)))
            {
                if (!ModelExists(driveLetter, accountUuid))
                    continue;

                DeviceEntities context = ConnectToModel(driveLetter, accountUuid);
                if (context.DeviceUUID == deviceUuid)
                    return context;
                context.Dispose();
            }
            throw new FileNotFoundException("No drive holds the model of device '" + deviceUuid + "'.");
        }

        /// <summary>
        /// Opens the account's model on a drive. While the drive is being removed it waits for the
        /// removal to complete, at most OPEN_MAX_RETRY_COUNT times OPEN_RETRY_WAIT_TIME_MS.
        /// </summary>
        /// <param name="driveLetter">The drive letter.</param>
        /// <param name="accountUuid">The account UUID.</param>
        /// <exception cref="FileNotFoundException">The drive holds no model for the account.</exception>
        /// <exception cref="TimeoutException">The drive is still being removed.</exception>
        public static DeviceEntities ConnectToModel(char driveLetter, String accountUuid)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Drive is '" + driveLetter + "'");
            for (int retry = 0; IsDisconnectPending(driveLetter); retry++)
            {
                if (retry >= DeviceConstants.OPEN_MAX_RETRY_COUNT)
                    throw new TimeoutException("The model on drive '" + driveLetter + "' is being disconnected.");
                Thread.Sleep(DeviceConstants.OPEN_RETRY_WAIT_TIME_MS);
            }

            String path = GetModelPath(driveLetter, accountUuid);
            if (!File.Exists(path))
                throw new FileNotFoundException("The drive holds no model for the account.", path);

            EntityConnectionStringBuilder connect = new EntityConnectionStringBuilder();
            connect.Metadata = "res://LantaZo/LantaZo.DeviceModel.csdl|res://LantaZo/LantaZo.DeviceModel.ssdl|res://LantaZo/LantaZo.DeviceModel.msl";
            connect.Provider = "System.Data.SQLite.EF6";
            connect.ProviderConnectionString = String.Format(DatabaseConstants.CONNECTION_STRING_FORMAT, path);

            DeviceEntities context = new DeviceEntities(connect.ToString());
            context.DriveLetter = driveLetter;
            DatabaseConstants.InitializeObjectContext(context);

            // A drive that comes back under another letter keeps its model: the mount point
            // follows the letter, as the callers read the letter from it.
            device dev = context.device.FirstOrDefault();
            if (dev != null && dev.mount_point != driveLetter + ":\\")
            {
                dev.mount_point = driveLetter + ":\\";
                context.SaveChanges();
            }
            return context;
        }

        /// <summary>
        /// Runs an update on the drive's model, after any other update of that drive, and raises
        /// UnableToMonitorDrive when the model cannot be opened.
        /// </summary>
        /// <param name="driveLetter">The drive letter.</param>
        /// <param name="accountUuid">The account UUID.</param>
        /// <param name="update">The update; it saves its own changes.</param>
        public static void UpdateModel(char driveLetter, String accountUuid, Action<DeviceEntities> update)
        {
            UpdateModel(driveLetter, accountUuid, true, update);
        }

        /// <summary>
        /// Runs an update on the drive's model, after any other update of that drive.
        /// </summary>
        /// <param name="driveLetter">The drive letter.</param>
        /// <param name="accountUuid">The account UUID.</param>
        /// <param name="notifyUnableToMonitorDrive">Whether to raise UnableToMonitorDrive when the
        /// model cannot be opened (other than while the drive is being removed).</param>
        /// <param name="update">The update; it saves its own changes.</param>
        public static void UpdateModel(char driveLetter, String accountUuid, Boolean notifyUnableToMonitorDrive, Action<DeviceEntities> update)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Drive is '" + driveLetter + "'");
            object updateLock;
            lock (UpdateModelLocks)
            {
                if (!UpdateModelLocks.TryGetValue(driveLetter, out updateLock))
                    UpdateModelLocks[driveLetter] = updateLock = new object();
            }

            lock (updateLock)
            {
                DeviceEntities context;
                try
                {
                    context = ConnectToModel(driveLetter, accountUuid);
                }
                catch (Exception ex) when (!(ex is TimeoutException))
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "Unable to open the model on drive '" + driveLetter + "'", ex);
                    EventHandler<UnableToMonitorDriveEventArgs> temp = UnableToMonitorDrive;
                    if (notifyUnableToMonitorDrive && temp != null)
                        temp(null, new UnableToMonitorDriveEventArgs { DriveLetter = driveLetter });
                    throw;
                }

                using (context)
                {
                    update(context);
                }
            }
        }

        /// <summary>
        /// Holds off new connections to the drive's model while the drive is being removed.
        /// </summary>
        /// <param name="driveLetter">The drive letter.</param>
        public static void DisconnectModelPending(char driveLetter)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Drive is '" + driveLetter + "'");
            lock (DisconnectPendingDrives)
            {
                if (!DisconnectPendingDrives.Contains(driveLetter))
                    DisconnectPendingDrives.Add(driveLetter);
            }
        }

        /// <summary>
        /// Lets connections to the drive's model through again once the drive's removal is done.
        /// </summary>
        /// <param name="driveLetter">The drive letter.</param>
        public static void DisconnectModelComplete(char driveLetter)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Drive is '" + driveLetter + "'");
            lock (DisconnectPendingDrives)
            {
                DisconnectPendingDrives.Remove(driveLetter);
            }
        }

        private static Boolean IsDisconnectPending(char driveLetter)
        {
            lock (DisconnectPendingDrives)
            {
                return DisconnectPendingDrives.Contains(driveLetter);
            }
        }

        #endregion

        #region Backup Rules

        /// <summary>
        /// Gets the backup rule that decides a path: the first rule in order, other than root
        /// ('is_fcr') entries, whose root and filter match it.
        /// </summary>
        /// <param name="path">The absolute path, e.g. "E:\Docs\a.txt".</param>
        /// <returns>The rule, or null when no rule matches.</returns>
        public fscr Fscr_Get(String path)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Path is '" + path + "'");
            if (_Fscr_Rules == null)
                _Fscr_Rules = fscr.Where(f => !f.is_fcr).OrderBy(f => f.order).ToList();

            String devicePath = path.Substring(2).Replace('\\', '/');
            return _Fscr_Rules.FirstOrDefault(f => f.Matches(devicePath));
        }

        /// <summary>
        /// Indicates whether a folder is to be scanned: its deciding rule includes it, or an
        /// including rule lies below it.
        /// </summary>
        /// <param name="path">The absolute folder path, e.g. "E:\Docs".</param>
        /// <param name="fscrs">The rules, in order, without root ('is_fcr') entries.</param>
        public Boolean IsFolderIncluded(String path, List<fscr> fscrs)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Path is '" + path + "'");
            String devicePath = path.Substring(2).Replace('\\', '/') + "/";
            LantaZo.fscr rule = fscrs.FirstOrDefault(f => f.Matches(devicePath));
            if (rule != null && !rule.exclude)
                return true;
            return fscrs.Any(f => !f.exclude && f.IsBelow(devicePath));
        }

        /// <summary>
        /// Replaces the drive's backup rules. The root folder of every including rule gets its
        /// file entry, and every folder is marked for a new scan so the new rules take effect.
        /// </summary>
        /// <param name="fscrList">The new rules.</param>
        /// <returns>True when the rules were stored.</returns>
        public Boolean UpdateFscr(sms.fscr[] fscrList)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Rule count is '" + fscrList.Length + "'");
            foreach (LantaZo.fscr old in fscr.ToList())
                DeleteObject(old);

            foreach (sms.fscr rule in fscrList)
            {
                LantaZo.fscr f = LantaZo.fscr.Createfscr(rule.fscrId, rule.backupRoot, rule.exclude, rule.isFscr, rule.isSystem, rule.order);
                f.path_filter = rule.pathFilter;
                f.fc = rule.fc;
                f.hidden = rule.hidden ? true : rule.notHidden ? false : (bool?)null;
                f.system = rule.system ? true : rule.notSystem ? false : (bool?)null;
                f.min_size = rule.hasMinSize ? rule.minSize : (long?)null;
                f.max_size = rule.hasMaxSize ? rule.maxSize : (long?)null;
                AddTofscr(f);

                if (!f.exclude && !f.is_fcr)
                {
                    String rootPath = DriveLetter + ":" + (f.backupRootExpanded == "/" ? "" : f.backupRootExpanded_Local);
                    try
                    {
                        LantaZo.file.GetFromAbsolutePath(rootPath, this, true);
                    }
                    catch (FileNotFoundException ex)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.WARN, "The backup root '" + rootPath + "' does not exist", ex);
                    }
                }
            }

            foreach (LantaZo.file folder in file.Where(f => f.is_folder).ToList())
                folder.scanned = null;

            SaveChanges();
            _Fscr_Rules = null;
            return true;
        }

        #endregion

        /// <summary>
        /// Applies the service's ShuttleDrive states: once a ShuttleDrive is COMPLETE its files
        /// count as backed up; when it is in ERROR its files are to be uploaded again.
        /// </summary>
        /// <param name="shuttleDriveInfoList">The device's ShuttleDrives.</param>
        public void UpdateShuttleDriveInfo(List<ShuttleDriveInfo> shuttleDriveInfoList)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
            if (shuttleDriveInfoList == null)
                return;

            foreach (ShuttleDriveInfo info in shuttleDriveInfoList)
            {
                if (info.shuttleDriveStatus != sms.shuttleDriveStatusType.COMPLETE && info.shuttleDriveStatus != sms.shuttleDriveStatusType.ERROR)
                    continue;

                String shuttleDriveId = info.shuttleDriveId;
                foreach (LantaZo.file shuttleFile in file.Where(f => f.shuttle_drive_id == shuttleDriveId).ToList())
                {
                    shuttleFile.shuttle_drive_id = null;
                    if (info.shuttleDriveStatus == sms.shuttleDriveStatusType.ERROR)
                        shuttleFile.synchronized = null;
                }
                foreach (LantaZo.device shuttleDevice in device.Where(d => d.shuttle_drive_id == shuttleDriveId).ToList())
                    shuttleDevice.shuttle_drive_id = null;
            }
            SaveChanges();
        }
    }
}
