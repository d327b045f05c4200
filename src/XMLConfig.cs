using System.IO;
using System.Xml;

namespace ConnectOutlookAddIn
{
    /// <summary>
    /// Reads and writes the per-user config document (login history, servers, default rooms,
    /// stored invitations and flags). Every change is written to Session.SFile at once while
    /// Session.BSaveXml is true.
    /// </summary>
    static class XMLConfig
    {
        /// <summary>
        /// Returns the document stored in SFile, or a new one with an empty root when there is no
        /// such file.
        /// </summary>
        public static XmlDocument InitConfigXML()
        {
            Session session = Session.GetSession();
            XmlDocument doc = new XmlDocument();
            if (!string.IsNullOrEmpty(session.SFile) && File.Exists(session.SFile))
            {
                doc.Load(session.SFile);
            }
            else
            {
                doc.AppendChild(doc.CreateElement("config"));
            }
            return doc;
        }

        /// <summary>
        /// Writes the session's config document to SFile.
        /// </summary>
        public static void SaveXML()
        {
            Session session = Session.GetSession();
            session.config.Save(session.SFile);
        }

        public static string GetDefaultServerFromXML(XmlDocument doc)
        {
            return GetText(doc, "defaultserver");
        }

        public static string GetDefaultMeetingRoomFromXML(XmlDocument doc, string server)
        {
            XmlElement serverNode = FindServer(doc, server);
            return serverNode == null ? "" : serverNode.GetAttribute("defaultroom");
        }

        /// <summary>
        /// The URL of the default room, stored when the default room was set.
        /// </summary>
        public static string GetDefaultMeetingURIFromXML(XmlDocument doc, string server)
        {
            XmlElement serverNode = FindServer(doc, server);
            if (serverNode == null || string.IsNullOrEmpty(serverNode.GetAttribute("defaultroom")))
                return "";
            return serverNode.GetAttribute("defaulturl");
        }

        public static void AddServerToXML(ref XmlDocument doc, string server, string room)
        {
            EnsureServer(doc, server, room);
            Save(doc);
        }

        public static void AddDefaultServerToXML(ref XmlDocument doc, string server)
        {
            EnsureServer(doc, server, "");
            SetText(doc, "defaultserver", server);
        }

        /// <summary>
        /// Sets the default room of a server and keeps its URL as Session.GetMeetingURI builds it.
        /// </summary>
        public static void AddDefaultMeetingToXML(ref XmlDocument doc, string server, string room)
        {
            Session session = Session.GetSession();
            XmlElement serverNode = EnsureServer(doc, server, room);
            string uri = session.meetingsTable == null ? "" : session.GetMeetingURI(room);
            if (uri != "" || serverNode.GetAttribute("defaultroom") != room)
                serverNode.SetAttribute("defaulturl", uri);
            serverNode.SetAttribute("defaultroom", room);
            Save(doc);
        }

        public static void RemoveDefaultMeetingFromXML(ref XmlDocument doc, string server)
        {
            XmlElement serverNode = FindServer(doc, server);
            if (serverNode != null)
            {
                serverNode.SetAttribute("defaultroom", "");
                serverNode.SetAttribute("defaulturl", "");
                Save(doc);
            }
        }

        /// <summary>
        /// Stores the invitation of a room, already encoded in base 64.
        /// </summary>
        public static void SaveCustomInvitationToXML(ref XmlDocument doc, string server, string room, string invitation)
        {
            XmlElement serverNode = EnsureServer(doc, server, "");
            XmlElement invitationNode = FindInvitation(doc, server, room);
            if (invitationNode == null)
            {
                invitationNode = doc.CreateElement("invitation");
                invitationNode.SetAttribute("room", room);
                serverNode.AppendChild(invitationNode);
            }
            invitationNode.InnerText = invitation;
            Save(doc);
        }

