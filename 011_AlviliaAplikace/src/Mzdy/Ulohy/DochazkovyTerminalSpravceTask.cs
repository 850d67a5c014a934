/*
 * Menu task named "DochazkovyTerminalSpravceTask" that opens the administrator attendance terminal
 * and passes itself to that form.
 */
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Mzdy.Ulohy
{
    public class DochazkovyTerminalSpravceTask : Uloha
    {
        public DochazkovyTerminalSpravceTask() : base()
        {
            this.Name = "DochazkovyTerminalSpravceTask";
            this.Caption = "Docházkový terminál správce";
        }
        protected override object GetFormInternal()
        {
            return new DochazkovyTerminalSpravceForm(this);
        }


    }
}
