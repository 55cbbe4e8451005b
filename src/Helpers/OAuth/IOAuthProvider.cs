/*
 * Holds one OAuth provider's endpoints, client credentials and scopes, along with the host, port
 * and SSL values for that provider's IMAP and SMTP servers.
 */
namespace Talrenia.EmailNote.Helpers.OAuth;

public interface IOAuthProvider
{
    string AuthorizationEndpoint { get; set; }
    string ClientId { get; set; }
    string ClientSecret { get; set; }
    string ImapHostname { get; set; }
    int ImapPort { get; set; }
    bool ImapSsl { get; set; }
    string Issuer { get; set; }
    string Name { get; set; }
    string Scopes { get; set; }
    string SmtpHostname { get; set; }
    int SmtpPort { get; set; }
    bool SmtpSsl { get; set; }
    string TokenEndpoint { get; set; }
}
