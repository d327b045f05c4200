/*
 * Drives the add-in's dialogs, ribbon and toolbar through whole user jobs against the in-process
 * meeting server, working through the AddInHost helpers. Each test finds controls by their private
 * field names, sets them and clicks them through Ui, then waits for background loads. A load
 * counts as finished when the form's panel1 is hidden and its tree or list has items. The tests
 * share one session, one server and the same dialog instances, so a test restores any flag, server
 * or account it changes before it ends. Message boxes are not shown; their texts are collected
 * through MessageBoxes.Take and answered with MessageBoxes.Answer.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static ConnectOutlookAddIn.Tests.AddInHost;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ConnectOutlookAddIn.Tests
{
    /// <summary>
    /// The room jobs, in a user's order: change server, My Meetings, invitations, audio, room
    /// creation, the ribbon, the toolbar and delegation.
    /// </summary>
    public partial class JobTests
    {
        /// <summary>
        /// Every later Find on the tree needs this wait. Without it, Find runs against an empty or
        /// half-filled tree, and the [0] in Select throws.
        /// </summary>
        static void OpenMyMeetings()
        {
            Ui(() => MyMeetings.Show());
            WaitFor(() => !Field<Panel>(MyMeetings, "panel1").Visible && Field<TreeView>(MyMeetings, "lbxMeetings").Nodes.Count > 0, "the room tree");
        }

        /// <summary>The names at the top of My Meetings' room tree.</summary>
        static string[] ListedRooms()
        {
            // Only top-level nodes are read, so a room inside a folder does not appear in this
            // list.
            return Ui(() => Field<TreeView>(MyMeetings, "lbxMeetings").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
        }

        static void Select(TreeView tree, string scoId)
        {
            // TreeNodeCollection.Find matches the node's Name key, which holds the sco-id here,
            // and true also searches the subfolders; [0] throws when no node has that key.
            Ui(() => tree.SelectedNode = tree.Nodes.Find(scoId, true)[0]);
        }

        /// <summary>The last shown dialog of that type, as a click opened it.</summary>
        static T Shown<T>() where T : Form
        {
            // OpenForms keeps forms in the order they opened, so Last picks the newest visible
            // one; it throws when none of that type is visible.
            return Ui(() => Application.OpenForms.OfType<T>().Last(f => f.Visible));
        }

        static void WaitForRooms(InvitationsMeetingRooms rooms, string what)
        {
            // The tree is filled when panel1 is gone and at least one top node exists; what is the
            // description passed to WaitFor.
            WaitFor(() => !Field<Panel>(rooms, "panel1").Visible && rooms.tvMeetings.Nodes.Count > 0, what);
        }

        static void WaitForAudioProfiles(CreateMeetingRoom create)
        {
            // The profiles count as loaded at two or more items, not just one.
            WaitFor(() => Field<ComboBox>(create, "cbxAudio").Items.Count > 1 && !Field<Panel>(create, "panel1").Visible, "the audio profiles");
        }

        [Fact]
        public void J04_ChangeServerMakesTheChoiceCurrentUnlessLocked()
        {
            EditAdobeConnectSettings preferences = AddIn.EditSettings;
            // The server dialog is the first form that preferences owns; the cast throws if
            // another form comes first.
            var change = (ChangeConnectServer)preferences.OwnedForms[0];
            Ui(() => preferences.Show());
            Click(preferences, "btnEditServer");
            // Typing an address that is not in the list yet lets the test check that OK adds it to
            // session.servers.
            Ui(() => Field<ComboBox>(change, "cbxServers").Text = "other.example:9000");
            Click(change, "btnOK");

            Assert.Equal("other.example:9000", session.CurrentServer);
            Assert.Contains("other.example:9000", session.servers);
            Assert.Equal("other.example:9000", Ui(() => Field<RichTextBox>(preferences, "textBoxServer").Text));

            // With bAdminChangeServer false the dialog shows its server box disabled. The flag is
            // set back to true afterwards so that later tests can change servers.
            session.bAdminChangeServer = false;
            Ui(() => change.Show());
            Assert.False(Ui(() => Field<ComboBox>(change, "cbxServers").Enabled));
            Click(change, "btnCancel");
            session.bAdminChangeServer = true;
            Ui(() => preferences.Hide());

            // From My Meetings the chosen server is signed in to with the stored login.
            string alias = Server.HttpAddress.Replace("127.0.0.1", "localhost");
            SignIn("alice@example.com", "alice-pass");
            OpenMyMeetings();
            Click(MyMeetings, "btnChangeServer");
            // The newest ChangeConnectServer that My Meetings owns, since preferences owns an
            // instance of its own.
            ChangeConnectServer fromMyMeetings = Ui(() => MyMeetings.OwnedForms.OfType<ChangeConnectServer>().Last());
            Ui(() => Field<ComboBox>(fromMyMeetings, "cbxServers").Text = alias);
            Click(fromMyMeetings, "btnOK");
            // OK signs in again and reloads the rooms, so the test waits until My Meetings is
            // shown with its loading panel hidden.
            WaitFor(() => MyMeetings.Visible && !Field<Panel>(MyMeetings, "panel1").Visible, "My Meetings again");
            Assert.Equal(alias, session.SHost);
            Assert.Equal(alias, Ui(() => Field<TextBox>(MyMeetings, "tbxCurrentServer").Text));
            Ui(() => MyMeetings.Hide());
            // Puts back the numeric address so that later tests ask the server under the name they
            // expect.
            session.CurrentServer = Server.HttpAddress;
        }

        [Fact]
        public void J05_MyMeetingsListsTheRoomsAndSavesTheDefault()
        {
            EditAdobeConnectSettings preferences = AddIn.EditSettings;
            // The stored login is what the My Meetings worker signs in with once the default-room
            // button is clicked.
            StoreLogin("alice@example.com", "alice-pass");
            session.CurrentServer = Server.HttpAddress;
            Ui(() =>
            {
                preferences.Show();
                Field<RichTextBox>(preferences, "textBoxLogin").Text = "alice@example.com";
                Field<TextBox>(preferences, "textBoxPassword").Text = "alice-pass";
            });
            // While its worker runs, a second click can't start another.
            Assert.False(Ui(() => { Field<Button>(preferences, "btnEditDefaultRoom").PerformClick(); return Field<Button>(preferences, "btnEditDefaultRoom").Enabled; }));
            // The default-room button opens My Meetings only after its worker has run.
            WaitFor(() => MyMeetings.Visible, "My Meetings");
            OpenMyMeetings();
            TreeView tree = Field<TreeView>(MyMeetings, "lbxMeetings");

            // Sco 1221 is found under the Archive folder node, which shows that rooms nest under
            // their folders.
            Assert.Equal("Old Review", Ui(() => tree.Nodes.Find("1221", true)[0].Text));
            Assert.Equal("Archive", Ui(() => tree.Nodes.Find("1221", true)[0].Parent.Text));
            Select(tree, "1202");
            Click(MyMeetings, "btnSetDefault");
            // Set Default changes session.DefaultMeetingRoom at once, before OK.
            Assert.Equal("Alice Office Hours", session.DefaultMeetingRoom.Name);

            // Type-ahead: no room starts with 'n', so the nearest one is selected.
            var onKeyPress = typeof(EditMyMeetings).GetMethod("OnTreeKeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var key = new KeyPressEventArgs('n');
            // The handler is private, so it is invoked by reflection, with the tree as the sender,
            // just as the KeyPress event would call it.
            Ui(() => onKeyPress.Invoke(MyMeetings, new object[] { tree, key }));
            // Handled is set, so the key does not also reach the tree's own type-ahead.
            Assert.True(key.Handled);
            Assert.Equal("Old Review", Ui(() => tree.SelectedNode.Text));
            // Enter: no letter is near, so the last room is selected.
            Ui(() => onKeyPress.Invoke(MyMeetings, new object[] { tree, new KeyPressEventArgs('\r') }));
            // For Enter, the expected node is the last name in sortedMeetings.
            Assert.Equal(session.sortedMeetings.Last(), Ui(() => tree.SelectedNode.Text));

            // OK returns to preferences. It writes the chosen room as the default for this server
            // and the server as the default server into session.config.
            Click(MyMeetings, "btnOK");
            Assert.True(Ui(() => preferences.Visible && !MyMeetings.Visible));
            Assert.Equal("Alice Office Hours", XMLConfig.GetDefaultMeetingRoomFromXML(session.config, Server.HttpAddress));
            Assert.Equal(Server.HttpAddress, XMLConfig.GetDefaultServerFromXML(session.config));

            // The second round chooses another room and then cancels. The default stays the
            // earlier choice, so Cancel undoes a Set Default made during the same opening.
            OpenMyMeetings();
            Select(tree, "1201");
            Click(MyMeetings, "btnSetDefault");
            Click(MyMeetings, "btnCancel");
            Assert.Equal("Alice Office Hours", session.DefaultMeetingRoom.Name);
            Ui(() => preferences.Hide());
        }

        [Fact]
        public void J06_CustomizeInvitationShowsAndStoresTheRoomsInvitation()
        {
            OpenMyMeetings();
            Select(Field<TreeView>(MyMeetings, "lbxMeetings"), "1201");
            Click(MyMeetings, "btnCustomizeInvitations");
            RichTextBox invitation = Field<RichTextBox>(AddIn.customizeInvitations, "tbxInvitation");
            // The invitation loads in the background; it counts as ready when it names the room
            // and the text box is enabled again.
            WaitFor(() => invitation.Text.Contains("Alice Weekly") && invitation.Enabled, "the default invitation");

            // The room's audio profile puts the ConfNumber label, a space and the number on one
            // line.
            Assert.Contains(session.LoadStringFromResource("ConfNumber") + " +1-555-0100", Ui(() => invitation.Text));
            ComboBox rooms = Field<ComboBox>(AddIn.customizeInvitations, "cbxCurrentRoom");
            System.Windows.Forms.Control loading = Field<System.Windows.Forms.Control>(AddIn.customizeInvitations, "loadingCircleMacOSX");
            Ui(() => invitation.Text = "Typed over");
            Click(AddIn.customizeInvitations, "btnResetInvitation");
            // Reset brings back the default invitation, which names the room again, once the
            // loading control is hidden.
            WaitFor(() => invitation.Text.Contains("Alice Weekly") && !loading.Visible, "the reset invitation");

            // Switching rooms offers to save a change to the loaded invitation, under the room left.
            Ui(() => invitation.Text += "Typed");
            Ui(() => rooms.SelectedItem = "Alice Office Hours");
            // Exactly one prompt is expected. Its text begins with the ChangedInvitationPartial
            // resource, followed at once by the name of the room being left.
            Assert.Single(MessageBoxes.Take(1), text => text.StartsWith(session.LoadStringFromResource("ChangedInvitationPartial") + "Alice Weekly"));
            WaitFor(() => invitation.Text.Contains("Alice Office Hours") && !loading.Visible, "the other room's invitation");
            Ui(() => invitation.Text = "Edited hours: " + invitation.Text);
            // Answering Yes to the next prompt saves the edit under the room being left, which the
            // config check two lines later confirms.
            MessageBoxes.Answer = DialogResult.Yes;
            Ui(() => rooms.SelectedItem = "Alice Weekly");
            Assert.Single(MessageBoxes.Take(1), text => text.StartsWith(session.LoadStringFromResource("ChangedInvitationPartial") + "Alice Office Hours"));
            // Answer goes back to No, so later prompts do not save by themselves.
            MessageBoxes.Answer = DialogResult.No;
            Assert.StartsWith("Edited hours: ", XMLConfig.GetCustomInvitationFromXML(ref session.config, session.SHost, "Alice Office Hours"));
            WaitFor(() => invitation.Text.Contains("Alice Weekly") && !loading.Visible, "the first room's invitation");

            Ui(() => invitation.Text = "Edited: " + invitation.Text);
            // OK saves the edit of the room now shown and returns to My Meetings, which stays
            // open.
            Click(AddIn.customizeInvitations, "btnOK");
            Assert.StartsWith("Edited: ", XMLConfig.GetCustomInvitationFromXML(ref session.config, session.SHost, "Alice Weekly"));
            Assert.True(Ui(() => MyMeetings.Visible));
        }

        [Fact]
        public void J07_AudioDetailsRewriteTheInvitationsAudioLines()
        {
            OpenMyMeetings();
            Select(Field<TreeView>(MyMeetings, "lbxMeetings"), "1201");
            Click(MyMeetings, "btnCustomizeInvitations");
            // The conference number's line is the invitation's last, with no line break.
            RichTextBox invitation = Field<RichTextBox>(AddIn.customizeInvitations, "tbxInvitation");
            // The inner IndexOf finds the ConfNumber label, and the outer one finds the first line
            // break after it. Cutting there removes that break and everything after it, the
            // participant code line included. If no break followed the label, IndexOf would return
            // -1 and Substring would throw.
            Ui(() => invitation.Text = invitation.Text.Substring(0, invitation.Text.IndexOf("\n", invitation.Text.IndexOf(session.LoadStringFromResource("ConfNumber")))));
            Click(AddIn.customizeInvitations, "btnEditAudio");
            // The audio dialog is the first form owned by the invitation dialog.
            var audio = (EditAudioDetails)AddIn.customizeInvitations.OwnedForms[0];
            // The number is read back from the now-final line, which has no line break after it.
            Assert.Equal("+1-555-0100", Ui(() => Field<TextBox>(audio, "tbxConfNumber").Text));

            Ui(() =>
            {
                Field<TextBox>(audio, "tbxConfNumber").Text = "+1-555-7777";
                Field<TextBox>(audio, "tbxParticipantCode").Text = "4242";
            });
            Click(audio, "btnOK");

            string text = Ui(() => invitation.Text);
            // After OK the number's line again ends in a line break, and a participant code line
            // is added. Each line sits between two line breaks, and the old number is gone.
            Assert.Contains("\n" + session.LoadStringFromResource("ConfNumber") + " +1-555-7777\n", text);
            Assert.Contains("\n" + session.LoadStringFromResource("ParticipantCode") + " 4242\n", text);
            Assert.DoesNotContain("+1-555-0100", text);
            // Cancel closes the invitation dialog without the OK step. No config change from this
            // test is asserted.
            Click(AddIn.customizeInvitations, "btnCancel");
            Ui(() => MyMeetings.Hide());
        }

        [Fact]
        public void J08_CreateAndManageReportsTheBrowserErrorAndTheClientGoesOn()
        {
            OpenMyMeetings();
            Click(MyMeetings, "btnCreateRoom");
            var create = (CreateMeetingRoom)MyMeetings.OwnedForms[0];
            WaitForAudioProfiles(create);
            Ui(() => Field<RichTextBox>(create, "tbxName").Text = "Manage Me");
            // The count of callback errors before the click, so that the check can take only the
            // errors raised after it.
            int reported = App.CallbackErrors.Count;

            // A mouse click posted to the link, so the UI thread's message loop runs it as a user's.
            LinkLabel link = Field<LinkLabel>(create, "lblCreateManageMeeting");
            // Msg and XplatUI are internal types of the Windows Forms assembly in use, reached by
            // reflection. If they are absent, GetType gives null and the GetMethod call throws.
            Type msg = typeof(Form).Assembly.GetType("System.Windows.Forms.Msg");
            var post = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage",
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public,
                null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
            // lParam packs the click point with y in the high word and x in the low one. With a
            // link 20 pixels high, y is 10, x is 5 and lParam is 0xA0005.
            IntPtr handle = Ui(() => link.Handle), at = (IntPtr)((Ui(() => link.Height) / 2 << 16) | 5);
            post.Invoke(null, new object[] { handle, Enum.ToObject(msg, 0x201), (IntPtr)1, at });   // WM_LBUTTONDOWN
            post.Invoke(null, new object[] { handle, Enum.ToObject(msg, 0x202), IntPtr.Zero, at }); // WM_LBUTTONUP
            // The one message box that the link's failing callback shows.
            string[] shown = MessageBoxes.Take(1);

            WaitFor(() => MyMeetings.Visible && !Field<Panel>(MyMeetings, "panel1").Visible, "My Meetings again");
            Assert.Contains("Manage Me", ListedRooms());
            // Single throws unless exactly one new callback error was recorded after the click.
            Exception error = App.CallbackErrors.Skip(reported).Single();
            // The box shows the error's own message, and the room was still created.
            Assert.Equal(new[] { error.Message }, shown);
            // Outlook keeps working after the error: a new appointment becomes the active
            // inspector, and the main window stays visible.
            var item = Ui(() => (Outlook.AppointmentItem)App.CreateItem(Outlook.OlItemType.olAppointmentItem));
            Ui(() => item.Display(false));
            Assert.Same(item.GetInspector, Ui(() => App.ActiveInspector()));
            Assert.True(Ui(() => App.ActiveExplorer().Window.Visible));
            Ui(() => { item.GetInspector.Close(Outlook.OlInspectorClose.olDiscard); MyMeetings.Hide(); });
        }

        [Fact]
        public void J08_CreateRoomFromMyMeetingsListsTheNewRoom()
        {
            OpenMyMeetings();
            Click(MyMeetings, "btnCreateRoom");
            var create = (CreateMeetingRoom)MyMeetings.OwnedForms[0];
            WaitForAudioProfiles(create);
            // OK with an empty name shows EnterMeetingName and creates nothing.
            Click(create, "btnOK");
            Assert.Equal(new[] { session.LoadStringFromResource("EnterMeetingName") }, MessageBoxes.Take(1));

            Ui(() => Field<RichTextBox>(create, "tbxName").Text = "Alice Weekly");
            Click(create, "btnOK");
            Assert.Equal(new[] { session.LoadStringFromResource("DuplicateMeetingName") }, MessageBoxes.Take(1));
            // A duplicate name shows DuplicateMeetingName and leaves the dialog open for another
            // try.
            Assert.True(Ui(() => create.Visible));

            Ui(() =>
            {
                Field<RichTextBox>(create, "tbxName").Text = "Sprint Planning";
                // The profile is chosen by its display name, which must be one of the items the
                // dialog loaded.
                Field<ComboBox>(create, "cbxAudio").SelectedItem = "Team Bridge";
            });
            Click(create, "btnOK");
            WaitFor(() => MyMeetings.Visible && !Field<Panel>(MyMeetings, "panel1").Visible, "My Meetings again");
            // The new room is checked among the top-level names of the reloaded tree.
            Assert.Contains("Sprint Planning", ListedRooms());
            Ui(() => MyMeetings.Hide());
        }

        [Fact]
        public void J09_RibbonFillsTheOpenAppointmentAndHidesRoomButtonsInSharedCalendars()
        {
            SignIn("alice@example.com", "alice-pass");
            // AddMyMeetingRoom fills the appointment from this default room.
            session.DefaultMeetingRoom = session.GetMeeting("Alice Office Hours");
            var item = Ui(() => (Outlook.AppointmentItem)App.CreateItem(Outlook.OlItemType.olAppointmentItem));
            Ui(() => item.Display(false));
            Outlook.Inspector inspector = item.GetInspector;

            Assert.Equal(Properties.Resources.AddRoom_Label, Ui(() => inspector.RibbonButtonLabel("AddMyMeetingRoom")));
            Assert.True(Ui(() => inspector.RibbonButtonVisible("AddMyMeetingRoom")));
            inspector.ClickRibbonButton("AddMyMeetingRoom");
            // The subject is the MeetingInvitationSubjectText resource followed by the room name;
            // the location is the room name, and the body holds the room URL.
            Assert.Equal(session.LoadStringFromResource("MeetingInvitationSubjectText") + "Alice Office Hours", item.Subject);
            Assert.Equal("Alice Office Hours", item.Location);
            Assert.Contains("http://" + Server.HttpAddress + "/alice-office/", item.Body);

            inspector.ClickRibbonButton("SelectAndAddMeetingRoom");
            InvitationsMeetingRooms rooms = Shown<InvitationsMeetingRooms>();
            WaitForRooms(rooms, "the room tree");
            // The parent of sco 1221 is a folder node, and choosing a folder shows PickMeetingRoom
            // instead of filling the item.
            Ui(() => rooms.tvMeetings.SelectedNode = rooms.tvMeetings.Nodes.Find("1221", true)[0].Parent);
            Click(rooms, "btnCreate");
            Assert.Equal(new[] { session.LoadStringFromResource("PickMeetingRoom") }, MessageBoxes.Take(1));
            Select(rooms.tvMeetings, "1201");
            Click(rooms, "btnCreate");
            // Choosing a room fills the same open appointment, replacing the location set by the
            // default room.
            Assert.Equal("Alice Weekly", item.Location);

            inspector.ClickRibbonButton("CreateAndAddMeetingRoom");
            CreateMeetingRoom create = Shown<CreateMeetingRoom>();
            WaitForAudioProfiles(create);
            Ui(() => Field<RichTextBox>(create, "tbxName").Text = "Ribbon Room");
            Click(create, "btnOK");
            // The new room's location and URL go into the same appointment, not a new one.
            Assert.Equal("Ribbon Room", item.Location);
            Assert.Contains(session.GetMeetingURI("Ribbon Room"), item.Body);

            Outlook.Inspector shared = Ui(() => App.OpenSharedCalendarAppointment("Bob Baker"));
            // In another user's shared calendar the two room buttons are hidden, while Preferences
            // and DelegatedMeetings stay visible.
            Assert.False(Ui(() => shared.RibbonButtonVisible("AddMyMeetingRoom")));
            Assert.False(Ui(() => shared.RibbonButtonVisible("PasteMyMeetingUrl")));
            Assert.True(Ui(() => shared.RibbonButtonVisible("Preferences")));
            Assert.True(Ui(() => shared.RibbonButtonVisible("DelegatedMeetings")));
            // A window with no calendar pane, after the shared calendar, is not in one.
            Assert.True(Ui(() => Ribbon.IsInSharedCalendar(App)));
            Outlook.Inspector mail = Ui(() => { var m = (Outlook.MailItem)App.CreateItem(Outlook.OlItemType.olMailItem); m.Display(false); return m.GetInspector; });
            Assert.False(Ui(() => Ribbon.IsInSharedCalendar(App)));
            // All three inspectors are closed with olDiscard, so no item is saved for later tests.
            Ui(() => { mail.Close(Outlook.OlInspectorClose.olDiscard); shared.Close(Outlook.OlInspectorClose.olDiscard); inspector.Close(Outlook.OlInspectorClose.olDiscard); });
        }

        [Fact]
        public void J10_MailAndTaskRibbonsOfferPasteAndPreferences()
        {
            var mail = Ui(() => (Outlook.MailItem)App.CreateItem(Outlook.OlItemType.olMailItem));
            Ui(() => mail.Display(false));

            // Mail inspectors show exactly these two buttons, in this order.
            Assert.Equal(new[] { "PasteMyMeetingUrl", "Preferences" }, Ui(() => mail.GetInspector.RibbonButtonIds));
            Assert.Equal(Properties.Resources.PasteURL_Label, Ui(() => mail.GetInspector.RibbonButtonLabel("PasteMyMeetingUrl")));

            // Paste My Meeting URL: the default room's URL, https when the SSL flag is set; none stored: NoDefaultRoom.
            XMLConfig.AddDefaultMeetingToXML(ref session.config, Server.HttpAddress, "Alice Weekly");
            // With the SSL flag set, the pasted URL uses https for the default room stored for
            // this server.
            XMLConfig.SetSSLToXML(ref session.config, true);
            mail.GetInspector.ClickRibbonButton("PasteMyMeetingUrl");
            // The paste is awaited instead of checked at once, since the body is filled after the
            // click returns.
            WaitFor(() => mail.Body.Contains("https://" + Server.HttpAddress + "/alice-weekly/"), "the pasted URL");
            XMLConfig.SetSSLToXML(ref session.config, false);
            // The flag and the default are put back. The second paste, with no default stored,
            // then shows NoDefaultRoom.
            XMLConfig.RemoveDefaultMeetingFromXML(ref session.config, Server.HttpAddress);
            mail.GetInspector.ClickRibbonButton("PasteMyMeetingUrl");
            Assert.Equal(new[] { session.LoadStringFromResource("NoDefaultRoom") }, MessageBoxes.Take(1));
            Ui(() => mail.GetInspector.Close(Outlook.OlInspectorClose.olDiscard));

            var task = Ui(() => (Outlook.TaskItem)App.CreateItem(Outlook.OlItemType.olTaskItem));
            Ui(() => task.Display(false));
            // Task inspectors get the same two buttons as mail.
            Assert.Equal(new[] { "PasteMyMeetingUrl", "Preferences" }, Ui(() => task.GetInspector.RibbonButtonIds));
            Ui(() => task.GetInspector.Close(Outlook.OlInspectorClose.olDiscard));
        }

        [Fact]
        public void J11_ToolbarIsEnabledBySignInAndOpensNewAppointmentsWithRooms()
        {
            Outlook.Explorer explorer = App.ActiveExplorer();
            EditAdobeConnectSettings preferences = AddIn.EditSettings;
            // Both room buttons are disabled first, so that the wait below shows that signing in
            // enables them.
            Ui(() => { explorer.CommandBarButtons[0].Enabled = false; explorer.CommandBarButtons[1].Enabled = false; });
            explorer.ClickToolbarButton(Properties.Resources.Preferences_Label);
            Ui(() => Field<TextBox>(preferences, "textBoxPassword").Text = "alice-pass");
            Click(preferences, "btnLogin");
            // Login is done when its button is enabled again and every toolbar button is enabled.
            WaitFor(() => Field<Button>(preferences, "btnLogin").Enabled && explorer.CommandBarButtons.All(b => b.Enabled), "the room buttons");
            Click(preferences, "btnOK");

            // Cancelled while the rooms load: the worker finds the dialog gone, and the client goes on.
            explorer.ClickToolbarButton(Properties.Resources.SelectRoom_Label);
            Click(Shown<InvitationsMeetingRooms>(), "btnCancel");
            // A fixed pause lets the worker finish against the closed dialog, since there is
            // nothing left to wait on.
            System.Threading.Thread.Sleep(2000);

            explorer.ClickToolbarButton(Properties.Resources.SelectRoom_Label);
            InvitationsMeetingRooms rooms = Shown<InvitationsMeetingRooms>();
            WaitForRooms(rooms, "the room tree");
            Select(rooms.tvMeetings, "1201");
            Click(rooms, "btnCreate");
            // Select and Create opens a new appointment, which is now the active inspector, with
            // the room as its location.
            Outlook.Inspector selected = Ui(() => App.ActiveInspector());
            Assert.Equal("Alice Weekly", ((Outlook.AppointmentItem)selected.CurrentItem).Location);

            explorer.ClickToolbarButton(Properties.Resources.CreateRoom_Label);
            CreateMeetingRoom create = Shown<CreateMeetingRoom>();
            WaitForAudioProfiles(create);
            Ui(() => Field<RichTextBox>(create, "tbxName").Text = "Toolbar Room");
            Click(create, "btnOK");

            Outlook.Inspector created = Ui(() => App.ActiveInspector());
            // The created room goes into another new appointment, not the one opened by Select.
            Assert.Equal("Toolbar Room", ((Outlook.AppointmentItem)created.CurrentItem).Location);
            Ui(() => { selected.Close(Outlook.OlInspectorClose.olDiscard); created.Close(Outlook.OlInspectorClose.olDiscard); });
        }

        // Job J13, run before J12's test (tests run by name), which lists the room made here.
        [Fact]
        public void J12_RoomOnSomeonesBehalfIsCreatedWithTheOnBehalfName()
        {
            OpenMyMeetings();
            Click(MyMeetings, "btnDelegate");
            // The delegate chooser is the third form that My Meetings owns; the index depends on
            // the order in which its dialogs were created.
            var choose = (ChooseDelegatorMeeting)MyMeetings.OwnedForms[2];
            ListBox users = Field<ListBox>(choose, "lbxUsers");
            // The users are listed by full name in sorted order, as SortUsers leaves them.
            Assert.Equal(new[] { "Alice Archer", "Bob Baker", "Carol Cole", "Dave Dunn", "Erin Admin" }, Ui(() => users.Items.Cast<string>().ToArray()));

            Click(choose, "btnSelect");
            // Select with no name typed shows EnterMeetingName.
            Assert.Equal(new[] { session.LoadStringFromResource("EnterMeetingName") }, MessageBoxes.Take(1));
            Ui(() => { users.SelectedItem = "Dave Dunn"; Field<TextBox>(choose, "tbxMeetingName").Text = "Budget"; });
            Click(choose, "btnSelect");

            WaitFor(() => MyMeetings.Visible && !Field<Panel>(MyMeetings, "panel1").Visible, "My Meetings again");
            // The room is named with the typed name, " on behalf of " and the chosen user's full
            // name.
            Assert.Contains("Budget on behalf of Dave Dunn", session.sortedMeetings);
            Ui(() => MyMeetings.Hide());
        }

        // Job J12.
        [Fact]
        public void J13_DelegatedMeetingsFillTheSharedCalendarAppointment()
        {
            StoreLogin("alice@example.com", "alice-pass");
            // From the user's own calendar, DelegatedMeetings shows NotDelegateInfo instead of a
            // room list.
            Outlook.Inspector own = Ui(() => { var item = (Outlook.AppointmentItem)App.CreateItem(Outlook.OlItemType.olAppointmentItem); item.Display(false); return item.GetInspector; });
            own.ClickRibbonButton("DelegatedMeetings");
            Assert.Equal(new[] { session.LoadStringFromResource("NotDelegateInfo") }, MessageBoxes.Take(1));

            Outlook.Inspector shared = Ui(() => App.OpenSharedCalendarAppointment("Bob Baker"));
            shared.ClickRibbonButton("DelegatedMeetings");
            InvitationsMeetingRooms rooms = Shown<InvitationsMeetingRooms>();
            WaitForRooms(rooms, "the delegated rooms");
            // The delegated rooms are the children of the first top node. Each one carries " on
            // behalf of " in its name.
            string[] delegated = Ui(() => rooms.tvMeetings.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            Assert.Contains("Budget on behalf of Dave Dunn", delegated);
            Assert.All(delegated, name => Assert.Contains(" on behalf of ", name));

            // The node is found by the room's sco-id, taken from the session by its name.
            Select(rooms.tvMeetings, session.GetMeeting("Budget on behalf of Dave Dunn").ScoId);
            Click(rooms, "btnCreate");
            var item = (Outlook.AppointmentItem)shared.CurrentItem;
            Assert.Equal("Budget on behalf of Dave Dunn", item.Location);

            // Dave, for whom it was made, hosts the room too, but his delegated list leaves out names holding his own.
            StoreLogin("dave@example.com", "dave-pass");
            // A config naming this server as the default, written for the second login, so that
            // signing in as that user reaches this server.
            System.IO.File.WriteAllText(ConfigFile("dave@example.com"), "<config><defaultserver>" + Server.HttpAddress + "</defaultserver></config>");
            shared.ClickRibbonButton("DelegatedMeetings");
            InvitationsMeetingRooms daves = Shown<InvitationsMeetingRooms>();
            WaitForRooms(daves, "Dave's delegated rooms");
            Assert.Contains("Budget on behalf of Dave Dunn", session.sortedMeetings);
            // The user the room was made for hosts it, yet his delegated list is empty, since it
            // leaves out rooms made on his own behalf.
            Assert.Empty(Ui(() => daves.tvMeetings.Nodes[0].Nodes));
            Click(daves, "btnCreate");
            // Create with nothing selected shows PickMeetingRoom.
            Assert.Equal(new[] { session.LoadStringFromResource("PickMeetingRoom") }, MessageBoxes.Take(1));
            Click(daves, "btnCancel");
            StoreLogin("alice@example.com", "alice-pass");

            // With no Outlook accounts, DelegatedMeetings shows DelegatedExchangeError.
            App.SetAccounts();
            shared.ClickRibbonButton("DelegatedMeetings");
            Assert.Equal(new[] { session.LoadStringFromResource("DelegatedExchangeError") }, MessageBoxes.Take(1));
            // One Exchange account is put back, so later tests find an account again.
            App.SetAccounts(new Outlook.Account(Outlook.OlAccountType.olExchange, "user@example.com", "Example User"));
            Ui(() => { shared.Close(Outlook.OlInspectorClose.olDiscard); own.Close(Outlook.OlInspectorClose.olDiscard); });
        }
    }
}
