/*
 * Supplies the header data for the asset depreciation report form. DejObjektPopisu combines the
 * criteria description and today's date with a period caption, whose wording depends on the
 * selected variant and which is read from the form's month or year pickers.
 */
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Torravio.Model;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;
using System;
using System.Windows.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public partial class FormSestavaOdpisyMajetku : FormSestavaTyp2<RadekZmenaMajetku>
    {
        #region Methods

        public override object DejObjektPopisu()
        {
            string textUcetniMesic;

            // Only the accounting variant shows a month range; any other variant, including an
            // unset one, falls to the year caption.
            switch (ZvolenaVarianta)
            {
                case "Účetní odpisy":
                    // Both pickers must hold a month, otherwise the caption is null. The year
                    // comes from the start month only, so months 1 and 6 give "Za období
                    // <rok>/1-6".
                    if (hledacekMesicOd.Data is UcetniMesic && hledacekMesicDo.Data is UcetniMesic)
                        textUcetniMesic = String.Format("Za období {0}/{1}-{2}", ((UcetniMesic)hledacekMesicOd.Data).UcetniRok?.Rok, ((UcetniMesic)hledacekMesicOd.Data).Cislo, ((UcetniMesic)hledacekMesicDo.Data).Cislo);
                    else
                        textUcetniMesic = null;
                    break;
                default:
                    textUcetniMesic = hledacekRok.Data is UcetniRok ? String.Format("Za účetní rok {0}", ((UcetniRok)hledacekRok.Data).Rok) : null;
                    break;
            }

            return new { popis = DejPopisCriteria(), datum = DateTime.Today, rok = textUcetniMesic };
        }

        #endregion

        public FormSestavaOdpisyMajetku() : base(null)
        {
        }
    }
}
