/*
 * Holds document member names as compile-time string constants in one static class, so every
 * reference uses the same spelling; the class has no state or methods.
 */
namespace Alvilia.Aplikace
{
    /// <summary>
    /// Jména členů dokladu, na která se odvolávají pravidla, metadata a práva záloh
    /// (porovnávají je se jménem měněného či popisovaného členu).
    /// </summary>
    public static class _PopisaneProperties
    {
        /// <summary>
        /// Each value is spelled exactly like its constant's name, so renaming a constant through a
        /// refactor leaves the string, and therefore the matched member name, unchanged.
        /// </summary>
        public const string Cislo = "Cislo";
        public const string Datum = "Datum";
        public const string DatumUhrady = "DatumUhrady";
        public const string DUZP = "DUZP";
        /// <summary>
        /// The underscore is part of the value, so only a member spelled HS_Obj matches it.
        /// </summary>
        public const string HS_Obj = "HS_Obj";
        public const string JeDanovyDoklad = "JeDanovyDoklad";
        public const string JsouCenySDPH = "JsouCenySDPH";
        public const string Mena = "Mena";
        public const string ObchodniZastupce = "ObchodniZastupce";
        public const string Objednavka = "Objednavka";
        public const string PravniSubjektJmeno = "PravniSubjektJmeno";
        public const string ProvozovnaKontaktniEmail = "ProvozovnaKontaktniEmail";
        public const string ProvozovnaKontaktniJmeno = "ProvozovnaKontaktniJmeno";
        public const string ProvozovnaKontaktniOsoba = "ProvozovnaKontaktniOsoba";
        public const string ProvozovnaKontaktniTelefon = "ProvozovnaKontaktniTelefon";
        public const string Rada = "Rada";
        public const string Subjekt = "Subjekt";
        public const string ZpusobUhrady = "ZpusobUhrady";
    }
}
