namespace Talrenia.EmailNote.Helpers.OAuth;

/// <summary>
/// What a token request returns: an OAuthTokenResponse on success, an OAuthErrorResponse otherwise.
/// </summary>
public interface IOAuthResponse
{
}
