/*
 * Renders email subject and body templates with RazorLight, splits and checks address lists, and
 * loads each user's mail server settings from the database. RenderTemplate appends a record marker
 * and an optional link footer to the body, runs the configured HTML preprocessors, then compiles
 * body and subject under cache keys built from the record ID and a SHA-1 hash of the text. Both
 * renders get the view bag after DictionaryToViewBag turns it into ExpandoObjects.
 * GetConfigurationSettings tries the named user, then the default user, then an empty settings
 * object.
 */
using HtmlAgilityPack;
using MimeKit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using RazorLight;
using RazorLight.Caching;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using Talrenia.Common.Email;
using Talrenia.EmailNote.Data;
using Talrenia.EmailNote.Models;
using Microsoft.EntityFrameworkCore;

namespace Talrenia.EmailNote.Helpers
{
    public class EmailCommon<TKey> : IEmailCommon<TKey>
        where TKey : struct, IEquatable<TKey>
    {
        /// <summary>
        /// Context queried by GetConfigurationSettings for per-user and default settings rows.
        /// </summary>
        protected readonly IEmailNoteDbContext<TKey> db;
        /// <summary>
        /// Options value captured once at construction; its TemplatePreprocessors run on every body
        /// RenderTemplate renders.
        /// </summary>
        protected readonly EmaiClientOptions options;
        /// <summary>
        /// Handed to each engine RenderTemplate builds, so compiled templates are looked up by key
        /// across calls even though the engine is new each time.
        /// </summary>
        protected readonly ICachingProvider cachingProvider;

        public EmailCommon(IEmailNoteDbContext<TKey> db, IOptionsSnapshot<EmaiClientOptions> options,
            ICachingProvider cachingProvider)
        {
            this.db = db;
            this.options = options.Value;
            this.cachingProvider = cachingProvider;
        }

        /// <summary>
        /// Resolves the same three dependencies from a container; GetRequiredService throws if any
        /// is not registered.
        /// </summary>
        protected EmailCommon(IServiceProvider serviceProvider)
            : this(serviceProvider.GetRequiredService<IEmailNoteDbContext<TKey>>(),
                  serviceProvider.GetRequiredService<IOptionsSnapshot<EmaiClientOptions>>(),
                  serviceProvider.GetRequiredService<ICachingProvider>())
        {
        }

        public virtual bool IsValidEmail(string email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                // Null, empty or malformed input makes MailAddress throw, which is reported as not
                // valid.
                return false;
            }
        }


