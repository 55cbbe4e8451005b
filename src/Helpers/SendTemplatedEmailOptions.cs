/*
 * Holds the recipients, template title, template data, attachments and table links needed to send
 * one templated email. The two-argument constructor leaves every collection at its empty default.
 * The list constructor stores the caller's collections as given. The single-address constructor
 * wraps each address in a one-item list.
 */
using System.Collections.Generic;
using Talrenia.Common.Models;
using Talrenia.Attachments.Common.Helpers;

namespace Talrenia.EmailNote.Helpers
{
    public class SendTemplatedEmailOptions<TKey>
    where TKey : struct, System.IEquatable<TKey>
    {
        public IConfigurationSettings<TKey> ConfigurationSettings { get; set; }
        
        public string EmailTemplateTitle { get; set; }
        
        /// <summary>
        /// Starting empty lets callers of the two-argument constructor add items straight away
        /// without null checks.
        /// </summary>
        public List<string> EmailAddress { get; set; } = new List<string>();
        public Dictionary<string, object> TemplateData { get; set; } = new Dictionary<string, object>();
        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
        public List<string> CCAddress { get; set; } = new List<string>();
        public List<string> BCCAddress { get; set; } = new List<string>();
        public List<TableLink<TKey>> TableLinks {get;set;} = new List<TableLink<TKey>>();
        public SendTemplatedEmailOptions(IConfigurationSettings<TKey> configurationSettings, string EmailTemplateTitle)
        {
            ConfigurationSettings = configurationSettings;
            this.EmailTemplateTitle = EmailTemplateTitle;
        }

        /// <summary>
        /// Stores the caller's lists themselves, so a null argument replaces the empty default with
        /// null, and later changes to a passed list show up here.
        /// </summary>
        public SendTemplatedEmailOptions(List<string> emailAddress, IConfigurationSettings<TKey> configurationSettings, string EmailTemplateTitle, IAttachments<TKey> attachmentsHelper, Dictionary<string, object> templateData, List<EmailAttachment> attachments, List<string> CCAddress, List<string> BCCAddress, List<TableLink<TKey>> tableLinks)
        {
            EmailAddress = emailAddress;
            ConfigurationSettings = configurationSettings;
            
            this.EmailTemplateTitle = EmailTemplateTitle;
            TemplateData = templateData;
            this.Attachments = attachments;
            // The this. prefix is required because the CCAddress parameter shadows the property;
            // without it the parameter would be assigned to itself. BCCAddress below works the
            // same way.
            this.CCAddress = CCAddress;
            this.BCCAddress = BCCAddress;
            TableLinks = tableLinks;
        }

        /// <summary>
        /// TableLinks keeps its empty default here. A null CC or BCC leaves that list empty, but a
        /// null emailAddress still gives a one-item list holding null, so EmailAddress.Count is 1.
        /// </summary>
        public SendTemplatedEmailOptions(string emailAddress, IConfigurationSettings<TKey> configurationSettings, string EmailTemplateTitle, IAttachments<TKey> attachmentsHelper, Dictionary<string, object> templateData, List<EmailAttachment> attachments, string CCAddress = null, string BCCAddress = null)
        {
            EmailAddress = new List<string> { emailAddress };
            ConfigurationSettings = configurationSettings;
            
            this.EmailTemplateTitle = EmailTemplateTitle;
            TemplateData = templateData;
            this.Attachments = attachments;
            if (CCAddress != null)
            {
                this.CCAddress = new List<string> { CCAddress };
            }
            if (BCCAddress != null)
            {
                this.BCCAddress = new List<string> { BCCAddress };
            }
        }
    }
}
