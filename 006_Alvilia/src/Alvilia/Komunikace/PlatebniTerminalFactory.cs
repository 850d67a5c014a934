/*
 * Turns a protocol name into the matching payment terminal: GPE and MONET terminals are reached by
 * IP address and port, the cloud POS one by login, secret and currency. Each entry point
 * normalizes the name the same way, so ' monet ' selects MONET, and null becomes empty and is
 * rejected. The async path lets GPE and MONET terminals run their own async creation with the
 * cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
namespace Alvilia.Komunikace;

public static class PlatebniTerminalFactory
{
    public const string ProtokolGpe = "GPE";

    public const string ProtokolMonet = "MONET";

    public const string ProtokolComgateCloudPos = "CLOUDPOS";

    public static IPlatebniTerminal Vytvor(string protokol, string ipAddress, string port)
    {
        // Passes null login, secret and currency, which only the cloud POS terminal uses.
        return Vytvor(protokol, ipAddress, port, login: null, secret: null, mena: null);
    }

    public static IPlatebniTerminal Vytvor(
        string protokol,
        string ipAddress,
        string port,
        string login,
        string secret,
        string mena)
    {
        return (protokol ?? "").Trim().ToUpperInvariant() switch
        {
            ProtokolGpe => new GpeTerminal(ipAddress, port),
            ProtokolMonet => new MonetTerminal(ipAddress, port),
            ProtokolComgateCloudPos => new ComgateCloudPosTerminal(login, secret, mena),
            _ => throw new NotSupportedException($"Nepodporovaný protokol platebního terminálu: '{protokol}'."),
        };
    }

    public static Task<IPlatebniTerminal> VytvorAsync(string protokol, string ipAddress, string port,
        CancellationToken cancellationToken = default)
    {
        return VytvorAsync(protokol, ipAddress, port, login: null, secret: null, mena: null, cancellationToken);
    }

    public static Task<IPlatebniTerminal> VytvorAsync(
        string protokol,
        string ipAddress,
        string port,
        string login,
        string secret,
        string mena,
        CancellationToken cancellationToken = default)
    {
        // Not async, so an unknown protocol throws at the call rather than in the returned task.
        switch ((protokol ?? "").Trim().ToUpperInvariant())
        {
            case ProtokolGpe:
                return VytvorGpeAsync(ipAddress, port, cancellationToken);
            case ProtokolMonet:
                return VytvorMonetAsync(ipAddress, port, cancellationToken);
            case ProtokolComgateCloudPos:
                // The cloud POS terminal is built synchronously, so cancellation is checked once
                // before building.
                cancellationToken.ThrowIfCancellationRequested();
                return Task.FromResult<IPlatebniTerminal>(new ComgateCloudPosTerminal(login, secret, mena));
            default:
                throw new NotSupportedException($"Nepodporovaný protokol platebního terminálu: '{protokol}'.");
        }
    }

    private static async Task<IPlatebniTerminal> VytvorGpeAsync(
        string ipAddress,
        string port,
        CancellationToken cancellationToken)
    {
        return await GpeTerminal.VytvorAsync(ipAddress, port, cancellationToken);
    }

    private static async Task<IPlatebniTerminal> VytvorMonetAsync(
        string ipAddress,
        string port,
        CancellationToken cancellationToken)
    {
        return await MonetTerminal.VytvorAsync(ipAddress, port, cancellationToken: cancellationToken);
    }

    /// <summary>
    /// True only for MONET and CLOUDPOS after the same normalization; GPE, null and unknown names
    /// give false.
    /// </summary>
    public static bool PodporujeVraceniPenez(string protokol)
    {
        var normalizovany = (protokol ?? "").Trim().ToUpperInvariant();
        return normalizovany == ProtokolMonet || normalizovany == ProtokolComgateCloudPos;
    }
}
