/*
 * Prepares the Delo application facade. Init clears cached work-context and dictionary state and,
 * when configuration enables it, registers event-feed filters and then starts the main feed
 * reader. Open opens the alias through the base class, turns off the dictionary manager timeout
 * and makes read-only connections depend on the Enterprise licence.
 */
using Briraria.Delo.App;
using Briraria.Delo.Common;
using Briraria.Delo.Wapi;
using static Briraria.Delo.Wapi.EvtFeedReader;
using Microsoft.Extensions.Configuration;
using Briraria.Delo.Abstractions.DI;
using Briraria.Platform.Identity;
using Briraria.Platform.Storage;
using Briraria.Delo96.Api.License;

namespace Briraria.Delo96.Api
{
    /// <summary>
    /// Специфика приложения Дело.
    /// </summary>
    public abstract class FacadeSpecificDelo : FacadeSpecificBase
    {
      /// <summary>
      /// Stays null until first read, then holds the configuration value for the life of this
      /// instance.
      /// </summary>
      private bool? _isEvntFeedReaderRun;

      public bool IsEvntFeedReaderRun
      {
        get
        {
          if (!_isEvntFeedReaderRun.HasValue)
          {
            IConfiguration configuration = StaticServiceProvider.GetService<IConfiguration>();
            // A missing "Briraria:EvntFeedReaderRun" key reads as false, so the reader is off by
            // default.
            _isEvntFeedReaderRun = configuration.GetValue<bool>("Briraria:EvntFeedReaderRun", false);
          }
          return _isEvntFeedReaderRun.Value;
        }
      }

        protected override void Init()
        {
            WorkContext.Current?.ClearCache();
            OneForAll<ArDictionaryManager>.Current = null;
            if (IsEvntFeedReaderRun)
            {
              EvtFeedReaderConfigure();
              MainReader.Start();
            }
        }

        /// <summary>
        /// Override this to register more filters; it runs before MainReader.Start, so anything
        /// registered here is in place when the reader starts.
        /// </summary>
        protected virtual void EvtFeedReaderConfigure()
        {
            MainReader.Reg(new EntityCache_EvtFeedFilter());
        }

        protected override void Open(string aliasName)
        {
            base.Open(aliasName);
            OneForAll<ArDictionaryManager>.Current.UseTimeOut = false;
            // Read-only connections may be used under the licence of the Enterprise subsystem.
            this.SetUseROByLicense(() => LicenseHelper.IsSystemAvailable(DeloSubSystem.DeloEnterprise));
        }
    }
}
