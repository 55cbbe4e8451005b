using Microsoft.Extensions.DependencyInjection;
using Talrenia.Common.Email;
using Talrenia.Common.Email.Rendering;
using Talrenia.EmailNote.Helpers;
namespace Talrenia.EmailNote.DependencyInjection
{
    public static class EmailServiceExtensions
    {
        public static IServiceCollection AddEmailClientBase<TKey, TEmailClient>(this IServiceCollection services)
            where TKey : struct, System.IEquatable<TKey>
            where TEmailClient : class, IEmailClient<TKey>
        {
            services.AddScoped<IEmailClient<TKey>, TEmailClient>();

            services.Configure<EmaiClientOptions>(options =>
            {

                options.TemplatePreprocessors.Add(new DataShowIf());
                options.TemplatePreprocessors.Add(new DataSubtable());
            });
            return services;
        }

    }
}
