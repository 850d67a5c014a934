/*
 * Adds three action buttons to a generic code-list form over RadaDokladu records. One button gives
 * selected series a default template. Another copies selected series for a new year, copies their
 * data-access rights and reports a summary. The third opens FormRadyProNovyRok. All three buttons
 * are created disabled in GenerujMenu and switched in PriAktualizaciMenu by StavEditace: the first
 * two are enabled only in the Oprava state and the third only outside it.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class CiselnikRadyDokladuForm : FormCiselnik<RadaDokladu>
    {
        public CiselnikRadyDokladuForm(AXFormTask task = null) : base(task) { }

        /// <summary>
        /// These button fields stay null until GenerujMenu runs, which is why PriAktualizaciMenu
        /// checks each one for null before touching it.
        /// </summary>
        AXMenuButton TlacitkoVytvorSablony;
        AXMenuButton TlacitkoRadyProNovyRok;
        AXMenuButton TlacitkoUlohaRadyProNovyRok;
        /// <summary>
        /// The base menu is built first, then the three buttons are appended in this order. Each
        /// starts disabled, so none is usable until PriAktualizaciMenu evaluates the editing state.
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();
            TlacitkoVytvorSablony = PridejTlacitkoAkce("Vytvořit šablony k řadám", TlacitkoVytvorSablony_Clicked);
            TlacitkoVytvorSablony.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            TlacitkoVytvorSablony.ImageName = "Template";
            TlacitkoVytvorSablony.Enabled = false;
            TlacitkoRadyProNovyRok = PridejTlacitkoAkce("Kopie řad pro nový rok", TlacitkoRadyProNovyRok_Clicked);
            TlacitkoRadyProNovyRok.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            TlacitkoRadyProNovyRok.ImageName = "Template";
            TlacitkoRadyProNovyRok.Enabled = false;

            TlacitkoUlohaRadyProNovyRok = PridejTlacitkoAkce("Úloha řady pro nový rok", TlacitkoUlohaRadyProNovyRok_Clicked);
            TlacitkoUlohaRadyProNovyRok.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            TlacitkoUlohaRadyProNovyRok.ImageName = "Template";
            TlacitkoUlohaRadyProNovyRok.Enabled = false;
        }

        /// <summary>
        /// Creates the form with a null task and calls Run with an empty argument array before
        /// Show. It uses no selection or state from this form.
        /// </summary>
        private void TlacitkoUlohaRadyProNovyRok_Clicked(object sender, EventArgs e)
        {
            FormRadyProNovyRok form = new FormRadyProNovyRok(null);
            form.Run(new object[] { } );
            form.Show();
        }

        /// <summary>
        /// The third button takes the opposite condition to the first two, so it is never enabled
        /// together with them. For example, in Oprava the template and copy buttons are on and this
        /// one is off.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            if (TlacitkoVytvorSablony != null) TlacitkoVytvorSablony.Enabled = StavEditace == TypPraceSDatyEnum.Oprava;
            if (TlacitkoRadyProNovyRok != null) TlacitkoRadyProNovyRok.Enabled = StavEditace == TypPraceSDatyEnum.Oprava;
            if (TlacitkoUlohaRadyProNovyRok != null) TlacitkoUlohaRadyProNovyRok.Enabled = StavEditace != TypPraceSDatyEnum.Oprava;
        }

        /// <summary>
        /// Only selected series that have no default template and a non-null document type are
        /// changed. Series that already have a template are left untouched, so clicking twice does
        /// not replace anything.
        /// </summary>
        void TlacitkoVytvorSablony_Clicked(object sender, EventArgs e)
        {
            foreach (RadaDokladu rada in Tabulka.SelectedDataObjects)
            {
                if (rada.SablonaDefault == null)
                {
                    if (rada.TypDokladu != null)
                    {
                        // The document type's system type is compared against a fixed list of
                        // document classes. A FakturaVystavena series, for example, gets a new
                        // SablonaFakturaVystavena in the series' own session, named after the
                        // series. A type matching none of the checks leaves SablonaDefault null.
                        Type trida = rada.TypDokladu.XPObjectType.SystemType;
                        if (trida == typeof(ObjednavkaDosla)) rada.SablonaDefault = new SablonaObjednavkaDosla(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(DodaciList)) rada.SablonaDefault = new SablonaDodaciList(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(ZalohaVystavena)) rada.SablonaDefault = new SablonaZalohaVystavena(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(ZalohaDosla)) rada.SablonaDefault = new SablonaZalohaDosla(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(FakturaVystavena)) rada.SablonaDefault = new SablonaFakturaVystavena(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(ObjednavkaVystavena)) rada.SablonaDefault = new SablonaObjednavkaVystavena(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(Prijemka)) rada.SablonaDefault = new SablonaPrijemka(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(Prevodka)) rada.SablonaDefault = new SablonaPrevodka(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(Vydejka)) rada.SablonaDefault = new SablonaVydejka(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(PokladniDoklad)) rada.SablonaDefault = new SablonaPokladniDoklad(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(BankovniDoklad)) rada.SablonaDefault = new SablonaBankovniDoklad(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(PrikazKUhrade)) rada.SablonaDefault = new SablonaPrikazKUhrade(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(FakturaDosla)) rada.SablonaDefault = new SablonaFakturaDosla(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(VyrobniPrikaz)) rada.SablonaDefault = new SablonaVyrobniPrikaz(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(ZmenaMajetku)) rada.SablonaDefault = new SablonaZmenaMajetku(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(ObecnyUcetniDoklad)) rada.SablonaDefault = new SablonaObecnyUcetniDoklad(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(ServisniZakazka)) rada.SablonaDefault = new SablonaServisniZakazka(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(Zapujcka)) rada.SablonaDefault = new SablonaZapujcka(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(Nabidka)) rada.SablonaDefault = new SablonaNabidka(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(VykazPrace)) rada.SablonaDefault = new SablonaVykazPrace(rada.Session) { Nazev = rada.Nazev };
                        if (trida == typeof(MzdovyDoklad)) rada.SablonaDefault = new SablonaMzdovyDoklad(rada.Session) { Nazev = rada.Nazev };
                        // The null-conditional call validates only a template that was actually
                        // created, which skips series whose type matched nothing.
                        rada.SablonaDefault?.ForceObjectValidation();
                    }
                }
            }
        }

        /// <summary>
        /// The handler reads the form from the clicked menu item rather than using this instance.
        /// It silently does nothing unless that form is in Oprava, its grid is bound to an
        /// XPBaseCollection, and at least one row is selected.
        /// </summary>
        void TlacitkoRadyProNovyRok_Clicked(object sender, EventArgs e)
        {
            if (((AXMenuItem)sender).Form is FormCiselnik)
            {
                FormCiselnik zdrojovyForm = ((AXMenuItem)sender).Form as FormCiselnik;

                if (zdrojovyForm.StavEditace != TypPraceSDatyEnum.Oprava) return;
                if (zdrojovyForm.Tabulka.Data is DevExpress.Xpo.XPBaseCollection && zdrojovyForm.Tabulka.SelectedDataObjects.Count > 0)
                {
                    DevExpress.Xpo.XPBaseCollection collection = (DevExpress.Xpo.XPBaseCollection)zdrojovyForm.Tabulka.Data;
                    // Change notifications are suspended while new series are added, then resumed
                    // before the dialog is shown.
                    collection.SuspendChangedEvents();
                    // zprava collects one error line per failing or warned series. The two
                    // counters feed the summary.
                    string zprava = "";
                    string shrnuti = "";
                    int uspesneVytvorene = 0;
                    int neproveditelneVytvorene = 0;
                    foreach(IAXDataDescription obj in zdrojovyForm.Tabulka.SelectedDataObjects)
                    {
                        if (obj is RadaDokladu)
                        {
                            RadaDokladu staraRada = (RadaDokladu)obj;
                            string chyba = "";
                            // VytvorRaduProNovyRok returns the new series or null and reports
                            // problems through the ref text. A non-null result can still carry
                            // text, which is reported while the series is counted as created.
                            RadaDokladu novaRada = RadaDokladu.VytvorRaduProNovyRok(staraRada, ref chyba);
                            if (novaRada != null)
                            {
                                // The new series is added to the grid's collection, so it appears
                                // alongside the source series.
                                collection.BaseAdd(novaRada);
                                if (!string.IsNullOrWhiteSpace(chyba))
                                {
                                    zprava += string.Format("Chyba u řady {0}: {1}{2}", staraRada, chyba, Environment.NewLine);
                                }
                                uspesneVytvorene++;

                                //prepis prav k datum
                                DevExpress.Xpo.Session s = staraRada.Session;
                                // Each data-access right whose series has the old series' Oid is
                                // duplicated in the same session, pointing at the new series.
                                // Role, data, member, criteria and rights are copied, so the new
                                // series starts with the same access as the old one.
                                foreach (UzivatelskePravoKDatum pravo in s.Query<UzivatelskePravoKDatum>().Where(r => r.Rada.Oid == staraRada.Oid))
                                {
                                    UzivatelskePravoKDatum novePravo = new UzivatelskePravoKDatum(s)
                                    {
                                        Rada = novaRada,
                                        Role = pravo.Role,
                                        Data = pravo.Data,
                                        ClenDat = pravo.ClenDat,
                                        Criteria = pravo.Criteria,
                                        Prava = pravo.Prava
                                    };
                                }
                            }
                            else
                            {
                                // A null result means nothing was created. The error text is
                                // logged and the series counts as not created, and no rights are
                                // copied.
                                zprava += string.Format("Chyba u řady {0}: {1}{2}", staraRada, chyba, Environment.NewLine);
                                neproveditelneVytvorene++;
                            }
                        }
                    }
                    // Placeholder {0} is the newline, {1} the created count and {2} the failed
                    // count. With two series created and one failing, the text is "Vytvořeno 2
                    // nových řad", a line break, then "Nevytvořeno 1 řad".
                    shrnuti = string.Format("Vytvořeno {1} nových řad{0}Nevytvořeno {2} řad", Environment.NewLine, uspesneVytvorene, neproveditelneVytvorene);
                    if (!string.IsNullOrWhiteSpace(zprava))
                    {
                        // The collected error lines are appended after a blank line only when at
                        // least one was recorded.
                        shrnuti += string.Format("{0}{0}{1}", Environment.NewLine, zprava);
                    }
                    collection.ResumeChangedEvents();
                    SupervisorCore.ShowDialogMessage(shrnuti, "Řady pro nový rok", SupervisorCore.AXDialogButtons.OK);
                }
            }
        }
    }
}
