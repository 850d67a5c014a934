/*
 * Registers a task that sets its Name and Caption and, from GetFormInternal, returns a new
 * FormSestavaSaldoOperativni report form to the caller.
 */
using DevExpress.Data.Filtering;
using Torravio.Graphics;
using Torravio.Framework;
using System.Windows.Forms;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class SestavaSaldoOperativni : Uloha
    {
        #region konstruktory
        public SestavaSaldoOperativni()
        {
            this.Name = "SestavaSaldoOperetivni";
            this.Caption = "Saldokonto operativní";            
        }
        #endregion

        protected override object GetFormInternal()
        {
            return new FormSestavaSaldoOperativni();
        }
    }
}
