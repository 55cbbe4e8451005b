/*
 * Gathers the inputs for sending one templated email: sender settings, template title, recipient
 * lists, view bag data, attachments and table links. The minimal constructor leaves every list
 * empty. The list-based constructor assigns each argument as given. The single-address constructor
 * wraps strings in one-item lists.
 */
using Talrenia.Attachments.Common.Helpers;

namespace Talrenia.EmailNote.Helpers
{
    public class TemplatedEmailRazorOptions<TKey> where TKey : struct, IEquatable<TKey>
    {

        public IConfigurationSettings<TKey> ConfigurationSettings { get; set; }
        public string EmailTemplateTitle { get; set; }

        /// <summary>
        /// These initializers give empty lists under the minimal constructor, so callers can Add
        /// without null checks.
        /// </summary>
        public List<string> EmailAddress { get; set; } = [];

        public Dictionary<string, object> ViewBag { get; set; } = [];

        public List<EmailAttachment> Attachments { get; set; } = [];
        public List<string> CCAddress { get; set; } = [];
        public List<string> BCCAddress { get; set; } = [];
        public List<TableLink<TKey>> TableLinks { get; set; } = [];

        public TemplatedEmailRazorOptions(IConfigurationSettings<TKey> configurationSettings, string EmailTemplateTitle)
        {
            this.ConfigurationSettings = configurationSettings;
            this.EmailTemplateTitle = EmailTemplateTitle;
        }

        public TemplatedEmailRazorOptions(List<string> emailAddress,
            IConfigurationSettings<TKey> configurationSettings,
            string EmailTemplateTitle,
            IAttachments<TKey> attachmentsHelper,
            Dictionary<string, object> ViewBag,
            List<EmailAttachment> attachments,
            List<string> CCAddress,
            List<string> BCCAddress,
            List<TableLink<TKey>> tableLinks)
        {
            // Arguments replace the initialized defaults as given, so passing null for any list
            // leaves that property null.
            EmailAddress = emailAddress;
            this.ConfigurationSettings = configurationSettings;
            this.EmailTemplateTitle = EmailTemplateTitle;
            this.ViewBag = ViewBag;
            this.Attachments = attachments;
            this.CCAddress = CCAddress;
            this.BCCAddress = BCCAddress;
            TableLinks = tableLinks;
        }

        public TemplatedEmailRazorOptions(string emailAddress,
            IConfigurationSettings<TKey> configurationSettings,
            string EmailTemplateTitle,
            IAttachments<TKey> attachmentsHelper,
            Dictionary<string, object> ViewBag,
            List<EmailAttachment> attachments,
            string CCAddress = null, string BCCAddress = null)
        {
            // A null address still produces a one-item list that contains null.
            EmailAddress = [emailAddress];
            this.ConfigurationSettings = configurationSettings;
            this.EmailTemplateTitle = EmailTemplateTitle;
            this.ViewBag = ViewBag;
            this.Attachments = attachments;
            // Only non-null CC and BCC strings replace the empty defaults, so omitting them leaves
            // empty lists rather than null; TableLinks also keeps its empty default here.
            if (CCAddress != null) this.CCAddress = [CCAddress];
            if (BCCAddress != null) this.BCCAddress = [BCCAddress];
        }

    }
}
