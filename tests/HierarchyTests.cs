/*
 * Tests the hierarchy commands of the Ajax endpoint (home, drilldown, drillup, search and
 * favorites) and the example page. It also tests HierarchyMemberList and InternalHierarchyList
 * directly, without a host. Rows reduces each answered HTML list to caption and link strings, so
 * the tests compare plain arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using AnalyzerMobile.Web.UI;
using Xunit;

namespace AnalyzerMobile.Tests
{
    [Collection("host")]
    public class HierarchyTests
    {
        private readonly Host _host;

        public HierarchyTests(Host host)
        {
            _host = host;
        }

        /// <summary>
        /// The row links (href and caption) of the list that the Ajax endpoint answers to a command.
        /// </summary>
        private static string[] Rows(HttpClient client, string command, string parameters = null)
        {
            string html = Host.Ajax(client, "hierarchy", command, parameters).Value;
            // Matches only anchors styled width:90% and takes their href and caption. An href of
            // '#' marks a member without a redirect and yields the caption alone; any other href
            // yields 'caption -> href'.
            return Regex.Matches(html, "<a href=\"([^\"]*)\"[^>]*style=\"width:90%\">([^<]*)</a>").Cast<Match>()
                .Select(m => m.Groups[2].Value + (m.Groups[1].Value == "#" ? "" : " -> " + m.Groups[1].Value)).ToArray();
        }

        [Fact]
        public void HomeDrilldownAndDrillup()
        {
            HttpClient client = _host.NewSession();
            // The expected home rows, in order; drillup must bring back exactly these.
            string[] root = { "Finance", "MyRecentReports", "Sales" };
            Assert.Equal(root, Rows(client, "home"));
            Assert.Equal(new[] { "Q1", "Q2" }, Rows(client, "drilldown", "Sales"));
            Assert.Equal(root, Rows(client, "drillup"));
        }

        [Fact]
        public void SearchAllListsEveryReportInSearchModeUntilADrilldown()
        {
            HttpClient client = _host.NewSession();
            // Expects every report in the path order that SearchCatalog sorts by: the two under
            // Finance, then the two under Sales.
            Assert.Equal(new[] { "Budget", "Costs", "Q1", "Q2" }, Rows(client, "search-all"));
            string answer = Host.Ajax(client, "hierarchy", "search-all").Value;
            Assert.Contains("<script>$.Hierarchy.Current = ", answer);
            // Guards against a byte-order mark inside the embedded script text.
            Assert.DoesNotContain("\uFEFF", answer, StringComparison.Ordinal);
            Assert.Contains("$.Hierarchy.SearchMode = true;", answer);
            // Search mode holds until a drilldown turns it off.
            Assert.Contains("$.Hierarchy.SearchMode = false;", Host.Ajax(client, "hierarchy", "drilldown", "Sales").Value);
        }

        [Fact]
        public void FavoritesListWhatWasSetAndNotRemoved()
        {
            HttpClient client = _host.NewSession();
            Host.Ajax(client, "report", "SetFavorite", query: "?key=Sales/Q1.xpt&title=First");
            Host.Ajax(client, "report", "SetFavorite", query: "?key=Sales/Q2.xpt&title=Second");
            Host.Ajax(client, "report", "RemoveFavorite", query: "?key=Sales/Q2.xpt");
            // Q2 was removed, so only Q1 remains. Its redirect URL is built on React.ashx with the
            // key escaped, so '/' becomes %2f.
            Assert.Equal(new[] { "First -> " + _host.BaseUrl + "React.ashx?key=Sales%2fQ1.xpt" }, Rows(client, "drilldown", AmConstant.Favorite));
        }

        [Fact]
        public void ExamplePageRendersTheSettingsAndTheVariablesInAScript()
        {
            string page = _host.NewClient().GetStringAsync("Default.aspx").Result;
            Assert.Contains(">Reports - [", page);
            Assert.Contains("src=\"/scripts/hierarchy.js", page);
            Assert.Matches(@"</div>\s*<script>\$\.Hierarchy\.Current = ", page);
        }

        [Fact]
        public void MemberListOwnedByAListTakesNoSecondMemberOfAKey()
        {
            // A list built with an owner list refuses a second member whose key it already holds,
            // and keeps the first.
            var list = new HierarchyMemberList(new InternalHierarchyList());
            list.Add(new HierarchyMember("a", "A"));
            list.Add(new HierarchyMember("a", "Again"));
            Assert.Equal(new[] { "A" }, list.Select(m => m.Caption));
        }

        [Fact]
        public void DrillupRestoresTheRowsAndKeyOfBeforeTheDrilldown()
        {
            var list = new InternalHierarchyList();
            list.QueryHandler = key => new List<HierarchyMember> { new HierarchyMember(key + "/1", "1"), new HierarchyMember(key + "/2", "2") };
            // Each drilldown calls QueryHandler with the key, so the members become key/1 and
            // key/2. Drillup must then restore the rows and current key of the level before, here
            // those of a.
            list.Drilldown("a", false);
            list.Drilldown("a/1", false);
            Assert.Equal(new[] { "a/1/1", "a/1/2" }, list.Members.Select(m => m.Key));

            list.Drillup();
            Assert.Equal("a", list.CurrentKey);
            Assert.Equal(new[] { "a/1", "a/2" }, list.Members.Select(m => m.Key));
        }
    }
}
