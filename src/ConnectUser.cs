/*
 * Holds four strings about a user: name, login, email and principal ID. Each property stores and
 * returns its private field unchanged, with no checks, so every value starts as null until set.
 */
namespace ConnectOutlookAddIn
{
    class ConnectUser
    {
        private string sUserName;

        public string SUserName
        {
            get { return sUserName; }
            set { sUserName = value; }
        }
        private string sUserLogin;

        public string SUserLogin
        {
            get { return sUserLogin; }
            set { sUserLogin = value; }
        }
        private string sUserEmail;

        public string SUserEmail
        {
            get { return sUserEmail; }
            set { sUserEmail = value; }
        }
        private string sUserPrincipalID;

        public string SUserPrincipalID
        {
            get { return sUserPrincipalID; }
            set { sUserPrincipalID = value; }
        }
    }
}
