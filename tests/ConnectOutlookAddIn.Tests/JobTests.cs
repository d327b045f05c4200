/*
 * Runs the user's jobs end to end, driving the add-in's dialogs, ribbon and toolbar on the UI
 * thread that AddInHost owns. The work happens on background workers, so each test polls with
 * WaitFor and collects message boxes through MessageBoxes.Take. The ByName orderer runs the tests
 * in name order. Where a test changes the shared session, stored login or server, it sets them
 * back to Alice over HTTP at its end. Dialogs are reached through their private fields, read by
 * reflection by name.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Xunit;
using static ConnectOutlookAddIn.Tests.AddInHost;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ConnectOutlookAddIn.Tests
{
    /// <summary>
    /// The jobs a user runs, through the add-in's dialogs, ribbon and toolbar as ThisAddIn joins
    /// them in the host stand-in, against the meeting-server stand-in.
    /// </summary>
    [TestCaseOrderer("ConnectOutlookAddIn.Tests.ByName", "ConnectOutlookAddIn.Tests")]
    public partial class JobTests
    {
        /// <summary>
        /// Comes from Session.GetSession, the same call the add-in and AddInHost use, so state left
        /// by one test is seen by the next.
        /// </summary>
        readonly Session session = Session.GetSession();

        [Fact]
        public void J01_StartupReadsTheSettingsAndJoinsTheDialogs()
        {
            // Reading AddIn first runs AddInHost's static constructor. That stores Alice's login,
            // writes her config naming Server.HttpAddress with the room "Alice Weekly", and starts
            // the host.
            ThisAddIn addIn = AddIn;
            StoreLogin("alice@example.com", "alice-pass");
            session.Start();

            Assert.Equal(Server.HttpAddress, session.CurrentServer);
            Assert.Equal("Alice Weekly", session.DefaultMeetingRoom.Name);
            Assert.True(Ui(() => addIn.WelcomeScreen.Visible));
            // The chain of owners: the welcome screen owns Preferences. Preferences owns the
            // server dialog at index 0 and My Meetings at index 1, the index that MyMeetings
            // reads.
            Assert.Same(addIn.EditSettings, addIn.WelcomeScreen.OwnedForms[0]);
            Assert.IsType<ChangeConnectServer>(addIn.EditSettings.OwnedForms[0]);
            Assert.IsType<CreateMeetingRoom>(MyMeetings.OwnedForms[0]);
            Assert.Same(addIn.customizeInvitations, MyMeetings.OwnedForms[1]);
            Assert.IsType<ChooseDelegatorMeeting>(MyMeetings.OwnedForms[2]);
            Assert.IsType<EditAudioDetails>(addIn.customizeInvitations.OwnedForms[0]);
            // Three toolbar buttons, and every one of them enabled after startup.
            Assert.Equal(3, App.ActiveExplorer().CommandBarButtons.Count);
            Assert.True(App.ActiveExplorer().CommandBarButtons.All(b => b.Enabled));
        }

        [Fact]
        public void J02_WelcomeScreenOpensPreferencesAndCanBeTurnedOff()
        {
            AddinWelcomeScreen welcome = AddIn.WelcomeScreen;
            Ui(() => welcome.Show());
            // Cancel hides the welcome screen without opening Preferences.
            Click(welcome, "btnCancel");
            Assert.False(Ui(() => welcome.Visible || AddIn.EditSettings.Visible));

            Ui(() => { welcome.Show(); Field<CheckBox>(welcome, "chbDontshow").Checked = true; });
            Click(welcome, "btnOK");

            // OK with "Don't show" ticked hides the welcome screen, opens Preferences and writes
            // True into dontshowwelcome.
            Assert.True(Ui(() => !welcome.Visible && AddIn.EditSettings.Visible));
            Assert.Equal("True", session.config.DocumentElement.SelectSingleNode("dontshowwelcome").InnerText);
            session.Start();
            Assert.False(session.bAdminShowWelcomeScreen);
            Click(AddIn.EditSettings, "btnCancel");
            // Removes the registry value this test left behind, so later starts don't read it.
            Registry.CurrentUser.CreateSubKey(SettingsKey).DeleteValue("displaywelcomescreen");

            // A user's close only hides the welcome screen and Preferences; an exit or a shutdown goes through.
            var onClosing = typeof(Form).GetMethod("OnFormClosing", BindingFlags.NonPublic | BindingFlags.Instance);
            // OnFormClosing is protected, so it is called by reflection. This runs each form's
            // closing handling without closing it.
            foreach (Form form in new Form[] { welcome, AddIn.EditSettings })
                foreach (CloseReason reason in new[] { CloseReason.UserClosing, CloseReason.WindowsShutDown })
                {
                    var closing = new FormClosingEventArgs(reason, false);
                    Ui(() => onClosing.Invoke(form, new object[] { closing }));
                    Assert.Equal(reason == CloseReason.UserClosing, closing.Cancel);
                }
        }

        [Fact]
        public void J03_PreferencesSignsInOverTlsWhenAlwaysUseSslIsTicked()
        {
            EditAdobeConnectSettings preferences = AddIn.EditSettings;
            CheckBox ssl = Field<CheckBox>(preferences, "checkBoxAlwaysUseSSL");
            StoreLogin("carol@example.com", "carol-pass");
            // With no config file, the first pass signs in as a user who has never saved settings.
            File.Delete(ConfigFile("carol@example.com"));
            session.Start();
            // Ticked on the run's first sign-in, with no config file yet; then, unticked by the
            // session's flag, ticked again after that sign-in.
            for (int signIn = 0; signIn < 2; signIn++)
            {
                // Each pass starts with the session's SSL flag off but the server already at the
                // TLS address. The ticked box alone must carry the sign-in over TLS.
                session.AlwaysUseSSL = false;
                session.CurrentServer = Server.TlsAddress;
                Ui(() =>
                {
                    preferences.Show();
                    Field<RichTextBox>(preferences, "textBoxLogin").Text = "carol@example.com";
                    Field<TextBox>(preferences, "textBoxPassword").Text = "carol-pass";
                    ssl.Checked = true;
                });
                Click(preferences, "btnLogin");
                // Waits for the re-enabled button as well as the icon, so the sign-in worker has
                // finished before the next click.
                WaitFor(() => Field<PictureBox>(preferences, "pbSuccess").Visible && Field<Button>(preferences, "btnLogin").Enabled, "the success icon");
                Click(preferences, "btnEditDefaultRoom");
                WaitFor(() => MyMeetings.Visible, "My Meetings");
                OpenMyMeetings();
                Assert.Contains("Carol Training", ListedRooms());
                Click(MyMeetings, "btnOK");
                Click(preferences, "btnOK");
                var config = new XmlDocument();
                config.Load(ConfigFile("carol@example.com"));
                // The saved file records SSL as on after each pass.
                Assert.True(XMLConfig.GetSSLFlag(ref config));
            }
            // Both passes went through with no message box at all.
            Assert.Empty(MessageBoxes.Take());

            // Sets the shared state back to Alice over HTTP for the tests that follow.
            session.AlwaysUseSSL = false;
            session.CurrentServer = Server.HttpAddress;
            StoreLogin("alice@example.com", "alice-pass");
        }

        [Fact]
        public void J03_RoomMadeOverTlsKeepsItsNameAndFillsTheAppointment()
        {
            // Signs in over TLS, so the room below is created at Server.TlsAddress.
            SignIn("alice@example.com", "alice-pass", alwaysUseSsl: true);
            var item = Ui(() => (Outlook.AppointmentItem)App.CreateItem(Outlook.OlItemType.olAppointmentItem));
            Ui(() => item.Display(false));
            item.GetInspector.ClickRibbonButton("CreateAndAddMeetingRoom");
            CreateMeetingRoom create = Shown<CreateMeetingRoom>();
            WaitForAudioProfiles(create);
            Ui(() => Field<RichTextBox>(create, "tbxName").Text = "Quarterly Plan");
            Click(create, "btnOK");

            // The appointment's location and the session's meeting both carry the name typed in.
            Assert.Equal("Quarterly Plan", item.Location);
            Assert.Equal("Quarterly Plan", session.GetMeeting("Quarterly Plan")?.Name);
            // The body holds the room's https URL, made from the TLS address and the meeting's
            // UrlPath.
            Assert.Contains("https://" + Server.TlsAddress + session.GetMeeting("Quarterly Plan").UrlPath, item.Body);
            Ui(() => item.GetInspector.Close(Outlook.OlInspectorClose.olDiscard));
            // Signs back in over HTTP for later tests.
            SignIn("alice@example.com", "alice-pass");
        }

        [Fact]
        public void J03_PreferencesSignsInWritesTheConfigAndStoresTheLogin()
        {
            EditAdobeConnectSettings preferences = AddIn.EditSettings;
            session.CurrentServer = Server.HttpAddress;
            Ui(() => Ribbon.Preferences(null));
            Ui(() =>
            {
                Field<RichTextBox>(preferences, "textBoxLogin").Text = "bob@example.com";
                Field<TextBox>(preferences, "textBoxPassword").Text = "wrong";
            });
            Click(preferences, "btnLogin");
            WaitFor(() => Field<PictureBox>(preferences, "pbFailed").Visible && Field<Button>(preferences, "btnLogin").Enabled, "the failure icon");
            // Take(1) waits for the box. The only message expected is the resource text for
            // LoginError.
            Assert.Equal(new[] { session.LoadStringFromResource("LoginError") }, MessageBoxes.Take(1));

            Ui(() => Field<TextBox>(preferences, "textBoxPassword").Text = "bob-pass");
            // While the sign-in runs, Edit default room can't start a second worker.
            Assert.False(Ui(() => { Field<Button>(preferences, "btnLogin").PerformClick(); return Field<Button>(preferences, "btnEditDefaultRoom").Enabled; }));
            WaitFor(() => Field<PictureBox>(preferences, "pbSuccess").Visible, "the success icon");
            var config = new XmlDocument();
            // A successful sign-in writes bob's config file with the current server as the
            // default.
            config.Load(ConfigFile("bob@example.com"));
            Assert.Equal(Server.HttpAddress, XMLConfig.GetDefaultServerFromXML(config));

            Ui(() => Field<CheckBox>(preferences, "checkBoxAlwaysUseSSL").Checked = true);
            // OK stores the login and the encrypted password in the registry, and saves the SSL
            // flag to the config file.
            Click(preferences, "btnOK");
            Assert.Equal("bob@example.com", session.GetUserNameFromRegistry());
            Assert.Equal("bob-pass", session.GetUserPasswordFromRegistry());
            config.Load(ConfigFile("bob@example.com"));
            Assert.True(XMLConfig.GetSSLFlag(ref config));

            Ui(() => { preferences.Show(); Field<RichTextBox>(preferences, "textBoxLogin").Text = "someone@example.com"; });
            Click(preferences, "btnCancel");
            // Cancel puts the login box back to the stored login and drops the text typed in.
            Assert.Equal("bob@example.com", Ui(() => Field<RichTextBox>(preferences, "textBoxLogin").Text));

            // Sets back the SSL flag, the stored login and the login box, so later tests sign in
            // as Alice.
            session.AlwaysUseSSL = false;
            StoreLogin("alice@example.com", "alice-pass");
            Ui(() => Field<RichTextBox>(preferences, "textBoxLogin").Text = "alice@example.com");
        }
    }
}
