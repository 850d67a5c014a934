/*
 * Virtual attendance terminal that writes one arrival or departure record per button press. The
 * user lookup defaults to the logged-in user and fills the bound Uzivatel employee when the user
 * changes it. The time field can override the current time, and the code lookup defaults to the
 * "SM" type. Both buttons go through zapisdochazku, which builds the record, links it to that
 * user's shift for the same date and saves it. A one-second timer keeps the clock caption current
 * until the form closes.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace.Mzdy.Ulohy
{
    class DochazkovyTerminalForm : AXForm
    {
        /// <summary>
        /// Backing field for Uzivatel, read and written only through GetMemberValue/SetMemberValue
        /// under the member name "Uzivatel".
        /// </summary>
        Zamestnanec _Uzivatel;

        AXLookUpControl uzivatelLookUp;
        AXButtonDataField prichodButton;
        AXButtonDataField odchodButton;
        AXDateTimeDataField casTextBox;
        AXLookUpControl kodLookUp;
        AXCaptionDataField labelCas;
        AXDataSource zdroj;
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Holds the employee found for the chosen user, not the user itself; it is null when no
        /// employee points at that user.
        /// </summary>
        [AXBindable("Uzivatel")]
        public Zamestnanec Uzivatel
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

        public DochazkovyTerminalForm(AXFormTask task = null)
            : base(task)
        {
        }

        public override AXSpace GetDefaultSpace() => new DatovyProstor();

        protected override void Init()
        {
            base.Init();

            zdroj = new AXDataSource(this, "DataSource");
            Add(zdroj);

            uzivatelLookUp = new AXLookUpControl(this, "uzivatelLookUp") { AlwaysEditable = true };
            Add(uzivatelLookUp);
            uzivatelLookUp.Caption = "Uživatel";
            uzivatelLookUp.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Uzivatel));
            // The handler is attached only after this assignment, so the default user does not
            // fill Uzivatel until the lookup value changes.
            uzivatelLookUp.Data = SupervisorCore.GetUser(DataSpace.Session);
            uzivatelLookUp.DataChanged += uzivatelLookUp_DataChanged;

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
            kodLookUp.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(TypPrichodOdchod));
            kodLookUp.Columns = "Nazev";
            kodLookUp.Caption = "Nazev";


            TypPrichodOdchod typ = null;
            // Takes the first type whose Kod is "SM", or leaves null when none exists; the
            // collection is disposed but the chosen object stays in the session.
            using (XPCollection<TypPrichodOdchod> typy = new XPCollection<TypPrichodOdchod>(DataSpace.Session, TypPrichodOdchod.Fields.Kod == "SM"))
                if (typy.Count > 0)
                {
                    typ = typy[0];
                }
            kodLookUp.Data = typ;

            odchodButton = new AXButtonDataField(this, "odchodButton") { AlwaysEditable = true };
            Add(odchodButton);
            odchodButton.Caption = "Odchod";
            odchodButton.Clicked += odchodButton_Clicked;
            odchodButton.ImageName = "Logout";

            labelCas = new AXCaptionDataField(this, "labelcas") { Caption = "Čas" };
            // The interval is in milliseconds, so the clock caption refreshes once per second.
            timer.Interval = 1000;
            timer.Tick += timer_Tick;
            timer.Start();
            Add(labelCas);

            AXCaptionDataField fldterm = new AXCaptionDataField(this, "virtualniterminal") { Caption = "Virtuální terminál" };
            Add(fldterm);

        }

        void uzivatelLookUp_DataChanged(object sender, EventArgs e)
        {
            if (uzivatelLookUp.Data is Uzivatel uzivatel)
            {
                var kandidati = from zam in new XPQuery<Zamestnanec>(DataSpace) where zam.Uzivatel == (Uzivatel)uzivatelLookUp.Data select zam;
                // FirstOrDefault picks the first matching employee, so Uzivatel becomes null when
                // no Zamestnanec has this user.
                Uzivatel = kandidati.FirstOrDefault();
            }

        }

        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnObjectChanged(sender, e);
        }

        protected override void OnClosed(object sender, EventArgs e)
        {
            // Stopping the timer first keeps Tick from writing to the caption after the form has
            // closed.
            timer.Stop();
            base.OnClosed(sender, e);
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // Shows the weekday and month names in the current culture, with the time in 24-hour
            // form and seconds.
            labelCas.Caption = DateTime.Now.ToString("dddd d.MMMM yyyy HH:mm:ss");
        }

        void odchodButton_Clicked(object sender, EventArgs e)
        {
            zapisdochazku(false);

        }

        void prichodButton_Clicked(object sender, EventArgs e)
        {
            zapisdochazku(true);
        }

        void zapisdochazku(bool jePrichod)
        {

            // The new record is bound to the data source so the form's DataSpace includes it when
            // Save runs.
            ZaznamDochazky dochazka = new ZaznamDochazky(DataSpace.Session);
            zdroj.Data = dochazka;
            dochazka.Cas = DateTime.Now;
            // Only a real DateTime in the time field overrides the current time; an empty field
            // keeps DateTime.Now.
            if (casTextBox.Data is DateTime dt)
            {
                dochazka.Cas = dt;
            }
            // Truncates to whole minutes, so 14:37:52.6 becomes 14:37:00 on the same date.
            dochazka.Cas = dochazka.Cas.Date.AddHours(dochazka.Cas.Hour).AddMinutes(dochazka.Cas.Minute);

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
            dochazka.TypZapisu = ZaznamDochazky.TypZapisuDochazkyEnum.VirtuálníTerminál;
            // The shift stays null unless a user is chosen and a shift of theirs starts on the
            // record's date.
            dochazka.Smena = null;
            if (uzivatelLookUp.Data is Uzivatel uzivatel)
            {
                dochazka.Kdo = (Uzivatel)uzivatelLookUp.Data;

                // The loop stops after the first match, so when a day has several shifts the first
                // one the query returns is used.
                foreach (var smena in from xxx in new XPQuery<PracovniSmena>(DataSpace) where xxx.Zamestnanec.Uzivatel == dochazka.Kdo && xxx.ZakladniDobaOd.Date == dochazka.Cas.Date select xxx)
                {
                    dochazka.Smena = smena;
                    break;
                }

            }

            if (kodLookUp.Data is TypPrichodOdchod kod)
            {
                dochazka.TypPrichodOdchod = (TypPrichodOdchod)kodLookUp.Data;

                // Only the "SM" code marks the record as the start of a shift (arrival) or the end
                // of a shift (departure).
                if (dochazka.TypPrichodOdchod != null && dochazka.TypPrichodOdchod.Kod == "SM")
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

            // When saving fails, the exception is logged and then rethrown to the caller of the
            // button handler.
            if (!DataSpace.Save())
            {
                SupervisorCore.LogException(DataSpace.Exception);
                throw DataSpace.Exception;
            }
        }

    }
}
