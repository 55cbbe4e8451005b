/*
 * The host's plain entity classes, one for each set of IEmailNoteDbContext, keyed as the models
 * name them.
 */
using System.ComponentModel.DataAnnotations;
using Talrenia.Attachments.Common.Data;
using Talrenia.EmailNote.Models;

namespace Talrenia.EmailNote.Example
{
    /// <summary>
    /// The stored email row. ConstructEmail fills the address fields with comma-joined address
    /// text, puts the same rendered text in Body and HtmlBody, and sets IsBodyHtml to true and
    /// IsNote to false. SendEmail later reads the row back by IDEmailNote.
    /// </summary>
    public class EmailNoteEntity : IEmailNote<int>
    {
        /// <summary>
        /// An int key marked [Key] is generated by EF Core on insert. QueueEmail therefore reads
        /// IDEmailNote only after its first SaveChangesAsync, and uses it to key the attachment and
        /// queue rows.
        /// </summary>
        [Key]
        public int IDEmailNote { get; set; }
        public string BCCAddress { get; set; }
        public string Body { get; set; }
        public string CCAddress { get; set; }
        public int? EmailMailboxID { get; set; }
        public int? EmailNotePrivacyGroupsID { get; set; }
        public string EmailNoteType { get; set; }
        public string FromAddress { get; set; }
        public string HtmlBody { get; set; }
        public string ImportEmailUsername { get; set; }
        public string InReplyTo { get; set; }
        /// <summary>
        /// SendEmail builds a single body part: HtmlBody when this is true, otherwise the
        /// plain-text Body.
        /// </summary>
        public bool IsBodyHtml { get; set; }
        public bool IsNote { get; set; }
        public bool IsPrivate { get; set; }
        /// <summary>
        /// Copied from the sent MimeMessage's MessageId once the SMTP send succeeds.
        /// </summary>
        public string MessageID { get; set; }
        public string PrivateTypeCode { get; set; }
        public string ReplyTo { get; set; }
        /// <summary>
        /// Stays null until SendEmail succeeds, which sets it to the local time of sending.
        /// </summary>
        public DateTime? SentDate { get; set; }
        public string Subject { get; set; }
        public string ToAddress { get; set; }
    }

    /// <summary>
    /// Links one note to any record by table name plus record key. The options overload of
    /// TemplatedEmailRazor adds one row per TableLink, so ("Orders", 1001) becomes TableName
    /// "Orders" and RecordID 1001.
    /// </summary>
    public class EmailNoteLinkEntity : IEmailNoteLink<int>
    {
        [Key]
        public int IDEmailNoteLink { get; set; }
        public int EmailNoteID { get; set; }
        public int RecordID { get; set; }
        public string TableName { get; set; }
    }

    /// <summary>
    /// A stored template is found by Title or by key. EmailBody and Subject are rendered, and
    /// Recipient, RecipientCC, RecipientBCC and ReplyTo are used only when the caller's value is
    /// null, empty or whitespace.
    /// </summary>
    public class EmailTemplateEntity : IEmailTemplate<int>
    {
        [Key]
        public int IDEmailTemplate { get; set; }
        public bool ContinuousEmail { get; set; }
        public string Description { get; set; }
        public string EmailBody { get; set; }
        /// <summary>
        /// Passed to rendering as MainTableName.
        /// </summary>
        public string EmailTemplateViewSys { get; set; }
        public string Recipient { get; set; }
        public string RecipientBCC { get; set; }
        public string RecipientCC { get; set; }
        public string ReplyTo { get; set; }
        public string Subject { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// One row per queued note. Status starts at "Queued" and becomes "Sent" or "Error", and
    /// Attempts grows by one on every SendEmail call, failed ones included.
    /// </summary>
    public class EmailQueueEntity : IEmailQueue<int>
    {
        [Key]
        public int IDEmailQueue { get; set; }
        public int Attempts { get; set; }
        public int EmailNoteID { get; set; }
        /// <summary>
        /// Null when the email was queued with no settings or with settings whose key is 0.
        /// SendEmail then falls back to GetConfigurationSettings(null).
        /// </summary>
        public int? EmailNoteUserSettingsID { get; set; }
        /// <summary>
        /// Copied from the note at queue time; SendEmail takes the reply-to address from here, not
        /// from the note.
        /// </summary>
        public string ReplyTo { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// The sending account. SendEmail uses the SMTP hostname, the port (25 when null) and the Ssl
    /// flag. It authenticates only when EmailSmtpUsername is non-empty, using EmailSmtpPassword.
    /// </summary>
    public class EmailNoteUserSettingsEntity : IEmailNoteUserSettings<int>
    {
        [Key]
        public int IDEmailNoteUserSettings { get; set; }
        public string EmailSmtpHostname { get; set; }
        public int? EmailSmtpPort { get; set; }
        public bool EmailSmtpSsl { get; set; }
        public string EmailSmtpUsername { get; set; }
        public string EmailSmtpPassword { get; set; }
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
        public bool AuthenticationError { get; set; }
        public string AuthenticationErrorMessage { get; set; }
        public string AuthenticationProtocol { get; set; }
        public bool DefaultUser { get; set; }
        public string EmailImapHostname { get; set; }
        public int? EmailImapPort { get; set; }
        public bool EmailImapSsl { get; set; }
        public bool ImapDeleteAfterImport { get; set; }
        public bool ImapImport { get; set; }
        public string Nonce { get; set; }
        public string Notes { get; set; }
        public bool SmtpUseBasicAuthentication { get; set; }
        public int? TokenExpiration { get; set; }
        public DateTime? TokenReceivedDate { get; set; }
        public string UserName { get; set; }
    }

    public class EmailNoteTagLinkEntity : IEmailNoteTagLink<int>
    {
        [Key]
        public int IDEmailNoteTagLink { get; set; }
        public int EmailNoteID { get; set; }
        public string EmailNoteTagCode { get; set; }
    }

    public class EmailNotePrivacyGroupsEntity : IEmailNotePrivacyGroups<int>
    {
        [Key]
        public int IDEmailNotePrivacyGroups { get; set; }
        public string GroupName { get; set; }
    }

    public class EmailNotePrivacyGroupsDetailEntity : IEmailNotePrivacyGroupsDetail<int>
    {
        [Key]
        public int IDEmailNotePrivacyGroupsDetail { get; set; }
        public int EmailNotePrivacyGroupsID { get; set; }
        public string RoleName { get; set; }
    }

    /// <summary>
    /// Keyed by a string code, so EF Core generates no key; the caller must set Code before saving.
    /// </summary>
    public class CodeEmailNoteTagEntity : ICodeEmailNoteTag
    {
        [Key]
        public string Code { get; set; }
        public string EmailNoteTagGroupSys { get; set; }
    }

    public class SysEmailNoteTagGroupEntity : ISysEmailNoteTagGroup
    {
        [Key]
        public string Code { get; set; }
        public string TableName { get; set; }
    }

    /// <summary>
    /// EmailClient keeps a sent email's files here with TableName "EmailNote" and RecordID the note
    /// key. Data holds the whole file content, and ContentID becomes the MIME Content-Id.
    /// </summary>
    public class AttachmentEntity : IAttachment<int>
    {
        [Key]
        public int IDAttachment { get; set; }
        public string TableName { get; set; }
        public int RecordID { get; set; }
        public string FileName { get; set; }
        public byte[] Data { get; set; }
        public string ContentID { get; set; }
    }
}
