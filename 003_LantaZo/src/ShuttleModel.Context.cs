/*
 * Entity Framework object context over a SQLite file that holds one filemap table. CreateNewModel
 * builds that table with raw SQL and then opens a context on the file, while ConnectToModel only
 * opens a context. Both fill the path into a connection-string template from app settings.
 * Entities go through the cached filemap query and AddTofilemap.
 */
namespace LantaZo
{
    using System;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.EntityClient;
    using System.Configuration;

    using System.Data.Common;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Core.Mapping;
    using System.Data.SQLite;

    public class ShuttleModelContainer : ObjectContext
    {
        private ObjectQuery<filemap> _filemap;

        public static ShuttleModelContainer CreateNewModel(string path)
        {
            // Full synchronous mode and 2048-byte pages apply to this schema-creating connection
            // only.
            SQLiteConnection connection = new SQLiteConnection(string.Format("Data Source={0};Version=3;Synchronous=Full;Page Size=2048", path));
            connection.Open();
            // There is no IF NOT EXISTS, so running this against a file that already has filemap
            // makes ExecuteNonQuery throw.
            var sql = @"
CREATE TABLE [filemap] (
    [file_id] integer primary key NOT NULL,
    [device] text NOT NULL,
    [path] text NOT NULL,
    [size] bigint NOT NULL,
    [md5] text NOT NULL,
    [date] datetime NOT NULL
);";
            SQLiteCommand command = new SQLiteCommand(sql, connection);
            command.ExecuteNonQuery();
            connection.Close();

            // The setting's {0} placeholder receives path; if the setting is absent, string.Format
            // throws.
            string conn = string.Format(ConfigurationSettings.AppSettings["ShuttleDriveConnectionString"], path);
            return new ShuttleModelContainer(conn);
        }

        public static ShuttleModelContainer ConnectToModel(string path)
        {
            string conn = string.Format(ConfigurationSettings.AppSettings["ShuttleDriveConnectionString"], path);
            return new ShuttleModelContainer(conn);
        }

        /// <summary>
        /// The connection comes from the configured entry named ShuttleModelContainer.
        /// </summary>
        public ShuttleModelContainer()
            : base("name=ShuttleModelContainer", "ShuttleModelContainer")
        {
        }

        public ShuttleModelContainer(string connectionString)
            : base(connectionString, "ShuttleModelContainer")
        {
        }

        public ShuttleModelContainer(EntityConnection connection)
            : base(connection, "ShuttleModelContainer")
        {
        }

        public ObjectQuery<filemap> filemap
        {
            get
            {
                // The query is built once and reused on every later access.
                if (_filemap == null)
                {
                    _filemap = CreateQuery<filemap>("[filemap]");
                }
                return _filemap;
            }
        }


        public void AddTofilemap(filemap filemap)
        {
            // The name must match the entity set; the row is written only on SaveChanges.
            base.AddObject("filemap", filemap);
        }

    }

}
