namespace Torravio.Shared.Model;

/// <summary>
/// Sídlo uživatele pro nástěnku — město, stát a volitelné souřadnice.
/// </summary>
public sealed record NastenkaSidloDto(string Mesto, string Stat, double? Latitude, double? Longitude);

/// <summary>
/// Kompozitní přehled pro nástěnku/dashboard.
/// </summary>
public sealed record NastenkaDataDto(
	string Uzivatel,
	IReadOnlyList<NastenkaUkolDto> Ukoly,
	int UkolyAktivnichCelkem,
	int UkolyPoTerminu,
	IReadOnlyList<NastenkaUdalostDto> Udalosti,
	int UdalostiDo30Dni,
	IReadOnlyList<NastenkaPoznamkaDto> Poznamky,
	IReadOnlyDictionary<DateOnly, int> AktivitaPoDnech,
	int AktivitaCelkem,
	NastenkaSidloDto? Sidlo = null);
