using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;

namespace MeetingServer
{
    /// <summary>The /api/xml actions. Every method runs under the server lock.</summary>
    public partial class Server
    {
        static readonly string[] ReservedUrls = { "admin", "api", "system" };

        string Api(Call call)
        {
            var action = call.Params["action"] ?? "";
            switch (action)
            {
                case "common-info": return CommonInfo(call);
                case "user-accounts": return UserAccounts(call);
                case "login": return Login(call);
            }

            var user = SignedInUser(call);
            if (user == null)
                return Results("<status code=\"no-access\" subcode=\"no-login\"/>");

            switch (action)
            {
                case "principal-list": return PrincipalList(call);
                case "sco-shortcuts": return ScoShortcuts(user);
                case "sco-expanded-contents": return ScoExpandedContents(call, user);
                case "report-my-meetings": return ReportMyMeetings(call, user);
                case "telephony-profile-list": return TelephonyProfileList();
                case "sco-update": return ScoUpdate(call, user);
                case "sco-info": return ScoInfo(call, user);
                case "sco-delete": return ScoDelete(call, user);
                case "permissions-update": return PermissionsUpdate(call, user);
                case "acl-field-update": return AclFieldUpdate(call, user);
                default: return Results("<status code=\"no-data\"/>");
            }
        }

        // ---- replies ----

        const string Ok = "<status code=\"ok\"/>";

        static string Results(string status, string body = "")
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<results>" + status + body + "</results>\n";
        }

        static string Invalid(string field, string type, string subcode)
        {
            return Results("<status code=\"invalid\"><invalid field=\"" + field + "\" type=\"" + type + "\" subcode=\"" + subcode + "\"/></status>");
        }

        static string Denied()
        {
            return Results("<status code=\"no-access\" subcode=\"denied\"/>");
        }

        static string Esc(string s)
        {
            return SecurityElement.Escape(s ?? "");
        }

        static string Element(string name, string value)
        {
            return "<" + name + ">" + Esc(value) + "</" + name + ">";
        }

        // ---- look-ups and rights ----

        User FindUser(string id)
        {
            return data.Users.FirstOrDefault(u => u.Id == id);
        }

        Sco FindSco(string id)
        {
            Sco sco;
            return id != null && data.Scos.TryGetValue(id, out sco) ? sco : null;
        }

        bool IsAdmin(User user)
        {
            return data.Groups.Any(g => g.Type == "admins" && g.Members.Contains(user.Id));
        }

        /// <summary>Shared items, the user's own tree, rooms the user hosts; admins see everything.</summary>
        bool CanView(User user, Sco sco)
        {
            return sco.Owner == null || sco.Owner == user.Id || sco.Hosts.Contains(user.Id) || IsAdmin(user);
        }

        /// <summary>Who may change a room's hosts and fields, or delete it.</summary>
        bool CanManage(User user, Sco sco)
        {
            return sco.Owner == user.Id || sco.Creator == user.Id || sco.Hosts.Contains(user.Id) || IsAdmin(user);
        }

        // ---- sign-in ----

