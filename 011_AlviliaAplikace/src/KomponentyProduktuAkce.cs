using UglyToad.PdfPig.Content;
using DevExpress.Data.Filtering;


namespace Alvilia.Aplikace
{
    /// <summary>
    /// Třída popisující akci pro podformulář
    /// </summary>
    public class KomponentyProduktuAkce : PojmenovanaAkceVazby<PolozkaKusovniku>
    {
        /// <summary>
        /// Funkce, která se asynchronně volá v procesu delegátu
        /// </summary>
        /// <returns>Vrací filtr vazby pro hledané položky</returns>
        public override CriteriaOperator DejFiltrVazby()
        {
            // Použití InOperator pro filtraci podle kolekce klíčů
            return new InOperator("Komponenta.Oid", this.DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
