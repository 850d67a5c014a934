/*
 * Task captioned Generátor směn. Its GetFormInternal builds a UlohaGeneratorSmenForm bound to this
 * task.
 */
using Alvilia.Aplikace;
using System.Windows.Forms;
using Alvilia.Aplikce;

namespace Alvilia.Aplikce
{
    // Task pro Klasik.Aplikace/FormCore spuštění Formu pro Uloha
    public class UlohaGeneratorSmenTask : Uloha
    {
        public UlohaGeneratorSmenTask()
        {
            Caption = "Generátor směn";
        }

        protected override object GetFormInternal()
        {
            return new UlohaGeneratorSmenForm(this);
        }
    }
}
