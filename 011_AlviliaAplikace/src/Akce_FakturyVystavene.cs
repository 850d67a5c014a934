/*
 * Link actions that each list the line records belonging to the documents selected in the calling
 * element. Every class fixes the line type through its generic argument and returns an InOperator
 * on the parent key. The key is Faktura.Oid for invoice and advance lines, and Doklad.Oid for
 * product movements and cash-document lines.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using System.Windows.Forms;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy]
    public class RadkyNaZVAkce : PojmenovanaAkceVazby<RadekZalohyVystavene>
    {
        /// <summary>
        /// The key list comes from DejKliceVybranychDatVolajicihoPrvku, so selecting three invoices
        /// yields an IN over their three Oids.
        /// </summary>
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Faktura.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }

    [AXProxy]
    public class RadkyNaFVAkce : PojmenovanaAkceVazby<RadekFakturyVystavene>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Faktura.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }

    [AXProxy]
    public class RadkyDodakuAkce : PojmenovanaAkceVazby<PohybProduktu>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }

    [AXProxy]
    public class RadkyNaFDAkce : PojmenovanaAkceVazby<RadekFakturyDosle>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Faktura.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }

    public class RadkyNaPokladnimDokladuAkce : PojmenovanaAkceVazby<RadekPokladnihoDokladu>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
