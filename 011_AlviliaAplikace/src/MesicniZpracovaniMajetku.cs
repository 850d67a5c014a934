using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
namespace Alvilia.Aplikace
{
    /// <summary>
    /// Úloha pro stanovení hodnot majetku za měsíc
    /// </summary>
    public class MesicniZpracovaniMajetku : Uloha
    {

        /// <summary>
        /// Konstruktor akce <see cref="MesicniZpracovaniMajetku"/> 
        /// </summary>
        public MesicniZpracovaniMajetku() : base()
        {
            // Monthly asset closing task that sets asset values for a month.
            Caption = "Měsíční uzávěrka majetku";
        }


        /// <summary>
        /// Ne, tohle nelze spustit vícekrát
        /// </summary>
        public override bool LzeSpustitVicekrat => false;

        /// <summary>
        /// Creates the form.
        /// </summary>
        /// <returns>MesicniZpracovaniMajetkuForm.</returns>
        protected override object GetFormInternal()
        {
            // The task passes itself to the form so the form can refer back to the running task.
            return new MesicniZpracovaniMajetkuForm(this);
        }
    }
}
