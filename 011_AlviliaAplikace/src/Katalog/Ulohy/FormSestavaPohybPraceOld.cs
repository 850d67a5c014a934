using System;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaPohybPraceOld : FormSestavaTyp1<PohybPrace>
    {
        /// <summary>
        /// Vraci filtr pracujici nezavisle na uzivateli. V tomto pripade filtr dotaze udaje za predchozi mesic.
        /// </summary>
        public override CriteriaOperator DejDocasnyFiltr()
        { 
            // Year and month are both taken from the same date shifted back one month, so in
            // January the filter yields December of the previous year.
            return CriteriaOperator.Parse("KalendarniRok=? AND KalendarniMesic=?", DateTime.Today.AddMonths(-1).Year, DateTime.Today.AddMonths(-1).Month);
        }

    }
}
