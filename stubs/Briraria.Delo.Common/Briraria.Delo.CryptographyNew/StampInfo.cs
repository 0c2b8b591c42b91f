// Stand-in for the crypto/signature provider (Briraria.Delo.CryptographyNew), which is not here:
// the details of a signature's certificate shown in a stamp, taken from the provider's
// certificate or signer details.
using System;
using Briraria.Carma.Cryptography.Client;

namespace Briraria.Delo.CryptographyNew
{
    [Serializable]
    public class StampInfo
    {
        public StampInfo(CertInfo info)
        {
            CertId = info.CertId;
            Subject = info.Subject;
        }

        public StampInfo(SignInfo info) : this(info.SignCert)
        {
            SignTime = info.SignTime;
        }

        /// <summary>The certificate's id (thumbprint).</summary>
        public string CertId { get; }

        /// <summary>The certificate's owner.</summary>
        public string Subject { get; }

        /// <summary>The signing time, when the stamp is of a signature that gives it.</summary>
        public DateTime? SignTime { get; }
    }
}
