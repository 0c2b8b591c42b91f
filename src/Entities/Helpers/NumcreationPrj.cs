/*
 * Builds registration-number template elements for a project card, following the same pattern as
 * the registration-card version. The template comes from the document group's PRJ_SHABLON, and no
 * detail rows are loaded. CalcTemplateItem handles a smaller set of tokens: free number, group
 * index, order number, executor, security level and registering organization. Any other token,
 * including the link elements, is returned as literal text.
 */
namespace Briraria.Delo96.Api.Entities.Helpers; 

public class NumcreationPrj : NumcreationBase
{
    /// <summary>
    /// Throws when the project's document group cannot be loaded; a null numReplaces becomes an
    /// empty dictionary.
    /// </summary>
    public NumcreationPrj(PRJ_RC_Entity prj, Dictionary<string, string> numReplaces = null)
    {
        Prj = prj;
        NumReplaces = numReplaces ?? new Dictionary<string, string>();
        DOCGROUP_CL_Entity docgroup = prj.DOCGROUP_Ref.Entity;
        if (docgroup == null)
        {
            throw AppTrace.Err("Ошибка инициализации класса Numcreation: не найдена группа документов с кодом '{0}'.", prj.DUE_DOCGROUP);
        }
        Template = docgroup.PRJ_SHABLON;
    }

    private PRJ_RC_Entity Prj { get; set; }

    private Dictionary<string, string> NumReplaces { get; set; }

    /// <summary>
    /// Each recognised token sets sResult or adds a label to Unresolved. Anything else goes to the
    /// final branch and is returned as literal text.
    /// </summary>
    public override string CalcTemplateItem(string item)
    {
        string sResult = "";
        if (item == "{@}")
        {
            if (String.IsNullOrEmpty(Prj.FREE_NUM))
            {
                Unresolved.Add("Свободный номер");
            }
            else
            {
                sResult = Prj.FREE_NUM;
            }
        }
        else if (item == "{@2}")
        {
            // The unresolved label is added, yet FREE_NUM or the order number's text is still
            // returned.
            if (Prj["ORDER_NUM"] == null || Prj.ORDER_NUM == 0)
            {
                Unresolved.Add("Порядковый номер");
            }
            if (String.IsNullOrEmpty(Prj.FREE_NUM))
            {
                sResult = Prj.ORDER_NUM.ToString();
            }
            else
            {
                sResult = Prj.FREE_NUM;
            }
        }
        else if (item == "{1}")
        {
            DOCGROUP_CL_Entity grp = Prj.DOCGROUP_Ref.Entity;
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
            if (Prj["ORDER_NUM"] == null || Prj.ORDER_NUM == 0)
            {
                Unresolved.Add("Порядковый номер");
            }
            else
            {
                sResult = Prj.ORDER_NUM.ToString();
            }
        }
        else if (item == "{5}")
        {
            var exe = Prj.PRJ_EXEC_List.Where(d => !d.IsState(EntityStateEnum.Deleted)).OrderBy(d => d.ORDERNUM).FirstOrDefault();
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
        else if (item == "{7}")
        {
            SECURITY_CL_Entity sec = (Prj["SECURLEVEL"] != null) ? Prj.SECURITY_CL_Ref.Entity : null;
            if (sec == null)
            {
                Unresolved.Add("Гриф доступа");
            }
            else
            {
                sResult = sec.SEC_INDEX;
            }
        }
        else if (item == "{F}")
        {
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
        else
        {
            // "@" is removed only when the project's E_DOCUMENT is 0 and the CB_FUNCTIONS option
            // is available.
            if (item.Contains("@"))
            {
                if (Prj.E_DOCUMENT == 0 && SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS"))
                {
                    item = item.Replace("@", "");
                }
            }
            sResult = item;
        }
        return sResult;
    }


    /// <summary>
    /// True only when a non-null PRJ_SHABLON contains {E}.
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
