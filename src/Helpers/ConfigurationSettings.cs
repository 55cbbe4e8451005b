/*
 * Holds the mail server settings for one user: host, port, SSL flag, credentials, and sender name
 * and address. The port is nullable and defaults to 25 when nothing assigns it.
 */
namespace Talrenia.EmailNote.Helpers
{
    public class ConfigurationSettings<TKey> : IConfigurationSettings<TKey> where TKey : struct, IEquatable<TKey>
    {
        public TKey IDEmailNoteUserSettings { get; set; }

        public string EmailSmtpHostname { get; set; }
        public int? EmailSmtpPort { get; set; } = 25;
        public bool EmailSmtpSsl { get; set; }
        public string EmailSmtpUsername { get; set; }
        public string EmailSmtpPassword { get; set; }
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
    }
}
