namespace LantaZo.VirtualFileSystem {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.ComponentModel;
    using System.ServiceModel;
    using System.Web.Script.Serialization;
    using System.Net;
    using System.Diagnostics;
    using System.Security.Cryptography.X509Certificates;
    using System.Runtime.InteropServices;
    using LantaZo;
    using io;
    
    internal class DirectoryEnumerationContext {
        public FileSystemObject Directory { get; private set; }
        public IEnumerator<FileSystemObject> DirectoryContents { get; private set; }
        
        public DirectoryEnumerationContext(FileSystemObject directory, IEnumerable<FileSystemObject> directoryContents) {
            Directory = directory;
            DirectoryContents = directoryContents.GetEnumerator();
        }
        
        public IntPtr ToIntPtr() {
            return GCHandle.ToIntPtr(GCHandle.Alloc(this));
        }
        
        public static DirectoryEnumerationContext FromIntPtr(IntPtr ptr) {
            // Zero is legit - new enumeration on an empty directory
            if (ptr == IntPtr.Zero)
                return null;
            return (DirectoryEnumerationContext)((GCHandle)ptr).Target;
        }
        
        public FileSystemObject GetNextMatch(Boolean restart, Boolean exactMatch, String mask) {
            var result = default(FileSystemObject);
            if (restart) {
                DirectoryContents.Reset();
            }
            var done = false;
            while (!done && DirectoryContents.MoveNext()) {
                if (!exactMatch || String.Equals(mask, DirectoryContents.Current.GetFileInfo().fileName, StringComparison.OrdinalIgnoreCase)) {
                    done = true;
                    result = DirectoryContents.Current;
                }
            }
            return result;
        }
    }

    internal class FileBuffer {
        private byte[] Data;
        private readonly object LockObject = new object();

        public DateTime LastAccessTime { get; private set; }
        public string DeviceUuid { get; private set; }
        public string DeviceRelativePath { get; private set; }
        public long Offset { get; private set; }
        public long Length { get; private set; }

        public FileBuffer(string deviceUuid, string deviceRelativePath, long offset, int length) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
            this.LastAccessTime = DateTime.Now;
            this.DeviceUuid = deviceUuid;
            this.DeviceRelativePath = deviceRelativePath;
            this.Offset = offset;
            this.Length = length;
            BeginGetBuffer();
        }
        
