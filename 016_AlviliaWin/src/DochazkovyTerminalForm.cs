/*
 * Records a single attendance punch for the logged-in user. PoNacti, called from OnLoad, loads
 * today's shift and decides whether this punch is an arrival or a departure. It also picks which
 * attendance type to preselect, and it closes the form early when there is no employee subject, no
 * shift for today, or unfinished past shifts that must be fixed first. The check buttons'
 * CheckedChanged handlers then keep JePrichod, typPrichodOdchod and the visible editors in step,
 * and swap the arrival and departure layout groups. The OK button calls zapisdochazku, which
 * validates the input, creates the attendance record plus any shift start or missed shift end
 * records, saves DataSpace and closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace;

using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout.Utils;

namespace Alvilia.Win
{
    public partial class DochazkovyTerminalForm : AXDialogoveOkno
    {

        /// <summary>
        /// Becomes false when PoNacti finds past shifts of this employee whose reported time does
        /// not match the recorded attendance; it only ever goes from true to false.
        /// </summary>
        private bool kontrolaHistorieOK = true;

        private Alvilia.Aplikace.Uzivatel uzivatel;
        private Alvilia.Aplikace.Subjekt zamestnanec;
        private Alvilia.Aplikace.BLDochazka blDochazka;
        private Alvilia.Aplikace.TypPrichodOdchod typPrichodOdchod;
        /// <summary>
        /// Direction of the punch. PoNacti sets it from the shift state, the arrival/departure
        /// button handlers rewrite it, and zapisdochazku reads it to build the record.
        /// </summary>
        private bool JePrichod = false;
        /// <summary>
        /// True only when today's shift had no attendance records at load time. It enables the
        /// shift start logic both in the type handler and in zapisdochazku.
        /// </summary>
        private bool JePrvniPichDne = false;
        private Alvilia.Aplikace.PracovniSmena smena;
        private Alvilia.Aplikace.TypPrichodOdchod typDochazkySmena;
        private Alvilia.Aplikace.TypPrichodOdchod typDochazkyPochuzka;
        private Alvilia.Aplikace.TypPrichodOdchod typDochazkyObed;
        private Alvilia.Aplikace.TypPrichodOdchod typDochazkyLekar;
        private Alvilia.Aplikace.TypPrichodOdchod typDochazkySoukrome;
        private Alvilia.Aplikace.TypPrichodOdchod typDochazkySluzebka;
        /// <summary>
        /// Message text built up in PoNacti: a header line, then one line per badly reported shift,
        /// then the closing instruction.
        /// </summary>
        private string kontrolaHistorieTextChyby;
        /// <summary>
        /// Set when the employee's most recent record before today is not a shift end.
        /// zapisdochazku then requires an end time for that earlier shift and writes a shift end
        /// record for it.
        /// </summary>
        private bool doplnitKonecSmeny = false;
        /// <summary>
        /// Shift that owns the unfinished record found in PoNacti; it is non-null exactly when
        /// doplnitKonecSmeny is true.
        /// </summary>
        private Alvilia.Aplikace.PracovniSmena SmenaKDopolneniKonce;
        /// <summary>
        /// Recomputed by checkedButtonTypCheckedChanged. It is true for a first arrival of the day
        /// whose type is not shift, political resistance or illness, and in that case a start time
        /// must be entered.
        /// </summary>
        private bool doplnitZacateksmeny = false;
        /// <summary>
        /// Set at the very end of zapisdochazku, after Close. It is true for a departure that does
        /// not end the shift, so the caller can read it once the dialog has closed.
        /// </summary>
        public bool OtevriNovyForm = false;
        #region Rezervace
        /// <summary>
        /// Maps type buttons to attendance types; PoNacti checks the button whose mapped value
        /// equals the preselected type.
        /// </summary>
        private Dictionary<CheckButton, TypPrichodOdchod> dict = new Dictionary<CheckButton, TypPrichodOdchod>();
        #endregion

        #region Real time clock
        /// <summary>
        /// Ticks once per second to refresh the clock label; it is stopped and disposed in Dispose
        /// so no tick reaches a disposed label.
        /// </summary>
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Every query, every new record and the final Save go through this space; the form
        /// disposes it.
        /// </summary>
        public AXSpace DataSpace = new DatovyProstor();
        /// <summary>
        /// Keyed by car Oid. The value is the car's still-open arrival or departure record, or
        /// null. Filled once in PoNacti and read by the radio group tooltip.
        /// </summary>
        Dictionary<int, ZaznamDochazky> pichyAut = new Dictionary<int, ZaznamDochazky>();
        /// <summary>
        /// Keyed by car Oid. The value is another user's reservation that covers the current
        /// moment, or null. It is only looked up when the car has no open record.
        /// </summary>
        Dictionary<int, Rezervace> rezervaceAut = new Dictionary<int, Rezervace>();
        #endregion

        /// <summary>
        /// The designer layout is built in Init; the data loading waits for OnLoad.
        /// </summary>
        public DochazkovyTerminalForm()
        {
            Init();
        }

        /// <summary>
        /// Stops the timer before disposing it, then releases the data space, the editors, the
        /// layout items and the designer container, and finally calls the base Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {
                timer?.Stop();
                timer?.Dispose();
                DataSpace?.Dispose();
                radioGroup1?.Dispose();
                dateEdit1?.Dispose();
                checkButtonSoukrome?.Dispose();
                checkButtonSluzebka?.Dispose();
                checkButtonObed?.Dispose();
                checkButtonTypLekar?.Dispose();
                checkButtonTypPochuzka?.Dispose();
                checkButtonTypSmena?.Dispose();
                memoEdit1?.Dispose();
                labelControlZamestnanec?.Dispose();
                checkButtonOdchod?.Dispose();
                checkButtonPrichod?.Dispose();
                simpleButton1?.Dispose();
                axLayoutItemControl1?.Dispose();
                axLayoutItemControl2?.Dispose();
                axLayoutItemControl5?.Dispose();
                axLayoutItemControl8?.Dispose();
                simpleSeparator1?.Dispose();
                simpleSeparator2?.Dispose();
                axLayoutItemControl3?.Dispose();
                axLayoutItemControl9?.Dispose();
                axLayoutItemControl10?.Dispose();
                axLayoutItemControl11?.Dispose();
                axLayoutItemControl12?.Dispose();
                timeEditUkonceni?.Dispose();
                timeEditZahajeni?.Dispose();
                layoutControlGroup2?.Dispose();
                simpleSeparatorTypu?.Dispose();
                layoutControlGroupOdchod?.Dispose();
                axLayoutItemControl15?.Dispose();
                axLayoutItemControl7?.Dispose();
                axLayoutItemControl14?.Dispose();
                layoutControlGroupPrichod?.Dispose();
                axLayoutItemControl16?.Dispose();
                axLayoutItemControlcasUkonceniSmeny?.Dispose();
                memoEdit2?.Dispose();
                axLayoutItemControl19?.Dispose();
                durationEdit1?.Dispose();
                axLayoutItemControl6?.Dispose();
                defaultToolTipController1?.Dispose();
                dataLayoutControl1?.Dispose();
                layoutControlGroup1?.Dispose();
                layoutControlGroup3?.Dispose();
                pictureEdit1?.Dispose();
                layoutControlItem2?.Dispose();
                simpleLabelItem1?.Dispose();
                labelControl1?.Dispose();
                layoutControlItem1?.Dispose();
                emptySpaceItem1?.Dispose();
                axLayoutItemControl13?.Dispose();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fills the duration combo after InitializeComponent has created it. The last item, "do
        /// konce směny" with TimeSpan.Zero, must stay last: zapisdochazku compares SelectedIndex
        /// with Count - 1 to skip the return-time check, and durationEdit1_SelectedValueChanged
        /// clears the return date on a zero span.
        /// </summary>
        private void Init()
        {
            InitializeComponent();
            this.durationEdit1.Properties.Items.Clear();
            this.durationEdit1.Properties.Items.Add(new TimeSpanDescriptionItem("15 minut", TimeSpan.FromMinutes(15)));
            this.durationEdit1.Properties.Items.Add(new TimeSpanDescriptionItem("30 minut", TimeSpan.FromMinutes(30)));
            this.durationEdit1.Properties.Items.Add(new TimeSpanDescriptionItem("45 minut", TimeSpan.FromMinutes(45)));
            this.durationEdit1.Properties.Items.Add(new TimeSpanDescriptionItem("1 hodina", TimeSpan.FromHours(1)));
            this.durationEdit1.Properties.Items.Add(new TimeSpanDescriptionItem("1.5 hodiny", TimeSpan.FromMinutes(90)));
            this.durationEdit1.Properties.Items.Add(new TimeSpanDescriptionItem("2 hodiny", TimeSpan.FromHours(2)));
            this.durationEdit1.Properties.Items.Add(new TimeSpanDescriptionItem("3 hodiny", TimeSpan.FromHours(3)));
            this.durationEdit1.Properties.Items.Add(new TimeSpanDescriptionItem("4 hodiny", TimeSpan.FromHours(4)));
            this.durationEdit1.Properties.Items.Add(new TimeSpanDescriptionItem("5 hodin", TimeSpan.FromHours(5)));
            this.durationEdit1.Properties.Items.Add(new TimeSpanDescriptionItem("6 hodin", TimeSpan.FromHours(6)));
            this.durationEdit1.Properties.Items.Add(new TimeSpanDescriptionItem("7 hodin", TimeSpan.FromHours(7)));
            this.durationEdit1.Properties.Items.Add(new TimeSpanDescriptionItem("8 hodin", TimeSpan.FromHours(8)));
            this.durationEdit1.Properties.Items.Add(new TimeSpanDescriptionItem("do konce směny", TimeSpan.Zero));
        }

        /// <summary>
        /// PoNacti runs after base.OnLoad so the form and the layout control exist. The window is
        /// then shrunk to the layout's minimum size for whichever group PoNacti left visible.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            PoNacti();
            this.ClientSize = dataLayoutControl1.Root.MinSize;
        }

        #region Private methods

        /// <summary>
        /// Each early exit shows a message, closes the form and returns. Any exception is caught at
        /// the end and reported, and the form then stays open.
        /// </summary>
        public void PoNacti()
        {
            try
            {
                // Each type is looked up by its code and stored both in a field and in the
                // matching button's Tag. A missing code yields null, and that button then carries
                // no type.
                typDochazkySmena = DataSpace.Session.Query<TypPrichodOdchod>().Where(t => t.Kod == TypPrichodOdchod.KodTypuSmena).FirstOrDefault();
                this.checkButtonTypSmena.Tag = typDochazkySmena;
                typDochazkyObed = DataSpace.Session.Query<TypPrichodOdchod>().Where(t => t.Kod == TypPrichodOdchod.KodTypuObed).FirstOrDefault();
                this.checkButtonObed.Tag = typDochazkyObed;
                typDochazkyLekar = DataSpace.Session.Query<TypPrichodOdchod>().Where(t => t.Kod == TypPrichodOdchod.KodTypuLekar).FirstOrDefault();
                this.checkButtonTypLekar.Tag = typDochazkyLekar;
                typDochazkyPochuzka = DataSpace.Session.Query<TypPrichodOdchod>().Where(t => t.Kod == TypPrichodOdchod.KodTypuPochuzka).FirstOrDefault();
                this.checkButtonTypPochuzka.Tag = typDochazkyPochuzka;
                typDochazkySluzebka = DataSpace.Session.Query<TypPrichodOdchod>().Where(t => t.Kod == TypPrichodOdchod.KodTypuSluzebniCesta).FirstOrDefault();
                this.checkButtonSluzebka.Tag = typDochazkySluzebka;
                typDochazkySoukrome = DataSpace.Session.Query<TypPrichodOdchod>().Where(t => t.Kod == TypPrichodOdchod.KodTypuSoukrome).FirstOrDefault();
                this.checkButtonSoukrome.Tag = typDochazkySoukrome;

                // The punch belongs to the logged-in user's linked subject; without one the
                // terminal cannot work.
                uzivatel = Uzivatel.DejPrihlasenehoUzivatele(DataSpace);
                if (uzivatel?.Subjekt == null)
                {
                    Torravio.Framework.SupervisorCore.ShowDialogMessage("Přihlášený uživatel není spojen se subjektem zaměstnance. Kontaktujte administrátora.","", AXDialogButtons.OK, null);
                    this.Close();
                    return;
                }
                if (uzivatel.Subjekt.Obrazek != null)
                {
                    // The subject's preview bytes are decoded into the photo box; without a
                    // picture only the background colour is set.
                    this.pictureEdit1.Image = Image.FromStream(new MemoryStream(uzivatel.Subjekt.Obrazek.Nahled));
                }
                else
                {
                    pictureEdit1.BackColor = Supervisor.GetColorByName("Control");
                }
                zamestnanec = uzivatel.Subjekt;

                // Today's shift is the employee's shift whose basic start time falls on the
                // current calendar date; FirstOrDefault takes the first match if there are
                // several.
                smena = DataSpace.Query<PracovniSmena>().Where(x => x.Subjekt.Oid == this.zamestnanec.Oid && x.ZakladniDobaOd.Date == DateTime.Now.Date).FirstOrDefault();
                if(smena == null)
                {
                    Torravio.Framework.SupervisorCore.ShowDialogMessage("Neexistuje směna pro dnešní den. Docházku nelze použít.","", AXDialogButtons.OK, null);
                    this.Close();
                    return;
                }

                // No records yet today, so this punch must be the first arrival and defaults to
                // the shift type.
                if (smena.Dochazka.Count == 0)
                {
                    this.JePrichod = true;
                    this.JePrvniPichDne = true;
                    this.typPrichodOdchod = typDochazkySmena;
                    // Latest record by this user dated before today. If it is not a shift end, the
                    // shift it belongs to was left open and its end must be supplied on this
                    // punch.
                    ZaznamDochazky zaznam = DataSpace.Session.Query<ZaznamDochazky>().Where(x => x.Kdo == zamestnanec.Uzivatel & x.Cas.Date < DateTime.Now.Date ).OrderByDescending(x => x.Cas).FirstOrDefault();
                    if (zaznam != null)
                    {
                        if (zaznam.JeKonecSmeny == false)
                        {
                            this.SmenaKDopolneniKonce = zaznam.Smena;
                            this.doplnitKonecSmeny = true;
                        }
                    }
                    // The history check runs only when there is no missed shift end to fill in.
                    if (this.doplnitKonecSmeny == false)
                    {
                        // Lists shifts from the last month before today, for employees flagged for
                        // checking and on or after a fixed cut-off. A shift is listed if recorded
                        // time exceeds reported time by more than one minute while reported time
                        // is under 12 hours. It is also listed if no time was recorded but the
                        // shift has a fund and reported time is under 8 hours. The tick constants
                        // are 60 s, 12 h and 8 h. Example: 8 h 30 min recorded and 8 h reported
                        // gives a 30 minute gap with 8 h < 12 h, so the shift is listed.
                        IOrderedQueryable<PracovniSmena> neucetniSmeny = DataSpace.Query<PracovniSmena>().Where(x => x.Subjekt.Oid == zamestnanec.Oid && (x.Subjekt.KontrolovatVykazanouDochazku == true) && (x.ZakladniDobaOd >= new DateTime(2013, 10, 1)) && x.ZakladniDobaOd.Date < DateTime.Now.Date && (x.ZakladniDobaOd.Date >= DateTime.Now.Date.AddMonths(-1)) && ((((x.DenniDochazkaPrace + x.DenniDochazkaAbsence) - (x.DenniVykazanaAbsence + x.DenniVykazanaPrace)) > TimeSpan.FromTicks(1L * 60 * 10000000)) && (((x.DenniVykazanaAbsence) + (x.DenniVykazanaPrace)) < TimeSpan.FromTicks(12L * 60 * 60 * 10000000)) || ((x.DenniDochazkaPrace + x.DenniDochazkaAbsence) == TimeSpan.Zero) && (x.DenniFond > 0) && (((x.DenniVykazanaAbsence) + (x.DenniVykazanaPrace)) < TimeSpan.FromTicks(8L * 60 * 60 * 10000000)))).OrderBy(x => x.ZakladniDobaOd);
                        if (neucetniSmeny.Any())
                        {
                            this.kontrolaHistorieOK = false;
                            this.kontrolaHistorieTextChyby = "Existují špatně výkázáne směny!" + Environment.NewLine + Environment.NewLine;
                            foreach (PracovniSmena kk in neucetniSmeny)
                            {
                                this.kontrolaHistorieTextChyby = this.kontrolaHistorieTextChyby + kk?.ToString() + Environment.NewLine;
                            }
                        }
                        // The form is blocked only if the current shift's subject is itself
                        // flagged for checking; a null subject counts as not flagged.
                        if ((this.smena.Subjekt?.KontrolovatVykazanouDochazku ?? false) == true & this.kontrolaHistorieOK == false)
                        {
                            this.kontrolaHistorieTextChyby = this.kontrolaHistorieTextChyby + Environment.NewLine + "Před dalším používáním docházky tyto směny opravte.";
                            Torravio.Framework.SupervisorCore.ShowDialogMessage(this.kontrolaHistorieTextChyby, "", AXDialogButtons.OK, null);
                            this.Close();
                            return;
                        }
                    }
                }
                else
                {
                    // Records already exist today. A present employee is leaving; an absent one is
                    // returning.
                    if (zamestnanec.JePritomen)
                    {
                        this.JePrichod = false;
                        this.typPrichodOdchod = typDochazkyPochuzka;
                        // Hours 11 to 13 cover 11:00 through 13:59, when the default becomes
                        // lunch. Example: at 12:30 Hour is 12, so lunch is preselected.
                        if (DateTime.Now.Hour >= 11 && DateTime.Now.Hour <= 13)
                        {
                            this.typPrichodOdchod = typDochazkyObed;
                            foreach (ZaznamDochazky zaznam in smena.Dochazka)
                            {
                                // Falls back to an errand if any accounting or direct departure
                                // today has no type or is an illness departure.
                                if (zaznam.TypZapisu == ZaznamDochazky.TypZapisuDochazkyEnum.Ucetni || zaznam.TypZapisu == ZaznamDochazky.TypZapisuDochazkyEnum.Prima)
                                {
                                    if (zaznam.JeOdchod)
                                    {
                                        if (zaznam.TypPrichodOdchod == null || zaznam.TypPrichodOdchod.DruhDoby == DruhPracovniDobyEnum.Nemoc)
                                        {
                                            this.typPrichodOdchod = typDochazkyPochuzka;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        this.JePrichod = true;
                        this.typPrichodOdchod = this.typDochazkySmena;
                        // Sorting newest first makes the loop below find the latest departure. The
                        // sort is cleared afterwards so later readers of the collection see its
                        // normal order.
                        smena.Dochazka.Sorting.Add(new SortProperty("Cas", DevExpress.Xpo.DB.SortingDirection.Descending));
                        foreach (ZaznamDochazky zaznam in smena.Dochazka)
                        {
                            if (zaznam.TypZapisu == ZaznamDochazky.TypZapisuDochazkyEnum.Ucetni || zaznam.TypZapisu == ZaznamDochazky.TypZapisuDochazkyEnum.Prima)
                            {
                                if (zaznam.JeOdchod)
                                {
                                    // A returning employee gets the type of the departure being
                                    // ended. If no such departure exists, the type stays shift; if
                                    // that departure has no type, it stays null and no type button
                                    // is checked.
                                    this.typPrichodOdchod = zaznam.TypPrichodOdchod;
                                    break;
                                }
                            }
                        }
                        smena.Dochazka.Sorting.Clear();
                    }
                }

                // Shows the employee's display name; the photo and label share the header row.
                this.labelControlZamestnanec.Text = zamestnanec.ToString();
                timer.Interval = 1000; // 1 Sec.
                timer.Tick += timer_Tick;
                timer.Start();
                // This handler is added on top of the one wired by the designer. Both run on every
                // checked-state change of this button and set JePrichod to false.
                this.checkButtonOdchod.CheckedChanged += new System.EventHandler(this.checkButtonOdchod_CheckedChanged);
                this.checkButtonOdchod.GroupIndex = 0;
                this.checkButtonOdchod.Checked = this.JePrichod == false;
                // Only the button for the computed direction is enabled, so the user cannot switch
                // between arrival and departure.
                this.checkButtonOdchod.Enabled = this.JePrichod == false;

                if (this.checkButtonOdchod.Checked)
                {
                    this.checkButtonOdchod.Appearance.BackColor = DXSkinColors.FillColors.Danger;
                }

                // Like the departure button, the arrival button ends up with two CheckedChanged
                // handlers, the designer's and this one, and both set JePrichod to true.
                this.checkButtonPrichod.CheckedChanged += new System.EventHandler(this.checkPrichod_Clicked);
                this.checkButtonPrichod.GroupIndex = 0;
                this.checkButtonPrichod.Checked = this.JePrichod == true;
                this.checkButtonPrichod.Enabled = this.JePrichod == true;
                if (this.checkButtonPrichod.Checked)
                {
                    this.checkButtonPrichod.Appearance.BackColor = DXSkinColors.FillColors.Success;
                }

                // The editor's default value is cleared so that the end time of the earlier shift
                // starts empty; the block below may refill it.
                if (SmenaKDopolneniKonce != null)
                {
                    this.timeEditUkonceni.EditValue = null;
                }

                // Asserting the chosen direction again after both assignments leaves that button
                // checked, with its handler having set JePrichod and swapped the layout groups.
                if (this.JePrichod)
                {
                    this.checkButtonPrichod.Checked = true;
                }
                else
                {
                    this.checkButtonOdchod.Checked = true;
                }

                // Checking the type button whose Tag equals the preselected type runs
                // checkedButtonTypCheckedChanged. That sets doplnitZacateksmeny, captions,
                // placeholders and which editors are enabled.
                foreach (System.Windows.Forms.Control c in this.dataLayoutControl1.Controls)
                {
                    if (c.Tag is Alvilia.Aplikace.TypPrichodOdchod && (Alvilia.Aplikace.TypPrichodOdchod)c.Tag == this.typPrichodOdchod)
                    {
                        ((CheckButton)c).Checked = true;
                    }
                }

                // Nastavení check button podle typu příchodu odchodu
                foreach (var kvp in dict)
                {
                    // Stops at the first button mapped to the preselected type.
                    if (kvp.Value == typPrichodOdchod)
                    {
                        kvp.Key.Checked = true;
                        break;
                    }
                }

                // The caption names the date of the unfinished shift so the user knows which day
                // the end time belongs to.
                if (doplnitKonecSmeny == true)
                {
                    (this.dataLayoutControl1.GetItemByControl(this.timeEditUkonceni)).Text = "Čas ukončení směny z " + SmenaKDopolneniKonce.ZakladniDobaOd.Date.ToShortDateString();
                    this.timeEditUkonceni.Visible = true;
                    // The latest record of the unfinished shift decides whether the end time can
                    // be derived. Types are compared by Oid.
                    ZaznamDochazky zaznam = SmenaKDopolneniKonce.Dochazka.OrderBy(x => x.Cas).LastOrDefault();
                    if (zaznam != null)
                    {
                        if (zaznam.TypDochazky?.Oid == typDochazkyLekar?.Oid)
                        {
                            // A doctor visit that started by noon is closed at 12:00 of that day;
                            // a later one is closed at its own time. Example: 09:15 gives 12:00,
                            // 14:20 stays 14:20. The editor is then locked.
                            if (zaznam.Cas.Hour <= 12)
                            {
                                this.timeEditUkonceni.EditValue = zaznam.Cas.Date.AddHours(12);
                            }
                            else
                            {
                                this.timeEditUkonceni.EditValue = zaznam.Cas;
                            }
                            this.timeEditUkonceni.Enabled = false;
                        }
                        else
                        {
                            this.timeEditUkonceni.Enabled = true;
                        }
                    }
                    else
                    {
                        this.timeEditUkonceni.Enabled = true;
                    }
                }
                else
                {
                    this.timeEditUkonceni.Enabled = false;
                    this.timeEditUkonceni.Visible = false;
                }

                // doplnitZacateksmeny was just set by the type handler triggered above, so the
                // start-time editor follows the selected type.
                if (doplnitZacateksmeny == true)
                {
                    this.timeEditZahajeni.Enabled = true;
                    this.timeEditZahajeni.Visible = true;
                }
                else
                {
                    this.timeEditZahajeni.Enabled = false;
                    this.timeEditZahajeni.Visible = false;
                }

                // The dialog is centered on its owner's screen; the business logic object is
                // created once per form.
                SupervisorKlasikWin.CenterOnOwnerScreen(this.FindForm(), null);
                blDochazka = new BLDochazka();

                this.radioGroup1.Properties.Items.Clear();
                // The first item has a null value and means "no car"; zapisdochazku attaches a car
                // only when the selected value is a car.
                this.radioGroup1.Properties.Items.Add(new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "Žádný"));
                foreach (FiremniAutomobil firemniAutomobil in DataSpace.Session.Query<FiremniAutomobil>())
                {
                    DateTime nyni = DateTime.Now;
                    bool enabled = true;
                    // Latest arrival or departure that used this car within the past month and
                    // before now.
                    ZaznamDochazky pichsautem = DataSpace.Session.Query<ZaznamDochazky>().Where(p => p.Automobil == firemniAutomobil && p.Cas > nyni.AddMonths(-1) && (p.JePrichod || p.JeOdchod) && p.Cas < nyni).OrderByDescending(p => p.Cas).FirstOrDefault();
                    Rezervace rezervace = null;
                    if (pichsautem != null)
                    {
                        // If the same person has punched again after that record, the car trip is
                        // treated as finished and the record is dropped.
                        if (DataSpace.Session.Query<ZaznamDochazky>().Count(p => p.Kdo == pichsautem.Kdo && p.Cas > pichsautem.Cas && (p.JePrichod || p.JeOdchod || p.JeZacatekSmeny || p.JeKonecSmeny)) > 0)
                        {
                            pichsautem = null;
                        }
                    }
                    if (pichsautem == null)
                    {
                        // Reservations are matched by GUID. Only a reservation by another user
                        // that covers the current moment blocks the car; the user's own
                        // reservation does not.
                        rezervace = DataSpace.Session.Query<Rezervace>().Where(x => x.Co != null && x.Co.GUID == firemniAutomobil.GUID.GUID && x.Od <= nyni && x.Do >= nyni && x.Kdo.GUID != uzivatel.GUID.GUID).FirstOrDefault();
                        if (rezervace != null)
                        {
                            enabled = false;
                        }
                    }
                    else
                    {
                        enabled = false;
                    }
                    string text = firemniAutomobil.ToString();

                    // These dictionaries are never cleared, and Add throws on a repeated key, so
                    // each car Oid can be added only once per form instance.
                    pichyAut.Add(firemniAutomobil.Oid, pichsautem);
                    rezervaceAut.Add(firemniAutomobil.Oid, rezervace);
                    this.radioGroup1.Properties.Items.Add(new DevExpress.XtraEditors.Controls.RadioGroupItem(firemniAutomobil, text, enabled));
                    // The radio group grows with the number of cars listed.
                    radioGroup1.Properties.AutoHeight = true;
                }
                // Fills the clock label at once instead of waiting one second for the first tick.
                timer_Tick(this, new EventArgs());
            }
            catch (Exception ex)
            {
                Torravio.Framework.SupervisorCore.ShowException(ex, Torravio.Framework.LogSeverityEnum.Error, null);
            }
        }

        #endregion

        #region control evet handlers

        /// <summary>
        /// Added in PoNacti next to the designer's handler; it sets JePrichod to false and
        /// refreshes the captions on any change of the button's checked state.
        /// </summary>
        private void checkButtonOdchod_CheckedChanged(object sender, EventArgs e)
        {
            JePrichod = false;
            NastavCaptions();
        }


        private void tl_Clicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Added in PoNacti next to the designer's handler for the arrival button; it sets
        /// JePrichod to true and refreshes the captions.
        /// </summary>
        private void checkPrichod_Clicked(object sender, EventArgs e)
        {
            JePrichod = true;
            NastavCaptions();
        }


        /// <summary>
        /// Every layout child tagged with an attendance type gets that type's arrival or departure
        /// name, based on the current JePrichod.
        /// </summary>
        private void NastavCaptions()
        {

            foreach (Control c in dataLayoutControl1.Controls)
            {
                if (c.Tag is TypPrichodOdchod)
                {
                    if (JePrichod)
                        c.Text = ((TypPrichodOdchod)c.Tag).NazevPrichod;
                    else
                        c.Text = ((TypPrichodOdchod)c.Tag).NazevOdchod;
                }
            }
        }

        private void OKButton_Clicked(object sender, EventArgs e)
        {

        }

        #endregion

        #region Real time clock
        /// <summary>
        /// Shows the weekday, day, month name, year and 24-hour time; names follow the current
        /// culture.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            labelControl1.Text= DateTime.Now.ToString("dddd dd.MMMM yyyy HH:mm:ss");
        }
        #endregion

        #region Generování docházkového záznamu

        /// <summary>
        /// Validates first and returns on the first failing check without saving anything. It then
        /// writes the records, recalculates the shift, saves and closes the form. Any extra records
        /// are created only inside the first-arrival branch.
        /// </summary>
        private void zapisdochazku()
        {
            if (JePrichod == false)
            {
                // An errand departure needs a reason in the departure note.
                if (this.typPrichodOdchod == this.typDochazkyPochuzka)
                {
                    if (string.IsNullOrWhiteSpace(memoEdit1.Text))
                    {
                        // The message shown is the note's placeholder text, which the type handler
                        // set to the errand reason prompt.
                        Torravio.Framework.SupervisorCore.ShowDialogMessage(memoEdit1.Properties.NullValuePrompt,"", AXDialogButtons.OK, null);
                        return;
                    }
                    // The return time must lie in the future unless the last duration item,
                    // meaning until the end of the shift, is selected. Example: at 10:00 with "2
                    // hodiny", dateEdit1 is 12:00, which passes; with nothing chosen and the date
                    // still at its minimum value, the check fails.
                    if (this.durationEdit1.SelectedIndex != this.durationEdit1.Properties.Items.Count - 1 && this.dateEdit1.DateTime < DateTime.Now)
                    {
                        SupervisorCore.ShowDialogMessage("Zadejte předpokládaný čas návratu.","",  AXDialogButtons.OK, null);
                        return;
                    }
                }
            }

            // In the Projekt2010 mode a first arrival with the shift type after 08:00, on a day
            // with a fund, needs a note in the arrival memo.
            if (SupervisorKlasikCore.Projekt2010 && JePrichod && JePrvniPichDne && this.typPrichodOdchod == this.typDochazkySmena)
            {

                if (DateTime.Now > DateTime.Today.AddHours(8) && smena.DenniFond > 0 && string.IsNullOrWhiteSpace(memoEdit2.Text))
                {
                    // The type handler gives both memos the same placeholder, so this message
                    // shows the late-arrival prompt even though it is read from memoEdit1.
                    Torravio.Framework.SupervisorCore.ShowDialogMessage(memoEdit1.Properties.NullValuePrompt, "", AXDialogButtons.OK, null);
                    return;
                }
            }
            bool potvrzeno = false;
            // Extra records are written only for the day's first arrival, when the shift still has
            // no attendance.
            if (this.JePrichod && this.smena != null && this.smena.Dochazka.Count == 0)
            {
                // Matches the condition used for doplnitZacateksmeny: a non-shift type other than
                // political resistance or illness needs a separate shift start record with an
                // explicitly entered start time.
                potvrzeno = (this.typPrichodOdchod == null || this.typPrichodOdchod.Kod != "SM") && this.typPrichodOdchod.DruhDoby != Alvilia.Aplikace.DruhPracovniDobyEnum.PolitickyOdpor && this.typPrichodOdchod.DruhDoby != Alvilia.Aplikace.DruhPracovniDobyEnum.Nemoc;
                if (potvrzeno == true)
                {
                    if (this.timeEditZahajeni.EditValue == null || !(this.timeEditZahajeni.EditValue is DateTime))
                    {
                        Torravio.Framework.SupervisorCore.ShowDialogMessage("Nezadán čas zahájení směny", "", AXDialogButtons.OK, null);
                        return;
                    }
                }


                // The missed end of an earlier shift is written on this same save.
                if (doplnitKonecSmeny == true)
                {
                    if (this.timeEditUkonceni.EditValue == null || !(this.timeEditUkonceni.EditValue is DateTime))
                    {
                        Torravio.Framework.SupervisorCore.ShowDialogMessage("Nezadán čas ukončení minulé směny", "", AXDialogButtons.OK, null);
                        return;
                    }
                    if (this.timeEditUkonceni.EditValue is DateTime)
                    {
                        // Only the hour and minute of the entered time are kept, and they are
                        // moved onto the earlier shift's date. Example: 16:45 entered for a shift
                        // that started on the 14th becomes 16:45 on the 14th.
                        DateTime editValue = (DateTime)this.timeEditUkonceni.EditValue;
                        this.timeEditUkonceni.EditValue = this.SmenaKDopolneniKonce.ZakladniDobaOd.Date.AddHours(editValue.Hour).AddMinutes(editValue.Minute);
                    }

                    if (this.SmenaKDopolneniKonce == null || this.SmenaKDopolneniKonce.ZakladniDobaOd.Date != ((DateTime)this.timeEditUkonceni.EditValue).Date)
                    {
                        Torravio.Framework.SupervisorCore.ShowDialogMessage("Chybně zadán čas ukončení minulé směny", "", AXDialogButtons.OK, null);
                        return;
                    }

                    // The end record is created in the current shift's session and attached to the
                    // earlier shift and its employee's user account.
                    ZaznamDochazky zaznambyl = new ZaznamDochazky(this.smena.Session);
                    zaznambyl.Smena = this.SmenaKDopolneniKonce;
                    zaznambyl.Kdo = this.SmenaKDopolneniKonce.Zamestnanec.Uzivatel;
                    zaznambyl.JeZacatekSmeny = false;
                    zaznambyl.JeKonecSmeny = true;
                    zaznambyl.CasSystem = DateTime.Now;
                    zaznambyl.Cas = (DateTime)this.timeEditUkonceni.EditValue;
                    zaznambyl.TypZapisu = ZaznamDochazky.TypZapisuDochazkyEnum.Prima;
                    // Forces the earlier shift to revalidate now that it has an end record.
                    this.SmenaKDopolneniKonce.ForceObjectValidation();
                }
                if (potvrzeno == true)
                {
                    // The start record uses the time the user entered and the chosen type. The
                    // main record below still records the actual arrival moment.
                    ZaznamDochazky zaznam = new ZaznamDochazky(this.smena.Session);
                    zaznam.Smena = this.smena;
                    zaznam.Kdo = this.smena.Zamestnanec.Uzivatel;
                    zaznam.JeZacatekSmeny = true;
                    zaznam.JeKonecSmeny = false;
                    zaznam.CasSystem = DateTime.Now;
                    zaznam.Cas = (DateTime)this.timeEditZahajeni.EditValue;
                    zaznam.TypPrichodOdchod = this.typPrichodOdchod;
                    zaznam.TypDochazky = this.typPrichodOdchod;
                    zaznam.TypZapisu = ZaznamDochazky.TypZapisuDochazkyEnum.Prima;
                }
            }
            // The main record is created in DataSpace for the logged-in user and attached to
            // today's shift.
            ZaznamDochazky zaznamDochazky = new Alvilia.Aplikace.ZaznamDochazky(DataSpace);
            zaznamDochazky.TypZapisu = ZaznamDochazky.TypZapisuDochazkyEnum.Prima;
            zaznamDochazky.Smena = smena;
            zaznamDochazky.Kdo = Uzivatel.DejPrihlasenehoUzivatele(DataSpace);
            DateTime now = DateTime.Now;
            // Milliseconds are dropped. Example: 10:15:42.873 becomes 10:15:42.
            zaznamDochazky.Cas = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
            if (this.JePrichod)
            {
                zaznamDochazky.JePrichod = true;
                zaznamDochazky.JeOdchod = false;
            }
            else
            {
                zaznamDochazky.JePrichod = false;
                zaznamDochazky.JeOdchod = true;
                // Only departures carry the attendance type in TypDochazky; arrivals keep just
                // TypPrichodOdchod.
                zaznamDochazky.TypDochazky = this.typPrichodOdchod;
            }
            if (JePrichod == true)
            {
                zaznamDochazky.Poznamka = memoEdit2.Text;
            }
            if (JePrichod == false)
            {
                zaznamDochazky.Poznamka = memoEdit1.Text;
            }

            // A future return time from dateEdit1 is stored. An errand without one, for example
            // "do konce směny", which clears the date, gets DateTime.MaxValue as an open-ended
            // return.
            if (this.dateEdit1.EditValue is DateTime datum && datum > DateTime.Now)
            {
                zaznamDochazky.PredpokladanyCasUkonceni = this.dateEdit1.DateTime;
            }
            else
            {
                if (this.JePrichod == false && this.typPrichodOdchod == this.typDochazkyPochuzka)
                {
                    zaznamDochazky.PredpokladanyCasUkonceni = DateTime.MaxValue;
                }
            }
            if (this.radioGroup1.EditValue is FiremniAutomobil)
            {
                zaznamDochazky.Automobil = (FiremniAutomobil)this.radioGroup1.EditValue;
            }
            zaznamDochazky.TypPrichodOdchod = typPrichodOdchod;
            // With the shift type, the day's first arrival starts the shift and any departure ends
            // it.
            if (zaznamDochazky.TypPrichodOdchod != null && zaznamDochazky.TypPrichodOdchod.Kod == "SM")
            {
                if (this.JePrvniPichDne && zaznamDochazky.JePrichod)
                {
                    zaznamDochazky.JeZacatekSmeny = true;
                }
                if (zaznamDochazky.JeOdchod)
                {
                    zaznamDochazky.JeKonecSmeny = true;
                }
            }
            
            // Flags the shift for recalculation of recorded and reported time before validation
            // and the save.
            smena.PrepocistDochazku = true;
            smena.PrepocistVykazanouPraci = true;
            smena.ForceObjectValidation();
            
            // Everything created above is persisted in one save, then the dialog closes.
            DataSpace.Save(true);
            this.FindForm().Close();
            // Set after Close, so callers must read it only once the dialog has returned.
            this.OtevriNovyForm = zaznamDochazky.JeOdchod && !zaznamDochazky.JeKonecSmeny;
        }

        #endregion

        private void durationEdit1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Designer-wired arrival handler. It bolds the arrival button, hides the departure group
        /// and puts the arrival group back below the type separator, inside one layout update.
        /// Items are found by their designer Name strings, so renaming them in the designer makes
        /// these lookups return null and the swap is skipped.
        /// </summary>
        private void checkButtonPrichod_CheckedChanged(object sender, EventArgs e)
        {
            this.JePrichod = true;
            this.FindForm().SuspendLayout();
            this.checkButtonOdchod.Appearance.Font = new Font(this.checkButtonOdchod.Appearance.Font, FontStyle.Regular);
            this.checkButtonPrichod.Appearance.Font = new Font(this.checkButtonPrichod.Appearance.Font, FontStyle.Bold);
            this.NastavCaptions();
            this.FindForm().ClientSize = new Size(500, 650);

            this.dataLayoutControl1.BeginUpdate();
            var item = dataLayoutControl1.Items.FindByName("layoutControlGroupOdchod");
            var item2 = dataLayoutControl1.Items.FindByName("layoutControlGroupPrichod");
            var item3 = dataLayoutControl1.Items.FindByName("simpleSeparatorTypu");

            if (item != null)
            {
                item.HideToCustomization();
            }
            if (item2 != null && item3 != null)
            {
                item2.RestoreFromCustomization(item3, InsertType.Bottom);
            }
            this.dataLayoutControl1.EndUpdate();
            this.FindForm().ResumeLayout();

        }

        /// <summary>
        /// Mirror of the arrival handler. It bolds the departure button, hides the arrival group
        /// and restores the departure group below the separator, with a taller window for the note,
        /// return time and car editors.
        /// </summary>
        private void checkButtonOdchod_CheckedChanged_1(object sender, EventArgs e)
        {
            this.JePrichod = false;
            this.FindForm().SuspendLayout();
            this.checkButtonOdchod.Appearance.Font = new Font(this.checkButtonOdchod.Appearance.Font, FontStyle.Bold);
            this.checkButtonPrichod.Appearance.Font = new Font(this.checkButtonPrichod.Appearance.Font, FontStyle.Regular);
            this.NastavCaptions();
            this.FindForm().ClientSize = new Size(500, 750);

            this.dataLayoutControl1.BeginUpdate();
            var item = dataLayoutControl1.Items.FindByName("layoutControlGroupOdchod");
            var item2 = dataLayoutControl1.Items.FindByName("layoutControlGroupPrichod");
            var item3 = dataLayoutControl1.Items.FindByName("simpleSeparatorTypu");

            if (item2 != null)
            {
                item2.HideToCustomization();
            }
            if (item != null && item3 != null)
            {
                item.RestoreFromCustomization(item3, InsertType.Bottom);
            }
            this.dataLayoutControl1.EndUpdate();
            this.FindForm().ResumeLayout();
        }

        /// <summary>
        /// All six type buttons share GroupIndex 1 and delegate to the same routine.
        /// </summary>
        private void checkButtonTypSmena_CheckedChanged(object sender, EventArgs e)
        {
            checkedButtonTypCheckedChanged(sender);
        }

        private void checkButtonTypPochuzka_CheckedChanged(object sender, EventArgs e)
        {
            checkedButtonTypCheckedChanged(sender);
        }

        private void checkButtonTypLekar_CheckedChanged(object sender, EventArgs e)
        {
            checkedButtonTypCheckedChanged(sender);
        }
        private void checkButtonObed_CheckedChanged(object sender, EventArgs e)
        {
            checkedButtonTypCheckedChanged(sender);
        }

        private void checkButtonSluzebka_CheckedChanged(object sender, EventArgs e)
        {
            checkedButtonTypCheckedChanged(sender);
        }

        private void checkButtonSoukrome_CheckedChanged(object sender, EventArgs e)
        {
            checkedButtonTypCheckedChanged(sender);
        }

        /// <summary>
        /// Runs on every checked-state change of a type button, including when it is unchecked
        /// because another button in the group was checked. It takes the type from the sender's
        /// Tag.
        /// </summary>
        private void checkedButtonTypCheckedChanged(object sender)
        {
            CheckButton button = (CheckButton)sender;
            if (button.Tag is TypPrichodOdchod)
            {
                this.typPrichodOdchod = (TypPrichodOdchod)((Control)sender).Tag;
            }

            // This sets the field that PoNacti reads. The start-time editor is enabled and shown
            // for the same first arrivals that get a shift start record on save.
            this.doplnitZacateksmeny = this.JePrvniPichDne && this.JePrichod && this.typPrichodOdchod != null && this.typPrichodOdchod.Kod != "SM" && this.typPrichodOdchod.DruhDoby != Alvilia.Aplikace.DruhPracovniDobyEnum.PolitickyOdpor && this.typPrichodOdchod.DruhDoby != Alvilia.Aplikace.DruhPracovniDobyEnum.Nemoc;

            // For such a first arrival the start time defaults to 06:00 for an errand and 08:00
            // for any other type.
            this.timeEditZahajeni.Enabled = doplnitZacateksmeny;
            this.timeEditZahajeni.Visible = doplnitZacateksmeny;
            if (doplnitZacateksmeny == true)
            {
                if (this.typPrichodOdchod == this.typDochazkyPochuzka)
                {
                    this.timeEditZahajeni.Time = DateTime.Today.AddHours(6);
                }
                else
                {
                    this.timeEditZahajeni.Time = DateTime.Today.AddHours(8);
                }
            }

            // The placeholder is chosen by priority: a generic arrival or departure prompt, then
            // the reason prompts for errands and business trips, then the late-arrival prompt,
            // each overriding the one before.
            string textpole = null;

            if (this.JePrichod == true)
            {
                textpole = "zde zadejte poznámku k příchodu";
            }
            if (this.JePrichod == false)
            {
                textpole = "zde zadejte poznámku k odchodu";
            }

            // The return time can only be set on departures for an errand, a business trip or a
            // doctor visit.
            bool povolitpredpokadanyHavrat = this.JePrichod == false && (this.typPrichodOdchod == this.typDochazkyPochuzka || this.typPrichodOdchod == this.typDochazkySluzebka || this.typPrichodOdchod == this.typDochazkyLekar);
            this.dateEdit1.Enabled = povolitpredpokadanyHavrat;
            this.durationEdit1.Enabled = povolitpredpokadanyHavrat;

            // A company car can be chosen only on a departure.
            bool povolitRadioGroup = this.JePrichod == false;
            this.radioGroup1.Enabled = povolitRadioGroup;

            if (this.JePrichod == false && this.typPrichodOdchod == this.typDochazkyPochuzka)
            {
                textpole = "zadejte důvod pochůzky";
            }

            if (this.JePrichod == false && this.typPrichodOdchod == this.typDochazkySluzebka)
            {
                textpole = "zadejte důvod služební cesty";
            }

            if (SupervisorKlasikCore.Projekt2010 && this.JePrvniPichDne && this.JePrichod && this.typPrichodOdchod == this.typDochazkySmena)
            {
                if (DateTime.Now > DateTime.Today.AddHours(8))
                {
                    textpole = "zadejte důvod pozdního příchodu";
                }

            }
            this.memoEdit1.Properties.NullValuePrompt = textpole;
            this.memoEdit2.Properties.NullValuePrompt = textpole;

            // Within the sender's group, the sender is shown bold and the other buttons regular.
            foreach (System.Windows.Forms.Control c in this.dataLayoutControl1.Controls)
            {
                if (c is CheckButton)
                {
                    CheckButton tlacitko = ((CheckButton)c);
                    if (button.GroupIndex == tlacitko.GroupIndex)
                    {
                        if (tlacitko == button)
                        {
                            tlacitko.Appearance.Font = new Font(button.Appearance.Font, FontStyle.Bold);
                        }
                        else
                        {
                            tlacitko.Appearance.Font = new Font(button.Appearance.Font, FontStyle.Regular);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The OK button runs the whole validation and save sequence.
        /// </summary>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            this.zapisdochazku();
        }

        /// <summary>
        /// A zero span means until the end of the shift and clears the return date. Any other span
        /// sets it relative to now. Example: 10:05 plus 45 minutes gives 10:50.
        /// </summary>
        private void durationEdit1_SelectedValueChanged(object sender, EventArgs e)
        {
            if(durationEdit1.TimeSpan == TimeSpan.Zero)
            {
                this.dateEdit1.EditValue = null;
                return;
            }
            this.dateEdit1.DateTime = DateTime.Now + durationEdit1.TimeSpan;
        }

        /// <summary>
        /// Finds the radio item under the mouse. The "no car" item gets no tooltip. A car with an
        /// open record shows who used it, the type and the expected return. Otherwise a blocking
        /// reservation, if there is one, shows its holder and time range.
        /// </summary>
        private void defaultToolTipController1_DefaultController_GetActiveObjectInfo(object sender,  DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            RadioGroup radioGroup = e.SelectedControl as RadioGroup;
            if (radioGroup == null)
                return;

            for (int i = 0; i < radioGroup.Properties.Items.Count; i++)
            {
                if (radioGroup.GetItemRectangle(i).Contains(e.ControlMousePosition))
                {
                    if (!(radioGroup.Properties.Items[i].Value is FiremniAutomobil))
                        break;

                    string text = radioGroup.Properties.Items[i].Description;
                    if (pichyAut.ContainsKey(((FiremniAutomobil)radioGroup.Properties.Items[i].Value).Oid)
                        && pichyAut[((FiremniAutomobil)radioGroup.Properties.Items[i].Value).Oid] != null)
                    {
                        ZaznamDochazky pichsautem = pichyAut[((FiremniAutomobil)radioGroup.Properties.Items[i].Value).Oid];
                        text = text + $" - {pichsautem.Kdo} ({pichsautem.TypDochazky?.Nazev})";

                        if (pichsautem.PredpokladanyCasUkonceni != null)
                            text += $" - předpokl. čas návratu {pichsautem.PredpokladanyCasUkonceni:g}";
                    }
                    else
                    {
                        if (rezervaceAut.ContainsKey(((FiremniAutomobil)radioGroup.Properties.Items[i].Value).Oid)
                        && rezervaceAut[((FiremniAutomobil)radioGroup.Properties.Items[i].Value).Oid] != null)
                        {
                            Rezervace rezervace = rezervaceAut[((FiremniAutomobil)radioGroup.Properties.Items[i].Value).Oid];
                            text = text + $" - rezervace {rezervace.Kdo.ThisString} {rezervace.Od:g} {rezervace.Do:g}";
                        }
                    }

                    e.Info = new DevExpress.Utils.ToolTipControlInfo(i, text);
                    return;
                }
            }
        }

        private void DochazkovyTerminalForm_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The designer default of DateTime(0) equals DateTime.MinValue, so an unset return date is
        /// shown as empty text instead of that minimum date.
        /// </summary>
        private void dateEdit1_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            if (e.Value is DateTime)
            {
                DateTime datum = (DateTime)e.Value;
                if (datum == DateTime.MinValue)
                {
                    e.DisplayText = null;
                }
            }
        }

        private void radioGroup1_Enter(object sender, EventArgs e)
        {

        }
    }
}
