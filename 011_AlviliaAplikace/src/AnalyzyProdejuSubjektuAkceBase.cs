/*
 * Builds filters for linked sales and purchase analyses from the caller's selected rows. The
 * generic base matches Pobocka.Firma.Ico against the Ico of every selected row, and its type
 * argument chooses which task opens. The graphic variants add a fixed window: movement kinds whose
 * code starts with '5', dated from three years before today up to yesterday. The store-card
 * variant pairs product and store codes. Each returns "0=1" when nothing can be matched.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using Torravio.Model;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Rows whose Ico is null are ignored. If no Ico remains, the filter matches nothing.
    /// </summary>
    public class AnalyzyProdejuSubjektuAkceBase<T> : PojmenovanaAkceVazbyQuery<T> where T: Uloha
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            List<string> idcka = new List<string>();
            foreach (var description in DejVybranaDataVolajicihoPrvku())
            {
                string ico = description.GetValue<string>("Ico");
                if (ico != null)
                {
                    idcka.Add(ico);
                }
            }

            if (idcka.Count > 0)
            {
                return new InOperator("Pobocka.Firma.Ico", idcka);
            }

            return CriteriaOperator.Parse("0=1");
        }
    }
    public class AnalyzyProdejuSubjektuGrafickyAkce : AnalyzyProdejuSubjektuAkceBase<AnalyzaProdejuTaskLokalni>
    {
        public override DevExpress.Data.Filtering.CriteriaOperator DejFiltrVazby()
        {
            // The extra condition is And-ed onto the base filter. Datum < Today() excludes today,
            // and AddYears(Today(), -3) includes the day exactly three years back.
            return base.DejFiltrVazby() & DevExpress.Data.Filtering.CriteriaOperator.Parse("StartsWith(DruhPohybu.Kod, '5') and Datum.Datum < Today() and Datum.Datum>= AddYears(Today(),-3)");
        }
    }

    public class AnalyzyProdejuSKladovychKaretGrafickyAkce : PojmenovanaAkceVazbyQuery<AnalyzaProdejuTaskLokalni>
    {
        public override DevExpress.Data.Filtering.CriteriaOperator DejFiltrVazby()
        {
            // Only a FormData caller is handled. Any other interacting object gets the
            // empty-result filter.
            if (InteractingObject is FormData fd)
            {
                List<string> codsProduct = new List<string>();
                List<string> codsStore = new List<string>();

                foreach (var description in DejVybranaDataVolajicihoPrvku())
                {
                    string codStore = description.GetValue<string>("Sklad.Kod");
                    if (codStore != null)
                    {
                        codsStore.Add(codStore);
                    }
                    string codProdukt = description.GetValue<string>("Polozka.Kod");
                    if (codProdukt != null)
                    {
                        codsProduct.Add(codProdukt);
                    }
                }

                // Both lists must be non-empty. The two In conditions are independent, so selected
                // rows (A, S1) and (B, S2) also match product B in store S1.
                if (codsProduct.Count > 0 && codsStore.Count > 0)
                {
                    return new InOperator("Polozka.Polozka", codsProduct)
                        & new InOperator("Sklad.Kod", codsStore)
                        & CriteriaOperator.Parse("StartsWith(DruhPohybu.Kod, '5') and Datum.Datum < Today() and Datum.Datum>= AddYears(Today(),-3)");
                }
            }

            return CriteriaOperator.Parse("0=1");
        }
    }
}
