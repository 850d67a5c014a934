/*
 * Declares two sales report forms over DS_PohybProduktu rows and one task for each that opens a
 * new form instance.
 */
using Alvilia.Aplikace.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavyProdeju : FormSestavaTyp1<DS_PohybProduktu>
    {
    }
    public class FormSestavyProdeju2 : FormSestavaTyp2<DS_PohybProduktu>
    {
        public FormSestavyProdeju2() : base(null)
        {
        }

        public override IList DejData()
        {
            // Rows are grouped by item Oid, and a group is kept only above 1000000 total Castka,
            // e.g. 600000 + 500000 passes; each result has the max Nazev and summed Castka and
            // Mnozstvi, and ToList runs the query here.
            return (from p in DejQuery().GroupBy(p => p.Polozka.Oid)
                    where p.Sum(x => x.Castka) > 1000000
                    select new { Polozka = p.Max(x=>x.Polozka.Nazev), Castka = p.Sum(x => x.Castka), Mnozstvi = p.Sum(x => x.Mnozstvi) }).ToList();
        }

        /// <summary>
        /// Returns two variant names for this report.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>() { "Za položku", "jina" };
        }
    }
    public class SestavaProdeju : Uloha
    {
        protected override object GetFormInternal()
        {
            return new FormSestavyProdeju();
        }
    }
    public class SestavaProdeju2 : Uloha
    {
        protected override object GetFormInternal()
        {
            return new FormSestavyProdeju2();
        }
    }
}
