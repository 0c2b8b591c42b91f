// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// a typed search over one entity's table; criteria are given by property expressions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace Briraria.Delo.Common
{
    public partial class Query<T>
    {
        public Query() : this(LoadMode.Full) { }

        public Query(LoadMode mode)
        {
            SA = new SearchArguments { LoadMode = mode, Result = EntitiesFactory.GetEntityName(typeof(T)) };
        }

        public SearchArguments SA { get; }

        public LoadMode LoadMode
        {
            get => SA.LoadMode;
            set => SA.LoadMode = value;
        }

        public Dictionary<string, string> Criteria => SA.Criteria;

        /// <summary>Adds a criterion on a property; a text value keeps the criterion syntax.</summary>
        public Query<T> SetCriterion<TProp>(Expression<Func<T, TProp>> property, object value)
        {
            SA.AppendCriterion(PathOf(property.Body), FormatValue(value));
            return this;
        }

        /// <summary>Adds a text criterion: the whole text when <paramref name="exact"/>, else a part
        /// of it; letters match in either case.</summary>
        public Query<T> TextCriterion(Expression<Func<T, string>> property, string text, bool exact)
        {
            SA.TextCriteria.Add((PathOf(property.Body), text, exact));
            return this;
        }

        public List<T> Search() => EntityHelper.SearchAs<T>(SA, typeof(T));

        /// <summary>A text criterion in the criterion syntax: the whole text, or any text holding it.</summary>
        public static string TextQuery(string s, bool equal) => equal ? s : "%" + s + "%";

        internal static string FormatValue(object value) => value switch
        {
            null => "isnull",
            string s => s,
            DateTime d => d.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture),
            Enum e => Convert.ToInt64(e, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString(),
        };

        /// <summary>The path of a property expression: e.DUE is "DUE", e.CONTACT_List[0].DELETED
        /// is "CONTACT_List[0].DELETED".</summary>
        internal static string PathOf(Expression e)
        {
            var parts = new List<string>();
            while (true)
            {
                switch (e)
                {
                    case UnaryExpression u when u.NodeType == ExpressionType.Convert || u.NodeType == ExpressionType.ConvertChecked:
                        e = u.Operand;
                        continue;
                    case MemberExpression m:
                        parts.Insert(0, m.Member.Name);
                        e = m.Expression;
                        continue;
                    case MethodCallExpression c when c.Method.Name == "get_Item" && c.Object != null:
                        parts.Insert(0, "[0]");
                        e = c.Object;
                        continue;
                    case BinaryExpression b when b.NodeType == ExpressionType.ArrayIndex:
                        parts.Insert(0, "[0]");
                        e = b.Left;
                        continue;
                }
                break;
            }
            var sb = new StringBuilder();
            foreach (var p in parts)
            {
                if (p != "[0]" && sb.Length > 0)
                    sb.Append('.');
                sb.Append(p);
            }
            return sb.ToString();
        }
    }
}
