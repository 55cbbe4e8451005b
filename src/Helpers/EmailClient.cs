/*
 * The client half that EmailCommon leaves to a derived class: stores an email as a note with its
 * attachments and a queue row, sends a queued row over SMTP with MailKit, renders stored templates
 * into queued emails, and runs given SQL on the context's connection to fill template view bags.
 */
using MailKit.Net.Smtp;
using Microsoft.EntityFrameworkCore;
using MimeKit;
using Talrenia.EmailNote.Models;

namespace Talrenia.EmailNote.Helpers
{
    /// <summary>
    /// Works on the context, address helpers, settings lookup and renderer inherited from
    /// EmailCommon; TKey is the key type of every model row.
    /// </summary>
    public class EmailClient<TKey> : EmailCommon<TKey>, IEmailClient<TKey>
        where TKey : struct, IEquatable<TKey>
    {
        /// <summary>
        /// Table name that attachment rows of a stored email are kept against.
        /// </summary>
        public const string AttachmentTableName = "EmailNote";

        public EmailClient(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        /// <summary>
        /// Only the To addresses are validated here. CC, BCC and ReplyTo are stored as given and
        /// parsed only when SendEmail builds the message, so a bad CC address fails at send time
        /// rather than here.
        /// </summary>
        public virtual async Task<QueueEmailResult<TKey>> ConstructEmail(string emailAddress, IConfigurationSettings<TKey> configurationSettings,
            string template, string subject, List<EmailAttachment> attachments = null, string CCAddress = null,
            string BCCAddress = null, string ReplyTo = null)
        {
            // Every To address is checked before anything is stored; MimeKit already refuses a
            // malformed one while splitting.
            var to = new InternetAddressList();
            try
            {
                SplitEmailAddresses(emailAddress, to);
            }
            catch (ParseException ex)
            {
                // Wrapping the parse error means callers catch one exception type for every bad
                // address.
                throw new EmailCreationException("Invalid email address: " + emailAddress, ex);
            }
            // An input that splits into no address is refused too, as is any mailbox that
            // IsValidEmail rejects, and nothing is saved in either case.
            if (to.Count == 0 || to.Mailboxes.Any(a => !IsValidEmail(a.Address)))
            {
                throw new EmailCreationException("Invalid email address: " + emailAddress);
            }

            var message = db.EmailNote.Create();
            message.ToAddress = emailAddress;
            message.CCAddress = CCAddress;
            message.BCCAddress = BCCAddress;
            message.ReplyTo = ReplyTo;
            // With null settings the From address is left null. SendEmail never reads this field
            // and takes the sender from the settings it resolves.
            message.FromAddress = configurationSettings?.EmailAddress;
            message.Subject = subject;
            message.Body = template;
            message.HtmlBody = template;
            message.IsBodyHtml = true;
            message.IsNote = false;

            return await QueueEmail(message, configurationSettings, attachments);
        }

        /// <summary>
        /// Two saves are needed: the first generates the note key, which the attachment and queue
        /// rows reference, and the second writes those rows together. If the second save fails, the
        /// note stays stored without a queue row.
        /// </summary>
        public virtual async Task<QueueEmailResult<TKey>> QueueEmail(IEmailNote<TKey> message, IConfigurationSettings<TKey> configurationSettings,
            List<EmailAttachment> attachments = null)
        {
            db.EmailNote.Add(message);
            await db.SaveChangesAsync();

            // A null attachment list is treated as empty.
            foreach (var attachment in attachments ?? [])
            {
                var row = db.Attachment.Create();
                row.TableName = AttachmentTableName;
                row.RecordID = message.IDEmailNote;
                row.FileName = attachment.FileName;
                row.Data = attachment.Data;
                row.ContentID = attachment.ContentID;
                db.Attachment.Add(row);
            }

            // Settings with no stored row (the empty default) leave the queue row without an account.
            var queue = db.EmailQueue.Create();
            queue.EmailNoteID = message.IDEmailNote;
            // A settings object whose key equals default(TKey), for example 0 for int, is treated
            // as unstored, so the queue row gets null.
            queue.EmailNoteUserSettingsID = configurationSettings == null || configurationSettings.IDEmailNoteUserSettings.Equals(default)
                ? null
                : configurationSettings.IDEmailNoteUserSettings;
            queue.ReplyTo = message.ReplyTo;
            queue.Status = "Queued";
            queue.Attempts = 0;
            db.EmailQueue.Add(queue);
            await db.SaveChangesAsync();

            // message is the same instance that was added, so its generated key is already filled
            // in.
            return new QueueEmailResult<TKey>
            {
                IDEmailNote = message.IDEmailNote,
                IDEmailQueue = queue.IDEmailQueue,
                message = message
            };
        }

        /// <summary>
        /// FirstAsync throws InvalidOperationException when either the queue row or its note is
        /// missing, and this happens before Attempts changes.
        /// </summary>
        public virtual async Task SendEmail(TKey IDEmailQueue)
        {
            var queue = await db.EmailQueue.Where(a => a.IDEmailQueue.Equals(IDEmailQueue)).FirstAsync();
            var note = await db.EmailNote.Where(a => a.IDEmailNote.Equals(queue.EmailNoteID)).FirstAsync();

            IConfigurationSettings<TKey> settings = null;
            if (queue.EmailNoteUserSettingsID.HasValue)
            {
                var settingsID = queue.EmailNoteUserSettingsID.Value;
                settings = await db.EmailNoteUserSettings.Where(a => a.IDEmailNoteUserSettings.Equals(settingsID)).FirstOrDefaultAsync();
            }
            // Covers both a queue row without a settings key and a key whose settings row no
            // longer exists.
            settings ??= await GetConfigurationSettings(null);

            // Attachments are matched by the fixed table name and the note key, exactly as
            // QueueEmail stored them.
            var attachments = await db.Attachment
                .Where(a => a.TableName == AttachmentTableName && a.RecordID.Equals(note.IDEmailNote))
                .ToListAsync();

            // Every try is counted, so entries that keep failing can be recognised.
            queue.Attempts++;
            // Created outside the try so that its MessageId can be read after a successful send.
            var message = new MimeMessage();
            try
            {
                message.From.Add(new MailboxAddress(settings.DisplayName, settings.EmailAddress));
                SplitEmailAddresses(note.ToAddress, message.To);
                SplitEmailAddresses(note.CCAddress, message.Cc);
                SplitEmailAddresses(note.BCCAddress, message.Bcc);
                SplitEmailAddresses(queue.ReplyTo, message.ReplyTo);
                message.InReplyTo = note.InReplyTo;
                message.Subject = note.Subject;

                var builder = new BodyBuilder();
                if (note.IsBodyHtml)
                {
                    builder.HtmlBody = note.HtmlBody;
                }
                else
                {
                    builder.TextBody = note.Body;
                }

                foreach (var attachment in attachments)
                {
                    // Setting ContentId lets the HTML body refer to the file through a cid:
                    // reference.
                    var part = builder.Attachments.Add(attachment.FileName, attachment.Data);
                    part.ContentId = attachment.ContentID;
                }
                message.Body = builder.ToMessageBody();

                using var client = new SmtpClient();
                // The Ssl flag decides whether SSL is used from the moment of connecting.
                await client.ConnectAsync(settings.EmailSmtpHostname, settings.EmailSmtpPort ?? 25, settings.EmailSmtpSsl);
                if (!string.IsNullOrEmpty(settings.EmailSmtpUsername))
                {
                    await client.AuthenticateAsync(settings.EmailSmtpUsername, settings.EmailSmtpPassword);
                }
                await client.SendAsync(message);
                await client.DisconnectAsync(true);
            }
            catch
            {
                // This save also writes the Attempts increment, then the original exception is
                // rethrown.
                queue.Status = "Error";
                await db.SaveChangesAsync();
                throw;
            }

            // On success one save writes the attempt count, SentDate, MessageID and the "Sent"
            // status.
            note.SentDate = DateTime.Now;
            note.MessageID = message.MessageId;
            queue.Status = "Sent";
            await db.SaveChangesAsync();
        }

        public virtual Task<EmailTemplateRenderResult> RenderTemplate(IEmailTemplate<TKey> emailTemplate, Dictionary<string, object> ViewBag = null)
        {
            return RenderTemplate(emailTemplate.EmailBody, emailTemplate.Subject, emailTemplate.IDEmailTemplate,
                emailTemplate.EmailTemplateViewSys, ViewBag);
        }

        /// <summary>
        /// Passes straight to the base renderer; being virtual, it lets a derived client change
        /// rendering for every overload.
        /// </summary>
        public virtual Task<EmailTemplateRenderResult> RenderTemplate(string body, string subject, TKey RecordID, string MainTableName,
            Dictionary<string, object> ViewBag = null)
        {
            return base.RenderTemplate(body, subject, RecordID, MainTableName, ViewBag);
        }

        /// <summary>
        /// Lists are joined with commas, skipping blank entries, and no reply-to is passed, so the
        /// template's ReplyTo applies.
        /// </summary>
        public virtual async Task<QueueEmailResult<TKey>> TemplatedEmailRazor(List<string> emailAddress, IConfigurationSettings<TKey> configurationSettings,
            TKey IDEmailTemplate, Dictionary<string, object> ViewBag = null, List<EmailAttachment> attachments = null,
            List<string> CCAddress = null, List<string> BCCAddress = null)
        {
            // FirstOrDefault lets a missing key reach the protected overload, which throws
            // EmailCreationException.
            var emailTemplate = await db.EmailTemplate.Where(a => a.IDEmailTemplate.Equals(IDEmailTemplate)).FirstOrDefaultAsync();
            return await TemplatedEmailRazor(emailTemplate, JoinAddresses(emailAddress), configurationSettings, ViewBag, attachments,
                JoinAddresses(CCAddress), JoinAddresses(BCCAddress), null);
        }

        public virtual async Task<QueueEmailResult<TKey>> TemplatedEmailRazor(string emailAddress, IConfigurationSettings<TKey> configurationSettings,
            TKey IDEmailTemplate, Dictionary<string, object> ViewBag = null, List<EmailAttachment> attachments = null,
            string CCAddress = null, string BCCAddress = null, string ReplyToAddress = null)
        {
            var emailTemplate = await db.EmailTemplate.Where(a => a.IDEmailTemplate.Equals(IDEmailTemplate)).FirstOrDefaultAsync();
            return await TemplatedEmailRazor(emailTemplate, emailAddress, configurationSettings, ViewBag, attachments,
                CCAddress, BCCAddress, ReplyToAddress);
        }

        /// <summary>
        /// The template is found by Title; if several share a title, whichever row the query
        /// returns first is used.
        /// </summary>
        public virtual async Task<QueueEmailResult<TKey>> TemplatedEmailRazor(TemplatedEmailRazorOptions<TKey> options)
        {
            var emailTemplate = await db.EmailTemplate.Where(a => a.Title == options.EmailTemplateTitle).FirstOrDefaultAsync();
            var result = await TemplatedEmailRazor(emailTemplate, JoinAddresses(options.EmailAddress), options.ConfigurationSettings,
                options.ViewBag, options.Attachments, JoinAddresses(options.CCAddress), JoinAddresses(options.BCCAddress), null);

            // The stored email is linked to each record it concerns.
            foreach (var tableLink in options.TableLinks ?? [])
            {
                // Links are added only after the email is queued and are written by a separate
                // save. With no TableLinks that save has nothing to write.
                var link = db.EmailNoteLink.Create();
                link.EmailNoteID = result.IDEmailNote;
                link.TableName = tableLink.TableName;
                link.RecordID = tableLink.RecordID;
                db.EmailNoteLink.Add(link);
            }
            await db.SaveChangesAsync();

            return result;
        }

        /// <summary>
        /// Renders the template and queues it; the template's recipients and reply-to stand in for
        /// any the caller leaves empty.
        /// </summary>
        protected virtual async Task<QueueEmailResult<TKey>> TemplatedEmailRazor(IEmailTemplate<TKey> emailTemplate, string emailAddress,
            IConfigurationSettings<TKey> configurationSettings, Dictionary<string, object> ViewBag, List<EmailAttachment> attachments,
            string CCAddress, string BCCAddress, string ReplyToAddress)
        {
            if (emailTemplate == null)
            {
                throw new EmailCreationException("Email template not found");
            }

            var rendered = await RenderTemplate(emailTemplate, ViewBag);
            // Each caller value falls back on its own: a blank CC with a set To uses the
            // template's RecipientCC but keeps the caller's To.
            return await ConstructEmail(OrDefault(emailAddress, emailTemplate.Recipient), configurationSettings, rendered.Body,
                rendered.Subject, attachments, OrDefault(CCAddress, emailTemplate.RecipientCC),
                OrDefault(BCCAddress, emailTemplate.RecipientBCC), OrDefault(ReplyToAddress, emailTemplate.ReplyTo));
        }

        public virtual async Task<Dictionary<string, object>> SQLViewBag(string sql)
        {
            // With no rows, an empty dictionary is returned instead of null.
            return (await SQLViewBagList(sql)).FirstOrDefault() ?? new Dictionary<string, object>();
        }

        public virtual async Task<List<Dictionary<string, object>>> SQLViewBagList(string sql)
        {
            var rows = new List<Dictionary<string, object>>();
            // EF Core closes the connection only if this call opened it, so a connection the host
            // opened itself stays open afterwards.
            await db.Database.OpenConnectionAsync();
            try
            {
                using var command = db.Database.GetDbConnection().CreateCommand();
                command.CommandText = sql;
                using var reader = await command.ExecuteReaderAsync();
                while (await reader.ReadAsync())
                {
                    var row = new Dictionary<string, object>();
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        // DBNull becomes null. When two columns share a name, the later one
                        // overwrites the earlier in the row.
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    }
                    rows.Add(row);
                }
            }
            finally
            {
                await db.Database.CloseConnectionAsync();
            }

            return rows;
        }

        /// <summary>
        /// Any existing entry under the same name is replaced.
        /// </summary>
        public virtual async Task SQLViewBagSubtable(string SubtableName, string sql, Dictionary<string, object> ViewBag)
        {
            // DictionaryToViewBag turns the rows into ExpandoObjects, which DataSubtable's loop reads.
            ViewBag[SubtableName] = await SQLViewBagList(sql);
        }

        private static string JoinAddresses(List<string> addresses)
        {
            // For example ["x", " ", "y"] gives "x,y". A null list gives null and an empty list
            // gives "", and both fall back to the template's value.
            return addresses == null ? null : string.Join(",", addresses.Where(a => !string.IsNullOrWhiteSpace(a)));
        }

        private static string OrDefault(string value, string templateValue)
        {
            // A whitespace-only value counts as empty.
            return string.IsNullOrWhiteSpace(value) ? templateValue : value;
        }
    }
}
