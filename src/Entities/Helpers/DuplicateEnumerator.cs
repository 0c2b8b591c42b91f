/*
 * Picks the next original or copy of a document to mark, based on its SPECIMEN string and its
 * journal. The specimen is parsed lazily into a list of original numbers and matching Duplicate
 * entries. Init sets the mark kind, resets the counters and calls CalcStopList, which marks
 * entries stopped by their latest sent journal row and adds named copies found there. GetNext then
 * hands out originals in specimen order, copies numbered against the first specimen number, or
 * both, depending on the mark kind.
 */
using Briraria.Delo.Common;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public class Duplicate
    {
        public Boolean IsOriginal { get; set; }
        public Int32 OriginalNum { get; set; }
        public String CopyName { get; set; }

        public String ToConsist()
        {
            // An original gives "3", a named copy "3/2", anything else null.
            if (IsOriginal)
                return OriginalNum.ToString();
            if (String.IsNullOrEmpty(CopyName))
                return null;
            return String.Format("{0}/{1}", OriginalNum, CopyName);
        }

        public Int32 OrigFlag()
        {
            // 1 for an original, 2 for a named copy, 3 otherwise; compared with the journal
            // ORIG_FLAG in CalcStopList.
            if (IsOriginal)
                return 1;
            if (!String.IsNullOrEmpty(CopyName))
                return 2;

            return 3;
        }

        public Boolean Stoped { get; set; }
        public JOURNAL_Entity StopedBy { get; set; }

        public Boolean IsEOriginal { get; set; }
    }

    public partial class DuplicateEnumerator
    {
        private readonly DOC_RC_Helper _Helper;
        public MarkKind MarkKind { get; set; }

        /// <summary>
        /// Init resets this to 0, so the first copy handed out after Init is "1" unless that number
        /// is taken.
        /// </summary>
        private int LastCopyNum = 1;


        internal DuplicateEnumerator(DOC_RC_Helper helper)
        {
            _Helper = helper;
        }

        public void Init(MarkKind markKind)
        {
            MarkKind = markKind;
            nextOriginal = 0;
            LastCopyNum = 0;
            CalcStopList();
        }

        public void CalcStopList()
        {
            // Rows are applied in send order, so each entry ends with the state of its latest sent
            // row.
            foreach (var j in _Helper.DocRc.JOURNAL_List
                .Where(j => !j.IsState(EntityStateEnum.Deleting) && j.SEND_DATE != null
                 && (1 == j.ORIG_FLAG || 2 == j.ORIG_FLAG))
                .OrderBy(j => j.SEND_DATE).ThenBy(j => j.ISN_JOURNAL))
            {
                // Original entries have a null CopyName, so only original rows without a copy name
                // match them.
                var d = Duplicates.FirstOrDefault(x => x.OrigFlag() == j.ORIG_FLAG && x.OriginalNum == j.ORIGINAL_NUM && x.CopyName == j.COPY_NAME);
                if (d == null)
                {
                    // Unknown copies are added; unknown originals are ignored.
                    if (j.ORIG_FLAG == 2)
                    {
                        d = new Duplicate
                        {
                            OriginalNum = j.ORIGINAL_NUM.Value,
                            IsOriginal = false,
                            CopyName = j.COPY_NAME
                        };
                        Duplicates.Add(d);
                    }
                }
                if (d != null)
                {
                    // A record type above 1 stops the entry and remembers that row; a later row
                    // with a lower type clears it.
                    d.Stoped = j.REC_TYPE > 1;
                    d.StopedBy = d.Stoped ? j : null;
                }
            }
        }

        public void Init(MarkMode mode)
        {
            USER_PARMS_Helper parms = UserContext.Current.USER_CL.Parms;

            switch (mode)
            {
                case MarkMode.Journal:
                    // Journal and resolution use MarkDocKind only when saving to the journal is
                    // on, otherwise copies.
                    Init((MarkKind)(parms.SaveToJournal ? parms.MarkDocKind : MarkKind.Copies));
                    break;
                case MarkMode.Send:
                    // Without a specimen, only electronic originals are sent.
                    Init(String.IsNullOrEmpty(_Helper.DocRc.SPECIMEN) ? MarkKind.EOriginals : parms.MarkDocKind);
                    break;
                case MarkMode.Forward:
                    // Mark setting 0, or 2 with a specimen set, uses KindMarkDoc; otherwise
                    // copies.
                    Init((MarkKind)((parms.MarkDocument == 0 || (parms.MarkDocument == 2 && !String.IsNullOrEmpty(_Helper.DocRc.SPECIMEN))) ?
                        parms.KindMarkDoc : MarkKind.Copies));
                    break;
                case MarkMode.Resolution:
                    Init((MarkKind)(parms.SaveToJournal ? parms.MarkDocKind : MarkKind.Copies));
                    break;
                default:
                    Init(MarkKind.UserSelected);
                    break;
            }
        }


        private int nextOriginal = 0;

        private Boolean IsNextOriginal(Int32 orig_num)
        {
            // Compares list positions: with specimen 3,4,5 and nextOriginal 0, IndexOf gives -1,
            // so 3 qualifies; after 3, only later positions do. An empty specimen gives [0], whose
            // only entry is never after itself.
            return SpecimenList.IndexOf(orig_num) > SpecimenList.IndexOf(nextOriginal);
        }

        public Duplicate GetNextCopy()
        {
            if (!_Helper.IsCopyCount)
                return new Duplicate { IsOriginal = false };

            if (SpecimenList == null)
                ParseSpecimen();

            Int32 firstOrig = SpecimenList.First();

            Boolean IsReserved = false;
            while (!IsReserved)
            {
                LastCopyNum++;
                // Skips copy numbers whose owner journal row for the first original has a record
                // type above 1; for example, a stopped "1" makes the next copy "2".
                JOURNAL_Entity j = _Helper.DocRc.JOURNAL_List.FirstOrDefault(x => x.OWNER_FLAG == 1 && x.REC_TYPE > 1 && x.ORIGINAL_NUM == firstOrig && x.COPY_NAME == LastCopyNum.ToString());
                if (j == null)
                    IsReserved = true;
            }

            return new Duplicate { OriginalNum = firstOrig, CopyName = LastCopyNum.ToString(), IsOriginal = false };
        }

        private Duplicate GetNextOriginal()
        {
            // Duplicates keeps specimen order, so the first match is the next unstopped original;
            // null once none remain.
            Duplicate result = Duplicates.FirstOrDefault(d => !d.Stoped && d.IsOriginal && IsNextOriginal(d.OriginalNum));
            if (result != null)
                nextOriginal = result.OriginalNum;
            return result;
        }

        public Duplicate GetNext()
        {
            switch (MarkKind)
            {
                case MarkKind.Originals:
                    return GetNextOriginal();
                case MarkKind.OriginalFirst:
                    // Falls back to copies once originals run out.
                    return GetNextOriginal() ?? GetNextCopy();
                case MarkKind.Copies:
                    return GetNextCopy();
                case MarkKind.EOriginals:
                    return new Duplicate { IsOriginal = false, IsEOriginal = true };
                default:
                    return null;
            }
        }

        public List<Duplicate> Duplicates
        {
            get
            {
                if (_Duplicates == null)
                    ParseSpecimen();
                return _Duplicates;
            }
        }

        internal static Boolean TryParseOrigNum(String spec, out Int32 origNum, Boolean validZero = false)
        {
            // Accepts 1 to 9999, or 0 when validZero is set; on failure origNum is 0.
            if (Int32.TryParse(spec, out origNum))
                if (origNum > 0 || (origNum == 0 && validZero))
                    if (origNum < 10000)
                        return true;
            origNum = 0;
            return false;
        }

        public static Boolean TryParseSpecimen(String specimen, out List<Int32> specimenList)
        {
            specimenList = new List<Int32>();
            if (String.IsNullOrEmpty(specimen))
            {
                // No specimen means a single entry 0.
                specimenList.Add(0);
                return true;
            }
            // For example, "1, 5-3" gives [1, 3, 4, 5]; reversed ranges are swapped and duplicates
            // are kept. An empty item, "0", a bad number or a range with more than one dash fails.
            foreach (string s in specimen.Split(',').Select(s => s.Trim()))
            {
                if (String.IsNullOrEmpty(s))
                    return false; // Допускается пустое значение. Т.е. Только одна копия
                if (!s.Contains('-'))
                {
                    Int32 number;
                    if (!TryParseOrigNum(s, out number))
                        return false;
                    specimenList.Add(number);
                }
                else
                {
                    String[] rng = s.Split('-');
                    Int32 start, end;
                    if (rng.Length != 2 || !TryParseOrigNum(rng[0], out start) || !TryParseOrigNum(rng[1], out end))
                        return false;

                    if (start > end)
                    {
                        Int32 t = start;
                        start = end;
                        end = t;
                    }
                    for (Int32 i = start; i <= end; i++)
                        specimenList.Add(i);
                }
            }

            return true;
        }

        private List<Int32> SpecimenList;
        private List<Duplicate> _Duplicates;

        private void ParseSpecimen()
        {
            _Duplicates = new List<Duplicate>();

            // On failure no Duplicate entries are created.
            if (!TryParseSpecimen(_Helper.DocRc.SPECIMEN, out SpecimenList))
                return;

            _Duplicates.AddRange(SpecimenList.Select(spec => new Duplicate { OriginalNum = spec, IsOriginal = true }));
        }

        public Boolean CanMark(Int32 orig_num)
        {
            // Matches originals and copies by number alone.
            Duplicate d = Duplicates.FirstOrDefault(dup => dup.OriginalNum == orig_num);
            return d != null;
        }

        public Boolean CanMark(String consists)
        {
            // The padding keeps the split non-empty; only the number before the first '/' counts,
            // so "3/2" checks 3, and null or empty input fails.
            String[] arr = (consists + "////").Split('/');
            Int32 orig = 0;
            return Int32.TryParse(arr[0], out orig) && CanMark(orig);
        }

    }
}
