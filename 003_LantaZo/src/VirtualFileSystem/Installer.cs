/*
 * Installs, removes and reports the CallbackFS driver module under the fixed driver name, using
 * cbfs.cab from the running assembly's folder. Each method sets the registration key before its
 * library calls; Install and Uninstall judge success from the result value the library writes
 * back, and Status flattens the module status into one line of text.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CallbackFS;
using System.Security.AccessControl;
using System.Security.Principal;

namespace LantaZo.VirtualFileSystem
{
    /// <summary>
    /// Installs and uninstalls the CallbackFS driver.
    /// </summary>
    public class Installer
    {
        public static bool Install()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "", null);

            bool success = false; 

            CallbackFileSystem.SetRegistrationKey(FileSystemConstants.CBFS_REGISTRATION_KEY);
            ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Installing CallbackFileSystem", null);

            uint uiResult = 0;

            // The cab is looked for beside the executing assembly, so it must ship in the same
            // folder.
            string exePath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
            CallbackFileSystem.Install(exePath + "\\cbfs.cab", FileSystemConstants.CBFS_DRIVER_NAME, false, 65537, ref uiResult);            
            // Any nonzero uiResult counts as success; its starting 0 counts as failure if left
            // unchanged.
            success = uiResult != 0;            

            return success;
        }

        public static bool Uninstall()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "", null);

            bool success = false;

            CallbackFileSystem.SetRegistrationKey(FileSystemConstants.CBFS_REGISTRATION_KEY);
          
            bool installed = false;
            int versionHigh = 0;
            int versionLow = 0;
            SERVICE_STATUS serviceStatus = new SERVICE_STATUS();
            // Status is checked first, so when the driver isn't installed this returns false
            // without an uninstall call.
            CallbackFileSystem.GetModuleStatus(FileSystemConstants.CBFS_DRIVER_NAME, 1, ref installed, ref versionHigh, ref versionLow, ref serviceStatus);

            if (installed)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Uninstalling CallbackFileSystem", null);

                uint uiResult = 0;
                string exePath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
                CallbackFileSystem.Uninstall(exePath + "\\cbfs.cab", FileSystemConstants.CBFS_DRIVER_NAME, ref uiResult);
                // Same success rule as Install.
                success = uiResult != 0;                
            }

            return success;
        }

        /// <summary>
        /// Unlike the other methods here, writes no log entry.
        /// </summary>
        public static string Status()
        {
            CallbackFileSystem.SetRegistrationKey(FileSystemConstants.CBFS_REGISTRATION_KEY);

            bool installed = false;
            int versionHigh = 0;
            int versionLow = 0;
            SERVICE_STATUS serviceStatus = new SERVICE_STATUS();
            CallbackFileSystem.GetModuleStatus(FileSystemConstants.CBFS_DRIVER_NAME, 1, ref installed, ref versionHigh, ref versionLow, ref serviceStatus);

            // Shape: Installed:True; versionHigh:…; versionLow:…; status: then the seven
            // SERVICE_STATUS fields joined by commas in the order listed.
            return "Installed:" + installed + "; versionHigh:" + versionHigh + "; versionLow:" + versionLow + "; status:" + String.Join(",",
                serviceStatus.checkPoint, serviceStatus.controlsAccepted, serviceStatus.currentState, serviceStatus.serviceSpecificExitCode, serviceStatus.serviceType, serviceStatus.waitHint, serviceStatus.win32ExitCode);
        }
    }
}
