/*
 * Immutable record of three read-only lists plus StrojeCelkem, a count that is independent of
 * Stroje.
 */
using System.Collections.Generic;

namespace Torravio.Shared.Model;

public sealed record B2BNastenkaDto(
    IReadOnlyList<B2BMetricTileDto> Dlazdice,
    IReadOnlyList<B2BStrojRowDto> Stroje,
    int StrojeCelkem,
    IReadOnlyList<B2BActivityDto> Aktivita);
