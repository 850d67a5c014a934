/*
 * Picker action that loads selected PolozkaSaldokonta ledger items into the PrikazKUhrade open in
 * a FormDoklad. The constructor sets the searched type and DejNazevSerializace supplies a fixed
 * name. PredejVyhledanouHodnotu collects the integer keys of the selected rows and passes them to
 * NactiPolozkySalda, showing any error text it returns.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy]
    public class NacteniSaldaDoPrikazuUhradyDLAkce : AkceOtevreniHledacku
    {
        public NacteniSaldaDoPrikazuUhradyDLAkce()
        {
            TypDat = typeof(PolozkaSaldokonta);
        }

        protected override String DejNazevSerializace()
        {
            return "prikazKUhrade";
        }

        /// <summary>
        /// From a FormDoklad the search gets null criteria, whether or not a document is loaded;
        /// other forms use the base filter.
        /// </summary>
        public override CriteriaOperator DejFiltrHledacku()
        {
            if (Creator.Form is FormDoklad)
            {
                FormDoklad formDokl = ((FormDoklad)Creator.Form);
                if (formDokl.Doklad != null)
                {
                    Subjekt subjekt = formDokl.DokladSubjekt;
                }
                return null;
            }
            return base.DejFiltrHledacku();
        }

        /// <summary>
        /// Keys are cast to Int32. Nothing happens for an empty selection or when the form's
        /// document is not a PrikazKUhrade, and a blank error string counts as success.
        /// </summary>
        public override void PredejVyhledanouHodnotu(Object hodnota)
        {
            PrikazKUhrade doklad = null;
            if (Creator.Form is FormDoklad)
                if (((FormDoklad)Creator.Form).Doklad is PrikazKUhrade)
                    doklad = (PrikazKUhrade)((FormDoklad)Creator.Form).Doklad;

            if (doklad != null && InteractingObject is IAXDataSelectionProvider)
            {
                IAXDataSelectionProvider vybrana = InteractingObject as IAXDataSelectionProvider;
                List<Int32> oidyDatFormulare = new List<Int32>();
                foreach (IAXDataDescription prvek in vybrana.SelectedDataObjects)
                {
                    oidyDatFormulare.Add((Int32)prvek.Key);
                }
                if (oidyDatFormulare.Count > 0)
                {
                    String chyba = null;
                    doklad.NactiPolozkySalda(oidyDatFormulare, ref chyba);
                    if (!String.IsNullOrWhiteSpace(chyba))
                        SupervisorCore.ShowDialogMessage(chyba);
                }
            }
        }
    }
}
