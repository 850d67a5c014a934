/*
 * Filter for Doklad that keeps documents whose Subjekt Oid is among the Oids selected in the
 * calling control.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladySubjektuAkce : PojmenovanaAkceVazby<Doklad>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            var zoids = DejOidVybranychDatVolajicihoPrvku();
            return new InOperator("Subjekt.Oid", zoids);

        }
    }
}
