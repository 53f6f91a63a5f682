using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using DorreTor.Components.Providers;
using Meta.Data;
using Npgsql;
using PelraNex;
using PelraNex.Security;
using Xunit;

namespace Backend.Tests
{
    // A database of its own for one test run, made from 003's sql/schema.sql and dropped at the
    // end. The server and login are those of the "Default" connection string in the test
    // assembly's config (Backend.Tests.dll.config, from App.config), read from that file: under
    // Mono, once System.Web is loaded ConfigurationManager reads web configuration instead.
    // Meta.Data is handed the string for the new database. Tests that touch the database join
    // the collection "Forum database".
    public class ForumDatabase : IDisposable
    {
        readonly string original;
        public readonly string Name = "backend_test_" + Process.GetCurrentProcess().Id;

        public ForumDatabase()
        {
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            original = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None)
                .ConnectionStrings.ConnectionStrings["Default"].ConnectionString;
            Run(original, "drop database if exists " + Name);
            Run(original, "create database " + Name);
            NpgsqlConnectionStringBuilder cs = new NpgsqlConnectionStringBuilder(original);
            cs.Database = Name;
            DataProvider.ConnectionString = cs.ConnectionString;
            Run(cs.ConnectionString, File.ReadAllText(Path.Combine(WebHost.SitePath, "..", "003_DorreTorComponents", "sql", "schema.sql")));
            Users.Provider = new UsersProvider();
            Roles.Provider = new RolesProvider();
        }

        // A new request's ContextData (per-request items such as cached posts); outside a web host
        // HttpRequest has no application path, so it is made from a URL.
        public static void NewRequest()
        {
            ContextData.Create(new Uri("http://127.0.0.1/"), "");
        }

        public static User NewUser(string name, params string[] roles)
        {
            UserCreateStatus status;
            User user = Users.CreateUser(name, name + "-nick", "pw", name + "@example.org", out status);
            if (roles.Length > 0)
                Roles.AddUserToRoles(name, roles);
            return user;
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

        public void Dispose()
        {
            DataProvider.ConnectionString = null;
            NpgsqlConnection.ClearAllPools();
            Run(original, "drop database if exists " + Name);
        }
    }

    [CollectionDefinition("Forum database")]
    public class ForumDatabaseCollection : ICollectionFixture<ForumDatabase>
    {
    }
}