        public virtual string HashString(string s)
        {
            var sha1 = SHA1.Create();
            var hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(s));
            // Each byte becomes two lowercase hex digits, so SHA-1's 20 bytes give a 40-character
            // string used in template cache keys.
            var hashStr = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                hashStr.Append(b.ToString("x2"));
            }

            return hashStr.ToString();
        }

        public virtual void SplitEmailAddresses(string addresses, InternetAddressList collection)
        {
            // Null or whitespace input adds nothing and leaves the collection unchanged.
            if (!string.IsNullOrWhiteSpace(addresses))
            {
                var addrs = addresses.Split([',', ';', '\r', '\n'])
                    .Select(a => a.Trim())
                    .Where(a => !string.IsNullOrWhiteSpace(a))
                    .ToList();

                foreach (var addr in addrs)
                {
                    // Entries are not validated here; each string is used as both display name and
                    // address.
                    collection.Add(new MailboxAddress(addr, addr));
                }
            }
        }

        /// <summary>
        /// Razor reads the view bag dynamically, so nested dictionaries must become ExpandoObjects
        /// for member access such as ViewBag.Customer.Name.
        /// </summary>
        public virtual ExpandoObject DictionaryToViewBag(IDictionary<string, object> ViewBag)
        {
            var expandoObject = new ExpandoObject();
            var expandoObjectDict = (IDictionary<string, object>)expandoObject;
            if (ViewBag != null)
            {
                foreach (var item in ViewBag)
                {
                    var value = item.Value;
                    if (value is IDictionary<string, object> subDict)
                    {
                        value = DictionaryToViewBag(subDict); // recursively convert nested dictionaries
                    }
                    else if (value is IEnumerable arr and not string)
                    {
                        // Elements are converted in order until the first one that is not a
                        // dictionary, and the list replaces the value only if at least one was
                        // converted, so a list whose first element is not a dictionary passes
                        // through unchanged.
                        var converted = new List<ExpandoObject>();
                        foreach (var element in arr)
                        {
                            if (element is IDictionary<string, object> elementDict)
                            {
                                converted.Add(DictionaryToViewBag(elementDict));
                            }
                            else
                            {
                                break;
                            }
                        }

                        if (converted.Count > 0)
                        {
                            value = converted;
                        }
                    }

                    // Add the new value
                    expandoObjectDict.Add(item.Key, value);
                }
            }

            return expandoObject;
        }

        public virtual async Task<IConfigurationSettings<TKey>> GetConfigurationSettings(string userName)
        {
            // The user's own row comes first, and a row with a null user name is never matched; if
            // there is none, the row flagged DefaultUser is used.
            IConfigurationSettings<TKey> configurationSettings = await db.EmailNoteUserSettings
                .Where(a => a.UserName == userName && a.UserName != null)
                .FirstOrDefaultAsync()
                ?? await db.EmailNoteUserSettings
                    .Where(a => a.DefaultUser)
                    .FirstOrDefaultAsync();

            // With neither row present an empty object is returned, with port 25, so callers never
            // receive null.
            configurationSettings ??= new ConfigurationSettings<TKey>();

            return configurationSettings;
        }

        public virtual async Task<EmailTemplateRenderResult> RenderTemplate(string body, string subject,
            TKey RecordID, string MainTableName, IDictionary<string, object> ViewBag = null)
        {
            var result = new EmailTemplateRenderResult();

            // Null subject and body become empty so hashing and compiling do not fail on null.
            subject ??= "";
            body ??= "";

            ViewBag ??= new Dictionary<string, object>();
            // For record 42 this appends "<!-- T42 -->", which becomes part of the hashed text and
            // therefore of the cache key.
            body = body + "\r\n<!-- T" + RecordID.ToString() + " -->";

            // The footer is added only when the view bag has a LinkUID key; the Razor expression
            // then renders that value.
            if (ViewBag.ContainsKey("LinkUID"))
            {
                body += "\r\n<br/><br/>----------------Do not delete below this line--------------------<br/>" +
                    "@ViewBag.LinkUID";
            }

            // The body is parsed so preprocessors can change nodes; it is serialized back before
            // hashing, so the cache key reflects the preprocessed text.
            var html = new HtmlDocument();
            html.LoadHtml(body);

            foreach (var processor in options.TemplatePreprocessors)
            {
                processor.Process(html);
            }

            body = html.DocumentNode.OuterHtml; // Get the updated HTML

            var engine = new RazorLightEngineBuilder()
                .UseEmbeddedResourcesProject(typeof(IEmailClient<TKey>))
                .UseCachingProvider(cachingProvider)
                .Build();

            var dynamicViewBag = DictionaryToViewBag(ViewBag);

            // Same record and same text reuse the compiled template; any change in the text gives
            // a new key.
            var bodyHash = HashString(body);
            result.Body = await engine.CompileRenderStringAsync<object>(RecordID.ToString() + "_" + bodyHash, body, null, dynamicViewBag);

            var subjectHash = HashString(subject);
            // The "S_" infix keeps subject keys apart from body keys for the same record.
            result.Subject = await engine.CompileRenderStringAsync<object>(RecordID.ToString() + "S_" + subjectHash, subject, null, dynamicViewBag);
            // Razor HTML-encodes rendered values, so the subject is decoded to plain text, turning
            // "&amp;" into "&".
            result.Subject = WebUtility.HtmlDecode(result.Subject);
            return result;
        }
    }
}
