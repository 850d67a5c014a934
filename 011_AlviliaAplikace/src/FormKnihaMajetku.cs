/*
 * Registers a task captioned "Majetek" whose form is FormKnihaMajetku, a book form over Majetek
 * records. Its menu is generated unchanged by the base class.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class FormKnihaMajetku : FormKniha<Majetek>
    {
        public FormKnihaMajetku(AXFormTask task = null) : base(task)
        {

        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
        }

       
    }
    public class KnihaMajetku : Uloha
    {
      


        public KnihaMajetku()
        {
            Caption = "Majetek";
        }

       

        /// <summary>
        /// Vrací formulář pro tuto úlohu, pokud to má dané umožňovat
        /// </summary>
        /// <returns></returns>
        protected override object GetFormInternal()
        {
            return new FormKnihaMajetku();
        }
    }
}
