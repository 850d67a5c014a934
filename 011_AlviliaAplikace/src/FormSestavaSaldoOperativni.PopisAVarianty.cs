/*
 * Builds the description object for this saldo report, lets a caller preselect a subject along
 * with the itemised saldo variant and a report whose label contains "datumu", and retitles,
 * enables or disables the advances checkbox when the variant changes.
 */
using System;
using System.Linq;
using Torravio.Framework.Application;
using DevExpress.Xpo;

using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public partial class FormSestavaSaldoOperativni : FormSestavaTyp2<PolozkaSaldokonta>
{
    // Tvorba popisu sestavy
    public override object DejObjektPopisu()
    {
        return new
        {
            PopisCriteria = DejPopisCriteria(),
            VariantaUhrazene = comboVariantaUhrazene.Data.ToString(),
            KeDni = (DateTime)dateControlKeDni.Data
        };
    }

    public void NastavSubjekt(int? oid)
    {
        // A null or non-positive oid compares false, so the form is left unchanged.
        if (oid > 0)
        {
            podminkaNaSubjekt.Vybrana = true;
            podminkaNaSubjekt[0] = DataSpace.Session.GetObjectByKey<Subjekt>(oid);
            ComboVarianty.Data = "Saldo položkově";
            // A null label counts as no match; if no report matches, null is assigned.
            SestavyCombo.Data = DejSestavy().FirstOrDefault(x => x.Popisek?.Contains("datumu") ?? false);
        }
    }

    protected override void PriZmeneVarianty()
    {
        base.PriZmeneVarianty();

        // When the checkbox is absent, variant changes only run the base handling.
        if (checkZalohy != null)
        {
            if (ZvolenaVarianta == "Pohledávky položkově" || ZvolenaVarianta == "Pohledávky za dlužníka")
            {
                checkZalohy.Caption = "Doplnit o vystavené zálohy";
                checkZalohy.Enabled = true;
            }
            else if (ZvolenaVarianta == "Závazky položkově" || ZvolenaVarianta == "Závazky za věřitele")
            {
                checkZalohy.Caption = "Doplnit o došlé zálohy";
                checkZalohy.Enabled = true;
            }
            else
            {
                // Other variants also uncheck it, so a previous choice cannot carry over while it
                // is disabled.
                checkZalohy.Caption = "";
                checkZalohy.Enabled = false;
                checkZalohy.Checked = false;
            }
        }
    }
}
