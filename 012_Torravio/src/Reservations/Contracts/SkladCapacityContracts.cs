/*
 * Records for capacity snapshots: a request carries a SkupinaSkladu, resource ids and a date
 * range, and a response carries a start date, a day count and per-resource usage rows.
 */
namespace Reservations.Contracts;

public sealed record SparseUsageRowDto(
    Guid ResourceId,
    ushort[] DayIndexes,
    short[] UsedValues);

public sealed record UsagePayloadDto(
    CapacityPayloadFormat Format,
    IReadOnlyList<SparseUsageRowDto> Rows);

public sealed record SnapshotRequestDto(
    string SkupinaSkladu,
    Guid[] ResourceIds,
    DateTime DateFrom,
    DateTime DateTo);

public sealed record SnapshotResponseDto(
    DateTime DateFrom,
    int DayCount,
    UsagePayloadDto Usage);

public sealed record ReservationChangedEventDto(
    string SkupinaSkladu,
    Guid[] ResourceIds);
