// Stand-in for the crypto/signature provider (Briraria.Carma.*), which is not here: its client
// hands on to .NET's System.Security.Cryptography (X.509 certificates) and
// System.Security.Cryptography.Pkcs (CMS signatures). Certificates looked up by id are the files
// (.cer, .crt, .der, .pem) of the folder named by the setting Briraria:CertFolder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Briraria.Delo.Abstractions.DI;
using Briraria.Delo.Common;
using Microsoft.Extensions.Configuration;

namespace Briraria.Carma.Cryptography.Client
{
    public class CarmaHelper
    {
        private static readonly string[] CertExtensions = { ".cer", ".crt", ".der", ".pem" };

        /// <summary>Whether the server can check signatures: .NET's cryptography is always here.</summary>
        public virtual bool HasServerCrypto => true;

        /// <summary>The folder of the certificates known by id.</summary>
        public static string CertFolder =>
            StaticServiceProvider.GetService<IConfiguration>()?["Briraria:CertFolder"] ?? "certs";

        /// <summary>The certificate with this id (thumbprint) from the certificate folder; with
        /// checkValidity, a certificate outside its validity period is refused. An unknown id is an
        /// error.</summary>
        public CertInfo GetCertInfo(string certId, bool checkValidity)
        {
            if (string.IsNullOrEmpty(certId))
                throw new ArgumentNullException(nameof(certId));
            string folder = CertFolder;
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.EnumerateFiles(folder).Where(f => CertExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())))
                {
                    X509Certificate2 cert;
                    try
                    {
                        cert = X509CertificateLoader.LoadCertificateFromFile(file);
                    }
                    catch (CryptographicException)
                    {
                        continue;
                    }
                    using (cert)
                    {
                        if (!string.Equals(cert.Thumbprint, certId, StringComparison.OrdinalIgnoreCase))
                            continue;
                        if (checkValidity && (DateTime.Now < cert.NotBefore || DateTime.Now > cert.NotAfter))
                            throw AppTrace.Err("Сертификат {0} недействителен: срок его действия с {1} по {2}.", certId, cert.NotBefore, cert.NotAfter);
                        return new CertInfo(cert);
                    }
                }
            }
            throw AppTrace.Err("Сертификат {0} не найден.", certId);
        }

        /// <summary>The certificates of a signature (CMS) or of a certificate (DER or PEM).</summary>
        public CertInfo[] GetCertInfo(byte[] edsBody)
        {
            try
            {
                var cms = new SignedCms();
                cms.Decode(edsBody);
                return cms.SignerInfos.Cast<SignerInfo>().Select(s => s.Certificate).Where(c => c != null)
                    .Select(c => new CertInfo(c)).ToArray();
            }
            catch (CryptographicException)
            {
                using var cert = X509CertificateLoader.LoadCertificate(edsBody);
                return new[] { new CertInfo(cert) };
            }
        }

        /// <summary>The certificates of a signature or certificate file.</summary>
        public CertInfo[] GetCertInfoFromFile(string fileName)
        {
            return GetCertInfo(File.ReadAllBytes(fileName));
        }

        /// <summary>The signers of a CMS signature, with their certificates and signing times.
        /// The signature may hold the data (attached) or not (detached, data given apart); the
        /// signers are read without checking the signature against the data.</summary>
        public SignInfo[] GetSignInfo(byte[] data, byte[] signature)
        {
            var cms = new SignedCms(new ContentInfo(data ?? Array.Empty<byte>()), true);
            cms.Decode(signature);
            var result = new List<SignInfo>();
            foreach (SignerInfo signer in cms.SignerInfos)
            {
                if (signer.Certificate == null)
                    throw AppTrace.Err("В подписи нет сертификата подписанта.");
                DateTime? signTime = null;
                foreach (CryptographicAttributeObject attr in signer.SignedAttributes)
                    if (attr.Oid.Value == "1.2.840.113549.1.9.5" && attr.Values.Count > 0)
                        signTime = new Pkcs9SigningTime(attr.Values[0].RawData).SigningTime;
                result.Add(new SignInfo(new CertInfo(signer.Certificate), signTime));
            }
            return result.ToArray();
        }
    }
}
