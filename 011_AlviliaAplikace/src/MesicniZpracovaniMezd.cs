/*
 * Payroll processing task that reports it cannot be started more than once and opens
 * MesicniZpracovaneMezdForm with itself as task.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class MesicniZpracovaniMezd : Uloha
    {
        public MesicniZpracovaniMezd()
        {
            this.Caption = "Měsíční zpracování mezd";
        }
        public override bool LzeSpustitVicekrat
        {
            get
            {
                return false;
            }
        }

        protected override object GetFormInternal()
        {
            return new MesicniZpracovaneMezdForm(this);
        }
    }
}
