using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;


namespace ConnectOutlookAddIn
{
    /// <summary>
    /// Instances keep no data of their own beyond the session field; every value they fetch is
    /// written to, or read from, that Session object.
    /// </summary>
    class Remoting
    {
        /// <summary>
        /// Set from Session.GetSession when the object is built; it supplies the host, cookie, SSL
        /// flag and the shared Request used by every request method. GetFullUserName reassigns it
        /// from Session.GetSession on each call.
        /// </summary>
        private Session session = Session.GetSession();
        #region Constructors

        public Remoting()
        {

        }
        #endregion

        #region User Functions

        /// <summary>
        /// Runs three requests in a fixed order, each needing the previous one's output.
        /// common-info yields the session cookie; user-accounts, posted with the credentials and
        /// that cookie, yields account-id and user-id; login is then posted with the account id and
        /// cookie. Returns true only when the login reply's code attribute is ok, after which the
        /// full name and email are fetched and stored on the session.
        /// </summary>
        public bool LogIn(string sUserName, string sPassword, string sHost)
        {
            // Return value, will be set to true if the login was successful, false otherwise.
            var bResults = false;
            
            // Both host copies are set before any request, because the first URL below is built
            // from session.SHost and the later ones from ConnectProRequest.Host.
            session.ConnectProRequest.Host = sHost;
            session.SHost = sHost;
            // Set proxy settings so the server will be reached via a proxy if necessary)
            SetProxy(session.ConnectProRequest);
            
            // This request will call the Adobe Connect Pro common-info method, which will result in our getting back a session cookie. 
            var sRequest = "http://" + session.SHost + "/api/xml?action=common-info";

            // A false result from Get means the server could not be reached, so the method stops
            // before any cookie is stored.
            if (session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL) == false)
            {
                MessageBox.Show(session.LoadStringFromResource("ServerConnectionError"),"Adobe Connect Outlook Add-in");
                return false;
            }
            
            // got the common-info result, set the cookie, if appropriate, and move on to getting the account ID.
            if (session.ConnectProRequest.Response != null)
            {
                // The cookie is the text of the first cookie element in the common-info XML, or ""
                // if there is none. It is kept both on the session and as a BREEZESESSION value on
                // the shared request object.
                session.SCookie = ParseXMLParameterFromResponse(session.ConnectProRequest.Response, "cookie");
                session.ConnectProRequest.Cookie = "BREEZESESSION=" + session.SCookie;
            }
            else
            {
                // With no response there is no cookie to carry, so the login ends with false and
                // no message.
                return false;
            }

