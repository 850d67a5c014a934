
/*
 * Catalog task that returns a new FormPotvrzeniOExekucich form on every call.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaPotvrzeniOExekucich : Uloha
    {
        protected override object GetFormInternal()
        {
            return new FormPotvrzeniOExekucich();
        }
    }
}
