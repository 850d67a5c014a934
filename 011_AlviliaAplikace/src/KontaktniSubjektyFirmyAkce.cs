/*
 * Lists links whose Firma is among the caller's selected keys, excluding links whose Nadsubjekt
 * DataInfo name is "Osoba".
 */
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    public class KontaktniSubjektyFirmyAkce : PojmenovanaAkceVazby<VazbaOsoby>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Firma.Oid", DejKliceVybranychDatVolajicihoPrvku()) &
                (new BinaryOperator("Nadsubjekt.DataInfo.Name", "Osoba").Not());
        }
    }
}
