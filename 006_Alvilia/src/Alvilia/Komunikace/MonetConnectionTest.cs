/*
 * Checks that a payment terminal can be reached by opening a connection and sending one handshake
 * with the register identifier. It reports the outcome as a status plus a Czech message instead of
 * throwing. A single timeout, HandshakeTimeout from the options, covers both connecting and the
 * handshake through a token linked with the caller's. Transport failures map to Unavailable or
 * ConnectionRefused, and MonetException errors to ProtocolError or TerminalError. Cancellation by
 * the caller still propagates.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Alvilia.Komunikace
{
    public sealed class MonetAbortResult
    {
        public bool WasAccepted { get; init; }
        public bool TransactionWasAlreadyCompleted { get; init; }
        public string ResponseCode { get; init; }
        public string ResponseMessage { get; init; }
        public string RawResponse { get; init; }
    }

    public sealed class MonetConnectionTestResult
    {
        public MonetConnectionStatus Status { get; init; }
        public string TerminalId { get; init; }
        public string Message { get; init; }
    }

    public static class MonetConnectionTest
    {
        public static async Task<MonetConnectionTestResult> TestAsync(
            string ipAddress,
            string port,
            string ecrIdentifier,
            MonetOptions options = null,
            CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            options = options ?? MonetOptions.Default;

            using CancellationTokenSource timeoutCts =
                new CancellationTokenSource(options.HandshakeTimeout);
            using CancellationTokenSource linkedCts =
                CancellationTokenSource.CreateLinkedTokenSource(
                    timeoutCts.Token,
                    cancellationToken);

            // The linked token cancels when either the timeout elapses or the caller cancels.
            // Connecting and the handshake both use it, so the limit covers their combined time.
            try
            {
                using MonetTerminal terminal = await MonetTerminal.VytvorAsync(
                    ipAddress,
                    port,
                    options,
                    linkedCts.Token);

                MonetHandshakeResponse response = await terminal
                    .SendHandshakeRequest(ecrIdentifier, linkedCts.Token);

                // The terminal id from the reply header is trimmed of surrounding whitespace
                // before being reported.
                return new MonetConnectionTestResult
                {
                    Status = MonetConnectionStatus.Success,
                    TerminalId = response.Header.TerminalId.Trim(),
                    Message = "Spojení a handshake proběhly úspěšně."
                };
            }
            catch (OperationCanceledException)
                when (timeoutCts.IsCancellationRequested &&
                      !cancellationToken.IsCancellationRequested)
            {
                // Reached only through the filter above, when the timeout fired and the caller had
                // not cancelled; a caller cancellation is not caught and reaches the caller as
                // OperationCanceledException.
                return Failure(
                    MonetConnectionStatus.Unavailable,
                    "Terminál není dostupný nebo vypršel časový limit.");
            }
            catch (MonetTimeoutException)
            {
                return Failure(
                    MonetConnectionStatus.Unavailable,
                    "Terminál neodpověděl v časovém limitu.");
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                // Only a refused connection gets its own status; every other socket error counts
                // as Unavailable, with the socket message appended.
                return Failure(
                    ex.SocketErrorCode == System.Net.Sockets.SocketError.ConnectionRefused
                        ? MonetConnectionStatus.ConnectionRefused
                        : MonetConnectionStatus.Unavailable,
                    ex.SocketErrorCode == System.Net.Sockets.SocketError.ConnectionRefused
                        ? "Terminál odmítl TCP spojení."
                        : "Terminál není dostupný: " + ex.Message);
            }
            catch (System.IO.IOException ex)
            {
                return Failure(
                    MonetConnectionStatus.Unavailable,
                    "Spojení s terminálem bylo přerušeno: " + ex.Message);
            }
            catch (MonetException ex)
            {
                // MonetProtocolException and error codes 103, 106 and 107 count as protocol
                // errors; any other MonetException is reported as a terminal error.
                bool isProtocolError =
                    ex is MonetProtocolException ||
                    ex.ErrorCode == 103 ||
                    ex.ErrorCode == 106 ||
                    ex.ErrorCode == 107;

                return Failure(
                    isProtocolError
                        ? MonetConnectionStatus.ProtocolError
                        : MonetConnectionStatus.TerminalError,
                    (isProtocolError
                        ? "Protokolová chyba: "
                        : "Chyba odpovědi terminálu: ") + ex.Message);
            }
        }

        /// <summary>
        /// Failures carry no TerminalId; it stays null.
        /// </summary>
        private static MonetConnectionTestResult Failure(
            MonetConnectionStatus status,
            string message)
        {
            return new MonetConnectionTestResult
            {
                Status = status,
                Message = message
            };
        }
    }
}
