// Stand-in for the crypto/signature provider (Briraria.Carma.*), which is not here: the details
// of a certificate, read by .NET's System.Security.Cryptography from an X.509 certificate.
using System;
using System.Security.Cryptography.X509Certificates;

namespace Briraria.Carma.Cryptography.Client
{
    /// <summary>Details of a certificate.</summary>
    [Serializable]
    public class CertInfo
    {
        public CertInfo(X509Certificate2 cert)
        {
            CertId = cert.Thumbprint;
            Subject = cert.Subject;
        }

        /// <summary>The certificate's id: its thumbprint (SHA-1 of the certificate, hex).</summary>
        public string CertId { get; }

        /// <summary>The owner (distinguished name).</summary>
        public string Subject { get; }
    }

    /// <summary>One signer of a signature: the certificate and the signing time it states.</summary>
    [Serializable]
    public class SignInfo
    {
        public SignInfo(CertInfo signCert, DateTime? signTime)
        {
            SignCert = signCert;
            SignTime = signTime;
        }

        /// <summary>The signer's certificate.</summary>
        public CertInfo SignCert { get; }

        /// <summary>The signing time from the signed attributes, null when the signature gives none.</summary>
        public DateTime? SignTime { get; }
    }
}
