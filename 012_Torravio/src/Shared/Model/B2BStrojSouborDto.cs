namespace Torravio.Shared.Model;

/// <summary>
/// Jeden soubor (fotka) ve fotogalerii stroje.
/// Jen Oid + název + metadata, bajty se stahují samostatně.
/// </summary>
public sealed record B2BStrojSouborDto(int Oid, string Nazev, string Pripona, long Velikost)
{
    /// <summary>
    /// Relative address built from Oid alone, e.g. Oid 42 gives "api/fotogalerie/soubor/42".
    /// </summary>
    public string StahnoutUrl => $"api/fotogalerie/soubor/{Oid}";
}
