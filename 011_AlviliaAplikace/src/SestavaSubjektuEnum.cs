namespace Alvilia.Aplikace
{
    /// <summary>
    /// Vyjmenovává seznam předdefinovaných sestav (filtr, řazení) , které jsou implementovány na straně WCF.
    /// </summary>
    public enum SestavaSubjektuEnum
    {
        /// <summary>
        /// Each value is a separate power of two, so several report kinds can be combined in one
        /// integer with a bitwise OR.
        /// </summary>
        Firma = 1,
        OsobyFirmy = 2,
        PobockyFirmy = 4,
        Pobocka = 8,
        OsobyPobocky = 16,
        FirmaPobocky = 32,
        Osoba = 64,
        FirmaOsoby = 128,
        VsechnySubjekty = 255,
    }
}
