/*
 * A task with a fixed caption that supplies its form through GetFormInternal.
 */
namespace Alvilia.Aplikace
{
    public class UlohaVypisEvidenceOdpady : Uloha
    {
        public UlohaVypisEvidenceOdpady()
        {
            Caption = "Export evidence odpadů";
        }

        protected override object GetFormInternal()
        {
            // Each call builds a new form instance and passes null to its constructor.
            return new FormUlohaVypisEvidenceOdpady(null);
        }
    }
}
