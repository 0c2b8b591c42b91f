// Stand-in for the crypto/signature provider (Briraria.Delo.CryptographyNew), which is not here:
// the application's signature helper, over the provider's client (CarmaHelper), which hands on
// to .NET's System.Security.Cryptography.
using System;
using Briraria.Carma.Cryptography.Client;

namespace Briraria.Delo.CryptographyNew
{
    public class EdsHelperBase : CarmaHelper
    {
        /// <summary>Whether signatures made in the web client can be read here: they are CMS
        /// signatures, which the client reads.</summary>
        public bool HasWebEdsParams => true;
    }
}
