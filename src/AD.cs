/*
 * Connects to an Active Directory domain over LDAP and searches it for computer objects. Connect
 * binds once and stores the entry in a static field, and GetComputers then uses that field as its
 * search root, so Connect has to run first. GetComputers builds its filter from the caller's
 * query, escaped through EscapeLdapValue unless LDAP mode is chosen.
 */
using System;
using System.DirectoryServices;
using System.Text;
using System.Windows.Forms;

namespace SolraDor
{
    class AD
    {
        /// <summary>
        /// Assigned only by Connect and read by GetComputers as the search root. Because it is
        /// static, every caller shares it.
        /// </summary>
        private static DirectoryEntry activeDirectory;

        public static ConnectError Connect(string domain, string userName, string password)
        {
            // A null domain falls back to the domain that PCInfo read from WMI.
            if (domain == null)
                domain = PCInfo.Domain;

            try
            {
                activeDirectory = new DirectoryEntry("LDAP://" + domain, userName, password);
                // Reading NativeObject forces the bind, so an unreachable server or bad
                // credentials fail here inside the try, not at the first search.
                Object obj = activeDirectory.NativeObject;
                LogFile.WriteLine("Using ActiveDirectory Domain: " + domain);
                if (userName != null)
                    LogFile.WriteLine("As UserName: " + userName);
                else
                    LogFile.WriteLine("As Anonymous");
                return ConnectError.None;
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                // ErrorCode is a signed int. Masking it into a long gives the unsigned value the
                // positive hex literals below are written as, so a code with its top bit set can
                // match.
                long error = e.ErrorCode & 0xFFFFFFFFL;
                if (error == 0x8007203AL)
                    return ConnectError.ServerNotOperational;
                if (error == 0x8007052EL)
                    return ConnectError.InvalidLogin;
                // Any other COM error is shown raw to the user before UnknownError is returned.
                // Exceptions that are not COM errors are not caught here.
                MessageBox.Show("" + e.ToString() + "");
                return ConnectError.UnknownError;
            }
        }

        public static string[] GetComputersWG(string query)
        {
            using (DirectoryEntry entry = new DirectoryEntry("LDAP://DN=AMERICA"))
            {
                foreach (DirectoryEntry child in entry.Children) 
                {
                   Console.WriteLine("----" + child.Name + "----");
                   if(child.Name == "AMERICA")
                       continue;
                   DirectorySearcher s = new DirectorySearcher(child, "(CN=*)", new string[]{"CN"});
                   SearchResult r = s.FindOne();
                   if (r != null)
                       Console.WriteLine(r.GetDirectoryEntry().Name);
                }
            }
            return null;
        }

        public static string[] GetComputers(string query, bool useLdap)
        {
            using DirectorySearcher searcher = new DirectorySearcher();
            searcher.SearchRoot = activeDirectory;
            // Computers only, narrowed by the query: in LDAP mode it is inserted raw as a filter
            // term; otherwise it is escaped and matched as a substring of cn.
            if (useLdap)
                searcher.Filter = "(&(objectClass=computer)" + query + ")";
            else
                searcher.Filter = "(&(objectClass=computer)(cn=*" + EscapeLdapValue(query) + "*))";
            using SearchResultCollection result = searcher.FindAll();
            // The array is sized from the result count, so each result fills one slot with the
            // first value of its name property.
            string[] entries = new string[result.Count];
            int length = 0;
            foreach (SearchResult sr in result)
            {
                entries[length] = sr.Properties["name"][0].ToString();
                length++;
            }
            return entries;
        }

        private static string EscapeLdapValue(string value)
        {
            if (value == null)
                return "";
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                // Each filter metacharacter becomes a backslash plus its two-digit hex code, so
                // "a*b" becomes "a\2ab" and the query text is matched literally.
                switch (c)
                {
                    case '\\': sb.Append("\\5c"); break;
                    case '*': sb.Append("\\2a"); break;
                    case '(': sb.Append("\\28"); break;
                    case ')': sb.Append("\\29"); break;
                    case '\0': sb.Append("\\00"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }
    }
}
