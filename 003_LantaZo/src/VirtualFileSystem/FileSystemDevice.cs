/*
 * Presents a device as a top-level virtual folder whose path is a backslash followed by the device
 * name with colons removed, flagged as a directory and a system item. Its listing is the inherited
 * folder children plus a generated desktop.ini that picks an icon by device type. That file, and
 * the icon DLL and "\res" folder it points to, are built once into FileSystemCache and looked up
 * there afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

namespace LantaZo.VirtualFileSystem
{
    class FileSystemDevice : FileSystemFolder
    {
        public FileSystemDevice(sms.deviceInfoType deviceInfo)
            : base(deviceInfo, null, "\\" + deviceInfo.deviceName.Replace(":", ""))
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
            // Seeds the cache with desktop.ini and the icon resources, so later GetChildren calls
            // find the entry already cached and can list it.
            GetDesktopIni();
        }

        public override uint GetAttributes()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            return (uint)CallbackFS.FileAttributeEnumeratorType.Directory |
                (uint)CallbackFS.FileAttributeEnumeratorType.SystemFile;
        }

        public override io.fileInfoType GetFileInfo()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            return new io.fileInfoType()
            {
                fileName = DeviceInfo.deviceName.Replace(":", ""),
                fileModifyTime = DeviceInfo.deviceLastUpdate,
                fileSize = 0,
                fileType = io.fileType.Folder
            };
        }

        protected override List<FileSystemObject> GetChildren()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            // Holds LockObject while the base children are fetched and desktop.ini is appended, so
            // no other caller using that lock sees the list in between.
            lock (LockObject)
            {
                List<FileSystemObject> result = base.GetChildren();
                FileSystemObject desktopInfo = GetDesktopIni();
                if (desktopInfo != null)
                    result.Add(desktopInfo);
                return result;
            }
        }

        /// <summary>
        /// Returns only an entry that was already cached. On the call that builds desktop.ini, the
        /// local stays null and nothing is returned.
        /// </summary>
        FileSystemObject GetDesktopIni()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            string desktopIniFile = LocalPath + "\\" + "desktop.ini";
            FileSystemObject file = FileSystemCache.Get(desktopIniFile);
            if (file == null)
            {
                // The {0} placeholder appears twice, so the single index chosen below fills both
                // IconResource and IconIndex.
                string desktopIniContent = "\r\n[.ShellClassInfo]\r\nConfirmFileOp=0\r\nNoSharing=1" +
                    "\r\nIconResource=\\res\\mm_shell.dll,{0}\r\nIconFile=\\res\\mm_shell.dll\r\nIconIndex={0}\r\n";
                int shellDllIconIndex = 0;
                // For example, IOS_SYSTEM gives 5 and ONLINE gives 6. OSX and Windows systems
                // share 3, and any other device type gets 4.
                switch (DeviceInfo.deviceType)
                {
                    case sms.deviceType.OSX_SYSTEM:
                    case sms.deviceType.WINDOWS_SYSTEM:
                        shellDllIconIndex = 3;
                        break;
                    case sms.deviceType.IOS_SYSTEM:
                        shellDllIconIndex = 5;
                        break;
                    case sms.deviceType.ONLINE:
                        shellDllIconIndex = 6;
                        break;
                    default:
                        shellDllIconIndex = 4;
                        break;
                }
                desktopIniContent = string.Format(desktopIniContent, shellDllIconIndex);
                FileSystemEmbeddedFile fileAddToCache =
                new FileSystemEmbeddedFile(DeviceInfo, desktopIniFile, Encoding.UTF8.GetBytes(desktopIniContent));
                FileSystemCache.Add(fileAddToCache);
            }

            // The DLL and "\res" keys are fixed rather than per device, so whichever device first
            // finds them missing adds them for every device.
            if (FileSystemCache.Get("\\res\\mm_shell.dll") == null)
            {
                // The DLL is read from the directory of the executing assembly and served under
                // the "\res\mm_shell.dll" name used in desktop.ini.
                string applicationPath = Assembly.GetExecutingAssembly().Location;
                var folderPath = System.IO.Path.GetDirectoryName(applicationPath);
                var dllPath = System.IO.Path.Combine(folderPath, "PrivaTix_ShellExtensions.dll");
                FileSystemCache.Add(
                    new FileSystemEmbeddedFile(DeviceInfo, "\\res\\mm_shell.dll",
                            System.IO.File.ReadAllBytes(dllPath)));
                FileSystemCache.Add(
                     new FileSystemEmbeddedFile(null, "\\res", null));
            }
            return file;
        }
    }
}
