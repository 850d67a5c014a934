namespace Alvilia.Win;

/// <summary>
/// Reprezentuje řádek v plánování dovolené (osoba nebo středisko).
/// </summary>
public class DovolenaResource
{
	public Guid Id { get; set; }
	public Guid? ParentId { get; set; }

	public int Oid { get; set; }
	public int ZamestnanecOid { get; set; }
	public int OsobniCislo { get; set; }
	public string? Jmeno { get; set; }
	public string? Stredisko { get; set; }
	public string? StrediskoKod { get; set; }
	public decimal? DovolenaDny { get; set; }
	public decimal? DovolenaNarok { get; set; }
	public DovolenaResourceTyp Typ { get; set; }

	/// <summary>
	/// Root rows with no parent yield Guid.Empty rather than null.
	/// </summary>
	public Guid Pid => ParentId ?? Guid.Empty;

	/// <summary>
	/// Třída reprezentující typ dat, ze kterého resource pochází (Subjekt nebo Stredisko).
	/// </summary>
	public Type? TypDat => Typ switch
	{
		DovolenaResourceTyp.Stredisko => typeof(Aplikace.Stredisko),
		DovolenaResourceTyp.Subjekt => typeof(Aplikace.Subjekt),
		_ => null,
	};

	/// <summary>
	/// Textová reprezentace položky
	/// </summary>
	public string ThisString
	{
		get
		{
			// A personal number of zero or less is left out, so only the name is shown.
			if (Typ == DovolenaResourceTyp.Subjekt)
				return (OsobniCislo > 0)
					? OsobniCislo + " " + Jmeno
					: Jmeno!;

			// Any type other than Subjekt is labelled as a centre: code and name when the code is
			// not blank, otherwise the name alone, which may still be null.
			return (!string.IsNullOrWhiteSpace(StrediskoKod))
				? StrediskoKod + " " + Stredisko
				: Stredisko!;
		}
	}
}
