/*
 * Spreads the net amount of one invoice line over calendar years, in proportion to the days that
 * fall in each year. On loading, the dialog fills the period and the amount from the line held in
 * fv/rfv or fd/rfd, and typdokladu chooses which pair. While the user edits, the date, year and
 * month fields keep the end date and the day count in step. Clicking the button checks that the
 * invoice and its line are present. In yearly mode with a positive year count it then calls
 * ProvedRozpisRoky, which rewrites the existing line as the first year's share and adds one new
 * line for each later year.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    public class DialogCasoveRozliseni : FormKlasik
    {
        public override System.Nullable<bool> GuessReadOnly() { return false; }

        public DialogCasoveRozliseni(AXFormTask task = null) : base(task) { }

        /// <summary>
        /// These are the invoice objects the dialog reads and changes. typdokladu decides whether
        /// the issued pair (fv, rfv) or the received pair (fd, rfd) is used, and the split adds its
        /// new lines to fv or fd.
        /// </summary>
        public FakturaVystavena fv;
        public RadekFakturyVystavene rfv;
        public FakturaDosla fd;
        public RadekFakturyDosle rfd;
        public Doklad typdokladu;
        public decimal castkaPuvodni;

        public string chyba = "";

        private AXButtonDataField buttonRozepsat;
        private AXCheckBoxControl checkboxRozlozitMesicne;
        private AXDateTimeDataField dateEditOdeDne;
        private AXDateTimeDataField dateEditPoDen;
        private AXTextDataField textEditPocetRoku;
        private AXTextDataField textEditPocetMesicu;
        private AXTextDataField textPuvodniCastka;
        private AXTextDataField textPomernaCastka;
        private AXTextDataField textPocetDni;
        private AXMemoDataField  MemoDataFieldProtokol;

        /// <summary>
        /// Builds every control and wires its change handler, then applies the enable rules.
        /// nastavDefaultControls must run last because it touches the controls created above.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            this.ReadOnly = false;

            buttonRozepsat = new AXButtonDataField(this){Name = "ButtonRozepsat",Caption = "Rozepsat"};
            buttonRozepsat.Clicked += ButtonRozepsat_Clicked;
            Add(buttonRozepsat);

            MemoDataFieldProtokol = new AXMemoDataField(this,"MemoDataFieldProtokol") { Caption = "Protokol" };
            Add(MemoDataFieldProtokol);

            checkboxRozlozitMesicne = new AXCheckBoxControl(this, "checkboxRozlozitMesicne") { Caption = "Rozložit po měsících", AlwaysEditable = true };
            // The checkbox starts set, so the dialog opens in monthly mode. In that mode the year
            // field is disabled and the button does not split.
            checkboxRozlozitMesicne.Data = true;
            Add(checkboxRozlozitMesicne);
            checkboxRozlozitMesicne.DataChanged += checkboxVyuctovat_DataChanged;

            textEditPocetRoku = new AXTextDataField(this, "textEditPocetRoku") { Caption = "Počet let", AlwaysEditable = true };
            textEditPocetRoku.SetDataType(typeof(int));
            textEditPocetRoku.NullText = "zde zadejte počet roků k rozložení částky";
            textEditPocetRoku.DataChanged += TextEditPocetRoku_DataChanged;
            Add(textEditPocetRoku);

            textEditPocetMesicu = new AXTextDataField(this, "textEditPocetMesicu") { Caption = "Počet měsíců", AlwaysEditable = true };
            textEditPocetMesicu.SetDataType(typeof(int));
            textEditPocetMesicu.NullText = "zde zadejte počet měsíců k rozložení částky";
            textEditPocetMesicu.DataChanged += TextEditPocetMesicu_DataChanged;
            Add(textEditPocetMesicu);

            dateEditOdeDne = new AXDateTimeDataField(this, "dateEditOdeDne") { Caption = "Datum od", AlwaysEditable = true };
            Add(dateEditOdeDne);
            dateEditOdeDne.DataChanged += DateEditOdeDne_DataChanged;

            dateEditPoDen = new AXDateTimeDataField(this, "dateEditPoDen") { Caption = "Datum do", AlwaysEditable = true };
            Add(dateEditPoDen);
            dateEditPoDen.DataChanged += DateEditPoDen_DataChanged;


            textPuvodniCastka = new AXTextDataField(this, "textPuvodniCastka") { Caption = "Částka k rozložení", AlwaysEditable = true };
            textPuvodniCastka.SetDataType(typeof(decimal));
            textPuvodniCastka.Data = 0;
            Add(textPuvodniCastka);

            textPomernaCastka = new AXTextDataField(this, "textPomernaCastka") { Caption = "Poměrná částka", AlwaysEditable = true };
            textPomernaCastka.SetDataType(typeof(decimal));
            textPomernaCastka.Data = 0;
            Add(textPomernaCastka);

            // This read-only result is filled by the two date handlers.
            textPocetDni = new AXTextDataField(this, "textPocetDni") { Caption = "Rozdíl dnů", AlwaysEditable = false };
            textPocetDni.Enabled = false;
            textPocetDni.SetDataType(typeof(int));
            Add(textPocetDni);
            nastavDefaultControls();
        }
        /// <summary>
        /// Shows the absolute whole-day gap between the two dates, so their order does not matter.
        /// If either date is empty the count is 0. For example, 2024-07-01 and 2025-01-01 give 184.
        /// </summary>
        private void DateEditPoDen_DataChanged(object sender, EventArgs e)
        {
            if (dateEditOdeDne.Data==null|| dateEditPoDen.Data == null)
            {
                textPocetDni.Data = 0;
                return;
            }
            DateTime datumOd = (DateTime)dateEditOdeDne.Data;
            DateTime datumDo = (DateTime)dateEditPoDen.Data;

            textPocetDni.Data = Math.Abs(datumOd.Subtract(datumDo).Days);


        }

        /// <summary>
        /// Does the same computation as the end-date handler, so the day count updates whichever
        /// date changes.
        /// </summary>
        private void DateEditOdeDne_DataChanged(object sender, EventArgs e)
        {
            if (dateEditOdeDne.Data == null || dateEditPoDen.Data == null)
            {
                textPocetDni.Data = 0;
                return;
            }
            DateTime datumOd = (DateTime)dateEditOdeDne.Data;
            DateTime datumDo = (DateTime)dateEditPoDen.Data;
            textPocetDni.Data = Math.Abs(datumOd.Subtract(datumDo).Days);
        }
        /// <summary>
        /// Sets the end date to the start date plus the entered months. Nothing happens until there
        /// is both a start date and an integer. AddMonths clamps to the last day of the month, so
        /// 2024-01-31 plus 1 gives 2024-02-29.
        /// </summary>
        private void TextEditPocetMesicu_DataChanged(object sender, EventArgs e)
        {
            if (!(dateEditOdeDne.Data is DateTime) || !(textEditPocetMesicu.Data is int))
                return;
            DateTime datumOd = (DateTime)dateEditOdeDne.Data;
            dateEditPoDen.Data = datumOd.AddMonths((int)(textEditPocetMesicu.Data));

        }
        /// <summary>
        /// Works like the month handler but adds years. 2024-07-01 plus 2 years gives 2026-07-01,
        /// which the split later reads as the end of the period.
        /// </summary>
        private void TextEditPocetRoku_DataChanged(object sender, EventArgs e)
        {
            if (!(dateEditOdeDne.Data is DateTime) || !(textEditPocetRoku.Data is int))
                return;
            DateTime datumOd = (DateTime)dateEditOdeDne.Data;
            dateEditPoDen.Data = datumOd.AddYears((int)(textEditPocetRoku.Data));
        }
        /// <summary>
        /// Prefills three fields: the start date from the invoice date, the end date from DatumDo
        /// of the current accounting year, and the amount from the line's CastkaBezDph. Each is set
        /// only when its object is present and the data space has a session.
        /// </summary>
        private void nactihodnoty()
        {
            if (typdokladu != null)
            {
                if (typdokladu is FakturaDosla)
                {
                    var rok = UcetniRok.AktualniRok;
                    var jan1 = UcetniRok.AktualniRok.DatumDo;
                    var innerSession = this.DataSpace.Session;

                    if (fd != null && innerSession != null)
                    {
                        dateEditOdeDne.Data = fd.Datum;
                        dateEditPoDen.Data = jan1;
                    }
                    if (rfd != null && innerSession != null)
                    {
                        textPuvodniCastka.Data = rfd.CastkaBezDph;
                    }
                }
                if (typdokladu is FakturaVystavena)
                {
                    var rok = UcetniRok.AktualniRok;
                    var jan1 = UcetniRok.AktualniRok.DatumDo;
                    var innerSession = this.DataSpace.Session;

                    if (fv != null && innerSession != null)
                    {
                        dateEditOdeDne.Data = fv.Datum;
                        dateEditPoDen.Data = jan1;
                    }
                    if (rfv != null && innerSession != null)
                    {
                        textPuvodniCastka.Data = rfv.CastkaBezDph;
                    }
                }
            }
        }

        public override void OnLoading()
        {
            base.OnLoading();
            nactihodnoty();
        }
        /// <summary>
        /// Checked means monthly mode, with months editable and years disabled; unchecked reverses
        /// this. In both modes the dates stay editable while the amount fields and the protocol
        /// stay disabled, so the amount comes only from the invoice line.
        /// </summary>
        public void nastavDefaultControls()
        {
            MemoDataFieldProtokol.Enabled = false;
            if (checkboxRozlozitMesicne?.Checked ?? false)
            {
                dateEditOdeDne.Enabled = true;
                dateEditPoDen.Enabled = true;
                textEditPocetRoku.Enabled = false;
                textEditPocetMesicu.Enabled = true;
                textEditPocetMesicu.AlwaysEditable = true;
                textPuvodniCastka.Enabled = false;
                textPomernaCastka.Enabled = false;
            }
            else
            {
                dateEditOdeDne.Enabled = true;
                dateEditPoDen.Enabled = true;
                textEditPocetRoku.Enabled = true;
                textEditPocetMesicu.Enabled = false;
                textPuvodniCastka.Enabled = false;
                textPomernaCastka.Enabled = false;
            }
        }

        public override string GetCaption() { return "Rozpis časového rozlišení"; }
        public override string SerializationType => base.SerializationType;

        /// <summary>
        /// Reapplies the enable rules whenever the mode checkbox changes.
        /// </summary>
        private void checkboxVyuctovat_DataChanged(object sender, EventArgs e)
        {
            nastavDefaultControls();
        }

        /// <summary>
        /// Any non-empty distaler stops the split. The entered year count only has to be a positive
        /// integer here, because ProvedRozpisRoky works out the count again from the dates. The
        /// casts need the amount and both dates to hold values.
        /// </summary>
        private void ButtonRozepsat_Clicked(object sender, EventArgs e)
        {
            string distaler = null;
            string MemoDistaler = "";
            int Pocetroku = 0;
            //Kontrola datového typu Faktura
            if (typdokladu is FakturaVystavena)
            {
                if (fv == null || rfv == null)
                {
                    var t = "Neočekávaná chyba";
                    distaler = t;
                }
            }
            if (typdokladu is FakturaDosla)
            {
                if ((fd == null || rfd == null))
                {
                    var x = "Neočekávaná chyba";
                    distaler = x;
                    // For received invoices the error is also written to the protocol.
                    MemoDistaler += x;
                    MemoDataFieldProtokol.Data = MemoDistaler;
                }
            }
            if (string.IsNullOrEmpty(distaler))
            {
                // Only yearly mode splits. With the checkbox set, the click does nothing beyond
                // the error check.
                if(!checkboxRozlozitMesicne.Checked)
                {
                    var RodzielOdDataNeosetren = textEditPocetRoku.Data;
                    if (RodzielOdDataNeosetren is int)
                    {
                        var Rodziel = (int)RodzielOdDataNeosetren;
                        if (Rodziel > 0)
                        {
                            Pocetroku = Rodziel;
                            ProvedRozpisRoky(Pocetroku, (decimal)textPuvodniCastka.Data,(DateTime)dateEditOdeDne.Data,(DateTime)dateEditPoDen.Data, typdokladu, ref MemoDistaler);
                            MemoDataFieldProtokol.Data = MemoDistaler;
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Splits castkaPuvodni over the calendar years between startDate and endDate by day count.
        /// The first loop measures each year's days and the second turns them into prices. Slice 0
        /// rewrites the existing line, and each later slice adds a new line to the same invoice.
        /// Messages are appended to protokol.
        /// </summary>
        public void ProvedRozpisRoky(int years, decimal castkaPuvodni, DateTime startDate, DateTime endDate, Doklad faktura, ref string protokol)
        {
            var innerSession = this.DataSpace.Session;

            // An empty or reversed period stops here with a message and leaves the lines
            // untouched.
            if (endDate <= startDate)
            {
                protokol += "Datum do musí být pozdější než datum od.";
                return;
            }
            // The count of years follows the dates: the last slice is the year holding the last
            // day of the period.
            years = endDate.AddDays(-1).Year - startDate.Year;

            // There is one entry for each calendar year touched: rozdilRoky holds its day count
            // and roky its year number. For 2024-07-01 to 2026-07-01, years is 2026 - 2024 = 2,
            // which gives three slices. An end date of 2026-01-01 gives years 1, because its last
            // day, 2025-12-31, is in 2025.
            int[] rozdilRoky = new int[years+1];
            int[] roky = new int[years + 1];
            int celkovyPocetDni = 0;

            // The line's text is captured before slice 0 appends its year suffix, so the new lines
            // start from the unsuffixed text.
            string Text = "";
            decimal PoslednyZustatek = 0;
            if (rfv != null)
            {
                Text = rfv.Text;
            }
            else if (rfd != null)
            {
                Text = rfd.Text;
            }

            RadekFakturyVystavene Var_rfv;
            RadekFakturyDosle Var_rfd;

            // Continuing 2024-07-01 to 2026-07-01, the slices are 184, 365 and 181 days, so
            // celkovyPocetDni is 730.
            for (int i = 0; i <= years; i++)
            {
                DateTime poleRokStar = new DateTime(startDate.Year + i, 1, 1);
                DateTime poleRokNew = poleRokStar.AddYears(1);
                if (i == 0)
                {
                    // First slice runs from startDate to 1 January of the next year, or to
                    // endDate when the period ends in the start year. For 2024-07-01 that gives
                    // 184 days.
                    rozdilRoky[i] = ((i == years ? endDate : poleRokNew) - startDate).Days;
                    roky[i] = poleRokStar.Year;
                }
                else if (i == years)
                {
                    // The last slice runs from 1 January of its year to endDate, and endDate
                    // itself is not counted.
                    rozdilRoky[i] = (endDate - poleRokStar).Days;
                    roky[i] = poleRokStar.Year;
                }
                else
                {
                    // Middle slices are whole years of 365 or 366 days.
                    rozdilRoky[i] = (poleRokNew - poleRokStar).Days;
                    roky[i] = poleRokStar.Year;
                }

                celkovyPocetDni += rozdilRoky[i];
            }


            // With an amount of 730 and the slices above, the prices come out as 184, 365 and 181.
            for (int i = 0; i <= years; i++)
            {
                if (i == 0)
                {
                    if (faktura is FakturaVystavena)//úprava faktura vystavená
                    {
                        rfv.Text += " - časové rozlišení v roce " + roky[i];
                        rfv.Mnozstvi = 1;
                        // The first share is not rounded, and PoslednyZustatek starts as what
                        // remains for the other slices. With a single slice the share is 1, so the
                        // whole amount stays on this line.
                        rfv.Cena = ((decimal)rozdilRoky[i] / (decimal)celkovyPocetDni) * castkaPuvodni;
                        PoslednyZustatek = castkaPuvodni - rfv.Cena;
                    }
                    else if(faktura is FakturaDosla)//úprava faktura doslá
                    {
                        rfd.Text += " - časové rozlišení v roce " + roky[i];
                        rfd.Mnozstvi = 1;
                        rfd.Cena = ((decimal)rozdilRoky[i] / (decimal)celkovyPocetDni) * castkaPuvodni;
                        PoslednyZustatek = castkaPuvodni - rfd.Cena;
                    }
                }
                else
                {
                    if (faktura is FakturaVystavena)//tvorba faktura vystavená
                    {
                        // Each new line is created in the invoice's own session with quantity 1.
                        // It copies product, unit, VAT group and account from the original line.
                        Var_rfv = new RadekFakturyVystavene(fv.Session);
                        fv.Radky.Add(Var_rfv);
                        Var_rfv.Produkt = rfv.Produkt;
                        Var_rfv.Text = Text + " - časové rozlišení v roce " + roky[i];
                        Var_rfv.Mnozstvi = 1;
                        Var_rfv.Jednotka = rfv.Jednotka;
                        Var_rfv.SkupinaDPH = rfv.SkupinaDPH;
                        Var_rfv.Ucet = rfv.Ucet;
                        // Each later share is rounded to two decimals and taken off the remainder.
                        Var_rfv.Cena = Math.Round(((decimal)rozdilRoky[i] / (decimal)celkovyPocetDni) * castkaPuvodni, 2);
                        PoslednyZustatek -= Var_rfv.Cena;
                        // On the last slice, whatever is left from rounding and from the unrounded
                        // first share is added here. This makes the prices of all slices sum
                        // exactly to castkaPuvodni.
                        if (i == years && PoslednyZustatek != decimal.Zero)
                        {
                            Var_rfv.Cena += PoslednyZustatek;
                        }
                    }
                    else if (faktura is FakturaDosla)//tvorba faktura doslá
                    {
                        Var_rfd = new RadekFakturyDosle(fd.Session);
                        fd.Radky.Add(Var_rfd);
                        Var_rfd.Produkt = rfd.Produkt;
                        Var_rfd.Text = Text + " - časové rozlišení v roce " + roky[i];
                        Var_rfd.Mnozstvi = 1;
                        Var_rfd.Jednotka = rfd.Jednotka;
                        Var_rfd.SkupinaDPH = rfd.SkupinaDPH;
                        Var_rfd.Ucet = rfd.Ucet;
                        // Uses the same rounding and remainder rule as for issued invoices.
                        Var_rfd.Cena = Math.Round(((decimal)rozdilRoky[i] / (decimal)celkovyPocetDni) * castkaPuvodni, 2);
                        PoslednyZustatek -= Var_rfd.Cena;
                        if (i == years && PoslednyZustatek != decimal.Zero)
                        {
                            Var_rfd.Cena += PoslednyZustatek;
                        }
                    }
                }

            }

            protokol += $@"Rozpis časového rozlišení byl dokončen.";
        }
    }
}
