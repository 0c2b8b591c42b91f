/*
 * Exposes file-content operations as named service operations: Registration yields stubs whose
 * lambdas cast positional arguments and call the private static handlers. Most handlers find a
 * target entity in ctx.Changes.Proposed, so the target must already be in the request's pending
 * changes. The new content comes from a stored entity loaded by id, from base64 data, or from an
 * id passed through FdulzHelper.IdWithPrefix. CanView filters stored files through per-document
 * helpers, and ApplyDefaultRule builds a new file record. Lookup failures raise the exception
 * returned by AppTrace.Err.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Briraria.Delo.Common;
using Briraria.Delo.Model;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo.Utils;


namespace Briraria.Delo96.Api
{
	internal class FileOperations
	{
		#region REF_FILE
		/// <summary>
		/// Returns the requested files that pass hlp.CanViewFile; the result follows group order,
		/// not the order of isns.
		/// </summary>
		static REF_FILE_Entity[] CanView(RequestContextBase ctx, long[] isns)
		{
			var list = isns
				.Select(i => new REF_FILE_Ref(i));

			var files = EntityHelper.Load<REF_FILE_Entity>(list);
			var viewed = new List<REF_FILE_Entity>();

			// Files sharing an owner document and kind share a key, for example ISN_REF_DOC 10
			// with KIND_DOC 2 gives "10_2", so one helper per group is enough.
			var grouped = files
				.GroupBy(f => String.Format("{0}_{1}", f.ISN_REF_DOC, f.KIND_DOC));

			foreach(var g in grouped)
			{
				// The helper is built from the group's first file and then reused for every file
				// in that group.
				var hlp = RefFileHelper.GetFileHelper(g.ElementAt(0), ctx);
				viewed.AddRange(g
					.Where(f => hlp.CanViewFile(f.Ref))
				);
			}

			return viewed.ToArray();
		}

		/// <summary>
		/// Copies the content of a stored file, loaded by isn_source_file, into a file that is a
		/// child of a proposed entity; the empty string is the operation's reply.
		/// </summary>
		static string SetContents(RequestContextBase ctx, long isn_source_file, long isn_target_file)
		{
			// Children of every proposed entity are searched and the first file with a matching
			// ISN_REF_FILE is used, so the target must be part of this request's changes.
			var targetFile = ctx.Changes.Proposed
				.SelectMany(e => e.Children<REF_FILE_Entity>())
				.FirstOrDefault(e => e.ISN_REF_FILE == isn_target_file);
			if (targetFile == null)
				throw AppTrace.Err("Не найден targetFile");

			var sourceFile = EntityHelper.Load<REF_FILE_Entity>(new REF_FILE_Ref(isn_source_file));
			if (sourceFile == null)
				throw AppTrace.Err("Не найден sourceFile");

			RefFileHelper.SetContents(targetFile, sourceFile);
			return String.Empty;
		}

		/// <summary>
		/// Overload that takes raw content as base64; invalid base64 makes Convert.FromBase64String
		/// throw a FormatException before the target is touched.
		/// </summary>
		static REF_FILE_Entity SetContents(RequestContextBase ctx, long isn_target_file, string data)
		{
			var targetFile = ctx.Changes.Proposed
				.SelectMany(e => e.Children<REF_FILE_Entity>())
				.FirstOrDefault(e => e.ISN_REF_FILE == isn_target_file);
			if (targetFile == null)
				throw AppTrace.Err("Не найден targetFile");

			var bytes = Convert.FromBase64String(data);
			RefFileHelper.SetContents(targetFile, new MemoryStream(bytes));

			// The modified entity is returned so the caller receives the updated record.
			return targetFile;
		}

		/// <summary>
		/// Stores an id, prefixed by FdulzHelper, as the file's content instead of bytes.
		/// </summary>
		static REF_FILE_Entity SetFdulzContents(RequestContextBase ctx, long isn_target_file, string id)
		{
			var targetFile = ctx.Changes.Proposed
				.SelectMany(e => e.Children<REF_FILE_Entity>())
				.FirstOrDefault(e => e.ISN_REF_FILE == isn_target_file);
			if (targetFile == null)
				throw AppTrace.Err("Не найден targetFile");

			id = FdulzHelper.IdWithPrefix(id);
			RefFileHelper.SetContents(targetFile, id);

			return targetFile;
		}
		#endregion REF_FILE

		#region REF_FILE_EDS
		/// <summary>
		/// Same flow as the REF_FILE overload, applied to EDS records found among the children of
		/// proposed entities.
		/// </summary>
		static string SetEdsContents(RequestContextBase ctx, long isn_source_eds, long isn_target_eds)
		{
			var targetEds = ctx.Changes.Proposed
				.SelectMany(e => e.Children<REF_FILE_EDS_Entity>(true))
				.FirstOrDefault(e => e.ISN_REF_FILE_EDS == isn_target_eds);
			if (targetEds == null)
				throw AppTrace.Err("Не найден targetEds");

			var sourceEds = EntityHelper.Load<REF_FILE_EDS_Entity>(new REF_FILE_EDS_Ref(isn_source_eds));
			if (sourceEds == null)
				throw AppTrace.Err("Не найден sourceEds");

			RefFileHelper.SetContents(targetEds, sourceEds);
			return String.Empty;
		}

		/// <summary>
		/// Id-based variant for EDS records; unlike SetFdulzContents it replies with an empty
		/// string, not the entity.
		/// </summary>
		static string SetEdsFdulzContents(RequestContextBase ctx, long isn_target_eds, string id)
		{
			var targetEds = ctx.Changes.Proposed
				.SelectMany(e => e.Children<REF_FILE_EDS_Entity>(true))
				.FirstOrDefault(e => e.ISN_REF_FILE_EDS == isn_target_eds);
			if (targetEds == null)
				throw AppTrace.Err("Не найден targetEds");

			id = FdulzHelper.IdWithPrefix(id);
			RefFileHelper.SetContents(targetEds, id);

			return String.Empty;
		}

		/// <summary>
		/// Base64 variant for EDS records; it returns the changed entity.
		/// </summary>
		static REF_FILE_EDS_Entity SetEdsContents(RequestContextBase ctx, long isn_target_eds, string data)
		{
			var targetEds = ctx.Changes.Proposed
				.SelectMany(e => e.Children<REF_FILE_EDS_Entity>(true))
				.FirstOrDefault(e => e.ISN_REF_FILE_EDS == isn_target_eds);
			if (targetEds == null)
				throw AppTrace.Err("Не найден targetEds");

			var bytes = Convert.FromBase64String(data);
			RefFileHelper.SetContents(targetEds, new MemoryStream(bytes));

			return targetEds;
		}
		#endregion REF_FILE_EDS

		#region DOC_TEMPLATES
		/// <summary>
		/// Picks a helper by kind and document, requires that the helper has an owner, appends a
		/// file with an empty argument, and applies the default rules to it.
		/// </summary>
		static REF_FILE_Entity ApplyDefaultRule(RequestContextBase ctx, long isn_doc, int kind)
		{
			var hlp = RefFileHelper.GetFileHelper(kind, isn_doc, ctx);
			var owner = RefFileHelper.GetFileOwner(hlp);
			if (owner == null)
				throw AppTrace.Err("Не найден fileOwner");

			var file = hlp.Append_REF_FILE(String.Empty);
			hlp.ApplyDefaultRefFileRules(file);
			// Flags the returned file as a new record.
			file._State = EntityStateEnum.Created;
			return file;
		}

		/// <summary>
		/// Copies a stored TEMP_RC file into a template entity that is itself in the proposed
		/// changes, not a child of one.
		/// </summary>
		static string SetTemplateContent(RequestContextBase ctx, long isn_source_file, long isn_target_template)
		{
			var targetFile = ctx.Changes.Proposed
				.OfType<DOC_TEMPLATES_Entity>()
				.FirstOrDefault(e => e.ISN_TEMPLATE == isn_target_template);
			if (targetFile == null)
				throw AppTrace.Err("Не найден targetFile");

			var sourceFile = EntityHelper.Load<REF_FILE_Entity>(new REF_FILE_Ref(isn_source_file));
			if (sourceFile == null)
				throw AppTrace.Err("Не найден sourceFile");
			if (sourceFile.KIND_DOC != KIND_DOC.TEMP_RC)
				throw AppTrace.Err("Приложен файл не из TEMP_RC");
			// A source with no INS_WHO skips the owner check; otherwise the current user's
			// ISN_LCLASSIF must equal it.
			if (sourceFile.INS_WHO != null)
				if (ctx.User().ISN_LCLASSIF != sourceFile.INS_WHO.Value)
					throw AppTrace.Err("Приложен чужой файл");

			var hlp = new DOC_TEMPLATES_Helper(ctx) { Entity = targetFile };
			hlp.SetContent(sourceFile);

			return String.Empty;
		}

		/// <summary>
		/// Id-based variant for templates; it does no TEMP_RC or owner check.
		/// </summary>
		static string SetTemplateFdulzContent(RequestContextBase ctx, long isn_target_template, string id)
		{
			var targetFile = ctx.Changes.Proposed
				.OfType<DOC_TEMPLATES_Entity>()
				.FirstOrDefault(e => e.ISN_TEMPLATE == isn_target_template);
			if (targetFile == null)
				throw AppTrace.Err("Не найден targetFile");

			id = FdulzHelper.IdWithPrefix(id);

			var hlp = new DOC_TEMPLATES_Helper(ctx) { Entity = targetFile };
			hlp.SetContent(id);

			return String.Empty;
		}
		#endregion DOC_TEMPLATES

		#region Common
		/// <summary>
		/// Each stub pairs an operation name with a handler and declares argument names and types;
		/// args arrive in the declared order.
		/// </summary>
		public static IEnumerable<ServiceOperationStub> Registration()
		{
			yield return new ServiceOperationStub<string>(
				"REF_FILE_SetContents"
				, (ctx, args) => SetContents(ctx, (long)args[0], (long)args[1])
				, new KeyValuePair<string, Type>("sf", typeof(long))
				, new KeyValuePair<string, Type>("tf", typeof(long))
			) { Method = "POST" };

			yield return new ServiceOperationStub<string>(
				"REF_FILE_EDS_SetContents"
				, (ctx, args) => SetEdsContents(ctx, (long)args[0], (long)args[1])
				, new KeyValuePair<string, Type>("sf", typeof(long))
				, new KeyValuePair<string, Type>("tf", typeof(long))
			) { Method = "POST" };

			// Here args[0] is "sf", the base64 string, and args[1] is "tf", the target isn; the
			// handler takes the target first, so the indexes are swapped. For example, sf="AQI="
			// and tf=5 call SetContents(ctx, 5, "AQI=").
			yield return new ServiceOperationStub<REF_FILE_Entity>(
				"REF_FILE_SetDataContents"
				, (ctx, args) => SetContents(ctx, (long)args[1], (string)args[0])
				, new KeyValuePair<string, Type>("sf", typeof(string))
				, new KeyValuePair<string, Type>("tf", typeof(long))
			) { Method = "POST" };

			yield return new ServiceOperationStub<REF_FILE_EDS_Entity>(
				"REF_FILE_EDS_SetDataContents"
				, (ctx, args) => SetEdsContents(ctx, (long)args[1], (string)args[0])
				, new KeyValuePair<string, Type>("sf", typeof(string))
				, new KeyValuePair<string, Type>("tf", typeof(long))
			) { Method = "POST" };

			yield return new ServiceOperationStub<REF_FILE_Entity>(
				"REF_FILE_SetFdulzContents"
				, (ctx, args) => SetFdulzContents(ctx, (long)args[1], (string)args[0])
				, new KeyValuePair<string, Type>("sf", typeof(string))
				, new KeyValuePair<string, Type>("tf", typeof(long))
			) { Method = "POST" };

			yield return new ServiceOperationStub<string>(
				"REF_FILE_EDS_SetFdulzContents"
				, (ctx, args) => SetEdsFdulzContents(ctx, (long)args[1], (string)args[0])
				, new KeyValuePair<string, Type>("sf", typeof(string))
				, new KeyValuePair<string, Type>("tf", typeof(long))
			) { Method = "POST" };

			// isns is passed as a JSON string and deserialized to long[], so "[1,2]" checks two
			// files; this stub and the next set no Method.
			yield return new ServiceOperationStub<REF_FILE_Entity>(
				"REF_FILE_CanView"
				, (ctx, args) => CanView(ctx, JsonConverter.Deserialize<long[]>((string)args[0]))
				, new KeyValuePair<string, Type>("isns", typeof(string))
			);

			// kind is an int here, unlike the long ids in the other stubs.
			yield return new ServiceOperationStub<REF_FILE_Entity>(
				"REF_FILE_DefaultRule"
				, (ctx, args) => ApplyDefaultRule(ctx, (long)args[0], (int)args[1])
				, new KeyValuePair<string, Type>("isnDoc", typeof(long))
				, new KeyValuePair<string, Type>("kind", typeof(int))
			);

			yield return new ServiceOperationStub<string>(
				"DOC_TEMPLATES_SetContent"
				, (ctx, args) => SetTemplateContent(ctx, (long)args[0], (long)args[1])
				, new KeyValuePair<string, Type>("sf", typeof(long))
				, new KeyValuePair<string, Type>("tt", typeof(long))
			) { Method = "POST" };

			// "sf" carries the id string and "tt" the template isn; as above, the lambda passes
			// args[1] first.
			yield return new ServiceOperationStub<string>(
				"DOC_TEMPLATES_SetFdulzContent"
				, (ctx, args) => SetTemplateFdulzContent(ctx, (long)args[1], (string)args[0])
				, new KeyValuePair<string, Type>("sf", typeof(string))
				, new KeyValuePair<string, Type>("tt", typeof(long))
			) { Method = "POST" };
		}
		#endregion Common
	}
}
