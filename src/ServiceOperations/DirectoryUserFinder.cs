using System;
using System.DirectoryServices;
using System.Linq;
using System.Runtime.Versioning;
using System.Text;

namespace Briraria.Delo96.Api.ServiceOperations
{
    [SupportedOSPlatform("windows")]
    public static class DirectoryUserFinder
    {
        /// <summary>
        /// Separators recognised by SplitUserNameAndFQDN; the first one found in the name decides
        /// which form the name has.
        /// </summary>
        private static readonly char[] FQDN_SPLIT_CHARS = new char[] { '\\', '@' };

        /// <summary>
        /// Returns the ADsPath of the found user entry, or null when the NetBIOS domain cannot be
        /// resolved or no user matches.
        /// </summary>
        public static string Find(string userName)
        {
            (string accountName, string fqdn) = SplitUserNameAndFQDN(userName);
            // Null comes only from TranslateNETBIOStoFQDN, when neither the partitions nor the
            // trusts know the NetBIOS name.
            if (fqdn == null)
            {
                return null;
            }

            //Пробуем запрос по sAMAccountName
            var userEntry = SearchByAccountName(accountName, fqdn);

            return userEntry?.Path;
        }

        private static DirectoryEntry SearchByAccountName(string accountName, string fqdn)
        {
            // fqdn here is already a distinguished name such as DC=corp,DC=example, so this path
            // binds to that naming context.
            DirectoryEntry entry = new("LDAP://" + fqdn);

            DirectorySearcher mySearcher = new(entry);
            // Restricting to objectClass=user keeps other objects with the same account name out,
            // and escaping stops characters such as * or ( in the input from widening or breaking
            // the filter.
            mySearcher.Filter = $"""
(&(objectClass=user)(sAMAccountName={EscapeLdapFilterValue(accountName)}))
""";
            // FindOne returns only the first match.
            SearchResult searchResult = mySearcher.FindOne();
            if (searchResult != null)
            {
                return searchResult.GetDirectoryEntry();
            }

            return null;
        }

        private static (string accountName, string fqdn) SplitUserNameAndFQDN(string userName)
        {
            var separatorPos = userName.IndexOfAny(FQDN_SPLIT_CHARS);
            if (separatorPos == -1)
            {
                // Without a separator there is no domain part, and the whole input is returned as
                // the account name.
                return (userName, "");
            }

            // user@domain.com
            if (userName[separatorPos] == '@')
            {
                var userName2 = userName.Remove(separatorPos);
                var fqdn = ToFQDN(userName.Substring(separatorPos + 1));
                return (userName2, fqdn);
            }

            // domain\user
            return (userName.Substring(separatorPos + 1), TranslateNETBIOStoFQDN(userName.Remove(separatorPos)));
        }

        /// <summary>
        /// Returns a domain distinguished name for a NetBIOS domain name, or null. A bind with no
        /// path goes to the current domain, and its distinguishedName is appended to
        /// CN=Partitions,CN=Configuration to reach the crossRef container, where nETBIOSName pairs
        /// a NetBIOS name with its naming context in nCName.
        /// </summary>
        private static string TranslateNETBIOStoFQDN(string netbiosName)
        {
            DirectoryEntry entry = new();

            // Суффиксы и перечень других доменов ищем в перечне разделов
            DirectoryEntry partitions = new("LDAP://CN=Partitions,CN=Configuration," + entry.Properties["distinguishedName"].Value?.ToString());

            DirectorySearcher searcher = new(partitions);
            searcher.Filter = $"""
(nETBIOSName={EscapeLdapFilterValue(netbiosName)})
""";
            SearchResult result = searcher.FindOne();
            if (result != null)
            {
                // nCName is already in DC= form, so unlike the trust branch it is returned without
                // ToFQDN.
                return result.GetDirectoryEntry().Properties["nCName"].Value.ToString();
            }

            // Не нашли, пробуем разобрать имя из доверительных связей
            DirectorySearcher searcher2 = new(entry);
            searcher2.Filter = $"""
(flatName={EscapeLdapFilterValue(netbiosName)})
""";
            SearchResult result2 = searcher2.FindOne();
            if (result2 != null)
            {
                var fqdn = result2.GetDirectoryEntry().Properties["trustPartner"].Value.ToString();
                // trustPartner is dotted, so for example "partner.example" becomes
                // "DC=partner,DC=example".
                return ToFQDN(fqdn);
            }

            return null;
        }

        /// <summary>
        /// Escapes characters that are special in an LDAP filter value as a backslash plus two hex
        /// digits. Each input character is handled once, so backslashes added here are never
        /// escaped again. For example, a*(b) becomes a\2a\28b\29. Null and empty input are returned
        /// unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var sb = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '\\': sb.Append(@"\5c"); break;
                    case '*': sb.Append(@"\2a"); break;
                    case '(': sb.Append(@"\28"); break;
                    case ')': sb.Append(@"\29"); break;
                    case '\0': sb.Append(@"\00"); break;
                    default: sb.Append(ch); break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Turns a dotted domain name into DC= components, for example corp.example becomes
        /// DC=corp,DC=example. Despite the method name, the result is a distinguished name, not a
        /// dotted name.
        /// </summary>
        private static string ToFQDN(string domain) => string.Join(",", domain.Split('.').Select(n => "DC=" + n));

        public static bool Tests()
        {
            return false;
        }

