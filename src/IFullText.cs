/*
 * Contract for a full-text search that returns the primary keys of matches for a value, an index
 * and extra criteria.
 */
using Briraria.Delo.Common;
using System.Collections.Specialized;
using System.Threading.Tasks;

namespace Briraria.Delo96.Api;

public interface IFullText
{
	Task<object[]> SearchPrimaryKeys(string searchValue, string index, NameValueCollection criteries);
}
