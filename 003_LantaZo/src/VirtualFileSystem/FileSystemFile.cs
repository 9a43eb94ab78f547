/*
 * Backs a remote file with a cache of MEGABYTE-sized read chunks and a write path that goes
 * through a remote transaction. Reads create a chunk on demand, prefetch up to three following
 * chunks as the read moves into the current one, then trim the cache to the most recently used
 * entries. Writes open a sparse transaction on first use and stream data into it. Size and
 * modify-time changes are held in nullable fields that GetFileInfo overlays on the base info.
 * FlushBuffers commits or applies those pending changes and then drops every cached chunk. It runs
 * before each read and on close, so reads see written data. LockObject guards the chunk dictionary
 * and the pending fields.
 */
using LantaZo.io;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LantaZo.VirtualFileSystem
{
    class FileSystemFile : FileSystemObject
    {
        /// <summary>
        /// PRE_BUFFER_COUNT is how many chunks past the current one may be prefetched.
        /// PRE_BUFFER_THRESHOLD is the position within the chunk that triggers the first of them.
        /// </summary>
        const int PRE_BUFFER_COUNT = 3;
        const decimal PRE_BUFFER_THRESHOLD = 0.10m;
        const int MIN_BUFFER_COUNT = 4;
        const int MAX_BUFFER_COUNT = 16;
        /// <summary>
        /// Chunks left untouched longer than this are dropped by a non-forced ReleaseCacheData.
        /// </summary>
        const int MAX_BUFFER_CACHE_MINUTES = 2;
        /// <summary>
        /// The Win32 I/O device error code, raised to the file system callback when a read fails.
        /// </summary>
        const uint ERROR_IO_DEVICE = 1117;

        /// <summary>
        /// Null while no write transaction is open. Write sets it and FlushBuffers clears it on
        /// commit.
        /// </summary>
        string TransactionId;

        int MaxBufferCount
        {
            get
            {
                ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
                // Half the chunk count, clamped to 4..16. For example, 3 chunks give 1, which is
                // raised to 4, and 40 chunks give 20, which is cut to 16.
                int result = BufferCount / 2;
                if (result < MIN_BUFFER_COUNT)
                {
                    result = MIN_BUFFER_COUNT;
                }
                if (result > MAX_BUFFER_COUNT)
                {
                    result = MAX_BUFFER_COUNT;
                }
                return result;
            }
        }

        int BufferCount
        {
            get
            {
                ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
                fileInfoType fileInfo = GetFileInfo();

                // Uses the effective size from GetFileInfo, pending changes included, rounded up.
                // A 2.5 MEGABYTE file counts 3 chunks and an empty file 0.
                return (int)Math.Ceiling(fileInfo.fileSize / new decimal(MEGABYTE));
            }
        }


        /// <summary>
        /// TransactionModifyTime and TransactionFileSize describe the open transaction.
        /// NewModifyTime and NewFileSize are changes requested through SetAttributes and
        /// SetEndOfFile that are not yet sent.
        /// </summary>
        DateTime? TransactionModifyTime = null;
        long? TransactionFileSize = null;
        DateTime? NewModifyTime = null;
        long? NewFileSize = null;

        /// <summary>
        /// Read chunks keyed by zero-based chunk index.
        /// </summary>
        Dictionary<int, FileBuffer> Buffers = new Dictionary<int, FileBuffer>();

        readonly object LockObject = new object();

        public FileSystemFile(sms.deviceInfoType deviceInfo, fileInfoType fileInfo, string localPath)
            : base(deviceInfo, fileInfo, localPath)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, localPath);
            LastAccessTime = DateTime.Now;
        }

        public override fileInfoType GetFileInfo()
        {
            fileInfoType fileInfo = base.GetFileInfo();
            // Works on a copy so the overlays below never change the base info.
            var info = new fileInfoType()
            {
                eTag = fileInfo.eTag,
                fileModifyTime = fileInfo.fileModifyTime,
                fileName = fileInfo.fileName,
                fileSize = fileInfo.fileSize,
                fileType = fileInfo.fileType
            };
            lock (LockObject)
            {
                // The New values are applied after the Transaction values, so a pending explicit
                // change wins over the transaction's.
                if (TransactionModifyTime != null) info.fileModifyTime = TransactionModifyTime.Value;
                if (NewModifyTime != null) info.fileModifyTime = NewModifyTime.Value;
                if (TransactionFileSize != null) info.fileSize = TransactionFileSize.Value;
                if (NewFileSize != null) info.fileSize = NewFileSize.Value;
            }
            return info;
        }


        public override byte[] GetBuffer(int mbIndex, int currentPosition)
        {
            try
            {
                ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
                // Flushing first commits any open write transaction and clears the chunk cache, so
                // this read fetches data that includes the writes.
                FlushBuffers();
                FileBuffer buffer = null;
                LastAccessTime = DateTime.Now;
                lock (LockObject)
                {
                    // A chunk is only created for an index inside the file.
                    if (BufferCount > mbIndex)
                    {
                        if (!Buffers.ContainsKey(mbIndex))
                            Buffers[mbIndex] = new FileBuffer(DeviceInfo.deviceId, DeviceRelativePath, mbIndex * MEGABYTE, MEGABYTE);
                        buffer = Buffers[mbIndex];
                    }
                    // Thresholds are 0.10, 1/3 and 2/3 for the next one, two and three chunks.
                    // With the position at half a MEGABYTE the offset is 0.5, so chunks mbIndex+1
                    // and mbIndex+2 are queued, if they lie within the file and are not cached
                    // yet.
                    decimal fileOffset = (decimal)currentPosition / new decimal(MEGABYTE);
                    for (int i = 0; i < PRE_BUFFER_COUNT; i++)
                    {
                        int tmpBufferIndex = mbIndex + i + 1;
                        decimal threshold = i == 0 ? PRE_BUFFER_THRESHOLD : (decimal)i / PRE_BUFFER_COUNT;
                        if (fileOffset >= threshold && tmpBufferIndex < BufferCount && !Buffers.ContainsKey(tmpBufferIndex))
                            Buffers[tmpBufferIndex] = new FileBuffer(DeviceInfo.deviceId, DeviceRelativePath, tmpBufferIndex * MEGABYTE, MEGABYTE);
                    }
                    // Sorted newest access first, so skipping MaxBufferCount keeps the most
                    // recently used chunks and removes the rest. The chunk being returned is still
                    // held in the local variable.
                    foreach (KeyValuePair<int, FileBuffer> keyvalue in Buffers.OrderByDescending(b => b.Value.LastAccessTime).Skip(MaxBufferCount).ToList())
                    {
                        Buffers.Remove(keyvalue.Key);
                    }
                }
                return buffer.GetData();
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.WARN, "read failed for '" + LocalPath + "'", ex);
                // Any failure here, including an error from the chunk fetch, reaches the caller as
                // the I/O device error.
                throw new CallbackFS.ECBFSError(ERROR_IO_DEVICE);
            }
        }

        public override bool FlushBuffers()
        {
            bool flushed = false;
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            LastAccessTime = DateTime.Now;
            lock (LockObject)
            {
                // An open transaction is committed first. The pending time and size are then
                // applied against the eTag the commit returned.
                if (TransactionId != null)
                {
                    Action<ioServiceClient> action = (ioClient) =>
                    {
                        string finalETag = ioClient.commitTransaction(TransactionId);
                        TransactionId = null;
                        // The modify time is only sent when it differs by at least a second from
                        // the time recorded when the transaction opened.
                        if (NewModifyTime != null &&
                            Math.Abs((NewModifyTime.Value - TransactionModifyTime.Value).TotalSeconds) >= 1)
                        {
                            ioClient.setFileModifyTime(DeviceInfo.deviceId, DeviceRelativePath, NewModifyTime.Value, ref finalETag);
                        }
                        if (NewFileSize != null)
                        {
                            ioClient.setFileSize(DeviceInfo.deviceId, DeviceRelativePath, NewFileSize.Value, ref finalETag);
                        }
                    };
                    FileSystem.ioServiceRequest(action);
                    // All four pending fields are cleared here, so the next block only runs when
                    // no transaction was open.
                    TransactionModifyTime = null;
                    TransactionFileSize = null;
                    NewModifyTime = null;
                    NewFileSize = null;

                    flushed = true;
                }
                if (NewModifyTime != null || NewFileSize != null)
                {
                    Action<ioServiceClient> action = (ioClient) =>
                    {
                        // With no transaction, the current effective eTag is the starting point,
                        // and each set call may update it through the ref parameter.
                        string finalETag = GetFileInfo().eTag;
                        if (NewFileSize != null)
                        {
                            ioClient.setFileSize(DeviceInfo.deviceId, DeviceRelativePath, NewFileSize.Value, ref finalETag);
                        }
                        if (NewModifyTime != null)
                        {
                            ioClient.setFileModifyTime(DeviceInfo.deviceId, DeviceRelativePath, NewModifyTime.Value.ToUniversalTime(), ref finalETag);
                        }
                    };
                    FileSystem.ioServiceRequest(action);
                    NewModifyTime = null;
                    NewFileSize = null;

                    flushed = true;
                }
                if (flushed)
                {
                    // After any remote change, the cached chunks and file info are stale, so
                    // everything is dropped.
                    ResetFile();
                }
            }
            return flushed;
        }

        public override void ResetFile()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            lock (LockObject)
            {
                // Copied with ToList so entries can be removed while looping.
                foreach (KeyValuePair<int, FileBuffer> keyvalue in Buffers.ToList())
                {
                    Buffers.Remove(keyvalue.Key);
                }
            }
            // Clearing FileInfo makes the next GetFileInfo depend on whatever the base class loads
            // again.
            FileInfo = null;
            base.ResetFile();
        }

        public override void ReleaseCacheData(bool force)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            if (force)
            {
                // A forced release discards all chunks and the file info. Otherwise, only chunks
                // idle for more than two minutes go.
                ResetFile();
                return;
            }
            lock (LockObject)
            {
                foreach (KeyValuePair<int, FileBuffer> keyvalue in Buffers.Where(b => b.Value.LastAccessTime < DateTime.Now.AddMinutes(-MAX_BUFFER_CACHE_MINUTES)).ToList())
                {
                    Buffers.Remove(keyvalue.Key);
                }
            }
        }
        public override void OpenFile()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            Open = true;
            LastAccessTime = DateTime.Now;
            lock (LockObject)
            {
                // Preloads the first chunk of a non-empty file so the first read need not create
                // it.
                if (BufferCount > 0 && !Buffers.ContainsKey(0))
                    Buffers[0] = new FileBuffer(DeviceInfo.deviceId, DeviceRelativePath, 0, MEGABYTE);
            }
        }

        public override void CloseFile()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            // Pending writes, size and time are pushed out before the base class closes the file.
            FlushBuffers();
            base.CloseFile();
        }

        /// <summary>
        /// The LastAccessTime parameter hides the LastAccessTime member inside this method.
        /// </summary>
        public override void SetAttributes(DateTime CreationTime, DateTime LastAccessTime, DateTime LastWriteTime, uint FileAttributes)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            base.SetAttributes(CreationTime, LastAccessTime, LastWriteTime, FileAttributes);
            // A year of 1 is DateTime.MinValue, taken here as no write time supplied.
            if (LastWriteTime.Year > 1)
            {
                lock (LockObject)
                {
                    DateTime lastWriteTime = GetFileInfo().fileModifyTime;
                    // A difference of under a second is ignored, so echoing back the current time
                    // queues nothing.
                    if (Math.Abs((LastWriteTime.ToUniversalTime() - lastWriteTime).TotalSeconds) >= 1)
                        NewModifyTime = LastWriteTime.ToUniversalTime();
                }
            }
        }

        public override void SetEndOfFile(long EndOfFile)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            base.SetEndOfFile(EndOfFile);
            lock (LockObject)
            {
                // Only a real size change is queued, to be sent by FlushBuffers.
                if (GetFileInfo().fileSize != EndOfFile) NewFileSize = EndOfFile;
            }
        }

        public override int Write(long Position, byte[] Buffer, int BytesToWrite)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, LocalPath);
            LastAccessTime = DateTime.Now;
            int BytesWritten = 0;
            lock (LockObject)
            {
                // BytesWritten is captured by this closure, so the returned count is whatever the
                // request has added by the time it returns.
                Action<ioServiceClient> action = (ioClient) =>
                {
                    // The first write opens a sparse transaction against the current modify time
                    // and eTag. Later writes reuse it until FlushBuffers commits it.
                    if (TransactionId == null)
                    {
                        var lastWriteTime = GetFileInfo().fileModifyTime.ToUniversalTime();
                        TransactionId = ioClient.createTransaction(DeviceInfo.deviceId, DeviceRelativePath, lastWriteTime, io.transactionType.SPARSE,
                                    GetFileInfo().eTag);
                        TransactionModifyTime = lastWriteTime;
                    }
                    int offset = 0;
                    // Data is sent in slices of at most MEGABYTE. 2.5 MEGABYTE goes out as 1, 1
                    // and 0.5 MEGABYTE at Position, Position+MEGABYTE and Position+2×MEGABYTE.
                    while (offset < BytesToWrite)
                    {
                        int currentSize = BytesToWrite - offset;
                        if (currentSize > MEGABYTE) currentSize = MEGABYTE;
                        byte[] transBuffer = new byte[currentSize];
                        Array.Copy(Buffer, offset, transBuffer, 0, currentSize);
                        ioClient.writeTransaction(TransactionId, Position + offset, transBuffer);
                        BytesWritten += currentSize;
                        offset += currentSize;
                    }
                    // When the write extends the file past its effective size and no larger size
                    // is pending, the new end becomes the transaction size. Any pending
                    // NewFileSize is then dropped so it cannot shrink the file after the commit.
                    if (GetFileInfo().fileSize < Position + BytesWritten)
                    {
                        if (NewFileSize == null || NewFileSize.Value < Position + BytesWritten)
                        {
                            TransactionFileSize = Position + BytesWritten;
                            NewFileSize = null;
                        }
                    }
                };
                FileSystem.ioServiceRequest(action);
            }
            return BytesWritten;
        }
    }
}
