/*
 * Builds the text of each element of a document group's registration-number template for one
 * registration card. The constructor reads the template (SHABLON) and its detail rows from the
 * card's document group. CalcTemplateItem then turns one element token into text, drawn from the
 * card, its signers, executors, addressees, correspondents and links, or from a command run on the
 * current context. A value that cannot be found adds a label to Unresolved and gives an empty
 * string. Link-based elements may compute a registration count and store it on one REF_LINK row of
 * the card, clearing it on the card's other links.
 */
using System.Text.RegularExpressions;

namespace Briraria.Delo96.Api.Entities.Helpers; 

public class Numcreation : NumcreationBase
{
    /// <summary>
    /// Group 1 is everything before a trailing "-(n)-m", e.g. "15-(0)-0" gives "15"; used for the
    /// {2#} element.
    /// </summary>
    private static Regex SPEC_2_PREFIX = new Regex(@"(.*)-\(\d+\)-\d+$", RegexOptions.Compiled);
    /// <summary>
    /// Group 1 keeps the "-(n)" part and drops only the trailing "-m", e.g. "15-(3)-0" gives
    /// "15-(3)"; used for the {3#} element.
    /// </summary>
    private static Regex SPEC_3_PREFIX = new Regex(@"(.*-\(\d+\))-\d+$", RegexOptions.Compiled);
    private static string[] TEMPLATE_9ABC = new string[] {"{9}", "{A}", "{B}", "{C}"};
    /// <summary>
    /// Returned as-is for {1#}; the {2#} and {3#} prefix patterns match numbers of this shape.
    /// </summary>
    private const string SPEC_SUFFIX = "-(0)-0";

    /// <summary>
    /// Throws if the card's document group cannot be loaded, so Template and Details are set on
    /// every constructed instance. A null numReplaces becomes an empty dictionary, so lookups in
    /// CalcTemplateItem need no null check.
    /// </summary>
    public Numcreation(DOC_RC_Entity doc, Dictionary<string, string> numReplaces = null)
    {
        Doc = doc;
        NumReplaces = numReplaces ?? new Dictionary<string, string>();
        DOCGROUP_CL_Entity docgroup = doc.DOCGROUP_Ref.Entity;
        if (docgroup == null)
        {
            throw AppTrace.Err("Ошибка инициализации класса Numcreation: не найдена группа документов с кодом '{0}'.", doc.DUE_DOCGROUP);
        }
        Template = docgroup.SHABLON;
        Details = docgroup.SHABLON_DETAIL_List;
    }

    private DOC_RC_Entity Doc { get; set; }
    private Dictionary<string, string> NumReplaces { get; set; }

