namespace Torravio.Shared.Model;

/// <summary>
/// Objekt identifikovaný svým Oid (náhledy a DTO klienta).
/// </summary>
public interface IOid
{
    int Oid { get; }
}
