namespace Reservations.Contracts;

/// <summary>
/// Form in which a capacity snapshot carries its usage rows (the contracts define the sparse rows).
/// </summary>
public enum CapacityPayloadFormat
{
    Sparse,
}
