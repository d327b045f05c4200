/*
 * Supplies the Outlook ribbon for mail compose, task and appointment windows: GetCustomUI returns
 * XML read from embedded resources, and the public methods taking an IRibbonControl act as its
 * callbacks for labels, tooltips, images, visibility and clicks. Click handlers fetch the shared
 * Session to build meeting URLs and invitations, or open forms without blocking. Appointment
 * visibility and the delegated-meetings command both rely on IsInSharedCalendar, which walks child
 * windows of Outlook's active window through user32 calls and reads back an instance field set by
 * the enumeration callback. Ribbon_OnLoad hands the ribbon interface to ThisAddIn.
 */
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Core;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System;
using System.Text;
using System.Globalization;
using System.Drawing;
using System.Resources;
using System.Security.Permissions;

namespace ConnectOutlookAddIn
{
    [ComVisible(true)]
    public class OutlookRibbonXCS : IRibbonExtensibility
    {
        /// <summary>
        /// Kept from construction and used by click and visibility callbacks to reach the active
        /// explorer and inspector.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.Application Application; //Outlook Application Handle

        public OutlookRibbonXCS(Microsoft.Office.Interop.Outlook.Application outlookApplication)
        {
            Application = outlookApplication;          
        }

        /// <summary>
        /// Mail compose and task windows get the same mail resource, appointments get their own,
        /// and any other ribbon ID gets an empty string. The resource can still come back null if
        /// no embedded name matches.
        /// </summary>
        public String GetCustomUI(String ribbonID)
        {
            if (ribbonID == "Microsoft.Outlook.Mail.Compose")
            {
                return GetResourceText("ConnectOutlookAddin.RibbonResourceMail.xml");            
            }

            if (ribbonID == "Microsoft.Outlook.Task")
            {
                return GetResourceText("ConnectOutlookAddin.RibbonResourceMail.xml");
            }

            if (ribbonID == "Microsoft.Outlook.Appointment")
            {
                return GetResourceText("ConnectOutlookAddin.RibbonResourceAppointment.xml");
            }

            return string.Empty;
        }

       
        
        /// <summary>
        /// Each supertip callback returns a fixed localized resource string and ignores which
        /// control asked.
        /// </summary>
        public string PasteMyMeetingRoomUrl_GetSupertip(IRibbonControl control)
        {
            return ConnectOutlookAddIn.Properties.Resources.PasteMyMeetingRoomURL_Supertip;
        }

        public string AddMyMeetingRoom_GetSupertip(IRibbonControl control)
        {
            return ConnectOutlookAddIn.Properties.Resources.AddMyMeetingRoom_Supertip;
        }

        public string SelectAndAddMeetingRoom_GetSupertip(IRibbonControl control)
        {
            return ConnectOutlookAddIn.Properties.Resources.SelectAndAddMeetingRoom_Supertip;
        }

        public string CreateAndAddMeetingRoom_GetSupertip(IRibbonControl control)
        {
            return ConnectOutlookAddIn.Properties.Resources.CreateAndAddMeetingRoom_Supertip;
        }

        public string Preferences_GetSupertip(IRibbonControl control)
        {
            return ConnectOutlookAddIn.Properties.Resources.Preferences_Supertip;
        }

        public string DelegatedMeetings_GetSupertip(IRibbonControl control)
        {
            return ConnectOutlookAddIn.Properties.Resources.DelegatedMeetings_Supertip;
        }

        /// <summary>
        /// Always reports three items, whatever the control.
        /// </summary>
        public int ColorCombo_GetItemCount(IRibbonControl control)
        {
            return 3;
        }

