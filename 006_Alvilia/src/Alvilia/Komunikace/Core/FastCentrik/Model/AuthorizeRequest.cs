namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A sign-in to the API with the shop's REST user name and password.
    /// </summary>
    public class AuthorizeRequest
    {
        public AuthorizeRequest(string login, string password)
        {
            Login = login;
            Password = password;
        }

        public string Login { get; set; }
        public string Password { get; set; }
    }
}
