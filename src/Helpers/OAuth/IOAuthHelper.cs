/*
 * Declares OAuth support: listing providers keyed by name, requesting a token from a code or as a
 * refresh, and checking whether a user settings record can authenticate.
 */
using Talrenia.EmailNote.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Talrenia.EmailNote.Helpers.OAuth;

public interface IOAuthHelper
{
    Dictionary<string, IOAuthProvider> GetOAuthProviders();
    Task<IOAuthResponse> GetToken(IOAuthProvider provider, string code, bool refresh, string responseUrl);
    Task<TryAuthenticationResult> TryAuthentication<TKey>(IEmailNoteUserSettings<TKey> model) where TKey : struct, System.IEquatable<TKey>;
}
