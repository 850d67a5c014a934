/*
 * Defines a task whose form comes from GetFormInternal, which creates a new FormSestavaPrehledMezd
 * on each call.
 */
using System.Drawing.Printing;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaPrehledMezd : Uloha
    {
        protected override object GetFormInternal()
        {
            return new FormSestavaPrehledMezd();
        }
    }

}
