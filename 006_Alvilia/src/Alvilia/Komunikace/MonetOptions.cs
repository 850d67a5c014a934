/*
 * Holds init-only timeouts for terminal operations; Default gives 15 s for payment, 10 s for
 * abort, 30 s for handshake and two minutes for TMS.
 */
using System;

namespace Alvilia.Komunikace;

public sealed class MonetOptions
{
    public static MonetOptions Default { get; } = new();

    public TimeSpan PaymentTimeout { get; init; } = TimeSpan.FromSeconds(15);
    public TimeSpan AbortTimeout { get; init; } = TimeSpan.FromSeconds(10);
    public TimeSpan HandshakeTimeout { get; init; } = TimeSpan.FromSeconds(30);
    public TimeSpan TmsTimeout { get; init; } = TimeSpan.FromMinutes(2);
}
