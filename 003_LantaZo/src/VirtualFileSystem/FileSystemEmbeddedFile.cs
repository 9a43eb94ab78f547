/*
 * Serves a hidden, read-only system entry whose entire content is held in a byte array in memory.
 * A null array turns the entry into an empty folder instead of a file. Reads hand out the array in
 * MEGABYTE-sized slices chosen by index, and modification is refused.
 */
using LantaZo.io;
using System;
using System.Collections.Generic;

namespace LantaZo.VirtualFileSystem
{
    class FileSystemEmbeddedFile : FileSystemObject
    {
        string _LocalPath;
        public override string LocalPath
        {
            get
            {
                return _LocalPath;
            }
        }
        byte[] Buffer;
        public FileSystemEmbeddedFile(sms.deviceInfoType deviceInfo, string localPath, byte[] buffer)
             : base(deviceInfo, null, null)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, localPath);
            // This class keeps its own path rather than the one passed to the base constructor,
            // which receives null.
            _LocalPath = localPath;
            Buffer = buffer;
            FileInfo = new fileInfoType()
            {
                fileModifyTime = DateTime.Now,
                fileName = localPath.Substring(localPath.LastIndexOf('\\') + 1),
                fileSize = Buffer == null ? 0 : Buffer.Length,
                fileType = Buffer != null ? fileType.File : fileType.Folder
            };
        }

        public override bool CanModify()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            return false;
        }

        public override uint GetAttributes()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            uint result = (uint)CallbackFS.FileAttributeEnumeratorType.SystemFile |
                (uint)CallbackFS.FileAttributeEnumeratorType.ReadOnly |
                (uint)CallbackFS.FileAttributeEnumeratorType.Hidden;
            // A folder is marked by the absence of a buffer, and only then is Directory added to
            // the system, read-only and hidden flags.
            if (Buffer == null)
            {
                result = result | (uint)CallbackFS.FileAttributeEnumeratorType.Directory;
            }
            return result;
        }

        /// <summary>
        /// Only bufferIndex is used; dataPos is ignored. With a buffer of 2.5 MEGABYTE, index 2
        /// starts at 2×MEGABYTE and returns the last 0.5 MEGABYTE, and index 3 starts past the end
        /// and returns an empty array.
        /// </summary>
        public override byte[] GetBuffer(int bufferIndex, int dataPos)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            // The empty array is what folders and out-of-range indexes get.
            byte[] result = new byte[0];
            if (Buffer != null)
            {
                int DataBasePosition = bufferIndex * MEGABYTE;
                if (DataBasePosition < Buffer.Length)
                {
                    int BufferLength = MEGABYTE;
                    if (DataBasePosition + BufferLength > Buffer.Length)
                    {
                        BufferLength = Buffer.Length - DataBasePosition;
                    }
                    result = new byte[BufferLength];
                    Array.Copy(Buffer, DataBasePosition, result, 0, BufferLength);
                }
            }
            return result;
        }

        public override IEnumerable<FileSystemObject> GetChildrenEnumerator()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            return new List<FileSystemObject>();
        }
    }
}
