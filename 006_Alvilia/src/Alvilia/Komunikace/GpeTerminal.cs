/*
 * Talks to a GPE payment terminal over one TCP connection and implements IPlatebniTerminal: it
 * builds request messages, sends them and maps the parsed replies into PlatebniOdpoved. Every
 * operation goes through SendRequest. That method stamps the header with the time and terminal id,
 * writes the message in code page 1250 and reads framed replies until a final one arrives, then
 * acknowledges it with a GpeConfirmationRequest. Interim confirmation and activity replies
 * lengthen the wait, while error replies and out-of-range codes become GpeException. Every call on
 * an instance shares the stream, the receive buffer and the learned terminal id, with no locking.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Torravio.Framework;

namespace Alvilia.Komunikace
{
    public class GpeTerminal : IPlatebniTerminal, IDisposable
    {
        private TcpClient _tcpClient;
        private NetworkStream _networkStream;
        /// <summary>
        /// Connects synchronously, blocking until the TCP connection is made; int.Parse throws for
        /// a port that is not numeric.
        /// </summary>
        public GpeTerminal(string ipAddress, string port)
        {
            _tcpClient = new TcpClient(ipAddress, int.Parse(port));
            _networkStream = _tcpClient.GetStream();
        }

        /// <summary>
        /// Used by VytvorAsync once the client is already connected.
        /// </summary>
        private GpeTerminal(TcpClient tcpClient)
        {
            _tcpClient = tcpClient;
            _networkStream = tcpClient.GetStream();
        }

        /// <summary>
        /// Asynchronní fabrika – dokončí TCP navázání bez blokování vlákna.
        /// </summary>
        public static async Task<GpeTerminal> VytvorAsync(string ipAddress, string port, CancellationToken cancellationToken = default)
        {
            // The client is created unconnected, so the catch can dispose it before rethrowing
            // when the connect fails or the port does not parse.
            var tcpClient = new TcpClient();
            try
            {
                await tcpClient.ConnectAsync(ipAddress, int.Parse(port), cancellationToken);
            }
            catch
            {
                tcpClient.Dispose();
                throw;
            }

            return new GpeTerminal(tcpClient);
        }
        
        private void LogCommunication(string message, string direction)
        {
            try
            {
                // Control characters are replaced with tags such as <STX>, so the framing is
                // readable in the console and in the file.
                message = message
                    .Replace($"{GpeProtocol.STX}","<STX>")
                    .Replace($"{GpeProtocol.ETX}","<ETX>")
                    .Replace($"{GpeProtocol.FS}","<FS>")
                    .Replace($"{GpeProtocol.GS}","<GS>")
                    .Replace($"{GpeProtocol.CR}","<CR>")
                    .Replace($"{GpeProtocol.SPC}","<SPC>")
                    .Replace($"{GpeProtocol.LF}","<LF>");
                var now = DateTime.Now;
                
                Console.WriteLine(message);
                // The folder is created if it is missing. The file name carries the day, so each
                // day gets its own file, and each line is prefixed with the time to the
                // millisecond and the direction.
                System.IO.Directory.CreateDirectory(".\\Logs\\PaymentTerminal");
                System.IO.File.AppendAllText($@".\Logs\PaymentTerminal\log{now.Date.ToString("yyyy-MM-dd")}.txt" ,$"{now.ToString("HH:mm:ss.fff")}-{direction}-{message}\n");
            }
            catch (Exception e)
            {
                // A failure while formatting or writing the log is passed here instead of
                // propagating to the request in progress.
                SupervisorCore.LogException(e, LogSeverityEnum.Error);
            }
        }
        /// <summary>
        /// Holds received text not yet consumed as a whole STX..ETX frame. It lives across
        /// iterations and calls, so bytes that follow one frame stay for the next scan.
        /// </summary>
        private string? _persistentBuffer;
        /// <summary>
        /// Eight spaces until the first confirmation or activity reply supplies the terminal's id.
        /// That id is then sent in every later request and acknowledgement header.
        /// </summary>
        private string TerminalId = "        ";
        /// <summary>
        /// Sends one request and returns its final reply after acknowledging it. It throws
        /// GpeException for error replies or unacceptable codes, a plain Exception when no frame
        /// arrives in time, and OperationCanceledException when the caller cancels.
        /// </summary>
        async Task<GpeMessage> SendRequest(GpeMessage request, CancellationToken cancellationToken = default)
        {
            // One timestamp is shared by the request header, the parser and the acknowledgement.
            var transactionTime = DateTime.Now;
            request.Header.SetDateTime(transactionTime);
            request.Header.TerminalId = TerminalId;

            string requestStr = request.Serialize();

            // Send request
            byte[] data = Encoding.GetEncoding(1250).GetBytes(requestStr);
            await _networkStream.WriteAsync(data, 0, data.Length);
            LogCommunication(requestStr,"Send");
            
            GpeMessage? result = null;
            // The first frame must arrive within 15000 ms; after an interim reply, each following
            // frame gets 60000 ms.
            int waitTime = 15000;
            GpeMessage ? gpeResponse = null;
            while (true) {
                // Start polling for response asynchronously
                cancellationToken.ThrowIfCancellationRequested();
                // Each iteration gets a fresh source, so a timed-out read can be cancelled without
                // touching the caller's token; the linked token also stops the read when the
                // caller cancels.
                var cts = new CancellationTokenSource();
                var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, cancellationToken);
                var responseTask = Task.Run(async () => {
                    while (true)
                    {
                        var str = "";
                        if (_persistentBuffer != null)
                        {
                            // Frame extraction example: with "xx<STX>data<ETX>" buffered,
                            // startIndex is 2 and endIndex is 7, so the frame is the 6 characters
                            // from the STX through the ETX.
                            int startIndex = _persistentBuffer.IndexOf(GpeProtocol.STX);
                            int endIndex = _persistentBuffer.IndexOf(GpeProtocol.ETX);
                        
                            if (startIndex > -1 && endIndex > -1)
                            {
                                // An ETX before the first STX is a leftover, such as the ETX kept
                                // from the previous frame. The buffer is cut to start at that STX
                                // and scanned again.
                                if (startIndex > endIndex)
                                {
                                    _persistentBuffer = _persistentBuffer.Substring(startIndex,_persistentBuffer.Length - startIndex);
                                    continue;
                                }
                                else
                                {
                                    str = _persistentBuffer.Substring(startIndex, endIndex - startIndex + 1);
                                    // The remainder starts at the consumed ETX rather than after
                                    // it; the branch above drops that ETX once the next STX has
                                    // arrived.
                                    _persistentBuffer = _persistentBuffer.Substring(endIndex, _persistentBuffer.Length - endIndex);
                                }
                            }
                        }

                        if (str.Length > 0)
                        {
                            return str;
                        }

                        // No complete frame is buffered yet, so up to 1024 bytes are read,
                        // appended, and the buffer is scanned again.
                        var buffer = new byte[1024];
                
                        var bytesRead = await _networkStream.ReadAsync(buffer, 0, buffer.Length, linkedCts.Token);
                        var receivedMessage = Encoding.GetEncoding(1250).GetString(buffer, 0, bytesRead);

                        // A read that completes after this iteration's source was cancelled
                        // returns an empty string, and its bytes are not added to the buffer.
                        if (cts.Token.IsCancellationRequested)
                        {
                            return "";
                        }
                        _persistentBuffer += receivedMessage;
                    }
                });

                // Wait for the response or timeout
                var timeoutTask = Task.Delay(waitTime);

                // WhenAny returns the winner as a plain Task. The cast gives null when the delay
                // won, and that is treated as a timeout.
                var completedTask = await Task.WhenAny(responseTask, timeoutTask) as Task<string>;
                if (completedTask is null)
                {
                    // Cancelling stops the pending read before the timeout exception is thrown.
                    cts.Cancel();
                    throw new Exception("Vypršel časový limit.");
                }
                // Just parse the response
                var responseMsg = await completedTask;
                // Awaiting the polling task above rethrows any read failure or caller
                // cancellation; reaching this line means a whole frame was read.
                LogCommunication(responseMsg, "Recv");
                gpeResponse = GpeParser.Parse(responseMsg, transactionTime);
                // Confirmation and activity replies are interim. The loop adopts the terminal id
                // if it is still unset, lengthens the wait and reads the next frame.
                if (gpeResponse is GpeConfirmationResponse)
                {
                    if (TerminalId == "        ")
                    {
                        TerminalId = gpeResponse.Header.TerminalId;
                    }

                    waitTime = 60000;
                    cts.Cancel(); 
                } 
                else if (gpeResponse is GpeErrorResponse)
                { 
                    // These four codes throw at once, without sending the acknowledgement below.
                    // Any other error code leaves the loop, so the reply is acknowledged first and
                    // then thrown.
                    if (gpeResponse.ResponseCode == 103 || gpeResponse.ResponseCode == 106 || 
                        gpeResponse.ResponseCode == 107 || gpeResponse.ResponseCode == 108)
                    {
                        throw new GpeException(gpeResponse.ResponseCode, 
                            gpeResponse.ResponseMessage);
                    }
                    break;
                }
                else if (gpeResponse is GpeActivityResponse)
                {
                    if (TerminalId == "        ")
                    {
                        TerminalId = gpeResponse.Header.TerminalId;
                    }

                    waitTime = 60000;
                    cts.Cancel(); 
                }
                else {
                    // Any other reply class is final.
                    break;
                }
            }
                
            
            
            // Send confirmation of response
            GpeConfirmationRequest ackRequest = new GpeConfirmationRequest();
            // The acknowledgement reuses the learned terminal id and the request's timestamp;
            // GpeConfirmationRequest serializes its header only.
            ackRequest.Header.TerminalId = TerminalId;
            ackRequest.Header.SetDateTime(transactionTime);

            string ackRequestStr = ackRequest.Serialize();
            data = Encoding.GetEncoding(1250).GetBytes(ackRequestStr);
            await _networkStream.WriteAsync(data, 0,data.Length);
            LogCommunication(ackRequestStr, "Send");

            // Parse response
            if (gpeResponse is GpeErrorResponse) { 
                throw new GpeException(gpeResponse.ResponseCode, 
                    gpeResponse.ResponseMessage);

            } 
            // Check if the operation was canceled
            if ((request.MessageType == "12" ) && gpeResponse.ResponseCode == 170)
            {
                // Operation was canceled
            } 
            else if (gpeResponse.ResponseCode > 10 || gpeResponse.ResponseCode < 0 ||
                (gpeResponse.MessageType != request.MessageType 
                && request.MessageType != "17"))
            {
                // Reached when the code lies outside 0..10 or the reply type differs from the
                // request's. A repeat-last request (type "17") accepts any reply type, and an
                // abort (type "12") answered with 170 skips this check. For example, a matching
                // reply with code 5 is returned and one with code 11 throws.
                throw new GpeException(gpeResponse.ResponseCode, gpeResponse.ResponseMessage);
            }
            result = gpeResponse;

            return result;
           

        }

        /// <summary>
        /// GpeSaleRequest does not scale its amount, so it is multiplied by 100 here: 12.34 becomes
        /// 1234, which Serialize rounds to a whole number for field "B". The cast yields null if
        /// the final reply is not a GpeSaleResponse.
        /// </summary>
        public async Task<GpeSaleResponse> SendSaleRequest(decimal amount, decimal cashback, 
            string variableSymbol, string ecrIdentifier, CancellationToken cancellationToken = default)
        {
            var response = await SendRequest(new GpeSaleRequest(amount*100, 
                cashback, variableSymbol, ecrIdentifier), cancellationToken);
            return response as GpeSaleResponse;
        }
        
        /// <summary>
        /// Returns whatever class the parser produced, because SendRequest skips the type match for
        /// this request.
        /// </summary>
        public async Task<GpeMessage> RepeatLastMessage(string ecrIdentifier, CancellationToken cancellationToken = default)
        {
            return await SendRequest(new GpeRepeatLastMessageRequest(ecrIdentifier), cancellationToken);
        }
        
        /// <summary>
        /// The amount is passed unscaled because GpeReversalRequest multiplies it by 100 itself.
        /// </summary>
        public async Task<GpeReversalResponse> SendReversalRequest(decimal amount,
            string ecrIdentifier, string authorizationCode, CancellationToken cancellationToken = default)
        {
            return await SendRequest(new GpeReversalRequest(amount, 
            ecrIdentifier, authorizationCode), cancellationToken) as GpeReversalResponse;
        }

        /// <summary>
        /// Returns null if the final reply is not a GpeCloseTotalsResponse.
        /// </summary>
        public async Task<GpeCloseTotalsResponse> SendCloseTotalsRequest(string ecrIdentifier, CancellationToken cancellationToken = default)
        {
            return await SendRequest(new GpeCloseTotalsRequest(ecrIdentifier), cancellationToken) as GpeCloseTotalsResponse;
        }

        /// <summary>
        /// An abort answered with response code 170 is returned instead of thrown.
        /// </summary>
        public async Task<GpeMessage> SendAbortRequest(string ecrIdentifier, CancellationToken cancellationToken = default)
        {
            return await SendRequest(new GpeAbortRequest(ecrIdentifier), cancellationToken);
        }
        

        public void Dispose()
        {
            // Uvolnění zdrojů, zavření spojení
            _tcpClient?.Dispose();
            _networkStream?.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// False, matching Vraceni, which always throws NotSupportedException.
        /// </summary>
        public bool PodporujeVraceniPenez => false;

        /// <summary>
        /// Sends a sale with zero cashback, so field "b" is omitted. The authorization code also
        /// fills ReferenceProStorno, which Storno later sends as the reversal's authorization code.
        /// </summary>
        async Task<PlatebniOdpoved> IPlatebniTerminal.Prodej(decimal castka, string variabilniSymbol,
            string ecrIdentifier, CancellationToken cancellationToken)
        {
            var response = await SendSaleRequest(castka, 0, variabilniSymbol, ecrIdentifier, cancellationToken);
            return new PlatebniOdpoved
            {
                AutorizacniKod = response?.AuthorizationCode,
                CisloKarty = response?.CardNumber,
                IdTransakce = response?.TransactionId,
                ReferenceProStorno = response?.AuthorizationCode,
                Uctenka = response?.Receipt,
                VerifySignature = response?.VerifySignature ?? false
            };
        }

        /// <summary>
        /// The amount is given in currency units and scaled by GpeReversalRequest; only the receipt
        /// and the signature flag are mapped back.
        /// </summary>
        async Task<PlatebniOdpoved> IPlatebniTerminal.Storno(decimal castka, string ecrIdentifier,
            string autorizacniKod, CancellationToken cancellationToken)
        {
            var response = await SendReversalRequest(castka, ecrIdentifier, autorizacniKod, cancellationToken);
            return new PlatebniOdpoved
            {
                Uctenka = response?.Receipt,
                VerifySignature = response?.VerifySignature ?? false
            };
        }

        Task<PlatebniOdpoved> IPlatebniTerminal.Vraceni(decimal castka, string ecrIdentifier,
            CancellationToken cancellationToken)
        {
            throw new NotSupportedException("Terminál GPE nepodporuje samostatné vrácení peněz, pouze storno konkrétní platby.");
        }

        /// <summary>
        /// Only the signature flag is taken from the close-totals reply.
        /// </summary>
        async Task<PlatebniOdpoved> IPlatebniTerminal.Uzaverka(string ecrIdentifier, CancellationToken cancellationToken)
        {
            var response = await SendCloseTotalsRequest(ecrIdentifier, cancellationToken);
            return new PlatebniOdpoved
            {
                VerifySignature = response?.VerifySignature ?? false
            };
        }

        async Task<PlatebniOdpoved> IPlatebniTerminal.Abort(string ecrIdentifier, CancellationToken cancellationToken)
        {
            var response = await SendAbortRequest(ecrIdentifier, cancellationToken);
            return new PlatebniOdpoved
            {
                VerifySignature = response?.VerifySignature ?? false
            };
        }

        /// <summary>
        /// Reads field "B" as hundredths, so "1234" gives 12.34. A null response, a missing field
        /// or text that does not parse gives null.
        /// </summary>
        private static decimal? CastkaZPole(GpeMessage? response)
        {
            if (response != null && response.Fields.TryGetValue("B", out var amountText)
                                 && decimal.TryParse(amountText, out var castka))
            {
                return castka / 100m;
            }
            return null;
        }

        /// <summary>
        /// Maps the repeated reply by its runtime class, since it may be a sale, a reversal or
        /// another message. Every branch also passes the response code, the message and the amount
        /// from field "B".
        /// </summary>
        async Task<PlatebniOdpoved> IPlatebniTerminal.OpakovatPosledni(string ecrIdentifier, CancellationToken cancellationToken)
        {
            var response = await RepeatLastMessage(ecrIdentifier, cancellationToken);
            switch (response)
            {
                case GpeSaleResponse sale:
                    return new PlatebniOdpoved
                    {
                        AutorizacniKod = sale.AuthorizationCode,
                        CisloKarty = sale.CardNumber,
                        IdTransakce = sale.TransactionId,
                        ReferenceProStorno = sale.AuthorizationCode,
                        Uctenka = sale.Receipt,
                        VerifySignature = sale.VerifySignature,
                        StavKod = sale.ResponseCodeStr,
                        StavPopis = sale.ResponseMessage,
                        Castka = CastkaZPole(sale)
                    };
                case GpeReversalResponse reversal:
                    return new PlatebniOdpoved
                    {
                        Uctenka = reversal.Receipt,
                        VerifySignature = reversal.VerifySignature,
                        StavKod = reversal.ResponseCodeStr,
                        StavPopis = reversal.ResponseMessage,
                        Castka = CastkaZPole(reversal)
                    };
                // Any other reply class keeps only the status fields, the signature flag and the
                // amount.
                default:
                    return new PlatebniOdpoved
                    {
                        VerifySignature = response?.VerifySignature ?? false,
                        StavKod = response?.ResponseCodeStr,
                        StavPopis = response?.ResponseMessage,
                        Castka = CastkaZPole(response)
                    };
            }
        }
    }
}
