/*
 * Runs the email client end to end against a netDumbster SMTP server listening on loopback.
 * ConstructEmail stores a note, its attachments and a "Queued" queue row without sending anything.
 * SendEmail takes a queue id, sends through that row's settings, and records the result on the
 * queue row and the note. The templated tests build mail from a stored template and a view bag,
 * and the SQL tests turn query rows into view-bag dictionaries. Each test instance owns its own
 * server, which is stopped before TestHost is disposed.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.EntityFrameworkCore;
using MimeKit;
using netDumbster.smtp;
using Talrenia.EmailNote.Example;
using Talrenia.EmailNote.Helpers;
using Xunit;

namespace Talrenia.EmailNote.Tests
{
    public class EmailClientTests : TestHost
    {
        /// <summary>
        /// A random port gives every test instance its own server, so tests do not collide.
        /// Settings rows using smtp.Configuration.Port reach this server.
        /// </summary>
        private readonly SimpleSmtpServer smtp = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();

        /// <summary>
        /// The ContentID "order" lets tests check that both the file name and the content id
        /// survive storage and sending.
        /// </summary>
        private static List<EmailAttachment> Attachments() =>
            [new EmailAttachment { FileName = "order.txt", Data = Encoding.UTF8.GetBytes("Order 1001"), ContentID = "order" }];

        /// <summary>
        /// Assert.Single fails unless exactly one mail arrived. The raw data is then parsed back
        /// into a MimeMessage.
        /// </summary>
        private MimeMessage Received() =>
            MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(Assert.Single(smtp.ReceivedEmail).Data)));

        /// <summary>
        /// Port 0 asks the OS for a free port. The listener is stopped at once, so connecting to
        /// that port is normally refused.
        /// </summary>
        private static int ClosedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private EmailTemplateEntity AddTemplate()
        {
            var template = new EmailTemplateEntity
            {
                Title = "Order confirmation",
                Subject = "Order @ViewBag.Number",
                EmailBody = "<p>Thanks for order @ViewBag.Number</p>",
                Recipient = "ann@example.com",
                RecipientCC = "cc@example.com",
                ReplyTo = "desk@example.com"
            };
            Db.EmailTemplates.Add(template);
            Db.SaveChanges();
            return template;
        }

        [Fact]
        public async Task ConstructEmail_StoresNoteAttachmentsAndQueueRow()
        {
            // Port 25 is never contacted, because ConstructEmail only stores rows.
            var settings = AddSettings("bob", false, 25);

            var result = await Client.ConstructEmail("ann@example.com", settings, "<p>Hi</p>", "Hello", Attachments(), "cc@example.com");

            var note = await Db.EmailNotes.SingleAsync();
            Assert.Equal(result.IDEmailNote, note.IDEmailNote);
            // The From address comes from the settings row: bob + "@example.com".
            Assert.Equal(("ann@example.com", "cc@example.com", "bob@example.com"), (note.ToAddress, note.CCAddress, note.FromAddress));
            Assert.Equal(("Hello", "<p>Hi</p>", true, false), (note.Subject, note.HtmlBody, note.IsBodyHtml, note.IsNote));
            var attachment = await Db.Attachments.SingleAsync();
            // The attachment's RecordID points back to the note.
            Assert.Equal((note.IDEmailNote, "order.txt", "order"), (attachment.RecordID, attachment.FileName, attachment.ContentID));
            var queue = await Db.EmailQueues.SingleAsync();
            // A new queue row carries the account id, status "Queued" and 0 attempts.
            Assert.Equal((result.IDEmailQueue, note.IDEmailNote, settings.IDEmailNoteUserSettings, "Queued", 0),
                (queue.IDEmailQueue, queue.EmailNoteID, queue.EmailNoteUserSettingsID, queue.Status, queue.Attempts));

            // Settings with no stored row leave the queue row without an account.
            var unstored = await Client.ConstructEmail("ann@example.com", new ConfigurationSettings<int>(), "b", "s");
            Assert.Null((await Db.EmailQueues.SingleAsync(a => a.IDEmailQueue == unstored.IDEmailQueue)).EmailNoteUserSettingsID);
        }

        [Fact]
        public async Task ConstructEmail_RefusesEmptyOrInvalidToAndStoresNothing()
        {
            var settings = new ConfigurationSettings<int>();

            // A whitespace-only To fails, and so does a list with one bad entry. Because nothing
            // is stored in either case, validation happens before any row is saved.
            await Assert.ThrowsAsync<EmailCreationException>(() => Client.ConstructEmail(" ", settings, "b", "s"));
            await Assert.ThrowsAsync<EmailCreationException>(() => Client.ConstructEmail("ann@example.com; not an email", settings, "b", "s"));
            Assert.Empty(Db.EmailNotes);
            Assert.Empty(Db.EmailQueues);
        }

        [Fact]
        public async Task SendEmail_DeliversWithTheQueueRowsSettings()
        {
            // The default row points at a closed port. The send below succeeds only if the queue
            // row's own account, bob's, is the one used.
            AddSettings(null, true, ClosedPort());
            var settings = AddSettings("bob", false, smtp.Configuration.Port);
            var queued = await Client.ConstructEmail("ann@example.com, ben@example.com", settings, "<p>Hi</p>", "Hello",
                Attachments(), "cc@example.com", null, "desk@example.com");

            await Client.SendEmail(queued.IDEmailQueue);

            var message = Received();
            Assert.Equal("bob@example.com", message.From.Mailboxes.Single().Address);
            Assert.Equal(["ann@example.com", "ben@example.com"], message.To.Mailboxes.Select(a => a.Address));
            Assert.Equal("cc@example.com", message.Cc.Mailboxes.Single().Address);
            Assert.Equal("desk@example.com", message.ReplyTo.Mailboxes.Single().Address);
            Assert.Equal("Hello", message.Subject);
            Assert.Equal("<p>Hi</p>", message.HtmlBody);
            var attachment = (MimePart)message.Attachments.Single();
            Assert.Equal(("order.txt", "order"), (attachment.FileName, attachment.ContentId));
            var queue = await Db.EmailQueues.SingleAsync();
            // One successful try leaves status "Sent" and 1 attempt.
            Assert.Equal(("Sent", 1), (queue.Status, queue.Attempts));
            var note = await Db.EmailNotes.SingleAsync();
            Assert.NotNull(note.SentDate);
            // The note stores its send time and the Message-Id of the mail that was actually sent.
            Assert.Equal(message.MessageId, note.MessageID);
        }

        [Fact]
        public async Task SendEmail_FailedTryIsCountedAndMarkedError()
        {
            // Both sends must fail: the first because the port is closed, the second because of a
            // CC that ConstructEmail accepted, since only To is checked there.
            var settings = AddSettings("bob", false, ClosedPort());
            var unreachable = await Client.ConstructEmail("ann@example.com", settings, "b", "s");
            var malformedCC = await Client.ConstructEmail("ann@example.com", settings, "b", "s", null, "not an email");

            foreach (var queued in new[] { unreachable, malformedCC })
            {
                // Any exception type is accepted, because the two failures need not raise the same
                // one.
                await Assert.ThrowsAnyAsync<Exception>(() => Client.SendEmail(queued.IDEmailQueue));
                // AsNoTracking reads the stored values instead of returning an instance the
                // context already tracks.
                var queue = await Db.EmailQueues.AsNoTracking().SingleAsync(a => a.IDEmailQueue == queued.IDEmailQueue);
                Assert.Equal(("Error", 1), (queue.Status, queue.Attempts));
            }
            // A failed try never sets SentDate on any note.
            Assert.All(Db.EmailNotes, a => Assert.Null(a.SentDate));
        }

        [Fact]
        public async Task TemplatedEmailRazor_ByOptions_StoresTableLinksAndSendsWithDefaultSettings()
        {
            // The options below carry an unstored settings object, so the only route to the test
            // server is this default row.
            AddSettings(null, true, smtp.Configuration.Port);
            AddTemplate();
            // The template is found by its title.
            var options = new TemplatedEmailRazorOptions<int>(new ConfigurationSettings<int>(), "Order confirmation")
            {
                EmailAddress = ["ben@example.com"],
                ViewBag = new Dictionary<string, object> { ["Number"] = 1001 },
                Attachments = Attachments(),
                TableLinks = [new TableLink<int>("Orders", 1001), new TableLink<int>("Customers", 7)]
            };

            // EmailAddress in the options replaces the template's own recipient.
            var queued = await Client.TemplatedEmailRazor(options);
            await Client.SendEmail(queued.IDEmailQueue);

            // Ordering by RecordID puts Customers (7) before Orders (1001). Both links point at
            // the new note.
            var links = await Db.EmailNoteLinks.OrderBy(a => a.RecordID).ToListAsync();
            Assert.Equal([("Customers", 7), ("Orders", 1001)], links.Select(a => (a.TableName, a.RecordID)));
            Assert.All(links, a => Assert.Equal(queued.IDEmailNote, a.EmailNoteID));
            var message = Received();
            Assert.Equal("ben@example.com", message.To.Mailboxes.Single().Address);
            Assert.Equal("Order 1001", message.Subject);
            // Contains is used because rendering may add a marker and a footer around the template
            // body.
            Assert.Contains("<p>Thanks for order 1001</p>", message.HtmlBody);
            Assert.Equal("order.txt", message.Attachments.Single().ContentDisposition.FileName);
        }

        [Fact]
        public async Task TemplatedEmailRazor_ByKey_TemplateDefaultsFillWhatTheCallerLeavesOut()
        {
            var template = AddTemplate();
            var settings = new ConfigurationSettings<int>();
            var viewBag = new Dictionary<string, object> { ["Number"] = 5 };

            // With an empty list and no CC or reply-to, all three come from the template. The
            // string overload's named arguments replace them.
            var fromList = await Client.TemplatedEmailRazor(new List<string>(), settings, template.IDEmailTemplate, viewBag);
            var fromString = await Client.TemplatedEmailRazor("ben@example.com", settings, template.IDEmailTemplate, viewBag,
                CCAddress: "boss@example.com", ReplyToAddress: "me@example.com");

            Assert.Equal(("ann@example.com", "cc@example.com", "desk@example.com", "Order 5"),
                (fromList.message.ToAddress, fromList.message.CCAddress, fromList.message.ReplyTo, fromList.message.Subject));
            Assert.Equal(("ben@example.com", "boss@example.com", "me@example.com"),
                (fromString.message.ToAddress, fromString.message.CCAddress, fromString.message.ReplyTo));
            // An unknown key (999) and an unknown title both throw EmailCreationException.
            await Assert.ThrowsAsync<EmailCreationException>(() => Client.TemplatedEmailRazor("ann@example.com", settings, 999));
            await Assert.ThrowsAsync<EmailCreationException>(() =>
                Client.TemplatedEmailRazor(new TemplatedEmailRazorOptions<int>(settings, "No such template")));
        }

        [Fact]
        public async Task SQLViewBag_FirstRowAllRowsAndSubtable()
        {
            // Row "B" has no Description, to show how null columns are returned.
            Db.EmailTemplates.AddRange(new EmailTemplateEntity { Title = "A", Description = "first" }, new EmailTemplateEntity { Title = "B" });
            Db.SaveChanges();
            const string sql = "SELECT Title, Description FROM EmailTemplates ORDER BY Title";

            // SQLViewBag returns the first row as a column-to-value dictionary. SQLViewBagList
            // returns every row. SQLViewBagSubtable stores that list in the given view bag under
            // "Templates".
            var first = await Client.SQLViewBag(sql);
            var all = await Client.SQLViewBagList(sql);
            var viewBag = new Dictionary<string, object>();
            await Client.SQLViewBagSubtable("Templates", sql, viewBag);

            Assert.Equal(new Dictionary<string, object> { ["Title"] = "A", ["Description"] = "first" }, first);
            Assert.Equal(["A", "B"], all.Select(a => a["Title"]));
            // A null column is kept as a present key with a null value; a missing key would throw
            // here.
            Assert.Null(all[1]["Description"]);
            Assert.Equal(all, viewBag["Templates"]);
            // A query with no rows yields an empty dictionary, not null.
            Assert.Empty(await Client.SQLViewBag("SELECT Title FROM EmailTemplates WHERE Title = 'none'"));
        }

        public override void Dispose()
        {
            // The server is stopped before the base class disposes the scope, the provider and the
            // database connection.
            smtp.Dispose();
            base.Dispose();
        }
    }
}
