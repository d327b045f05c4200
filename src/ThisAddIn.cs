using System;
using System.Collections.Generic;
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ConnectOutlookAddIn
{
    /// <summary>
    /// The add-in as the host loads it: its ribbon object, its start-up (session, dialogs and
    /// explorer toolbar) and the tracking of open item windows.
    /// </summary>
    public partial class ThisAddIn
    {
        public Outlook.Application Application;

        /// <summary>Ribbon handed over by Ribbon_OnLoad, invalidated after a sign-in.</summary>
        public static IRibbonUI m_Ribbon;

        public EditAdobeConnectSettings EditSettings;
        public CustomizeInvitations customizeInvitations;
        public AddinWelcomeScreen WelcomeScreen;

        /// <summary>Open item windows, each dropped when its inspector closes.</summary>
        private static List<OutlookInspector> inspectors = new List<OutlookInspector>();
        private Outlook.Inspectors appInspectors;

        private CommandBarButton btnSelectRoom;
        private CommandBarButton btnCreateRoom;
        private CommandBarButton btnPreferences;

        public ThisAddIn(Outlook.Application application)
        {
            Application = application;
            Globals.ThisAddIn = this;
        }

        public IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new OutlookRibbonXCS(Application);
        }

        public void ThisAddIn_Startup(object sender, EventArgs e)
        {
            Session session = Session.GetSession();
            session.Start();

            // The dialogs open each other through OwnedForms, so owners are set in index order.
            WelcomeScreen = new AddinWelcomeScreen();
            EditSettings = new EditAdobeConnectSettings();
            EditSettings.Owner = WelcomeScreen;
            new ChangeConnectServer().Owner = EditSettings;
            EditMyMeetings myMeetings = new EditMyMeetings();
            myMeetings.Owner = EditSettings;
            new CreateMeetingRoom().Owner = myMeetings;
            customizeInvitations = new CustomizeInvitations();
            customizeInvitations.Owner = myMeetings;
            new ChooseDelegatorMeeting().Owner = myMeetings;
            new EditAudioDetails().Owner = customizeInvitations;

            appInspectors = Application.Inspectors;
            appInspectors.NewInspector += Inspectors_NewInspector;

            AddToolbar(session);

            if (session.bAdminShowWelcomeScreen)
                WelcomeScreen.Show();
        }

        public void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            appInspectors.NewInspector -= Inspectors_NewInspector;
            inspectors.Clear();
        }

        /// <summary>
        /// Returns the tracked inspector of an item window, or null when the window isn't tracked.
        /// </summary>
        public static OutlookInspector FindOutlookInspector(object window)
        {
            foreach (OutlookInspector inspector in inspectors)
            {
                if (inspector.Window == window)
                    return inspector;
            }
            return null;
        }

        /// <summary>
        /// Called after a sign-in: the room buttons can be used and the ribbon is queried again.
        /// </summary>
        public void EnableButtons()
        {
            btnSelectRoom.Enabled = true;
            btnCreateRoom.Enabled = true;
            if (m_Ribbon != null)
                m_Ribbon.Invalidate();
        }

        private void Inspectors_NewInspector(Outlook.Inspector Inspector)
        {
            OutlookInspector inspector = new OutlookInspector(Inspector);
            inspector.Close += delegate { inspectors.Remove(inspector); };
            inspectors.Add(inspector);
        }

        private void AddToolbar(Session session)
        {
            CommandBar toolbar = Application.ActiveExplorer().CommandBars.Add("ConnectToolbar", MsoBarPosition.msoBarTop, false, true);
            btnSelectRoom = AddButton(toolbar, Properties.Resources.SelectRoom_Label, SelectRoom_Click);
            btnCreateRoom = AddButton(toolbar, Properties.Resources.CreateRoom_Label, CreateRoom_Click);
            btnPreferences = AddButton(toolbar, Properties.Resources.Preferences_Label, Preferences_Click);

            // The room buttons sign in with the stored login, so they wait for a first sign-in.
            btnSelectRoom.Enabled = !string.IsNullOrEmpty(session.SFile);
            btnCreateRoom.Enabled = !string.IsNullOrEmpty(session.SFile);
            toolbar.Visible = true;
        }

        private CommandBarButton AddButton(CommandBar toolbar, string caption, _CommandBarButtonEvents_ClickEventHandler click)
        {
            CommandBarButton button = (CommandBarButton)toolbar.Controls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
            button.Caption = caption;
            button.Style = MsoButtonStyle.msoButtonCaption;
            button.Click += click;
            return button;
        }

        private void SelectRoom_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            new InvitationsMeetingRooms().Show();
        }

        private void CreateRoom_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            CreateMeetingRoom createForm = new CreateMeetingRoom();
            createForm.bIsToolbar = true;
            createForm.Show();
        }

        private void Preferences_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            EditSettings.Show();
            EditSettings.Text = Session.GetSession().LoadStringFromResource("PreferencesText");
        }
    }

    internal static class Globals
    {
        public static ThisAddIn ThisAddIn;
    }
}
