/*
 * Task that opens a new FormZadostORocniZuctovaniZaloh each time its form is requested.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class ZadostORocniZuctovaniZaloh : Uloha
    {
        protected override object GetFormInternal()
        {
            return new FormZadostORocniZuctovaniZaloh();
        }
    }
}
