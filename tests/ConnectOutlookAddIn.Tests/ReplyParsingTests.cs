/*
 * Checks how Session and Remoting read canned XML replies, with no server. The room tests feed a
 * folder listing to PopulateMeetingsWithFolders and then a meeting report to CombineMeetingsList,
 * in that order. They then assert the meeting table, the sorted name lists and a built URI. Before
 * parsing, each room test sets the host, a fresh config and the templates sco-id on the session
 * object from GetSession. The last test probes Remoting's lookups of sco-ids, attributes and
 * elements in reply strings.
 */
using Xunit;

namespace ConnectOutlookAddIn.Tests
{
    public class ReplyParsingTests
    {
        /// <summary>
        /// A folder 10 at depth 0 holds room 12 and folder 13, and folder 13 holds room 14 at depth
        /// 2; only room 12 has a description, which shows up below as Summary.
        /// </summary>
        const string Folders = "<results><status code=\"ok\"/><expanded-scos>" +
            "<sco depth=\"0\" sco-id=\"10\" folder-id=\"1\" type=\"folder\"><name>My Meetings</name><url-path>/f10/</url-path></sco>" +
            "<sco depth=\"1\" sco-id=\"12\" folder-id=\"10\" type=\"meeting\"><name>zeta room</name><url-path>/zeta/</url-path><description>Weekly</description></sco>" +
            "<sco depth=\"1\" sco-id=\"13\" folder-id=\"10\" type=\"folder\"><name>Projects</name><url-path>/f13/</url-path></sco>" +
            "<sco depth=\"2\" sco-id=\"14\" folder-id=\"13\" type=\"meeting\"><name>Alpha room</name><url-path>/alpha/</url-path></sco>" +
            "</expanded-scos></results>";

        /// <summary>
        /// Two rooms that are absent from Folders: room 20 with the host permission and room 21
        /// with only the view permission.
        /// </summary>
        const string Report = "<results><status code=\"ok\"/><my-meetings>" +
            "<meeting sco-id=\"20\" type=\"meeting\" permission-id=\"host\" active-participants=\"0\"><name>Shared room</name><domain-name>meet.example</domain-name><url-path>/shared/</url-path><expired>false</expired></meeting>" +
            "<meeting sco-id=\"21\" type=\"meeting\" permission-id=\"view\" active-participants=\"0\"><name>Guest room</name><domain-name>meet.example</domain-name><url-path>/guest/</url-path><expired>false</expired></meeting>" +
            "</my-meetings></results>";

        [Fact]
        public void FolderListingFillsTableAndSortedRooms()
        {
            Session session = Session.GetSession();
            session.SHost = "meet.example";
            session.config = XMLConfig.InitConfigXML();
            // Sco 99 appears nowhere in Folders, so no entry here is treated as a template.
            session.StrMeetingTemplatesSCOID = "99";

            session.PopulateMeetingsWithFolders(Folders);
            session.CombineMeetingsList(Report);

            // Four is the number of sco entries in Folders, folders included; the report's rooms
            // 20 and 21 add none once the listing has filled the table.
            Assert.Equal(4, session.meetingsTable.Count);
            Assert.Equal("13", session.meetingsTable["14"].FolderID);
            Assert.Equal("Weekly", session.meetingsTable["12"].Summary);
            Assert.Equal("meet.example", session.meetingsTable["14"].DomainName);
            // Only room names are listed, with no folder names or report rooms. 'A' sorts before
            // 'z' both ordinally and case-blind, so this does not tell which order is used.
            Assert.Equal(new[] { "Alpha room", "zeta room" }, session.sortedMeetings.ToArray());
            Assert.Equal(2, session.GetNumberOfMeetings());
            Assert.Equal("http://meet.example/alpha/", session.GetMeetingURI("Alpha room"));
        }

        [Fact]
        public void ReportListsHostedRoomsWhenThereAreNoFolders()
        {
            Session session = Session.GetSession();
            session.SHost = "meet.example";
            session.config = XMLConfig.InitConfigXML();
            session.StrMeetingTemplatesSCOID = "";

            // A reply with a status but no expanded-scos, as for a user with no folders.
            session.PopulateMeetingsWithFolders("<results><status code=\"ok\"/></results>");
            session.CombineMeetingsList(Report);

            // Room 21, which has only the view permission, is left out, so just the hosted room 20
            // is added.
            Assert.Single(session.meetingsTable);
            // The report gives no depth, yet the entry gets depth 1, the depth of a top-level room
            // in Folders.
            Assert.Equal(1, session.meetingsTable["20"].Depth);
            Assert.Equal(new[] { "Shared room" }, session.sortedMeetingsFull.ToArray());
            Assert.Equal("Shared room", session.GetFirstMeeting().Name);
        }

        [Fact]
        public void ShortcutsAndAttributesAreReadFromReplies()
        {
            Remoting remoting = new Remoting();
            string shortcuts = "<results><status code=\"ok\"/><shortcuts>" +
                "<sco tree-id=\"1\" sco-id=\"31\" type=\"my-meetings\"/><sco tree-id=\"2\" sco-id=\"32\" type=\"my-meeting-templates\"/></shortcuts></results>";

            Assert.Equal("32", remoting.GetSCOIDForType(shortcuts, "my-meeting-templates"));
            // "meetings" does not match "my-meetings", so the type is compared whole and not as a
            // substring; no match gives "".
            Assert.Equal("", remoting.GetSCOIDForType(shortcuts, "meetings"));
            Assert.Equal("ok", remoting.ParseXMLAttributeValueFromResponse(shortcuts, "code"));
            // Both sco elements carry a sco-id, and the second one's value, 32, is the one
            // returned.
            Assert.Equal("32", remoting.ParseXMLAttributeValueFromResponse(shortcuts, "sco-id"));
            // Input that is not XML gives "" instead of an exception.
            Assert.Equal("", remoting.ParseXMLAttributeValueFromResponse("not xml", "code"));
            // The first name element in document order, nested inside user, wins over the later
            // top-level one.
            Assert.Equal("Ann Lee", remoting.ParseXMLParameterFromResponse("<results><user><name>Ann Lee</name></user><name>x</name></results>", "name"));
            Assert.Equal("", remoting.ParseXMLParameterFromResponse("<results/>", "email"));
        }
    }
}
