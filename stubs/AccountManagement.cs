// Stand-in for the Active Directory client and domain controller: accounts from the file $DOMAIN_ACCOUNTS.
using System.Linq;

namespace System.DirectoryServices.AccountManagement {
    public enum ContextType { Domain }

    public class PrincipalContext : IDisposable {
        // One account a line: DOMAIN\login:{PLAIN}password:given name:surname:e-mail
        string[][] accounts;

        public PrincipalContext(ContextType contextType, string name, string userName, string password) {
            accounts = IO.File.ReadAllLines(Environment.GetEnvironmentVariable("DOMAIN_ACCOUNTS")).Select(l => l.Split(':'))
                .Where(a => a[0].StartsWith(name + "\\", StringComparison.OrdinalIgnoreCase)).ToArray();
            if (Find(userName)?[1] != "{PLAIN}" + password)
                throw new UnauthorizedAccessException();
        }

        internal string[] Find(string login) {
            // Only the part after the backslash is matched, and case-sensitively, whereas the real
            // FindByIdentity also accepts other identity forms and matches names without regard to
            // case.
            return accounts.FirstOrDefault(a => a[0].Split('\\')[1] == login);
        }

        public void Dispose() { }
    }

    public class Principal : IDisposable {
        public static Principal FindByIdentity(PrincipalContext context, string identityValue) {
            string[] a = context.Find(identityValue);
            return a == null ? null : new UserPrincipal { GivenName = a[2], Surname = a[3], EmailAddress = a[4] };
        }

        public void Dispose() { }
    }

    public class UserPrincipal : Principal {
        public string GivenName { get; set; }
        public string Surname { get; set; }
        public string EmailAddress { get; set; }
    }
}
