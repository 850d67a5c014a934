/*
 * A task whose form is a generic detail card for TypZakazky records. Each GetFormInternal call
 * builds a new card bound to this task.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class TypZakazkyDetailFormTask : Uloha
    {
        public TypZakazkyDetailFormTask()
        {
            Name = "TypZakazkyDetailFormTask";
            Caption = "Typ zakázky";
        }

        protected override object GetFormInternal()
        {
            var form = new FormKarta<TypZakazky>(this);
            return form;
        }

    }
}
