using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Filtruje aktivity z kolekce Aktivity firem ke klíčům vybraných dat a najde je ve vazbách na data.
    /// </summary>
    public class AktivityFiremAkceBase<T> : PojmenovanaAkceVazby<T> where T : Aktivita
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // An activity matches when any of its linked objects has a subject whose firm is among
            // the selected keys.
            return new ContainsOperator("Objekty", new InOperator("Subjekt.Firma.Oid", DejKliceVybranychDatVolajicihoPrvku()));
        }
    }
}
