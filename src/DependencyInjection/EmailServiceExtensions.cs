/*
 * Registers the email services for one key type: a scoped client chosen by the caller, a scoped
 * common email helper, one application-wide in-memory template cache, and two template
 * preprocessors appended to EmaiClientOptions.
 */
using Microsoft.Extensions.DependencyInjection;
using RazorLight.Caching;
using Talrenia.Common.Email;
using Talrenia.Common.Email.Rendering;
using Talrenia.EmailNote.Helpers;
namespace Talrenia.EmailNote.DependencyInjection
{
    public static class EmailServiceExtensions
    {
        /// <summary>
        /// Each call adds its registrations again rather than replacing them, so calling this twice
        /// also appends both preprocessors a second time.
        /// </summary>
        public static IServiceCollection AddEmailClientBase<TKey, TEmailClient>(this IServiceCollection services)
            where TKey : struct, System.IEquatable<TKey>
            where TEmailClient : class, IEmailClient<TKey>
        {
            services.AddScoped<IEmailClient<TKey>, TEmailClient>();
            services.AddScoped<IEmailCommon<TKey>, EmailCommon<TKey>>();
            // One cache for the whole application, so compiled templates are reused across calls.
            services.AddSingleton<ICachingProvider, MemoryCachingProvider>();

            services.Configure<EmaiClientOptions>(options =>
            {

                // Appended after any preprocessors already in the list, with DataShowIf ahead of
                // DataSubtable.
                options.TemplatePreprocessors.Add(new DataShowIf());
                options.TemplatePreprocessors.Add(new DataSubtable());
            });
            return services;
        }

    }
}
