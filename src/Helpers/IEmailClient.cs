/*
 * Declares the mail client's operations: rendering templates with a view-bag dictionary, building
 * or queuing a message under given configuration settings, and sending a queued entry. Queuing and
 * sending are separate calls: the queue methods return a QueueEmailResult, while SendEmail takes
 * only an IEmailQueue key. The SQLViewBag methods take SQL text and return dictionary data of the
 * shape RenderTemplate accepts as its ViewBag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Talrenia.EmailNote.Models;

namespace Talrenia.EmailNote.Helpers;

public interface IEmailClient<TKey>
        where TKey : struct, System.IEquatable<TKey>
{
    Task<QueueEmailResult<TKey>> ConstructEmail(string emailAddress, IConfigurationSettings<TKey> configurationSettings, string template, string subject, List<EmailAttachment> attachments = null, string CCAddress = null, string BCCAddress = null, string ReplyTo = null);
    Task<IConfigurationSettings<TKey>> GetConfigurationSettings(string userName);
    bool IsValidEmail(string email);
    Task<QueueEmailResult<TKey>> QueueEmail(IEmailNote<TKey> message, IConfigurationSettings<TKey> configurationSettings, List<EmailAttachment> attachments = null);
    Task<EmailTemplateRenderResult> RenderTemplate(IEmailTemplate<TKey> emailTemplate, Dictionary<string, object> ViewBag = null);
    /// <summary>
    /// This overload takes raw body and subject text plus a record key and table name instead of a
    /// stored IEmailTemplate.
    /// </summary>
    Task<EmailTemplateRenderResult> RenderTemplate(string body, string subject, TKey RecordID, string MainTableName, Dictionary<string, object> ViewBag = null);
    Task SendEmail(TKey IDEmailQueue);
    Task<Dictionary<string, object>> SQLViewBag(string sql);
    Task<List<Dictionary<string, object>>> SQLViewBagList(string sql);
    Task SQLViewBagSubtable(string SubtableName, string sql, Dictionary<string, object> ViewBag);
    /// <summary>
    /// The three TemplatedEmailRazor overloads differ only in how recipients arrive: as address
    /// lists, as single address strings with a reply-to, or inside one options object.
    /// </summary>
    Task<QueueEmailResult<TKey>> TemplatedEmailRazor(List<string> emailAddress, IConfigurationSettings<TKey> configurationSettings, TKey IDEmailTemplate, Dictionary<string, object> ViewBag = null, List<EmailAttachment> attachments = null, List<string> CCAddress = null, List<string> BCCAddress = null);
    Task<QueueEmailResult<TKey>> TemplatedEmailRazor(string emailAddress, IConfigurationSettings<TKey> configurationSettings, TKey IDEmailTemplate, Dictionary<string, object> ViewBag = null, List<EmailAttachment> attachments = null, string CCAddress = null, string BCCAddress = null, string ReplyToAddress = null);
    Task<QueueEmailResult<TKey>> TemplatedEmailRazor(TemplatedEmailRazorOptions<TKey> options);
}
