namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's answer to a sign-in: the access token for the following calls.
    /// </summary>
    public class AuthorizeResponse
    {
        public string Token { get; set; }
    }
}
