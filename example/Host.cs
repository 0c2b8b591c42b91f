/*
 * Starts the application the way its server does. The configuration comes from an optional
 * appsettings.json, and environment variables override it because they are added later. Start
 * registers singleton services, builds the provider once into StaticServiceProvider, creates the
 * schema if needed, then runs Startup.Init, sets the facade, runs MetadataRegistrator.Init, opens
 * the work context for the configured user and opens the facade, in that order. EnsureSchema runs
 * the embedded schema script only when the sys_parms table is missing.
 */
using System;
using System.IO;
using Briraria.Delo.Abstractions.DI;
using Briraria.Delo.Abstractions.ExtProt;
using Briraria.Delo.Abstractions.License;
using Briraria.Delo.App;
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage.Model;
using Briraria.Delo.Platform.Storage.Services;
using Briraria.Delo.Platform.Storage.Services.Caching;
using Briraria.Delo96.Api;
using Briraria.Platform.AppCache;
using Briraria.Platform.AppSettings;
using Briraria.Platform.AppSettings.Services;
using Briraria.Platform.Fdulz.Abstractions;
using Briraria.Platform.Identity;
using Briraria.Platform.Logging;
using Briraria.Platform.Search.Indexer.Services.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;

namespace Briraria.Delo96.Example
{
    /// <summary>The application's part that the host supplies.</summary>
    public class ExampleFacade : FacadeSpecificDelo
    {
    }

    /// <summary>
    /// What the application server does before it serves requests: the services, the database,
    /// the facade and the start of this assembly.
    /// </summary>
    public static class Host
    {
        /// <summary>The settings: appsettings.json beside the program, then the environment.</summary>
        public static IConfiguration LoadConfiguration() =>
            new ConfigurationBuilder()
                .SetBasePath(AppContext.BaseDirectory)
                .AddJsonFile("appsettings.json", optional: true)
                .AddEnvironmentVariables()
                .Build();

        /// <summary>Starts the application and opens a work context for the configured user.</summary>
        public static WorkContext Start(IConfiguration configuration)
        {
            // Registrations are read only when BuildServiceProvider runs, so a service added after
            // that call is not seen through StaticServiceProvider.
            var services = new ServiceCollection();
            services.AddSingleton(configuration);
            services.AddSingleton<ILicenseInfo, LicenseInfoStandIn>();
            services.AddSingleton<IPushObjectToIndexService, PushObjectToIndexStandIn>();
            services.AddSingleton(new DbModelCachingService<IDataContext>(() => new DataContext()));
            // Both file services use the same folder, Briraria:FdulzFolder, which defaults to
            // "fdulz" and is resolved against the current directory when relative.
            services.AddSingleton<IFdulzClient>(new FolderFdulzClient(configuration["Briraria:FdulzFolder"] ?? "fdulz"));
            services.AddSingleton<IFileStoreCloner>(new FolderFileStoreCloner(configuration["Briraria:FdulzFolder"] ?? "fdulz"));
            services.AddSingleton<IAppSettingsService>(new ConfigurationAppSettingsService(configuration));
            services.AddSingleton(new LibLibraryCachingService());
            services.AddSingleton<IFileService, FileService>();
            services.AddSingleton<IOSIdentityChecker, LocalAccountChecker>();
            services.AddSingleton<ILogContext, LogContext>();
            services.AddSingleton<IVisitStoreCache, VisitStoreCache>();
            services.AddSingleton<IExtProt, ExtProtJournalStandIn>();
            StaticServiceProvider.ServiceProvider = services.BuildServiceProvider();

            // The result is ignored here; the connection string is the one named "Delo".
            EnsureSchema(configuration.GetConnectionString("Delo"));

            Startup.Init();
            Facade.Specific = new ExampleFacade();
            MetadataRegistrator.Init();

            // Briraria:UserId defaults to 0, and the returned context belongs to the caller, who
            // disposes it.
            var context = WorkContext.Open(configuration.GetValue<long>("Briraria:UserId", 0));
            Facade.Open(string.Empty);
            return context;
        }

        /// <summary>Creates the tables when the database has none.</summary>
        public static bool EnsureSchema(string connectionString)
        {
            using var connection = new NpgsqlConnection(connectionString);
            connection.Open();
            // to_regclass yields null for an unknown relation, so this reads true only when
            // sys_parms exists, and that table is taken as the sign that the schema is present.
            using (var check = new NpgsqlCommand("SELECT to_regclass('sys_parms') IS NOT NULL", connection))
                if ((bool)check.ExecuteScalar())
                    return false;
            // The resource name must match exactly, and the whole script is sent as a single
            // command.
            using var stream = typeof(Startup).Assembly.GetManifestResourceStream("Briraria.Delo96.Api.Dictionary.schema.sql");
            using var reader = new StreamReader(stream);
            using var create = new NpgsqlCommand(reader.ReadToEnd(), connection);
            create.ExecuteNonQuery();
            return true;
        }
    }
}
