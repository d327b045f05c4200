namespace ConnectOutlookAddIn
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using Microsoft.Win32;

    /// <summary>Current session in the Add-in.</summary>
    class Session
    {
        // Singleton 
        private static Session session;

        #region Admin Options
        /// <summary>Admin default server address.</summary>
        public string sAdminServer;
        /// <summary>Admin flag to change or no the server address.</summary>
        public bool bAdminChangeServer;
        /// <summary>Admin flag to display or no the "Welcome" screen.</summary>
        public bool bAdminShowWelcomeScreen;
        #endregion

        #region Login Screen
        private string sLoginName;
        private bool bChangedServer;
        #endregion

        #region "GetInfoRequest"
        private string strFullName ;
        private string strSCOShortcuts;
        private string strEmail;

        /// <summary>Cookie issued by the server upon login.</summary>
        private string sCookie;
        /// <summary>Domain address of the current Connect session.</summary>
        private string sHost;
        /// <summary>Principal ID of the logged-in user.</summary>
        private string sUserID;
        #endregion

        /// <summary>Indicates whether or not the invitation text box was modified after one of the options was selected.</summary>
        private bool bFlagChangedInvitation;
        /// <summary>Path for the login history xml config file.</summary>
        private string sFile;

        /// <summary>Xml document containing login history and current session preferences.</summary>
        public System.Xml.XmlDocument config;
        /// <summary>Default invitation contents.</summary>
        private string sDefaultInvitationPattern;
        /// <summary>Default meeting room.</summary>
        private Meeting currentRoom ;
        /// <summary>Account Id of the logged-in user.</summary>
        private string sAccountID;
        /// <summary>Principal Id of the current logged-in user.</summary>
        private string sPrincipalID;
        /// <summary>Flag to specify if we are the host or not.</summary>
        private bool bIsMeetingHost ;
        /// <summary>SCO ID for the "My Templates" folder.</summary>
        private string strMeetingTemplatesSCOID;
        /// <summary>Flag that specifies if user is using proxy connection or not.</summary>
        private bool bUseProxy ;
        /// <summary>Proxy address.</summary>
        private string sProxyHost ;
        /// <summary>Proxy port.</summary>
        private int iProxyPort ;
        /// <summary>Update the invitation default text if a new data alert is warned by connect server.</summary>
        private bool bUpdateInvitationText ; 
        //Request instance to use methods without need to create new
        private Request req;
        /// <summary>Flag for always using SSL for the Connect links.</summary>
        private bool bAlwaysUseSSL ;
        /// <summary>Flag for don't show again the connection screen.</summary>
        private bool bDontShowWelcomeScreen ; 

        /// <summary>Table containing all meetings</summary>
        public Dictionary<string, Meeting> meetingsTable;
        /// <summary>Table containing all users</summary>
        public Dictionary<string, ConnectUser> usersTable;
        /// <summary>Table containing valid conference profiles</summary>
        public Dictionary<string, AudioProfile> audioProfiles;

        /// <summary>SCO id for the meeting understudy.</summary>
        private string strSCOMeetingID;
        /// <summary>Flag that indicates whether or not the xml will be saved.</summary>
        private bool bSaveXml;

        /// <summary>Previous user in the Login screen.</summary>
        private string sPreviousUser;

        /// <summary>Flag that indicates if the current session belongs to the admin server.</summary>
        private bool bIsAdminServer;

        /// <summary>Indicates if the user changed the server in the preferences.</summary>
        public bool bPrefChangedServer;

        /// <summary>Indicates whether or not an OCS room helper has been created.</summary>
        public bool bCreateRoomHelper;

        #region "LoginRequest"
        /// <summary>Flag that indicates if the current user is logged in.</summary>
        public bool bIsLoggedIn = true;
        #endregion

        #region "AudioProfiles"
        /// <summary>Conf number, universal for every meeting</summary>
        private string sConfNumber = "";
        /// <summary>Participant access code for the conference profile.</summary>
        private string sParticipantCode = "";
        /// <summary>Moderator access code for the conference profile.</summary>
        private string sModeratorCode = "";
        #endregion

        /// <summary> Default meeting room instance</summary>
        private Meeting defaultMeetingRoom = new Meeting();
        /// <summary> Current server</summary>
        private string sCurrentServer = "";
        /// <summary> Restore server from preferences after cancel </summary>
        public bool bRestoreServer = true;

        /// <summary>Lists of meetings sorted alphabetically</summary>
        public List<string> sortedMeetings = new List<string>();
        /// <summary>List of meetings, favourites and templates, sorted</summary>
        public List<string> sortedMeetingsFull = new List<string>();
        /// <summary>List of users sorted alphabetically</summary>
        public List<string> sortedUsers = new List<string>();
        /// <summary>List of servers sorted</summary>
        public List<string> servers = new List<string>();

        /// <summary>
        /// Special constructor which sets up proxy parameters and default invitation pattern.
        /// Since it's private member, class cannot be instanced externally.
        /// </summary>
        private Session()
        {
            // Create instance of the current request.
            req = new Request();

            // Find out if you need to use proxy
            WebProxy webProxy = WebProxy.GetDefaultProxy();
            // Address is null when no default proxy is configured. In that case bUseProxy stays
            // false and host and port keep their defaults.
            if (webProxy.Address != null)
            {
                bUseProxy = true;
                sProxyHost = webProxy.Address.Host;
                iProxyPort = webProxy.Address.Port;
            }
            
            // The pattern is built once, in the constructor. It uses the UI culture that
            // LoadStringFromResource sets on that thread at that time, so later culture changes do
            // not rebuild it.
            this.CreateDefaultInvitationPattern();
        }




        #region starting methods
        public void Start()
        {
            // Reset on every Start, and only set back to true by the setup.ini branches below.
            BIsAdminServer = false;

            // User has logged in once
            if (System.IO.File.Exists(GetUserDataPath() + "\\" + session.GetUserNameFromRegistry() + ".xml"))
            {
                // Xml has been stored previously
                BSaveXml = false;
                // This must match the path tested above, because XMLConfig reads from sFile.
                sFile = GetUserDataPath() + "\\" + session.GetUserNameFromRegistry() + ".xml";
                // Get Xml document containing all the information from the User's local App Data.
                Config = XMLConfig.InitConfigXML();
                // Set up the login info taken from the Xml.
                CurrentServer = XMLConfig.GetDefaultServerFromXML(session.config);
                DefaultMeetingRoom.Name = XMLConfig.GetDefaultMeetingRoomFromXML(session.config, CurrentServer);
                AlwaysUseSSL = XMLConfig.GetSSLFlag(ref session.config);
                // Session setup
                XMLConfig.InitSessionFromXML(session.GetUserNameFromRegistry(), session.CurrentServer);
            }
            // First time user logs in
            else
            {
                // Both branches leave BSaveXml false, and Start never sets it to true.
                BSaveXml = false;
                Config = XMLConfig.InitConfigXML();
            }

            // Pick up values from setup.ini if it exists.
            string path = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetAssembly(typeof(Session)).CodeBase).LocalPath) + "\\setup.ini";
	        if (File.Exists(path))
	        {
                IniFile Setup = new IniFile(path);
                sAdminServer = Setup.IniReadValue("admin", "server");
                // Only "change=false" (any case) locks the server; a missing or non-boolean value
                // allows changes, as without an ini file.
                bAdminChangeServer = !string.Equals(Setup.IniReadValue("admin", "change"), "false", StringComparison.OrdinalIgnoreCase);
                try
                {
                    bAdminShowWelcomeScreen = Convert.ToBoolean(Setup.IniReadValue("admin", "displaywelcomescreen"));
                    // The registry is written only when the ini value parsed. A later run without
                    // the ini therefore reads back the admin's last value.
                    SaveDisplayWelcomeScreenFlagToRegistry();
                }
                catch (Exception)
                {
                    // In case ini entry doesnt exist
                    bAdminShowWelcomeScreen = GetDisplayWelcomeScreenFlagFromRegistry();
                }

                // Appended on every Start call, without checking for duplicates.
                session.servers.Add(sAdminServer);

                // When the admin forbids changes, the admin server replaces whatever server was
                // loaded from the user's XML above.
                if (bAdminChangeServer == false)
                {
                    // Don't allow user to change addresses.
                    session.CurrentServer = sAdminServer;
                    BIsAdminServer = true;
                }
                else
                {
                    // If the user has no default server stored, the admin server is used and the
                    // session is flagged as the admin server.
                    if (string.IsNullOrEmpty(XMLConfig.GetDefaultServerFromXML(session.config)))
                    {
                        // There is no default server set, the admin server will we the default.
                        session.CurrentServer = sAdminServer;
                        bIsAdminServer = true;
                    }
                    else
                    {
                        // Allow user to change addresses and set it
                        BIsAdminServer = false;
                    }
                }
	        }
            else
            {
                // Allow user to change addresses
                bAdminChangeServer = true;
                // Without an ini file, the welcome screen flag comes only from the registry, which
                // defaults to "True".
                bAdminShowWelcomeScreen = GetDisplayWelcomeScreenFlagFromRegistry();
            }
        }

        #endregion


        #region Directory and file methods

        /// <summary>
        /// Gets (and creates if needed) local app data path for Connect Outlook Add-in
        /// </summary>
        /// <returns>Local user app data path.</returns>
        public static string GetUserDataPath()
        {
            string path = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
	        path = System.IO.Path.Combine(path, "AdobeConnectAddin");
	        if (System.IO.Directory.Exists(path) == false)
	        {
              System.IO.Directory.CreateDirectory(path);
	        }
	        return path;
        }

        #endregion

        /// <summary>
        /// Gets the instance of the session.
        /// </summary>
        /// <returns>Reference to the only instance of the class.</returns>
        public static Session GetSession()
        {
            // The instance is created on first use. Start reads the static field, so GetSession
            // must have run before Start.
            if(session == null)
            {
                session = new Session();
            }

            return session;
        }

        /// <summary>
        /// Populates certain fields of meetings stored in the table and also sorts them depending on the depth.
        /// The root folder will be the first alphabetically then the rest of them follow.
        /// </summary>
        /// <param name="sResponse">Server response</param>
        public void CombineMeetingsList(string sResponse)
        {
            try
            {
                // Find out if login meeting has been deleted
                bool found = false;

                // Either the templates scoID or the meetings SCO list are populated.
                System.IO.TextReader stringReader;
                System.Xml.XmlDocument doc;

                // If we're listing meetings and the meeting table is empty, add
                // all the meetings the user can see
                if (string.IsNullOrEmpty(session.StrMeetingTemplatesSCOID) && meetingsTable.Count == 0)
                {
                    // Create an XMLReader to parse.
                    stringReader = new System.IO.StringReader(sResponse);

                    // Load the XmlDocument with the XML.
                    doc = new System.Xml.XmlDocument();
                    doc.Load(stringReader);

                    System.Xml.XmlNodeList curMt;

                    Meeting cMeeting;

                    // Read the XML of all the rooms on the server (and all children).
                    curMt = doc.DocumentElement.SelectNodes("/results/my-meetings/meeting");

                    // Go throug each meeting.
                    foreach (XmlNode node in curMt)
                    {
                        // Added just to support Connect Pro 6 servers, all the rooms you can see are host rooms.
                        if (node.Attributes["permission-id"].Value == "host")
                        {
                            cMeeting = new Meeting();

                            // Get the values that we need.
                            cMeeting.ScoId = node.Attributes["sco-id"].Value;
                            cMeeting.Stype = node.Attributes["type"].Value;
                            cMeeting.PermissionId = node.Attributes["permission-id"].Value;
                            // Convert.ToInt16 throws for values outside -32768..32767. The catch
                            // below then shows the error and leaves the table partly filled.
                            cMeeting.ActiveParticipants = Convert.ToInt16(node.Attributes["active-participants"].Value);
                            cMeeting.Name = node.SelectSingleNode("name").InnerText;
                            cMeeting.DomainName = node.SelectSingleNode("domain-name").InnerText;
                            cMeeting.UrlPath = node.SelectSingleNode("url-path").InnerText;
                            cMeeting.Expired = Convert.ToBoolean(node.SelectSingleNode("expired").InnerText);

                            // Set's meeting as #1 depth to appear in main list
                            cMeeting.Depth = 1;

                            // Some items may not have a description.
                            if (node.SelectSingleNode("description") != null)
                            {
                                cMeeting.Summary = node.SelectSingleNode("description").InnerText;

                                // Update the current session if the sco is on the table.
                                if (meetingsTable.ContainsKey(cMeeting.ScoId))
                                    meetingsTable[cMeeting.ScoId].Summary = cMeeting.Summary;

                            }
                            // Added to table indexed by Sco ID.

                            meetingsTable.Add(cMeeting.ScoId, cMeeting);
                        }
                    }
                }

                /* MYTEMPLATES OR FAVORITES DON'T NEED A TABLE, ALL THE MEETINGS ARE BE COMPLETELY LISTED */
                // Complete all values that weren't set before, i.e. name, url, etc.
                foreach (KeyValuePair<string, Meeting> kvp in meetingsTable)
                {
                    // The default room is read from the XML on every pass. If no entry's Name
                    // matches it, found stays false.
                    string sDefRoomTemp = XMLConfig.GetDefaultMeetingRoomFromXML(session.config, CurrentServer);

                    if (kvp.Value.Name == sDefRoomTemp)
                        found = true;

                    // Entries from the folder listing carry no domain-name, so they take the login
                    // host.
                    if (string.IsNullOrEmpty(kvp.Value.DomainName))
                        kvp.Value.DomainName = sHost;
                }

                sortedMeetings.Clear();
                sortedMeetingsFull.Clear();

                // Sort the meetings only
                foreach (KeyValuePair<string, Meeting> kvp in meetingsTable)
                {
                    /* SORT MEETINGS IN CURRENT TABLE */
                    if (kvp.Value.IsMeeting())
                        sortedMeetings.Add(kvp.Value.Name);
                }

                // The full list skips the "My Templates" folder and only takes depth-1 items. It
                // is not sorted, so its order is the dictionary's enumeration order.
                foreach (KeyValuePair<string, Meeting> kvp in meetingsTable)
                {
                    /* THIS IS THE FINAL FULL SORTED LIST, IT HAS THE METTINGS IN DEPTH 1 AND THE FAVORITES AND TEMPLATES FOLDERS*/
                    if (kvp.Value.Depth == 1 && kvp.Value.Name != "My Templates")
                        sortedMeetingsFull.Add(kvp.Value.Name);
                }

                // Invariant-culture ordering keeps the meeting list order independent of the
                // user's locale. GetFirstMeeting relies on index 0 of this list.
                StringComparer stringComparer = StringComparer.InvariantCulture;
                sortedMeetings.Sort(stringComparer);

                /* DEFAULT MEETING ROOM IS DELETED, ERASE FROM XML */
                if (!found)
                    XMLConfig.RemoveDefaultMeetingFromXML(ref session.config, session.CurrentServer);
            }
            catch (Exception ex)
            {
                MessageBox.Show(session.LoadStringFromResource("PopulateMeetingError"), "Adobe Connect Outlook Add-in");
                // Log the exception.
                TextFileLogger errorLog = new TextFileLogger();
                errorLog.LogError(ex);
            }
        }

        /// <summary>
        /// Add-in does not show all meetings just those in folders selected by the user.
        /// </summary>
        /// <param name="sResponse"></param>
        public void PopulateMeetingsWithFolders(string sResponse)
        {
            try
            {
                // A new table replaces the previous one. Any earlier meetings are dropped even if
                // parsing fails below.
                meetingsTable = new Dictionary<string, Meeting>();

                // Create an XMLReader to parse.
                System.IO.TextReader stringReader = new System.IO.StringReader(sResponse);

                // Load the XmlDocument with the XML.
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(stringReader);

                System.Xml.XmlNodeList curMt;
                System.Xml.XmlNode currentNode;
                // Temporal variables.
                Meeting cMeeting;

                // Read the XML of all the rooms on the server (and all children).
                curMt = doc.DocumentElement.SelectNodes("/results/expanded-scos/sco");

                // Go through each element.
                foreach (XmlNode node in curMt)
                {
                    // Initialize objects.
                    cMeeting = new Meeting();

                    // Get the values that we need.
                    cMeeting.Depth = Convert.ToInt32(node.Attributes["depth"].Value);
                    cMeeting.ScoId = node.Attributes["sco-id"].Value;
                    cMeeting.Stype = node.Attributes["type"].Value;
                    cMeeting.FolderID = node.Attributes["folder-id"].Value;
                    cMeeting.Name = node.SelectSingleNode("name").InnerText;
                    cMeeting.UrlPath = node.SelectSingleNode("url-path").InnerText;

                    // Some items may not have a description.
                    if ((currentNode = node.SelectSingleNode("description")) != null)
                        cMeeting.Summary = currentNode.InnerText;

                    /* ADD ALL ELEMENTS TO FAVORITES TABLE (JUST ONE TABLE, INDEPENDENT OF LEVELS) */
                     meetingsTable.Add(cMeeting.ScoId, cMeeting);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(session.LoadStringFromResource("PopulateMeetingError"), "Adobe Connect Outlook Add-in");
                 // Log the exception
                    TextFileLogger errorLog = new TextFileLogger();
                    errorLog.LogError(ex);
            }
        }

        /// <summary>
        /// Creates dictionary containing valid profiles retrieved from the server.
        /// </summary>
        /// <param name="sResponse">Xml responses containing a list of profiles.</param>
        public void PopulateAudioProfiles(string sResponse)
        {
            try
            {
                // Create table
                audioProfiles = new Dictionary<string, AudioProfile>();

                // Create an XMLReader to parse.
                System.IO.TextReader stringReader = new System.IO.StringReader(sResponse);

                // Load the XmlDocument with the XML.
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(stringReader);

                XmlNodeList curMt;
                AudioProfile aProfile;
                // Read the XML of all the conference profiles on the server
                curMt = doc.DocumentElement.SelectNodes("/results/telephony-profiles/profile");

                // Go through each element.
                foreach (XmlNode node in curMt)
                {
                    // Initialize objects.
                    aProfile = new AudioProfile();

                    aProfile.sProfileID = node.Attributes["profile-id"].Value;
                    aProfile.sProfileName = node.SelectSingleNode("profile-name").InnerText;
                    aProfile.sProfileStatus = node.Attributes["profile-status"].Value;
                    aProfile.sProfileProviderID = node.Attributes["provider-id"].Value;

                    // Add it to the dictionary
                    if (aProfile.sProfileStatus == "enabled")
                    {
                        audioProfiles.Add(aProfile.sProfileName, aProfile);
                    }
                }
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(session.LoadStringFromResource("PopulateAudioProfilesError"), "Adobe Connect Outlook Add-in");
                 // Log the exception
                    TextFileLogger errorLog = new TextFileLogger();
                    errorLog.LogError(ex);
            }
        }

        /// <summary>
        /// Method to sort user names alphabetically to prepare the list for display
        /// </summary>
        public void SortUsers()
        {
            try
            {
                // List to sort the keys
                List<string> sortKeys = new List<string>();

                // Clear list of old sorted users
                sortedUsers.Clear();

                // Fill list with
                foreach (KeyValuePair<string, ConnectUser> de in usersTable)
                {
                    sortKeys.Add(de.Key);
                }

                // This uses the default current-culture comparer, unlike the invariant comparer
                // used for meetings.
                sortKeys.Sort();

                for (int i = 0; i < sortKeys.Count; i++)
                {
                    sortedUsers.Add(sortKeys[i]);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(GetSession().LoadStringFromResource("DisplayUsersError"), "Adobe Connect Outlook Add-in");
                // Log the exception
                TextFileLogger errorLog = new TextFileLogger();
                errorLog.LogError(ex);
            }
        }

        /// <summary>
        /// Initialize the default pattern for the Invitations text box
        /// </summary>
        private void CreateDefaultInvitationPattern()
        {
            ArrayList dataList = new ArrayList();

            // Adds as much literal texts as needed for the invitation string.
            dataList.Add(this.LoadStringFromResource("PleaseJoinMeetingInv"));
            // Add empty rows
            dataList.Add("");
            dataList.Add(this.LoadStringFromResource("MeetingNameInv") + " {Meeting Name}");
            dataList.Add(this.LoadStringFromResource("SummaryInv") + " {Summary}");
            dataList.Add(this.LoadStringFromResource("InvitedByInv") + " {LoginFullName} ({LoginEmail})");
            // Add empty rows
            dataList.Add("");
            dataList.Add(this.LoadStringFromResource("ToJoinTheMeetingInv"));
            dataList.Add("{FullMeetingURL}");
            // Add empty rows
            dataList.Add("");
            dataList.Add("----------------");
            dataList.Add(this.LoadStringFromResource("IfYouHaveNeverInv"));
            // {ServerAddress} is filled per meeting with its DomainName when the invitation is
            // created.
            dataList.Add(this.LoadStringFromResource("TestYourConnectionInv")+" http://{ServerAddress}/" + this.LoadStringFromResource("goURL"));
            dataList.Add(this.LoadStringFromResource("GetAQuickOverviewInv")+" http://www.adobe.com/" + this.LoadStringFromResource("quickOverview"));
            dataList.Add(this.LoadStringFromResource("AdobeCopyrightInv"));

            // Copy pattern
            for (int i = 0; i < dataList.Count; i++)
            {
                // The backing field starts as null, and concatenating null yields "", so the first
                // line has no prefix. Every line, including the last one, ends in "\n". An empty
                // entry therefore becomes a blank line.
                this.DefaultInvitationPattern = this.DefaultInvitationPattern + dataList[i] + "\n";
            }
        }

        /// <summary>
        /// Encode a Base 64 string
        /// </summary>
        /// <param name="toEncode">String to encode in Base 64</param>
        /// <returns>Encoded string in Base 64</returns>
        public string EncodeTo64(string toEncode)
        {
            // Encodes to byte array
            byte[] toEncodeAsBytes = System.Text.Encoding.Unicode.GetBytes(toEncode);
            // Encodes string in Base64
            return System.Convert.ToBase64String(toEncodeAsBytes);
        }

        /// <summary>
        /// Decodes a Base64 string
        /// </summary>
        /// <param name="encodedData">Base64 encoded string.</param>
        /// <returns>Decoded string.</returns>
        public string DecodeFrom64(string encodedData)
        {
            // Decodes string into a byte array.
            byte[] encodedDataAsBytes = System.Convert.FromBase64String(encodedData);
            // String is created from the byte array.
            return System.Text.Encoding.Unicode.GetString(encodedDataAsBytes);
        }

        /// <summary>
        /// Method that creates default invitation when the current meeting changes.
        /// </summary>
        /// <param name="sMeetingName">meeting's name</param>
        /// <returns>Default invitation for the selected meeting</returns>
        public string CreateDefaultInvitationForMeeting(string sMeetingName)
        {
            string newInvitation = "";
            Meeting iMeeting;
            try
            {
                Remoting invitationRemoting = new Remoting();
                string conferenceAccess = invitationRemoting.GetAudioConferenceDetailsForMeeting(sMeetingName);

                if (meetingsTable == null)
                {
                    MessageBox.Show(session.LoadStringFromResource("CouldNotCreateDefaultInvitation"), "Adobe Connect Outlook Add-in " + session.LoadStringFromResource("ErrorCreatingInvitation"));
                    return "";
                }

                foreach (KeyValuePair<string, Meeting> kvp in meetingsTable)
                {
                    if (kvp.Value.Name == sMeetingName)
                    {
                        iMeeting = kvp.Value;
                        // Each meeting whose Name equals sMeetingName overwrites newInvitation, so
                        // when names repeat, the last match in enumeration order wins.
                        newInvitation = this.DefaultInvitationPattern.Replace("{Meeting Name}", iMeeting.Name);
                        newInvitation = newInvitation.Replace("{Summary}", iMeeting.Summary);
                        newInvitation = newInvitation.Replace("{LoginFullName}", this.StrFullName);
                        newInvitation = newInvitation.Replace("{LoginEmail}", this.StrEmail);
                        // sLink becomes the whole line that starts with the localized "to join"
                        // text, cut at its newline. The phone details below are inserted relative
                        // to that line, so it must be found before {FullMeetingURL} is replaced
                        // further down.
                        string sLink = newInvitation.Substring(newInvitation.IndexOf(LoadStringFromResource("ToJoinTheMeetingInv")));
                        sLink = sLink.Substring(0, sLink.IndexOf('\n'));

                        if (!string.IsNullOrEmpty(conferenceAccess))
                        {
                            // This looks up by ScoId and reads the same entry kvp already holds.
                            // The phone lines are only added when the remoting call returned some
                            // conference access text.
                            if (!string.IsNullOrEmpty(meetingsTable[iMeeting.ScoId].ParticipantCode))
                                newInvitation = newInvitation.Insert((newInvitation.IndexOf(sLink) - 1), "\n" + session.LoadStringFromResource("ParticipantCode") + " " + meetingsTable[iMeeting.ScoId].ParticipantCode);

                            if (!string.IsNullOrEmpty(meetingsTable[iMeeting.ScoId].ConferenceNumber))
                                newInvitation = newInvitation.Insert((newInvitation.IndexOf(sLink) - 1), "\n" + session.LoadStringFromResource("ConfNumber") + " " + meetingsTable[iMeeting.ScoId].ConferenceNumber + "\n");
                        }

                        newInvitation = newInvitation.Replace("{FullMeetingURL}", AlwaysUseSSL ? "https://" + iMeeting.DomainName + iMeeting.UrlPath : "http://" + iMeeting.DomainName + iMeeting.UrlPath);
                        newInvitation = newInvitation.Replace("{ServerAddress}", iMeeting.DomainName);
                    }
                }
                // When no meeting has the given name this returns "". The caller gets "" when the
                // table is null as well, and null only when an exception was caught.
                return newInvitation;
            }
            catch (Exception ex)
            {
                MessageBox.Show(session.LoadStringFromResource("CreateDefInvitationError"), "Adobe Connect Outlook Add-in");
                // Log the exception
                TextFileLogger errorLog = new TextFileLogger();
                errorLog.LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// Gets a string of the current culture's resource based off a string identifier
        /// </summary>
        /// <param name="strKey">Resource string identifier</param>
        /// <returns>String of resource</returns>
        public string LoadStringFromResource(string strKey)
        {
            //Using the current UI culture localizes both Windows Forms and Add-in controls
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;
            return ConnectOutlookAddIn.Properties.Resources.ResourceManager.GetString(strKey, Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// Gets a string of the resource based off a string identifier and a specific culture
        /// </summary>
        /// <param name="strKey">Resource string identifier</param>
        /// <param name="culture">Culture that resource is needed</param>
        /// <returns>String of resource</returns>
        public string LoadStringFromResource(string strKey, CultureInfo culture)
        {
            return ConnectOutlookAddIn.Properties.Resources.ResourceManager.GetString(strKey, culture);
        }

        /// <summary>
        /// Loads User Name from registry
        /// </summary>
        /// <returns>The User's name</returns>
        public string GetUserNameFromRegistry()
        {
            //Load Registry Key
            RegistryKey rk = Registry.CurrentUser;
            // CreateSubKey creates the settings key if it is absent, so reading never fails for a
            // missing key.
            rk = rk.CreateSubKey(@"Software\Adobe\Adobe Connect Outlook Add-in\Settings");

            string str = (string)rk.GetValue("Login", @"username@company.com");
            rk.Close();

            return str;
        }

        /// <summary>
        /// Loads the User password from the registry
        /// </summary>
        /// <returns>The User's password</returns>
        public string GetUserPasswordFromRegistry()
        {
            AESEncrypt aesEncrypt = new AESEncrypt();
            //Load Registry Key
            RegistryKey rk = Registry.CurrentUser;
            rk = rk.CreateSubKey(@"Software\Adobe\Adobe Connect Outlook Add-in\Settings");

            // Try to convert in any case
            if ((string)rk.GetValue("Password") != null)
                return aesEncrypt.DecryptString((string)rk.GetValue("Password", @"123456"));
            else
                return (string)rk.GetValue("Password", @"123456");


        }

        /// <summary>
        /// Gets the display welcome screen flag from the client's registry.
        /// </summary>
        /// <returns>The flag to display the welcome screen or not.</returns>
        public bool GetDisplayWelcomeScreenFlagFromRegistry()
        {
            //Load Registry Key
            RegistryKey rk = Registry.CurrentUser;
            rk = rk.CreateSubKey(@"Software\Adobe\Adobe Connect Outlook Add-in\Settings");

            // SetValue stores the bool as the string "True" or "False", which Convert.ToBoolean
            // parses back.
            bool flag = Convert.ToBoolean(rk.GetValue("displaywelcomescreen", "True"));
            rk.Close();

            return flag;
        }

        /// <summary>
        /// Save the display welcome screen flag to the client's registry.
        /// </summary>
        public void SaveDisplayWelcomeScreenFlagToRegistry()
        {
            //Load Registry Key
            RegistryKey rk = Registry.CurrentUser;
            rk = rk.CreateSubKey(@"Software\Adobe\Adobe Connect Outlook Add-in\Settings");

            // The admin value is written, not the user's DontShowWelcomeScreen flag.
            rk.SetValue("displaywelcomescreen", this.bAdminShowWelcomeScreen);
            rk.Close();
        }

        /// <summary>
        /// Gets the default meeting's url. If current meeting isn't set returns null
        /// </summary>
        /// <returns>Default meeting url</returns>
        public string GetDefaultMeetingURL()
        {
            try
            {
                Session session = Session.GetSession();

                string sDefRoomTemp = XMLConfig.GetDefaultMeetingRoomFromXML(session.config, session.CurrentServer);

                // A null or empty default room shows a message and returns null instead of a link.
                if (string.IsNullOrEmpty(sDefRoomTemp))
                {
                    MessageBox.Show(this.LoadStringFromResource("NoDefaultRoom"), "Adobe Connect Outlook Add-in");
                    return null;
                }

                // The link has no scheme, only host plus path. If the name is not in the table,
                // GetMeeting returns a new Meeting, so only its UrlPath default is appended.
                return session.sHost + session.GetMeeting(sDefRoomTemp).UrlPath;
            }
            catch (Exception ex)
            {
                MessageBox.Show(session.LoadStringFromResource("NoDefMeetingURLError"), "Adobe Connect Outlook Add-in");
                // Log the exception
                TextFileLogger errorLog = new TextFileLogger();
                errorLog.LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// Loads admin server from the registry
        /// </summary>
        /// <returns>The admin server name as a string. Can contain subdomain.</returns>
        public string GetAdminServerFromRegistry()
        {
            //Load Registry Key
            RegistryKey rk = Registry.CurrentUser;
            rk = rk.CreateSubKey(@"Software\Adobe\Adobe Connect Outlook Add-in\Settings");

            string str = (string)rk.GetValue("AdminServer", @"server.com");

            return str;
        }

        /// <summary>
        /// Creates a dictionary of users from the response string.
        /// </summary>
        /// <param name="sResponse">The response xml doc that contains the list of email contacts</param>
        public void PopulateUsers(string sResponse)
        {
            try
            {
                // Zero out the dict to ensure there's nothing in it.
                this.usersTable = new Dictionary<string, ConnectUser>();

                // Create an XMLReader to parse.
                System.IO.TextReader stringReader = new System.IO.StringReader(sResponse);

                // Load the XmlDocument with the XML.
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(stringReader);

                System.Xml.XmlNodeList curMt;
                ConnectUser user;

                // Read the XML of all the principals
                curMt = doc.DocumentElement.SelectNodes("/results/principal-list/principal");

                // Go through each element.
                foreach (XmlNode node in curMt)
                {
                    user = new ConnectUser();

                    user.SUserPrincipalID = node.Attributes["principal-id"].Value;
                    user.SUserName = node.SelectSingleNode("name").InnerText;
                    user.SUserLogin = node.SelectSingleNode("login").InnerText;
                    user.SUserEmail = node.SelectSingleNode("email").InnerText;

                    // Added to table indexed by user name, if there's a repeated value, just concatenate the email.
                    if (!this.usersTable.ContainsKey(user.SUserName))
                        this.usersTable.Add(user.SUserName, user);
                    else
                        this.usersTable.Add(user.SUserName + "(" + user.SUserEmail + ")", user);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(session.LoadStringFromResource("PopulateUsersError"), "Adobe Connect Outlook Add-in");
                // Log the exception
                TextFileLogger errorLog = new TextFileLogger();
                errorLog.LogError(ex);
            }
        }

        /// <summary>
        /// Special method for inserting the email invitation data into Outlook.
        /// </summary>
        /// <param name="sMeeting">Meeting name</param>
        /// <returns>URI for this meeting</returns>
        public string GetMeetingURI(string sMeeting)
        {
            foreach (KeyValuePair<string, Meeting> de in meetingsTable)
            {
                if (de.Value.Name.Equals(sMeeting))
                {
                    return "http://" + this.GetMeeting(sMeeting).DomainName + this.GetMeeting(sMeeting).UrlPath;
                }
            }
            // Returns an empty string, not null, when no meeting has that name.
            return string.Empty;
        }

        /// <summary>
        /// Finds a string in all the resources
        /// </summary>
        /// <param name="sMeetingName"></param>
        /// <param name="sResourceName"></param>
        /// <returns></returns>
        public bool FindStringInAllResources(string sMeetingName, string sResourceName)
        {
            Session session = Session.GetSession();

            // Returns true if the meeting name contains the resource text in any of this fixed
            // list of cultures, checked in order. GetString returns null when no string exists for
            // the key. Contains(null) throws ArgumentNullException, and this method does not catch
            // it.
            if (sMeetingName.Contains(session.LoadStringFromResource(sResourceName, new CultureInfo(1033))))
                return true;

            if (sMeetingName.Contains(session.LoadStringFromResource(sResourceName, new CultureInfo(1031))))
                return true;

            if (sMeetingName.Contains(session.LoadStringFromResource(sResourceName, new CultureInfo(1036))))
                return true;

            if (sMeetingName.Contains(session.LoadStringFromResource(sResourceName, new CultureInfo(1040))))
                return true;

            if (sMeetingName.Contains(session.LoadStringFromResource(sResourceName, new CultureInfo(1041))))
                return true;

            if (sMeetingName.Contains(session.LoadStringFromResource(sResourceName, new CultureInfo(1042))))
                return true;

            if (sMeetingName.Contains(session.LoadStringFromResource(sResourceName, new CultureInfo(1046))))
                return true;

            if (sMeetingName.Contains(session.LoadStringFromResource(sResourceName, new CultureInfo(1049))))
                return true;

            if (sMeetingName.Contains(session.LoadStringFromResource(sResourceName, new CultureInfo(2052))))
                return true;

            if (sMeetingName.Contains(session.LoadStringFromResource(sResourceName, new CultureInfo(3082))))
                return true;

            if (sMeetingName.Contains(session.LoadStringFromResource(sResourceName, new CultureInfo(1043))))
                return true;

            if (sMeetingName.Contains(session.LoadStringFromResource(sResourceName, new CultureInfo(1055))))
                return true;
            return false;
        }

        #region setters and getters
        /// <summary>
        /// Property for the login name.
        /// </summary>
        public string SLoginName
        {
            get { return sLoginName; }
            set { sLoginName = value; }
        }
        /// <summary>
        /// Property for the bChangedServer.
        /// </summary>
        public bool BChangedServer
        {
            get { return bChangedServer; }
            set { bChangedServer = value; }
        }
        /// <summary>
        /// Property for the flag of changed invitation.
        /// </summary>
        public bool FlagChangedInvitation
        {
            get { return bFlagChangedInvitation; }
            set { bFlagChangedInvitation = value; }
        }
        /// <summary>
        /// Property for the sFile.
        /// </summary>
        public string SFile
        {
            get { return sFile; }
            set { sFile = value; }
        }
        /// <summary>
        /// Property for the config document.
        /// </summary>
        public System.Xml.XmlDocument Config
        {
            get { return config; }
            set { config = value; }
        }

        /// <summary>
        /// Gets the templates folder sco id.
        /// </summary>
        public string StrMeetingTemplatesSCOID
        {
            get { return strMeetingTemplatesSCOID; }
            set { strMeetingTemplatesSCOID = value; }
        }

        /// <summary>
        /// Phone access number stored in the user preferences.
        /// </summary>
        public string ConfNumber
        {
            get { return sConfNumber; }
            set { sConfNumber = value; }
        }

        /// <summary>
        /// Phone access participant code for the selected meeting.
        /// </summary>
        public string ParticipantCode
        {
            get { return sParticipantCode; }
            set { sParticipantCode = value; }
        }

        /// <summary>
        /// Phone access moderator code for the selected meeting.
        /// </summary>
        public string ModeratorCode
        {
            get { return sModeratorCode; }
            set { sModeratorCode = value; }
        }

        /// <summary>
        /// Flag that indicates if the user is using proxy.
        /// </summary>
        public bool BUseProxy
        {
            get { return bUseProxy; }
            set { bUseProxy = value; }
        }

        /// <summary>
        /// Proxy address.
        /// </summary>
        public string SProxyHost
        {
            get { return sProxyHost; }
            set { sProxyHost = value; }
        }

        /// <summary>
        /// Proxy's port.
        /// </summary>
        public int IProxyPort
        {
            get { return iProxyPort; }
            set { iProxyPort = value; }
        }

        /// <summary>
        /// Flag that indicates wether or not the user is the host of the meeting room.
        /// </summary>
        public bool IsMeetingHost
        {
            get { return bIsMeetingHost; }
            set { bIsMeetingHost = value; }
        }

        /// <summary>
        /// Gets the principal ID of the logged in user.
        /// </summary>
        public string PrincipalID
        {
            get { return sPrincipalID; }
            set { sPrincipalID = value; }
        }

        /// <summary>
        /// Gets the account ID of the logged in user.
        /// </summary>
        public string AccountID
        {
            get { return sAccountID; }
            set { sAccountID = value; }
        }

        /// <summary>
        /// Gets the current meeting room.
        /// </summary>
        public Meeting CurrentRoom
        {
            get { return currentRoom; }
            set { currentRoom = value; }
        }

        /// <summary>
        /// Gets/Sets the flag that indicates whether the invitation text needs to be updated.
        /// </summary>
        public bool UpdateInvitationText
        {
            get { return bUpdateInvitationText; }
            set { bUpdateInvitationText = value; }
        }

        /// <summary>
        /// Gets/Sets the flag that specific if the Connect links have to use SSL (https).
        /// </summary>
        public bool AlwaysUseSSL
        {
            get { return bAlwaysUseSSL; }
            set { bAlwaysUseSSL = value; }
        }

        /// <summary>
        /// Gets/Sets the flag that specifies if the welcome screen is displayed or not.
        /// </summary>
        public bool DontShowWelcomeScreen
        {
            get { return bDontShowWelcomeScreen; }
            set { bDontShowWelcomeScreen = value; }
        }

        /// <summary>
        /// Gets and sets the default meeting room to be used when creating invitations
        /// </summary>
        public Meeting DefaultMeetingRoom
        {
            get { return defaultMeetingRoom; }
            set { defaultMeetingRoom = value; }
        }

        /// <summary>
        /// Gets and sets the server address
        /// </summary>
        public string CurrentServer
        {
            get { return sCurrentServer; }
            set { sCurrentServer = value; }
        }

        /// <summary>
        /// Gets or sets the user's email
        /// </summary>
        public string StrEmail
        {
            get { return this.strEmail; }
            set { this.strEmail = value; }
        }

        /// <summary>
        /// Returns a meeting from the meeting table by its name.
        /// </summary>
        /// <param name="sMeetingName">Name of the meeting to search.</param>
        /// <returns>The meeting, or an empty meeting if none matches.</returns>
        public Meeting GetMeeting(string sMeetingName)
        {
            // Callers never get null. When nothing matches they receive a new, empty Meeting.
            Meeting retMeeting = new Meeting();

            // Go through all meetings until we find the name.
            foreach (KeyValuePair<string, Meeting> myEntry in this.meetingsTable)
            {
                // The first name match in enumeration order wins when names repeat.
                if (myEntry.Value.Name == sMeetingName)
                {
                    retMeeting = myEntry.Value;
                    break;
                }
            }
            return retMeeting;
        }

        /// <summary>
        /// Gets the number of meetings in the session.
        /// </summary>
        /// <returns>Number of meetings.</returns>
        public int GetNumberOfMeetings()
        {
            int count = 0;
            foreach (KeyValuePair<string, Meeting> myEntry in this.meetingsTable)
            {
                // Only entries whose IsMeeting() is true are counted, so folders and other items
                // in the table are excluded.
                if (myEntry.Value.IsMeeting())
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns the first valid meeting after connecting.
        /// </summary>
        /// <returns>The first meeting.</returns>
        public Meeting GetFirstMeeting()
        {
            Meeting retMeeting = new Meeting();
            // There is at least 1 meeting.
            if (GetNumberOfMeetings() > 0)
            {
                // sortedMeetings must already have been filled by CombineMeetingsList.
                // GetNumberOfMeetings counts with the same IsMeeting filter that fills it.
                retMeeting=GetMeeting(sortedMeetings[0]);
                
            }
            return retMeeting;
        }
        #endregion

        #region "GetInfoRequest"
        /// <summary>
        /// Get and sets the principal ID of the logged in user.
        /// </summary>
        public string SUserID
        {
            get { return this.sUserID; }
            set { this.sUserID = value; }
        }
        #endregion

        /// <summary>
        /// Get and sets the default invitation pattern
        /// </summary>
        public string DefaultInvitationPattern
        {
            get { return this.sDefaultInvitationPattern; }
            set { this.sDefaultInvitationPattern = value; }
        }
        /// <summary>
        /// Gets and sets the current host from the login.
        /// </summary>
        public string SHost
        {
            get { return this.sHost; }
            set { this.sHost = value; }
        }

        /// <summary>
        /// Gets/Sets the sco id for the meeting understudy.
        /// </summary>
        public string StrSCOMeetingID
        {
            get { return this.strSCOMeetingID; }
            set { this.strSCOMeetingID = value; }
        }

        /// <summary>
        /// Gets and sets the cookie (received from the server when login in.
        /// </summary>
        public string SCookie
        {
            get { return this.sCookie; }
            set { this.sCookie = value; }
        }
        /// <summary>
        /// Get or set the sco shortcuts as a string.
        /// </summary>
        public string StrSCOShortcuts
        {
            get { return this.strSCOShortcuts; }
            set { this.strSCOShortcuts = value; }
        }
        /// <summary>
        /// Gets or sets the full name of the logged in user.
        /// </summary>
        public string StrFullName
        {
            get { return this.strFullName; }
            set { this.strFullName = value; }
        }

        /// <summary>
        /// Gets/Sets the internal flag to save or no the config file.
        /// </summary>
        public bool BSaveXml
        {
            get { return this.bSaveXml; }
            set { this.bSaveXml = value; }
        }

        /// <summary>
        /// Gets/Sets the previous display name in the login screen.
        /// </summary>
        public string SPreviousUser
        {
            get { return this.sPreviousUser; }
            set { this.sPreviousUser = value; }
        }

        /// <summary>
        /// Gets/Sets the Request instance
        /// </summary>
        internal Request ConnectProRequest
        {
            get { return req; }
            set { req = value; }
        }

        /// <summary>
        /// Gets/Sets the flag that indicates if the current server is the admin server.
        /// </summary>
        public bool BIsAdminServer
        {
            get { return this.bIsAdminServer; }
            set { this.bIsAdminServer = value; }
        }
    }
}
