/*
 * Tests Razor rendering through the client's RenderTemplate and the view-bag conversion done by
 * IEmailCommon. The rendering tests check nested dictionaries, row lists, HTML encoding of the
 * body but not of the subject, the record marker and the link footer. They also check the
 * data-show-if and data-subtable preprocessors, and that a template whose text changes is compiled
 * again.
 */
using System.Dynamic;
using Microsoft.Extensions.DependencyInjection;
using Talrenia.EmailNote.Helpers;
using Xunit;

namespace Talrenia.EmailNote.Tests
{
    public class RenderingTests : TestHost
    {
        [Fact]
        public async Task RenderTemplate_FillsNestedViewBagRowsMarkerAndLinkFooter()
        {
            // The view bag holds a nested dictionary, a list of row dictionaries and a LinkUID for
            // the footer.
            var viewBag = new Dictionary<string, object>
            {
                ["Customer"] = new Dictionary<string, object> { ["Name"] = "Ann & Co" },
                ["Rows"] = new List<Dictionary<string, object>> { new() { ["Item"] = "Widget" }, new() { ["Item"] = "Gadget" } },
                ["LinkUID"] = "LINK-1"
            };

            // Arguments are body, subject, record id 7, table "Orders" and the view bag.
            var result = await Client.RenderTemplate("<p>@ViewBag.Customer.Name</p>@foreach (var r in ViewBag.Rows) { <i>@r.Item</i> }",
                "Hello @ViewBag.Customer.Name", 7, "Orders", viewBag);

            // The subject keeps "&" as is, while the body encodes it as "&amp;".
            Assert.Equal("Hello Ann & Co", result.Subject);
            Assert.Contains("<p>Ann &amp; Co</p>", result.Body);
            Assert.Contains("<i>Widget</i>", result.Body);
            Assert.Contains("<i>Gadget</i>", result.Body);
            // The marker carries the record id 7. The footer text comes next, and the body ends
            // with the LinkUID.
            Assert.Contains("<!-- T7 -->", result.Body);
            Assert.Contains("Do not delete below this line", result.Body);
            Assert.EndsWith("LINK-1", result.Body);
        }

        [Fact]
        public async Task Preprocessors_ShowIfHidesOrShowsAndSubtableRepeatsPerRow()
        {
            var viewBag = new Dictionary<string, object>
            {
                ["Count"] = 2,
                ["Lines"] = new List<Dictionary<string, object>> { new() { ["Item"] = "Widget" }, new() { ["Item"] = "Gadget" } }
            };

            // The show-if expressions are HTML-encoded in the attribute. After decoding, Count 2 >
            // 1 && true keeps "many" and 2 < 1 drops "none". data-subtable="Lines" repeats the li
            // once per row, with @row bound to that row.
            var result = await Client.RenderTemplate(
                "<p data-show-if=\"ViewBag.Count &gt; 1 &amp;&amp; true\">many</p><p data-show-if=\"ViewBag.Count &lt; 1\">none</p>" +
                "<ul><li data-subtable=\"Lines\">@row.Item</li></ul>", "s", 1, "Orders", viewBag);

            Assert.Contains("<p>many</p>", result.Body);
            Assert.DoesNotContain("none", result.Body);
            Assert.Contains("<li>Widget</li>", result.Body);
            Assert.Contains("<li>Gadget</li>", result.Body);
            // Every data- attribute is removed from the output.
            Assert.DoesNotContain("data-", result.Body);
        }

        [Fact]
        public async Task RenderTemplate_ChangedTextForSameRecordIsCompiledAnew()
        {
            // Same record id and table but different text. The second body proves that a changed
            // template is recompiled rather than served from the cache.
            var first = await Client.RenderTemplate("<b>first</b>", "one", 3, "Orders");
            var second = await Client.RenderTemplate("<b>second</b>", "two", 3, "Orders");

            Assert.Contains("first", first.Body);
            Assert.Contains("second", second.Body);
            Assert.Equal("two", second.Subject);
        }

        [Fact]
        public void DictionaryToViewBag_ConvertsDictionariesAndRowListsOnly()
        {
            // Only dictionaries and lists of row dictionaries are converted. A list of strings is
            // kept as the same instance, and row lists become List<ExpandoObject>.
            var tags = new List<string> { "a", "b" };
            var common = Services.GetRequiredService<IEmailCommon<int>>();

            IDictionary<string, object> viewBag = common.DictionaryToViewBag(new Dictionary<string, object>
            {
                ["Tags"] = tags,
                ["Name"] = "text",
                ["Rows"] = new List<Dictionary<string, object>> { new() { ["A"] = 1 } },
                ["Sub"] = new Dictionary<string, object> { ["B"] = 2 }
            });

            Assert.Same(tags, viewBag["Tags"]);
            Assert.Equal("text", viewBag["Name"]);
            Assert.Equal(1, ((IDictionary<string, object>)Assert.Single((List<ExpandoObject>)viewBag["Rows"]))["A"]);
            Assert.Equal(2, ((IDictionary<string, object>)viewBag["Sub"])["B"]);
        }
    }
}
