/*
 * Tests that SMTPBrana picks the SMTP account from Credentials by the message's sender. A
 * one-message SMTP server on loopback records every command and message line it receives. The
 * static Host and Credentials are set by each test, and the first test clears Credentials in
 * finally.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Alvilia.Komunikace;
using MimeKit;
using Xunit;

namespace Torravio.Tests.Komunikace
{
    public class SMTPBranaTests
    {
        /// <summary>
        /// A local SMTP server for one message: answers the dialogue and gives back the commands and the data.
        /// </summary>
        private static (int Port, Task<List<string>> Lines) Server()
        {
            // Port 0 gives a free port, which the test hands to the matching account.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var lines = Task.Run(() =>
            {
                var received = new List<string>();
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                using (var reader = new StreamReader(stream, Encoding.ASCII))
                using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                {
                    writer.WriteLine("220 localhost ready");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        received.Add(line);
                        if (line.StartsWith("EHLO")) writer.WriteLine("250 localhost");
                        else if (line == "DATA")
                        {
                            writer.WriteLine("354 go on");
                            while ((line = reader.ReadLine()) != null && line != ".") received.Add(line);
                            writer.WriteLine("250 queued");
                        }
                        else if (line == "QUIT") { writer.WriteLine("221 bye"); break; }
                        else writer.WriteLine("250 ok");
                    }
                }
                // The task returns after QUIT or when the client closes the connection.
                listener.Stop();
                return received;
            });
            return (((IPEndPoint)listener.LocalEndpoint).Port, lines);
        }

        [Fact]
        public async Task AMessageGoesOutThroughTheAccountOfItsSender()
        {
            var (port, lines) = Server();
            SMTPBrana.Host = null;
            SMTPBrana.Credentials = new List<SMTPSetting>
            {
                new SMTPSetting { Email = "sklad@firma.example", Host = "127.0.0.2", Port = 1 },
                new SMTPSetting { Email = "fakturace@firma.example", Host = "127.0.0.1", Port = port },
            };
            try
            {
                var message = new MimeMessage();
                message.From.Add(new MailboxAddress("", "Fakturace@firma.example"));
                message.To.Add(new MailboxAddress("", "odberatel@zakaznik.example"));
                message.Subject = "Faktura 2026001";
                message.Body = new TextPart("plain") { Text = "V příloze zasíláme fakturu." };

                SMTPBrana.OdesliEmail(message);

                var received = await lines;
                // The envelope keeps the sender address exactly as it was written in the message.
                Assert.Contains("MAIL FROM:<Fakturace@firma.example>", received);
                Assert.Contains("RCPT TO:<odberatel@zakaznik.example>", received);
                Assert.Contains("Subject: Faktura 2026001", received);
            }
            finally
            {
                // Cleared so the static setting does not leak into other tests.
                SMTPBrana.Credentials = null;
            }
        }

        [Fact]
        public void WithoutAnAccountOfTheSenderOrAServerNothingIsSent()
        {
            SMTPBrana.Host = null;
            SMTPBrana.Credentials = null;
            var message = new MimeMessage();
            message.From.Add(new MailboxAddress("", "nikdo@firma.example"));
            message.To.Add(new MailboxAddress("", "odberatel@zakaznik.example"));

            // With no matching account and no Host, sending throws InvalidOperationException.
            Assert.Throws<System.InvalidOperationException>(() => SMTPBrana.OdesliEmail(message));
        }
    }
}
