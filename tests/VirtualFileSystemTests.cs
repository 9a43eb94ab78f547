using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using CallbackFS;
using LantaZo.io;
using LantaZo.VirtualFileSystem;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The virtual drive on the driver's stand-in (stubs/CallbackFS) and the service's stand-in:
    /// Mount stops at the driver's licence check; the callbacks it registered still serve the files.
    /// </summary>
    [Collection(TestEnvironment.Database)]
    public class VirtualFileSystemTests
    {
        private static readonly byte[] Content = Encoding.UTF8.GetBytes("bytes of a backed-up file");

        private class Mounted
        {
            public Exception Error;
            public CallbackFileSystem Driver;
            public string DeviceName = "Vfs-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        // Mount can run once per process: a device with a file first, then the mount.
        private static readonly Lazy<Mounted> Drive = new Lazy<Mounted>(() =>
        {
            var mounted = new Mounted();
            string deviceId = ProxyTests.NewDevice(mounted.DeviceName);
            using (var io = ioServiceClient.CreateHttps())
            {
                string eTag = "";
                io.createFolder(deviceId, "/docs");
                io.writeFile(deviceId, "/docs/note.txt", DateTime.UtcNow, Content, ref eTag);
            }
            mounted.Error = Record.Exception(() => FileSystem.Mount());
            mounted.Driver = (CallbackFileSystem)typeof(FileSystem).GetField("_CallbackFileSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return mounted;
        });

        [Fact]
        public void MountStopsAtTheLicenceCheck()
        {
            var error = Assert.IsType<ECBFSError>(Drive.Value.Error);
            Assert.Contains("not registered", error.Message);
        }

        [Fact]
        public void RegisteredCallbacksListADeviceFolderAndReadAFile()
        {
            CallbackFileSystem driver = Drive.Value.Driver;
            string devicePath = "\\" + Drive.Value.DeviceName;

            IntPtr folder = IntPtr.Zero;
            driver.OnOpenFile(driver, devicePath, 0, 0, ref folder);
            var folderInfo = new CbFsFileInfo(devicePath) { HandleContext = folder };
            var names = new List<string>();
            IntPtr enumeration = IntPtr.Zero;
            bool found;
            do
            {
                found = false;
                string name = null, shortName = null;
                ushort nameLength = 0;
                byte shortNameLength = 0;
                DateTime created = default(DateTime), accessed = default(DateTime), written = default(DateTime);
                long size = 0, allocated = 0;
                var fileId = new CBFS_LARGE_INTEGER();
                uint attributes = 0;
                driver.OnEnumerateDirectory(driver, folderInfo, ref enumeration, "*", names.Count, names.Count == 0, ref found, ref name, ref nameLength,
                    ref shortName, ref shortNameLength, ref created, ref accessed, ref written, ref size, ref allocated, ref fileId, ref attributes);
                if (found)
                    names.Add(name);
            } while (found);
            driver.OnCloseEnumeration(driver, folderInfo, enumeration);
            driver.OnCloseFile(driver, folderInfo, folder);
            Assert.Equal(new[] { "desktop.ini", "docs" }, names.OrderBy(n => n));

            string filePath = devicePath + "\\docs\\note.txt";
            IntPtr file = IntPtr.Zero;
            driver.OnOpenFile(driver, filePath, 0, 0, ref file);
            var fileInfo = new CbFsFileInfo(filePath) { HandleContext = file };
            var buffer = new byte[4096];
            int read = 0;
            driver.OnReadFile(driver, fileInfo, file, 0, buffer, buffer.Length, ref read);
            driver.OnCloseFile(driver, fileInfo, file);
            Assert.Equal(Content, buffer.Take(read));
        }
    }
}