        private void BeginGetBuffer() {
            var worker = new BackgroundWorker();
            worker.DoWork += (object o, DoWorkEventArgs ea) => {
                GetBuffer();
            };
            worker.RunWorkerCompleted += (object o, RunWorkerCompletedEventArgs ea) => {
                if (ea.Error != null) {
                    ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "Unexpected error reading '" + ToString() + "'", ea.Error, DeviceUuid);
                }
            };
            worker.RunWorkerAsync();
        }
        
        private void GetBuffer() {
            lock (LockObject) {
                if (Data == null) {
                    ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Starting read for '" + ToString() + "'");
                    FileSystem.ioServiceRequest(delegate(ioServiceClient ioClient) {
                        var result = ioClient.readFile(DeviceUuid, DeviceRelativePath, Offset, Length);
                        this.Data = result.data;
                    });
                    ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Finished read for '" + ToString() + "'");
                }
            }
        }
        
        public byte[] GetData() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Getting data for '" + ToString() + "'");
            LastAccessTime = DateTime.Now;
            byte[] result;
            
            lock (LockObject) {
                GetBuffer();
                result = Data;
            }
            
            return result;
        }
        
        public override string ToString() {
            return "[" + Offset + "," + Length + "] " + DeviceUuid + DeviceRelativePath;
        }
    }
    
    internal class FileSystemObject {
        /// <summary>
        /// Size of the blocks remote files are read and written in.
        /// </summary>
        public const int MEGABYTE = 1024 * 1024;
        
        protected LantaZo.io.fileInfoType FileInfo;
        public LantaZo.sms.deviceInfoType DeviceInfo { get; protected set; }
        public DateTime LastAccessTime { get; internal set; }
        public Boolean Open { get; protected set; }
        
        public String DeviceRelativePath {
            get {
                ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
                String result = null;
                if (this.DeviceInfo != null) {
                    var localPathWithoutRoot = LocalPath.Substring(1); // trim leading backslash
                    var firstComponentEnd = localPathWithoutRoot.IndexOf('\\');
                    if (firstComponentEnd > 0) {
                        result = localPathWithoutRoot.Substring(firstComponentEnd).Replace('\\', '/');
                    } else {
                        result = "/";
                    }
                }
                return result;
            }
        }
        
        public virtual String LocalPath { get; protected set; }
        
        public static FileSystemObject FromIntPtr(IntPtr intPtr) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
            if (intPtr == IntPtr.Zero)
                return null;
            var result = (FileSystemObject)((GCHandle)intPtr).Target;
            if (result != null) {
                result.LastAccessTime = DateTime.Now;
            }
            return result;
        }
        
        public IntPtr ToIntPtr() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            return GCHandle.ToIntPtr(GCHandle.Alloc(this));
        }

        public FileSystemObject(sms.deviceInfoType deviceInfo, fileInfoType fileInfo, String localPath) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, localPath);
            DeviceInfo = deviceInfo;
            this.FileInfo = fileInfo;
            this.LocalPath = localPath;
            LastAccessTime = DateTime.Now;
            Open = false;
        }
        
        public virtual Boolean CanModify() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            return DeviceInfo != null && DeviceInfo.deviceType == sms.deviceType.ONLINE;
        }
        
        public virtual fileInfoType GetFileInfo() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            LastAccessTime = DateTime.Now;		
            if (FileInfo == null) {
                using (var ioClient = FileSystemConstants.ioServiceClient()) {
                    FileInfo = ioClient.getFileInfo(DeviceInfo.deviceId, DeviceRelativePath);
                }
            }
            return FileInfo;
        }
        
        public virtual UInt32 GetAttributes() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            LastAccessTime = DateTime.Now;
            return (UInt32)FileAttributes.Normal;
        }
        
        public virtual Byte[] GetBuffer(Int32 bufferIndex, Int32 dataPos) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            LastAccessTime = DateTime.Now;
            return null;
        }
        
        public virtual void ResetFile() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            LastAccessTime = DateTime.Now;
        }
        
        public virtual void ReleaseCacheData(Boolean force) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
        }
        
        public virtual void OpenFile() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            Open = true;
            LastAccessTime = DateTime.Now;
        }
        
        public virtual Int32 Write(Int64 Position, Byte[] Buffer, Int32 BytesToWrite) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            throw new CallbackFS.ECBFSError(5);
        }
        
        public virtual void SetAttributes(DateTime CreationTime, DateTime LastAccessTime, DateTime LastWriteTime, UInt32 FileAttributes) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            this.LastAccessTime = DateTime.Now;
            if (!CanModify()) {
                throw new CallbackFS.ECBFSError(5);
            }
        }
        
        public virtual void SetEndOfFile(Int64 EndOfFile) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            LastAccessTime = DateTime.Now;
            if (!CanModify()) {
                throw new CallbackFS.ECBFSError(5);
            }
        }
        
        public virtual Boolean FlushBuffers() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            return false;
        }
        
        public virtual void CloseFile() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            Open = false;
        }
        
        public virtual IEnumerable<FileSystemObject> GetChildrenEnumerator() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            return new List<FileSystemObject>();
        }
    }
    
    internal class FileSystemFolder: FileSystemObject {
        protected List<FileSystemObject> Children { get; set; }
        protected readonly object LockObject = new object();
        
        public FileSystemFolder(sms.deviceInfoType deviceInfo, fileInfoType fileInfo, String localPath) : base(deviceInfo, fileInfo, localPath){
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            LastAccessTime = DateTime.Now;
            Children = null;
        }

        public override UInt32 GetAttributes() {
            return (UInt32)FileAttributes.Directory;
        }

        public override void OpenFile() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            BeginGetChildren();
            Open = true;
        }

        public void AddChild(FileSystemObject child) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            lock (LockObject) {
                GetChildren();
                if (Children.FirstOrDefault(f => f.LocalPath.Equals(child.LocalPath, StringComparison.OrdinalIgnoreCase)) == null) {
                    Children.Add(child);
                }
            }
        }
        
        public void RemoveChild(FileSystemObject child) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            lock (LockObject) {
                GetChildren();
                var existingChild = Children.FirstOrDefault(f => f.LocalPath.Equals(child.LocalPath, StringComparison.OrdinalIgnoreCase));
                if (existingChild != null) {
                    Children.Remove(existingChild);    
                }
            }
        }

        public override IEnumerable<FileSystemObject> GetChildrenEnumerator() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            return GetChildren();
        }
        
        protected virtual List<FileSystemObject> GetChildren() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            var result = default(List<FileSystemObject>);
            lock (LockObject) {
                if (Children == null) {
                    var childrenResult = new List<FileSystemObject>();
                    FileSystem.ioServiceRequest(delegate(ioServiceClient ioClient) {
                        var files = ioClient.getFileList(DeviceInfo.deviceId, DeviceRelativePath);
                        foreach (var fileInfo in files) {
                            childrenResult.Add(FileSystemObjectFactory.CreateFileSystemObject(DeviceInfo, fileInfo, LocalPath + "\\" + fileInfo.fileName));
                        }
                    });
                    Children = childrenResult;
                }
                result = Children.ToList();
            }
            return result;
        }
        
        private void BeginGetChildren() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            var worker = new BackgroundWorker();
            worker.DoWork += (object o, DoWorkEventArgs e) => {
                ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
                GetChildren();
            };
            worker.RunWorkerCompleted += (object o, RunWorkerCompletedEventArgs e) => {
               ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
                if (e.Error != null) {
                    ClientEntities.WriteLogEntry(EventLogLevel.WARN, "getFileList() failed for '" + LocalPath + "'", e.Error);
                }
            };
            worker.RunWorkerAsync();
        }
    }
}
