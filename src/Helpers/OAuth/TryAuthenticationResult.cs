/*
 * Reports the outcome of a mail login check as one of three results, with optional message text.
 */
namespace Talrenia.EmailNote.Helpers.OAuth;

public class TryAuthenticationResult
{
    public virtual AuthenticationResult Result { get; set; }

    public virtual string ErrorMessage { get; set; }

    public enum AuthenticationResult
    {
        Success,
        RequiresOAuth,
        Error
    }
}
