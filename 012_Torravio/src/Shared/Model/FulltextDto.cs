using System.Diagnostics.CodeAnalysis;

namespace Torravio.Shared.Model;

/// <summary>
/// Jeden jemný údaj pro skupinu "Karty nalezených záznamů" ve fulltextu.
/// </summary>
public sealed record FulltextUdajDto
{
	/// <summary>
	/// Popisek - třeba u karty dokladu Název dokumentu = "Vystavený"
	/// </summary>
	public required string Popisek { get; init; }

	/// <summary>
	/// Hodnota - třeba u karty dokladu "Vystavený" = "15. 10. 2026"
	/// </summary>
	public required string Hodnota { get; init; }

	/// <summary>
	/// Volitelná CSS třída ikony protějšku hodnoty ("fa-solid fa-clock").
	/// </summary>
	public string? Ikona { get; init; }

	/// <summary>
	/// Pořadí jednotlivých zleva do prava.
	/// </summary>
	public int Radek { get; init; }
}

/// <summary>
/// Ikony skupin nalezených záznamů ve fulltextu. Protože jsou známy druhy výsledků,
/// nemá smysl, aby si každý komponent tahal ikony z reflexí.
/// </summary>
public static class FulltextIkony
{
	/// <summary>
	/// Dodej CSS třídní řetězec ikony pro daný druh výsledků fulltextu.
	/// </summary>
	public static string Dej(FulltextDruhEnum druh)
	{
		// Maps each result kind to its Font Awesome class, so every group of one kind gets the
		// same icon without each component looking it up. Any kind not listed here, including
		// values added to the enum later or an undefined cast value, falls through to the generic
		// document icon rather than throwing, so a new kind still renders but silently shares that
		// icon until it gets its own arm. The regular style is used for the building, calendar and
		// fallback icons, and the solid style for the rest, so both style prefixes must be
		// available on the page.
		return druh switch
		{
			FulltextDruhEnum.Navigace => "fa-solid fa-compass",
			FulltextDruhEnum.Doklad => "fa-solid fa-file-invoice",
			FulltextDruhEnum.Subjekt => "fa-regular fa-building",
			FulltextDruhEnum.Produkt => "fa-solid fa-cube",
			FulltextDruhEnum.Zakazka => "fa-solid fa-briefcase",
			FulltextDruhEnum.Aktivita => "fa-regular fa-calendar-check",
			FulltextDruhEnum.Saldokonto => "fa-solid fa-scale-balanced",
			_ => "fa-regular fa-file-lines"
		};
	}
}

/// <summary>
/// Skupina nalezených záznamů ve fulltextu jako třeba "Doklady" s jejích 34
/// nalezenými exempláři. Mění se podle toho, jak obsáhlé je samotné hledání.
/// </summary>
public sealed record FulltextSkupinaDto
{
	/// <summary>
	/// Strojní značka skupiny z <see cref="KlicNavigace"/> nebo druh tabulky.
	/// </summary>
	public required string Klic { get; init; }

	/// <summary>
	/// Nazev skupiny k zobrazení.
	/// </summary>
	public required string Nazev { get; init; }

	/// <summary>
	/// Počet nalezených záznamů ve skupině.
	/// </summary>
	public int Pocet { get; init; }

	/// <summary>
	/// CSS třída ikony skupiny.
	/// </summary>
	public string? Ikona { get; init; }

	/// <summary>
	/// Druh věcí, o které jde.
	/// </summary>
	public FulltextDruhEnum Druh { get; init; }

	/// <summary>
	/// Je skupina navigace nebo zde nalezený obsah aplikace.
	/// </summary>
	public bool JeNavigace { get; init; }

	/// <summary>
	/// Jednotlivé nalezené záznamy s daty k zobrazení.
	/// </summary>
	public IReadOnlyList<FulltextPolozkaDto> Polozky { get; init; }

	/// <summary>
	/// Navigační skupina má <see cref="Klic"/> takhle pevný. Komponent, která
	/// vyhledávání provádí, s ní dál pracuje nezávisle na konkrétním jazyce.
	/// </summary>
	public const string KlicNavigace = "navigace";
}
