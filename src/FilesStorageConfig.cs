/*
 * Reads the "Default" FilesCfg settings and, unless only the EDMS mode is wanted, looks up the
 * storage library's parameters and the SMB settings they name to build a storage path for the
 * current OS.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

using Briraria.Delo.Settings.Common;
using Briraria.Platform.AppSettings;
using Briraria.Delo96.Api.ContentStorage;
using Briraria.Delo.Abstractions.DI;

namespace Briraria.Delo96.Api
{
    public class FilesStorageConfig
    {
        private IAppSettingsService _appSettings => StaticServiceProvider.GetService<IAppSettingsService>();

        public FilesStorageConfiguration Setting { get; private set; }

        public FilesStorageConfig(string baseVarDirPath, bool onlyEdmsParm = false, string libNameForRead = null)
        {
            FilesCfg cfg = _appSettings.GetAsync<FilesCfg>("Default").Result;
            Setting = new FilesStorageConfiguration();
            // Upper-cased so the "STORAGE" and "GRSTORAGE12" checks below match whatever case the
            // settings use.
            Setting.EdmsParm = cfg.EdmsParm.ToUpper();
            // An explicit libNameForRead wins; otherwise STORAGE mode uses "GRStorage2" and other
            // modes take the configured library name, which may be null.
            Setting.LibraryName =
                !string.IsNullOrEmpty(libNameForRead) ? libNameForRead :
                Setting.EdmsParm.Equals("STORAGE") ? "GRStorage2" : cfg.Library?.Name;
            if (!onlyEdmsParm)
            {
                Libraries libs = new Libraries();
                var librariesParams = libs.LibrariesParamsByName(Setting.LibraryName);

                librariesParams.TryGetValue("LIBRARY", out string edmsPath);
                // Only GRSTORAGE12 requires a LIBRARY value; other modes go on with edmsPath
                // possibly null.
                if (Setting.EdmsParm.Equals("GRSTORAGE12") && string.IsNullOrEmpty(edmsPath))
                    throw new Exception("Настройка для FilesCfg Library.Name не соответствует тому");

                librariesParams.TryGetValue("DIRECTORY", out string edmsDir);
                librariesParams.TryGetValue("STATUS", out string status);
                Setting.Status = status;
                // The library's LIBRARY parameter is also the name of the SMB settings section.
                string smbSettingsName = edmsPath;
                var smb = _appSettings.GetAsync<SmbCfg>(smbSettingsName).Result;

                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    // If StoragePath is null, the result is the literal string "null", not a null
                    // reference.
                    Setting.STORAGEPATH = smb.StoragePath != null
                    ? Path.Combine(smb.StoragePath, edmsDir)
                    : "null";
                }
                else
                {
                    // Off Windows the share is reached through its mount name under
                    // baseVarDirPath; if baseVarDirPath is empty, STORAGEPATH is left unset.
                    if (!String.IsNullOrEmpty(baseVarDirPath))
                    {
                        Setting.STORAGEPATH = smb.StoragePath != null
                        ? Path.Combine(baseVarDirPath, smb.MountName, edmsDir)
                        : "null";
                    }
                }
            }
        }

        public class FilesStorageConfiguration
        {
            public string LibraryName { get; set; }
            public string STORAGEPATH { get; set; }
            public string Status { get; set; }
            public string EdmsParm { get; set; }
        }
    }
}
