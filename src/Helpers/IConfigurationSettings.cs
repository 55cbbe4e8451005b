/*
 * Describes the SMTP connection and sender identity used to send mail, tied to one user settings
 * record by its TKey key.
 */
namespace Talrenia.EmailNote.Helpers;

/// <summary>
/// Contains configuration settings for email operations
/// </summary>
public interface IConfigurationSettings<TKey> where TKey : struct, System.IEquatable<TKey>
{
    TKey IDEmailNoteUserSettings { get; set; }
    string EmailSmtpHostname { get; set; }
    /// <summary>
    /// Nullable, so an unset port can be told apart from any real port number.
    /// </summary>
    int? EmailSmtpPort { get; set; }
    bool EmailSmtpSsl { get; set; }
    string EmailSmtpUsername { get; set; }
    string EmailSmtpPassword { get; set; }
    string DisplayName { get; set; }
    string EmailAddress { get; set; }
}
