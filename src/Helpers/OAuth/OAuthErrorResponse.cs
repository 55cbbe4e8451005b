/*
 * Carries an OAuth error reply; the snake_case names match the standard JSON fields.
 */
namespace Talrenia.EmailNote.Helpers.OAuth;

public class OAuthErrorResponse : IOAuthResponse
{
    public string error { get; set; }

    public string error_description { get; set; }

    public string error_uri { get; set; }
}
