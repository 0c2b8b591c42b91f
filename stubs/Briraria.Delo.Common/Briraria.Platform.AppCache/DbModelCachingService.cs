// Replacement for the framework library Briraria.Platform.AppCache (not served by any
// registry): keeps one storage model of a kind, built on first use.
using System;
using System.Threading.Tasks;

namespace Briraria.Platform.AppCache
{
    public class DbModelCachingService<T> where T : class
    {
        private readonly Func<T> _factory;
        private T _model;

        public DbModelCachingService(Func<T> factory) { _factory = factory; }

        public Task<T> GetOrAddAsync() => Task.FromResult(_model ??= _factory());
    }
}
