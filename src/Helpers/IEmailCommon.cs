/*
 * Declares helpers shared by mail code: turning a dictionary into an ExpandoObject view bag,
 * loading a user's configuration settings, validating and splitting addresses, hashing strings and
 * rendering a body and subject.
 */
using MimeKit;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Dynamic;

namespace Talrenia.EmailNote.Helpers;

public interface IEmailCommon<TKey> 
        where TKey : struct, System.IEquatable<TKey>
{
    ExpandoObject DictionaryToViewBag(IDictionary<string, object> ViewBag);
    Task<IConfigurationSettings<TKey>> GetConfigurationSettings(string userName);
    string HashString(string s);
    bool IsValidEmail(string email);
    Task<EmailTemplateRenderResult> RenderTemplate(string body, string subject, TKey RecordID, string MainTableName, IDictionary<string, object> ViewBag = null);
    void SplitEmailAddresses(string addresses, InternetAddressList collection);
}
