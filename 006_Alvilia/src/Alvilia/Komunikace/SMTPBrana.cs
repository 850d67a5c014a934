using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Komunikace
{
    /// <summary>
    /// The SMTP gateway the application sends e-mail through: the server of the settings, and the
    /// senders' own accounts (Credentials) where one matches the sender.
    /// </summary>
    public static class SMTPBrana
    {
        public static string Host { get; set; }
        public static int Port { get; set; } = 25;
        public static string UserName { get; set; }
        public static string Password { get; set; }

        /// <summary>Milliseconds the sender waits between two e-mails.</summary>
        public static int IntervalOdesilaniEmailu { get; set; }

        /// <summary>The senders' accounts; null until loaded.</summary>
        public static List<SMTPSetting> Credentials { get; set; }

        /// <summary>
        /// Sends the message through the account of its sender, else through the server of the
        /// settings; signs in only where a user name is given. Errors reach the caller.
        /// </summary>
        public static void OdesliEmail(MimeMessage message)
        {
            var odesilatel = message.From.Mailboxes.FirstOrDefault()?.Address;
            var ucet = Credentials?.FirstOrDefault(x => string.Equals(x.Email, odesilatel, StringComparison.OrdinalIgnoreCase))
                ?? new SMTPSetting { Host = Host, Port = Port, UserName = UserName, Password = Password };

            if (string.IsNullOrWhiteSpace(ucet.Host))
                throw new InvalidOperationException("Není nastaven SMTP server.");

            using (var client = new SmtpClient())
            {
                client.Connect(ucet.Host, ucet.Port, ucet.SSL ? SecureSocketOptions.Auto : SecureSocketOptions.StartTlsWhenAvailable);
                if (!string.IsNullOrEmpty(ucet.UserName))
                    client.Authenticate(ucet.UserName, ucet.Password ?? string.Empty);
                client.Send(message);
                client.Disconnect(true);
            }
        }
    }
}
