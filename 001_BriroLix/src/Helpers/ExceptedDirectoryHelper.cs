/*
 * Decides whether a directory path lies inside a temporary or recycle-bin location, so callers can
 * leave such directories out. The static constructor fills two shared lists once. Temporary
 * folders come from special folders and from the TMP and TEMP variables at machine and user level.
 * Recycle-bin entries are stored without a drive letter. The public IsDirectoryExcluded checks the
 * temporary list first and then builds recycle-bin paths on the drive of the path being checked.
 */
using LantaZo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BriroLix.Helpers
{
    internal class ExceptedDirectoryHelper
    {
        /// <summary>
        /// Entries may repeat, for example when a TEMP variable points at
        /// LocalApplicationData\Temp; the Any test treats repeats as harmless.
        /// </summary>
        private static List<string> TemporaryDirectories = new List<string>();
        private static List<string> RecycleBinDirectories = new List<string>();

        static ExceptedDirectoryHelper()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "");
            TemporaryDirectories.Add(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache).ToLower());
            TemporaryDirectories.Add(Path.Combine(Environment.GetEnvironmentVariable("SystemRoot") ?? "", "Temp").ToLower());
            TemporaryDirectories.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp").ToLower());
            // Each variable is added only if it is set, since unset variables return null.
            AddFolderFromSystemVariable("TMP", EnvironmentVariableTarget.Machine);
            AddFolderFromSystemVariable("TEMP", EnvironmentVariableTarget.Machine);
            AddFolderFromSystemVariable("TMP", EnvironmentVariableTarget.User);
            AddFolderFromSystemVariable("TEMP", EnvironmentVariableTarget.User);

            // Entries begin with the colon so that prefixing a drive letter gives, for example,
            // "D:\$Recycle.Bin".
            RecycleBinDirectories.Add(":\\$Recycle.Bin");
            RecycleBinDirectories.Add(":\\RECYCLER");
            RecycleBinDirectories.Add(":\\RECYCLED");
        }

        private static void AddFolderFromSystemVariable(string systemVariable, EnvironmentVariableTarget target)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "");
            string SystemVariableContentTemp = Environment.GetEnvironmentVariable(systemVariable, target);
            if (SystemVariableContentTemp != null)
            {
                TemporaryDirectories.Add(SystemVariableContentTemp.ToLower());
            }
        }

        public static bool IsDirectoryExcluded(string directoryToCheck)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "");
            return IsDirectoryExcluded(directoryToCheck, TemporaryDirectories) || IsRecyclerFolder(directoryToCheck);
        }

        private static bool IsRecyclerFolder(string directoryToCheck)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "");
            // The first character is taken as the drive letter; an empty path throws
            // IndexOutOfRangeException here.
            char driveLetter = directoryToCheck[0];
            IEnumerable<string> PossibleRecycleBinDirectories = RecycleBinDirectories.Select(dir => driveLetter + dir);
            bool result = IsDirectoryExcluded(directoryToCheck, PossibleRecycleBinDirectories);
            if (result)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Debug, "'" + directoryToCheck + "' is a RecycleBinDirectory.");
            }
            return result;
        }

        private static bool IsDirectoryExcluded(string directoryToCheck, IEnumerable<string> excludedDirectories)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "");
            // A path matches when it equals an entry or starts with the entry plus a backslash,
            // ignoring case: "C:\TEMP\a" matches "c:\temp", but "c:\tempfiles" does not.
            bool result = excludedDirectories.Any(dir => directoryToCheck.Equals(dir, StringComparison.OrdinalIgnoreCase) || directoryToCheck.StartsWith(dir + "\\", StringComparison.OrdinalIgnoreCase));
            if (result)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Debug, "'" + directoryToCheck + "' will be excluded.");
            }
            return result;
        }
    }
}