        string CommonInfo(Call call)
        {
            if (call.Session == null || !sessions.ContainsKey(call.Session))
                NewSession(call);
            var user = SignedInUser(call);
            var sb = new StringBuilder();
            sb.Append("<common locale=\"en\">");
            sb.Append(Element("cookie", call.Session));
            sb.Append(Element("date", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz")));
            sb.Append(Element("host", call.Authority));
            sb.Append(Element("url", "/api/xml?action=common-info"));
            if (user != null)
            {
                // The add-in reads the first <name> element as the user's full name.
                sb.Append("<account account-id=\"" + Esc(data.AccountId) + "\"/>");
                sb.Append("<user user-id=\"" + Esc(user.Id) + "\" type=\"user\">");
                sb.Append(Element("name", user.Name)).Append(Element("login", user.Login));
                sb.Append("</user>");
            }
            sb.Append("</common>");
            return Results(Ok, sb.ToString());
        }

        User CheckPassword(Call call)
        {
            var login = call.Params["login"];
            var password = call.Params["password"];
            return data.Users.FirstOrDefault(u =>
                string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase) && u.Password == password);
        }

        string UserAccounts(Call call)
        {
            var user = CheckPassword(call);
            if (user == null)
                return Results("<status code=\"no-data\"/>");
            return Results(Ok, "<user-accounts><user-account account-id=\"" + Esc(data.AccountId) + "\" user-id=\"" + Esc(user.Id) + "\">"
                + Element("name", user.Name) + "</user-account></user-accounts>");
        }

        string Login(Call call)
        {
            var user = CheckPassword(call);
            var accountId = call.Params["account-id"];
            if (user == null || (!string.IsNullOrEmpty(accountId) && accountId != data.AccountId))
                return Results("<status code=\"no-data\"/>");
            if (call.Session == null || !sessions.ContainsKey(call.Session))
                NewSession(call);
            sessions[call.Session] = user.Id;
            return Results(Ok);
        }

        // ---- principals ----

        class Principal
        {
            public string Id, Type, Name, Login, Email;
        }

        IEnumerable<Principal> AllPrincipals()
        {
            foreach (var u in data.Users)
                yield return new Principal { Id = u.Id, Type = "user", Name = u.Name, Login = u.Login, Email = u.Email };
            foreach (var g in data.Groups)
                yield return new Principal { Id = g.Id, Type = g.Type, Name = g.Name, Login = g.Type, Email = "" };
        }

        string PrincipalList(Call call)
        {
            var p = call.Params;
            var list = AllPrincipals();
            Group group = null;
            if (p["group-id"] != null)
            {
                group = data.Groups.FirstOrDefault(g => g.Id == p["group-id"]);
                if (group == null)
                    return Invalid("group-id", "long", "no-such-item");
                if (p["filter-is-member"] == "true")
                    list = list.Where(x => group.Members.Contains(x.Id));
                else if (p["filter-is-member"] == "false")
                    list = list.Where(x => !group.Members.Contains(x.Id));
            }
            if (p["filter-type"] != null)
                list = list.Where(x => x.Type == p["filter-type"]);
            if (p["filter-name"] != null)
                list = list.Where(x => string.Equals(x.Name, p["filter-name"], StringComparison.OrdinalIgnoreCase));
            if (p["filter-like-name"] != null)
                list = list.Where(x => x.Name.IndexOf(p["filter-like-name"], StringComparison.OrdinalIgnoreCase) >= 0);
            if (p["filter-login"] != null)
                list = list.Where(x => string.Equals(x.Login, p["filter-login"], StringComparison.OrdinalIgnoreCase));
            if (p["filter-email"] != null)
                list = list.Where(x => string.Equals(x.Email, p["filter-email"], StringComparison.OrdinalIgnoreCase));

            var sb = new StringBuilder("<principal-list>");
            foreach (var x in list)
            {
                sb.Append("<principal principal-id=\"" + Esc(x.Id) + "\" account-id=\"" + Esc(data.AccountId) + "\" type=\"" + Esc(x.Type)
                    + "\" has-children=\"" + (x.Type == "user" ? "false" : "true") + "\">");
                sb.Append(Element("name", x.Name)).Append(Element("login", x.Login)).Append(Element("email", x.Email));
                if (group != null)
                    sb.Append(Element("is-member", group.Members.Contains(x.Id) ? "true" : "false"));
                sb.Append("</principal>");
            }
            sb.Append("</principal-list>");
            return Results(Ok, sb.ToString());
        }

        // ---- folders and rooms ----

        string ScoShortcuts(User user)
        {
            var sb = new StringBuilder("<shortcuts>");
            // The add-in takes the attribute just before the one equal to the type: keep sco-id
            // right before type.
            foreach (var s in data.Shortcuts.Where(s => s.Item1 == null || s.Item1 == user.Id)
                                            .OrderBy(s => s.Item1 == null ? 1 : 0))
                sb.Append("<sco sco-id=\"" + Esc(s.Item3) + "\" type=\"" + Esc(s.Item2) + "\"/>");
            sb.Append("</shortcuts>");
            return Results(Ok, sb.ToString());
        }

        string ScoExpandedContents(Call call, User user)
        {
            var id = call.Params["sco-id"];
            if (string.IsNullOrEmpty(id))
                return Invalid("sco-id", "long", "missing");
            var root = FindSco(id);
            if (root == null)
                return Invalid("sco-id", "long", "no-such-item");
            if (!CanView(user, root))
                return Denied();
            var types = call.Params.GetValues("filter-type");
            var skip = call.Params["filter-out-folder-id"];

            var sb = new StringBuilder("<expanded-scos>");
            Expand(root, 0, sb, user, types, skip);
            sb.Append("</expanded-scos>");
            return Results(Ok, sb.ToString());
        }

        void Expand(Sco sco, int depth, StringBuilder sb, User user, string[] types, string skip)
        {
            if (sco.Id == skip || !CanView(user, sco))
                return;
            if (types == null || types.Contains(sco.Type))
            {
                sb.Append("<sco depth=\"" + depth + "\" sco-id=\"" + Esc(sco.Id) + "\" folder-id=\"" + Esc(sco.FolderId) + "\" type=\"" + Esc(sco.Type) + "\">");
                sb.Append(Element("name", sco.Name)).Append(Element("url-path", sco.UrlPath));
                if (sco.Description != null)
                    sb.Append(Element("description", sco.Description));
                sb.Append("</sco>");
            }
            foreach (var child in sco.Children)
                Expand(child, depth + 1, sb, user, types, skip);
        }

        string ReportMyMeetings(Call call, User user)
        {
            var sb = new StringBuilder("<my-meetings>");
            foreach (var m in data.Scos.Values.Where(s => s.Type == "meeting" && s.Hosts.Contains(user.Id))
                                              .OrderBy(s => s.Name, StringComparer.OrdinalIgnoreCase))
            {
                // This stub fixes active-participants at 0 and expired at false. The real server
                // reports each room's current values.
                sb.Append("<meeting sco-id=\"" + Esc(m.Id) + "\" type=\"meeting\" permission-id=\"host\" active-participants=\"0\">");
                sb.Append(Element("name", m.Name)).Append(Element("domain-name", call.Authority)).Append(Element("url-path", m.UrlPath));
                sb.Append(Element("expired", "false"));
                if (m.Description != null)
                    sb.Append(Element("description", m.Description));
                sb.Append("</meeting>");
            }
            sb.Append("</my-meetings>");
            return Results(Ok, sb.ToString());
        }

        string TelephonyProfileList()
        {
            var sb = new StringBuilder("<telephony-profiles>");
            foreach (var p in data.Profiles)
                sb.Append("<profile profile-id=\"" + Esc(p.Id) + "\" provider-id=\"" + Esc(p.ProviderId) + "\" profile-status=\"" + Esc(p.Status) + "\">"
                    + Element("profile-name", p.Name) + "</profile>");
            sb.Append("</telephony-profiles>");
            return Results(Ok, sb.ToString());
        }

        /// <summary>Creates a meeting room in a folder (updating an existing sco is not supported).</summary>
        string ScoUpdate(Call call, User user)
        {
            var p = call.Params;
            // This stub refuses any given sco-id. The real sco-update changes the existing sco
            // with that id instead of creating a new one.
            if (p["sco-id"] != null)
                return Invalid("sco-id", "long", "illegal-operation");
            if (!user.MayCreateRooms)
                return Denied();
            if (p["type"] != "meeting")
                return Invalid("type", "enum", p["type"] == null ? "missing" : "illegal-operation");
            if (string.IsNullOrEmpty(p["folder-id"]))
                return Invalid("folder-id", "long", "missing");
            var folder = FindSco(p["folder-id"]);
            if (folder == null || folder.Type != "folder")
                return Invalid("folder-id", "long", "no-such-item");
            if (!(folder.Owner == null || folder.Owner == user.Id || IsAdmin(user)))
                return Denied();

            var name = (p["name"] ?? "").Trim();
            if (name.Length == 0)
                return Invalid("name", "string", "missing");
            if (folder.Children.Any(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)))
                return Invalid("name", "string", "duplicate");

            string url;
            var requested = (p["url-path"] ?? "").Trim('/');
            if (requested.Length > 0)
            {
                if (!requested.All(c => (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_'))
                    return Invalid("url-path", "string", "format");
                url = "/" + requested.ToLowerInvariant() + "/";
                if (ReservedUrls.Contains(requested.ToLowerInvariant()))
                    return Invalid("url-path", "string", "illegal-operation");
                if (UrlInUse(url))
                    return Invalid("url-path", "string", "duplicate");
            }
            else
            {
                do url = "/" + RandomString(10) + "/"; while (UrlInUse(url));
            }

            var sco = new Sco
            {
                Id = (nextScoId++).ToString(),
                Type = "meeting",
                Name = name,
                UrlPath = url,
                Parent = folder,
                Owner = folder.Owner,
                Creator = user.Id,
                DateBegin = p["date-begin"],
                DateEnd = p["date-end"],
            };
            folder.Children.Add(sco);
            data.Scos.Add(sco.Id, sco);
            return Results(Ok, ScoElement(sco));
        }

        bool UrlInUse(string url)
        {
            return data.Scos.Values.Any(s => string.Equals(s.UrlPath, url, StringComparison.OrdinalIgnoreCase));
        }

        string ScoElement(Sco sco)
        {
            var sb = new StringBuilder();
            sb.Append("<sco account-id=\"" + Esc(data.AccountId) + "\" folder-id=\"" + Esc(sco.FolderId) + "\" sco-id=\"" + Esc(sco.Id) + "\" type=\"" + Esc(sco.Type) + "\">");
            sb.Append(Element("name", sco.Name)).Append(Element("url-path", sco.UrlPath));
            if (sco.Description != null) sb.Append(Element("description", sco.Description));
            if (sco.DateBegin != null) sb.Append(Element("date-begin", sco.DateBegin));
            if (sco.DateEnd != null) sb.Append(Element("date-end", sco.DateEnd));
            sb.Append("</sco>");
            return sb.ToString();
        }

        string ScoInfo(Call call, User user)
        {
            var sco = FindSco(call.Params["sco-id"]);
            if (sco == null)
                return Invalid("sco-id", "long", "no-such-item");
            if (!CanView(user, sco))
                return Denied();
            var body = ScoElement(sco);
            var profile = RoomProfile(sco);
            if (profile != null)
                body += Element("x-tel-conference-number", profile.ConferenceNumber) + Element("x-tel-participant-code", profile.ParticipantCode);
            return Results(Ok, body);
        }

        Profile RoomProfile(Sco sco)
        {
            return sco.ProfileId == null ? null : data.Profiles.FirstOrDefault(x => x.Id == sco.ProfileId);
        }

        string ScoDelete(Call call, User user)
        {
            var sco = FindSco(call.Params["sco-id"]);
            if (sco == null)
                return Invalid("sco-id", "long", "no-such-item");
            if (sco.Type != "meeting" || !CanManage(user, sco))
                return Denied();
            sco.Parent.Children.Remove(sco);
            data.Scos.Remove(sco.Id);
            return Results(Ok);
        }

        string PermissionsUpdate(Call call, User user)
        {
            var p = call.Params;
            var sco = FindSco(p["acl-id"]);
            if (sco == null || sco.Type != "meeting")
                return Invalid("acl-id", "long", "no-such-item");
            var principal = FindUser(p["principal-id"]);
            if (principal == null)
                return Invalid("principal-id", "long", "no-such-item");
            // This stub accepts only host. The real permissions-update also takes other permission
            // ids, such as view and remove.
            if (p["permission-id"] != "host")
                return Invalid("permission-id", "enum", "illegal-operation");
            if (!CanManage(user, sco))
                return Denied();
            sco.Hosts.Add(principal.Id);
            return Results(Ok);
        }

        string AclFieldUpdate(Call call, User user)
        {
            var p = call.Params;
            var sco = FindSco(p["acl-id"]);
            if (sco == null || sco.Type != "meeting")
                return Invalid("acl-id", "long", "no-such-item");
            if (p["field-id"] != "telephony-profile")
                return Invalid("field-id", "string", "illegal-operation");
            var value = p["value"] ?? "";
            if (value.Length > 0 && !data.Profiles.Any(x => x.Id == value && x.Status == "enabled"))
                return Invalid("value", "long", "no-such-item");
            if (!CanManage(user, sco))
                return Denied();
            sco.ProfileId = value.Length > 0 ? value : null;
            return Results(Ok);
        }
    }
}
