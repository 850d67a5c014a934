/*
 * Registers the Logy přihlášení task, which opens a generic book form listing LogPrihlaseni
 * records.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
namespace Alvilia.Aplikace
{
    public class LogyPrihlaseni : Uloha
    {
        public LogyPrihlaseni() 
        {
            Name = "LogyPrihlaseni";
            Caption = "Logy přihlášení";
        }
        protected override object GetFormInternal()
        {
            return new FormKniha<LogPrihlaseni>();
        }
    }
}
