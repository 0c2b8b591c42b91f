/*
 * Turns files already placed in the Fdulz gate into unsaved REF_FILE entities, optionally with
 * signature entities, and returns them as JSON. UploadFromFdulz parses the mode and the file and
 * signature lists and calls AddFiles. AddFiles gives every entity a temporary ISN from a single
 * Changes instance, so each signature row can refer to its file's ISN. AddEds and LoadEdsInfo fill
 * the signature content and certificate fields. GetGatePath maps a file id to a path and refuses
 * any id that resolves outside the gate directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Briraria.Delo.Common;
using Briraria.Delo.SearchEngine;
using Briraria.Delo.DB;
using Briraria.Delo.CryptographyNew;
using Briraria.Delo.SearchEngine.Dictionary;
using System.Net;
using Briraria.Platform.Storage;
using Briraria.Platform.Fdulz.Abstractions;
using Briraria.Carma.Cryptography.Client;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo.Utils;

namespace Briraria.Delo96.Api
{
	internal static class UploadTempFile
	{
		/// <summary>
		/// id is the file's id in the gate and name is its file name. For signatures, refName holds
		/// the name of the file being signed.
		/// </summary>
		[Serializable]
		private class FINFO
		{
			public string id { get; set; }
			public string name { get; set; }
			public string refName { get; set; }
		}

		[Serializable]
		private class UploadFileResultInfo
		{
			public string IsnTempRc { get; set; }
			public string FileIsns { get; set; }
		}

		/// <summary>
		/// MODE "3" loads files and signatures, and "1" loads files only. "2" loads nothing,
		/// because AddFiles returns early unless the Files bit is set.
		/// </summary>
		[Flags]
		private enum LoadMode
		{
			None = 0,
			Files = 1,
			Eds = 2,
			All = Files | Eds
		}

		internal static string UploadFromFdulz(RequestContextBase context, string FILES, string SIGNATURES, string MODE)
		{
			// int.Parse throws on a non-numeric MODE.
			LoadMode mode = (LoadMode)int.Parse(MODE);

			FILES = FILES.Trim('"');
			SIGNATURES = SIGNATURES.Trim('"');

			List<FINFO> fList = JsonConverter.Deserialize<FINFO[]>(FILES).ToList();
			List<FINFO> sList = JsonConverter.Deserialize<FINFO[]>(SIGNATURES).ToList();

			var info = AddFiles(mode, fList, sList);

			// Декодируем описания, закодированные на клиенте для сервера.
			foreach (REF_FILE_Entity ent in info)
			{
				// Descriptions are decoded after AddFiles has copied them from the raw file names.
				ent.DESCRIPTION = WebUtility.UrlDecode(ent.DESCRIPTION);
			}

			return JsonConverter.Serialize(info);
		}


		/// <summary>
		/// This is evaluated once, when the class is first used. When it is true, signatures are
		/// never attached.
		/// </summary>
		private static bool isCB = SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS");

		private static List<REF_FILE_Entity> AddFiles(LoadMode mode, List<FINFO> fList, List<FINFO> sList)
		{
			List<REF_FILE_Entity> rfInfo = new List<REF_FILE_Entity>();

			if (!CanLoad(mode, LoadMode.Files))
			{
				return rfInfo;
			}

			Changes changes = new Changes();
			FdulzHelper fdulzHelper = new FdulzHelper();

			foreach (FINFO fs in fList)
			{
				REF_FILE_Entity rf_ent = new REF_FILE_Entity();
				rf_ent.ISN_REF_FILE = changes.CreateTempISN();
				rf_ent.DESCRIPTION = fs.name;

				// For example, the description "report.pdf" gives the NAME "-?irf?.pdf".
				if (string.IsNullOrEmpty(rf_ent.NAME))
				{
					rf_ent.NAME = string.Format("-?irf?{0}", Path.GetExtension(rf_ent.DESCRIPTION));
				}
				// The size comes from the file on disk, so a missing gate file makes
				// FileInfo.Length throw.
				var attachmentSize = new FileInfo(GetGatePath(new FdulzHelper().Gate, fs.id)).Length;
				rf_ent.FILESIZE = RefFileHelper.CalculateRefFileSize(attachmentSize);

				RefFileHelper.SetContents(rf_ent, fs.id);

				var reEnts = new List<REF_FILE_EDS_Entity>();

				if (CanLoad(mode, LoadMode.Eds) && !isCB)
				{
					// Signatures are matched to a file by exact, case-sensitive name equality, so
					// one file can get several signatures.
					foreach (FINFO edsInfo in sList.Where(f => f.refName.Equals(fs.name)))
					{
						REF_FILE_EDS_Entity re_ent = new REF_FILE_EDS_Entity();
						re_ent.ISN_REF_FILE = rf_ent.ISN_REF_FILE;
						re_ent.ISN_REF_FILE_EDS = changes.CreateTempISN();
						AddEds(re_ent, fs.name, edsInfo.id, fdulzHelper);
						reEnts.Add(re_ent);
					}
				}

				rf_ent.REF_FILE_EDS_List.AddRange(reEnts);

				rfInfo.Add(rf_ent);
			}
			return rfInfo;
		}

		private static void AddEds(REF_FILE_EDS_Entity edsEnt, string fName, string edsID, FdulzHelper fdulzHelper)
		{
			// The check uses the signed file's name, not the signature's. For ".as" files the
			// content is the ASCII marker "attached" and no certificate data is read.
			if (isAttachedSign(fName))
			{
				RefFileHelper.SetContents(edsEnt, new MemoryStream(Encoding.ASCII.GetBytes("attached")));
				edsEnt.ISN_SIGN_KIND = 0;
				return;
			}

			LoadEdsInfo(edsEnt, edsID, fdulzHelper);
		}

		private static void LoadEdsInfo(REF_FILE_EDS_Entity edsEnt, string id, FdulzHelper fdulzHelper)
		{
			// This call is made only for its check: it throws for an id outside the gate.
			GetGatePath(fdulzHelper.Gate, id);
			EdsHelperBase edsHelper = new EdsHelperBase();
			RefFileHelper.SetContents(edsEnt, id);
			edsEnt.ISN_SIGN_KIND = 0;
			Stream tmpStream = fdulzHelper.PopFile(id, true);
			MemoryStream ms = tmpStream as MemoryStream;

			if (ms == null)
			{
				ms = new MemoryStream();
				tmpStream.CopyTo(ms);
			}

			byte[] sData = ms.ToArray();

			// Certificate fields are filled only when both helper flags are set, and only from the
			// first SignInfo.
			if (edsHelper.HasServerCrypto && edsHelper.HasWebEdsParams)
			{
				SignInfo[] signInfo = GetSignInfo(edsHelper, sData);

				if (signInfo != null && signInfo.Length > 0)
				{
					edsEnt.SetVal("ID_CERTIFICATE", signInfo[0].SignCert.CertId);
					edsEnt.SetVal("CERTIFICATE_OWNER", signInfo[0].SignCert.Subject);
					edsEnt.SetVal("SIGNING_DATE", signInfo[0].SignTime);
				}
			}

			tmpStream?.Close();
			ms?.Close();
		}

		private static SignInfo[] GetSignInfo(EdsHelperBase edsHelper, byte[] edsData)
		{
			byte[] AttachedSign = Encoding.ASCII.GetBytes("attached");
			// Content equal to the "attached" marker has no signature to parse, so null is
			// returned.
			if (AttachedSign.SequenceEqual(edsData))
			{
				return null;
			}

			return edsHelper.GetSignInfo(new byte[1], edsData);
		}

		private static string GetGatePath(string gate, string id)
		{
			// An empty gate means the current directory. With the gate "/data/gate" and a resolved
			// path "/data/gate2/x" or "/data/etc/x", neither path starts with "/data/gate/", so
			// both are rejected. The trailing separator is what rejects the first one.
			string basePath = Path.GetFullPath(string.IsNullOrEmpty(gate) ? "." : gate);
			string fullPath = Path.GetFullPath(Path.Combine(basePath, FdulzHelper.IdWithoutPrefix(id)));
			string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
			if (!fullPath.StartsWith(prefix, StringComparison.Ordinal))
			{
				throw new ArgumentException("Недопустимый идентификатор файла", nameof(id));
			}
			return fullPath;
		}

		private static bool isAttachedSign(string fileName)
		{
			return fileName.ToLower().EndsWith(".as");
		}

		private static bool CanLoad(LoadMode set, LoadMode mode)
		{
			// This is true only when every bit of mode is set. For example, All (3) & Eds (2)
			// gives 2, which is true, while Files (1) & Eds gives 0, which is false.
			return (set & mode) == mode;
		}

		private static object GetISN(Changes Changes, object isn)
		{
			// Temporary ISNs are mapped to their fixed values, and other ISNs are returned
			// unchanged.
			if (!Changes.SequenceMap.IsTemp(isn))
			{
				return isn;
			}
			else
			{
				return Changes.SequenceMap.GetFixed(isn);
			}
		}
	}
}
