/*
 * Named link actions that open RadekZmenaMajetku change lines filtered by the keys of the items
 * selected in the calling element. They show the lines for the selected persons, the lines of the
 * selected assets that set a responsible person, and the lines of the selected assets that set a
 * location.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class SverenyMajetekOsobyAkce : PojmenovanaAkceVazby<RadekZmenaMajetku>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Osoba.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
    public class ZmenyOdpovednychOsobMajetkuAkce : PojmenovanaAkceVazby<RadekZmenaMajetku> 
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Majetek.Oid", DejKliceVybranychDatVolajicihoPrvku()) & new NotOperator(new NullOperator("Osoba"));
        }
    }
    public class ZmenyUmisteniMajetkuAkce : PojmenovanaAkceVazby<RadekZmenaMajetku>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Majetek.Oid", DejKliceVybranychDatVolajicihoPrvku()) & new NotOperator(new NullOperator("Umisteni"));
        }
    }
}
