/*
 * Registers the task that opens a generic code-list form over TypPrichodOdchod records, captioned
 * as attendance types.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class CiselnikTypPrichodOdchod : Uloha
    {
        public CiselnikTypPrichodOdchod()
        {
            Name = "CiselnikTypPrichodOdchod";
            Caption = "Typy docházky";
        }


        protected override object GetFormInternal()
        {
            return new Forms.FormCiselnik<TypPrichodOdchod>();
        }
    }
}