            //Now that we've got a session cookie via common-info, we can obtain the account ID using user-accounts.
            //We'll have to parse the response to get the account ID once we've got it. 
            sRequest = "http://" + session.ConnectProRequest.Host + "/api/xml?action=user-accounts";
            // User name and password are escaped with EscapeDataString, so characters such as & or
            // = in them cannot split the form body into extra fields.
            session.ConnectProRequest.Post(sRequest,"login=" + System.Uri.EscapeDataString(sUserName) + "&password=" + System.Uri.EscapeDataString(sPassword) + "&session=" + session.SCookie, session.AlwaysUseSSL);
            // ParseXMLAttributeValueFromResponse returns the value from the last element carrying
            // the attribute, or "" when none does. An account-id missing from the reply therefore
            // leads to the shorter login URL below.
            var sAccountID = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "account-id");
            session.AccountID = sAccountID;
            // The user id is kept because the meeting creation methods later grant this principal
            // host rights on each new meeting.
            session.SUserID = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "user-id");

            // Now that we've got the account ID, session cookie, we can log in.
            sRequest = "http://" + session.ConnectProRequest.Host + "/api/xml?action=login";
            // Example: account id 7 gives ...action=login&account-id=7&session=<cookie>; an empty
            // id leaves only the session parameter.
            if (sAccountID != "")
            {
                sRequest = sRequest + "&account-id=" + sAccountID + "&session=" + session.SCookie;
            }
            else
            {
                sRequest = sRequest + "&session=" + session.SCookie;
            }
            
            // Here the credentials travel in the POST body, while the account id and cookie are in
            // the query string.
            session.ConnectProRequest.Post(sRequest,"login=" + System.Uri.EscapeDataString(sUserName) + "&password=" + System.Uri.EscapeDataString(sPassword), session.AlwaysUseSSL);

            // Parse the code attribute value from the response to make sure the login was successful.
            var sResult = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "code");

            // Only three code values are handled. Any other code, including "" from a failed or
            // unparsable reply, leaves bResults false without a message.
            switch (sResult)
            {
                case "ok":
                    
                    bResults = true;
                    //Get the users full name
                    session.StrFullName = GetFullUserName();
                    //Get the users email address
                    session.StrEmail = GetUsersEmailAddress();
                    // The comparison ignores case. Login ABC with server email abc keeps abc,
                    // while an email that differs, or is "", is replaced by the login name.
                    if (session.StrEmail.ToLower().Equals(sUserName.ToLower()) == false)
                    {
                        session.StrEmail = sUserName;
                    }
                    break;
                case "no-data":
                    bResults = false;
                    MessageBox.Show(session.LoadStringFromResource("LoginError"), "Adobe Connect Outlook Add-in");
                    break;
                case "invalid":
                    bResults = false;
                    MessageBox.Show(session.LoadStringFromResource("LoginExpired"), "Adobe Connect Outlook Add-in");
                    break;
            }

            return bResults;

        }

        /// <summary>
        /// Refreshes the cached shortcuts list on the session. Any exception is shown as a generic
        /// error and written to the text log instead of reaching the caller.
        /// </summary>
        public void LoadSession()
        {
            var session = Session.GetSession();
            try
            {
                GetSCOShortcuts();

            }
            catch (Exception ex)
            {
                MessageBox.Show(session.LoadStringFromResource("ExceptionOccurred"),"Adobe Connect Outlook Add-in");
                var logger = new TextFileLogger();
                logger.LogError(ex);
            }
        }

        /// <summary>
        /// Sends common-info with the stored cookie and returns the text of the first name element,
        /// also saving it as StrFullName. An empty response returns "" and leaves StrFullName as it
        /// was. LogIn and IsUserMemberOfGroup rely on it.
        /// </summary>
        public string GetFullUserName()
        {
            session = Session.GetSession();
            var sRequest = "http://" + session.SHost + "/api/xml?action=common-info&session=" + session.SCookie;
            session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL);
            
            if (string.IsNullOrEmpty(session.ConnectProRequest.Response) == true)
            {
                return "";
            }else
            {
                session.StrFullName = ParseXMLParameterFromResponse(session.ConnectProRequest.Response, "name");
                return session.StrFullName;
            }
        }

        /// <summary>
        /// Looks the user up by StrFullName, so GetFullUserName must have run first, as LogIn
        /// ensures. Returns the first email element's text, also saved as StrEmail, or "" on an
        /// empty reply. If several principals share the name, the first email in the reply wins.
        /// </summary>
        public string GetUsersEmailAddress()
        {
            var sRequest = "http://" + session.SHost + "/api/xml?action=principal-list&filter-name=" + System.Uri.EscapeDataString(session.StrFullName) + "&session=" + session.SCookie;
            session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL);
            
            if (string.IsNullOrEmpty(session.ConnectProRequest.Response) == true)
            {
                return "";
            }
            else
            {
                session.StrEmail = ParseXMLParameterFromResponse(session.ConnectProRequest.Response, "email");
                return session.StrEmail;
            }
        }

        /// <summary>
        /// Returns the raw report-my-meetings XML for the caller to parse. On failure it shows a
        /// message and returns "", so callers must cope with an empty string.
        /// </summary>
        public string GetUserMeetings()
        {
            // Build the URL string for the REST request. 
            var sRequest = "http://" + session.SHost + "/api/xml?action=report-my-meetings&session=" + session.SCookie;

            if (session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL) == true)
            {
                return session.ConnectProRequest.Response;
            }
            else
            {
                MessageBox.Show(session.LoadStringFromResource("ErrorRetrievingUserMeetingsList"),"Adobe Connect Outlook Add-in");
                return "";
            }
        }

        /// <summary>
        /// Refreshes the shortcuts through a separate Remoting instance, then reads them from this
        /// instance's session. It asks for meetings and folders under the my-meetings folder,
        /// leaving out the templates folder, whose id is also saved to StrMeetingTemplatesSCOID.
        /// Returns the raw XML, or "" after a message.
        /// </summary>
        public string GetUserMeetingsWithFolders()
        {
            var remote = new Remoting();
            remote.GetSCOShortcuts();
            var sMeetingsSCOID = GetSCOIDForType(session.StrSCOShortcuts, "my-meetings");
            var sMeetingTemplatesSCOID = GetSCOIDForType(session.StrSCOShortcuts, "my-meeting-templates");
            session.StrMeetingTemplatesSCOID = sMeetingTemplatesSCOID;

            // Build the URL string for the REST request. 
            var sRequest = "http://" + session.SHost + "/api/xml?action=sco-expanded-contents&filter-type=meeting&filter-type=folder&sco-id=" + sMeetingsSCOID + "&filter-out-folder-id=" + sMeetingTemplatesSCOID + "&session=" + session.SCookie;

            if (session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL) == true)
            {
                return session.ConnectProRequest.Response;
            }
            else
            {
                MessageBox.Show(session.LoadStringFromResource("ErrorRetrievingUserMeetingsList"),"Adobe Connect Outlook Add-in");
                return "";
            }

        }

        /// <summary>
        /// Caches the raw sco-shortcuts XML in session.StrSCOShortcuts for GetSCOIDForType. On
        /// failure it returns false and leaves the previously cached text in place, so a caller
        /// that skips the return value reads whatever was cached before.
        /// </summary>
        public bool GetSCOShortcuts()
        {
            var sRequest = "http://" + session.ConnectProRequest.Host + "/api/xml?action=sco-shortcuts&session=" + session.SCookie;
            if (session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL) == true)
            {
                session.StrSCOShortcuts = session.ConnectProRequest.Response;
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends sco-delete for the given id, which goes into the URL unescaped. Returns true only
        /// when the code attribute is ok. Because sResult starts as "", a failed request also ends
        /// in the error message and false.
        /// </summary>
        public bool DeleteObject(string strSCOID)
        {
            var sResult = "";

            //Build REST request in order to delete meeting that was created automatically.
            var sRequest = "http://" + session.SHost + "/api/xml?action=sco-delete&sco-id=" + strSCOID + "&session=" + session.SCookie;
            var bRequest = session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL);
            if (bRequest == true)
            {
                sResult = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "code");
            }
            if (sResult == "ok")
            {
                return true;
            }
            else
            {
                MessageBox.Show(session.LoadStringFromResource("ErrorDeletingObject"),"Adobe Connect Add-in");
                return false;
            }

        }



        /// <summary>
        /// Creates a one-hour meeting starting now in the user's meetings folder, makes the
        /// logged-in user its host, then sets its telephony profile to sProfile. Each step must
        /// return code ok before the next is sent. Any failure is raised as an Exception whose
        /// Source carries the message text; the catch at the end shows it, logs it and returns
        /// false. On success the new meeting id stays in session.StrSCOMeetingID.
        /// </summary>
        public bool CreateMeeting(string sMeetingName, string sCustomURL, string sProfile)
        {

            try
            {
                // Set meeting start to now and meeting end one hour later.
                var dToday = System.DateTime.Now;
                // One hour, zero minutes, zero seconds, added to the start time to give the end
                // time.
                var spanOneHour = new TimeSpan(1,0,0);
                var dMeetingEnd = dToday.Add(spanOneHour);

                // Generate strings from calculated meeting start and end dates that are in the appropriate format for an Adobe Connect URL.
                var sFormatString = "yyyy-MM-dTHH:mm";
                // The format uses d, so the day has no leading zero (day 3 prints as 3). The : is
                // the culture's time separator, so some cultures print 14.05 instead of 14:05.
                var sMeetingStart = dToday.ToString(sFormatString);
                var sMeetingEnd = dMeetingEnd.ToString(sFormatString);

                // Swap in : for . in dates, if they exist. This is because the Adobe Connect server doesn't accept date strings with . in them.
                if (sMeetingStart.Contains("."))
                {
                    // Maps such a separator back, so 14.05 becomes 14:05. The date part,
                    // yyyy-MM-d, never contains a dot, so only the time is touched.
                    sMeetingStart = sMeetingStart.Replace('.', ':');
                }

                if (sMeetingEnd.Contains("."))
                {
                    sMeetingEnd = sMeetingEnd.Replace('.', ':');
                }

                // Make the meeting server call.

                var bResults = false;
                // Stays "" when the request fails, so none of the code checks below match and
                // control goes to the error branch.
                var sResult = "";

                // Escape URL for spaces, if any exist in the string
                var sCustomURLEscaped = System.Uri.EscapeUriString(sCustomURL);

                // Create the outer exception in advance so inner functions can change the source type to be more specific if necessary.

                var outerEx = new Exception();

                //Get the meeting templates information so we know where to create the meeting. 
                GetSCOShortcuts();

                // The shortcuts XML was refreshed just above. GetSCOIDForType returns "" when no
                // shortcut has this type, which triggers the fallback.
                var sMeetingsSCOID = GetSCOIDForType(session.StrSCOShortcuts, "my-meetings");
                //This may not exist on every server. If it's null, use the shared meetings folder instead. 
                if (string.IsNullOrEmpty(sMeetingsSCOID))
                {
                    // Fallback to the folder whose shortcut type is meetings, so creation can
                    // still proceed on servers without a personal meetings shortcut.
                    sMeetingsSCOID = GetSCOIDForType(session.StrSCOShortcuts, "meetings");
                }
                // Build the URL string for the REST request. 
                var sRequest = "http://" + session.SHost + "/api/xml?action=sco-update&type=meeting&name=" + System.Uri.EscapeDataString(sMeetingName) + "&folder-id=" + sMeetingsSCOID + "&date-begin=" + sMeetingStart + "&date-end=" + sMeetingEnd + "&session=" + session.SCookie;

                // A non-empty path is passed on to the server, whose duplicate, format and
                // reserved-name rejections are turned into specific messages below.
                if (sCustomURLEscaped != "")
                {
                    sRequest = sRequest + "&url-path=" + sCustomURLEscaped;
                }

                // The reply is parsed only when Get reports success; otherwise sResult keeps its
                // previous value.
                bResults = session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL);
                if (bResults == true)
                {
                    sResult = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "code");
                }
                // no-access is checked before ok, so a missing privilege gets its own message
                // instead of the generic field and subcode text.
                if (sResult == "no-access")
                {
                    outerEx.Source = session.LoadStringFromResource("PrivilegesError");
                    throw outerEx;
                }
                if (sResult == "ok")
                {
                    // Stored on the session because the permission and profile requests below use
                    // it as acl-id, and it stays there after success.
                    session.StrSCOMeetingID = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response,"sco-id");
                }
                else
                {
                    // On any other code, the reply's field and subcode attributes name the
                    // rejected parameter and the reason. Field name with subcode duplicate, for
                    // example, means a meeting of that name already exists.
                    var sField = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "field");
                    var sSubcode = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "subcode");
                    if (sField == "name" && sSubcode == "duplicate")
                    {
                        outerEx.Source = session.LoadStringFromResource("DuplicateMeetingName");
                    }
                    else if (sField == "url-path" && sSubcode == "duplicate")
                    {
                        outerEx.Source = session.LoadStringFromResource("CustomURLDuplicated");
                    }
                    else if (sField == "url-path" && sSubcode == "format")
                    {
                        outerEx.Source = session.LoadStringFromResource("CustomURLImproperFormat");
                    }else if (sField == "url-path" && sSubcode =="illegal-operation")
                    {
                        outerEx.Source = session.LoadStringFromResource("CustomURLReserved");
                    }
                    else
                    {
                        // Unlisted combinations show the generic message followed by the raw field
                        // and subcode, so the user still sees which parameter was refused.
                        outerEx.Source = session.LoadStringFromResource("ExceptionOccurred") + ": " + sField + " " + sSubcode;
                    }

                    throw outerEx;
                }

                //Make the logged in user the host of the meeting
                sRequest = "http://" + session.SHost + "/api/xml?action=permissions-update&acl-id=" + session.StrSCOMeetingID + "&principal-id=" + session.SUserID + "&permission-id=host&session=" + session.SCookie;
                // Grants the logged-in user host permission on the new meeting, using the user id
                // saved by LogIn as principal-id.
                bResults = session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL);
                if (bResults == true)
                {
                    sResult = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "code");
                }
                if (sResult == "ok")
                {
                    //Assign Audio Profile to meeting
                    sRequest = "http://" + session.SHost + "/api/xml?action=acl-field-update&acl-id=" + session.StrSCOMeetingID + "&field-id=telephony-profile&value=" + sProfile + "&session=" + session.SCookie;
                    // sProfile is inserted into the URL as given, without escaping.
                    bResults = session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL);
                    if (bResults == true)
                    {
                        sResult = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "code");
                    }
                    if (sResult == "ok")
                    {
                        return true;
                    }
                    else
                    {
                        // A failed profile assignment throws with the generic message; the meeting
                        // created above is left on the server.
                        outerEx.Source = session.LoadStringFromResource("ExceptionOccurred");
                        throw outerEx;
                    }

                }
                else
                {
                    // Reached when the host grant does not return ok; the profile step is skipped.
                    outerEx.Source = session.LoadStringFromResource("AddUserError");
                    throw outerEx;
                }
            }
            catch (Exception ex)
            {

                // Source holds the text chosen above. Exceptions raised elsewhere inside the try
                // show their own Source instead.
                MessageBox.Show(ex.Source,"Adobe Connect Outlook Add-in");
                var logger = new TextFileLogger();
                logger.LogError(ex);
                return false;
            }

        }

        /// <summary>
        /// Same date handling, folder choice and error mapping as the three-argument overload, but
        /// it stops after the host permission and sets no telephony profile. A change to one
        /// overload's date format or error handling needs the same change in the other.
        /// </summary>
        public bool CreateMeeting(string sMeetingName, string sCustomURL)
        {

            try
            {
                // Set meeting start to now and meeting end one hour later.
                var dToday = System.DateTime.Now;
                var spanOneHour = new TimeSpan(1,0,0);
                var dMeetingEnd = dToday.Add(spanOneHour);

                // Generate strings from calculated meeting start and end dates that are in the appropriate format for an Adobe Connect URL.
                var sFormatString = "yyyy-MM-dTHH:mm";
                var sMeetingStart = dToday.ToString(sFormatString);
                var sMeetingEnd = dMeetingEnd.ToString(sFormatString);

                // Swap in : for . in dates, if they exist. This is because the Adobe Connect server doesn't accept date strings with . in them.
                if (sMeetingStart.Contains("."))
                {
                    sMeetingStart = sMeetingStart.Replace('.', ':');
                }

                if (sMeetingEnd.Contains("."))
                {
                    sMeetingEnd = sMeetingEnd.Replace('.', ':');
                }

                // Make the meeting server call.

                var bResults = false;
                var sResult = "";

                // Escape URL for spaces, if any exist in the string
                var sCustomURLEscaped = System.Uri.EscapeUriString(sCustomURL);

                // Create the outer exception in advance so inner functions can change the source type to be more specific if necessary.

                var outerEx = new Exception();

                //Get the meeting templates information so we know where to create the meeting. 
                GetSCOShortcuts();

                var sMeetingsSCOID = GetSCOIDForType(session.StrSCOShortcuts, "my-meetings");
                //This may not exist on every server. If it's null, use the shared meetings folder instead. 
                if (string.IsNullOrEmpty(sMeetingsSCOID))
                {
                    sMeetingsSCOID = GetSCOIDForType(session.StrSCOShortcuts, "meetings");
                }
                // Build the URL string for the REST request. 
                var sRequest = "http://" + session.SHost + "/api/xml?action=sco-update&type=meeting&name=" + System.Uri.EscapeDataString(sMeetingName) + "&folder-id=" + sMeetingsSCOID + "&date-begin=" + sMeetingStart + "&date-end=" + sMeetingEnd + "&session=" + session.SCookie;

                if (sCustomURLEscaped != "")
                {
                    sRequest = sRequest + "&url-path=" + sCustomURLEscaped;
                }

                // As in the other overload, sResult keeps "" if this request fails, which routes
                // control to the error branch.
                bResults = session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL);
                if (bResults == true)
                {
                    sResult = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "code");
                }
                if (sResult == "no-access")
                {
                    outerEx.Source = session.LoadStringFromResource("PrivilegesError");
                    throw outerEx;
                }
                if (sResult == "ok")
                {
                    session.StrSCOMeetingID = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response,"sco-id");
                }
                else
                {
                    var sField = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "field");
                    var sSubcode = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "subcode");
                    if (sField == "name" && sSubcode == "duplicate")
                    {
                        outerEx.Source = session.LoadStringFromResource("DuplicateMeetingName");
                    }
                    else if (sField == "url-path" && sSubcode == "duplicate")
                    {
                        outerEx.Source = session.LoadStringFromResource("CustomURLDuplicated");
                    }
                    else if (sField == "url-path" && sSubcode == "format")
                    {
                        outerEx.Source = session.LoadStringFromResource("CustomURLImproperFormat");
                    }else if (sField == "url-path" && sSubcode =="illegal-operation")
                    {
                        outerEx.Source = session.LoadStringFromResource("CustomURLReserved");
                    }
                    else
                    {
                        outerEx.Source = session.LoadStringFromResource("ExceptionOccurred") + ": " + sField + " " + sSubcode;
                    }

                    throw outerEx;
                }

                //Make the logged in user the host of the meeting
                sRequest = "http://" + session.SHost + "/api/xml?action=permissions-update&acl-id=" + session.StrSCOMeetingID + "&principal-id=" + session.SUserID + "&permission-id=host&session=" + session.SCookie;
                bResults = session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL);
                if (bResults == true)
                {
                    sResult = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "code");
                }
                if (sResult == "ok")
                {
                    // Success returns true with the new meeting id left in session.StrSCOMeetingID
                    // for the caller.
                    return true;
                }
                else
                {
                    outerEx.Source = session.LoadStringFromResource("AddUserError");
                    throw outerEx;
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Source,"Adobe Connect Outlook Add-in");
                var logger = new TextFileLogger();
                logger.LogError(ex);
                return false;
            }

        }

        /// <summary>
        /// Lists principals of type sGroup and returns a principal-id attribute. Because the
        /// attribute parser keeps the last match, a reply listing several principals yields the
        /// last one's id. Returns "" when the request fails or no id is present.
        /// </summary>
        public string GetPrincipalID(string sGroup)
        {
            var sRequest = "http://" + session.SHost + "/api/xml?action=principal-list&filter-type=" + sGroup + "&session=" + session.SCookie;
            if (session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL) == false)
            {
                return "";
            }
            return ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "principal-id");
        }

        /// <summary>
        /// Gets the group's principal id and the user's full name, which also refreshes
        /// session.StrFullName. It then asks for members of that group whose name is like the
        /// user's. Returns true only when the first is-member element's text is exactly true. An
        /// empty group id is still sent.
        /// </summary>
        public bool IsUserMemberOfGroup(string sGroup)
        {
            var sGroupPrincipal = GetPrincipalID(sGroup);
            var sUserFullName = System.Uri.EscapeDataString(GetFullUserName());
            var sRequest = "http://" + session.SHost + "/api/xml?action=principal-list&group-id=" + sGroupPrincipal + "&filter-is-member=true&filter-like-name=" + sUserFullName + "&session=" + session.SCookie;

            if (session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL) == false)
            {
                return false;
            }
            if (ParseXMLParameterFromResponse(session.ConnectProRequest.Response, "is-member") == "true")
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Walks the elements in document order and stops at the first attribute whose value equals
        /// sType, returning the value of the attribute just before it. For an element with
        /// attributes sco-id="11" then type="my-meetings", asking for my-meetings gives "11". This
        /// relies on the id attribute coming right before the type attribute. Returns "" when
        /// nothing matches.
        /// </summary>
        public string GetSCOIDForType(string sResponse, string sType)
        {
            var sSCOID = "";

            try
            {
            
                TextReader stringReader = new StringReader(sResponse);
                var xReader = new XmlTextReader(stringReader);
                // With no resolver set, external DTDs and entities named in the XML are not
                // fetched.
                xReader.XmlResolver = null;

                bool bSCOIDFound = false;

                // Read is evaluated before the flag, so after a match the reader advances once
                // more before the loop ends; the result is not affected.
                while (xReader.Read() && !bSCOIDFound)
                {
                    if (xReader.HasAttributes)
                    {
                        for (int i = 0; i < xReader.AttributeCount; i++)
                        {
                            xReader.MoveToAttribute(i);
                            if (xReader.Value == sType)
                            {
                                // Index i - 1 is the attribute immediately before the matching
                                // one.
                                xReader.MoveToAttribute(i - 1);
                                sSCOID = xReader.Value;
                                bSCOIDFound = true;
                                break;
                            }

                        }
                        // Returns the reader from the attribute to its element, so the next Read
                        // moves on to the following node.
                        xReader.MoveToElement();

                    }
                }
                return sSCOID;
            } catch (Exception ex)
            {
                MessageBox.Show(session.LoadStringFromResource("ErrorRetrievingUserMeetingsList"),"Adobe Connect Outlook Add-in");
                var logger = new TextFileLogger();
                logger.LogError(ex);
                return "";
            }
            

        }

        /// <summary>
        /// Returns the inner text of the first sParam element. Returns "" when no such element
        /// exists, and also, after showing an error, if sResponse cannot be parsed.
        /// </summary>
        public string ParseXMLParameterFromResponse(string sResponse, string sParam)
        {
            try
            {
                TextReader stringReader = new StringReader(sResponse);
                var xmlDoc = new XmlDocument();
                // Disabling the resolver keeps Load from fetching external DTDs or entities
                // referenced by the reply.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(stringReader);
                // GetElementsByTagName searches the whole document at any depth. The XmlNodeList
                // indexer returns null when the list is empty, which the check below turns into
                // "".
                var mElem  = (XmlElement) xmlDoc.GetElementsByTagName(sParam)[0];
                if (mElem != null)
                {
                    return mElem.InnerText;
                }
                return "";
            } catch (Exception ex)
            {
                MessageBox.Show(session.LoadStringFromResource("ParseError"), "Adobe Connect Outlook Add-in");
                var logger = new TextFileLogger();
                logger.LogError(ex);
                // Returns "", as for a missing element, so callers such as ToLower in LogIn can
                // use the result.
                return "";
            }
            

        }

        /// <summary>
        /// For every element with attributes, moves to the named attribute and records its value,
        /// so each later match overwrites an earlier one. The result is the value from the last
        /// element in document order that carries sTagName; a reply with status code="ok" and no
        /// later code attribute gives "ok". Unlike the parameter parser, it shows no message on
        /// errors.
        /// </summary>
        public string ParseXMLAttributeValueFromResponse(string sResponse, string sTagName)
        {
            var sParamValue = "";
            // Created outside the try, so a null sResponse makes StringReader throw
            // ArgumentNullException to the caller; only XmlException below is turned into "".
            TextReader stringReader = new StringReader(sResponse);
            var xReader = new XmlTextReader(stringReader);
            xReader.XmlResolver = null;
            try
            {
                while ((xReader.Read()))
                {
                    if (xReader.HasAttributes)
                    {
                        // The lookup is by name, so repeating it for each attribute index gives
                        // the same value every time.
                        for (int i = 0; i < xReader.AttributeCount; i++)
                        {
                            // When the attribute is absent, MoveToAttribute returns false and
                            // leaves the reader on the element, so the name check below normally
                            // skips it.
                            xReader.MoveToAttribute(sTagName);
                            if (xReader.Name == sTagName)
                            {
                                sParamValue = xReader.Value;
                            }

                        }
                        // Moves back to the element so the next Read continues after it rather
                        // than from an attribute.
                        xReader.MoveToElement();

                    }
                }
                return sParamValue;

            }
            catch (XmlException)
            {
                // Malformed XML returns "" even if a value was recorded before the error was
                // reached.
                return "";
            }

        }

        /// <summary>
        /// Copies the proxy settings from the session into Request's static properties, which
        /// belong to the class rather than to one instance. This happens only when BUseProxy is
        /// true; otherwise any values set earlier stay in place.
        /// </summary>
        public void SetProxy(Request req)
        {
            var settings = Session.GetSession();
            if (settings.BUseProxy == true)
            {
                Request.UseProxy = settings.BUseProxy;
                Request.ProxyHost = settings.SProxyHost;
                Request.ProxyPort = settings.IProxyPort;
            }
        }

        /// <summary>
        /// Clears and then refills the audio details for the named meeting, on both the session and
        /// its meetingsTable entry. It tries three sources in turn: sco-info XML, the English
        /// meeting info page and the older notify page, each used only if the earlier ones produced
        /// nothing. Returns the details joined by newlines, or "" when nothing is found, there is
        /// no SCO id or a request fails. Any exception gives null.
        /// </summary>
        public string GetAudioConferenceDetailsForMeeting(string sMeetingName)
        {

            string sRequest, response;

            try
            {
                // The meeting is looked up by name. An empty ScoId skips every request and returns
                // "".
                var SCOID = session.GetMeeting(sMeetingName).ScoId;
                sRequest = "";
                string strReturnVal = "";
                string conferenceTable = "";

                if (string.IsNullOrEmpty(SCOID) == false)
                {
                    // Clearing first matters because the HTML steps below append to these values;
                    // without it, numbers from an earlier call would end up in front of the new
                    // ones.
                    session.meetingsTable[SCOID].ConferenceNumber = "";
                    session.meetingsTable[SCOID].ParticipantCode = "";
                    session.meetingsTable[SCOID].ModeratorCode = "";

                    // ModeratorCode is cleared here and set nowhere in this method, so it stays ""
                    // and only contributes the final newline in the result.
                    session.ConfNumber = "";
                    session.ParticipantCode = "";
                    session.ModeratorCode = "";

                    // This portion of the code will obtain the meeting audio information. To do that, the program must obtain the SCO ID of the created meeting
                    // in order to proceed.
                    sRequest = "http://" + session.ConnectProRequest.Host + "/api/xml?action=sco-info&sco-id=" + SCOID + "&session=" + session.SCookie;

                    if (session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL) == false)
                    {
                        return "";
                    }
                    response = session.ConnectProRequest.Response;
                    // The chained assignment stores the same text in the table entry and on the
                    // session: the first matching element's text, or "".
                    session.meetingsTable[SCOID].ConferenceNumber = session.ConfNumber = ParseXMLParameterFromResponse(response, "x-tel-conference-number");
                    session.meetingsTable[SCOID].ParticipantCode = session.ParticipantCode = ParseXMLParameterFromResponse(response, "x-tel-participant-code");

                    if (string.IsNullOrEmpty(session.ConfNumber) == false || string.IsNullOrEmpty(session.ParticipantCode) == false || string.IsNullOrEmpty(session.ModeratorCode) == false)
                    {
                        // Example: number 555 and participant code 42 give "\n555\n42\n".
                        strReturnVal = "\n" + session.ConfNumber + "\n" + session.ParticipantCode + "\n" + session.ModeratorCode;

                    }


                    // Check for modern, new conference call listing on the info page.
                    if (string.IsNullOrEmpty(strReturnVal))
                    {
                        // Requests the English page, matching the English label strings searched
                        // for below.
                        sRequest = "http://" + session.SHost + "/admin/meeting/sco/info?principal-id=" + session.SUserID + "&sco-id=" + SCOID + "&set-lang=en&session=" + session.SCookie;
                        if (session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL) == false)
                            return "";
                        var page = session.ConnectProRequest.Response;

                        // The HTML is parsed by plain substring search; everything before the
                        // heading is dropped so the following IndexOf calls find the table under
                        // it.
                        if (page.Contains("Audio Conference Details</td>"))
                        {
                            var start = page.IndexOf("Audio Conference Details</td>");
                            page = page.Substring(start);
                            if (page.Contains("Conference Number(s):") && page.Contains("border-spacing:0px"))
                            {
                                // Keeps only the first table after the heading, from <table up to,
                                // but not including, </table>.
                                var tableStart = page.IndexOf("<table");
                                page = page.Substring(tableStart);
                                var tableEnd = page.IndexOf("</table>");
                                page = page.Substring(0, tableEnd);
                                conferenceTable = page;

                                // Skips past the first cell marker, so the first extraction below
                                // starts inside the table.
                                if (conferenceTable.Contains("border-spacing:0px;\">"))
                                {
                                    var index = conferenceTable.IndexOf("border-spacing:0px;\">") + "border-spacing:0px;\">".Length;

                                    conferenceTable = conferenceTable.Substring(index);
                                }

                                // Each pass removes the parsed part of conferenceTable through the
                                // ref argument. The loop ends when no "border-spacing:0px;" marker
                                // is left.
                                while (conferenceTable.Contains("border-spacing:0px;"))
                                {
                                    // Each pass appends the decoded cell text plus a space; two
                                    // passes returning A and B leave ConfNumber as "A B ".
                                    session.meetingsTable[SCOID].ConferenceNumber = session.ConfNumber = session.ConfNumber + ExtractConferenceNumber(conferenceTable, ref conferenceTable) + " ";
                                }
                            }

                            // A participant code found in the sco-info step is kept and included
                            // here.
                            if (string.IsNullOrEmpty(session.ConfNumber) == false || string.IsNullOrEmpty(session.ParticipantCode) == false || string.IsNullOrEmpty(session.ModeratorCode) == false)
                            {
                                strReturnVal = "\n" + session.ConfNumber + "\n" + session.ParticipantCode + "\n" + session.ModeratorCode;
                            }
                        }
                        else
                        {
                            // No heading on this page, so "" sends control on to the older notify
                            // page.
                            strReturnVal = "";
                        }
                    }
                    // If the new page doesn't list the audio conference details, check the old one.
                    if (string.IsNullOrEmpty(strReturnVal))
                    {
                        // The older notify page, also requested in English; it lists labels
                        // followed by values and newlines instead of a table.
                        sRequest = "http://" + session.SHost + "/admin/meeting/sco/notify?principal-id=" + session.SUserID + "&sco-id=" + SCOID + "&set-lang=en&session=" + session.SCookie;
                        if (session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL) == false)
                            return "";
                        var page = session.ConnectProRequest.Response;

                        if (page.Contains("Audio Conference Details:"))
                        {
                            var line = page.IndexOf("Audio Conference Details:");
                            page = page.Substring(line);
                            if (page.Contains("Conference Number(s):"))
                            {
                                var strDisplayConferenceNumbers = "";
                                // Finds the label, cuts the page there, finds it again at index 0
                                // and skips its length, keeping the text up to the next newline;
                                // "Conference Number(s): 555\n" yields 555. If no newline follows,
                                // IndexOf gives -1, Substring throws and the catch returns null.
                                var intP2 = page.IndexOf("Conference Number(s): ");
                                strDisplayConferenceNumbers = page.Substring(intP2);
                                intP2 = strDisplayConferenceNumbers.IndexOf("Conference Number(s): ");
                                strDisplayConferenceNumbers = strDisplayConferenceNumbers.Substring(intP2 + ("Conference Number(s): ").Length);
                                intP2 = strDisplayConferenceNumbers.IndexOf("\n");
                                strDisplayConferenceNumbers = strDisplayConferenceNumbers.Substring(0, intP2);
                                session.meetingsTable[SCOID].ConferenceNumber = session.ConfNumber = session.ConfNumber + strDisplayConferenceNumbers;
                            }
                            // "Conference Number(s):" does not contain "Conference Number:", so
                            // the two labels are checked independently. When both appear, their
                            // values are appended with no separator.
                            if (page.Contains("Conference Number:"))
                            {
                                var strDisplayConferenceNumbers = "";
                                var intP2 = page.IndexOf("Conference Number: ");
                                strDisplayConferenceNumbers = page.Substring(intP2);
                                intP2 = strDisplayConferenceNumbers.IndexOf("Conference Number: ");
                                strDisplayConferenceNumbers = strDisplayConferenceNumbers.Substring(intP2 + ("Conference Number: ").Length);
                                intP2 = strDisplayConferenceNumbers.IndexOf("\n");
                                strDisplayConferenceNumbers = strDisplayConferenceNumbers.Substring(0, intP2);
                                session.meetingsTable[SCOID].ConferenceNumber = session.ConfNumber = session.ConfNumber + strDisplayConferenceNumbers;

                            }
                            // Participant Passcode and Participant Code are read the same way, and
                            // both are appended to ParticipantCode when present.
                            if (page.Contains("Participant Passcode:"))
                            {
                                var strDisplayParticipantNumbers = "";
                                var intP3 = page.IndexOf("Participant Passcode: ");
                                strDisplayParticipantNumbers = page.Substring(intP3);
                                intP3 = strDisplayParticipantNumbers.IndexOf("Participant Passcode: ");
                                strDisplayParticipantNumbers = strDisplayParticipantNumbers.Substring(intP3 + ("Participant Passcode: ").Length);
                                intP3 = strDisplayParticipantNumbers.IndexOf("\n");
                                strDisplayParticipantNumbers = strDisplayParticipantNumbers.Substring(0, intP3);
                                session.meetingsTable[SCOID].ParticipantCode = session.ParticipantCode = session.ParticipantCode + strDisplayParticipantNumbers;
                            }

                            if (page.Contains("Participant Code:"))
                            {
                                var strDisplayParticipantNumbers = "";
                                var intP3 = page.IndexOf("Participant Code: ");
                                strDisplayParticipantNumbers = page.Substring(intP3);
                                intP3 = strDisplayParticipantNumbers.IndexOf("Participant Code: ");
                                strDisplayParticipantNumbers = strDisplayParticipantNumbers.Substring(intP3 + ("Participant Code: ").Length);
                                intP3 = strDisplayParticipantNumbers.IndexOf("\n");
                                strDisplayParticipantNumbers = strDisplayParticipantNumbers.Substring(0, intP3);
                                session.meetingsTable[SCOID].ParticipantCode = session.ParticipantCode = session.ParticipantCode + strDisplayParticipantNumbers;
                            }

                            if (string.IsNullOrEmpty(session.ConfNumber) == false || string.IsNullOrEmpty(session.ParticipantCode) == false || string.IsNullOrEmpty(session.ModeratorCode) == false)
                            {
                                strReturnVal = "\n" + session.ConfNumber + "\n" + session.ParticipantCode + "\n" + session.ModeratorCode;

                            }
                        }
                        else
                        {
                            strReturnVal = "";
                        }
                    }
                }
                // Still "" if no source produced a conference number or participant code.
                return strReturnVal;
            }
            catch (Exception ex)
            {
                MessageBox.Show(session.LoadStringFromResource("AudioDetailsError"), "Adobe Connect Outlook Add-in");
                var logger = new TextFileLogger();
                logger.LogError(ex);
                // null, not "", marks that an exception occurred, after the message has been shown
                // and the error logged.
                return null;
            }

        }

        /// <summary>
        /// Reads cell text from a table in which each cell starts with a border-spacing marker. It
        /// skips the first marker, returns the text after the second and third markers up to their
        /// &lt;/td&gt;, and hands back through sPage the rest of the HTML after the last marker it
        /// consumed. Example: markers followed by A, B and C give "BC", and sPage then starts at
        /// C&lt;/td&gt;.
        /// </summary>
        public string ExtractConferenceNumber(string HTMLCode, ref string sPage)
        {
            string restOfPage = "";
            string secondCellText = "";
            string nextCellText = "";


            // Without the full marker nothing is extracted, sPage becomes "" and the caller's loop
            // ends.
            if (HTMLCode.Contains("border-spacing:0px;\">"))
            {
                var p = HTMLCode.IndexOf("border-spacing:0px;\">");
                var fromFirstCell = HTMLCode.Substring(p + ("border-spacing:0px;\">").Length);

                var p1 = fromFirstCell.IndexOf("border-spacing:0px;\">");
                // restOfPage now begins right after the second marker, at the start of the text
                // that is returned.
                restOfPage = fromFirstCell.Substring(p1 + ("border-spacing:0px;\">").Length);

                var p2 = restOfPage.IndexOf("</td>");
                secondCellText = restOfPage.Substring(0, p2);

                // The third cell is optional; without it only the second cell's text is returned.
                if (restOfPage.Contains("border-spacing:0px;\">"))
                {
                    p = restOfPage.IndexOf("border-spacing:0px;\">");
                    restOfPage = restOfPage.Substring(p + ("border-spacing:0px;\">").Length);

                    p2 = restOfPage.IndexOf("</td>");
                    nextCellText = restOfPage.Substring(0, p2);
                }
            }

            // The caller passes the same string as HTMLCode and sPage, so this assignment shortens
            // the string its loop tests and moves it past the consumed cells.
            sPage = restOfPage;
            // The two cell texts are joined without a separator before
            // UserDefinedFunctions.HtmlDecoder is applied.
            return UserDefinedFunctions.HtmlDecoder(secondCellText + nextCellText);
        }

        /// <summary>
        /// Returns the raw XML list of user principals, or "" after showing a message when the
        /// request fails.
        /// </summary>
        public string GetConnectUsers()
        {
            var sRequest = "http://" + session.SHost + "/api/xml?action=principal-list&filter-type=user&session=" + session.SCookie;

            if (session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL) == true)
            {
                return session.ConnectProRequest.Response;
            }
            MessageBox.Show(session.LoadStringFromResource("ErrorRetrievingConnectUsers"), "Adobe Connect Outlook Add-in");
            return "";

        }

        /// <summary>
        /// Like CreateMeeting, creates a one-hour meeting starting now and makes the logged-in user
        /// host. It then also grants host rights to sDelegate, used as a principal id. All failures
        /// show DelegatedMeetingCreationError followed by the Source text, are logged and return
        /// false.
        /// </summary>
        public bool CreateDelegatedMeeting(string sMeetingName, string sCustomURL, string sDelegate)
        {

            try
            {
                // Set meeting start to now and meeting end one hour later.
                var dToday = System.DateTime.Now;
                var spanOneHour = new TimeSpan(1,0,0);
                var dMeetingEnd = dToday.Add(spanOneHour);

                // Generate strings from calculated meeting start and end dates that are in the appropriate format for an Adobe Connect URL.
                var sFormatString = "yyyy-MM-dTHH:mm";
                var sMeetingStart = dToday.ToString(sFormatString);
                var sMeetingEnd = dMeetingEnd.ToString(sFormatString);

                // Swap in : for . in dates, if they exist. This is because the Adobe Connect server doesn't accept date strings with . in them.
                if (sMeetingStart.Contains("."))
                {
                    sMeetingStart = sMeetingStart.Replace('.', ':');
                }

                if (sMeetingEnd.Contains("."))
                {
                    sMeetingEnd = sMeetingEnd.Replace('.', ':');
                }

                // Make the meeting server call.

                var bResults = false;
                var sResult = "";

                // The URL has already been checked for improper spaces, these checks should not be necessary.
                var sCustomURLEscaped = sCustomURL;

                // Create the outer exception in advance so inner functions can change the source type to be more specific if necessary.

                var outerEx = new Exception();

                //Get the meeting templates information so we know where to create the meeting. 
                GetSCOShortcuts();

                var sMeetingsSCOID = GetSCOIDForType(session.StrSCOShortcuts, "my-meetings");
                //This SCO ID may not exist on every server. If it's null, use the shared meetings folder instead. 
                if (string.IsNullOrEmpty(sMeetingsSCOID))
                {
                    sMeetingsSCOID = GetSCOIDForType(session.StrSCOShortcuts, "meetings");
                }

                // Checks live-admins membership and then admins if needed. Each check also calls
                // GetFullUserName, which refreshes session.StrFullName.
                if (IsUserMemberOfGroup("live-admins") == false)
                {
                    IsUserMemberOfGroup("admins");
                }

                // Build the URL string for the REST request. 
                var sRequest = "http://" + session.SHost + "/api/xml?action=sco-update&type=meeting&name=" + System.Uri.EscapeDataString(sMeetingName) + "&folder-id=" + sMeetingsSCOID + "&date-begin=" + sMeetingStart + "&date-end=" + sMeetingEnd + "&session=" + session.SCookie;

                if (sCustomURLEscaped != "")
                {
                    sRequest = sRequest + "&url-path=" + sCustomURLEscaped;
                }

                bResults = session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL);
                if (bResults == true)
                {
                    sResult = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "code");
                }
                if (sResult == "no-access")
                {
                    outerEx.Source = session.LoadStringFromResource("PrivilegesError");
                    throw outerEx;
                }
                if (sResult == "ok")
                {
                    session.StrSCOMeetingID = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response,"sco-id");
                }
                else
                {
                    var sField = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "field");
                    var sSubcode = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "subcode");
                    // A field and subcode pair not listed here leaves Source unset, and outerEx is
                    // thrown anyway.
                    if (sField == "name" && sSubcode == "duplicate")
                    {
                        outerEx.Source = session.LoadStringFromResource("DuplicateMeetingName");
                    }
                    // These checks are separate ifs rather than else-ifs.
                    if (sField == "url-path" && sSubcode == "duplicate")
                    {
                        outerEx.Source = session.LoadStringFromResource("CustomURLDuplicated");
                    }
                    if (sField == "url-path" && sSubcode == "format")
                    {
                        outerEx.Source = session.LoadStringFromResource("CustomURLImproperFormat");
                    }
                    throw outerEx;
                }

                //Make the logged in user the host of the meeting
                sRequest = "http://" + session.SHost + "/api/xml?action=permissions-update&acl-id=" + session.StrSCOMeetingID + "&principal-id=" + session.SUserID + "&permission-id=host&session=" + session.SCookie;
                bResults = session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL);
                if (bResults == true)
                {
                    sResult = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "code");
                }
                if (sResult == "ok")
                {
                    //Make the delegated user the host of the meeting
                    sRequest = "http://" + session.SHost + "/api/xml?action=permissions-update&acl-id=" + session.StrSCOMeetingID + "&principal-id=" + sDelegate + "&permission-id=host&session=" + session.SCookie;
                    // The delegate is granted the same host permission, with sDelegate passed as
                    // principal-id without escaping.
                    bResults = session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL);
                    if (bResults == true)
                    {
                        sResult = ParseXMLAttributeValueFromResponse(session.ConnectProRequest.Response, "code");
                    }
                    if (sResult == "ok")
                    {
                        return true;
                    }
                    else
                    {
                        // Thrown without a Source set here, so the message shows only the prefix
                        // and whatever Source the exception carries.
                        throw outerEx;
                    }

                }
                else
                {
                    // Reached when granting the logged-in user host rights fails; the delegate
                    // step is not tried.
                    outerEx.Source = session.LoadStringFromResource("AddingMeetingHostError");
                    throw outerEx;
                }
            }
            catch (Exception ex)
            {

                // The resource text is placed directly before ex.Source with no separator added.
                MessageBox.Show(session.LoadStringFromResource("DelegatedMeetingCreationError") + ex.Source, "Adobe Connect Outlook Add-in");
                var logger = new TextFileLogger();
                logger.LogError(ex);
                return false;
            }

        }

        /// <summary>
        /// Returns the raw telephony-profile-list XML, or "" after showing a message when the
        /// request fails.
        /// </summary>
        public string GetAudioProfiles()
        {
            var sRequest = "http://" + session.SHost + "/api/xml?action=telephony-profile-list&session=" + session.SCookie;
            if (session.ConnectProRequest.Get(sRequest, session.AlwaysUseSSL) == true)
            {
                return session.ConnectProRequest.Response;
            }
            MessageBox.Show(session.LoadStringFromResource("ErrorRetrievingAudioProfiles"),"Adobe Connect Outlook Add-in");
            return "";

        }

        #endregion

    }
}
