/*
 * Builds a report of product movements whose Strana converts to -1, grouped by the sales
 * representative on their document. For each representative it gives the code, the name, the
 * summed cost and the summed net sale amount.
 */
using System.Collections;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaProdejMaterialuDleZastupce : Forms.FormSestavaTyp2<PohybProduktu>
    {
        public override IList DejData()
        {
            var zaMesic = DejQuery().Where(
                    p => (int)p.Strana == -1)
                .GroupBy(p => p.Doklad.ObchodniZastupce.Oid)
                .Select(g => new
                {
                    ZastupceKod = g.Max(x => x.Doklad.ObchodniZastupce.Kod),
                    ZastupceNazev = g.Max(x => x.Doklad.ObchodniZastupce.Nazev),
                    CastkaSklad = g.Sum(x => x.CenaNaklad),
                    CastkaProdej = g.Sum(x => x.CastkaBezDph)
                });
            zaMesic.Count();

            return zaMesic.ToList();
        }
    }
}
