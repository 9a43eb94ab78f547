using System;
using System.Data.SQLite;
using System.IO;
using System.Reflection;

namespace LantaZo
{
    /// <summary>
    /// Runs the schema update scripts embedded in the assembly against a SQLite database. It
    /// writes no log entries: the logger itself connects through it.
    /// </summary>
    public static class SchemaUpdateScriptEngine
    {
        /// <summary>
        /// Opens an embedded script.
        /// </summary>
        /// <param name="assembly">The assembly that embeds the script.</param>
        /// <param name="name">The manifest resource name, e.g. "LantaZo.SchemaUpdateScript_ClientModel.sql".</param>
        /// <returns>A reader over the script, or null when the assembly has no such resource.</returns>
        public static StreamReader GetScript(Assembly assembly, String name)
        {
            Stream stream = assembly.GetManifestResourceStream(name);
            if (stream == null)
                return null;
            return new StreamReader(stream);
        }

        /// <summary>
        /// Runs every statement of the script in one transaction. The script runs on every first
        /// connect, so each statement must be harmless when repeated: an ALTER TABLE ... ADD COLUMN
        /// whose column already exists fails with "duplicate column name", and only that failure
        /// is skipped. Any other failure rolls the whole script back and is thrown.
        /// </summary>
        /// <param name="dbPath">The database path.</param>
        /// <param name="script">The script; statements end with a semicolon.</param>
        public static void ProcessScript(String dbPath, StreamReader script)
        {
            String[] statements = script.ReadToEnd().Split(';');

            using (SQLiteConnection c = new SQLiteConnection(String.Format(DatabaseConstants.CONNECTION_STRING_FORMAT, dbPath)))
            {
                c.Open();
                DatabaseConstants.InitializeConnection(c);

                using (SQLiteTransaction t = c.BeginTransaction())
                {
                    foreach (String statement in statements)
                    {
                        if (statement.Trim().Length == 0)
                            continue;

                        try
                        {
                            using (SQLiteCommand m = new SQLiteCommand(statement, c, t))
                            {
                                m.ExecuteNonQuery();
                            }
                        }
                        catch (SQLiteException ex)
                        {
                            if (ex.Message.IndexOf("duplicate column name", StringComparison.OrdinalIgnoreCase) < 0)
                                throw;
                        }
                    }
                    t.Commit();
                }
            }
        }
    }
}
