/*
 * Describes one stored email or note with its addresses, subject, plain and HTML bodies, message
 * identifiers and privacy fields.
 */
namespace Talrenia.EmailNote.Models;

using Talrenia.Common.Models;

public interface IEmailNote<TKey> : IAudit where TKey : struct, System.IEquatable<TKey>
{
    string BCCAddress { get; set; }
    string Body { get; set; }
    string CCAddress { get; set; }
    /// <summary>
    /// These optional links use TKey?, which the struct constraint on TKey allows; null means no
    /// mailbox or privacy group is set.
    /// </summary>
    TKey? EmailMailboxID { get; set; }
    TKey? EmailNotePrivacyGroupsID { get; set; }
    string EmailNoteType { get; set; }
    string FromAddress { get; set; }
    string HtmlBody { get; set; }
    TKey IDEmailNote { get; set; }
    string ImportEmailUsername { get; set; }
    string InReplyTo { get; set; }
    bool IsBodyHtml { get; set; }
    bool IsNote { get; set; }
    bool IsPrivate { get; set; }
    string MessageID { get; set; }
    string PrivateTypeCode { get; set; }
    string ReplyTo { get; set; }
    System.DateTime? SentDate { get; set; }
    string Subject { get; set; }
    string ToAddress { get; set; }
}
