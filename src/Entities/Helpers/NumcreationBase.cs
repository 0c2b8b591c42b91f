/*
 * Builds a number from a text Template. CalcFreeNum splits the template into {…} placeholders and
 * literal text, has the subclass render each piece through CalcTemplateItem, and joins the
 * results. Unresolved is cleared at the start of each run. CalcOrderNum then reads the trailing
 * digits of that number back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public abstract class NumcreationBase
    {
        /// <summary>
        /// The capture group keeps the delimiters in the output of Split, so "A-{1}/{2}" gives
        /// "A-", "{1}", "/", "{2}", "".
        /// </summary>
        private static Regex PARSE_TEMPLATE = new Regex(@"({[^{}]*})", RegexOptions.Compiled);

        public string Template { get; protected set; }
        public List<SHABLON_DETAIL_Entity> Details { get; protected set; }
        private List<string> _unresolved = new List<string>();
        public List<string> Unresolved
        {
            get
            {
                return _unresolved;
            }
        }

		protected NumcreationBase() { }

        /// <summary>
        /// Получить шифр подразделения. Если у текущего не задан, идём иерархией вверх.
        /// </summary>
        protected string DepIndex(DEPARTMENT_Entity dep)
        {
            if ((dep.ParentRef == null) && string.IsNullOrEmpty(dep.DEPARTMENT_INDEX))
				return "";
            // Climbs through the parents until an index is found or the top node (ISN_HIGH_NODE 0)
            // is reached, so the result can still be empty or null.
            while (string.IsNullOrEmpty(dep.DEPARTMENT_INDEX) && (dep.ISN_HIGH_NODE != 0))
                dep = ((DEPARTMENT_Ref)dep.ParentRef).Entity;
            return dep.DEPARTMENT_INDEX;
        }

        /// <summary>
        /// Рассчитать текущий свободный номер
        /// </summary>
        public string CalcFreeNum()
        {
            Unresolved.Clear();
            if (Template == null)
                return "";
            // All '*' characters are dropped from the template before it is split.
            return string.Join("", PARSE_TEMPLATE.Split(Template.Replace("*", "")).Select(item => CalcTemplateItem(item)));
        }

        // Возвращает true, если в шаблоне есть переменная {} для OrderN
        public bool UseOrderNum()
        {
            if (Template == null)
                return false;
            return (Template.Contains("{2}") || Template.Contains("{@2}") || Template.Contains("{E}"));
        }
        // расчёт OrderN для заранее запрошенного текущего свободного номера,
        // если OrderN не может быть расчитанно имеет значение -99999
        public int CalcOrderNum(string freeNum)
        {
            var match = (new Regex(@"\d+$")).Match(freeNum);
            if (!match.Success)
            {
                return -99999;
            }
            // Trailing digits longer than 8 are rejected, which keeps Convert.ToInt32 within int
            // range; "A-00012" gives 12, while "A-000" gives -99999.
            if (match.Length > 8)
            {
                return -99999;
            }
            if (Convert.ToInt32(match.Value) == 0)
            {
                return -99999;
            }
            return Convert.ToInt32(match.Value);
        }
        public abstract string CalcTemplateItem(string item);
    }
}
