namespace Torravio.Framework
{
	/// <summary>
	/// Member names shared by a caption and the member it names (ZakonnaSrazkaZeMzdy passes each both to
	/// AXBindable and to Get/SetMemberValue, so each is the property's name).
	/// </summary>
	public static class AXConst
	{
		public const string ZAK_SRA_KOD = "Kod";
		public const string ZAK_SRA_NAZEV = "Nazev";
		public const string ZAK_SRA_KOD_PRIJEMCE = "KodPrijemce";
		public const string ZAK_SRA_PRIJEMCE = "Prijemce";
		public const string ZAK_SRA_BU = "BU";
		public const string ZAK_SRA_VARIABILNI_SYMBOL = "VariabilniSymbol";
		public const string ZAK_SRA_KONSTANTNI_SYMBOL = "KonstantniSymbol";
		public const string ZAK_SRA_SPECIFICKY_SYMBOL = "SpecifickySymbol";
		public const string ZAK_SRA_POZNAMKY = "Poznamka";
		public const string ZAK_SRA_IDDATOVE_SCHRANKY = "IDDatoveSchranky";
	}
}
