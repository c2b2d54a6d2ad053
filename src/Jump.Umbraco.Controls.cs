/*
 * Logs a Windows-authenticated visitor into Umbraco membership without a form. Each page load
 * takes the server's logon name, drops any domain prefix, and stops early for keepalive.aspx, an
 * anonymous request or an identity already signed in. An unknown name first becomes a new member,
 * named and addressed from Active Directory when all three credential properties are set. A
 * persistent forms cookie is then set and the same URL reloaded, so the next request arrives
 * signed in and returns early.
 */
using System;
using System.Linq;
using System.DirectoryServices.AccountManagement;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI;
using umbraco.cms.businesslogic.member;
using umbraco.cms.businesslogic;

namespace Jump.Umbraco.Controls {
    public class WindowsLogin : System.Web.UI.UserControl {
        string domainName;
        string adUsername;
        string adPassword;
        /// <summary>
        /// The directory lookup runs only when this and both credential properties are non-empty;
        /// otherwise the member gets the fallback name and email.
        /// </summary>
        public string DomainName {
            get { return domainName; }
            set { domainName = value; }
        }
        public string AdUserName {
            get { return adUsername; }
            set { adUsername = value; }
        }
        public string AdPassword {
            get { return adPassword; }
            set { adPassword = value; }
        }

        protected void Page_Load(object sender, EventArgs e) {
            //ignore keepalive
            if (Request.Url.ToString().Contains("keepalive.aspx")) {
                return;
            }
            string username = Request.ServerVariables["LOGON_USER"];
            if (string.IsNullOrEmpty(username)) {
                return;
            }
            // Keeps only the part after the first backslash, so CORP\jsmith becomes jsmith; a name
            // starting with a backslash is left as is.
            if (username.IndexOf('\\') > 0)
                username = username.Substring(username.IndexOf('\\')+1);
            //already signed in
            if (Page.User.Identity.Name == username)
                return;
            //if member not exists
            if (Membership.GetUser(username) == null) {
                string useremail = string.Format("{0}@domain.local", username);
                string userFullname = username;
                if (!string.IsNullOrEmpty(domainName) && !string.IsNullOrEmpty(adUsername) && !string.IsNullOrEmpty(adPassword)) {
                    useremail = string.Format("{0}@{1}.local", username, domainName);
                    using (PrincipalContext ctx = new PrincipalContext(ContextType.Domain, domainName, adUsername, adPassword)) {
                        UserPrincipal user = (UserPrincipal)Principal.FindByIdentity(ctx, username);

                        if (user != null) {
                            // If both name parts are empty, the result is a single space, which
                            // the whitespace check below replaces with the logon name.
                            userFullname = string.Format("{0} {1}", user.GivenName, user.Surname);
                            if (string.IsNullOrWhiteSpace(userFullname))
                                userFullname = username;
                            if (!string.IsNullOrEmpty(user.EmailAddress))
                                useremail = user.EmailAddress;
                            user.Dispose();
                        }
                    }
                }
                
                //create membership
                try {
                    // Length is 16, or the provider's minimum if that is larger.
                    string memberPassword = Membership.GeneratePassword(Math.Max(Membership.MinRequiredPasswordLength, 16), Membership.MinRequiredNonAlphanumericCharacters);
                    Membership.CreateUser(username, memberPassword, useremail);
                    // The display name is set on the Umbraco member after creation, found by the
                    // same login name.
                    Member m = Member.GetMemberFromLoginName(username);
                    m.Text = userFullname;
                    m.Save();
                }
                catch (Exception ex) {
                    throw new Exception(string.Format("Username [{0}] \n {1}", username, ex.ToString()));
                }
            }
            // The cookie is set whether the member already existed or was just created.
            FormsAuthentication.SetAuthCookie(username, true);
            //refresh url
            Response.Redirect(Request.Url.ToString());
        }

    }
}
