using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace MeetingServer
{
    public class User
    {
        public string Id, Login, Password, Name, Email;
        public bool MayCreateRooms;
    }

    public class Group
    {
        public string Id, Type, Name;
        public HashSet<string> Members = new HashSet<string>();
    }

    public class Profile
    {
        public string Id, Name, ProviderId, Status, ConferenceNumber, ParticipantCode;
    }

    /// <summary>A folder, a meeting room or another item, in one tree.</summary>
    public class Sco
    {
        public string Id, Type, Name, UrlPath, Description, ProfileId, DateBegin, DateEnd;
        /// <summary>The user whose tree this is (null for shared folders).</summary>
        public string Owner;
        /// <summary>The user who created the room through sco-update (null for starting data).</summary>
        public string Creator;
        public Sco Parent;
        public List<Sco> Children = new List<Sco>();
        public HashSet<string> Hosts = new HashSet<string>();

        public string FolderId { get { return Parent != null ? Parent.Id : "0"; } }

        public bool IsInside(Sco folder)
        {
            for (var s = this; s != null; s = s.Parent)
                if (s == folder) return true;
            return false;
        }
    }

    /// <summary>
    /// Everything the server knows, loaded from the data file and then changed in memory only.
    /// </summary>
    public class Data
    {
        public string AccountId;
        public List<User> Users = new List<User>();
        public List<Group> Groups = new List<Group>();
        public List<Profile> Profiles = new List<Profile>();
        public Dictionary<string, Sco> Scos = new Dictionary<string, Sco>();
        /// <summary>Shortcuts as (owner or null for everyone, type, sco-id), in file order.</summary>
        public List<Tuple<string, string, string>> Shortcuts = new List<Tuple<string, string, string>>();

        public static Data Load(string path)
        {
            var doc = new XmlDocument();
            doc.Load(path);
            var root = doc.DocumentElement;
            var data = new Data { AccountId = root.GetAttribute("account-id") };

            foreach (XmlElement e in root.SelectNodes("users/user"))
                data.Users.Add(new User
                {
                    Id = e.GetAttribute("principal-id"),
                    Login = e.GetAttribute("login"),
                    Password = e.GetAttribute("password"),
                    Name = e.GetAttribute("name"),
                    Email = e.GetAttribute("email"),
                    MayCreateRooms = e.GetAttribute("create-rooms") == "true",
                });

            foreach (XmlElement e in root.SelectNodes("groups/group"))
            {
                var g = new Group { Id = e.GetAttribute("principal-id"), Type = e.GetAttribute("type"), Name = e.GetAttribute("name") };
                foreach (XmlElement m in e.SelectNodes("member"))
                    g.Members.Add(m.GetAttribute("principal-id"));
                data.Groups.Add(g);
            }

            foreach (XmlElement e in root.SelectNodes("profiles/profile"))
                data.Profiles.Add(new Profile
                {
                    Id = e.GetAttribute("profile-id"),
                    Name = e.GetAttribute("name"),
                    ProviderId = e.GetAttribute("provider-id"),
                    Status = e.GetAttribute("status"),
                    ConferenceNumber = e.GetAttribute("conference-number"),
                    ParticipantCode = e.GetAttribute("participant-code"),
                });

            foreach (XmlElement e in root.SelectNodes("scos/*"))
                data.LoadSco(e, null, null);

            return data;
        }

        void LoadSco(XmlElement e, Sco parent, string owner)
        {
            if (e.HasAttribute("owner"))
                owner = e.GetAttribute("owner");
            var sco = new Sco
            {
                Id = e.GetAttribute("sco-id"),
                Type = e.Name,
                Name = e.GetAttribute("name"),
                UrlPath = e.GetAttribute("url-path"),
                Owner = owner,
                Parent = parent,
                ProfileId = e.HasAttribute("profile") ? e.GetAttribute("profile") : null,
            };
            var description = e.SelectSingleNode("description");
            if (description != null)
                sco.Description = description.InnerText;
            foreach (var host in e.GetAttribute("hosts").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                sco.Hosts.Add(host);
            if (Scos.ContainsKey(sco.Id))
                throw new InvalidOperationException("Data file: duplicate sco-id " + sco.Id);
            Scos.Add(sco.Id, sco);
            if (parent != null)
                parent.Children.Add(sco);
            if (e.HasAttribute("shortcut"))
                Shortcuts.Add(Tuple.Create(owner, e.GetAttribute("shortcut"), sco.Id));

            foreach (XmlElement child in e.ChildNodes.OfType<XmlElement>().Where(c => c.Name != "description"))
                LoadSco(child, sco, owner);
        }
    }
}
