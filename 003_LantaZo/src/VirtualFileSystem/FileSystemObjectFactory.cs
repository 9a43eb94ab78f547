/*
 * Turns paths or fetched metadata into FileSystemObjects, reusing instances held in
 * FileSystemCache. The first overload picks root, device, folder or file from which arguments are
 * null and caches what it builds; the second resolves a path from the cache, then from a cached
 * parent's children, then from the device list and the io service's getFileInfo.
 */
using System;
using System.Linq;
using LantaZo.sms;
using LantaZo.io;
using System.ServiceModel;

namespace LantaZo.VirtualFileSystem
{
    internal static class FileSystemObjectFactory
    {
        /// <summary>
        /// No device info gives the root, device info without file info gives the device, otherwise
        /// fileType picks folder or file.
        /// </summary>
        public static FileSystemObject CreateFileSystemObject(deviceInfoType deviceInfo, fileInfoType fileInfo, string localPath)        
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "localPath is '" + localPath + "'", null);

            FileSystemObject file = FileSystemCache.Get(localPath);
            if (file == null)
            {
                if (deviceInfo == null)
                {
                    file = new FileSystemRoot();
                }
                else if (fileInfo == null)
                {
                    file = new FileSystemDevice(deviceInfo);
                }
                else if (fileInfo.fileType == fileType.Folder)
                {
                    file = new FileSystemFolder(deviceInfo, fileInfo, localPath);
                }
                else
                {
                    file = new FileSystemFile(deviceInfo, fileInfo, localPath);
                }                

                // Add may return an instance cached by another thread since the Get above; the new
                // object is then dropped.
                file = FileSystemCache.Add(file);
            }

            return file;
        }

        public static FileSystemObject CreateFileSystemObject(string localPath)
        {            
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "localPath is '" + localPath + "'", null);

            FileSystemObject file = FileSystemCache.Get(localPath);
            
            if (file == null)
            {
                FileSystemFolder parent = FileSystemCache.GetParent(localPath);
                if (parent != null)
                {
                    // A cached parent settles the answer by its children, compared ignoring case;
                    // no match returns null without asking the service.
                    return parent.GetChildrenEnumerator().FirstOrDefault(f=>f.LocalPath.Equals(localPath, StringComparison.OrdinalIgnoreCase));
                }                
            }

            if (file == null)
            {
                // The root has a file name of '\'.
                if (localPath == null || localPath == "\\")
                {
                    return new FileSystemRoot();
                }

                // Get device (and account) id
                string deviceFriendlyName = null;
                string localSubPath = null;

                // Example: \Dev\docs\a.txt gives device Dev and sub-path \docs\a.txt; \Dev gives
                // device Dev and no sub-path.
                string adjLocalPath = localPath.Substring(1); // remove leading '\'

                int firstSlash = adjLocalPath.IndexOf('\\');
                // A leading double backslash makes firstSlash 0, so the whole remainder becomes
                // the device name.
                if (firstSlash > 0)
                {
                    deviceFriendlyName = adjLocalPath.Substring(0, firstSlash);
                    localSubPath = adjLocalPath.Substring(firstSlash);
                }
                else
                {
                    deviceFriendlyName = adjLocalPath;
                }

                deviceInfoType deviceInfo = FileSystem.GetDevice(deviceFriendlyName);
                if (deviceInfo == null)
                {
                    // An unknown device name gives null, not a fault.
                    return null;
                }

                // \Dev\ also means the device itself; device and root objects built in this
                // overload aren't cached.
                if (localSubPath == null || localSubPath.Length == 0 || localSubPath == "\\")
                {
                    return new FileSystemDevice(deviceInfo);
                }

                fileInfoType fileInfo = null;
                try
                {
                    using(ioServiceClient client = FileSystemConstants.ioServiceClient())
                    {
                        // Sent with forward slashes: \docs\a.txt goes as /docs/a.txt.
                        fileInfo = client.getFileInfo(deviceInfo.deviceId, localSubPath.Replace('\\', '/'));
                    }
                    
                    if (fileInfo.fileType == fileType.Folder)
                    {
                        // Folders built here aren't added to the cache; files are.
                        file = new FileSystemFolder(deviceInfo, fileInfo, localPath);
                    }
                    else
                    {
                        file = FileSystemCache.Add(new FileSystemFile(deviceInfo, fileInfo, localPath));
                    }                    
                }
                catch (FaultException<ioFaultType> ex)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.WARN, localPath, ex);

                    //if its a FileNotFound fault, just return null, otherwise rethrow
                    if (ex.Detail != ioFaultType.FileNotFound)
                    {
                        // A bare throw keeps the original stack trace.
                        throw;
                    }
                }                
            }

            return file;
        }       
    }
}
