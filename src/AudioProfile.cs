namespace ConnectOutlookAddIn
{
    /// <summary>
    /// A telephony profile of the server.
    /// </summary>
    class AudioProfile
    {
        public string sProfileID;
        public string sProfileName;
        public string sProfileStatus;
        public string sProfileProviderID;
    }
}
