/*
 * Wraps the server crypto helper to get certificate data as StampInfo from a certificate id, a
 * signature body, a file, a data-and-signature pair or a stored EDS record. Every method first
 * checks HasServerCrypto and returns null when crypto is off or the check throws. Certificates
 * read by LoadCertInfo(REF_FILE_EDS_Entity) are cached by certificate id in a process-wide
 * concurrent dictionary. GetCertInfo(string, bool) returns a cached entry when no validity check
 * is asked for.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Briraria.Carma.Cryptography.Client;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo.CryptographyNew;

namespace Briraria.Delo96.Api.Eds;

	public static class CertInfoHelper
	{
        /// <summary>
        /// Only LoadCertInfo(REF_FILE_EDS_Entity) adds to this cache, and only GetCertInfo(string,
        /// bool) reads it. No code in this class removes entries.
        /// </summary>
        private static readonly ConcurrentDictionary<string, StampInfo> _stampInfos = new ConcurrentDictionary<string, StampInfo>();

		/// <summary>
		/// Expression-bodied, so each use creates a new EdsHelperBase, and one method call may
		/// create two.
		/// </summary>
		private static CarmaHelper hlp => new EdsHelperBase();

		public static StampInfo GetCertInfo(string certId, bool checkValidity = false)
		{
			try
			{
				if (!hlp.HasServerCrypto) return null;
			}
			catch (Exception ex)
			{
				AppTrace.Err("Ошибка получения данных сертификата по CertId. {0}", ex);
				return null;
			}
			StampInfo stamp = null;
			// The cache is used only when no validity check is asked for.
			if (!checkValidity && _stampInfos.TryGetValue(certId, out stamp)) return stamp;
			try
			{
				CertInfo info = hlp.GetCertInfo(certId, checkValidity);
				// The result of this lookup is not added to the cache, even when checkValidity is
				// false.
				return new StampInfo(info);
			}
			catch (Exception ex)
			{
				AppTrace.Err("Ошибка получения данных сертификата по CertId. " + ex.Message);
				return null;
			}
		}

		public static StampInfo GetCertInfo(byte[] edsBody)
		{
			try
			{
				if (!hlp.HasServerCrypto) return null;
			}
			catch (Exception ex)
			{
				AppTrace.Err("Ошибка получения данных сертификата. {0}", ex);
				return null;
			}

			// Exceptions from this call are not caught here and reach the caller. With several
			// certificates, only the first is used.
			var infos = hlp.GetCertInfo(edsBody);
			if (infos.Length == 0)
				return null;

			return new StampInfo(infos[0]);
		}

		public static StampInfo GetCertInfoFromFile(string fileName)
		{
			try
			{
				if (!hlp.HasServerCrypto) return null;
			}
			catch (Exception ex)
			{
				AppTrace.Err("Ошибка получения данных сертификата из файла. {0}", ex);
				return null;
			}

            var infos = hlp.GetCertInfoFromFile(fileName);
			if (infos.Length == 0)
				return null;

			return new StampInfo(infos[0]);
		}

		public static StampInfo LoadCertInfo(byte[] data, byte[] signature)
		{
			try
			{
				if (!hlp.HasServerCrypto) return null;
			}
			catch (Exception ex)
			{
				AppTrace.Err("Ошибка загрузки данных сертификата для EDS. {0}", ex);
				return null;
			}

			try
			{
				var signInfo = hlp.GetSignInfo(data, signature);
				// The certificate of the first signature is taken. An empty result throws inside
				// the try, is logged, and gives null.
				return new StampInfo(signInfo[0].SignCert);
			}
			catch (Exception ex)
			{
				AppTrace.Err("Ошибка загрузки данных сертификата для EDS. " + ex.Message);
				return null;
			}
		}

		public static StampInfo LoadCertInfo(REF_FILE_EDS_Entity eds)
		{
			try
			{
				if (!hlp.HasServerCrypto) return null;
			}
			catch (Exception ex)
			{
				AppTrace.Err("Ошибка загрузки данных сертификата для EDS. {0}", ex);
				return null;
			}

			try
			{
				using (var ms = new MemoryStream())
				{
					RefFileHelper.GetContents(eds, ms);
					if (ms.CanSeek)
						ms.Position = 0;
					var data = ms.ToArray();
					// The stored EDS bytes are passed as both data and signature. If no signature
					// is found, ArgumentNullException is raised, and the catch below logs it and
					// returns null.
					var signInfo = hlp.GetSignInfo(data, data).FirstOrDefault();
					if (signInfo is null)
						throw new ArgumentNullException("Отсутствует подпись");

					var stampInfo = new StampInfo(signInfo);
					// TryAdd keeps the first entry for a certificate id, so a later load of the
					// same certificate does not replace it.
					_stampInfos.TryAdd(signInfo.SignCert.CertId, stampInfo);

					return stampInfo;
				}
			}
			catch (Exception ex)
			{
				AppTrace.Err("Ошибка загрузки данных сертификата для EDS. " + ex.Message);
				return null;
			}
		}
	}
