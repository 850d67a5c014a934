/*
 * Defines a task captioned "Subjekty" that opens the subject directory over all Subjekt types and
 * passes itself to the form as its task.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class CiselnikSubjektuTask : Uloha
    {
        public CiselnikSubjektuTask()
        {
            this.Name = nameof(CiselnikSubjektuTask);
            this.Caption = "Subjekty";
        }

        protected override object GetFormInternal()
        {
            return new AdresarSubjektuForm<Subjekt>(this);
        }
    }
}