    /// <summary>
    /// Branches are tested in order, and the first matching token wins. Each branch either sets
    /// sResult or adds a label to Unresolved and leaves it empty. Only {6} and the {9}/{A}/{B}/{C}
    /// link elements can also yield an empty string without adding a label.
    /// </summary>
    public override string CalcTemplateItem(string item)
    {
        string sResult = "";
        if (item == "{@}")
        {
            if (String.IsNullOrEmpty(Doc.FREE_NUM))
            {
                Unresolved.Add("Свободный номер");
            }
            else
            {
                sResult = Doc.FREE_NUM;
            }
        }
        else if (item == "{@2}")
        {
            // A missing or zero order number is recorded as unresolved here, yet text is still
            // returned below: FREE_NUM when present, otherwise the order number's text.
            if (Doc["ORDER_NUM"] == null || Doc.ORDER_NUM == 0)
            {
                Unresolved.Add("Порядковый номер");
            }
            if (String.IsNullOrEmpty(Doc.FREE_NUM))
            {
                sResult = Doc.ORDER_NUM.ToString();
            }
            else
            {
                sResult = Doc.FREE_NUM;
            }
        }
        else if (item == "{1}")
        {
            DOCGROUP_CL_Entity grp = Doc.DOCGROUP_Ref.Entity;
            if (grp == null)
            {
                Unresolved.Add("Группа документов");
            }
            else
            {
                sResult = grp.DOCGROUP_INDEX;
            }
        }
        else if ((item == "{2}") || (item == "{E}"))
        {
            if (Doc["ORDER_NUM"] == null || Doc.ORDER_NUM == 0)
            {
                Unresolved.Add("Порядковый номер");
            }
            else
            {
                sResult = Doc.ORDER_NUM.ToString();
            }
        }
        else if (item == "{3}")
        {
            NOMENKL_CL_Entity nom = Doc.ISN_NOMENC.HasValue ? Doc.NOMENC_Ref.Entity : null;
            if (nom == null || nom.ISN_LCLASSIF == 0)
            {
                Unresolved.Add("Номенклатура");
            }
            else
            {
                sResult = nom.NOM_NUMBER;
            }
        }
        else if (item == "{4}")
        {
            // The signer with the lowest ORDERNUM among rows not marked Deleted is used; the {5}
            // and {G} branches pick their executor and addressee the same way.
            var sing = Doc.DOC_SIGN_List.Where(d => !d.IsState(EntityStateEnum.Deleted)).OrderBy(d => d.ORDERNUM).FirstOrDefault();
            var dep = (sing != null && !String.IsNullOrEmpty(sing.DUE_PERSON)) ? sing.PERSON_Ref.Entity : null;
            if (dep == null)
            {
                Unresolved.Add("Подписал");
            }
            else
            {
                sResult = DepIndex(dep);
            }
        }
        else if (item == "{5}")
        {
            var exe = Doc.DOC_EXE_List.Where(d => !d.IsState(EntityStateEnum.Deleted)).OrderBy(d => d.ORDERNUM).FirstOrDefault();
            var dep = (exe != null && !String.IsNullOrEmpty(exe.DUE_PERSON)) ? exe.PERSON_Ref.Entity : null;
            if (dep == null)
            {
                Unresolved.Add("Исполнитель");
            }
            else
            {
                sResult = DepIndex(dep);
            }
        }
        else if (item == "{6}")
        {
            if (Doc.ANONIM == 1)
            {
                sResult = "Ан";
            }
            else if (Doc.ISCOLLECTIVE == 1)
            {
                sResult = "Кол";
            }
            else
            {
                var refLetter = Doc.REF_LETTER_List.Where(d => !d.IsState(EntityStateEnum.Deleted)).OrderBy(d => d.ORDERNUM).FirstOrDefault();
                CITIZEN_Entity citiz = (refLetter != null) ? refLetter.CITIZEN_Ref.Entity : null;
                if (citiz != null)
                {
                    // Appending a space lets Substring(0, 1) work on an empty or null surname;
                    // Trim then turns that lone space into "". No citizen gives an empty result
                    // without an unresolved label.
                    sResult = (citiz.CITIZEN_SURNAME + " ").Substring(0, 1).Trim();
                }
            }
        }
        else if (item == "{7}")
        {
            SECURITY_CL_Entity sec = (Doc["SECURLEVEL"] != null) ? Doc.SECURITY_CL_Ref.Entity : null;
            if (sec == null)
            {
                Unresolved.Add("Гриф доступа");
            }
            else
            {
                sResult = sec.SEC_INDEX;
            }
        }
        else if (item == "{8}")
        {
            if (Doc["DOC_DATE"] == null)
            {
                Unresolved.Add("Дата регистрации");
            }
            else
            {
                // The year is formatted as four characters and only the fourth, its last digit, is
                // kept.
                sResult = Doc.DOC_DATE.ToString("yyyy").Substring(3);
            }
        }
        else if (TEMPLATE_9ABC.Any(t => t == item))
        {
            // The second character of the token, "9", "A", "B" or "C", selects the link element.
            ResolveLinkTemplate(item.Substring(1, 1), ref sResult);
        }
        else if (item == "{1#}")
        {
            sResult = SPEC_SUFFIX;
        }
        else if (item == "{2#}")
        {
            // Looks for the first link whose linked card's group template contains {1#}, i.e. a
            // card numbered with the base suffix.
            var (foundLink, foundDoc) = FindSpecialLink("{1#}");
            if (foundLink == null)
            {
                Unresolved.Add("Связки");
            }
            else
            {
                CountSpecialLinks(foundLink, "{2#}");
                // Example: the linked card's FREE_NUM is "15-(0)-0" and REG_COUNT is 3, so the
                // result is "15-(3)-0". A FREE_NUM that does not match is used whole as the
                // prefix.
                sResult = string.Format("{0}-({1})-0", SpecPrefix(SPEC_2_PREFIX, foundDoc.FREE_NUM), foundLink.REG_COUNT.ToString());
            }
        }
        else if (item == "{3#}")
        {
            var (foundLink, foundDoc) = FindSpecialLink("{1#}", "{2#}");
            if (foundLink == null)
            {
                Unresolved.Add("Связки");
            }
            else
            {
                CountSpecialLinks(foundLink, "{3#}");
                // Example: the linked card's FREE_NUM is "15-(3)-0" and REG_COUNT is 2, so the
                // result is "15-(3)-2".
                sResult = string.Format("{0}-{1}", SpecPrefix(SPEC_3_PREFIX, foundDoc.FREE_NUM), foundLink.REG_COUNT.ToString());
            }
        }
        else if (item == "{D}")
        {
            if (Doc.KIND_DOC == KIND_DOC.INP)
            {
                // For incoming cards this is the correspondent's outgoing number, taken from the
                // first non-deleted row of kind Correspondent. Other kinds use SENDER_NUM, and a
                // null SENDER_NUM gives an empty string rather than an unresolved label.
                var refCorr = Doc.REF_CORRESP_List.Where(d => !d.IsState(EntityStateEnum.Deleted) && d.CORRESP_KIND == (int)KindOfCorresp.Correspondent).OrderBy(d => d.ORDERNUM).FirstOrDefault();
                if (refCorr != null && !String.IsNullOrEmpty(refCorr.CORRESP_NUM))
                {
                    sResult = refCorr.CORRESP_NUM;
                }
                else
                {
                    Unresolved.Add("Исх.№");
                }
            }
            else
            {
                sResult = Doc.SENDER_NUM ?? String.Empty;
            }
        }
        else if (item == "{F}")
        {
            // GetLinkedOrgFromCard is given the current card as due_dep and writes its result into
            // the due_org_dep argument, which is read back after Execute.
            CmdArguments args = new CmdArguments(
                "due_dep", WorkContext.Current.ViewContext().CURRENT_CARD,
                "due_org_dep", null
            );
            WorkContext.Current.Head.Execute("GetLinkedOrgFromCard", args);
            string dueOrg = Convert.ToString(args["due_org_dep"]);
            if (String.IsNullOrEmpty(dueOrg))
            {
                Unresolved.Add("Организация-регистратор РК");
            }
            else
            {
                sResult = new DEPARTMENT_Ref(dueOrg).Entity.DEPARTMENT_INDEX;
            }
        }
        else if (item == "{G}")
        {
            var refWho = Doc.DOC_WHO_List.Where(d => !d.IsState(EntityStateEnum.Deleted)).OrderBy(d => d.ORDERNUM).FirstOrDefault();
            var dep = (refWho != null && !String.IsNullOrEmpty(refWho.DUE_PERSON)) ? refWho.PERSON_Ref.Entity : null;
            if (dep == null)
            {
                Unresolved.Add("Кому");
            }
            else
            {
                sResult = DepIndex(dep);
            }
        }
        else if (NumReplaces.TryGetValue(item, out var replacement))
        {
            sResult = replacement;
        }
        else
        {
            // Any other element is literal text. Its "@" characters are removed only when
            // E_DOCUMENT is 0 and the CB_FUNCTIONS option is available.
            if (item.Contains("@"))
            {
                if (Doc.E_DOCUMENT == 0 && SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS"))
                {
                    item = item.Replace("@", "");
                }
            }
            sResult = item;
        }
        return sResult;
    }

    /// <summary>
    /// Runs only when the link has no stored count. It counts other cards whose group template and
    /// link target match this link, and stores that count plus one. Example: 2 matches store 3.
    /// </summary>
    private void CountSpecialLinks(REF_LINK_Entity foundLink, string elem) {
        if (foundLink.REG_COUNT == null || foundLink.REG_COUNT == 0) 
        {
            var query = new Query<DOC_RC_Entity>(LoadMode.CountOnly);
            query.SetCriterion(d => d.DOCGROUP_Ref.Entity.SHABLON, elem);
            query.SetCriterion(d => d.REF_LINK_List[0].ISN_LINKED_DOC, foundLink.ISN_LINKED_DOC.ToString());
            query.SetCriterion(d => d.REF_LINK_List[0].KIND_LINKED_DOC, ((int)foundLink.KIND_LINKED_DOC.Value).ToString());
            query.SetCriterion(d => d.ISN_DOC, '^' + Doc.ISN_DOC.ToString());

            EntityHelper.Search(query);
            int cnt = query.SA.TotalRecords + 1;
            UpdateREG_COUNT(foundLink, cnt);
        }
    }

    /// <summary>
    /// Links are scanned by ORDERNUM, skipping deleted rows and rows without a linked-card
    /// reference. The first link whose linked card's group template contains any of elems wins; if
    /// none does, both parts of the result are null.
    /// </summary>
    private (REF_LINK_Entity link, DOC_RC_Entity doc) FindSpecialLink(params string[] elems)
    {
        REF_LINK_Entity foundLink = null;
        DOC_RC_Entity foundDoc = null;

        foreach (var link in Doc.REF_LINK_List.OrderBy(l => l.ORDERNUM).Where(l => l._State != EntityStateEnum.Deleted && l.LINKED_DOC_Ref != null))
        {
            var linkedDoc = link.LINKED_DOC_Ref.Entity;
            if (linkedDoc != null)
            {
                var linkedDG = linkedDoc.DOCGROUP_Ref.Entity;
                if (linkedDG != null && linkedDG.SHABLON != null && elems.Any(elem => linkedDG.SHABLON.Contains(elem)))
                {
                    foundLink = link;
                    foundDoc = linkedDoc;
                    break;
                }
            }
        }

        return (foundLink, foundDoc);
    }

    /// <summary>
    /// Returns the regex's first group, or the whole freeNum when the pattern does not match.
    /// </summary>
    private string SpecPrefix(Regex prefixRE, string freeNum)
    {
        var m = prefixRE.Match(freeNum);
        if (!m.Success)
        {
            return freeNum;
        }
        return m.Groups[1].Value;
    }

    private void ResolveLinkTemplate(string elem, ref string s)
    {
        // Detail rows of type "L" for this element limit which link types qualify. When there are
        // none, a link of any type qualifies.
        var linkTypes = Details
          .Where(d => (d.ELEMENT.Trim() == elem) && (d.CONSTR_TYPE == "L"))
          .Select(d => d.ISN_LCLASSIF);

        // Element "9" needs only the link's type, so it accepts links without a linked-card
        // reference; "A", "B" and "C" require one.
        var lnk = Doc.REF_LINK_List
          .OrderBy(l => l.ORDERNUM)
          .FirstOrDefault(l => (l._State != EntityStateEnum.Deleted)
            && ((linkTypes.Count() == 0) || linkTypes.Any(lt => lt == l.ISN_CLLINK))
            && ((elem == "9") || (l.LINKED_DOC_Ref != null ))
          );
        if (lnk == null)
        {
            // A missing link counts as unresolved only if a detail row of type "R" exists for this
            // element; otherwise the result stays empty.
            if (Details.Any(d => (d.ELEMENT.Trim() == elem) && (d.CONSTR_TYPE == "R")))
            {
                Unresolved.Add("Связки");
            }
        }
        else
        {
            LINK_CL_Entity entLinkType1 = null;
            if (elem == "9")
            {
                entLinkType1 = lnk.CLLINK_Ref.Entity;
                if (entLinkType1 != null)
                {
                    s = entLinkType1.LINK_INDEX;
                }
            }
            else
            {
                var entLinkType2 = lnk.LINKED_DOC_Ref.Entity;
                if (entLinkType2 != null)
                {
                    if (elem == "A")
                    {
                        s = entLinkType2.FREE_NUM;
                    }
                    else if (elem == "B")
                    {
                        s = (entLinkType2.ORDER_NUM > 0) ? entLinkType2.ORDER_NUM.ToString() : "";
                    }
                    else
                    {
                        s = GetREG_COUNT(lnk, entLinkType2).ToString();
                    }
                }
            }
        }
    }

    /// <summary>
    /// A stored non-zero REG_COUNT is reused. Otherwise the linked card's links are counted, and
    /// the count plus one is stored and returned.
    /// </summary>
    private int GetREG_COUNT(REF_LINK_Entity refLink, DOC_RC_Entity lnkDoc)
    {
        int cnt;
        if (refLink.REG_COUNT == null || refLink.REG_COUNT == 0)
        {
            long isnPareLink = -1;
            var entLinkType1 = refLink.CLLINK_Ref.Entity;
            if (entLinkType1 != null)
            {
                isnPareLink = entLinkType1.ISN_PARE_LINK;
            }
            // Counts the linked card's links of the paired link type that target INP, LET or OUT
            // cards other than this one. Example: 2 such links give 3. Without a link type, -1
            // matches nothing, so the count is 1.
            cnt = lnkDoc.REF_LINK_List.Count(l =>
              (l.ISN_CLLINK == isnPareLink) &&
              ((l.KIND_LINKED_DOC == KIND_DOC.INP) || (l.KIND_LINKED_DOC == KIND_DOC.LET) || (l.KIND_LINKED_DOC == KIND_DOC.OUT)) &&
              (l.ISN_LINKED_DOC != Doc.ISN_DOC)
            ) + 1;
            UpdateREG_COUNT(refLink, cnt);
        }
        return refLink.REG_COUNT.Value;
    }

    /// <summary>
    /// Keeps the rule that at most one non-deleted link of the card holds a non-zero REG_COUNT.
    /// Every other such link is reset to 0 before refLink gets cnt.
    /// </summary>
    private void UpdateREG_COUNT(REF_LINK_Entity refLink, int cnt)
    {
        foreach (var l in Doc.REF_LINK_List.Where(l => (l._State != EntityStateEnum.Deleted) && (l != refLink) && (l.REG_COUNT.GetValueOrDefault() != 0)))
        {
            l.REG_COUNT = 0;
        }
        refLink.REG_COUNT = cnt;
    }

    /// <summary>
    /// True when the template uses {E}, which resolves like {2} to the order number; a null
    /// template gives false.
    /// </summary>
    public bool UseOrgNum()
    {
        if (Template == null)
        {
            return false;
        }
        return Template.Contains("{E}");
    }
}
