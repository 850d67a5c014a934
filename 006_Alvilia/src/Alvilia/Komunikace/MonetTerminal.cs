/*
 * Talks to a payment terminal over one bidirectional byte stream, encoding each request with code
 * page 1250 and cutting replies into packets that run from STX to ETX. SendRequest is the core
 * that every public operation goes through: it writes one request, then keeps reading. It
 * acknowledges interim confirmation and activity frames and stretches the wait, until a final
 * frame passes its protocol checks or an exception ends the exchange. Sale and refund first
 * publish a transaction context under _stateLock, so AbortTransactionAsync, or the explicit Abort,
 * can later send an abort for that same transaction on the same stream. The explicit
 * IPlatebniTerminal members wrap the typed calls and map their results into PlatebniOdpoved.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Text;

namespace Alvilia.Komunikace;

/// <summary>
/// Provides communication capabilities with a MONET payment terminal.
/// </summary>
public class MonetTerminal : IPlatebniTerminal, IDisposable
{
    /// <summary>
    /// Null when the instance was built over a caller-supplied stream; Dispose only disposes it
    /// when present.
    /// </summary>
    private TcpClient? _tcpClient;
    /// <summary>
    /// Every request, acknowledgement and packet read goes through this stream.
    /// </summary>
    private Stream? _networkStream;
    /// <summary>
    /// Eight spaces act as the marker for a terminal ID not yet learned. SendRequest replaces it
    /// with the header ID of the first confirmation or activity frame, and sale and refund record
    /// null in their context while it is still the marker.
    /// </summary>
    private string TerminalId = "        ";
    /// <summary>
    /// Set by sale and refund before their request is sent, and read by CurrentTransaction and the
    /// explicit Abort; it is replaced, never cleared, so it keeps pointing at the last such
    /// transaction.
    /// </summary>
    private MonetTransactionContext? _currentTransaction;
    /// <summary>
    /// Guards _currentTransaction and every read or write of a context's State in this class.
    /// </summary>
    private readonly object _stateLock = new();
    /// <summary>
    /// One slot, taken with a zero wait in AbortTransactionAsync, so a second concurrent abort is
    /// refused at once rather than queued.
    /// </summary>
    private readonly SemaphoreSlim _abortGate = new(1, 1);
    /// <summary>
    /// Decoded text received but not yet returned as a packet; whatever follows an ETX stays here
    /// for the next ReadPacketAsync call.
    /// </summary>
    private string? _persistentBuffer;

    public MonetOptions Options { get; }

    public MonetTerminal(string ipAddress, string port, MonetOptions? options = null)
    {
        // Connects synchronously in the constructor; int.Parse throws FormatException for a
        // non-numeric port before any connection is attempted.
        _tcpClient = new TcpClient(ipAddress, int.Parse(port));
        _networkStream = _tcpClient.GetStream();
        Options = options ?? MonetOptions.Default;
    }

    /// <summary>
    /// Vytvoří terminál nad libovolným obousměrným datovým proudem (například SSL/TLS šifrovaným spojením vytvořeným
    /// ve volajícím kódu). Používá se, když se TCP spojení a případné šifrování vyjednávají mimo samotný terminál.
    /// </summary>
    public MonetTerminal(Stream stream, MonetOptions? options = null)
    {
        // No TcpClient exists on this path, so the caller's stream is the only transport and
        // Dispose disposes it.
        _networkStream = stream ?? throw new ArgumentNullException(nameof(stream));
        _tcpClient = null;
        Options = options ?? MonetOptions.Default;
    }

    /// <summary>
    /// Used only by VytvorAsync, which hands over an already connected client.
    /// </summary>
    private MonetTerminal(TcpClient tcpClient, MonetOptions? options)
    {
        _tcpClient = tcpClient;
        _networkStream = tcpClient.GetStream();
        Options = options ?? MonetOptions.Default;
    }

    /// <summary>Asynchronně se připojí na IP adresu a port terminálu a vrátí připravený terminál. Realizováno jako metoda továrního typu, takže konstruktor už nikdy nevykonává žádné blokující volání.</summary>
    public static async Task<MonetTerminal> VytvorAsync(string ipAddress, string port, MonetOptions? options = null, CancellationToken cancellationToken = default)
    {
        var tcpClient = new TcpClient();
        try
        {
            // int.Parse runs inside the try as well, so a bad port or a failed or cancelled
            // connect all dispose the client before the exception is rethrown.
            await tcpClient.ConnectAsync(ipAddress, int.Parse(port), cancellationToken);
        }
        catch
        {
            tcpClient.Dispose();
            throw;
        }
        return new MonetTerminal(tcpClient, options);
    }

    /// <summary>
    /// Gets the context of the currently ongoing transaction.
    /// </summary>
    public MonetTransactionContext? CurrentTransaction
    {
        get
        {
            // The lock only makes the reference read consistent; the returned context is the
            // shared object, and its State can still change afterwards.
            lock (_stateLock)
            {
                return _currentTransaction;
            }
        }
    }

    /// <summary>
    /// Replaces every FS, 'P', digits run with the same prefix and the digits masked except the
    /// last four. For example, FS P1234567890123456 becomes FS P************3456, while a run of
    /// four or fewer digits comes back unchanged.
    /// </summary>
    internal static string MaskCitlivychUdaju(string message)
    {
        return PanFieldPattern.Replace(message, match =>
        {
            var pan = match.Groups[1].Value;
            var visible = pan.Length > 4 ? pan[^4..] : pan;
            // Math.Max keeps the count at zero when the whole run is visible, so no negative
            // length reaches the string constructor.
            var masked = new string('*', Math.Max(0, pan.Length - visible.Length));
            return $"{MonetProtocol.FS}P{masked}{visible}";
        });
    }

    // Logs outgoing and incoming messages to a file and the console.
    private void LogCommunication(string message, string direction)
    {
        // Any failure in masking, console output or file writing is caught below and handed to
        // LogException, so logging does not break the protocol exchange.
        try
        {
            // Mask PAN regardless of whether the caller configured logging (stará se každá aplikace přes MonetTerminal).
            message = MaskCitlivychUdaju(message);
            // Replace control characters with their names.
            message = message.Replace($"{MonetProtocol.STX}", "<STX>")
                             .Replace($"{MonetProtocol.ETX}", "<ETX>")
                             .Replace($"{MonetProtocol.FS}", "<FS>")
                             .Replace($"{MonetProtocol.GS}", "<GS>")
                             .Replace($"{MonetProtocol.CR}", "<CR>")
                             .Replace($"{MonetProtocol.SPC}", "<SPC>")
                             .Replace($"{MonetProtocol.LF}", "<LF>");

            // One timestamp feeds both the file name and the line prefix, so a line written around
            // midnight goes into the file of its own date.
            var now = DateTime.Now;

            Console.WriteLine(message);

            // The path is relative to the process working directory; CreateDirectory does nothing
            // when the folder already exists.
            Directory.CreateDirectory(@".\Logs\PaymentTerminal");
            // One file per day; each line carries time to the millisecond, the direction passed
            // in, and the masked, control-character-named message.
            File.AppendAllText(
                $@".\Logs\PaymentTerminal\log{now.Date.ToString("yyyy-MM-dd")}.txt",
                $"{now.ToString("HH:mm:ss.fff")}-{direction}-{message}\n");
        }
        catch (Exception ex)
        {
            Torravio.Framework.SupervisorCore.LogException(ex);
        }
    }

    /// <summary>
    /// The overrides let AbortTransactionAsync reuse the original transaction's timestamp and
    /// terminal ID in the header instead of the current time and the learned ID.
    /// </summary>
    private async Task<MonetMessage?> SendRequest(MonetMessage request, CancellationToken cancellationToken = default, DateTime? transactionTimeOverride = null, string? terminalIdOverride = null)
    {
        // Checked before anything is written, so an already cancelled call sends nothing to the
        // terminal.
        cancellationToken.ThrowIfCancellationRequested();

        // This one time goes into the request header, into the parser and into every
        // acknowledgement of this exchange.
        var transactionTime = transactionTimeOverride ?? DateTime.Now;
        var terminalId = terminalIdOverride ?? TerminalId;

        // Serialize the request and set common header fields.
        request.Header.SetDateTime(transactionTime);
        // Before the first confirmation or activity frame, this is still the eight-space marker.
        request.Header.TerminalId = terminalId;

        var requestStr = request.Serialize();
        var requestData = Encoding.GetEncoding(1250).GetBytes(requestStr);
        await _networkStream!.WriteAsync(requestData, 0, requestData.Length, cancellationToken);

        // Logged only after the write completes, so a failed write leaves no Send line.
        LogCommunication(requestStr, "Send");

        MonetMessage? finalResponse = null;
        // The first packet gets Options.PaymentTimeout; once a confirmation or activity frame
        // arrives, later packets get 60000 ms each.
        var timeout = (int)Options.PaymentTimeout.TotalMilliseconds;

        while (true)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // A fresh timer per packet means the limit applies to each packet, not to the whole
            // exchange. Activity frames arriving every 50 s keep the loop alive indefinitely.
            using var responseCts = new CancellationTokenSource(timeout);
            using var linkedResponseCts = CancellationTokenSource.CreateLinkedTokenSource(responseCts.Token, cancellationToken);

            string responseStr;
            try
            {
                // Only expiry of this packet timer becomes MonetTimeoutException; cancellation by
                // the caller's token propagates as OperationCanceledException.
                responseStr = await ReadPacketAsync(linkedResponseCts.Token);
            }
            catch (OperationCanceledException) when (responseCts.IsCancellationRequested && !cancellationToken.IsCancellationRequested)
            {
                throw new MonetTimeoutException();
            }

            LogCommunication(responseStr, "Recv");

            MonetMessage monetResponse;
            try
            {
                // Parse failures of these three types become MonetProtocolException; any other
                // exception from the parser propagates unchanged.
                monetResponse = MonetParser.Parse(responseStr, transactionTime);
            }
            catch (Exception ex) when (ex is ArgumentException or FormatException or OverflowException)
            {
                throw new MonetProtocolException("Neplatná protokolová odpověď terminálu.", ex);
            }
            // The first character of the protocol type must match the request's, for every message
            // type.
            if (monetResponse.Header.ProtocolType[0] != request.Header.ProtocolType[0])
            {
                throw new MonetProtocolException("Terminál odpověděl jiným protokolem.");
            }
            // For message types 90 and 95, if the request's protocol type starts with c, only c
            // followed by "0" or c followed by "2" is accepted.
            if ((request.MessageType == "90" || request.MessageType == "95") &&
                monetResponse.Header.ProtocolType != request.Header.ProtocolType[0] + "0" &&
                monetResponse.Header.ProtocolType != request.Header.ProtocolType[0] + "2")
            {
                throw new MonetProtocolException("Terminál neposlal potvrzení ani odpověď.");
            }
            // For 90 and 95, confirmation and activity frames must carry the "0" variant.
            if ((request.MessageType == "90" || request.MessageType == "95") &&
                (monetResponse is MonetConfirmationResponse || monetResponse is MonetActivityResponse) &&
                monetResponse.Header.ProtocolType != request.Header.ProtocolType[0] + "0")
            {
                throw new MonetProtocolException("Ve výsledkovém rámci chybí odpověď terminálu.");
            }

            // A confirmation is not acknowledged; it only teaches the terminal ID if still unknown
            // and switches to the longer per-packet wait.
            if (monetResponse is MonetConfirmationResponse)
            {
                if (TerminalId == "        ") TerminalId = monetResponse.Header.TerminalId;
                timeout = 60000;
                continue;
            }

            // These four error codes end the exchange without an acknowledgement being sent.
            if (monetResponse is MonetErrorResponse &&
                monetResponse.ResponseCode is 103 or 106 or 107 or 108)
            {
                throw new MonetException(monetResponse.ResponseCode, monetResponse.ResponseMessage);
            }

            // An activity frame is acknowledged with its own header terminal ID, and waiting
            // continues with the longer timeout.
            if (monetResponse is MonetActivityResponse)
            {
                if (TerminalId == "        ") TerminalId = monetResponse.Header.TerminalId;
                timeout = 60000;
                await SendAcknowledgementAsync(request, monetResponse.Header.TerminalId, transactionTime, cancellationToken);
                continue;
            }

            // Every remaining frame is acknowledged before it is examined further, so errors and
            // mismatched types below are acknowledged before they throw.
            await SendAcknowledgementAsync(request, monetResponse.Header.TerminalId, transactionTime, cancellationToken);
            if (monetResponse is MonetErrorResponse)
            {
                throw new MonetException(monetResponse.ResponseCode, monetResponse.ResponseMessage);
            }

            // For requests 81 and 82, a reply of a different message type is handed back as final
            // with no code checks; the caller decides what it means.
            if ((request.MessageType == "81" || request.MessageType == "82") && monetResponse.MessageType != request.MessageType)
            {
                finalResponse = monetResponse;
                break;
            }
            if (monetResponse.MessageType != request.MessageType)
            {
                throw new MonetProtocolException("Neočekávaný typ odpovědi terminálu.");
            }
            // For 90 and 95, the final matching-type frame must carry the "2" variant.
            if ((request.MessageType == "90" || request.MessageType == "95") &&
                monetResponse.Header.ProtocolType != request.Header.ProtocolType[0] + "2")
            {
                throw new MonetProtocolException("Finální výsledek musí být v odpovědním rámci.");
            }
            // Field R must exist and parse as an integer, otherwise the frame is treated as a
            // protocol error.
            if (!monetResponse.Fields.TryGetValue("R", out var responseCodeStr) ||
                !int.TryParse(responseCodeStr, out var responseCode))
            {
                throw new MonetProtocolException("V odpovědi terminálu chybí platný kód výsledku.");
            }
            // Result code rule: 81 accepts -1, 82 accepts anything but -22, and otherwise the code
            // must lie within 0 to 10. A sale with code 5 returns; code 11 throws
            // MonetException(11, …); an 82 reply with -22 throws.
            var reconcileAccepted = request.MessageType == "81" && monetResponse.ResponseCode == -1;
            var abortAccepted = request.MessageType == "82" && monetResponse.ResponseCode != -22;
            if (!reconcileAccepted && !abortAccepted && (monetResponse.ResponseCode > 10 || monetResponse.ResponseCode < 0 || monetResponse.MessageType != request.MessageType))
            {
                throw new MonetException(monetResponse.ResponseCode, monetResponse.ResponseMessage);
            }

            finalResponse = monetResponse;
            break;
        }

        // The loop ends only through one of its two breaks, each of which sets finalResponse, or
        // through an exception, so a returned value is never null.
        return finalResponse;
    }

    /// <summary>
    /// Returns the text from the first STX through the next ETX inclusive. Anything before that STX
    /// is discarded with the packet. Example: buffered "xx STX abc ETX STX d" returns "STX abc ETX"
    /// and keeps "STX d".
    /// </summary>
    private async Task<string> ReadPacketAsync(CancellationToken cancellationToken)
    {
        // Reads at most 1024 bytes per call to the stream.
        var buffer = new byte[1024];
        while (true)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (!string.IsNullOrEmpty(_persistentBuffer))
            {
                var start = _persistentBuffer.IndexOf(MonetProtocol.STX);
                // ETX is searched for only after the STX, and with no STX, end stays -1, so the
                // buffer keeps growing until both appear.
                var end = start < 0 ? -1 : _persistentBuffer.IndexOf(MonetProtocol.ETX, start);
                if (end >= 0)
                {
                    var packet = _persistentBuffer.Substring(start, end - start + 1);
                    _persistentBuffer = _persistentBuffer.Substring(end + 1);
                    return packet;
                }
                // The buffered text without a complete packet is capped at this length; beyond it,
                // the exchange fails instead of reading further.
                if (_persistentBuffer.Length > 65574)
                    throw new MonetProtocolException("Protokolová zpráva překročila maximální délku.");
            }

            var count = await _networkStream!.ReadAsync(buffer, 0, buffer.Length, cancellationToken);
            // A read of zero bytes means the peer closed the connection, so waiting longer cannot
            // produce the packet.
            if (count == 0) throw new IOException("Terminál ukončil TCP spojení před dokončením odpovědi.");
            // Code page 1250 is single-byte, so decoding each chunk separately cannot split a
            // character across reads.
            _persistentBuffer = (_persistentBuffer ?? "") + Encoding.GetEncoding(1250).GetString(buffer, 0, count);
        }
    }

    /// <summary>
    /// The acknowledgement copies the request's protocol type, takes the terminal ID from the frame
    /// being acknowledged, and reuses the exchange's transaction time.
    /// </summary>
    private async Task SendAcknowledgementAsync(MonetMessage request, string terminalId, DateTime time, CancellationToken cancellationToken)
    {
        var acknowledgement = new MonetConfirmationRequest();
        acknowledgement.Header.ProtocolType = request.Header.ProtocolType;
        acknowledgement.Header.TerminalId = terminalId;
        acknowledgement.Header.SetDateTime(time);
        var serialized = acknowledgement.Serialize();
        var data = Encoding.GetEncoding(1250).GetBytes(serialized);
        await _networkStream!.WriteAsync(data, 0, data.Length, cancellationToken);
        LogCommunication(serialized, "Send");
    }

    private void ZahajZrusitelnouTransakci(MonetTransactionContext kontext)
    {
        lock (_stateLock)
        {
            // Replaces any earlier context, so only the latest sale or refund is reachable through
            // CurrentTransaction.
            _currentTransaction = kontext;
        }
    }

    private void DokoncilaSeZrusitelnaTransakce(MonetTransactionContext kontext, bool uspesne, string? requestIdentifier)
    {
        // Returns without change on null; otherwise the lock orders this update against the state
        // writes in AbortTransactionAsync.
        if (kontext == null) return;
        lock (_stateLock)
        {
            // Stav Cancelled nastavený přerušením se nepřepisuje.
            if (kontext.State == MonetTransactionState.Cancelled)
                return;
            // A Cancelled state set by an abort wins; otherwise success gives Completed and
            // failure gives Failed.
            kontext.State = uspesne ? MonetTransactionState.Completed : MonetTransactionState.Failed;
            // A null identifier leaves any earlier value in place.
            if (requestIdentifier != null)
                kontext.RequestIdentifier = requestIdentifier;
        }
    }

    /// <summary>
    /// Asynchronously sends a sale request to the MONET terminal.
    /// </summary>
    /// <param name="amount">The transaction amount in CZK.</param>
    /// <param name="variableSymbol">The variable symbol for the transaction.</param>
    /// <param name="ecrIdentifier">Jednoznačné číslo operace</param>
    /// <param name="cancellationToken">A token to cancel the transaction.</param>
    /// <returns>The response from the terminal, or null.</returns>
    public async Task<MonetSaleResponse?> SendSaleRequest(decimal amount, string variableSymbol, string ecrIdentifier, CancellationToken cancellationToken = default)
    {
        // The same start time is stored in the context and forced into the request header, so an
        // abort can rebuild a header with the identical timestamp.
        var transactionStart = DateTime.Now;
        // The amount is multiplied by 100 before the request is built, so 123.45 becomes 12345.00.
        var request = new MonetSaleRequest(amount * 100, variableSymbol, ecrIdentifier);
        var kontext = new MonetTransactionContext
        {
            EcrIdentifier = ecrIdentifier,
            TerminalId = TerminalId == "        " ? null : TerminalId,
            OriginalMessageType = request.MessageType,
            TransactionTimestamp = transactionStart,
            State = MonetTransactionState.Sent
        };

        // Published before sending, so an abort issued while SendRequest is still waiting can find
        // this context.
        ZahajZrusitelnouTransakci(kontext);
        try
        {
            var response = await SendRequest(request, cancellationToken, transactionTimeOverride: transactionStart) as MonetSaleResponse;
            // If the final reply is not a MonetSaleResponse, the cast yields null, yet the context
            // is still marked Completed with no sequence ID.
            DokoncilaSeZrusitelnaTransakce(kontext, uspesne: true, requestIdentifier: response?.SequenceId);
            return response;
        }
        catch (OperationCanceledException)
        {
            // Cancellation leaves the context in Sent, or in whatever state an abort already set.
            throw; // při zrušení zůstává stav kontextu beze změny
        }
        catch
        {
            // Any other failure marks the context Failed unless an abort already marked it
            // Cancelled, then rethrows.
            DokoncilaSeZrusitelnaTransakce(kontext, uspesne: false, requestIdentifier: null);
            throw;
        }
    }
    /// <summary>
    /// Asynchronously sends a cashback request to the MONET terminal.
    /// </summary>
    /// <param name="amount">The transaction amount in CZK.</param>
    /// <param name="cashback">The cashback amount in CZK.</param>
    /// <param name="variableSymbol">The variable symbol for the transaction.</param>
    /// <param name="ecrIdentifier">Jednoznačné číslo operace</param>
    /// <param name="cancellationToken">A token to cancel the transaction.</param>
    /// <returns>The response from the terminal, or null.</returns>
    public async Task<MonetCashbackResponse?> SendCashbackRequest(decimal amount, decimal cashback, string variableSymbol, string ecrIdentifier, CancellationToken cancellationToken = default)
    {
        // Both amounts are multiplied by 100. No context is recorded, so this operation cannot be
        // reached by the explicit Abort.
        var request = new MonetCashbackRequest(amount * 100, cashback * 100, variableSymbol, ecrIdentifier);
        return await SendRequest(request, cancellationToken) as MonetCashbackResponse;
    }

    /// <summary>
    /// Asynchronously sends a reversal (storno) request to the MONET terminal.
    /// </summary>
    /// <param name="amount">The transaction amount in CZK to be reversed.</param>
    /// <param name="ecrIdentifier">Jednoznačné číslo operace</param>
    /// <param name="authorizationCode">The authorization code of the original transaction.</param>
    /// <param name="cancellationToken">A token to cancel the transaction.</param>
    /// <returns>The response from the terminal, or null.</returns>
    public async Task<MonetReversalResponse?> SendReversalRequest(decimal amount, string ecrIdentifier, string authorizationCode, CancellationToken cancellationToken = default)
    {
        // No transaction context is recorded for a reversal, so it cannot be aborted through
        // CurrentTransaction.
        var request = new MonetReversalRequest(amount, ecrIdentifier, authorizationCode);
        return await SendRequest(request, cancellationToken) as MonetReversalResponse;
    }

    /// <summary>
    /// Asynchronously sends a refund (vratka) request to the MONET terminal.
    /// </summary>
    /// <param name="amount">The transaction amount in CZK to be refunded.</param>
    /// <param name="ecrIdentifier">Jednoznačné číslo operace</param>
    /// <param name="cancellationToken">A token to cancel the transaction.</param>
    /// <returns>The response from the terminal, or null.</returns>
    public async Task<MonetRefundResponse?> SendRefundRequest(decimal amount, string ecrIdentifier, CancellationToken cancellationToken = default)
    {
        // Follows the sale pattern, including the shared start time, but records no request
        // identifier on success.
        var transactionStart = DateTime.Now;
        var request = new MonetRefundRequest(amount, ecrIdentifier);
        var kontext = new MonetTransactionContext
        {
            EcrIdentifier = ecrIdentifier,
            TerminalId = TerminalId == "        " ? null : TerminalId,
            OriginalMessageType = request.MessageType,
            TransactionTimestamp = transactionStart,
            State = MonetTransactionState.Sent
        };

        ZahajZrusitelnouTransakci(kontext);
        try
        {
            var response = await SendRequest(request, cancellationToken, transactionTimeOverride: transactionStart) as MonetRefundResponse;
            DokoncilaSeZrusitelnaTransakce(kontext, uspesne: true, requestIdentifier: null);
            return response;
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch
        {
            DokoncilaSeZrusitelnaTransakce(kontext, uspesne: false, requestIdentifier: null);
            throw;
        }
    }

    /// <summary>
    /// Vyžádá si od terminálu výsledek poslední provedené transakce.
    /// </summary>
    public async Task<MonetMessage?> RepeatLastMessage(string ecrIdentifier, CancellationToken cancellationToken = default)
    {
        // The reply is returned as whatever message type the parser produced; callers must
        // type-test it.
        return await SendRequest(new MonetGetLastTransactionRequest(ecrIdentifier), cancellationToken);
    }

    /// <summary>
    /// Asynchronously sends a batch closing request (uzávěrka) to the MONET terminal.
    /// </summary>
    /// <param name="ecrIdentifier">Jednoznačné číslo operace</param>
    /// <param name="cancellationToken">A token to cancel the transaction.</param>
    /// <returns>The response from the terminal, or null.</returns>
    public async Task<MonetCloseTotalsResponse?> SendCloseTotalsRequest(string ecrIdentifier, CancellationToken cancellationToken = default)
    {
        // Result codes are checked inside SendRequest only; the cast yields null if the reply is
        // of another type.
        return await SendRequest(new MonetCloseTotalsRequest(ecrIdentifier), cancellationToken) as MonetCloseTotalsResponse;
    }

    /// <summary>
    /// Asynchronously sends a handshake request (pozdrav terminálu) to the MONET terminal.
    /// </summary>
    public async Task<MonetHandshakeResponse?> SendHandshakeRequest(string ecrIdentifier, CancellationToken cancellationToken = default)
    {
        // Runs under Options.HandshakeTimeout as an overall limit, and any non-zero result code
        // throws.
        return (MonetHandshakeResponse?)await SendWithTimeoutAsync(new MonetHandshakeRequest(ecrIdentifier), Options.HandshakeTimeout, cancellationToken);
    }

    /// <summary>
    /// Asynchronously sends a TMS callup request (stahování TMS konfigurace) to the MONET terminal.
    /// </summary>
    public async Task<MonetTmsCallResponse?> SendTmsCallRequest(CancellationToken cancellationToken = default)
    {
        // Same pattern as the handshake, under Options.TmsTimeout.
        return (MonetTmsCallResponse?)await SendWithTimeoutAsync(new MonetTmsCallRequest(), Options.TmsTimeout, cancellationToken);
    }

    /// <summary>
    /// Asynchronously sends a maintenance TMS callup request to the MONET terminal.
    /// </summary>
    public async Task<MonetTmsCallResponse?> SendMaintenanceTmsCallRequest(CancellationToken cancellationToken = default)
    {
        // Differs from SendTmsCallRequest only by the true flag passed to the request.
        return (MonetTmsCallResponse?)await SendWithTimeoutAsync(new MonetTmsCallRequest(true), Options.TmsTimeout, cancellationToken);
    }

    /// <summary>
    /// Adds an overall deadline for the whole exchange on top of SendRequest's per-packet timers,
    /// and demands result code 0 even though SendRequest already accepts 0 to 10.
    /// </summary>
    private async Task<MonetMessage?> SendWithTimeoutAsync(MonetMessage request, TimeSpan timeout, CancellationToken cancellationToken)
    {
        using var timeoutCts = new CancellationTokenSource(timeout);
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token);
        try
        {
            var response = await SendRequest(request, linkedCts.Token);
            if (response!.ResponseCode != 0)
                throw new MonetException(response.ResponseCode, response.ResponseMessage);
            return response;
        }
        catch (OperationCanceledException) when (timeoutCts.IsCancellationRequested && !cancellationToken.IsCancellationRequested)
        {
            throw new MonetTimeoutException();
        }
    }

    /// <summary>
    /// Pokusí se přerušit probíhající transakci na terminálu a vrátí výsledek přerušení.
    /// </summary>
    public async Task<MonetAbortResult> AbortTransactionAsync(MonetTransactionContext transactionContext, CancellationToken cancellationToken = default)
    {
        if (transactionContext == null) throw new ArgumentNullException(nameof(transactionContext));

        lock (_stateLock)
        {
            // A context that is no longer abortable is answered locally, without contacting the
            // terminal, and reports whether it had already completed.
            if (!transactionContext.JeZrusitelna)
            {
                return new MonetAbortResult
                {
                    WasAccepted = false,
                    TransactionWasAlreadyCompleted = transactionContext.State == MonetTransactionState.Completed,
                    ResponseMessage = $"Transakci nelze přerušit, je ve stavu {transactionContext.State}."
                };
            }
        }

        // A zero wait makes this a try-acquire; a second abort running at the same time is refused
        // instead of queued.
        if (!await _abortGate.WaitAsync(0, cancellationToken))
        {
            return new MonetAbortResult
            {
                WasAccepted = false,
                ResponseMessage = "Přerušení této transakce už právě probíhá."
            };
        }

        try
        {
            // This timeout bounds the whole abort exchange, while SendRequest's per-packet timers
            // still apply inside it.
            using var abortTimeoutCts = new CancellationTokenSource(Options.AbortTimeout);
            using var linkedAbortCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, abortTimeoutCts.Token);
            var request = new MonetAbortRequest(transactionContext);
            try
            {
                // The original transaction's timestamp and terminal ID are reused; a null ID falls
                // back to the ID learned by this instance.
                var response = await SendRequest(
                    request,
                    linkedAbortCts.Token,
                    transactionContext.TransactionTimestamp,
                    transactionContext.TerminalId);

                // A reply whose type differs from the abort request is the outcome of the original
                // transaction. Code -1 marks the context Accounting and the abort accepted; any
                // other code marks it Completed and already done.
                if (response != null && response.MessageType != request.MessageType)
                {
                    var odvolano = response.ResponseCode == -1;
                    lock (_stateLock)
                    {
                        // An abort that already set Cancelled is not overridden here.
                        if (transactionContext.State != MonetTransactionState.Cancelled)
                            transactionContext.State = odvolano ? MonetTransactionState.Accounting : MonetTransactionState.Completed;
                    }
                    return new MonetAbortResult
                    {
                        WasAccepted = odvolano,
                        TransactionWasAlreadyCompleted = !odvolano,
                        ResponseCode = response.ResponseCode.ToString(),
                        ResponseMessage = response.ResponseMessage
                    };
                }

                // A same-type reply counts as accepted unless the transaction's own SendRequest
                // finished first and marked the context Completed. Setting Cancelled here also
                // stops that completion handler from overwriting the state later.
                lock (_stateLock)
                {
                    if (transactionContext.State == MonetTransactionState.Completed)
                    {
                        return new MonetAbortResult
                        {
                            WasAccepted = false,
                            TransactionWasAlreadyCompleted = true,
                            ResponseCode = response?.ResponseCode.ToString(),
                            ResponseMessage = response?.ResponseMessage
                        };
                    }
                    transactionContext.State = MonetTransactionState.Cancelled;
                }
                return new MonetAbortResult
                {
                    WasAccepted = true,
                    TransactionWasAlreadyCompleted = false,
                    ResponseCode = response?.ResponseCode.ToString(),
                    ResponseMessage = response?.ResponseMessage
                };
            }
            catch (OperationCanceledException) when (abortTimeoutCts.IsCancellationRequested && !cancellationToken.IsCancellationRequested)
            {
                // Expiry of the abort timer becomes a refused result rather than an exception,
                // while the caller's cancellation still propagates.
                return new MonetAbortResult
                {
                    WasAccepted = false,
                    TransactionWasAlreadyCompleted = false,
                    ResponseMessage = "Terminál na žádost o přerušení neodpověděl v časovém limitu."
                };
            }
            catch (MonetException ex)
            {
                // A terminal error code becomes a refused result; code -22 gets a fixed message
                // saying no transaction is in progress.
                bool uzDokoncena;
                lock (_stateLock)
                {
                    uzDokoncena = transactionContext.State == MonetTransactionState.Completed;
                }
                var unexpected = ex.ErrorCode == -22;
                return new MonetAbortResult
                {
                    WasAccepted = false,
                    TransactionWasAlreadyCompleted = uzDokoncena,
                    ResponseCode = ex.ErrorCode.ToString(),
                    ResponseMessage = unexpected ? "Terminál hlásí, že žádná transakce neprobíhá (už doběhla, nebo nikdy nezačala)." : ex.Message
                };
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                // Any other failure is logged and returned as a refused result;
                // OperationCanceledException is excluded so the caller's cancellation still
                // propagates.
                Torravio.Framework.SupervisorCore.LogException(ex);
                return new MonetAbortResult
                {
                    WasAccepted = false,
                    TransactionWasAlreadyCompleted = false,
                    ResponseMessage = ex.Message
                };
            }
        }
        finally
        {
            // Runs on every path after the gate was taken, so the next abort can acquire it.
            _abortGate.Release();
        }
    }

    /// <summary>Releases the network resources associated with the terminal.</summary>
    public void Dispose()
    {
        // Disposes whatever transport exists; after this, any further call to the stream fails.
        _tcpClient?.Dispose();
        _networkStream?.Dispose();
        _abortGate?.Dispose();
        GC.SuppressFinalize(this);
    }

    // ---- IPlatebniTerminal ----

    /// <summary>MONET podporuje vrácení peněz.</summary>
    public bool PodporujeVraceniPenez => true;

    /// <summary>
    /// The sale result is rejected with code 103 when there is no reply, when the amount is missing
    /// although code 10 or field B is present, or when the amount is zero or less, or above the
    /// requested sum. Requesting 100 and receiving 150 throws; a missing amount with neither
    /// condition passes.
    /// </summary>
    async Task<PlatebniOdpoved> IPlatebniTerminal.Prodej(decimal castka, string variabilniSymbol, string ecrIdentifier, CancellationToken cancellationToken)
    {
        var odpoved = await SendSaleRequest(castka, variabilniSymbol, ecrIdentifier, cancellationToken);
        // Autorizovaná částka musí být kladná a nesmí převýšit požadovanou částku.
        if (odpoved == null || (odpoved.Amount == null && (odpoved.ResponseCode == 10 || odpoved.Fields.ContainsKey("B"))) || odpoved.Amount <= 0 || odpoved.Amount > castka)
            throw new MonetException(103, "Terminál vrátil neplatnou autorizovanou částku. Výsledek platby ověřte pomocí poslední transakce (T82).");
        // When the reply carries no amount, the requested amount is reported instead.
        return new PlatebniOdpoved
        {
            AutorizacniKod = odpoved?.AuthorizationCode,
            CisloKarty = odpoved?.CardNumber,
            IdTransakce = odpoved?.SequenceId,
            ReferenceProStorno = odpoved?.AuthorizationCode,
            Castka = odpoved?.Amount ?? castka,
            VerifySignature = odpoved?.VerifySignature ?? false,
            StavKod = odpoved?.ResponseCodeStr,
            StavPopis = odpoved?.ResponseMessage
        };
    }

    /// <summary>
    /// Only the signature flag is carried over from the reversal reply.
    /// </summary>
    async Task<PlatebniOdpoved> IPlatebniTerminal.Storno(decimal castka, string ecrIdentifier, string autorizacniKod, CancellationToken cancellationToken)
    {
        var odpoved = await SendReversalRequest(castka, ecrIdentifier, autorizacniKod, cancellationToken);

        return new PlatebniOdpoved { VerifySignature = odpoved?.VerifySignature ?? false };
    }

    async Task<PlatebniOdpoved> IPlatebniTerminal.Vraceni(decimal castka, string ecrIdentifier, CancellationToken cancellationToken)
    {
        // Maps authorization code, card number and signature flag; a null reply yields an answer
        // with empty fields and no signature.
        var odpoved = await SendRefundRequest(castka, ecrIdentifier, cancellationToken);
        return new PlatebniOdpoved
        {
            AutorizacniKod = odpoved?.AuthorizationCode,
            CisloKarty = odpoved?.CardNumber,
            VerifySignature = odpoved?.VerifySignature ?? false
        };
    }

    async Task<PlatebniOdpoved> IPlatebniTerminal.Uzaverka(string ecrIdentifier, CancellationToken cancellationToken)
    {
        var odpoved = await SendCloseTotalsRequest(ecrIdentifier, cancellationToken);

        // Only the signature flag is carried over from the batch-closing reply.
        return new PlatebniOdpoved { VerifySignature = odpoved?.VerifySignature ?? false };
    }

    async Task<PlatebniOdpoved> IPlatebniTerminal.Abort(string ecrIdentifier, CancellationToken cancellationToken)
    {
        // The abort needs the current context, and its ECR identifier must match exactly, case
        // included; otherwise it fails before contacting the terminal.
        var context = CurrentTransaction;
        if (context == null || !string.Equals(context.EcrIdentifier, ecrIdentifier, StringComparison.Ordinal))
            throw new InvalidOperationException("Není k dispozici kontext probíhající transakce na tomto terminálovém spojení, kterou by šlo přerušit.");
        var vysledek = await AbortTransactionAsync(context, cancellationToken);
        // A refused abort is turned into MonetException with code 0, with a message chosen by
        // whether the transaction had already completed.
        if (!vysledek.WasAccepted)
            throw new MonetException(0, vysledek.TransactionWasAlreadyCompleted
                ? "Operace na terminálu už mezitím proběhla, přerušit ji nešlo."
                : vysledek.ResponseMessage ?? "Terminál přerušení nepotvrdil.");
        return new PlatebniOdpoved { VerifySignature = false };
    }

    /// <summary>
    /// Reads field B with the current culture and divides by 100, so "12345" gives 123.45; a
    /// missing or unparseable field gives null.
    /// </summary>
    private static decimal? CastkaZPole(MonetMessage? response)
    {
        if (response != null &&
            response.Fields.TryGetValue("B", out var v) &&
            decimal.TryParse(v, out var minorUnits))
            return minorUnits / 100m;
        return null;
    }

    async Task<PlatebniOdpoved> IPlatebniTerminal.OpakovatPosledni(string ecrIdentifier, CancellationToken cancellationToken)
    {
        MonetMessage? zprava;
        try
        {
            zprava = await RepeatLastMessage(ecrIdentifier, cancellationToken);
        }
        catch (MonetException ex) when (ex.ErrorCode == -22)
        {
            return new PlatebniOdpoved { VerifySignature = false, StavKod = ex.ErrorCode.ToString(), StavPopis = "Terminál nemá žádnou poslední transakci k dispozici." };
        }

        // Sale and refund replies are mapped from their typed properties; the amount always comes
        // from field B.
        if (zprava is MonetSaleResponse prodej)
            return new PlatebniOdpoved
            {
                AutorizacniKod = prodej.AuthorizationCode,
                CisloKarty = prodej.CardNumber,
                IdTransakce = prodej.SequenceId,
                ReferenceProStorno = prodej.AuthorizationCode,
                VerifySignature = prodej.VerifySignature,
                StavKod = prodej.ResponseCodeStr,
                StavPopis = prodej.ResponseMessage,
                Castka = CastkaZPole(prodej)
            };

        if (zprava is MonetRefundResponse vraceni)
            return new PlatebniOdpoved
            {
                AutorizacniKod = vraceni.AuthorizationCode,
                CisloKarty = vraceni.CardNumber,
                VerifySignature = vraceni.VerifySignature,
                StavKod = vraceni.ResponseCodeStr,
                StavPopis = vraceni.ResponseMessage,
                Castka = CastkaZPole(vraceni)
            };

        // Any other message type is mapped from raw fields F, P and i, each null when absent.
        if (zprava != null)
        {
            zprava.Fields.TryGetValue("F", out var auth);
            zprava.Fields.TryGetValue("P", out var pan);
            zprava.Fields.TryGetValue("i", out var seq);
            return new PlatebniOdpoved
            {
                AutorizacniKod = auth,
                CisloKarty = pan,
                IdTransakce = seq,
                VerifySignature = zprava.VerifySignature,
                StavKod = zprava.ResponseCodeStr,
                StavPopis = zprava.ResponseMessage,
                Castka = CastkaZPole(zprava)
            };
        }

        // Reached only when RepeatLastMessage returned null.
        return new PlatebniOdpoved { VerifySignature = false };
    }

    /// <summary>
    /// Matches FS, then P, then one or more digits, and captures the digits for MaskCitlivychUdaju.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex PanFieldPattern =
        new($"{System.Text.RegularExpressions.Regex.Escape(MonetProtocol.FS.ToString())}P(\\d+)",
            System.Text.RegularExpressions.RegexOptions.Compiled);
}
