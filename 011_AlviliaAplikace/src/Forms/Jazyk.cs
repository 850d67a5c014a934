namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Texts of the forms' messages, each under the name its callers use (the name is the start
    /// of the text).
    /// </summary>
    public static class Jazyk
    {
        public static string Popis => "Popis";

        public static string Filtr_s_tímto_názven_již => "Filtr s tímto názvem již existuje.";

        public static string Doklad_blokuje_jiný_uživatel_a => "Doklad blokuje jiný uživatel a nelze jej nyní upravovat.";
    }
}
