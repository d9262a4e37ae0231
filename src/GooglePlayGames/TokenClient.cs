/*
 * Declares account access: the email, read directly or through a callback, plus access and ID
 * tokens and a rationale setter.
 */
namespace GooglePlayGames
{
    internal interface TokenClient
    {
        string GetEmail();
        void GetEmail(System.Action<GooglePlayGames.BasicApi.CommonStatusCodes, string> callback);
        string GetAccessToken();
        void GetIdToken(string serverClientId, System.Action<string> idTokenCallback);
        void SetRationale(string rationale);
    }
}
