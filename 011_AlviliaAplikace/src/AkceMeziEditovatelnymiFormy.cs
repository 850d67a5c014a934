/*
 * Base for actions that link a calling form (Creator) with a form they open (InteractingObject),
 * and keeps the two in step. Setting either side subscribes to its events: load and save on the
 * opened editable form, and selection change and save on a calling data form. After the opened
 * form saves, the calling book is flagged for reload and its binding action refilters. A newly
 * saved person is also pushed to the nearest enclosing company card. After the action runs,
 * PoSpusteniAkce decides whether the opened form is shown, modally or not. Disposing either side
 * removes some of those subscriptions.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
namespace Alvilia.Aplikace
{
    public class AkceMeziEditovatelnymiFormy : Akce
    {
        /// <summary>
        /// True by default; it is turned off when the creator is a lookup control.
        /// </summary>
        private bool _ReloadCreatorWhenInteractingDataChanged = true;

        /// <summary>
        /// When set, this decides whether the form is shown after running. When null,
        /// MamZobrazitFormPoSpusteni decides.
        /// </summary>
        public bool? ZobrazitFormPospusteni = null;

        protected override void AfterInteractingObjectSet()
        {
            base.AfterInteractingObjectSet();
            if (this.InteractingObject is FormEditovatelneData)
            {
                var form = (FormEditovatelneData)this.InteractingObject;
                form.PoUlozeni += new EventHandler(form_PoUlozeni);
                form.PoNacteni += new EventHandler(form_PoNacteni);
            }
        }

        /// <summary>
        /// Load notifications count only after the action has been started.
        /// </summary>
        void form_PoNacteni(object sender, EventArgs e)
        {
            if (Spusteno)
            {
                PoNacteniDat();
            }
        }

        protected virtual void PoNacteniDat()
        {

        }

        protected virtual bool MamZobrazitFormPoSpusteni => false;

        public bool ZobrazitJakoDialog { get; set; }

        public override void PoSpusteniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {

            this.PoNacteniDat();
            if (this.InteractingObject is AXForm)
            {
                // For example, ZobrazitFormPospusteni = false keeps the form hidden even if
                // MamZobrazitFormPoSpusteni is true. With null, the override alone decides.
                if (this.ZobrazitFormPospusteni.HasValue && this.ZobrazitFormPospusteni.Value || !this.ZobrazitFormPospusteni.HasValue && this.MamZobrazitFormPoSpusteni)
                {
                    if (this.ZobrazitJakoDialog)
                    {
                        ((AXForm)this.InteractingObject).ShowDialog();
                    }
                    else
                    {
                        ((AXForm)this.InteractingObject).Show();
                    }
                }
            }
        }

        void form_SelectedDataChanged(object sender, EventArgs e)
        {
            this.ZmenaVybtanychDat();
        }

        protected void ZmenaVybtanychDat()
        {
            // Nothing happens during prefetching, or while the opened form is not visible.
            // Otherwise the creator's current selection is passed to NastavFiltrPriZmeneVyberuDat.
            if ((this.Creator != null) && (this.Creator.Form is FormData) && !AXForm.PreFetching)
            {
                if (this.InteractingObject?.Form?.Visible != true)
                {
                    return;
                }
                var form = (FormData)this.Creator.Form;
                this.NastavFiltrPriZmeneVyberuDat(form.SelectedDataObjects);
            }
        }

        public override void OnInteractingObjectDisposing()
        {
            base.OnInteractingObjectDisposing();
            if (this.InteractingObject is FormEditovatelneData)
            {
                var form = (FormEditovatelneData)this.InteractingObject;
                form.PoUlozeni -= new EventHandler(form_PoUlozeni);
                form.PoNacteni -= new EventHandler(form_PoNacteni);
            }
        }

        public override void OnCreatorDisposing()
        {
            base.OnCreatorDisposing();
            if (this.Creator.Form is FormEditovatelneData)
            {
                var form = (FormEditovatelneData)this.Creator.Form;
                form.SelectedDataObjectsChanged -= new EventHandler(form_SelectedDataChanged);
                form.OnAfterReload -= new EventHandler(form_OnAfterReload);
            }
        }

        public bool ReloadCreatorWhenInteractingDataChanged
        {
            get => _ReloadCreatorWhenInteractingDataChanged;
            set => _ReloadCreatorWhenInteractingDataChanged = value;
        }


        /// <summary>
        /// After the opened form saves, a calling book reloads on its next activation (unless
        /// disabled), and its AkceVazby refilters. When creating, a saved Osoba that is no longer
        /// new is handed to the first FormKartaFirmy found by walking up the parent forms from the
        /// creator.
        /// </summary>
        void form_PoUlozeni(object sender, EventArgs e)
        {
            if (this.Creator != null)
            {
                var kolekceForma = this.Creator.Form as FormKniha;
                if (kolekceForma != null)
                {
                    kolekceForma.ReloadRequestWhenActivated = this.ReloadCreatorWhenInteractingDataChanged;
                    var akceMeziForma = kolekceForma.Interaction as AkceVazby;

                    if (akceMeziForma != null)
                    {
                        akceMeziForma.ZmenaVybtanychDat();
                    }
                }
            }
            var akceOpatruje = this as AkceSPojmenovanymiDaty;
            if (akceOpatruje != null && akceOpatruje.VeStavu == TypPraceSDatyEnum.Zalozeni)
            {
                var formEditovatelnaData = sender as FormEditovatelneData;
                if (formEditovatelnaData != null)
                {
                    {
                        Osoba nova = formEditovatelnaData.FocusedDataObject as Osoba;
                        if (nova != null && !nova.IsNew)
                        {
                            AXForm form = this.Creator?.Form;
                            while (form != null)
                            {
                                var kartaFirmy = form as FormKartaFirmy;
                                if (kartaFirmy != null)
                                {
                                    kartaFirmy.ObnovKontaktniOsoby(nova);
                                    return;
                                }
                                form = form.ParentForm;
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Hook for subclasses to filter by the calling form's selection; empty by default.
        /// </summary>
        public virtual void NastavFiltrPriZmeneVyberuDat(ICollection<IAXDataDescription> vybranaData)
        {

        }
        protected override void AfterCreatorSet()
        {
            if (this.Creator != null && this.Creator.Form is FormData)
            {
                var form = (FormData)this.Creator.Form;
                form.SelectedDataObjectsChanged += new EventHandler(form_SelectedDataChanged);
                form.OnAfterReload += new EventHandler(form_OnAfterReload);
                form.PoUlozeni += new EventHandler(Form_PoUlozeni);
            }
            if (this.Creator is IAXLookupControl)
            {
                this.ReloadCreatorWhenInteractingDataChanged = false;
            }
            base.AfterCreatorSet();
        }

        private void Form_PoUlozeni(object? sender, EventArgs e)
        {
            this.ZmenaVybtanychDat();
        }

        void form_OnAfterReload(object sender, EventArgs e)
        {
        }



        /// <summary>
        /// Passes a value back only when the creator's form is a report, a book, or an editable
        /// form in Oprava or Zalozeni. A lookup column whose opened form can provide a selection
        /// receives all selected objects instead of the given value.
        /// </summary>
        public virtual void PredejVyhledanouHodnotu(object hodnota)
        {
            var creator = this.Creator as IAXLookupInfoProvider;
            if (creator != null)
            {
                if ((creator.Form is FormSestava) || (creator.Form is FormKniha) || (((creator.Form as FormEditovatelneData)?.StavEditace == TypPraceSDatyEnum.Oprava) || ((creator.Form as FormEditovatelneData)?.StavEditace == TypPraceSDatyEnum.Zalozeni)))
                {
                    if (this.Creator is AXLookupColumn && this.InteractingObject is IAXDataSelectionProvider)
                    {
                        creator.SetLookedUpValue(((IAXDataSelectionProvider)this.InteractingObject).SelectedDataObjects);
                        return;
                    }
                    creator.SetLookedUpValue(hodnota);
                }
            }
        }
    }
}
