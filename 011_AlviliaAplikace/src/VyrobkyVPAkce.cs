using UglyToad.PdfPig.Content;
using DevExpress.Data.Filtering;


namespace Alvilia.Aplikace
{
    /// <summary>
    /// Třída popisující akci pro podformulář
    /// </summary>
    public class VyrobkyVPAkce : PojmenovanaAkceVazby<PozadavekNaProdukt>
    {
        /// <summary>
        /// Funkce, která se asynchronně volá v procesu delegátu
        /// </summary>
        /// <returns>Vrací filtr vazby pro hledané položky</returns>
        public override CriteriaOperator DejFiltrVazby()
        {
            //Vyroba:
            return new InOperator("Doklad.Oid", this.DejKliceVybranychDatVolajicihoPrvku()) & new BinaryOperator("Strana", DruhPrijemVydejEnum.Příjem);
        }
    }
}
