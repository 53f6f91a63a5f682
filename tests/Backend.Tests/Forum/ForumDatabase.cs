using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using Npgsql;
using Xunit;

namespace Backend.Tests.Forum
{
    // A database of its own for one test run, made from 003's sql/schema.sql and dropped at the
    // end. Meta.Data reads the "Default" connection string of the configuration (for the tests
    // Backend.Tests.dll.config, from App.config); the fixture sets that entry's database to its
    // own. Mono's configuration lets a loaded entry be set, and RefreshSection rereads nothing.
    public class ForumDatabase : IDisposable
    {
        readonly string original = ConfigurationManager.ConnectionStrings["Default"].ConnectionString;
        public readonly string Name = "backend_test_" + Process.GetCurrentProcess().Id;

        public ForumDatabase()
        {
            Run(original, "drop database if exists " + Name);
            Run(original, "create database " + Name);
            NpgsqlConnectionStringBuilder cs = new NpgsqlConnectionStringBuilder(original);
            cs.Database = Name;
            SetConnection(cs.ConnectionString);
            Run(cs.ConnectionString, File.ReadAllText(Path.Combine(WebHost.SitePath, "..", "003_DorreTorComponents", "sql", "schema.sql")));
        }

        static void Run(string connection, string sql)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(connection))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        static void SetConnection(string value)
        {
            ConfigurationManager.ConnectionStrings["Default"].ConnectionString = value;
        }

        public void Dispose()
        {
            SetConnection(original);
            NpgsqlConnection.ClearAllPools();
            Run(original, "drop database if exists " + Name);
        }
    }

    [CollectionDefinition("Forum database")]
    public class ForumDatabaseCollection : ICollectionFixture<ForumDatabase>
    {
    }
}
