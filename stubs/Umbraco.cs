// Stand-in for Umbraco's member store and membership provider: members in App_Data/members.txt.
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;

namespace umbraco.cms.businesslogic.member {
    public class Member {
        static string store = HttpRuntime.AppDomainAppPath + "App_Data/members.txt";
        internal string LoginName, Email;
        public string Text { get; set; }

        internal static Member[] All() {
            var lines = File.Exists(store) ? File.ReadAllLines(store) : new string[0];
            return lines.Select(l => l.Split('\t')).Select(f => new Member { LoginName = f[0], Email = f[1], Text = f[2] }).ToArray();
        }

        public static Member GetMemberFromLoginName(string loginName) {
            return All().FirstOrDefault(m => m.LoginName == loginName);
        }

        public void Save() {
            var members = All().Where(m => m.LoginName != LoginName).Concat(new[] { this });
            File.WriteAllLines(store, members.Select(m => string.Format("{0}\t{1}\t{2}", m.LoginName, m.Email, m.Text)));
        }
    }

    public class MemberProvider : SqlMembershipProvider {
        /// <summary>
        /// The password, question, answer, approval flag and key are ignored, and an existing login
        /// is replaced on Save, where a membership provider would return DuplicateUserName instead.
        /// </summary>
        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status) {
            status = RequiresUniqueEmail && Member.All().Any(m => m.Email == email) ? MembershipCreateStatus.DuplicateEmail : MembershipCreateStatus.Success;
            if (status == MembershipCreateStatus.Success)
                new Member { LoginName = username, Email = email, Text = username }.Save();
            return GetUser(username, false);
        }

        public override MembershipUser GetUser(string username, bool userIsOnline) {
            Member m = Member.GetMemberFromLoginName(username);
            DateTime t = DateTime.Now;
            return m == null ? null : new MembershipUser(Name, m.LoginName, m.LoginName, m.Email, null, null, true, false, t, t, t, t, t);
        }
    }
}
