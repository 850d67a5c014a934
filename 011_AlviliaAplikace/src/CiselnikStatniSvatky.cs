/*
 * Registers the task that opens a generic code-list form over StatniSvatek records, captioned as
 * public holidays.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class CiselnikStatniSvatky : Uloha
    {
        public CiselnikStatniSvatky()
        {
            Name = "CiselnikStatniSvatky";
            Caption = "Státní svátky";
        }

        protected override object GetFormInternal()
        {
            return new Forms.FormCiselnik<StatniSvatek>();
        }
    }
}
