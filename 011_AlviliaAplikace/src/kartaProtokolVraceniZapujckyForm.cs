/*
 * Card form for a loan return protocol with three menu actions: fill in unreturned loan rows, tick
 * every row and save-then-open the loan. Filling takes rows from the protocol's own loan when it
 * has one. Without a loan, it takes every saved unreturned row from all loans of the protocol's
 * customer. New rows are added unticked and dated with the protocol date. PriAktualizaciMenu
 * leaves the fill and tick actions enabled only while a protocol is created or edited.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
     /// <summary>
    /// Karta protokolu vráceni zapůjčky.
    /// </summary>
    public class kartaProtokolVraceniZapujckyForm : FormKarta<ProtokolVraceniZapujcky>
    {
        /// <summary>
        /// These stay null until GenerujMenu creates them; the open-loan button keeps the enabled
        /// state from GenerujMenu because no refresh changes it.
        /// </summary>
        Torravio.Framework.Application.AXMenuButton buttonDoplnitVsechny;
        Torravio.Framework.Application.AXMenuButton buttonOtevritZapujcku;
        Torravio.Framework.Application.AXMenuButton buttonVseVratit;

        /// <summary>
        /// Vytvoří novou instanci. Tento konstruktor je povinný, jelikož je používán pro načítání z formulářové
        /// sestavy a dynamickými tisky.
        /// </summary>
        /// <param name="task">Úloha vyvolávající formulář formuláře.</param>
        public kartaProtokolVraceniZapujckyForm(AXFormTask task = null)
            : base(task)
        {
        }

        /// <summary>
        /// Při inicializaci formuláře.
        /// </summary>
        protected override void Init()
        {
            base.Init();
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();

            buttonDoplnitVsechny = PridejTlacitkoAkce("buttonDoplnitVsechny", buttonDoplnitVsechny_clicked, "MoveUp");
            buttonDoplnitVsechny.Caption = "Doplnit všechny nevrácené produkty";
            buttonDoplnitVsechny.Enabled = true;

            buttonVseVratit = PridejTlacitkoAkce("buttonVseVratit", buttonVseVratit_clicked, "Check");
            buttonVseVratit.Caption = "Vše označit jako vráceno";
            buttonVseVratit.Enabled = true;

            buttonOtevritZapujcku = PridejTlacitkoAkce("buttonOtevritZapujcku", buttonOtevritZapujcku_clicked, "Open");
            buttonOtevritZapujcku.Caption = "Uložit a zobrazit zápůjčku";
            buttonOtevritZapujcku.BeginGroup = true;
            buttonOtevritZapujcku.Enabled = true;

        }

        /// <summary>
        /// Acts only in Oprava or Zalozeni and saves through UlozitAZavrit. A failed save reports
        /// DatovyProstor.Exception and stops. A successful save opens the protocol's loan by Oid.
        /// The finally block hides the wait window on every path, including the early return and
        /// exceptions.
        /// </summary>
        private void buttonOtevritZapujcku_clicked(object sender, EventArgs e)
        {
            try
            {
                if (StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni)
                {
                    SupervisorCore.ShowWaitWindow("Ukládá se protokol");

                    bool ulozit = UlozitAZavrit();

                    if (!ulozit)
                    {
                        SupervisorCore.HideWaitForm();
                        SupervisorCore.ShowDialogMessage($"Nezdařilo se uložení protokolu{Environment.NewLine}{DatovyProstor.Exception}", "", AXDialogButtons.OK, AXDialogIcons.Error);
                        return;
                    }

                    var protokol = FocusedDataObject;

                    if (protokol != null)
                    {
                        var zapůjčka = protokol.Zapujcka;

                        if (zapůjčka != null)
                        {
                            SupervisorCore.HideWaitForm();
                            ChovaniAplikace.ZobrazData(typeof(Zapujcka), zapůjčka.Oid);
                        }
                    }

                }
            }
            catch (Exception c)
            {
                SupervisorCore.ShowException(c);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }

        }

        /// <summary>
        /// Sets the return flag on every existing row; it adds or removes no rows and does not
        /// save.
        /// </summary>
        private void buttonVseVratit_clicked(object sender, EventArgs e)
        {
            // Ticking all rows is allowed on a new protocol and while an existing one is edited.
            if (StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni)
            {
                var protokol = FocusedDataObject;

                if (protokol != null)
                {
                    foreach (RadekProtokoluVraceni radek in protokol.Radky)
                        radek.ZahrnoutDoProtokoluVrácení = true;
                }
            }
        }

        /// <summary>
        /// In Oprava, Opravit is called first. Loan rows not yet on any return protocol then become
        /// new protocol rows. A protocol with neither a loan nor a customer gets nothing.
        /// </summary>
        private void buttonDoplnitVsechny_clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Oprava)
            {
                Opravit();
            }

            if (StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni)
            {
                var protokol = FocusedDataObject;

                if (protokol != null)
                {
                    // Change events are held back while many rows are added, and the finally block
                    // resumes them even when adding a row throws.
                    protokol.Radky.SuspendChangedEvents();

                    try
                    {
                        if (protokol.Zapujcka != null)
                        {
                            // Nejprve doplnit všechny nevrácené produkty z této zápůjčky
                            foreach (var item in protokol.Zapujcka.Radky.Where(x => x.RadekProtokoluVraceni == null))
                            {
                                // Rows already on this protocol are skipped, so clicking again
                                // adds no duplicates.
                                if (!protokol.Radky.Any(x => x.RadekZapujcky == item))
                                {
                                    RadekProtokoluVraceni r = new RadekProtokoluVraceni(protokol.Session);
                                    protokol.Radky.Add(r);
                                    r.RadekZapujcky = item;

                                    // Services copy Mnozstvi and per-day loans copy Zapujceno into
                                    // Vraceno; any other row leaves both unset.
                                    if (item.JeSluzba)
                                        r.Mnozstvi = item.Mnozstvi;
                                    else if (item.JeZapujckaNaDny)
                                        r.Vraceno = item.Zapujceno;

                                    r.MotohodinyKonec = item.MotohodinyKonec;

                                    r.DatumVratky = protokol.Datum;
                                    // New rows are left unticked, so the user chooses what is
                                    // returned; buttonVseVratit can tick all of them at once.
                                    r.ZahrnoutDoProtokoluVrácení = false;
                                }
                            }
                        }
                        else if (protokol.Odberatel != null)
                        {
                            // Nevrácené produkty za všechny zápůjčky daného zákazníka
                            foreach (var item in new XPQuery<RadekZapujcky>(protokol.Session).Where(x => x.RadekProtokoluVraceni == null
                            && x.Zapujcka.Odberatel == protokol.Odberatel))
                            {
                                // The query reads saved rows only, so rows already filled on this
                                // protocol are skipped here.
                                if (protokol.Radky.Any(x => x.RadekZapujcky == item)) continue;
                                // Each customer row is set up like a loan-branch row: the same
                                // quantity rule, end motor hours, the protocol date and no tick.
                                RadekProtokoluVraceni r = new RadekProtokoluVraceni(protokol.Session);
                                protokol.Radky.Add(r);
                                r.RadekZapujcky = item;

                                if (item.JeSluzba)
                                    r.Mnozstvi = item.Mnozstvi;
                                else if (item.JeZapujckaNaDny)
                                    r.Vraceno = item.Zapujceno;

                                r.MotohodinyKonec = item.MotohodinyKonec;
                                r.ZahrnoutDoProtokoluVrácení = false;
                                r.DatumVratky = protokol.Datum;
                            }
                        }
                    }
                    finally
                    {
                        protokol.Radky.ResumeChangedEvents();
                    }

                }
            }
        }

        /// <summary>
        /// The last assignment decides for buttonDoplnitVsechny, so the earlier enabling for saved
        /// protocols has no lasting effect. Both the fill and tick buttons end up enabled only in
        /// Zalozeni or Oprava.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();

            if (buttonDoplnitVsechny is not null)
            {
                if (Data is ProtokolVraceniZapujcky protokol)
                {
                    if (!protokol.IsNew)
                    {
                        buttonDoplnitVsechny.Enabled = true;
                    }
                }
            }

            if (buttonVseVratit is not null)
            {
                buttonVseVratit.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
            }

            if (buttonDoplnitVsechny is not null)
            {
                buttonDoplnitVsechny.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
            }
        }
    }
}
