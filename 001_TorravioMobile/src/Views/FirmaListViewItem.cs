/*
 * Plain data holder for one list row: an int Oid, a decimal Prodeje and string fields, with no
 * logic; Ulice, Obec and Dic have internal setters, so only this assembly assigns them.
 */
namespace Torravio.Mobile.Views
{
    internal class FirmaListViewItem
    {
        public int Oid { get; set; }
        public string Nazev { get; set; }
        public string Ico { get; set; }
        public string Adresa { get; set; }
        public string Psc { get; set; }
        public string Zeme { get; set; }
        public string Telefon { get; set; }
        public string Email { get; set; }
        public decimal Prodeje { get; set; }
        public string Web { get; set; }
        public string Ulice { get; internal set; }
        public string Obec { get; internal set; }
        public string Dic { get; internal set; }
    }
}
