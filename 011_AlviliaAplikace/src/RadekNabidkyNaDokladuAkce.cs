using UglyToad.PdfPig.Content;
using DevExpress.Data.Filtering;


namespace Alvilia.Aplikace
{
    /// <summary>
    /// Třída popisující akci pro podformulář
    /// </summary>
    public class RadekNabidkyNaDokladuAkce : PojmenovanaAkceVazby<RadekNabidky>
    {
        /// <summary>
        /// Funkce, která se asynchronně volá v procesu delegátu
        /// </summary>
        /// <returns>Vrací filtr vazby pro hledané položky</returns>
        public override CriteriaOperator DejFiltrVazby()
        {
            // Returns quotation lines belonging to any of the quotations selected in the calling
            // control.
            return new InOperator("Nabidka.Oid", this.DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
