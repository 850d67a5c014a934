/*
 * Attaches behaviour to DS_PohybProduktu that swaps in categorization by the categories of firms.
 * The selected category Oids are mapped to the Ico of each Firma that has any of them. Those Ico
 * values are mapped to DS_Firma Oids, and the result filters movements on Pobocka.Firma.Oid.
 * Either lookup coming back empty gives "0=1".
 */
using Torravio.Framework;
using Alvilia.Aplikace;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(DS_PohybProduktu))]
    public class ChovaniDS : ChovaniDatVAplikaci
    {
        public override AXCategorizationInfo DejKategorizaci(IAXInteractive forControl, string nazev)
        {
            return new KategorizaceDSPodleKategoriiFirem(forControl);
        }
    }

    public class KategorizaceDSPodleKategoriiFirem : AXKategorizaceInfo<KategorieSubjektu>
    {
        public KategorizaceDSPodleKategoriiFirem(IAXInteractive forControl) : base(forControl)
        {
        }
        protected override DevExpress.Data.Filtering.CriteriaOperator CreateCatorizationFilter()
        {
            //Vybrane kategorie
            ICollection<int> klicekategorii = DejOidVybranychKategorii();

            // With no category selected, the method returns null and adds no criterion of its own.
            if (klicekategorii.Count > 0)
            {
                //Standardní filtrace podle kategorie individuálně platí pouze pro Firmu, takže pro každou firmu chci vybrat ty záznamy,
                //kde jsou firmy s danou kategorii, protože ty se standardně nemají jak filtrovat
                var idcka = DataSpace.Query<Firma>().Where(x => x.Kategorie.Any(y => klicekategorii.Contains(y.Kategorie.Oid))).Select(x => x.Ico).ToList();
                if (idcka.Count == 0)
                {
                    return DevExpress.Data.Filtering.CriteriaOperator.Parse("0=1");
                }
                else
                {
                    // The second query is needed because the movements refer to DS_Firma records,
                    // which are matched to Firma only through Ico.
                    var ids = DataSpace.Query<DS_Firma>().Where(x => idcka.Contains(x.Ico)).Select(x => x.Oid).ToList();
                    if (ids.Count == 0)
                    {
                        return DevExpress.Data.Filtering.CriteriaOperator.Parse("0=1");
                    }

                    return new DevExpress.Data.Filtering.InOperator("Pobocka.Firma.Oid", ids);
                }
            }

            return null;
        }
    }
}
