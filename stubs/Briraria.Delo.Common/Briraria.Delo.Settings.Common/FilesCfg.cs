// Replacement for the framework library Briraria.Delo.Settings (not served by any registry):
// the settings of file storage read through IAppSettingsService.
namespace Briraria.Delo.Settings.Common
{
    /// <summary>Where new file contents go: EdmsParm (STORAGE, GRStorage11, GRStorage12, GRStorage14) and the library.</summary>
    public class FilesCfg
    {
        public string EdmsParm { get; set; }
        public LibraryCfg Library { get; set; }

        public class LibraryCfg
        {
            public string Name { get; set; }
        }
    }

    /// <summary>A shared folder: its path, and the name it is mounted under outside Windows.</summary>
    public class SmbCfg
    {
        public string StoragePath { get; set; }
        public string MountName { get; set; }
    }
}
