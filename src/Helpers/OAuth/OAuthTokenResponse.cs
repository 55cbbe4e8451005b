/*
 * Carries a successful OAuth token reply; property names match the JSON token response fields.
 */
namespace Talrenia.EmailNote.Helpers.OAuth;

public class OAuthTokenResponse : IOAuthResponse
{
    public string token_type { get; set; }

    public string scope { get; set; }

    /// <summary>
    /// Nullable because a reply may omit the lifetime.
    /// </summary>
    public int? expires_in { get; set; }

    public int? ext_expires_in { get; set; }

    public string access_token { get; set; }

    public string refresh_token { get; set; }
}
