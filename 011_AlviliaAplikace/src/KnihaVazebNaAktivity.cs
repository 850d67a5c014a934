/*
 * Task that opens a generic list form over activity links, reporting Fibron as its module.
 */
using Torravio.Framework.Core;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaVazebNaAktivity : Uloha
    {
        /// <summary>
        /// Returns Fibron as the module for this task.
        /// </summary>
        public override ModulEnum Moduly => ModulEnum.Fibron;
        public KnihaVazebNaAktivity()
        {
            Caption = "Vazby na aktivity";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<VazbaAktivityNaGUID>();
        }
    }
}
