/*
 * Calls Remoting and Session against the meeting server started in this process, in the order the
 * dialogs make those calls. Each test gets a new instance of the class, with a new Remoting
 * object, the session from GetSession, a fresh config, SSL off and a call to MessageBoxes.Take
 * before it acts. The SignIn helper logs in and then parses the folder listing before merging in
 * the report. Refused calls are checked through the message box texts, which are resource strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ConnectOutlookAddIn.Tests
{
    /// <summary>
    /// The add-in's server calls, through Remoting and Session as the dialogs call them, against
    /// the meeting-server stand-in started in this process.
    /// </summary>
    public class ServerTests : IDisposable
    {
        readonly MeetingServer.Server server = AddInHost.Server;
        readonly Session session = Session.GetSession();
        readonly Remoting remoting = new Remoting();

        public ServerTests()
        {
            // xUnit builds a new instance for each test, so this constructor and Dispose run
            // around every test.
            session.AlwaysUseSSL = false;
            session.config = XMLConfig.InitConfigXML();
            // Take is called with no count before the test acts, so the boxes checked later come
            // from this test.
            MessageBoxes.Take();
        }

        public void Dispose()
        {
            // SignInWorksOverTls turns SSL on; it is switched off again here, so that later tests
            // use plain HTTP.
            session.AlwaysUseSSL = false;
        }

        void SignIn(string login, string password, string address)
        {
            Assert.True(remoting.LogIn(login, password, address));
            // The folder listing is parsed before the report is merged in, the same order the room
            // tests depend on.
            session.PopulateMeetingsWithFolders(remoting.GetUserMeetingsWithFolders());
            session.CombineMeetingsList(remoting.GetUserMeetings());
        }

        [Fact]
        public void SignInFillsTheSessionAndAWrongPasswordIsRefused()
        {
            Assert.True(remoting.LogIn("alice@example.com", "alice-pass", server.HttpAddress));
            // A successful login fills the session cookie, the account and user ids, the full name
            // and the email.
            Assert.False(string.IsNullOrEmpty(session.SCookie));
            Assert.Equal("7", session.AccountID);
            Assert.Equal("101", session.SUserID);
            Assert.Equal("Alice Archer", session.StrFullName);
            Assert.Equal("alice@example.com", session.StrEmail);

            Assert.False(remoting.LogIn("alice@example.com", "wrong", server.HttpAddress));
            // A wrong password returns false and shows LoginError.
            Assert.Equal(new[] { session.LoadStringFromResource("LoginError") }, MessageBoxes.Take(1));
        }

        [Fact]
        public void RoomTreeListsFoldersAndRoomsButNotTemplates()
        {
            SignIn("alice@example.com", "alice-pass", server.HttpAddress);

            // Subset allows rooms created by other tests, and the template room is still left out.
            Assert.Subset(new HashSet<string>(session.sortedMeetings), new HashSet<string> { "Alice Office Hours", "Alice Weekly", "Old Review", "Project Kickoff" });
            Assert.DoesNotContain("Alice Template", session.sortedMeetings);
            Assert.Equal("1220", session.GetMeeting("Old Review").FolderID);
            Assert.Equal(server.HttpAddress, session.GetMeeting("Old Review").DomainName);
            // sortedMeetingsFull also holds folder names such as Projects; sortedMeetings does
            // not.
            Assert.Contains("Projects", session.sortedMeetingsFull);
        }

        [Fact]
        public void UserWithoutFoldersGetsHisHostedRoomsFromTheReport()
        {
            SignIn("dave@example.com", "dave-pass", server.HttpAddress);

            // A user with no folders still gets his hosted rooms, here taken from the report.
            Assert.Subset(new HashSet<string>(session.sortedMeetings), new HashSet<string> { "All Hands", "Support Desk" });
            Assert.Equal("http://" + server.HttpAddress + "/all-hands/", session.GetMeetingURI("All Hands"));
        }

        [Fact]
        public void CreatedRoomsGetTheUserAsHostAndTheChosenProfile()
        {
            SignIn("alice@example.com", "alice-pass", server.HttpAddress);
            session.PopulateAudioProfiles(remoting.GetAudioProfiles());
            Assert.Equal(new[] { "Sales Line", "Team Bridge" }, session.audioProfiles.Keys.OrderBy(k => k).ToArray());

            // The custom path "design-review" is stored with slashes around it as the url-path,
            // and the room gets the chosen profile's id.
            Assert.True(remoting.CreateMeeting("Design Review", "design-review", session.audioProfiles["Sales Line"].sProfileID));
            // The two-argument call gives no custom path and no profile. That room's invitation
            // then has no ConfNumber line.
            Assert.True(remoting.CreateMeeting("Quick Chat", ""));
            session.PopulateMeetingsWithFolders(remoting.GetUserMeetingsWithFolders());
            session.CombineMeetingsList(remoting.GetUserMeetings());

            Assert.Equal("/design-review/", session.GetMeeting("Design Review").UrlPath);
            Assert.Contains("Quick Chat", session.sortedMeetings);
            Assert.Contains("+1-555-0199", session.CreateDefaultInvitationForMeeting("Design Review"));
            Assert.DoesNotContain(session.LoadStringFromResource("ConfNumber"), session.CreateDefaultInvitationForMeeting("Quick Chat"));
        }

        [Fact]
        public void ServerRefusalsShowTheirMessageAndCreateNothing()
        {
            SignIn("alice@example.com", "alice-pass", server.HttpAddress);

            Assert.False(remoting.CreateMeeting("Alice Weekly", ""));
            Assert.False(remoting.CreateMeeting("New Room", "alice-weekly"));
            Assert.False(remoting.CreateMeeting("New Room", "bad/url"));
            Assert.False(remoting.CreateMeeting("New Room", "admin"));
            // The four refusals, in this order: a taken name, a taken path, a path with a slash
            // and a reserved path. Each shows its own resource message.
            Assert.Equal(new[] { "DuplicateMeetingName", "CustomURLDuplicated", "CustomURLImproperFormat", "CustomURLReserved" }.Select(session.LoadStringFromResource),
                MessageBoxes.Take(4));

            SignIn("carol@example.com", "carol-pass", server.HttpAddress);
            Assert.False(remoting.CreateMeeting("Carol Extra", ""));
            // A user without create rights is refused with PrivilegesError.
            Assert.Equal(new[] { session.LoadStringFromResource("PrivilegesError") }, MessageBoxes.Take(1));
            SignIn("carol@example.com", "carol-pass", server.HttpAddress);
            // Signing in again reloads that user's rooms from the server, which confirms that
            // nothing was created.
            Assert.DoesNotContain("Carol Extra", session.sortedMeetings);
        }

        [Fact]
        public void DelegatedRoomHasBothUsersAsHosts()
        {
            SignIn("alice@example.com", "alice-pass", server.HttpAddress);
            // The third argument is the id of the second host; the user signed in later through
            // LogIn sees the room in his report.
            Assert.True(remoting.CreateDelegatedMeeting("Forecast on behalf of Bob Baker", "", "102"));

            SignIn("dave@example.com", "dave-pass", server.HttpAddress);
            // A third user who is not a host does not get the room.
            Assert.DoesNotContain("Forecast on behalf of Bob Baker", session.sortedMeetings);
            Assert.True(remoting.LogIn("bob@example.com", "bob-pass", server.HttpAddress));
            // GetUserMeetings returns the raw report XML, so the name is checked as text.
            Assert.Contains("Forecast on behalf of Bob Baker", remoting.GetUserMeetings());
            SignIn("alice@example.com", "alice-pass", server.HttpAddress);
            Assert.Contains("Forecast on behalf of Bob Baker", session.sortedMeetings);
        }

        [Fact]
        public void InvitationCarriesTheProfileNumbersAndTheRoomUrl()
        {
            SignIn("alice@example.com", "alice-pass", server.HttpAddress);
            session.StrFullName = "Alice Archer";

            // The audio details are a line break, the number, a line break, the participant code
            // and a final line break.
            Assert.Equal("\n+1-555-0100\n123456\n", remoting.GetAudioConferenceDetailsForMeeting("Alice Weekly"));
            string invitation = session.CreateDefaultInvitationForMeeting("Alice Weekly");
            Assert.Contains("\n" + session.LoadStringFromResource("ConfNumber") + " +1-555-0100\n", invitation);
            Assert.Contains("\n" + session.LoadStringFromResource("ParticipantCode") + " 123456\n", invitation);
            Assert.Contains("Weekly team sync", invitation);
            // The host appears as full name followed by the email in parentheses.
            Assert.Contains("Alice Archer (alice@example.com)", invitation);
            Assert.Contains("\nhttp://" + server.HttpAddress + "/alice-weekly/\n", invitation);

        }

        [Fact]
        public void UsersAreListedSortedAndGroupsAreChecked()
        {
            Assert.True(remoting.LogIn("bob@example.com", "bob-pass", server.HttpAddress));
            session.PopulateUsers(remoting.GetConnectUsers());
            // PopulateUsers fills usersTable keyed by full name; SortUsers then builds the sorted
            // list.
            session.SortUsers();

            Assert.Equal(new[] { "Alice Archer", "Bob Baker", "Carol Cole", "Dave Dunn", "Erin Admin" }, session.sortedUsers.ToArray());
            Assert.Equal("104", session.usersTable["Dave Dunn"].SUserPrincipalID);
            Assert.True(remoting.IsUserMemberOfGroup("live-admins"));
            // Membership is checked by the exact group name, for the signed-in user.
            Assert.False(remoting.IsUserMemberOfGroup("admins"));
        }

        [Fact]
        public void SignInWorksOverTls()
        {
            session.AlwaysUseSSL = true;

            // With AlwaysUseSSL on, login goes to the TLS address, and the room URL in the
            // invitation uses https.
            SignIn("alice@example.com", "alice-pass", server.TlsAddress);
            Assert.Equal("Alice Archer", session.StrFullName);
            Assert.Contains("\nhttps://" + server.TlsAddress + "/alice-weekly/\n", session.CreateDefaultInvitationForMeeting("Alice Weekly"));
        }

        [Fact]
        public void ANewRequestKeepsTheSessionCookie()
        {
            Assert.True(remoting.LogIn("alice@example.com", "alice-pass", server.HttpAddress));
            new Request();
            // CookieJar is static, so a new Request still holds the login cookie; ?. gives null if
            // the cookie is missing, and the check fails.
            Assert.Equal(session.SCookie, Request.CookieJar.GetCookies(new Uri("http://" + server.HttpAddress + "/"))[MeetingServer.Server.SessionCookieName]?.Value);
        }

        [Fact]
        public void TheConfiguredProxyCarriesTheRequests()
        {
            Request.UseProxy = true;
            Request.ProxyHost = "127.0.0.1";
            // The proxy is the server's own HTTP port, so a request for an .invalid host, which
            // cannot resolve, only gets an answer through the proxy.
            Request.ProxyPort = server.HttpPort;
            try { Assert.Contains("<cookie>", Request.WRequest("http://meet.invalid/api/xml?action=common-info", "GET", "")); }
            finally { Request.UseProxy = false; }
        }

        [Fact]
        public void ConferenceNumbersAreReadFromTheInfoPage()
        {
            string page = "<table><tr><td style=\"border-spacing:0px;\">Conference Number(s):</td><td style=\"border-spacing:0px;\">+1&nbsp;555&#45;0100</td></tr></table>";
            string rest = "";

            // The HTML entities are decoded: &nbsp; becomes U+00A0 and &#45; becomes a hyphen.
            Assert.Equal("+1\u00a0555-0100", remoting.ExtractConferenceNumber(page, ref rest));
            // rest is filled through ref, and it no longer contains the cells' style text.
            Assert.DoesNotContain("border-spacing:0px;", rest);
        }
    }
}
