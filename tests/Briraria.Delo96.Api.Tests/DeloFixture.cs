using System;
using System.Collections.Generic;
using Briraria.Delo.Common;
using Briraria.Delo96.Example;
using Microsoft.Extensions.Configuration;
using Npgsql;
using Xunit;

namespace Briraria.Delo96.Api.Tests
{
    /// <summary>
    /// Starts the application once for the test run, as the example does, on a database of its
    /// own made on the server that ConnectionStrings__Delo names, and drops it at the end.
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
            ConnectionString = builder.ConnectionString;
            Configuration = new ConfigurationBuilder()
                .AddConfiguration(baseConfig)
                .AddInMemoryCollection(new Dictionary<string, string>
                {
                    ["ConnectionStrings:Delo"] = ConnectionString,
                    ["Briraria:FdulzFolder"] = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Database + "_fdulz"),
                })
                .Build();
            Host.Start(Configuration).Dispose();
        }

        public string Database { get; }

        public string ConnectionString { get; }

        public IConfiguration Configuration { get; }

        /// <summary>A work context of a user, current for the calling test.</summary>
        public WorkContext Open(long userId = 0) => WorkContext.Open(userId);

        private static void Exec(string connectionString, string sql)
        {
            using var c = new NpgsqlConnection(connectionString);
            c.Open();
            using var cmd = new NpgsqlCommand(sql, c);
            cmd.ExecuteNonQuery();
        }

        public void Dispose()
        {
            NpgsqlConnection.ClearAllPools();
            Exec(_adminConnection, $"DROP DATABASE IF EXISTS {Database} WITH (FORCE)");
        }
    }

    [CollectionDefinition("db")]
    public class DbCollection : ICollectionFixture<DeloFixture>
    {
    }
}
