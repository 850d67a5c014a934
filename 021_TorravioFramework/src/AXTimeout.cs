using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Torravio.Framework;

/// <summary>
/// How long one attempt of an outside call may take and how it is repeated: only an idempotent call is repeated, at
/// most <see cref="MaxAttempts"/> times, after a timeout or an error that <see cref="ShouldRetry"/> accepts, waiting
/// baseDelay, twice that, ... up to maxDelay, each wait varied by ± jitterRatio.
/// </summary>
public sealed class AXTimeoutPolicy
{
    public AXTimeoutPolicy(TimeSpan operationTimeout, AXOperationIdempotency idempotency, int maxAttempts,
        TimeSpan baseDelay, TimeSpan maxDelay, double jitterRatio, Func<Exception, bool> shouldRetry)
    {
        OperationTimeout = operationTimeout;
        Idempotency = idempotency;
        MaxAttempts = maxAttempts;
        BaseDelay = baseDelay;
        MaxDelay = maxDelay;
        JitterRatio = jitterRatio;
        ShouldRetry = shouldRetry;
    }

    public TimeSpan OperationTimeout { get; }
    public AXOperationIdempotency Idempotency { get; }
    public int MaxAttempts { get; }
    public TimeSpan BaseDelay { get; }
    public TimeSpan MaxDelay { get; }
    public double JitterRatio { get; }
    public Func<Exception, bool> ShouldRetry { get; }
}

/// <summary>Runs an outside call under an <see cref="AXTimeoutPolicy"/>.</summary>
public static class AXTimeoutExecutor
{
    private static readonly Random Nahoda = new Random();

    /// <summary>
    /// Each attempt gets a token that fires after the policy's timeout (or with the caller's token). An attempt that
    /// timed out and can't be repeated ends in a <see cref="TimeoutException"/> naming the operation and endpoint;
    /// the caller's own cancellation is never repeated.
    /// </summary>
    public static async Task<T> ExecuteAsync<T>(string operationName, string endpointDescription,
        Func<CancellationToken, Task<T>> action, AXTimeoutPolicy policy, CancellationToken cancellationToken = default)
    {
        for (int pokus = 1; ; pokus++)
        {
            using var timeoutCts = new CancellationTokenSource(policy.OperationTimeout);
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token);
            Exception chyba;
            try
            {
                return await action(linkedCts.Token).ConfigureAwait(false);
            }
            catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
            {
                chyba = timeoutCts.IsCancellationRequested && ex is OperationCanceledException
                    ? new TimeoutException($"{operationName} ({endpointDescription}): vypršel časový limit {policy.OperationTimeout}.", ex)
                    : ex;
            }

            bool opakovat = pokus < policy.MaxAttempts
                && policy.Idempotency == AXOperationIdempotency.Idempotent
                && (chyba is TimeoutException || (policy.ShouldRetry?.Invoke(chyba) ?? false));
            if (!opakovat)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(chyba).Throw();

            double cekani = Math.Min(policy.BaseDelay.TotalMilliseconds * Math.Pow(2, pokus - 1), policy.MaxDelay.TotalMilliseconds);
            lock (Nahoda)
                cekani *= 1 + policy.JitterRatio * (2 * Nahoda.NextDouble() - 1);
            await Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, cekani)), cancellationToken).ConfigureAwait(false);
        }
    }
}

/// <summary>Tells whether an error, or one it wraps, means that an outside call ran out of time.</summary>
public static class AXTimeoutClassifier
{
    public static bool IsTimeout(Exception exception)
    {
        for (var current = exception; current != null; current = current.InnerException)
        {
            if (current is TimeoutException
                || (current is WebException web && web.Status == WebExceptionStatus.Timeout)
                || (current is SocketException socket && socket.SocketErrorCode == SocketError.TimedOut))
                return true;
            if (current is AggregateException aggregate && aggregate.InnerExceptions.Count == 1)
                return IsTimeout(aggregate.InnerExceptions[0]);
        }
        return false;
    }
}
