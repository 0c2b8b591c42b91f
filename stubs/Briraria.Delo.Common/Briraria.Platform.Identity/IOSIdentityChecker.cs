// Replacement for the framework library Briraria.Platform.Identity (not served by any
// registry): the check that an operating-system account exists.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Briraria.Platform.Identity
{
    public interface IOSIdentityChecker
    {
        Task<bool> IsUserValidAsync(string userName);
    }

    /// <summary>
    /// Stand-in for the domain's account check: looks the account up among the accounts of this
    /// machine (a passwd file). "DOMAIN\user" and "user@domain" name the account "user".
    /// </summary>
    public sealed class LocalAccountChecker : IOSIdentityChecker
    {
        private readonly string _passwdFile;

        public LocalAccountChecker(string passwdFile = "/etc/passwd") { _passwdFile = passwdFile; }

        public Task<bool> IsUserValidAsync(string userName)
        {
            if (string.IsNullOrWhiteSpace(userName) || !File.Exists(_passwdFile))
                return Task.FromResult(false);
            string name = userName.Contains('\\') ? userName.Substring(userName.LastIndexOf('\\') + 1)
                : userName.Contains('@') ? userName.Substring(0, userName.IndexOf('@')) : userName;
            bool found = File.ReadLines(_passwdFile).Any(l => l.Split(':')[0].Equals(name, StringComparison.OrdinalIgnoreCase));
            return Task.FromResult(found);
        }
    }
}
