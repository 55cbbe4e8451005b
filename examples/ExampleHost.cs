/*
 * The host's DI set-up: its SQLite context serves as the library's IEmailNoteDbContext, and
 * AddEmailClientBase registers the client, its options and what EmailCommon resolves.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Talrenia.EmailNote.Data;
using Talrenia.EmailNote.DependencyInjection;
using Talrenia.EmailNote.Helpers;

namespace Talrenia.EmailNote.Example
{
    public static class ExampleHost
    {
        /// <summary>
        /// Every scope's context shares the open connection, so an in-memory database lives as long
        /// as it does; the schema is created on first use.
        /// </summary>
        public static ServiceProvider BuildServices(SqliteConnection connection)
        {
            var services = new ServiceCollection();
            services.AddDbContext<ExampleDbContext>(options => options.UseSqlite(connection));
            services.AddScoped<IEmailNoteDbContext<int>>(sp => sp.GetRequiredService<ExampleDbContext>());
            services.AddEmailClientBase<int, EmailClient<int>>();

            var provider = services.BuildServiceProvider();
            using var scope = provider.CreateScope();
            scope.ServiceProvider.GetRequiredService<ExampleDbContext>().Database.EnsureCreated();
            return provider;
        }
    }
}
