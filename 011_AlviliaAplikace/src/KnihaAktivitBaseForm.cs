/*
 * List form for activities that can offer Outlook mail and calendar synchronization buttons,
 * chosen by two persisted flags read in GenerujMenu. Each button starts its sync through
 * AsyncOperation. The sync method switches off the global unfilled-link warning on Aktivita for
 * the run, then puts back the saved value. When the async operation ends the list reloads.
 * PriAktualizaciMenu keeps both buttons enabled only while the form is read-only. Lists of e-mails
 * also get a button that opens the logged-in user's synchronization settings record.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.Supervisor;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Alvilia.Aplikace
{
    public class KnihaAktivitBaseForm<T> : FormKniha<T> where T : Aktivita
    {
        private bool _SynchronizovatKalendar;
        private bool _SynchronizovatEmaily;
        /// <summary>
        /// Both buttons are built once and kept here, so a later GenerujMenu call does not add a
        /// second copy.
        /// </summary>
        AXMenuButton? TlacitkoSyncPosty;
        AXMenuButton? TlacitkoSyncKalendare;
        public KnihaAktivitBaseForm(AXFormTask? task = null) : base(task)
        {
        }


        void nastavenisync(object sender, EventArgs e)
        {
            // Finds the Oid of the SynchPoloha settings record owned by the logged-in user. With
            // no match, FirstOrDefault gives 0 and nothing opens.
            var oidnastavenisync = DataSpace.Query<OutlookSchemaSynchronizace>().Where(x => x.TypOutlookSynchronizace == OutlookSchemaSynchronizace.TypOutlookPolozkyEnum.SynchPoloha && x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele).Select(x => x.Oid).FirstOrDefault();
            if (oidnastavenisync > 0)
                ChovaniAplikace.OpravData(typeof(OutlookSchemaSynchronizace), oidnastavenisync);
        }
    
        public override void GenerujMenu()
        {
            base.GenerujMenu();
            // The flag is read only here, so it takes effect when the menu is generated.
            if (SynchronizovatKalendar)
                if (TlacitkoSyncKalendare == null)
                {
                    TlacitkoSyncKalendare = new AXMenuButton(this);
                    TlacitkoSyncKalendare.Caption = "Synchronizovat kalendář s MS Oulook";
                    TlacitkoSyncKalendare.ImageName = "Refresh";
                    TlacitkoSyncKalendare.Enabled = true;
                    TlacitkoSyncKalendare.Clicked += TlacitkoSyncKalendare_Clicked;
                    AkceGroup.Items.Add(TlacitkoSyncKalendare);
                }
            if (SynchronizovatEmaily)
                if (TlacitkoSyncPosty == null)
                {
                    TlacitkoSyncPosty = new AXMenuButton(this);
                    TlacitkoSyncPosty.Caption = "Synchronizovat poštu s MS Outlook";
                    TlacitkoSyncPosty.ImageName = "Refresh";
                    TlacitkoSyncPosty.Enabled = true;
                    TlacitkoSyncPosty.Clicked += TlacitkoSyncPosty_Clicked;
                    AkceGroup.Items.Add(TlacitkoSyncPosty);
                }
            // Exact type match: only a list typed to EmailovaZprava itself gets the settings
            // button, not one typed to a subclass or to Aktivita.
            if (typeof(EmailovaZprava) == typeof(T))
            {
                PridejTlacitkoAkce("Nastavení synchronizace", nastavenisync, "Properties").Enabled = true;
            }
        }

        public override void OnRunning(params object[] args)
        {
            base.OnRunning(args);
        }

        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            base.OnAfterLoaded(sender, e);
        }

        private void TlacitkoSyncPosty_Clicked(object sender, EventArgs e)
        {
            AsyncOperation.RunAsyncOperation(SynchronizujPostu, "Synchronizace pošty s aplikací Outlook", this, true, true);
        }

        public override void PriAktualizaciMenu()
        {
            // Sync buttons are usable only in read-only mode, so they are off while the list is
            // being edited.
            if (TlacitkoSyncPosty != null)
                TlacitkoSyncPosty.Enabled = this.ReadOnly;
            if (TlacitkoSyncKalendare != null)
                TlacitkoSyncKalendare.Enabled = this.ReadOnly;
            base.PriAktualizaciMenu();
        }

        private void TlacitkoSyncKalendare_Clicked(object sender, EventArgs e)
        {
            AsyncOperation.RunAsyncOperation(SynchronizujKalendar,  "Synchronizace kalendáře s aplikací Outlook", this, true, true);
        }
        void SynchronizujPostu()
        {
            // The warning flag is static, so switching it off silences it for every activity
            // during the sync. The saved value is put back afterwards.
            var ukuk = Aktivita.UpozornovatNaNevyplnenouVazbuAktivit;
            Aktivita.UpozornovatNaNevyplnenouVazbuAktivit = false;
            // Skipped when no helper is set.
            OutlookSchemaSynchronizace.OutlooklHelper?.SynchronizujPostu();
            Aktivita.UpozornovatNaNevyplnenouVazbuAktivit = ukuk;
        }
        void SynchronizujKalendar()
        {
            var ukuk = Aktivita.UpozornovatNaNevyplnenouVazbuAktivit;
            Aktivita.UpozornovatNaNevyplnenouVazbuAktivit = false;
            OutlookSchemaSynchronizace.OutlooklHelper?.SynchronizujKalendar();
            Aktivita.UpozornovatNaNevyplnenouVazbuAktivit = ukuk;
        }
        public override void OnAsyncOperationCompleted(bool canceled = false)
        {
            base.OnAsyncOperationCompleted(canceled);
            // Reloads after every completion, including a cancelled one, so the list shows what
            // the sync changed.
            this.ReloadData(false);
        }

        /// <summary>
        /// Persisted flag that GenerujMenu checks to decide whether the mail sync button is added.
        /// </summary>
        [AXBindableAttribute("SynchronizovatEmaily"), AXSerializable()]
        public bool SynchronizovatEmaily
        {
            get
            {
                return this.GetMemberValue<bool>("SynchronizovatEmaily", ref _SynchronizovatEmaily);
            }
            set
            {
                this.SetMemberValue<bool>("SynchronizovatEmaily", value, ref _SynchronizovatEmaily);
            }
        }

        [AXBindableAttribute("SynchronizovatKalendar"), AXSerializable()]
        public bool SynchronizovatKalendar
        {
            get
            {
                return this.GetMemberValue<bool>("SynchronizovatKalendar", ref _SynchronizovatKalendar);
            }
            set
            {
                this.SetMemberValue<bool>("SynchronizovatKalendar", value, ref _SynchronizovatKalendar);
            }
        }
    }
}
