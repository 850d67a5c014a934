/*
 * Defines linked actions that open a sales analysis filtered by the rows selected in the calling
 * control. The branch action matches the Ico and Misto of the first selected row. The product
 * actions collect the Kod of every selected row. Whenever no usable key is found, each returns
 * "0=1".
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using Torravio.Model;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class AnalyzyProdejuPobocekAkce : PojmenovanaAkceVazbyQuery<AnalyzaProdejuTask>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // Only the first selected row is used, and both its Ico and its Misto must be
            // non-null.
            var first = DejVybranaDataVolajicihoPrvku().FirstOrDefault();

            string ico = first?.GetValue<string>("Firma.Ico");
            string misto = first?.GetValue<string>("Misto");

            if (ico != null && misto != null)
            {
                return new BinaryOperator("Pobocka.Firma.Ico", ico) & new BinaryOperator("Pobocka.Misto", misto);
            }

            // "0=1" never holds, so the opened analysis shows no rows instead of everything.
            return CriteriaOperator.Parse("0=1");
        }
    }

    public class AnalyzyProdejuProduktu : PojmenovanaAkceVazbyQuery<AnalyzaProdejuTask>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // Rows with a null Kod are skipped. The codes are matched against Polozka.Polozka.
            List<string> idcka = new List<string>();
            foreach (var description in DejVybranaDataVolajicihoPrvku())
            {
                string kodprodukt = description.GetValue<string>("Kod");
                if (kodprodukt != null)
                {
                    idcka.Add(kodprodukt);
                }
            }

            if (idcka.Count > 0)
            {
                return new InOperator("Polozka.Polozka", idcka);
            }

            return CriteriaOperator.Parse("0=1");
        }
    }
    /// <summary>
    /// Builds the same product filter but opens the local sales task.
    /// </summary>
    public class AnalyzyProdejuProduktuLokalni : PojmenovanaAkceVazbyQuery<AnalyzaProdejuTaskLokalni>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            List<string> idcka = new List<string>();
            foreach (var description in DejVybranaDataVolajicihoPrvku())
            {
                string kodprodukt = description.GetValue<string>("Kod");
                if (kodprodukt != null)
                {
                    idcka.Add(kodprodukt);
                }
            }

            if (idcka.Count > 0)
            {
                return new InOperator("Polozka.Polozka", idcka);
            }

            return CriteriaOperator.Parse("0=1");
        }
    }

    public class AnalyzyProdejuSubjektuAkce : AnalyzyProdejuSubjektuAkceBase<AnalyzaProdejuTask>
    {

    }
}
