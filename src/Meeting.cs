/*
 * Holds the fields of one meeting node as plain values that callers set and read through
 * properties. No member checks or converts what it stores, so callers fill it after the empty
 * constructor and read it back; only IsMeeting derives anything, from Stype.
 */
using System.Collections;

namespace ConnectOutlookAddIn
{
    //Meeting class maintains all the meeting information associated with each meeting node in the folder tree(Meetings folder)
    class Meeting
    {
        private string scoId;
        private string stype;
        private string permissionId;
        private int activeParticipants;
        private string name;
        private string domainName;
        private string urlPath;
        /// <summary>
        /// Begin and end dates stay as raw strings; nothing here parses or compares them, and
        /// expired is kept apart rather than derived from them.
        /// </summary>
        private string dateBegin;
        private string dateEnd;
        private bool expired;
        private string duration;
        private string summary;
        private string conferenceNumber;
        private string folderID;
        /// <summary>
        /// Defaults to 0, and only the Depth setter ever writes it.
        /// </summary>
        private int depth;
        /// <summary>
        /// Stays null until Folders is assigned, since neither the constructor nor the field
        /// declaration creates a list.
        /// </summary>
        private ArrayList folders;
        private string participantCode;
        private string moderatorCode;

        /// <summary>
        /// Leaves every string field null, the int fields at 0 and expired false, so reading a
        /// property before setting it returns these defaults.
        /// </summary>
        public Meeting()
        {
        }

        //To check if it's a meeting, not just links
        public bool IsMeeting()
        {
            // The comparison is ordinal and case-sensitive, so a Stype of "Meeting" or null yields
            // false.
            if (this.stype == "meeting")
                return true;
            else
                return false;
        }
        public int Depth
        {
            get { return this.depth; }
            set { this.depth = value; }
        }
        public string FolderID
        {
            get { return this.folderID; }
            set { this.folderID = value; }
        }
        public ArrayList Folders
        {
            // Returns the stored list itself rather than a copy, so changes a caller makes through
            // it show up in this meeting.
            get { return this.folders; }
            set { this.folders = value; }
        }
        public string ConferenceNumber
        {
            get { return this.conferenceNumber; }
            set { this.conferenceNumber = value; }
        }
        public string ParticipantCode
        {
            get { return this.participantCode; }
            set { this.participantCode = value; }
        }
        public string ModeratorCode
        {
            get { return this.moderatorCode; }
            set { this.moderatorCode = value; }
        }
        public string Summary
        {
            get { return this.summary; }
            set { this.summary = value; }
        }
        public string Duration
        {
            get { return this.duration; }
            set { this.duration = value; }
        }
        public bool Expired
        {
            get { return this.expired; }
            set { this.expired = value; }
        }
        public string DateEnd
        {
            get { return this.dateEnd; }
            set { this.dateEnd = value; }
        }
        public string DateBegin
        {
            get { return this.dateBegin; }
            set { this.dateBegin = value; }
        }
        public string UrlPath
        {
            get { return this.urlPath; }
            set { this.urlPath = value; }
        }
        public string DomainName
        {
            get { return this.domainName; }
            set { this.domainName = value; }
        }
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
        public int ActiveParticipants
        {
            get { return this.activeParticipants; }
            set { this.activeParticipants = value; }
        }
        public string PermissionId
        {
            get { return this.permissionId; }
            set { this.permissionId = value; }
        }
        public string Stype
        {
            get { return this.stype; }
            set { this.stype = value; }
        }
        public string ScoId
        {
            get { return this.scoId; }
            set { this.scoId = value; }
        }
    }
}
