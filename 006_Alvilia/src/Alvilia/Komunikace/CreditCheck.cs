/*
 * Wraps a SOAP credit-check service over HTTPS and turns its string responses into Semafor
 * records. Each public call builds a credentials header and runs one request through UseClient on
 * a freshly created client that is aborted afterwards. The result then goes through
 * RozbalKomprimovanyText, which undoes base64 plus ZIP, GZip or deflate when present.
 * NactiRadkyResponse splits the text into lines, which one of two parsers turns into records. The
 * single-identifier lookup adds a 20-second timeout and hands the call to a retry executor that
 * decides by JeTimeoutCreditCheck.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ServiceReference1;
using Torravio.Framework;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Alvilia.Komunikace
{
    public static class CreditCheck
    {
        /// <summary>
        /// Builds a new client for every call. Transport mode needs an HTTPS endpoint, and the
        /// int.MaxValue message size keeps large bulk responses from being rejected. A null timeout
        /// becomes 5 minutes for both send and receive.
        /// </summary>
        private static CreditCheckAktualizaceSoapClient CreateClient(TimeSpan? operationTimeout = null)
        {
            var timeout = operationTimeout ?? TimeSpan.FromMinutes(5);

            var binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport)
            {
                Name = "CreditCheckAktualizaceSoap",
                MaxReceivedMessageSize = int.MaxValue,
                OpenTimeout = TimeSpan.FromSeconds(15),
                CloseTimeout = TimeSpan.FromSeconds(5),
                SendTimeout = timeout,
                ReceiveTimeout = timeout,
            };

            var remote = new System.ServiceModel.EndpointAddress("https://creditwebservices.creditcheck.cz/CreditCheckAktualizace.asmx");
            return new CreditCheckAktualizaceSoapClient(binding, remote);
        }

        /// <summary>
        /// Runs one action on the client cast to its service contract and awaits it through
        /// WaitAsync. Cancelling the token therefore ends the wait with OperationCanceledException
        /// even while the SOAP call is still running.
        /// </summary>
        private static async Task<T> UseClient<T>(
            Func<CreditCheckAktualizaceSoap, Task<T>> action,
            TimeSpan? operationTimeout = null,
            CancellationToken cancellationToken = default)
        {
            var soapClient = CreateClient(operationTimeout);

            try
            {
                var channel = soapClient as CreditCheckAktualizaceSoap;
                return await action(channel!).WaitAsync(cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                // Nothing here calls Close, so the client is aborted after success, failure and
                // cancellation alike. Aborting also tears down a call left running after
                // cancellation.
                if (soapClient.State != CommunicationState.Closed)
                {
                    soapClient.Abort();
                }
            }
        }

        /// <summary>
        /// One result record: Ico is the identifier as parsed, Barva the colour and Cislo the
        /// number. The parsers in this class only ever produce Zeleny, Oranzovy or Cerveny.
        /// </summary>
        public class Semafor
        {
            public string Ico { get; set; }

            public SemaforEnum Barva { get; set; }

            public int Cislo { get; set; }

            public enum SemaforEnum
            {
                Zeleny,
                Oranzovy,
                Cerveny,
                Sedy,
                Jiny
            }
        }

        public static async Task<IEnumerable<Semafor>> NactiSemafory(string login, string password)
        {
            var header = VytvorHeader(login, password);

            var response = await UseClient(async channel =>
            {
                var req = new GetCreditChecksRequest(header);
                return (await channel.GetCreditChecksAsync(req)).GetCreditChecksResult;
            });

            return NactiSemaforyZResponse(response);
        }

        /// <param name="ica">Seznam IC kvůli kterým načítám semafory.</param>
        public static async Task<IEnumerable<Semafor>> NactiSemafory(IEnumerable<string> ica, string login, string password)
        {
            var header = VytvorHeader(login, password);

            // Blank identifiers are dropped before joining, so ["1", " ", "2"] becomes "1;2". If
            // none remain, an empty sequence is returned without contacting the service.
            string listOfICs = string.Join(";", ica.Where(x => !string.IsNullOrWhiteSpace(x)));

            if (string.IsNullOrWhiteSpace(listOfICs))
            {
                return Enumerable.Empty<Semafor>();
            }

            var response = await UseClient(async channel =>
            {
                var req = new GetCreditChecksIcsRequest(header, listOfICs);
                return (await channel.GetCreditChecksIcsAsync(req)).GetCreditChecksIcsResult;
            });

            return NactiSemaforyZResponse(response);
        }

        /// <summary>
        /// Every identifier found in this response is reported as Cerveny with Cislo 3, whatever
        /// the other columns say.
        /// </summary>
        public static async Task<IEnumerable<Semafor>> NactiZanikleSubjektyCompressed(string login, string password)
        {
            var header = VytvorHeader(login, password);

            var response = await UseClient(async channel =>
            {
                var req = new GetZanikleSubjektyCompressedRequest(header);
                return (await channel.GetZanikleSubjektyCompressedAsync(req)).GetZanikleSubjektyCompressedResult;
            });

            return NactiZanikleSubjektyZResponse(response);
        }

        /// <summary>
        /// Each read builds a new client with the 5-minute default timeouts, and nothing in this
        /// class closes or aborts it.
        /// </summary>
        public static CreditCheckAktualizaceSoapClient client => CreateClient();

        public static async Task<Semafor> NactiSemafor(string ico, string login, string password, CancellationToken cancellationToken = default)
        {
            var header = VytvorHeader(login, password);

            var timeout = TimeSpan.FromSeconds(20);

            // Up to 3 attempts, with delays starting at 250 ms, capped at 2 s and given 20%
            // jitter. JeTimeoutCreditCheck decides which exceptions earn another attempt.
            var timeoutPolicy = new AXTimeoutPolicy(
                operationTimeout: timeout,
                idempotency: AXOperationIdempotency.Idempotent,
                maxAttempts: 3,
                baseDelay: TimeSpan.FromMilliseconds(250),
                maxDelay: TimeSpan.FromSeconds(2),
                jitterRatio: 0.2,
                shouldRetry: JeTimeoutCreditCheck
            );

            var response = await AXTimeoutExecutor.ExecuteAsync(
                operationName: "CreditCheck.GetCreditCheckIc",
                endpointDescription: "creditwebservices.creditcheck.cz",
                action: operationCancellation => UseClient(async channel =>
                {
                    var req = new GetCreditCheckIcRequest(header, ico);
                    return await channel.GetCreditCheckIcAsync(req);
                }, timeout, operationCancellation),
                policy: timeoutPolicy,
                cancellationToken: cancellationToken).ConfigureAwait(false);

            Semafor semafor = null;

            var semafory = NactiSemaforyZResponse(response.GetCreditCheckIcResult);

            // If several records parse, the last one wins; if none parse, null is returned.
            foreach (var sm in semafory)
            {
                semafor = sm;
            }

            return semafor;
        }

        /// <summary>
        /// The call is retried if the shared classifier calls the exception a timeout, or if any
        /// exception in the InnerException chain is a FaultException whose message contains
        /// "timeout" in any letter case.
        /// </summary>
        private static bool JeTimeoutCreditCheck(Exception exception)
        {
            if (AXTimeoutClassifier.IsTimeout(exception))
            {
                return true;
            }

            for (var current = exception; current != null; current = current.InnerException)
            {
                if (current is FaultException && current.Message?.IndexOf("timeout", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Null credentials become the fixed default strings; empty strings pass through unchanged.
        /// </summary>
        private static CreditCheckHeader VytvorHeader(string login, string password)
        {
            return new CreditCheckHeader()
            {
                Login = login ?? "LOGIN_PLACEHOLDER",
                Password = password ?? "PASSWORD_PLACEHOLDER",
            };
        }

        /// <summary>
        /// Only lines with exactly three ';'-separated fields and an integer third field count;
        /// others are skipped silently. The third field is both Cislo and the colour key, so
        /// "x;12345678;3" gives Cerveny with 3, and any integer other than 2 or 3 gives Zeleny. The
        /// first field is ignored, and the identifier is kept without padding.
        /// </summary>
        private static List<Semafor> NactiSemaforyZResponse(string response)
        {
            response = RozbalKomprimovanyText(response);

            var semafory = new List<Semafor>();

            var radky = NactiRadkyResponse(response);

            foreach (var s in radky)
            {
                var sp = s.Split(';');

                if (sp.Length == 3 && int.TryParse(sp[2], out int cislo))
                {
                    string ico = sp[1];
                    string barva = sp[2];

                    semafory.Add(new Semafor()
                    {
                        Ico = ico,
                        Cislo = cislo,
                        Barva = barva == "3" ? Semafor.SemaforEnum.Cerveny
                                : barva == "2" ? Semafor.SemaforEnum.Oranzovy
                                : Semafor.SemaforEnum.Zeleny
                    });
                }
            }

            return semafory;
        }

        private static List<Semafor> NactiZanikleSubjektyZResponse(string response)
        {
            response = RozbalKomprimovanyText(response);

            var semafory = new List<Semafor>();
            var radky = NactiRadkyResponse(response);

            foreach (var radek in radky)
            {
                var ico = NajdiIcoVRadku(radek);

                if (ico != null)
                    semafory.Add(new Semafor()
                    {
                        Ico = ico,
                        Cislo = 3,
                        Barva = Semafor.SemaforEnum.Cerveny
                    });
            }

            return semafory;
        }

        /// <summary>
        /// Joins all digits of each field in turn and returns the first result with 6 to 8 digits,
        /// left-padded with zeros to 8. For example, "CZ 123456" gives "00123456", while fields
        /// with 5 or 9 digits are passed over. Null means no field qualified.
        /// </summary>
        private static string? NajdiIcoVRadku(string radek)
        {
            var sp = radek.Split(';');

            foreach (var s in sp)
            {
                var ico = new string(s.Where(char.IsDigit).ToArray());

                if (ico.Length >= 6 && ico.Length <= 8)
                    return ico.PadLeft(8, '0');
            }

            return null;
        }

        /// <summary>
        /// Plain text fails the base64 check and comes back unchanged, as do null and whitespace. A
        /// buffer of the trimmed length is always big enough, since base64 decodes to at most three
        /// quarters of its length.
        /// </summary>
        private static string RozbalKomprimovanyText(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                return response;
            }

            var trimmed = response.Trim();
            var buffer = new byte[trimmed.Length];

            if (!Convert.TryFromBase64String(trimmed, buffer, out int bytesWritten) || bytesWritten == 0)
            {
                return response;
            }

            Array.Resize(ref buffer, bytesWritten);

            try
            {
                // The first two bytes pick the format: the ZIP signature, then the GZip signature,
                // otherwise raw deflate. Any decompressor failure, such as text that merely looked
                // like base64, returns the original response.
                if (bytesWritten > 4 && buffer[0] == 0x50 && buffer[1] == 0x4B)
                {
                    return RozbalZip(buffer);
                }

                if (bytesWritten > 2 && buffer[0] == 0x1F && buffer[1] == 0x8B)
                {
                    return RozbalGZip(buffer);
                }

                return RozbalDeflate(buffer);
            }
            catch
            {
                return response;
            }
        }

        private static string RozbalZip(byte[] data)
        {
            using (var memory = new MemoryStream(data))
            using (var archive = new ZipArchive(memory, ZipArchiveMode.Read))
            {
                // Directory entries have an empty Name, so this takes the first file. An archive
                // with no files yields "" and therefore no records.
                var entry = archive.Entries.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.Name));

                if (entry == null)
                {
                    return "";
                }

                using (var stream = entry.Open())
                using (var reader = new StreamReader(stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: true))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        private static string RozbalGZip(byte[] data)
        {
            using (var memory = new MemoryStream(data))
            using (var stream = new GZipStream(memory, CompressionMode.Decompress))
            using (var reader = new StreamReader(stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: true))
            {
                return reader.ReadToEnd();
            }
        }

        private static string RozbalDeflate(byte[] data)
        {
            using (var memory = new MemoryStream(data))
            using (var stream = new DeflateStream(memory, CompressionMode.Decompress))
            using (var reader = new StreamReader(stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: true))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Empty lines are dropped before trimming, so a line of spaces comes out as "", which both
        /// parsers skip. The split runs lazily when the caller enumerates.
        /// </summary>
        private static IEnumerable<string> NactiRadkyResponse(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                yield break;
            }

            foreach (var radek in response.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                yield return radek.Trim();
            }
        }
    }
}
