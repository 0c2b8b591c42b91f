// Replacement for the framework library Briraria.Delo.Abstractions (not served by any
// registry): the process-wide service provider, a Microsoft.Extensions.DependencyInjection
// provider that the host builds and hands in.
using System;
using Microsoft.Extensions.DependencyInjection;

namespace Briraria.Delo.Abstractions.DI
{
    public static class StaticServiceProvider
    {
        public static IServiceProvider ServiceProvider { get; set; }

        public static T GetService<T>() => ServiceProvider == null ? default : ServiceProvider.GetService<T>();

        public static object GetService(Type type) => ServiceProvider?.GetService(type);
    }
}
