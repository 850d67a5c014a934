/*
 * Holds a name and its abbreviation. The one-argument constructor and the implicit conversion from
 * string both reuse the name as the abbreviation.
 */
namespace Alvilia.Aplikace
{
    public class PopisNazvu
    {
        public static implicit operator PopisNazvu(string nazev)
        {
            return new PopisNazvu(nazev);
        }

        public PopisNazvu(string nazev, string zkratka)
        {
            Nazev = nazev;
            Zkratka = zkratka;
        }

        public PopisNazvu(string nazev)
        {
            Nazev = nazev;
            Zkratka = nazev;
        }

        public string Nazev { get; set; }
        public string Zkratka { get; set; }
    }
}
