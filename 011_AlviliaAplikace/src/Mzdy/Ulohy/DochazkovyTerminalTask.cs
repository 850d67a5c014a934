/*
 * Menu task "Docházkový terminál" that opens the self-service attendance terminal form, passing
 * itself as the owning task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Mzdy.Ulohy
{
    public class DochazkovyTerminalTask : Uloha
    {
        public DochazkovyTerminalTask() : base()
        {
            this.Name = "DochazkovyTerminalTask";
            this.Caption = "Docházkový terminál";
        }
        protected override object GetFormInternal()
        {
            return new DochazkovyTerminalForm(this);
        }


    }
}
