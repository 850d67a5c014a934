namespace Alvilia.Komunikace
{
    /// <summary>
    /// One sender's SMTP account: the gateway sends a message through the account whose Email is the
    /// message's sender.
    /// </summary>
    public class SMTPSetting
    {
        public string Email { get; set; }
        public string DisplayName { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public bool SSL { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