        /// <summary>
        /// Returns the decoded invitation of a room, or an empty string when none is stored.
        /// </summary>
        public static string GetCustomInvitationFromXML(ref XmlDocument doc, string server, string room)
        {
            XmlElement invitationNode = FindInvitation(doc, server, room);
            if (invitationNode == null || invitationNode.InnerText == "")
                return "";
            return Session.GetSession().DecodeFrom64(invitationNode.InnerText);
        }

        public static bool IsMeetingInList(XmlDocument doc, string server, string room)
        {
            return FindInvitation(doc, server, room) != null;
        }

        public static bool GetSSLFlag(ref XmlDocument doc)
        {
            return GetText(doc, "ssl") == bool.TrueString;
        }

        public static void SetSSLToXML(ref XmlDocument doc, bool bUseSSL)
        {
            SetText(doc, "ssl", bUseSSL.ToString());
        }

        public static void SetWelcomeScreenToXML(ref XmlDocument doc, bool bDontShow)
        {
            SetText(doc, "dontshowwelcome", bDontShow.ToString());
        }

        /// <summary>
        /// Fills the session from its config document: login name, current server, known servers,
        /// default room and the don't-show-welcome flag. The SSL flag is left as it is: Session.Start
        /// reads it from the config, and Preferences' check box sets it otherwise.
        /// </summary>
        public static void InitSessionFromXML(string user, string server)
        {
            Session session = Session.GetSession();
            session.SLoginName = user;
            session.CurrentServer = server;
            foreach (XmlElement serverNode in session.config.DocumentElement.SelectNodes("server"))
            {
                if (!session.servers.Contains(serverNode.GetAttribute("name")))
                    session.servers.Add(serverNode.GetAttribute("name"));
            }

            string room = GetDefaultMeetingRoomFromXML(session.config, server);
            Meeting defaultRoom = session.meetingsTable == null ? new Meeting() : session.GetMeeting(room);
            defaultRoom.Name = room;
            session.DefaultMeetingRoom = defaultRoom;
            session.DontShowWelcomeScreen = GetText(session.config, "dontshowwelcome") == bool.TrueString;
        }

        private static XmlElement FindServer(XmlDocument doc, string server)
        {
            foreach (XmlElement serverNode in doc.DocumentElement.SelectNodes("server"))
            {
                if (serverNode.GetAttribute("name") == server)
                    return serverNode;
            }
            return null;
        }

        /// <summary>
        /// Returns the element of a server, adding it with the given default room when missing.
        /// </summary>
        private static XmlElement EnsureServer(XmlDocument doc, string server, string room)
        {
            XmlElement serverNode = FindServer(doc, server);
            if (serverNode == null)
            {
                serverNode = doc.CreateElement("server");
                serverNode.SetAttribute("name", server);
                serverNode.SetAttribute("defaultroom", room);
                doc.DocumentElement.AppendChild(serverNode);
            }
            return serverNode;
        }

        private static XmlElement FindInvitation(XmlDocument doc, string server, string room)
        {
            XmlElement serverNode = FindServer(doc, server);
            if (serverNode == null)
                return null;
            foreach (XmlElement invitationNode in serverNode.SelectNodes("invitation"))
            {
                if (invitationNode.GetAttribute("room") == room)
                    return invitationNode;
            }
            return null;
        }

        private static string GetText(XmlDocument doc, string name)
        {
            XmlNode node = doc.DocumentElement.SelectSingleNode(name);
            return node == null ? "" : node.InnerText;
        }

        private static void SetText(XmlDocument doc, string name, string value)
        {
            XmlNode node = doc.DocumentElement.SelectSingleNode(name);
            if (node == null)
                node = doc.DocumentElement.AppendChild(doc.CreateElement(name));
            node.InnerText = value;
            Save(doc);
        }

        private static void Save(XmlDocument doc)
        {
            Session session = Session.GetSession();
            if (session.BSaveXml && !string.IsNullOrEmpty(session.SFile))
                doc.Save(session.SFile);
        }
    }
}
