// Stand-in for a card payment terminal speaking the GPE protocol on TCP; the real device isn't here. It accepts
// the cash register's frames (STX, 36-character header, fields each led by FS, ETX; code page 1250), confirms each
// request with a header-only frame and answers it:
//   T00 sale            approved (R000) with an authorisation code, a masked card number, a transaction id and
//                       a receipt; declined (R056) when started with --decline
//   T10 reversal        approved (R000)          T60 close totals   approved (R000)
//   T12 abort           aborted (R170)           T17 repeat last    the last answer again (R360 when none)
// A header-only frame from the register acknowledges an answer and gets none. Answers carry no CRC (A5A5).
// Usage: mono GpeTerminalDevice.exe [--port 2050] [--terminal-id 12345678] [--decline]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace GpeTerminalDevice
{
    internal static class Program
    {
        private const char STX = '\u0002', ETX = '\u0003', FS = '\u001C';
        private static string terminalId = "12345678";
        private static bool decline;
        private static int transactionNumber;
        private static string lastAnswer;

        private static void Main(string[] args)
        {
            int port = 2050;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--terminal-id") terminalId = args[++i].PadRight(8).Substring(0, 8);
                else if (args[i] == "--decline") decline = true;
            }
            var encoding = Encoding.GetEncoding(1250);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine($"GPE payment terminal stand-in on 127.0.0.1:{port}, terminal {terminalId}");
            while (true)
            {
                using TcpClient client = listener.AcceptTcpClient();
                using NetworkStream stream = client.GetStream();
                string pending = "";
                var buffer = new byte[1024];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    pending += encoding.GetString(buffer, 0, read);
                    int start, end;
                    while ((start = pending.IndexOf(STX)) >= 0 && (end = pending.IndexOf(ETX, start)) > start)
                    {
                        string frame = pending.Substring(start + 1, end - start - 1);
                        pending = pending.Substring(end + 1);
                        foreach (string answer in Answer(frame))
                        {
                            byte[] bytes = encoding.GetBytes(answer);
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
            }
        }

        /// <summary>The frames the terminal sends back for one frame of the register.</summary>
        private static IEnumerable<string> Answer(string frame)
        {
            if (frame.Length < 36)
                yield break;
            string header = frame.Substring(0, 36);
            var fields = frame.Substring(36).Split(new[] { FS }, StringSplitOptions.RemoveEmptyEntries)
                .ToDictionary(f => f.Substring(0, 1), f => f.Substring(1));
            Console.WriteLine($"<- {header} {string.Join(" ", fields.Select(f => f.Key + f.Value))}");
            if (!fields.TryGetValue("T", out string type))
                yield break; // the register's acknowledgement of an answer

            string protocol = header.Substring(0, 4);
            string dateTime = header.Substring(12, 12);
            yield return Frame(protocol, dateTime, null);

            var answer = new Dictionary<string, string> { ["T"] = type };
            fields.TryGetValue("X", out string ecr);
            switch (type)
            {
                case "00":
                    fields.TryGetValue("B", out string amount);
                    answer["R"] = decline ? "056" : "000";
                    answer["B"] = amount;
                    if (!decline)
                    {
                        transactionNumber++;
                        answer["F"] = (100000 + transactionNumber).ToString();
                        answer["P"] = "************0019";
                        answer["n"] = transactionNumber.ToString("D6");
                        answer["t"] = $"PRODEJ {decimal.Parse(amount) / 100m:0.00} CZK AUT.KOD {answer["F"]} DOKLAD {ecr}";
                    }
                    break;
                case "10":
                case "60":
                    answer["R"] = "000";
                    break;
                case "12":
                    answer["R"] = "170";
                    break;
                case "17":
                    if (lastAnswer != null)
                    {
                        yield return lastAnswer;
                        yield break;
                    }
                    answer["R"] = "360";
                    break;
                default:
                    answer["R"] = "100";
                    break;
            }
            if (ecr != null)
                answer["X"] = ecr;
            lastAnswer = Frame(protocol, dateTime, answer);
            yield return lastAnswer;
        }

        private static string Frame(string protocol, string dateTime, Dictionary<string, string> fields)
        {
            string data = fields == null ? "" : string.Concat(fields.Select(f => FS + f.Key + f.Value));
            string frame = STX + protocol + terminalId + dateTime + "0000" + data.Length.ToString("X4") + "A5A5" + data + ETX;
            Console.WriteLine($"-> {frame.Trim(STX, ETX).Replace(FS, ' ')}");
            return frame;
        }
    }
}
