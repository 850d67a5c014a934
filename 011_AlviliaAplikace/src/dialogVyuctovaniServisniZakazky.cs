/*
 * Dialog that settles a service order by issuing a delivery note from its issue slips. The caller
 * supplies the public fields zakazka and radaDL. nastavDefaultControls runs from Init: it enables
 * the Vyúčtovat button only when some issue slip of the order still lacks a delivery note, and it
 * preselects a VAT group. Clicking the button creates a document in the radaDL series and fills it
 * from the order. It then dates the document, sets its type and payments from the chosen method,
 * closes the order, saves, and prints if asked. Problems are reported through the string field
 * chyba, not through exceptions or message boxes.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;





namespace Alvilia.Aplikace
{
    public class DialogVyuctovaniServisniZakazky : FormKlasik
    {
        AXButtonDataField buttonVyuctovat;
        AXCheckBoxControl checkboxVyuctovat;
        AXRadioEdit RadioZpusob;
        AXCheckBoxControl checkboxZmenitDPH;
        AXLookUpControl skupinaDPHLookup;
        AXCheckBoxControl checkboxVytisknoutDL;
        AXSpinControl spinPocetKopii;
        public int pocetKopiiTisku;
        public ServisniZakazka zakazka;
        public RadaDokladu radaDL;
        /// <summary>
        /// An empty string means no error; it is reset at the start of every click.
        /// </summary>
        public string chyba = "";

        public DialogVyuctovaniServisniZakazky(AXFormTask task = null) : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
            #region Fields
            buttonVyuctovat = new AXButtonDataField(this);
            buttonVyuctovat.Name = "ButtonVyuctovat";
            buttonVyuctovat.Caption = "Vyúčtovat";
            buttonVyuctovat.Clicked += ButtonVyuctovat_Clicked;
            this.Add(buttonVyuctovat);

           

            checkboxVyuctovat = new AXCheckBoxControl(this, "checkboxVyuctovat");
            checkboxVyuctovat.Caption = "Vystavit Prodejku/DL";
            checkboxVyuctovat.AlwaysEditable = true;
            checkboxVyuctovat.Data = true;
            this.Add(checkboxVyuctovat);
            checkboxVyuctovat.DataChanged += this.checkboxVyuctovat_DataChanged;

            RadioZpusob = new AXRadioEdit(this, "RadioZpusob");
            RadioZpusob.Caption = "Způsob vyúčtování";
            RadioZpusob.AlwaysEditable = true;
            RadioZpusob.Items.AddRange(new string[] { "Prodejka hotově", "Prodejka kartou", "DL k fakturaci", "DL vnitrofaktura" }.ToList());
            RadioZpusob.SelectedIndex = 0;
            this.Add(RadioZpusob);

            checkboxVytisknoutDL = new AXCheckBoxControl(this, "checkboxVytisknoutDL");
            checkboxVytisknoutDL.Caption = "Vytisknout doklad";
            checkboxVytisknoutDL.AlwaysEditable = true;
            checkboxVytisknoutDL.Data = false;
            this.Add(checkboxVytisknoutDL);

            spinPocetKopii = new AXSpinControl(this, "spinPocetKopii");
            spinPocetKopii.Caption = "Počet vvtisků";
            spinPocetKopii.Mask = "n0";
            spinPocetKopii.AlwaysEditable = true;
            spinPocetKopii.Data = 1;
            Add(spinPocetKopii);

            checkboxZmenitDPH = new AXCheckBoxControl(this, "checkboxDPH");
            checkboxZmenitDPH.Caption = "Změnit DPH doklade";
            checkboxZmenitDPH.AlwaysEditable = true;
            checkboxZmenitDPH.Data = false;
            this.Add(checkboxZmenitDPH);
            checkboxZmenitDPH.DataChanged += CheckboxDPH_DataChanged;

            skupinaDPHLookup = new AXLookUpControl(this, "skupinaDPHLookup");
            skupinaDPHLookup.Caption = "Skupina DPH";
            skupinaDPHLookup.AlwaysEditable = true;
            this.Add(skupinaDPHLookup);

            #endregion

            // Runs at the end of Init, so zakazka must already be set when the form initialises;
            // otherwise neither the button state nor the VAT group is preset.
            this.nastavDefaultControls();



        }

        public void nastavDefaultControls()
        {
            if (zakazka != null)
            {

                // Counts the order's products whose document is a Vydejka with no DL. Zero means
                // nothing is left to put on a delivery note, so the button is disabled.
                if (zakazka.SkutecnostProdukty.Where(x => x.Doklad is Vydejka v && v.DL == null).Count() == 0)
                {
                    buttonVyuctovat.Enabled = false;
                }
                else
                {
                    buttonVyuctovat.Enabled = true;
                }

                skupinaDPHLookup.LookupClassinfo = zakazka.Session.GetClassInfo(typeof(SkupinaDPH));

                // Takes the first VAT group by Poradi that has a fixed MistoPlneni value, the
                // standard rate and NabizetProProdej set; a null result leaves the lookup empty.
                var result = zakazka.Session.Query<SkupinaDPH>().Where(x => (int)x.MistoPlneni == 1 && x.DruhSazby == DruhSazbyDPHEnum.Základní_sazba && x.NabizetProProdej == true)
                   .OrderBy(x => x.Poradi)
                   .FirstOrDefault();
                skupinaDPHLookup.Data = result;
            }

        }

        private void checkboxVyuctovat_DataChanged(object sender, System.EventArgs e)
        {
        }
        private void CheckboxDPH_DataChanged(object sender, EventArgs e)
        {
        }

        private void ButtonVyuctovat_Clicked(object sender, System.EventArgs e)
        {
            // The error texts set below reach the caller through the public field chyba.
            chyba = "";
            // Both fields come from the caller; without them nothing is created and only the
            // generic error text is set.
            if (radaDL == null || zakazka == null)
            {
                chyba = "Neočekávaná chyba";

                return;
            }


            // Only a DodaciList result is processed; for any other document type the click ends
            // after creation and chyba stays empty.
            var doklad = Doklad.Poridit(radaDL);
            DatovyProstor space = zakazka.DatovyProstor;
            if (doklad is DodaciList dl)
            {

                // vytvoř DL z vydejkek
                zakazka.DejValidace<ServisniZakazkaValidace>()?.NactiDLzeServisniZakazky(zakazka, dl);

                DateTime datum = DateTime.Now;
                var rok = radaDL.UcetniRok;

                // Keeps the note's date inside the series' accounting year. With a year running
                // 1.1. to 31.12., a click on 5 January of the next year dates the note with
                // DatumDo, and a click before 1.1. uses DatumOd. Inside the year, the current date
                // and time are kept.
                if (datum.Date <= rok.DatumDo && datum.Date >= rok.DatumOd)
                {
                    dl.Datum = datum;
                }
                else if (datum.Date > rok.DatumDo)
                {
                    dl.Datum = rok.DatumDo;
                }
                else
                {
                    dl.Datum = rok.DatumOd;
                }

                // Indexes follow the radio items. 2 makes a delivery note, 0 and 1 make a sales
                // receipt paid in cash or by card, and 3 makes Vnitrodoklad.
                if (RadioZpusob.SelectedIndex == 2)
                {
                    dl.Typ = TypDodacihoListuEnum.Dodací_list;
                }
                else if (RadioZpusob.SelectedIndex == 0 || RadioZpusob.SelectedIndex == 1)
                {
                    dl.Typ = TypDodacihoListuEnum.Prodejka;
                    // Works on the note's existing payment rows: the whole dl.Castka goes onto one
                    // row and the other row is set to zero.
                    var platbaHotove = dl.Platby.FirstOrDefault(x => x.Druh.Platidlo == SystemoveDruhyPlatbyEnum.Hotovost);

                    if (platbaHotove != null)
                    {
                        var platbaKarta = dl.Platby.FirstOrDefault(x => x.Druh.Platidlo == SystemoveDruhyPlatbyEnum.Platební_karta);


                        // Index 1 without a card row falls back to cash. For example, a total of
                        // 1000 with only a cash row puts 1000 on cash.
                        if (RadioZpusob.SelectedIndex == 0 || platbaKarta == null)
                        {
                            if (platbaKarta != null) platbaKarta.Castka = decimal.Zero;
                            platbaHotove.Castka = dl.Castka;
                        }
                        else
                        {
                            platbaHotove.Castka = decimal.Zero;
                            platbaKarta.Castka = dl.Castka;
                        }
                    }
                    else
                    {
                        // The error is recorded but processing goes on, so the order is still
                        // closed and saved below.
                        chyba = $"Nezdařilo se vytvoření DL - interní chyba (nenelezen druh platby hotovost)";
                    }

                }
                else
                {
                    dl.Typ = TypDodacihoListuEnum.Vnitrodoklad;

                }



                // Existing handover and completion dates are kept; only missing ones take the
                // note's date.
                if (!zakazka.DatumPredani.HasValue) zakazka.DatumPredani = dl.Datum;
                if (!zakazka.DatumUkonceni.HasValue) zakazka.DatumUkonceni = dl.Datum;
                zakazka.Uzavreno = true;

                // Saves through the order's data space; on failure the message of space.Exception
                // is appended to chyba.
                var saveResult = space.Save(true);

                if (saveResult)
                {
                   
                    bool vytisknout;
                    int pocetKopii;
                    // Printing runs only after a successful save, and only when the checkbox holds
                    // true and the spinner value is an int; any other value type skips printing
                    // without a message.
                    if (checkboxVytisknoutDL.Data is bool bVytisknout)
                    {
                        vytisknout = bVytisknout;
                        if (spinPocetKopii.Data is int iPocetKopii)
                        {
                            pocetKopii = iPocetKopii;
                            if (vytisknout && doklad != null) doklad.Vytisknout(pocetKopii);
                        }
                    }


                }
                else
                {
                    // Uses += so this text follows any payment error set earlier in the same
                    // click.
                    chyba += $"DL nejde uložit{Environment.NewLine}{space.Exception?.Message}{Environment.NewLine}";

                }


            }

        }


       

        public override string GetCaption()
        {
            return "Vyúčtování servisní zakázky";
        }
    }
}
