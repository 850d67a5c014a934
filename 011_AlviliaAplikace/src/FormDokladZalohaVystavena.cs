/*
 * Form for an issued advance invoice. A menu action, enabled only in view mode, opens a new cash
 * document and hands it this invoice's Oid. After loading, the form fills the document from
 * received orders in any state. While creating or editing, it also builds a return from the
 * original invoice whose key was passed in.
 */
using Torravio.Framework;
using Torravio.Framework.Application;

using Alvilia.Aplikace.Forms;

using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    public class FormDokladZalohaVystavena : FormDoklad<ZalohaVystavena>
    {
        AXMenuButton tlacitkoPokladniDoklad;

        IEnumerable<int> _KliceODKNacteni = null;

        /// <summary>
        /// Zero means there is no original invoice to build a return from.
        /// NactiVratkuPodlePuvodniZV acts only when the value is above zero.
        /// </summary>
        int _KlicPuvodniDLProVratku = 0;

        public FormDokladZalohaVystavena(AXFormTask task = null) : base(task)
        {
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();

            tlacitkoPokladniDoklad = (AXMenuButton)this.PridejTlacitkoAkce("PokladniDOklad", this.tlacitkoPokladniDoklad_Clicked, null);
            this.tlacitkoPokladniDoklad.ImageName = "Forward";
            this.tlacitkoPokladniDoklad.Caption = "Pokladní doklad";
        }

        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            if (this.tlacitkoPokladniDoklad != null)
            {
                this.tlacitkoPokladniDoklad.Enabled = this.StavEditace == TypPraceSDatyEnum.Zobrazeni;
            }
        }

        /// <summary>
        /// If ZalozData gives back something other than FormDokladPokladniDoklad, nothing happens.
        /// The advances are loaded immediately only when the new form is in create mode.
        /// </summary>
        void tlacitkoPokladniDoklad_Clicked(object sender, EventArgs e)
        {
            if (this.StavEditace == TypPraceSDatyEnum.Zobrazeni && this.Doklad != null)
            {
                if (ChovaniAplikace.ZalozData(this, typeof(PokladniDoklad)) is FormDokladPokladniDoklad doba)
                {
                    doba.KliceZalohovychFakturKNacteni = new int[] { this.Doklad.Oid };
                    if (doba.StavEditace == TypPraceSDatyEnum.Zalozeni)
                    {
                        doba.NactiZalohy();
                    }
                }
            }
        }

        public IEnumerable<int> KliceObjednavekKNacteni
        {
            get
            {
                return _KliceODKNacteni;
            }
            set
            {
                _KliceODKNacteni = value;
            }
        }

        /// <summary>
        /// The keys are cleared only when the load succeeds. On failure the message is shown and
        /// the keys are kept, so the next PoNacti tries the load again.
        /// </summary>
        public void NactiObjednavkyDosle()
        {
            if (KliceObjednavekKNacteni != null && ((ZalohaVystavena)Doklad) != null)
            {
                string message = "";

                if (((ZalohaVystavena)Doklad).NactiPohybyZObjednavekDoslych(KliceObjednavekKNacteni, ref message) == false)
                {
                    SupervisorCore.ShowDialogMessage(message);
                }
                else
                {
                    KliceObjednavekKNacteni = null;
                }
            }
        }

        [Parameter]
        public int KlicPuvodniZVProVratku
        {
            get
            {
                return _KlicPuvodniDLProVratku;
            }
            set
            {
                _KlicPuvodniDLProVratku = value;
            }
        }

        /// <summary>
        /// Builds the return from the original invoice and then resets the key to 0, so a later
        /// PoNacti does not build it a second time.
        /// </summary>
        public void NactiVratkuPodlePuvodniZV()
        {
            if (_KlicPuvodniDLProVratku > 0 && ((ZalohaVystavena)Doklad) != null)
            {
                string message = null;

                ((ZalohaVystavena)Doklad).VytvorVratku(KlicPuvodniZVProVratku);
                KlicPuvodniZVProVratku = 0;
                if (!string.IsNullOrWhiteSpace(message))
                {
                    SupervisorCore.ShowDialogMessage(message);
                }
            }
        }

        public override void PoNacti()
        {
            base.PoNacti();

            this.NactiObjednavkyDosle();

            if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
            {
                this.NactiVratkuPodlePuvodniZV();
            }
        }
    }
}
