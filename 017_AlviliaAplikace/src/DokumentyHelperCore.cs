namespace Alvilia.Aplikace
{
    /// <summary>
    /// Přístup k práci s dokumenty (nahrání, stažení a přehrání souborů ve složkách objektů); implementaci
    /// zaregistruje platforma (desktop: <c>DokumentyHelper</c>, mobil: <see cref="DokumentyImplementaceCore"/>).
    /// </summary>
    public static class DokumentyHelperCore
    {
        public static IAXDokumentyImplementace Implementace { get; set; }
    }
}
