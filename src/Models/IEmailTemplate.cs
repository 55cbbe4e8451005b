/*
 * Describes a stored email template with body, subject, recipient, CC, BCC and reply-to fields
 * held as single strings.
 */
namespace Talrenia.EmailNote.Models;

using Talrenia.Common.Models;

public interface IEmailTemplate<TKey> : IAudit where TKey : struct, System.IEquatable<TKey>
{
    bool ContinuousEmail { get; set; }
    string Description { get; set; }
    /// <summary>
    /// IEmailClient.RenderTemplate accepts this type directly to produce the rendered body and
    /// subject.
    /// </summary>
    string EmailBody { get; set; }
    string EmailTemplateViewSys { get; set; }
    TKey IDEmailTemplate { get; set; }
    string Recipient { get; set; }
    string RecipientBCC { get; set; }
    string RecipientCC { get; set; }
    string ReplyTo { get; set; }
    string Subject { get; set; }
    string Title { get; set; }
}
