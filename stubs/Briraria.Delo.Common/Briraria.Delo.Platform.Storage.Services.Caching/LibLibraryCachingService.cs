// Replacement for the framework library Briraria.Delo.Platform.Storage.Services (not served by
// any registry): keeps the storage libraries, read from LIB_LIBRARY and LIB_PARAM of the
// current work context's database on first use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage.Services.Caching.Model;

namespace Briraria.Delo.Platform.Storage.Services.Caching
{
    public class LibLibraryCachingService
    {
        private LibLibrary _libraries;

        public Task<LibLibrary> GetOrAddAsync() => Task.FromResult(_libraries ??= Read());

        /// <summary>Forgets the kept libraries; the next call reads them again.</summary>
        public void Reset() => _libraries = null;

        private static LibLibrary Read()
        {
            var head = WorkContext.Current?.Head ?? throw AppTrace.Err("Нет рабочего контекста для чтения библиотек.");
            var libs = new Dictionary<long, LibLibraryRow>();
            head.Query("SELECT ISN_LIBRARY, NAME, DESCRIPTION FROM LIB_LIBRARY ORDER BY ISN_LIBRARY", null, (r, n) =>
            {
                while (r.Read())
                {
                    var isn = Convert.ToInt64(r.GetValue(0));
                    libs[isn] = new LibLibraryRow
                    {
                        IsnLibrary = isn,
                        Name = r.IsDBNull(1) ? null : r.GetString(1),
                        Description = r.IsDBNull(2) ? null : r.GetString(2),
                    };
                }
            });
            head.Query("SELECT ISN_LIB_PARAM, ISN_LIBRARY, PARAM_NAME, PARAM_VALUE FROM LIB_PARAM ORDER BY ISN_LIB_PARAM", null, (r, n) =>
            {
                while (r.Read())
                {
                    if (r.IsDBNull(1) || !libs.TryGetValue(Convert.ToInt64(r.GetValue(1)), out var lib))
                        continue;
                    lib.Params.Add(new LibParamRow
                    {
                        IsnLibParam = Convert.ToInt64(r.GetValue(0)),
                        IsnLibrary = lib.IsnLibrary,
                        ParamName = r.IsDBNull(2) ? null : r.GetString(2),
                        ParamValue = r.IsDBNull(3) ? null : r.GetString(3),
                    });
                }
            });
            return new LibLibrary(libs.Values);
        }
    }
}
