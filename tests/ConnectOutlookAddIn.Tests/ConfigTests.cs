/*
 * Tests how the add-in keeps its settings. XMLConfig writes into session.config and, while
 * BSaveXml is set, into the file at session.SFile. The password is stored in the registry in
 * AESEncrypt form. Session.Start reads setup.ini from beside the add-in assembly. Each test works
 * on the object from Session.GetSession and on the same registry key and user data folder as the
 * other tests. The assembly attribute below turns off parallel runs for every test class in the
 * assembly.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConnectOutlookAddIn.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// Same value as AddInHost.SettingsKey.
        /// </summary>
        const string SettingsKey = @"Software\Adobe\Adobe Connect Outlook Add-in\Settings";

        [Fact]
        public void ConfigRoundTripsThroughItsFile()
        {
            Session session = Session.GetSession();
            // A random temp file, so this test never overwrites a real user's config.
            session.SFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            session.BSaveXml = true;
            session.config = XMLConfig.InitConfigXML();
            session.meetingsTable = new Dictionary<string, Meeting>
            {
                { "11", new Meeting { ScoId = "11", Name = "Team room", Stype = "meeting", DomainName = "meet.example:80", UrlPath = "/team/" } }
            };

            XMLConfig.AddDefaultServerToXML(ref session.config, "meet.example:80");
            XMLConfig.AddDefaultMeetingToXML(ref session.config, "meet.example:80", "Team room");
            // The invitation goes in Base64 encoded by EncodeTo64. The read at the next assert
            // hands back the decoded text, newline included.
            XMLConfig.SaveCustomInvitationToXML(ref session.config, "meet.example:80", "Team room", session.EncodeTo64("Join us\nnow"));
            XMLConfig.SetSSLToXML(ref session.config, true);

            // With the meeting table and server list emptied and config rebuilt by InitConfigXML,
            // the reads below can only see what the calls above stored.
            session.meetingsTable = null;
            session.servers.Clear();
            session.config = XMLConfig.InitConfigXML();
            Assert.Equal("meet.example:80", XMLConfig.GetDefaultServerFromXML(session.config));
            Assert.Equal("Team room", XMLConfig.GetDefaultMeetingRoomFromXML(session.config, "meet.example:80"));
            Assert.Equal("http://meet.example:80/team/", XMLConfig.GetDefaultMeetingURIFromXML(session.config, "meet.example:80"));
            Assert.Equal("Join us\nnow", XMLConfig.GetCustomInvitationFromXML(ref session.config, "meet.example:80", "Team room"));
            // A room with no invitation gives an empty string, not null.
            Assert.Equal("", XMLConfig.GetCustomInvitationFromXML(ref session.config, "meet.example:80", "Other room"));
            Assert.True(XMLConfig.IsMeetingInList(session.config, "meet.example:80", "Team room"));
            Assert.False(XMLConfig.IsMeetingInList(session.config, "other.example", "Team room"));
            Assert.True(XMLConfig.GetSSLFlag(ref session.config));

            // Fills the session from the loaded config: the login name, the default room for the
            // given server, and that server in the server list.
            XMLConfig.InitSessionFromXML("ann@example.com", "meet.example:80");
            Assert.Equal("ann@example.com", session.SLoginName);
            Assert.Equal("Team room", session.DefaultMeetingRoom.Name);
            Assert.Contains("meet.example:80", session.servers);

            // Once the default room is removed, its name and its URI both read back as empty
            // strings.
            XMLConfig.RemoveDefaultMeetingFromXML(ref session.config, "meet.example:80");
            session.config = XMLConfig.InitConfigXML();
            Assert.Equal("", XMLConfig.GetDefaultMeetingRoomFromXML(session.config, "meet.example:80"));
            Assert.Equal("", XMLConfig.GetDefaultMeetingURIFromXML(session.config, "meet.example:80"));

            // Clears the flags changed above and deletes the temp file, so later tests don't save
            // into a file that is gone.
            session.BSaveXml = false;
            session.AlwaysUseSSL = false;
            File.Delete(session.SFile);
        }

        [Fact]
        public void PasswordIsStoredEncryptedAndReadBack()
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey);
            key.SetValue("Password", new AESEncrypt().EncryptToString("s3cret pass"));

            // The registry holds something other than the plain text.
            Assert.NotEqual("s3cret pass", (string)key.GetValue("Password"));
            // Session reads the value back and decrypts it to the original password.
            Assert.Equal("s3cret pass", Session.GetSession().GetUserPasswordFromRegistry());
            key.DeleteValue("Password");
        }

        [Fact]
        public void StartReadsSetupIniBesideTheAddIn()
        {
            Session session = Session.GetSession();
            string ini = Path.Combine(Path.GetDirectoryName(typeof(Session).Assembly.Location), "setup.ini");
            // The stored login's own config names own.example with the room Lab. Each setup.ini
            // case below is checked against it.
            Registry.CurrentUser.CreateSubKey(SettingsKey).SetValue("Login", "ini-user@example.com");
            File.WriteAllText(Path.Combine(Session.GetUserDataPath(), "ini-user@example.com.xml"),
                "<config><defaultserver>own.example</defaultserver><server name=\"own.example\" defaultroom=\"Lab\" /></config>");
            try
            {
                // With change=true the user's own server wins. admin.example is only added to the
                // list and is not treated as an admin server.
                File.WriteAllText(ini, "[admin]\nserver=admin.example\nchange=true\ndisplaywelcomescreen=false\n");
                session.Start();
                Assert.Equal("own.example", session.CurrentServer);
                Assert.Equal("Lab", session.DefaultMeetingRoom.Name);
                Assert.True(session.bAdminChangeServer);
                Assert.False(session.BIsAdminServer);
                Assert.Contains("admin.example", session.servers);

                // With change=false the admin server is forced and marked as admin. The
                // displaywelcomescreen=false value ends up in the registry.
                File.WriteAllText(ini, "[admin]\nserver=admin.example\nchange=false\ndisplaywelcomescreen=false\n");
                session.Start();
                Assert.Equal("admin.example", session.CurrentServer);
                Assert.False(session.bAdminChangeServer);
                Assert.True(session.BIsAdminServer);
                Assert.False(session.GetDisplayWelcomeScreenFlagFromRegistry());

                // With no change key the result is the same as change=true.
                File.WriteAllText(ini, "[admin]\nserver=admin.example\ndisplaywelcomescreen=false\n");
                session.Start();
                Assert.True(session.bAdminChangeServer);
                Assert.Equal("own.example", session.CurrentServer);

                // With no setup.ini, the server may be changed and there is no admin server. The
                // displaywelcomescreen value that read false earlier is still in the registry,
                // because it is only deleted in the finally block.
                File.Delete(ini);
                session.Start();
                Assert.True(session.bAdminChangeServer);
                Assert.False(session.BIsAdminServer);
                Assert.False(session.bAdminShowWelcomeScreen);
            }
            finally
            {
                File.Delete(ini);
                File.Delete(Path.Combine(Session.GetUserDataPath(), "ini-user@example.com.xml"));
                Registry.CurrentUser.CreateSubKey(SettingsKey).DeleteValue("Login");
                Registry.CurrentUser.CreateSubKey(SettingsKey).DeleteValue("displaywelcomescreen");
                // The starts above added admin.example to the shared server list.
                session.servers.Clear();
            }
        }
    }
}
