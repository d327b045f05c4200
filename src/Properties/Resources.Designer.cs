namespace ConnectOutlookAddIn.Properties
{
    /// <summary>
    /// Strongly typed access to the add-in's texts and images (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("ConnectOutlookAddIn.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string PasteURL_Label
        {
            get { return ResourceManager.GetString("PasteURL_Label"); }
        }

        internal static string AddRoom_Label
        {
            get { return ResourceManager.GetString("AddRoom_Label"); }
        }

        internal static string SelectRoom_Label
        {
            get { return ResourceManager.GetString("SelectRoom_Label"); }
        }

        internal static string CreateRoom_Label
        {
            get { return ResourceManager.GetString("CreateRoom_Label"); }
        }

        internal static string Preferences_Label
        {
            get { return ResourceManager.GetString("Preferences_Label"); }
        }

        internal static string Delegate_Label
        {
            get { return ResourceManager.GetString("Delegate_Label"); }
        }

        internal static string PasteMyMeetingRoomURL_Supertip
        {
            get { return ResourceManager.GetString("PasteMyMeetingRoomURL_Supertip"); }
        }

        internal static string AddMyMeetingRoom_Supertip
        {
            get { return ResourceManager.GetString("AddMyMeetingRoom_Supertip"); }
        }

        internal static string SelectAndAddMeetingRoom_Supertip
        {
            get { return ResourceManager.GetString("SelectAndAddMeetingRoom_Supertip"); }
        }

        internal static string CreateAndAddMeetingRoom_Supertip
        {
            get { return ResourceManager.GetString("CreateAndAddMeetingRoom_Supertip"); }
        }

        internal static string Preferences_Supertip
        {
            get { return ResourceManager.GetString("Preferences_Supertip"); }
        }

        internal static string DelegatedMeetings_Supertip
        {
            get { return ResourceManager.GetString("DelegatedMeetings_Supertip"); }
        }

        internal static global::System.Drawing.Bitmap AC_logo_big
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("AC_logo_big"); }
        }

        internal static global::System.Drawing.Bitmap Add_32
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Add_32"); }
        }

        internal static global::System.Drawing.Bitmap Create_32
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Create_32"); }
        }

        internal static global::System.Drawing.Bitmap Paste_32
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Paste_32"); }
        }

        internal static global::System.Drawing.Bitmap Select_32
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Select_32"); }
        }

        internal static global::System.Drawing.Bitmap Delegate_32
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Delegate_32"); }
        }

        internal static global::System.Drawing.Bitmap Preferences_32
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Preferences_32"); }
        }

        internal static global::System.Drawing.Bitmap unchecked_16_v2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("unchecked_16_v2"); }
        }
    }
}