        /// <summary>
        /// Prints the name of the domain of the current user context, as reported by the
        /// ActiveDirectory Domain class.
        /// </summary>
        private static void TestActiveDirectoryDomain()
        {
            var domain = System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain();
            Console.WriteLine(domain.Name);
        }

        /// <summary>
        /// Dumps every attribute of the current domain root. It then lists trust objects found by
        /// flatName and crossRef entries found by nETBIOSName, the same two sources
        /// TranslateNETBIOStoFQDN searches.
        /// </summary>
        private static void TestSearchNETBIOS()
        {
            Console.WriteLine($"----==== {nameof(TestSearchNETBIOS)}: Start ====----");

            // Получить перечень других доменов
            Console.WriteLine("---- Root ----");

            DirectoryEntry entry = new();
            
            foreach (PropertyValueCollection p in entry.Properties)
            {
                Console.Write(p.PropertyName + ": ");
                foreach (var value in p)
                {
                    Console.Write($"{value};");
                }
                Console.WriteLine();
            }

            Console.WriteLine("---- Search flatname ----");
            DirectorySearcher searcher = new(entry);
            searcher.Filter = "(flatName=*)";
            SearchResultCollection sourceList = searcher.FindAll();
            foreach (SearchResult source in sourceList)
            {
                Console.WriteLine(source.Path);
                Console.WriteLine(source.GetDirectoryEntry().Properties["flatname"].Value);
            }

            Console.WriteLine("---- Search nETBIOSName ----");
            // Из раздела перечислений
            DirectoryEntry partitions = new("LDAP://CN=Partitions,CN=Configuration," + entry.Properties["distinguishedName"].Value?.ToString());
            Console.WriteLine(partitions.Path);
            DirectorySearcher searcher2 = new(partitions);
            searcher2.Filter = "(nETBIOSName=*)";
            SearchResultCollection sourceList2 = searcher2.FindAll();
            foreach (SearchResult source in sourceList2)
            {
                Console.WriteLine(source.Path);
                Console.WriteLine(source.GetDirectoryEntry().Properties["nETBIOSName"].Value);
            }

            Console.WriteLine($"----==== {nameof(TestSearchNETBIOS)}: End ====----");
        }

        /// <summary>
        /// Lists the children of a fixed domain root, then runs a fixed sAMAccountName search there
        /// and prints each match's path.
        /// </summary>
        private static void TestSearchTrusted()
        {
            Console.WriteLine("----==== TestTrusted: Start ====----");

            // Получить перечень других доменов
            Console.WriteLine("---- Root ----");
            DirectoryEntry entry = new("LDAP://DC=corp,DC=example");
            foreach (DirectoryEntry sub in entry.Children)
            {
                Console.WriteLine(sub.Path);
            }

            // LDAP://<domain FQDN>/<distinguished name>
            // https://stackoverflow.com/questions/17570590/c-sharp-developing-an-application-that-listing-objects-from-active-directory

            // Пробуем запрос по sAMAccountName
            Console.WriteLine("---- Search ----");
            DirectorySearcher searcher = new(entry);
            searcher.Filter = string.Format("(&(objectClass=user)({0}={1}))", "sAMAccountName", "j.doe");

            SearchResultCollection sourceList = searcher.FindAll();
            foreach (SearchResult source in sourceList)
            {
                Console.WriteLine(source.Path);
            }

            Console.WriteLine("----==== TestTrusted: End ====----");
        }

        /// <summary>
        /// Binding to GC: enumerates the global catalog roots visible to the client and prints
        /// their paths.
        /// </summary>
        private static void TestGC()
        {
            Console.WriteLine($"----==== {nameof(TestGC)}: Start ====----");

            // Получить перечень доменов из GC
            Console.WriteLine("---- Root ----");
            DirectoryEntry entry = new("GC:");
            foreach (DirectoryEntry sub in entry.Children)
            {
                Console.WriteLine(sub.Path);
            }

            Console.WriteLine($"----==== {nameof(TestGC)}: End ====----");
        }

        /// <summary>
        /// Prints every attribute of RootDSE, the server root entry that names its naming contexts.
        /// </summary>
        private static void TestRootDSE()
        {
            Console.WriteLine($"----==== {nameof(TestRootDSE)}: Start ====----");

            DirectoryEntry entry = new("LDAP://RootDSE");
            foreach (PropertyValueCollection p in entry.Properties)
            {
                Console.Write(p.PropertyName + ": ");
                foreach (var value in p)
                {
                    Console.Write($"{value};");
                }
                Console.WriteLine();
            }

            Console.WriteLine($"----==== {nameof(TestRootDSE)}: End ====----");
        }

        /// <summary>
        /// Runs one fixed sAMAccountName search against a fixed domain root and prints the path of
        /// the result.
        /// </summary>
        private static void TestSearch()
        {

            // LDAP://<domain FQDN>/<distinguished name>
            // https://stackoverflow.com/questions/17570590/c-sharp-developing-an-application-that-listing-objects-from-active-directory

            // Пробуем запрос по sAMAccountName
            DirectoryEntry entry = new("LDAP://DC=lab,DC=example");
            DirectorySearcher searcher = new(entry);
            searcher.Filter = string.Format("(&(objectClass=user)({0}={1}))", "sAMAccountName", "jsmith");

            SearchResult sourceList = searcher.FindOne();
            Console.WriteLine(sourceList.Path);
        }
    }
}
