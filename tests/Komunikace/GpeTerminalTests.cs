using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Alvilia.Komunikace;
using Xunit;

namespace Torravio.Tests.Komunikace
{
    public class GpeTerminalTests
    {
        /// <summary>
        /// STX opens and ETX closes a frame, and ReadFrame stops on ETX; in the data part every
        /// field is preceded by FS.
        /// </summary>
        private const char STX = '\u0002', ETX = '\u0003', FS = '\u001C';

        /// <summary>
        /// The header ends with the tags and the data length as four uppercase hex digits, so 30
        /// characters of data give "001E" and an empty frame gives "0000".
        /// </summary>
        private static string Frame(string data, string tags = "0000") =>
            STX + "B101" + "87654321" + "261213120000" + tags + data.Length.ToString("X4") + "A5A5" + data + ETX;

        /// <summary>
        /// A local TCP listener in the terminal's place: takes one request frame, confirms it, sends the given result
        /// and reads the register's acknowledgement; gives back the request and the acknowledgement.
        /// </summary>
        private static (int Port, Task<string[]> Frames) Terminal(string result, string tags = "0000")
        {
            // Port 0 makes the system pick a free port, which is read back from LocalEndpoint when
            // the tuple is returned.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var frames = Task.Run(() =>
            {
                using TcpClient client = listener.AcceptTcpClient();
                using NetworkStream stream = client.GetStream();
                string request = ReadFrame(stream);
                // Both frames go out in one write, so the client has to get past the empty
                // confirmation frame before it reaches the result.
                byte[] answer = Encoding.GetEncoding(1250).GetBytes(Frame("") + Frame(result, tags));
                stream.Write(answer, 0, answer.Length);
                // The task only completes after the register acknowledges the result, so awaiting
                // it also shows that an acknowledgement was sent.
                string ack = ReadFrame(stream);
                listener.Stop();
                return new[] { request, ack };
            });
            return (((IPEndPoint)listener.LocalEndpoint).Port, frames);
        }

        private static string ReadFrame(NetworkStream stream)
        {
            var frame = new StringBuilder();
            int b;
            // Each byte is appended as a char and the loop stops right after ETX or at end of
            // stream; at end of stream whatever was read comes back without ETX.
            while ((b = stream.ReadByte()) >= 0 && frame.Append((char)b)[frame.Length - 1] != ETX) { }
            return frame.ToString();
        }

        [Fact]
        public async Task SaleIsSentInHundredthsAndTheApprovedAnswerIsParsed()
        {
            // The result fields map onto the asserted response: R000 gives code 0, F the
            // authorization code, P the masked card, n the transaction id and t the receipt text.
            var (port, frames) = Terminal($"{FS}T00{FS}R000{FS}B12345{FS}F654321{FS}P************0019{FS}n000042{FS}tPRODEJ 123,45 CZK{FS}XD-7");

            GpeSaleResponse response;
            using (var terminal = new GpeTerminal("127.0.0.1", port.ToString()))
                response = await terminal.SendSaleRequest(123.45m, 0, "2026001", "D-7");

            string[] sent = await frames;
            // The request carries eight spaces where the terminal's frames carry its id.
            Assert.StartsWith(STX + "B101        ", sent[0]);
            // The data ends with the B, X, S and T fields in exactly this order.
            Assert.EndsWith($"{FS}B12345{FS}XD-7{FS}S2026001{FS}T00{ETX}", sent[0]);
            Assert.Equal(STX + "B10187654321", sent[1].Substring(0, 13)); // acknowledged with the terminal's id
            Assert.Equal(0, response.ResponseCode);
            Assert.Equal("654321", response.AuthorizationCode);
            Assert.Equal("************0019", response.CardNumber);
            Assert.Equal("000042", response.TransactionId);
            Assert.Equal("PRODEJ 123,45 CZK", response.Receipt);
        }

        [Fact]
        public async Task DeclinedSaleIsAcknowledgedAndThrownWithItsCode()
        {
            // R056 is a declined result; the client still acknowledges it and then throws.
            var (port, frames) = Terminal($"{FS}T00{FS}R056{FS}B60000{FS}XD-8");

            GpeException error;
            using (var terminal = new GpeTerminal("127.0.0.1", port.ToString()))
                error = await Assert.ThrowsAsync<GpeException>(() => terminal.SendSaleRequest(600, 0, "", "D-8"));

            Assert.Equal(56, error.ErrorCode);
            Assert.Equal("Odmítnuto autorizačním systémem (online transakce).", error.Message);
            Assert.Equal(STX + "B10187654321", (await frames)[1].Substring(0, 13));
        }

        [Fact]
        public async Task CloseTotalsGivesTheSignatureFlagOfTheAnswer()
        {
            // Tags "0001" in the answer's header are what the test expects to turn into
            // VerifySignature.
            var (port, frames) = Terminal($"{FS}T60{FS}R000{FS}XD-9", "0001");

            PlatebniOdpoved odpoved;
            using (IPlatebniTerminal terminal = new GpeTerminal("127.0.0.1", port.ToString()))
                odpoved = await terminal.Uzaverka("D-9");

            Assert.Contains($"{FS}T60", (await frames)[0]);
            Assert.True(odpoved.VerifySignature);
        }
    }
}
