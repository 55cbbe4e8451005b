/*
 * Describes a user's stored mail settings. It extends IConfigurationSettings with IMAP import
 * options, the authentication protocol and token state, so a stored record can be passed wherever
 * configuration settings are expected.
 */
using Talrenia.Common.Models;
using Talrenia.EmailNote.Helpers;

namespace Talrenia.EmailNote.Models;

public interface IEmailNoteUserSettings<TKey> : IAudit, IConfigurationSettings<TKey> where TKey : struct, System.IEquatable<TKey>
{
    bool AuthenticationError { get; set; }
    string AuthenticationErrorMessage { get; set; }
    string AuthenticationProtocol { get; set; }
    bool DefaultUser { get; set; }
    string EmailImapHostname { get; set; }
    int? EmailImapPort { get; set; }
    bool EmailImapSsl { get; set; }
    bool ImapDeleteAfterImport { get; set; }
    bool ImapImport { get; set; }
    string Nonce { get; set; }
    string Notes { get; set; }
    bool SmtpUseBasicAuthentication { get; set; }
    /// <summary>
    /// Nullable, so a missing token lifetime differs from zero.
    /// </summary>
    int? TokenExpiration { get; set; }
    System.DateTime? TokenReceivedDate { get; set; }
    string UserName { get; set; }
}
