using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Briraria.Delo.Common;
using Briraria.Delo96.Example;
using Microsoft.Extensions.Configuration;
using Npgsql;
using Xunit;

namespace Briraria.Delo96.Api.Tests
{
    /// <summary>
    /// Starts the application once for the test run, as the example does, on a database of its
    /// own made on the server that ConnectionStrings__Delo names. Each test file then works on a
    /// copy of that fresh database, so that what one class of tests stores cannot change another's;
    /// all of them are dropped at the end.
    /// </summary>
    public sealed class DeloFixture : IDisposable
    {
        private readonly string _adminConnection;

        public DeloFixture()
        {
            var baseConfig = Host.LoadConfiguration();
            var builder = new NpgsqlConnectionStringBuilder(baseConfig.GetConnectionString("Delo"));
            _adminConnection = builder.ConnectionString;
            Database = "delo_test_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Exec(_adminConnection, $"CREATE DATABASE {Database}");
            builder.Database = Database;
            Configuration = new ConfigurationBuilder()
                .AddConfiguration(baseConfig)
                .AddInMemoryCollection(new Dictionary<string, string>
                {
                    ["ConnectionStrings:Delo"] = builder.ConnectionString,
                    ["Briraria:FdulzFolder"] = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Database + "_fdulz"),
                })
                .Build();
            Host.Start(Configuration).Dispose();
            WorkContext.DropCurrent();
            NpgsqlConnection.ClearAllPools();
            Exec(_adminConnection, $"CREATE DATABASE {Database}_tpl TEMPLATE {Database}");
            _created.Add(Database + "_tpl");
        }

        private readonly List<string> _created = new();
        private readonly object _lock = new();
        private string _current;

        public string Database { get; }

        /// <summary>The database of the test file that is running (the one the last Open or
        /// ConnectionStringFor switched to).</summary>
        public string ConnectionString => Configuration.GetConnectionString("Delo");

        public IConfiguration Configuration { get; }

        /// <summary>A work context of a user, current for the calling test, on its file's database.</summary>
        public WorkContext Open(long userId = 0, [CallerFilePath] string file = null)
        {
            UseDatabaseOf(file);
            return WorkContext.Open(userId);
        }

        /// <summary>The connection string of the calling test file's database.</summary>
        public string ConnectionStringFor([CallerFilePath] string file = null)
        {
            UseDatabaseOf(file);
            return ConnectionString;
        }

        /// <summary>Switches the application to the database of a test file, made from the fresh
        /// copy on first use; the caches of the other database are dropped.</summary>
        private void UseDatabaseOf(string file)
        {
            string name = (Database + "_" + Path.GetFileNameWithoutExtension(file)).ToLowerInvariant();
            lock (_lock)
            {
                if (name == _current)
                    return;
                if (!_created.Contains(name))
                {
                    Exec(_adminConnection, $"CREATE DATABASE {name} TEMPLATE {Database}_tpl");
                    _created.Add(name);
                }
                var builder = new NpgsqlConnectionStringBuilder(_adminConnection) { Database = name };
                Configuration["ConnectionStrings:Delo"] = builder.ConnectionString;
                WorkCache.Shared.ClearAll();
                EntityHelper.ForgetTableColumns(_ => true);
                _current = name;
            }
        }

        private static void Exec(string connectionString, string sql)
        {
            using var c = new NpgsqlConnection(connectionString);
            c.Open();
            using var cmd = new NpgsqlCommand(sql, c);
            cmd.ExecuteNonQuery();
        }

        /// <summary>Saves an active extra attribute of the given owner kind, which adds its column, and reloads the attributes.</summary>
        internal static Briraria.Delo96.Api.Entities.AR_DESCRIPT_Entity AddExtraAttribute(string owner, string apiName, string uiName, string type = "string")
        {
            var changes = new Changes();
            var ar = EntityUpdateHelper.CreateEmpty<Briraria.Delo96.Api.Entities.AR_DESCRIPT_Entity>();
            ar.SetVal("ISN_AR_DESCRIPT", changes.CreateTempISN());
            (ar.OWNER, ar.STATUS, ar.API_NAME, ar.UI_NAME, ar.AR_TYPE) = (owner, owner, apiName, uiName, type);
            changes.Put(ar);
            changes.Save();
            OneForAll<ArDictionaryManager>.Current.Refresh(true);
            return ar;
        }

        public void Dispose()
        {
            NpgsqlConnection.ClearAllPools();
            foreach (var name in _created)
                Exec(_adminConnection, $"DROP DATABASE IF EXISTS {name} WITH (FORCE)");
            Exec(_adminConnection, $"DROP DATABASE IF EXISTS {Database} WITH (FORCE)");
        }
    }

    [CollectionDefinition("db")]
    public class DbCollection : ICollectionFixture<DeloFixture>
    {
    }

    /// <summary>SQL of the tests on the current context's connection, its values named p0, p1, ….</summary>
    internal static class PositionalSql
    {
        internal static void Sql(string sql, params object[] args)
        {
            var p = new Dictionary<string, object>();
            for (int i = 0; i < args.Length; i++)
                p["p" + i] = args[i];
            WorkContext.Current.Head.NonQuery(sql, p);
        }
    }

    /// <summary>SQL of the tests on the current context's connection, its values given with their names.</summary>
    internal static class NamedSql
    {
        internal static T Scalar<T>(string sql, params (string, object)[] args)
        {
            object value = null;
            WorkContext.Current.Head.Query(sql, args.ToDictionary(a => a.Item1, a => a.Item2), (r, n) => { if (r.Read()) value = r.GetValue(0); });
            return value == null || value is DBNull ? default : (T)Convert.ChangeType(value, typeof(T));
        }

        internal static void Sql(string sql, params (string, object)[] args) =>
            WorkContext.Current.Head.NonQuery(sql, args.ToDictionary(a => a.Item1, a => a.Item2));
    }
}
