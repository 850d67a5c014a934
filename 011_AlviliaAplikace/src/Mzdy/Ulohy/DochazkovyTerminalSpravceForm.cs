/*
 * Administrator attendance terminal that records an arrival or departure for any chosen employee.
 * The employee is set either directly or through the user lookup, which takes the first employee
 * of that user. zapisdochazku needs a shift for that employee on the record's date; without one it
 * shows a message and saves nothing. It then resolves the recording user from the employee's
 * person, marks the shift for recalculation and saves, reporting any error in a dialog. Each
 * button closes the form after the write attempt, whatever its outcome.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace.Mzdy.Ulohy
{
    class DochazkovyTerminalSpravceForm : FormKlasik
    {
        /// <summary>
        /// Backing field for the Zamestnanec property, stored under the member name "Uzivatel" that
        /// the binding attribute also uses.
        /// </summary>
        Zamestnanec _Uzivatel;

        AXLookUpControl uzivatelLookUp;
        AXLookUpControl zamestnanecLookUp;
        AXButtonDataField prichodButton;
        AXButtonDataField odchodButton;
        AXDateTimeDataField casTextBox;
        AXLookUpControl kodLookUp;
        AXLabelControl labelCas;
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        public DochazkovyTerminalSpravceForm(AXFormTask task = null)
            : base(task)
        {
        }

        [AXBindable("Uzivatel")]
        public Zamestnanec Zamestnanec
        {
            get
            {
                return GetMemberValue("Uzivatel", ref _Uzivatel);
            }
            set
            {
                SetMemberValue("Uzivatel", value, ref _Uzivatel);
            }
        }

        protected override void Init()
        {
            base.Init();

            uzivatelLookUp = new AXLookUpControl(this, "uzivatelLookUp") { AlwaysEditable = true };
            Add(uzivatelLookUp);
            uzivatelLookUp.Caption = "Uživatel";
            uzivatelLookUp.LookupClassinfo = DatovyProstor.Session.GetClassInfo(typeof(Uzivatel));
            // Types the lookup's value as Uzivatel so the selection binds as a user object.
            uzivatelLookUp.DataMemberInfo = new AXMemberInfo(typeof(Uzivatel));
            // The handler is attached afterwards, so this default user does not pick an employee
            // by itself.
            uzivatelLookUp.Data = SupervisorCore.GetUser(DatovyProstor.Session);
            uzivatelLookUp.DataChanged += uzivatelLookUp_DataChanged;

            base.Init();

            zamestnanecLookUp = new AXLookUpControl(this, "zamestnanecLookUp") { AlwaysEditable = true };
            Add(zamestnanecLookUp);
            zamestnanecLookUp.Caption = "Zaměstnanec";
            zamestnanecLookUp.LookupClassinfo = DatovyProstor.Session.GetClassInfo(typeof(Zamestnanec));
            // Types the lookup's value as Zamestnanec, the value ZamestnanecLookUp_DataChanged
            // reads.
            zamestnanecLookUp.DataMemberInfo = new AXMemberInfo(typeof(Zamestnanec));
            zamestnanecLookUp.DataChanged += ZamestnanecLookUp_DataChanged;
            prichodButton = new AXButtonDataField(this, "prichodButton");
            Add(prichodButton);
            prichodButton.ImageName = "Login";
            prichodButton.Caption = "Příchod";
            prichodButton.Clicked += prichodButton_Clicked;

            casTextBox = new AXDateTimeDataField(this, "casTextBox") { AlwaysEditable = true };
            Add(casTextBox);
            casTextBox.Caption = "Použít čas";
            casTextBox.SetDataType(typeof(DateTime));
            casTextBox.IsWithTime = true;
            casTextBox.Mask = "f";


            kodLookUp = new AXLookUpControl(this, "kodLookUp") { AlwaysEditable = true };
            Add(kodLookUp);
            kodLookUp.Caption = "Kód";
            kodLookUp.LookupClassinfo = DatovyProstor.Session.GetClassInfo(typeof(TypPrichodOdchod));
            kodLookUp.Columns = "Nazev";

            // Preselects the first type with Kod "SM", or nothing when no such type exists.
            var typ = (from x in DatovyProstor.Session.Query<TypPrichodOdchod>() where x.Kod == "SM" select x).FirstOrDefault();
            kodLookUp.Data = typ;

            odchodButton = new AXButtonDataField(this, "odchodButton") { AlwaysEditable = true };
            Add(odchodButton);
            odchodButton.Caption = "Odchod";
            odchodButton.Clicked += odchodButton_Clicked;
            odchodButton.ImageName = "Logout";

            labelCas = new AXLabelControl(this, "labelcas") { Caption = "Čas" };
            // Ticks every 1000 ms to refresh the clock label; OnClosed stops it.
            timer.Interval = 1000;
            timer.Tick += timer_Tick;
            timer.Start();
            Add(labelCas);
        }

        void ZamestnanecLookUp_DataChanged(object sender, EventArgs e)
        {
            // A cleared lookup leaves the current employee unchanged, because only a non-null
            // value is assigned.
            var zam = zamestnanecLookUp.Data as Zamestnanec;
            if (zam != null)
            {
                Zamestnanec = zam;
            }
        }

        void uzivatelLookUp_DataChanged(object sender, EventArgs e)
        {
            if (uzivatelLookUp.Data is Uzivatel uzivatel)
            {
                var kandidati = from zam in new XPQuery<Zamestnanec>(DatovyProstor) where zam.Uzivatel == (Uzivatel)uzivatelLookUp.Data select zam;
                // Picks the first employee linked to the chosen user, or null when there is none,
                // which blocks zapisdochazku.
                Zamestnanec = kandidati.FirstOrDefault();
            }
        }

        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnObjectChanged(sender, e);
        }

        protected override void OnClosed(object sender, EventArgs e)
        {
            timer.Stop();
            base.OnClosed(sender, e);
        }

        void timer_Tick(object sender, EventArgs e)
        {
            labelCas.Caption = DateTime.Now.ToString("dddd d.MMMM yyyy HH:mm:ss");
        }

        void odchodButton_Clicked(object sender, EventArgs e)
        {
            zapisdochazku(false);
            // Close runs after zapisdochazku returns, even when no shift was found or saving
            // failed.
            Close(true, false);
        }

        void prichodButton_Clicked(object sender, EventArgs e)
        {
            zapisdochazku(true);
            Close(true, false);
        }

        void zapisdochazku(bool jePrichod)
        {
            // With no employee selected, the button does nothing apart from closing the form.
            if (Zamestnanec is Zamestnanec zam)
            {
                ZaznamDochazky dochazka = new ZaznamDochazky(DatovyProstor.Session);
                DateTime casdochazky = DateTime.Now;
                if (casTextBox.Data is DateTime dt)
                {
                    casdochazky = dt;
                }

                // Cuts off seconds and fractions, so 07:59:59 becomes 07:59:00; the date used for
                // the shift match does not change.
                casdochazky = casdochazky.Date.AddHours(casdochazky.Hour).AddMinutes(casdochazky.Minute);

                dochazka.TypZapisu = ZaznamDochazky.TypZapisuDochazkyEnum.VirtuálníTerminál;

                // Matches on the calendar date of ZakladniDobaOd only, taking the first shift of
                // this employee on that day.
                var smena = (from x in DatovyProstor.Query<PracovniSmena>() where x.Zamestnanec == zam && x.ZakladniDobaOd.Date == casdochazky.Date select x).FirstOrDefault();
                if (smena == null)
                {
                    SupervisorCore.ShowDialogMessage($"Nenalezena smena pro {zam.ThisString} na den {casdochazky:d}");
                    // Returns before any recalculation flags or save, so this call leaves the
                    // shift untouched.
                    return;
                }
                else
                {
                    dochazka.Smena = smena;
                }

                // First tries the user of the employee's person; if that is null, it searches for
                // a user whose Subjekt has the same Oid. Kdo stays null when the employee has no
                // person or no user matches.
                var kdo = this.Zamestnanec.Osoba?.Uzivatel;

                if (kdo == null)
                {
                    var osoba = Zamestnanec.Osoba;
                    if (osoba != null)
                        kdo = (from x in DatovyProstor.Query<Uzivatel>() where x.Subjekt.Oid == osoba.Oid select x).FirstOrDefault();
                }
                dochazka.Kdo = kdo;

                if (jePrichod)
                {
                    dochazka.JePrichod = true;
                    dochazka.JeOdchod = false;
                }
                else
                {
                    dochazka.JePrichod = false;
                    dochazka.JeOdchod = true;
                }

                if (kodLookUp.Data is TypPrichodOdchod kod)
                {
                    // Only the "SM" code also sets the shift-start or shift-end flag, depending on
                    // direction.
                    dochazka.TypDochazky = (TypPrichodOdchod)kodLookUp.Data;

                    if (dochazka.TypDochazky != null && dochazka.TypDochazky.Kod == "SM")
                    {
                        if (dochazka.JePrichod)
                        {
                            dochazka.JeZacatekSmeny = true;
                        }

                        if (dochazka.JeOdchod)
                        {
                            dochazka.JeKonecSmeny = true;
                        }
                    }
                }

                // The time is assigned after the flags are set, using the truncated value worked
                // out above.
                dochazka.Cas = casdochazky;
                // Asks the shift to recalculate attendance and reported work, and validates it
                // before the save so the new record can be counted.
                smena.PrepocistDochazku = true;
                smena.PrepocistVykazanouPraci = true;
                smena.ForceObjectValidation();

                // Unlike the plain terminal, a failed save shows the exception message in a dialog
                // and nothing is rethrown.
                if (!DatovyProstor.Ulozit())
                {
                    SupervisorCore.ShowDialogMessage($"Chyba při uložení {Environment.NewLine}{DatovyProstor.Exception?.Message}");
                }
            }
        }
    }
}
