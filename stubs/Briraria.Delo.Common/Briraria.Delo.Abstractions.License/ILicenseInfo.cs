// Replacement for the framework library Briraria.Delo.Abstractions (not served by any
// registry): the licence service that the application server hands in.
using System;

namespace Briraria.Delo.Abstractions.License
{
    /// <summary>One licensed option: a subsystem, how many users it allows and until when.</summary>
    public class LicensedOption
    {
        public uint Id { get; set; }
        public uint Users { get; set; }
        public DateTime? Expired { get; set; }
        /// <summary>Users allowed while the option is on trial.</summary>
        public uint Trial { get; set; }
    }

    public interface ILicenseInfo
    {
        /// <summary>The error of the last licence check, or an empty string when it passed.</summary>
        string LastCheckError();

        LicensedOption[] GetLicensedOptions();
    }

    /// <summary>
    /// Stand-in for the licence server, which this build cannot reach: it always refuses. The
    /// check reports an error and no option is licensed.
    /// </summary>
    public sealed class LicenseInfoStandIn : ILicenseInfo
    {
        public string LastCheckError() => "Лицензия не проверена: сервер лицензий недоступен.";

        public LicensedOption[] GetLicensedOptions() => Array.Empty<LicensedOption>();
    }
}
