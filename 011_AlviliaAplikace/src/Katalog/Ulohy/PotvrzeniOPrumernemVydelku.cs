/*
 * Task that opens a new FormPotvrzeniOPrumernemVydelku each time its form is requested.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class PotvrzeniOPrumernemVydelku : Uloha
    {
        protected override object GetFormInternal()
        {
            return new FormPotvrzeniOPrumernemVydelku();
        }
    }
}
