/*
 * Gives each test class instance its own SQLite in-memory database and the example host's services
 * built on it. Db, Client and Services all resolve from one shared scope. AddSettings saves a
 * sender row on loopback at a chosen port. Dispose releases the scope, then the provider, then the
 * connection.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using Talrenia.EmailNote.Example;
using Talrenia.EmailNote.Helpers;

namespace Talrenia.EmailNote.Tests
{
    /// <summary>
    /// The example host's services on a fresh in-memory database, seen from one scope.
    /// </summary>
    public abstract class TestHost : IDisposable
    {
        /// <summary>
        /// An in-memory database lives only while this connection stays open. It is opened first
        /// and closed last.
        /// </summary>
        private readonly SqliteConnection connection = new SqliteConnection("Data Source=:memory:");
        private readonly ServiceProvider provider;
        private readonly IServiceScope scope;

        protected TestHost()
        {
            connection.Open();
            provider = ExampleHost.BuildServices(connection);
            scope = provider.CreateScope();
        }

        protected IServiceProvider Services => scope.ServiceProvider;
        protected ExampleDbContext Db => Services.GetRequiredService<ExampleDbContext>();
        protected IEmailClient<int> Client => Services.GetRequiredService<IEmailClient<int>>();

        protected EmailNoteUserSettingsEntity AddSettings(string userName, bool defaultUser, int port)
        {
            var settings = new EmailNoteUserSettingsEntity
            {
                UserName = userName,
                DefaultUser = defaultUser,
                EmailSmtpHostname = "127.0.0.1",
                EmailSmtpPort = port,
                DisplayName = "Sender " + userName,
                EmailAddress = (userName ?? "default") + "@example.com"
            };
            Db.EmailNoteUserSettingsRows.Add(settings);
            Db.SaveChanges();
            return settings;
        }

        public virtual void Dispose()
        {
            scope.Dispose();
            provider.Dispose();
            // Closing the connection discards the whole database.
            connection.Dispose();
        }
    }
}
