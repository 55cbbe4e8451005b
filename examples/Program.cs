/*
 * Plays the host: stores mail settings pointing at the SMTP server named by the arguments and a
 * template, renders it, queues it as a templated email with a table link and an attachment, and
 * sends it. Usage: dotnet run --project examples -- HOST PORT
 */
using System.Text;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Talrenia.EmailNote.Example;
using Talrenia.EmailNote.Helpers;

// Exactly two arguments are required, host then port; anything else prints usage and exits with
// code 2.
if (args.Length != 2)
{
    Console.Error.WriteLine("usage: Talrenia.EmailNote.Example HOST PORT");
    return 2;
}

// An in-memory SQLite database lives only while its connection is open. It is opened before
// BuildServices so that EnsureCreated and every later scope see the same database.
using var connection = new SqliteConnection("Data Source=:memory:");
connection.Open();
using var provider = ExampleHost.BuildServices(connection);
using var scope = provider.CreateScope();
var db = scope.ServiceProvider.GetRequiredService<ExampleDbContext>();
var client = scope.ServiceProvider.GetRequiredService<IEmailClient<int>>();

// int.Parse throws FormatException when the port argument is not a number. No SMTP username is
// set, so SendEmail will not authenticate.
db.EmailNoteUserSettingsRows.Add(new EmailNoteUserSettingsEntity
{
    DefaultUser = true,
    EmailSmtpHostname = args[0],
    EmailSmtpPort = int.Parse(args[1]),
    DisplayName = "Orders Desk",
    EmailAddress = "orders@example.com"
});
// data-show-if and data-subtable are the attributes that DataShowIf and DataSubtable rewrite into
// Razor blocks. The tr becomes @foreach (var row in ViewBag.Lines) { <tr>…</tr> }, and the p is
// wrapped in @if (ViewBag.Order.Rush).
var template = new EmailTemplateEntity
{
    Title = "Order confirmation",
    Subject = "Order @ViewBag.Order.Number for @ViewBag.Customer.Name",
    EmailBody = "<p>Dear @ViewBag.Customer.Name,</p>" +
        "<p data-show-if=\"ViewBag.Order.Rush\">We will ship your order today.</p>" +
        "<table><tr data-subtable=\"Lines\"><td>@row.Item</td><td>@row.Qty</td></tr></table>",
    EmailTemplateViewSys = "Orders"
};
db.EmailTemplates.Add(template);
// Saving gives the template its generated key and makes it findable by Title in
// TemplatedEmailRazor below.
await db.SaveChangesAsync();

var settings = await client.GetConfigurationSettings("nobody");
Console.WriteLine($"Settings: {settings.EmailSmtpHostname}:{settings.EmailSmtpPort} as {settings.EmailAddress}");

var viewBag = new Dictionary<string, object>
{
    ["Customer"] = new Dictionary<string, object> { ["Name"] = "Ann & Co" },
    ["Order"] = new Dictionary<string, object> { ["Number"] = 1001, ["Rush"] = true }
};
// Stores two rows under "Lines", for example {Item: "Widget", Qty: 2}, for the subtable loop to
// read.
await client.SQLViewBagSubtable("Lines", "SELECT 'Widget' AS Item, 2 AS Qty UNION ALL SELECT 'Gadget', 5", viewBag);

// This render only prints the result; TemplatedEmailRazor renders the stored template again from
// the same view bag.
var rendered = await client.RenderTemplate(template, viewBag);
Console.WriteLine("Subject: " + rendered.Subject);
Console.WriteLine("Body: " + rendered.Body);

var options = new TemplatedEmailRazorOptions<int>(settings, template.Title)
{
    EmailAddress = ["ann@example.com"],
    ViewBag = viewBag,
    Attachments = [new EmailAttachment { FileName = "order.txt", Data = Encoding.UTF8.GetBytes("Order 1001"), ContentID = "order" }],
    TableLinks = [new TableLink<int>("Orders", 1001)]
};
var queued = await client.TemplatedEmailRazor(options);
// Sends to HOST:PORT. On any failure the queue row is saved with Status "Error" and the exception
// propagates, ending the program.
await client.SendEmail(queued.IDEmailQueue);

// Read through the same context that saved the rows, so Status and SentDate show what SendEmail
// wrote.
var queue = await db.EmailQueues.SingleAsync(a => a.IDEmailQueue == queued.IDEmailQueue);
var note = await db.EmailNotes.SingleAsync(a => a.IDEmailNote == queued.IDEmailNote);
Console.WriteLine($"Status: {queue.Status}");
Console.WriteLine($"SentDate: {note.SentDate:O}");
return 0;
