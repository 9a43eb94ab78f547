/*
 * Keeps one shared FileSystemObject per local path, so Get and Add hand back the same instance for
 * repeated requests; all dictionary access happens under one lock. Initialize starts a repeating
 * five-minute timer that calls RemoveStaleEntries, and ShutDown stops it. That eviction drops only
 * closed entries, by age and by count, then releases cached data of the survivors outside the
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CallbackFS;
using LantaZo.io;
using LantaZo.sms;
using PrivaTix_OS;
using System.ServiceModel;
using System.Timers;

namespace LantaZo.VirtualFileSystem
{
    /// <summary>
    /// This class provides a place to de-duplicate FileSystemObjects in memory.
    /// All FileSystemObjects should be added to the cache here. 
    /// </summary>
    internal class FileSystemCache
    {
        /// <summary>
        /// Age limit for closed entries, and the minimum gap between full cleanup passes.
        /// </summary>
        private const int MAX_CACHE_MINUTES = 2;
        /// <summary>
        /// Closed entries kept by newest LastAccessTime; the rest go on every cleanup call.
        /// </summary>
        private const int MAX_CLOSED_FILE_CACHE_SIZE = 15;

        /// <summary>
        /// Keyed by LocalPath with the default case-sensitive comparer, so paths differing only in
        /// letter case are separate entries.
        /// </summary>
        private static Dictionary<string, FileSystemObject> Files = new Dictionary<string, FileSystemObject>(1024);
        private static readonly object LockObject = new object();
        private static DateTime LastCleanupTime = DateTime.Now;
        private static System.Timers.Timer CleanupTimer = null;

        internal static void Initialize()
        {       
            lock (LockObject)
            {
                // Created once, so a later Initialize restarts this timer without adding a second
                // Elapsed handler.
                if (CleanupTimer == null)
                {
                    CleanupTimer = new System.Timers.Timer();
                    CleanupTimer.Interval = 300 * 1000; // five minutes
                    CleanupTimer.AutoReset = true;
                    CleanupTimer.Elapsed += new ElapsedEventHandler((object o, ElapsedEventArgs ea) => RemoveStaleEntries());
                }
                CleanupTimer.Start();
            }
        }

        internal static void ShutDown()
        {
            lock (LockObject)
            {
                if (CleanupTimer != null)
                {
                    CleanupTimer.Stop();
                }
            }
        }

        internal static void RemoveStaleEntries()
        {            
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "", null);

            List<FileSystemObject> filesToFlush = null;

            lock (LockObject)
            {
                // Example: last full pass at minute 0 and a call at minute 5; 0 is before 3, so
                // the full pass runs.
                if (LastCleanupTime < DateTime.Now.AddMinutes(-MAX_CACHE_MINUTES))
                {
                     // remove all closed entries that haven't been accessed in MAX_CACHE_MINUTES
                    foreach (var file in Files.Where(f => f.Value.Open == false && f.Value.LastAccessTime < DateTime.Now.AddMinutes(-MAX_CACHE_MINUTES)).ToList())
                    {
                        Files.Remove(file.Key);
                    }       

                    // remove old entries over MAX_CLOSED_FILE_CACHE_SIZE
                    foreach (var file in Files.Where(f => f.Value.Open == false).OrderByDescending(f => f.Value.LastAccessTime).Skip(MAX_CLOSED_FILE_CACHE_SIZE).ToList())
                    {
                        // Example: 20 closed entries left keeps the 15 most recently accessed and
                        // drops 5; open entries never count toward the 15.
                        Files.Remove(file.Key);
                    }

                    // Snapshot of all remaining entries, open ones included, so their data can be
                    // released after the lock is left.
                    filesToFlush = Files.Select(f => f.Value).ToList();

                    LastCleanupTime = DateTime.Now;
                }
                else
                {
                    foreach (var file in Files.Where(f => f.Value.Open == false).OrderByDescending(f => f.Value.LastAccessTime).Skip(MAX_CLOSED_FILE_CACHE_SIZE).ToList())
                    {
                        Files.Remove(file.Key);
                    }                    
                }
            }

            // Clear all cached file data to reduce memory usage.
            if (filesToFlush != null && filesToFlush.Count > 0)
            {
                foreach (var file in filesToFlush)
                {
                    // Runs outside the lock, so Get and Add aren't blocked; an entry removed after
                    // the snapshot is still flushed.
                    file.ReleaseCacheData(false);
                }
            }                         
        }

        /// <summary>
        /// Null for an unknown path; a hit refreshes LastAccessTime, which shields the entry from
        /// age-based eviction.
        /// </summary>
        internal static FileSystemObject Get(string localPath)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, localPath, null);

            FileSystemObject file = null;
            lock (LockObject)
            {
                if (Files.ContainsKey(localPath))
                {
                    file = Files[localPath];
                    file.LastAccessTime = DateTime.Now;
                }
            }

            return file;
        }

        /// <summary>
        /// The parent is everything before the last backslash: \Dev\docs\a.txt looks up \Dev\docs.
        /// Null when there is no backslash or no cached folder at that path.
        /// </summary>
        internal static FileSystemFolder GetParent(string localPath)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, localPath, null);

            FileSystemFolder folder = null;
            lock (LockObject)
            {
                int localPathDelimiterIndex = localPath.LastIndexOf('\\');
                if ( localPathDelimiterIndex >= 0)
                {
                    string localParentPath = localPath.Substring(0, localPathDelimiterIndex);
                    if (Files.ContainsKey(localParentPath) && Files[localParentPath] is FileSystemFolder)
                    {
                        folder = Files[localParentPath] as FileSystemFolder;
                        folder.LastAccessTime = DateTime.Now;
                    }
                }
            }

            return folder;
        }

        /// <summary>
        /// Returns any instance already cached for the path, so callers must keep the return value
        /// to share one instance.
        /// </summary>
        internal static FileSystemObject Add(FileSystemObject file)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, file.LocalPath, null);

            FileSystemObject result = file;

            lock (LockObject)
            {
                // Get retakes the same lock, which works because C# locks are reentrant on one
                // thread.
                FileSystemObject existingFile = Get(file.LocalPath);
                if (existingFile == null)
                {
                    Files[file.LocalPath] = file;
                }
                else
                {
                    result = existingFile;
                }

                result.LastAccessTime = DateTime.Now;
            }

            return result;
        }

        /// <summary>
        /// Removes the entry even if it is open; an absent path is ignored.
        /// </summary>
        internal static void Remove(string localPath)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, localPath, null);

            lock (LockObject)
            {
                if (Files.ContainsKey(localPath))
                {
                    Files.Remove(localPath);
                }
            }
        }
    }
}
