// Replacement for the framework library Briraria.Delo.Utils (not served by any registry): the
// hash of a password as the database keeps it. A salted PBKDF2 (SHA-256) hash from .NET's
// System.Security.Cryptography, written as "PBKDF2$SHA256$<iterations>$<salt>$<hash>" (Base64).
using System;
using System.Security.Cryptography;

namespace Briraria.Delo.Utils
{
    public static class PasswordHashHelper
    {
        private const int Iterations = 100000;
        private const int SaltSize = 16;
        private const int HashSize = 32;

        /// <summary>A new hash of the password with a fresh random salt.</summary>
        public static string NewDbHash(string password)
        {
            if (password == null)
                throw new ArgumentNullException(nameof(password));
            byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
            byte[] hash = Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA256, HashSize);
            return "PBKDF2$SHA256$" + Iterations + "$" + Convert.ToBase64String(salt) + "$" + Convert.ToBase64String(hash);
        }
    }
}
