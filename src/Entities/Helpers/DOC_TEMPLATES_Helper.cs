/*
 * Reads and writes a document template's binary content and searches templates across a department
 * and its ancestors. Writing is staged: SetContent only stores a source under "$Contents", and
 * WriteContents() later turns it into bytes, stores them by template key and updates the not-empty
 * flag. The static searches share one due criterion and sort so the nearest department comes
 * first.
 */
using Briraria.Delo.Abstractions;
using Briraria.Delo.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Briraria.Delo.Utils;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public class DOC_TEMPLATES_Helper : TypedHelper<DOC_TEMPLATES_Entity>
    {
        public DOC_TEMPLATES_Helper() : base() { }

        public DOC_TEMPLATES_Helper(RequestContextBase context) : base(context) { }

        public Byte[] GetContent()
        {
            // A missing row and a database null both give null.
            object fetched = WorkContext.Current.Head.FetchScalar("DOC_TEMPLATES_Entity$GetContent", Entity.ISN_TEMPLATE);
            if (fetched == null || fetched is DBNull)
                return null;
            return (Byte[])fetched;
        }

        /// <summary>
        /// Writes nothing when there is no content; the stream is not rewound first.
        /// </summary>
        public void GetContent(Stream place)
        {
            Byte[] data = GetContent();
            if (data != null)
                place.Write(data, 0, data.Length);
        }

        const string CONTENTS_ATTR_NAME = "$Contents";

        public void SetContent(REF_FILE_Entity sourceRF)
        {
            Entity.SetVal(CONTENTS_ATTR_NAME, sourceRF);
        }

        public void SetContent(Stream stream)
        {
            Entity.SetVal(CONTENTS_ATTR_NAME, stream);
        }

        public void SetContent(String path)
        {
            // Later read as an FdulzHelper id when it contains that prefix, otherwise as a file
            // path that is deleted after reading.
            Entity.SetVal(CONTENTS_ATTR_NAME, path);
        }

        public static List<DOC_TEMPLATES_Entity> GetDocTemplates(string category, string due = null, bool isResource = false)
        {
            // A null due searches only the "0." due.
            if (due == null)
                due = "0.";

            Query<DOC_TEMPLATES_Entity> query = new Query<DOC_TEMPLATES_Entity>();
            query.SetCriterion(x => x.CATEGORY, category);
            query.SetCriterion(x => x.DEPARTMENT_DUE, CreateDueWithParentsCriterion(due));
            // The resource flag switches the KIND_TEMPLATE criterion between a fixed pattern
            // string and 0.
            query.SetCriterion(x => x.KIND_TEMPLATE, isResource ? "null:-1|1:null" : (object)0);
            // An ancestor due is a prefix of its descendants and sorts before them, so descending
            // order puts the deepest department first.
            query.SA.OrderBy = "DEPARTMENT_DUE DESC";
            return EntityHelper.Search(query);
        }

        public static DOC_TEMPLATES_Entity GetDocTemplate(string category, string due = null, bool isResource = false)
        {
            if (due == null)
                due = "0.";

            Query<DOC_TEMPLATES_Entity> query = new Query<DOC_TEMPLATES_Entity>();
            query.SetCriterion(x => x.CATEGORY, category);
            query.SetCriterion(x => x.DEPARTMENT_DUE, CreateDueWithParentsCriterion(due));
            query.SetCriterion(x => x.KIND_TEMPLATE, isResource ? "null:-1|1:null" : (object)0);
            query.SA.OrderBy = "DEPARTMENT_DUE DESC";
            // One row only: the deepest matching department's template, or null.
            query.SA.StartRowIndex = 0;
            query.SA.RecordsPerPage = 1;
            return EntityHelper.Search(query).FirstOrDefault();
        }

        public static List<DOC_TEMPLATES_Entity> GetDepartmentResourcesByDescription(string description, string due = null, bool isResource = false)
        {
            if (due == null)
                due = "0.";

            Query<DOC_TEMPLATES_Entity> query = new Query<DOC_TEMPLATES_Entity>();
            query.TextCriterion(x => x.DESCRIPTION, description, true);
            query.SetCriterion(x => x.DEPARTMENT_DUE, CreateDueWithParentsCriterion(due));
            query.SetCriterion(x => x.KIND_TEMPLATE, isResource ? "null:-1|1:null" : (object)0);
            query.SA.OrderBy = "DEPARTMENT_DUE DESC";
            return EntityHelper.Search(query);
        }

        /// <summary>
        /// Joins every dot-ended prefix of the due with '|': for "0.1.2." the dots at 1, 3 and 5
        /// give "0.|0.1.|0.1.2."; a due without dots yields an empty string.
        /// </summary>
        private static string CreateDueWithParentsCriterion(string due)
        {
            StringBuilder dues = new StringBuilder();

            int i = -1;
            while ((i = due.IndexOf('.', i + 1)) != -1)
            {
                if (dues.Length != 0)
                    dues.Append('|');
                dues.Append(due, 0, i+1);
            }
            return dues.ToString();
        }

        internal void WriteContents(Byte[] buf)
        {
            WorkContext.Current.Head.Execute("DOC_TEMPLATES_Entity$SetContent", Entity.ISN_TEMPLATE, buf);

            // Null or empty content sets the flag to 0, otherwise 1; the property is assigned only
            // when its value changes.
            int hasContent = (buf != null && buf.Length > 0) ? 1 : 0;
            if (Entity.FC_IS_NOT_EMPTY != hasContent)
                Entity.FC_IS_NOT_EMPTY = hasContent;
        }

        internal void WriteContents(Stream stream)
        {
            // ToArray takes the whole MemoryStream regardless of position; other streams are
            // copied from their current position.
            if (stream is MemoryStream)
            {
                WriteContents(((MemoryStream)stream).ToArray());
                return;
            }

            using (MemoryStream mem = new MemoryStream())
            {
                stream.CopyTo(mem);
                WriteContents(mem.ToArray());
            }
        }

        internal void WriteContents()
        {
            object contentsVal;
            // Nothing staged: the stored content is left as it is.
            if (!Entity.TryGetValue(CONTENTS_ATTR_NAME, out contentsVal) || contentsVal == null)
                return;

            Stream c = contentsVal as Stream;
            REF_FILE_Entity rf = contentsVal as REF_FILE_Entity;

            try
            {
                if (c == null)
                {
                    String idVal = contentsVal as String;
                    if (idVal != null && idVal.Contains(FdulzHelper.Prefix))
                        c = new FdulzHelper().PopFile(FdulzHelper.IdWithoutPrefix(idVal), true);
                }

                // DeleteOnClose removes the file when the finally block closes the stream.
                if (c == null && (contentsVal is String))
                    c = new FileStream((String)contentsVal, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.DeleteOnClose);

                // A reference file is buffered in memory; c stays null on this path, so nothing is
                // closed below.
                if (rf != null)
                {
                    using (MemoryStream mem = new MemoryStream())
                    {
                        RefFileHelper.GetContents(rf, mem);
                        mem.Position = 0;
                        WriteContents(mem);
                    }
                    return;
                }

                if (c != null)
                {
                    WriteContents(c);
                }
            }
            finally
            {
                // Also closes a stream handed to SetContent(Stream), even when writing fails.
                if (c != null)
                    c.Close();
            }
        }
    }

}
