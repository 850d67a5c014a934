/*
 * Registers the task for settling returned advances: it sets the caption and, each time the
 * framework asks for its form, creates a new FormUlohaZapocetZalohVystavenych.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using static Torravio.Framework.SupervisorCore;
using System.Reflection.Emit;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class UlohaZapocetZalohVystavenych : Uloha
    {
        public UlohaZapocetZalohVystavenych() : base()
        {
            Caption = "Vyrovnání vrácených záloh";
        }

        protected override object GetFormInternal()
        {
            return new FormUlohaZapocetZalohVystavenych();
        }


    }
}
