/*
 * Page picks an HTML reply and status for a lowercased path. The three room pages under
 * /admin/meeting/sco each need a signed-in session (else 403), a sco-id naming a meeting (else
 * 404) and view rights (else 403); then InfoPage, NotifyPage or EditPage builds tables or
 * preformatted text, which Html wraps with the encoded title. Any other path is matched against
 * each meeting's UrlPath, with or without a trailing slash. Unlike the real server, a room's
 * address only shows its name, with no meeting client, and the edit page cannot save changes.
 */
using System.Linq;
using System.Net;
using System.Text;

namespace MeetingServer
{
    /// <summary>The HTML pages: a room's info, notify and edit pages, and the room itself.</summary>
    public partial class Server
    {
        string Page(string path, Call call, out int status)
        {
            status = 200;
            if (path == "/admin/meeting/sco/info" || path == "/admin/meeting/sco/notify" || path == "/admin/meeting/sco/edit")
            {
                var user = SignedInUser(call);
                if (user == null)
                {
                    status = 403;
                    return Html("Not signed in", "<p>Sign in first (no valid session).</p>");
                }
                var sco = FindSco(call.Params["sco-id"]);
                if (sco == null || sco.Type != "meeting")
                {
                    status = 404;
                    return Html("No such room", "<p>There is no meeting room with that sco-id.</p>");
                }
                if (!CanView(user, sco))
                {
                    status = 403;
                    return Html("Access denied", "<p>You may not see this room.</p>");
                }
                if (path.EndsWith("/info")) return InfoPage(sco, call);
                if (path.EndsWith("/notify")) return NotifyPage(sco, call);
                return EditPage(sco, call);
            }

            // A room's own address, as written into invitations.
            var room = data.Scos.Values.FirstOrDefault(s => s.Type == "meeting" && (path == s.UrlPath || path + "/" == s.UrlPath));
            if (room != null)
                return Html(room.Name, "<p>This is the meeting room <b>" + Enc(room.Name) + "</b>. The stand-in server has no meeting client.</p>");

            status = 404;
            return Html("Not found", "<p>Nothing here.</p>");
        }

        static string Enc(string s)
        {
            return WebUtility.HtmlEncode(s ?? "");
        }

        static string Html(string title, string body)
        {
            return "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + Enc(title) + "</title></head>\n<body>\n<h1>"
                + Enc(title) + "</h1>\n" + body + "\n</body></html>\n";
        }

        string RoomUrl(Sco sco, Call call)
        {
            return call.Scheme + "://" + call.Authority + sco.UrlPath;
        }

        /// <summary>
        /// The audio part, when the room has a profile, is a heading cell "Audio Conference Details"
        /// and then one table whose cells carry "border-spacing:0px;": the label, the kind of line and
        /// the number. The add-in reads the number from that third cell.
        /// </summary>
        string InfoPage(Sco sco, Call call)
        {
            var sb = new StringBuilder();
            sb.Append("<table>\n");
            sb.Append("<tr><td>Name:</td><td>" + Enc(sco.Name) + "</td></tr>\n");
            sb.Append("<tr><td>URL:</td><td>" + Enc(RoomUrl(sco, call)) + "</td></tr>\n");
            sb.Append("<tr><td>Summary:</td><td>" + Enc(sco.Description) + "</td></tr>\n");
            sb.Append("</table>\n");
            var profile = RoomProfile(sco);
            if (profile != null)
            {
                const string cell = "<td style=\"padding:2px;border-spacing:0px;\">";
                sb.Append("<table><tr><td class=\"heading\">Audio Conference Details</td></tr></table>\n");
                sb.Append("<table>\n<tr>" + cell + "Conference Number(s):</td>" + cell + "Dial-in</td>" + cell
                    + Enc(profile.ConferenceNumber) + "</td></tr>\n</table>\n");
                sb.Append("<table>\n<tr><td>Participant Code:</td><td>" + Enc(profile.ParticipantCode) + "</td></tr>\n</table>\n");
            }
            return Html("Meeting Information", sb.ToString());
        }

        /// <summary>The invitation text; the audio lines each end with "\n", as the add-in reads them.</summary>
        string NotifyPage(Sco sco, Call call)
        {
            var sb = new StringBuilder("<pre>\n");
            sb.Append("You are invited to the meeting " + Enc(sco.Name) + ".\n");
            sb.Append("To join, go to: " + Enc(RoomUrl(sco, call)) + "\n");
            var profile = RoomProfile(sco);
            if (profile != null)
            {
                sb.Append("\nAudio Conference Details:\n");
                sb.Append("Conference Number: " + Enc(profile.ConferenceNumber) + "\n");
                sb.Append("Participant Code: " + Enc(profile.ParticipantCode) + "\n");
            }
            sb.Append("</pre>");
            return Html("Meeting Invitation", sb.ToString());
        }

        string EditPage(Sco sco, Call call)
        {
            var hosts = string.Join(", ", sco.Hosts.Select(id => FindUser(id)).Where(u => u != null).Select(u => u.Name));
            var profile = RoomProfile(sco);
            var sb = new StringBuilder("<table>\n");
            sb.Append("<tr><td>Name:</td><td>" + Enc(sco.Name) + "</td></tr>\n");
            sb.Append("<tr><td>URL:</td><td><a href=\"" + Enc(RoomUrl(sco, call)) + "\">" + Enc(RoomUrl(sco, call)) + "</a></td></tr>\n");
            sb.Append("<tr><td>Folder:</td><td>" + Enc(sco.Parent.Name) + "</td></tr>\n");
            sb.Append("<tr><td>Summary:</td><td>" + Enc(sco.Description) + "</td></tr>\n");
            sb.Append("<tr><td>Starts:</td><td>" + Enc(sco.DateBegin) + "</td></tr>\n");
            sb.Append("<tr><td>Ends:</td><td>" + Enc(sco.DateEnd) + "</td></tr>\n");
            sb.Append("<tr><td>Hosts:</td><td>" + Enc(hosts) + "</td></tr>\n");
            sb.Append("<tr><td>Audio profile:</td><td>" + Enc(profile != null ? profile.Name : "None") + "</td></tr>\n");
            sb.Append("</table>\n<p>Editing is not available on this stand-in server.</p>");
            return Html("Edit Meeting: " + sco.Name, sb.ToString());
        }
    }
}
