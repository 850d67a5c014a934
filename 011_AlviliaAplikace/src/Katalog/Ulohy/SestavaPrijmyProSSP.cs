/*
 * Each GetFormInternal call creates a new FormSestavaPrijmyProSSP for this Uloha.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaPrijmyProSSP : Uloha
    {
        protected override object GetFormInternal()
        {
            return new FormSestavaPrijmyProSSP();
        }
    }
}
