using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo96.Api.Extensions
{
    /// <summary>
    /// Реализует регистрацию и работу механизма расширения.
    /// </summary>
    public class ExtensionManager
    {
        /// <summary>
        /// Initializes a new instance of the <c>Briraria.Delo96.Api.Extensions.ExtensionManager</c> class.
        /// </summary>
        private ExtensionManager()
        { }

        /// <summary>
        /// Реализует статический потокобезопасный экземпляр класса <c>Briraria.Delo96.Api.Extensions.ExtensionManager</c>.
        /// </summary>
        public static ExtensionManager Instance=> _instance.Value;

        /// <summary>
        /// Регистрация расширения.
        /// </summary>
        /// <param name="extension">
        /// Объект расширения.
        /// </param>
        public void Register(object extension)
        {
            // Null registrations are ignored silently.
            if (extension==null)
                return;

            // Duplicates are checked by reference. The check and the add are two separate steps,
            // so two threads adding the same object at once can both get past the check.
            if (!_extensions.Any(e=>e==extension))
                _extensions.Add(extension);
        }

        /// <summary>
        /// Получить расширения по типу.
        /// </summary>
        /// <returns>
        /// Список зарегистрированных расширений.
        /// </returns>
        public IEnumerable<T> Get<T>()
        {
            // Filters by assignability, so asking for a base type or interface returns every
            // matching extension. The order is not guaranteed.
            return _extensions.OfType<T>();
        }

        #region Private implementation
        /// <summary>
        /// The single instance is created on first access in a thread-safe way.
        /// </summary>
        private static readonly Lazy<ExtensionManager> _instance= new(() => new ExtensionManager());

        /// <summary>
        /// ConcurrentBag allows concurrent adds but keeps no order.
        /// </summary>
        private ConcurrentBag<object> _extensions= new ();
        #endregion

    }

}