        /// <summary>
        /// The group is visible only when the control's context maps to a known inspector wrapper;
        /// a null lookup hides it.
        /// </summary>
        public bool ColorWidgetsGroup_GetVisible(IRibbonControl control)
        {
            OutlookInspector inspector = ThisAddIn.FindOutlookInspector(control.Context);
            if (inspector != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Stores the ribbon interface in a static field on ThisAddIn, where it outlives this call.
        /// </summary>
        public void Ribbon_OnLoad(Microsoft.Office.Core.IRibbonUI ribbon)
        {
            ThisAddIn.m_Ribbon = ribbon;
        }

        /// <summary>
        /// Mirrors the four-int layout that GetWindowRect fills. Width and Height are derived: Left
        /// 10 and Right 110 give Width 100, and Top equal to Bottom gives Height 0.
        /// </summary>
        public struct Rect
        {
          public int Left;
          public int Top;
          public int Right;
          public int Bottom;

          public int Width
          {
            get
            {
              return Right - Left;
            }
          }

          public int Height
          {
            get
            {
              return Bottom - Top;
            }
          }
        }
           
       /// <summary>
       /// Cleared by IsInSharedCalendar, written by WindowEnumProc and read right after
       /// enumeration; shared by every caller on this instance.
       /// </summary>
       private bool bIsSharedCalendar;
       /// <summary>
       /// Matches the EnumChildWindows callback shape; returning true asks Windows to keep
       /// enumerating.
       /// </summary>
       public delegate bool WindowEnumDelegate(IntPtr hwnd, int lParam);

       [DllImport("user32.dll", EntryPoint = "EnumChildWindows")]
        public static extern int EnumChildWindows(IntPtr hwnd, WindowEnumDelegate del, int lParam);

       [DllImport("user32.dll", EntryPoint = "GetWindowText")]
        public static extern int GetWindowText(IntPtr hwnd, StringBuilder bld, int size);

       [DllImport("user32.dll", EntryPoint = "GetClassName", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern int GetClassName(IntPtr hWnd, System.Text.StringBuilder lpClassName, int nMaxCount);

       [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
       internal static extern bool GetWindowRect(IntPtr hWnd, ref Rect rect);

       [DllImport("user32.dll", SetLastError = true)]
       private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

       /// <summary>
       /// The result comes from a field cleared here and set during enumeration, so it is false
       /// when no child window matches.
       /// </summary>
       public bool IsInSharedCalendar(Microsoft.Office.Interop.Outlook.Application outlookApplication)
       {
           // The wrapper supplies the native handle whose child windows are walked.
           var outlookWindow = new OutlookWin32Window(outlookApplication.ActiveWindow());
           // The delegate is local, and EnumChildWindows runs it synchronously, so it only needs
           // to live for this call.
           WindowEnumDelegate cb = new WindowEnumDelegate(this.WindowEnumProc);
           // Cleared before each walk so a result from an earlier call cannot leak into this one.
           bIsSharedCalendar = false;
           EnumChildWindows(outlookWindow.Handle, cb, 0);
          
           return bIsSharedCalendar;
       }



       /// <summary>
       /// Called once per child window. Only windows whose value at index -12 equals 514 change the
       /// flag, and each such window overwrites it, so the last matching window decides the result.
       /// </summary>
       public bool WindowEnumProc(IntPtr hwnd, int lParam)
       {
           var style = GetWindowLong(hwnd, -12);

           if (style == 514)
           {
               // Titles longer than the 256-character buffer are cut short, which matters only if
               // "Calendar" falls past the cut.
               StringBuilder sb = new StringBuilder(256);
               GetWindowText(hwnd, sb, 256);
               var name = sb.ToString();

               var childRect = new Rect();
               GetWindowRect(hwnd, ref childRect);

               // A matching window counts as shared only if it has visible height and its title
               // lacks "Calendar"; a later match with height 0 or a title such as "Calendar" sets
               // the flag back to false.
               if (childRect.Height > 0 && (!name.Contains("Calendar")))
                   bIsSharedCalendar = true;
               else
                   bIsSharedCalendar = false;
           }
           // Always continues, so every child window is visited.
           return true;
       }

        #region Ribbon Callbacks

        public void PasteMyMeetingURL(Microsoft.Office.Core.IRibbonControl Ctrl)
        {
            Session session = Session.GetSession();
            // Resolves the default server from config first, then asks for that server's default
            // meeting URI.
            string url = XMLConfig.GetDefaultMeetingURIFromXML(session.config,XMLConfig.GetDefaultServerFromXML(session.config));
            // With no URI the user is told and nothing touches the clipboard.
            if (String.IsNullOrEmpty(url))
            {
                System.Windows.Forms.MessageBox.Show(session.LoadStringFromResource("NoDefaultRoom"),"Adobe Connect Outlook Add-in");
                return;
            }
            if (XMLConfig.GetSSLFlag(ref session.config))
                url = url.Replace("http://", "https://");

            // Single spaces on both sides keep the pasted URL apart from neighboring text.
            url = " " + url + " ";
            // The user's clipboard contents are replaced by the padded URL before the keystrokes
            // are sent.
            System.Windows.Forms.Clipboard.Clear();
            System.Windows.Forms.Clipboard.SetText(url);
            string inputCulture = System.Windows.Forms.InputLanguage.CurrentInputLanguage.Culture.ToString();
            if (inputCulture.Contains("ru"))
            {
                // The clipboard text is typed out character by character instead of pasted when
                // the input language culture name contains "ru"; +, ^, %, ~, braces, brackets and
                // parentheses are put in braces so SendKeys types them rather than reading key codes.
                System.Windows.Forms.SendKeys.Send(System.Text.RegularExpressions.Regex.Replace(System.Windows.Forms.Clipboard.GetText(), @"[+^%~(){}\[\]]", "{$0}"));//workaround for special character support for russian language
            }
            else
            {
                // Ctrl+V goes to whichever window has focus, pasting the clipboard set above.
                System.Windows.Forms.SendKeys.Send("^v");
            } 
        }

        /// <summary>
        /// The active inspector's current item must be an AppointmentItem, or the cast throws.
        /// </summary>
        public void AddMyMeetingRoom(Microsoft.Office.Core.IRibbonControl Ctrl)
        {
            Session session = Session.GetSession();
            var outlookApp = Application.ActiveExplorer().Application;
            Microsoft.Office.Interop.Outlook.AppointmentItem olMeeting = (Microsoft.Office.Interop.Outlook.AppointmentItem)outlookApp.ActiveInspector().CurrentItem;
            // A custom invitation from config for the current server and default room is
            // preferred; an empty result falls back to a generated default invitation.
            string strXML = XMLConfig.GetCustomInvitationFromXML(ref session.config,session.CurrentServer, session.DefaultMeetingRoom.Name);
            if (!String.IsNullOrEmpty(strXML))
            {
                olMeeting.Body = strXML;
                // In both branches the subject is the localized prefix followed by the room name.
                olMeeting.Subject = session.LoadStringFromResource("MeetingInvitationSubjectText") + session.DefaultMeetingRoom.Name;
            }
            else
            {
                strXML = session.CreateDefaultInvitationForMeeting(session.DefaultMeetingRoom.Name);
                olMeeting.Body = strXML;
                olMeeting.Subject = session.LoadStringFromResource("MeetingInvitationSubjectText") + session.DefaultMeetingRoom.Name;
            }
            // Location is set on either path, after the body and subject.
            olMeeting.Location = session.DefaultMeetingRoom.Name;
        }

        public void SelectAndAddMeetingRoom(Microsoft.Office.Core.IRibbonControl Ctrl)
        {
            Session session = Session.GetSession();
            var outlookApp = Application.ActiveExplorer().Application;
            Microsoft.Office.Interop.Outlook.AppointmentItem olMeeting = (Microsoft.Office.Interop.Outlook.AppointmentItem)outlookApp.ActiveInspector().CurrentItem;
            // The form is shown non-modally with ribbonFlag set before Show, so the click handler
            // returns at once.
            var invitationsForm = new InvitationsMeetingRooms();
            invitationsForm.ribbonFlag = true;
            invitationsForm.Show();
        }

        public void CreateAndAddMeetingRoom(Microsoft.Office.Core.IRibbonControl Ctrl)
        {
            var outlookApp = Application.ActiveExplorer().Application;
            var createForm = new CreateMeetingRoom();
            // The flag is set before Show so the form knows it was opened from the ribbon.
            createForm.BIsRibbon = true;
            createForm.Show();
        }

        public void Preferences(Microsoft.Office.Core.IRibbonControl Ctrl)
        {
            // Reuses the single settings form held by the add-in rather than creating one, and
            // retitles it after showing.
            Globals.ThisAddIn.EditSettings.Show();
            Globals.ThisAddIn.EditSettings.Text = Session.GetSession().LoadStringFromResource("PreferencesText");
        }

        public void DelegatedMeetings(Microsoft.Office.Core.IRibbonControl Ctrl)
        {

            var outlookApp = Application.ActiveExplorer().Application;
            Microsoft.Office.Interop.Outlook.Accounts accounts = outlookApp.Session.Accounts;

            // The shared-calendar check runs first; outside a shared calendar the user sees a
            // notice and no accounts are scanned.
            if (!IsInSharedCalendar(outlookApp))
            {
                MessageBox.Show(Session.GetSession().LoadStringFromResource("NotDelegateInfo"), "Adobe Connect Outlook Add-in");
                return;
            }

            // Opens the delegate form for the first Exchange account whose session user address
            // equals Outlook's current user address; if none matches, the error message below is
            // shown.
            foreach (Account account in accounts)
            {
                if (account.AccountType == OlAccountType.olExchange)
                {
                    if (account.Session.CurrentUser.Address == outlookApp.Session.CurrentUser.Address)
                    {
                        Microsoft.Office.Interop.Outlook.AppointmentItem olMeeting = (Microsoft.Office.Interop.Outlook.AppointmentItem)outlookApp.ActiveInspector().CurrentItem;
                        var delegatedMeetingsForm = new InvitationsMeetingRooms();
                        // Both flags are set before Show so the form opens in delegate mode.
                        delegatedMeetingsForm.isDelegate = true;
                        delegatedMeetingsForm.ribbonFlag = true;
                        delegatedMeetingsForm.Show();

                        return;
                    }
                }
            }
            MessageBox.Show(Session.GetSession().LoadStringFromResource("DelegatedExchangeError"), "Adobe Connect Outlook Add-in");
        }
        

        /// <summary>
        /// Maps each known button Id to its localized label; any other Id gets null.
        /// </summary>
        public String Button_GetLabel(IRibbonControl control)
        {
            switch (control.Id)
            {
                case "PasteMyMeetingUrl":
                   return ConnectOutlookAddIn.Properties.Resources.PasteURL_Label;                    
                case "AddMyMeetingRoom":
                    return ConnectOutlookAddIn.Properties.Resources.AddRoom_Label;
                case "SelectAndAddMeetingRoom":
                    return ConnectOutlookAddIn.Properties.Resources.SelectRoom_Label;
                case "CreateAndAddMeetingRoom":
                     return ConnectOutlookAddIn.Properties.Resources.CreateRoom_Label;
                case "Preferences":
                    return ConnectOutlookAddIn.Properties.Resources.Preferences_Label;
                case "DelegatedMeetings":
                    return ConnectOutlookAddIn.Properties.Resources.Delegate_Label;
                default:
                return null;
            }   
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Matches the requested name against every manifest resource name without regard to case
        /// and returns the full text of the first match, or null when none matches.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i],
                    StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (System.IO.StreamReader resourceReader =
                        new System.IO.StreamReader(
                        asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The four meeting-room buttons are hidden in a shared calendar, and each check walks the
        /// windows again, so up to four walks can happen per call. Other Ids, such as
        /// "Preferences", fall through to the inspector test.
        /// </summary>
        public bool RibbonAppointment_GetVisible(IRibbonControl control)
        {
            OutlookInspector inspector = ThisAddIn.FindOutlookInspector(control.Context);
            var inspectorApp = this.Application.ActiveExplorer().Application;
            if (IsInSharedCalendar(inspectorApp) && (control.Id == "PasteMyMeetingUrl"))
                return false;

            if (IsInSharedCalendar(inspectorApp) && (control.Id == "AddMyMeetingRoom"))
                return false;

            if (IsInSharedCalendar(inspectorApp) && (control.Id == "SelectAndAddMeetingRoom"))
                return false;

            if (IsInSharedCalendar(inspectorApp) && (control.Id == "CreateAndAddMeetingRoom"))
                return false;

            if (inspector != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Maps each known image name to its 32-pixel resource image converted for COM; unknown
        /// names get null.
        /// </summary>
        public stdole.IPictureDisp GetPNGImage(string imageName)
        {
            switch (imageName)
            {
                case "Add_32": return PictureConverter.ImageToPictureDisp(ConnectOutlookAddIn.Properties.Resources.Add_32);

                case "Create_32": return PictureConverter.ImageToPictureDisp(ConnectOutlookAddIn.Properties.Resources.Create_32);

                case "Paste_32": return PictureConverter.ImageToPictureDisp(ConnectOutlookAddIn.Properties.Resources.Paste_32);

                case "Select_32": return PictureConverter.ImageToPictureDisp(ConnectOutlookAddIn.Properties.Resources.Select_32);

                case "Delegate_32": return PictureConverter.ImageToPictureDisp(ConnectOutlookAddIn.Properties.Resources.Delegate_32);

                case "Preferences_32": return PictureConverter.ImageToPictureDisp(ConnectOutlookAddIn.Properties.Resources.Preferences_32);
         
                default: return null;
            }
        }

        /// <summary>
        /// Helper class that converts from an image to picture
        /// </summary>
        internal class PictureConverter : System.Windows.Forms.AxHost
        {
            /// <summary>
            /// A private constructor means no instance is ever made; the class exists to call
            /// AxHost's protected static conversion helpers.
            /// </summary>
            private PictureConverter()
                : base(string.Empty)
            {
            }

            static public stdole.IPictureDisp ImageToPictureDisp(System.Drawing.Image image)
            {
                return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
            }

            static public stdole.IPictureDisp IconToPictureDisp(System.Drawing.Icon icon)
            {
                // Icons are first converted to bitmaps so they share the image path.
                return ImageToPictureDisp(icon.ToBitmap());
            }

            static public System.Drawing.Image PictureDispToImage(stdole.IPictureDisp picture)
            {
                return GetPictureFromIPicture(picture);
            }
        }

        #endregion

    }
}
