/*
 * A form for the stock-closing period kept in ParametrySklad. It shows the current year and month,
 * moves that period back or forward, switches editing of documents off or on, and posts or
 * reverses the Prijemka documents of one month. Every handler that touches the period opens its
 * own session, reloads the record through DejUzaverku, changes and saves it, then repaints through
 * NastavKontrolyUzavreni and NastavKontrolyZuctovani in that order. The first repaint writes the
 * period into the Rok and Mesic text boxes, which the posting handlers later read back.
 * UzaverkaZasobEasyTask builds the form with itself as the owning task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Graphics;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class UzaverkaZasobEasyForm : FormKlasik
    {
        /// <summary>
        /// None of the controls exist until Init runs, so every handler relies on Init having
        /// completed.
        /// </summary>
        private AXTextDataField textBoxRok;
        private AXTextDataField textBoxMesic;
        private AXTextDataField textBoxAktualniObdobi;
        private AXTextDataField textBoxJeZuctovanoPrijemek;
        private AXTextDataField textBoxChybiZuctovatPrijemek;
        private AXButtonDataField buttonOductujPrijemky;
        private AXButtonDataField buttonZuctujPrijemky;
        private AXCaptionDataField captionAktualniObdobi;
        private AXButtonDataField buttonPredchoziMesic;
        private AXButtonDataField buttonUzavriOtevriPorizeni;
        private AXButtonDataField buttonPrepocetKaretton;
        private AXButtonDataField buttonPrepocetCen;
        private AXCaptionDataField captionUzavrenoOtevrenoPorizeni;
        private AXButtonDataField buttonDalsiMesic;

        public UzaverkaZasobEasyForm(AXFormTask task = null) : base(task)
        {

        }



        /// <summary>
        /// Creates and wires all controls first, because the two repaint helpers write to them.
        /// Only then does it load the period. If DejUzaverku returns null, the fields stay empty
        /// and the counts are never filled.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            buttonPredchoziMesic = new AXButtonDataField(this, "buttonPredchoziMesic") { Caption = "Návrat" };
            Add(buttonPredchoziMesic);
            buttonPredchoziMesic.Clicked += ButtonPredchoziMesic_Clicked;

            buttonUzavriOtevriPorizeni = new AXButtonDataField(this, "buttonUzavriOtevriPorizeni");
            Add(buttonUzavriOtevriPorizeni);
            buttonUzavriOtevriPorizeni.Clicked += ButtonUzavriOtevri_Clicked;

            captionUzavrenoOtevrenoPorizeni = new AXCaptionDataField(this, "captionUzavrenoOtevrenoPorizeni");
            Add(captionUzavrenoOtevrenoPorizeni);

            buttonDalsiMesic = new AXButtonDataField(this, "buttonDalsiMesic") { Caption = "Uzavřít" };
            Add(buttonDalsiMesic);
            buttonDalsiMesic.Clicked += ButtonDalsiMesic_Clicked;

            buttonPrepocetKaretton = new AXButtonDataField(this, "opravaButton") { Caption = "Prepocti zůstatky" };
            Add(buttonPrepocetKaretton);
            buttonPrepocetKaretton.Clicked += OpravaButton_Clicked;

            buttonPrepocetCen = new AXButtonDataField(this, "prepocetCenButton") { Caption = "Prepočti ceny" };
            Add(buttonPrepocetCen);
            buttonPrepocetCen.Clicked += PrepocetCenButton_Clicked;

            textBoxRok = new AXTextDataField(this, "textBoxRok") { Caption = "Rok" };
            Add(textBoxRok);
            textBoxMesic = new AXTextDataField(this, "textBoxMesic") { Caption = "Měsíc" };
            Add(textBoxMesic);

            captionAktualniObdobi = new AXCaptionDataField(this, "captionAktualniObdobi") { Caption = "Aktuální období zpracování" };
            Add(captionAktualniObdobi);
            textBoxAktualniObdobi = new AXTextDataField(this, "textBoxAktualniObdobi") { Caption = "Aktuální období zpracování" };
            Add(textBoxAktualniObdobi);

            textBoxJeZuctovanoPrijemek = new AXTextDataField(this, "textBoxJeZuctovanoPrijemek") { Caption = "Je zúčtováno příjemek" };
            Add(textBoxJeZuctovanoPrijemek);
            textBoxChybiZuctovatPrijemek = new AXTextDataField(this, "textBoxChybiZuctovatPrijemek") { Caption = "Chybí zúčtovat příjemek" };
            Add(textBoxChybiZuctovatPrijemek);


            buttonOductujPrijemky = new AXButtonDataField(this, "buttonOductujPrijemky") { Caption = "Stornovat" };
            Add(buttonOductujPrijemky);
            buttonOductujPrijemky.Clicked += ButtonOductujPrijemky_Clicked;

            buttonZuctujPrijemky = new AXButtonDataField(this, "buttonZuctujPrijemky") { Caption = "Zúčtovat" };
            Add(buttonZuctujPrijemky);
            buttonZuctujPrijemky.Clicked += ButtonZuctujPrijemky_Clicked;


            using (var session = SupervisorCore.GetSession())

            {
                var uzaverka = ParametrySklad.DejUzaverku(session);
                if (uzaverka != null)
                {
                    NastavKontrolyUzavreni(uzaverka);
                    NastavKontrolyZuctovani(uzaverka);
                }
            }
        }

        /// <summary>
        /// Posts Prijemka documents for the month typed in the Rok and Mesic boxes. That may differ
        /// from the stored period if the user edited the boxes.
        /// </summary>
        private void ButtonZuctujPrijemky_Clicked(object sender, EventArgs e)
        {
            using (var session = SupervisorCore.GetSession())
            {
                var uzaverka = ParametrySklad.DejUzaverku(session);
                // Builds the first day of the month. The end bound below is the last day: month 4
                // gives days 1 to 30, and month 2 of a non-leap year gives days 1 to 28.
                var datDoklad = new DateTime((int)textBoxRok.Data, (int)textBoxMesic.Data, 1);

                int z = 0;
                int ne = 0;
                string val = "";

                BLSkladyCore.ZuctujDoklady<Prijemka>(datDoklad, datDoklad.AddMonths(1).AddDays(-1), ref z, ref ne, ref val);

                // The refreshed counts use the stored period from uzaverka, not the month just
                // posted.
                NastavKontrolyZuctovani(uzaverka);
            }
        }

        /// <summary>
        /// The reverse of ButtonZuctujPrijemky_Clicked over the same month range built from the
        /// text boxes, followed by the same count refresh.
        /// </summary>
        private void ButtonOductujPrijemky_Clicked(object sender, EventArgs e)
        {
            using (var session = SupervisorCore.GetSession())
            {
                var uzaverka = ParametrySklad.DejUzaverku(session);
                var datDoklad = new DateTime((int)textBoxRok.Data, (int)textBoxMesic.Data, 1);

                int z = 0;
                int ne = 0;
                string val = "";

                BLSkladyCore.OductujDoklady<Prijemka>(datDoklad, datDoklad.AddMonths(1).AddDays(-1), ref z, ref ne, ref val);

                NastavKontrolyZuctovani(uzaverka);
            }
        }

        /// <summary>
        /// Flips the editing lock. NastavDatumUzavreniEditace runs after the flip and before Save,
        /// so whatever it sets is persisted together with the new flag.
        /// </summary>
        private void ButtonUzavriOtevri_Clicked(object sender, EventArgs e)
        {
            using (var session = SupervisorCore.GetSession())

            {
                var uzaverka = ParametrySklad.DejUzaverku(session);

                uzaverka.JeUzamcenaEditace = !uzaverka.JeUzamcenaEditace;
                uzaverka.NastavDatumUzavreniEditace();
                uzaverka.Save();


                NastavKontrolyUzavreni(uzaverka);
                NastavKontrolyZuctovani(uzaverka);

            }
        }

        /// <summary>
        /// Steps the stored period back one month and saves it. The repaint then overwrites the Rok
        /// and Mesic boxes, discarding anything the user typed there.
        /// </summary>
        private void ButtonPredchoziMesic_Clicked(object sender, EventArgs e)
        {
            using (var session = SupervisorCore.GetSession())

            {
                var uzaverka = ParametrySklad.DejUzaverku(session);

                uzaverka.PredchoziMesic();
                uzaverka.NastavDatumUzavreniEditace();

                uzaverka.Save();

                NastavKontrolyUzavreni(uzaverka);
                NastavKontrolyZuctovani(uzaverka);

            }
        }

        /// <summary>
        /// Runs the stock-card recalculation directly, without opening a session here or repainting
        /// any control afterward.
        /// </summary>
        private void PrepocetCenButton_Clicked(object sender, EventArgs e)
        {
            var chyby = "";
            BLSklady.OpravSkladoveKarty(true, ref chyby, null, true);
        }

        private void OpravaButton_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Advances the stored period by one month, using the same reload, change, save and repaint
        /// sequence as ButtonPredchoziMesic_Clicked.
        /// </summary>
        private void ButtonDalsiMesic_Clicked(object sender, EventArgs e)
        {
            using (var session = SupervisorCore.GetSession())

            {
                var uzaverka = ParametrySklad.DejUzaverku(session);

                uzaverka.DalsiMesic();
                uzaverka.NastavDatumUzavreniEditace();

                uzaverka.Save();


                NastavKontrolyUzavreni(uzaverka);
                NastavKontrolyZuctovani(uzaverka);
            }

        }

        /// <summary>
        /// Sets the lock button and its caption to match JeUzamcenaEditace. The button offers the
        /// opposite action, so it reads "Povolit" while locked and "Zakázat" while open.
        /// </summary>
        private void NastavKontrolyUzavreni(ParametrySklad uzaverka)
        {

            if (uzaverka.JeUzamcenaEditace)
            {
                buttonUzavriOtevriPorizeni.Caption = "Povolit";
                captionUzavrenoOtevrenoPorizeni.Caption = "Pořízení a oprava dokladu je ukončena";

            }

            else
            {
                buttonUzavriOtevriPorizeni.Caption = "Zakázat";
                captionUzavrenoOtevrenoPorizeni.Caption = "Pořízení a oprava dokladu je povolena";

            }


            // These two boxes feed the date range that the posting and reversing handlers build.
            textBoxRok.Data = uzaverka.AktualniKalendarniRok;
            textBoxMesic.Data = uzaverka.AktualniKalendarniMesic;
            // The caption and the text box receive the same text.
            captionAktualniObdobi.Data = $"Aktuální měsíc zpracování zásob - {uzaverka.AktualniKalendarniRok.ToString()}/{uzaverka.AktualniKalendarniMesic.ToString()}";
            textBoxAktualniObdobi.Data = $"Aktuální měsíc zpracování zásob - {uzaverka.AktualniKalendarniRok.ToString()}/{uzaverka.AktualniKalendarniMesic.ToString()}";
        }

        /// <summary>
        /// Counts posted and unposted Prijemka documents in the stored period. It uses a separate
        /// session from the caller, so it sees only what the caller has already saved.
        /// </summary>
        private void NastavKontrolyZuctovani(ParametrySklad uzaverka)
        {
            using (var session = SupervisorCore.GetSession())

            {
                // A deferred query. Each Count below sends its own query, so the two numbers come
                // from two separate reads.
                var prijemky = session.Query<Prijemka>().Where(x => x.Datum.Year == uzaverka.AktualniKalendarniRok && x.Datum.Month == uzaverka.AktualniKalendarniMesic);

                var zuctovano = prijemky.Count(x => x.JeZuctovan);
                var chybi = prijemky.Count(x => !x.JeZuctovan);
                textBoxJeZuctovanoPrijemek.Data = zuctovano;
                textBoxChybiZuctovatPrijemek.Data = chybi;
            }
        }


    }

    /// <summary>
    /// Registers the form as a task under the given name and caption.
    /// </summary>
    public class UzaverkaZasobEasyTask : Uloha
    {
        public UzaverkaZasobEasyTask()
        {
            Name = "UzaverkaZasobEasyTask";
            Caption = "Uzávěrka evidence zásob";
        }

        /// <summary>
        /// Passes this task to the form, so the form is tied to the task that opened it.
        /// </summary>
        protected override object GetFormInternal()
        {
            return new UzaverkaZasobEasyForm(this);
        }
    }
}
