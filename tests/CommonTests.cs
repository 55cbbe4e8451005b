/*
 * Tests the shared email services from the example host on a fresh in-memory database. The first
 * test checks how sender settings are chosen for a user name, and the second checks address
 * validation and splitting. The third checks the placeholder values the view-model base class
 * fills in by property type. The last checks what the client registration puts in the container.
 * Each test resolves its services from the single scope that TestHost opens.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using MimeKit;
using RazorLight.Caching;
using Talrenia.Common.Email;
using Talrenia.Common.Email.Rendering;
using Talrenia.EmailNote.Helpers;
using Xunit;

namespace Talrenia.EmailNote.Tests
{
    public class CommonTests : TestHost
    {
        [Fact]
        public async Task GetConfigurationSettings_UserThenDefaultThenEmpty()
        {
            // Before any settings row exists, the lookup still returns an object, with id 0 and
            // port 25, rather than null.
            var empty = await Client.GetConfigurationSettings("bob");
            Assert.Equal(0, empty.IDEmailNoteUserSettings);
            Assert.Equal(25, empty.EmailSmtpPort);

            // Three rows are added: an unnamed non-default row, an unnamed default row and a row
            // for bob. The ports 1 to 3 are only filler.
            AddSettings(null, false, 1);
            var fallback = AddSettings(null, true, 2);
            var bob = AddSettings("bob", false, 3);

            // Bob gets his own row, while an unknown name and a null name both get the default
            // row. The unnamed non-default row is chosen for neither.
            Assert.Equal(bob.IDEmailNoteUserSettings, (await Client.GetConfigurationSettings("bob")).IDEmailNoteUserSettings);
            Assert.Equal(fallback.IDEmailNoteUserSettings, (await Client.GetConfigurationSettings("alice")).IDEmailNoteUserSettings);
            Assert.Equal(fallback.IDEmailNoteUserSettings, (await Client.GetConfigurationSettings(null)).IDEmailNoteUserSettings);
        }

        [Fact]
        public void IsValidEmail_AndSplitEmailAddresses()
        {
            Assert.True(Client.IsValidEmail("ann@example.com"));
            Assert.False(Client.IsValidEmail("not an email"));
            // Only a bare address passes; the display-name form is rejected.
            Assert.False(Client.IsValidEmail("Ann <ann@example.com>"));
            Assert.False(Client.IsValidEmail(null));

            var common = Services.GetRequiredService<IEmailCommon<int>>();
            var list = new InternetAddressList();
            // Commas, semicolons and CRLF all separate addresses. Surrounding spaces and empty
            // entries are dropped, a null input adds nothing, and both calls append to the same
            // list.
            common.SplitEmailAddresses(" a@x.com, b@x.com;c@x.com\r\nd@x.com;; ", list);
            common.SplitEmailAddresses(null, list);

            Assert.Equal(["a@x.com", "b@x.com", "c@x.com", "d@x.com"], list.Mailboxes.Select(a => a.Address));
        }

        /// <summary>
        /// Has one property of each placeholder type: int, nullable int, decimal, DateTime and
        /// string.
        /// </summary>
        private class OrderViewModel : EmailTemplateViewModelBase
        {
            public int Number { get; set; }
            public int? Lines { get; set; }
            public decimal Total { get; set; }
            public DateTime Placed { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// A bool property has no placeholder, so the query on this model throws
        /// NotImplementedException.
        /// </summary>
        private class FlagViewModel : EmailTemplateViewModelBase
        {
            public bool Rush { get; set; }
        }

        [Fact]
        public void EmailTemplateViewModelBase_FillsPlaceholdersByType()
        {
            var model = new OrderViewModel();
            // The model fills its own properties and comes back as the only element.
            Assert.Same(model, Assert.Single(model.GenericEmailTemplateQuery()));
            // Expected values: 999 for int and int?, 9.99 for decimal, the current time for
            // DateTime, and "xxxx" + property name + "xxxx" for strings.
            Assert.Equal(999, model.Number);
            Assert.Equal(999, model.Lines);
            Assert.Equal(9.99M, model.Total);
            Assert.True(DateTime.Now - model.Placed < TimeSpan.FromMinutes(1));
            Assert.Equal("xxxxNamexxxx", model.Name);

            // The table has exactly one row. The nullable int property becomes a plain int column.
            var row = Assert.Single(new OrderViewModel().GenericQueryDataTable().Rows.Cast<System.Data.DataRow>());
            Assert.Equal(typeof(int), row.Table.Columns["Lines"].DataType);
            Assert.Equal(999, row["Lines"]);
            Assert.Equal("xxxxNamexxxx", row["Name"]);

            Assert.Throws<NotImplementedException>(() => new FlagViewModel().GenericEmailTemplateQuery());
        }

        [Fact]
        public void AddEmailClientBase_RegistersClientOptionsAndCommon()
        {
            Assert.IsType<EmailClient<int>>(Client);
            Assert.IsType<EmailCommon<int>>(Services.GetRequiredService<IEmailCommon<int>>());
            var preprocessors = Services.GetRequiredService<IOptionsSnapshot<EmaiClientOptions>>().Value.TemplatePreprocessors;
            // The order matters: DataShowIf runs before DataSubtable.
            Assert.Collection(preprocessors, a => Assert.IsType<DataShowIf>(a), a => Assert.IsType<DataSubtable>(a));
            using var otherScope = Services.CreateScope();
            // Both scopes get the same RazorLight caching provider, so compiled templates are
            // shared across scopes.
            Assert.Same(Services.GetRequiredService<ICachingProvider>(), otherScope.ServiceProvider.GetRequiredService<ICachingProvider>());
        }
    }
}
