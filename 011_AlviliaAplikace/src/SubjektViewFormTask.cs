/*
 * A task captioned "Subjekty" that returns a new FormKniha form over the Subjekt type, passing
 * itself to the form.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class SubjektViewFormTask : Uloha
    {
        public SubjektViewFormTask()
        {
            Name = "SubjektViewFormTask";
            Caption = "Subjekty";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<Subjekt>(this);
        }
    }
}
