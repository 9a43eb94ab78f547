/*
 * Stands for the top of the virtual tree; its children are the devices returned by the sms
 * service's getDeviceList.
 */
using System;
using System.Collections.Generic;
using LantaZo.io;


namespace LantaZo.VirtualFileSystem
{
    internal class FileSystemRoot : FileSystemObject
    {
        public FileSystemRoot() : base(null, null, null)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "", null);
        }

        public override IEnumerable<FileSystemObject> GetChildrenEnumerator()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "", null);

            List<FileSystemObject> result = new List<FileSystemObject>();
            
            // The device list is fetched anew on every enumeration; only the per-device objects go
            // through the cache.
            FileSystem.smsServiceRequest( smsClient =>
                                {
                                    foreach (var deviceInfo in smsClient.getDeviceList(""))
                                    {
                                        result.Add(FileSystemObjectFactory.CreateFileSystemObject(deviceInfo, null, ""));
                                    }
                                });
            // An empty device list gives an empty result.
            return result;
        }

        public override fileInfoType GetFileInfo()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "", null);

            // Synthesized metadata: a zero-size folder named backslash whose modify time is the
            // current UTC time.
            return new fileInfoType()
            {
                fileName = @"\",
                fileModifyTime = DateTime.UtcNow,
                fileType = fileType.Folder,
                fileSize = 0
            };
        }
    }
}
