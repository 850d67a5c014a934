/*
 * Seven values spaced by ten, 0 to 50, plus 90. Zaevidováno (0) is the default.
 */
namespace Alvilia.Aplikace
{
    public enum SystemovyStavVyrobniZakazkyEnum
    {
        Zaevidováno = 0,
        Přijato = 10,
        Naplánováno = 20,
        Ve_výrobě = 30,
        Vyrobeno = 40,
        Uzavřeno = 50,
        Stornováno = 90,
    }
}
