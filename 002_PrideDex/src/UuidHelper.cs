using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using LantaZo;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace PrideDex
{
    /// <summary>
    /// Mirrors the client UUIDs from the local database into one registry value.
    /// </summary>
    public class UUIDHelper
    {
        /// <summary>
        /// Registry path
        /// </summary>
        private const string REG_PATH = @"SOFTWARE\PrivaTix LLC\PrivaTix";
        /// <summary>
        /// Registry name
        /// </summary>
        private const string REG_KEY = "CLIENT_ID";
        /// <summary>
        /// Separator character to separate UUIDs.
        /// </summary>
        private const char LIST_SEPARATOR = ',';

        /// <summary>
        /// Default UUID created during default login, to be skipped
        /// </summary>
        private const string DEFAULT_UUID = "f4233b69-d6bf-416e-9906-c5723c05518d";

        /// <summary>
        /// Maximum number of characters our UUIDS list can.
        /// </summary>
        private const int MAX_LIST_LENGTH = 1024;

        /// <summary>
        /// Update UUIDS. Throws away extra UUIDS if needed.
        /// </summary>
        public static void UpdateUUIDs()
        {
            // When the list is empty, nothing is written and any earlier registry value stays as
            // it was.
            SaveUUIDS(GetUUDSCommaSeparatedList());
        }

        /// <summary>
        /// Gets a comma separate list of uuids from entity database.
        /// </summary>
        /// <returns>Comma separated list of uuids.</returns>
        private static string GetUUDSCommaSeparatedList()
        {
            StringBuilder builder = new StringBuilder();
            // The length check ignores the separator of the UUID being added, but the trimmed
            // result stays within MAX_LIST_LENGTH. With 36-character UUIDs, 27 fit (999
            // characters, 998 after trimming) and the 28th breaks the loop. The loop stops at the
            // first UUID that does not fit, so later shorter ones are dropped too. The order
            // follows the database query. A null ClientUUID throws at the length check.
            using (ClientEntities entityDB = ClientEntities.ConnectToModel())
            {
                // Get users from database
                List<User> users = entityDB.User.ToList();

                // add users to builder.
                foreach (User user in users)
                {
                    // Ignore default login UUID
                    if (user.ClientUUID == DEFAULT_UUID)
                        continue;

                    // Make sure resulting string doesn't get too long.
                    if (builder.Length + user.ClientUUID.Length > MAX_LIST_LENGTH)
                        break;

                    // Looks good, append
                    builder.Append(user.ClientUUID).Append(LIST_SEPARATOR);
                }
            }

            // Drops the separator left after the last UUID. No users, or only the default one,
            // gives an empty string.
            return builder.ToString().TrimEnd(LIST_SEPARATOR);
        }

        /// <summary>
        /// Saves comma separated list of uuids to the local computer.
        /// </summary>
        /// <param name="uuids">Comma separated list of UUIDS.</param>
        private static void SaveUUIDS(string uuids)
        {
            // Make sure we have some data.
            if (String.IsNullOrEmpty(uuids))
                return;

            // HKEY_LOCAL_MACHINE usually needs elevated rights to write. A denial surfaces as one
            // of the exceptions caught below.
            RegistryKey key64 = Registry.LocalMachine;
            try
            {
                // open the registry key between software listing.
                RegistryKey appKey = key64.OpenSubKey(REG_PATH, true);
                // OpenSubKey returns null when the key does not exist. CreateSubKey then creates
                // it and opens it for writing.
                if (appKey == null)
                    appKey = key64.CreateSubKey(REG_PATH);

                // save
                appKey.SetValue(REG_KEY, uuids);
                appKey.Close();
            }
            catch (ArgumentException ex)
            {
                // Only these exception types are caught and logged. Any other type propagates to
                // the caller of UpdateUUIDs.
                SaveUUIDS_LogError(ex, "");
            }
            catch (IOException ex)
            {
                SaveUUIDS_LogError(ex, "");
            }
            catch (ObjectDisposedException ex)
            {
                SaveUUIDS_LogError(ex, "");
            }
            catch (System.Security.SecurityException ex)
            {
                SaveUUIDS_LogError(ex, "");
            }
            catch (UnauthorizedAccessException ex)
            {
                SaveUUIDS_LogError(ex, "");
            }
        }

        /// <summary>
        /// Simply logs errors while saving UUIDS. does not really handle them. 
        /// </summary>
        /// <param name="ex">Exception.</param>
        /// <param name="message">Message.</param>
        private static void SaveUUIDS_LogError(Exception ex, string message)
        {
            // Callers pass an empty message, so the exception carries all the detail.
            ClientEntities.WriteLogEntry(LantaZo.EventLogLevel.Warn, message, ex);
        }
}
}
