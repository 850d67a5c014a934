/*
 * Builds a form that produces a confirmation of taxable income under an agreement to perform work
 * for one employee, one year and a range of months. Init creates the input controls and binds the
 * resident checkboxes and the three totals to a Pracovnik object through the datasource. It
 * prefills the author and phone from the last stored payroll report header. DejData filters
 * payroll components by year, months and employee number, groups them into one Pracovnik with
 * totals by wage code, and rebinds the datasource to it. DejObjektPopisu and the Company_
 * properties supply the header values, and the year picks the report layout suffix.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// A report form over MzdovaSlozka rows. listData keeps the last successful result, and DejData
    /// returns it when a new query cannot run.
    /// </summary>
    public class PotvrzeniOPrijmuDPPForm : FormSestavaTyp2<MzdovaSlozka>
    {
        AXDateTimeDataField VyplnenoDne;
        AXDateTimeDataField NahrazujePotvrzeniZeDne;
        AXSpinControl ControlRok;
        AXSpinControl ControlMesicOd;
        AXSpinControl ControlMesicDo;
        AXCheckBoxControl DanovyRezidentCR;
        AXCheckBoxControl DanovyRezidentEU;
        AXTextDataField ZamestnanecCislo;
        AXLookUpControl ZamestnanecHledacek;
        AXTextDataField UhrnPrijmu;
        AXTextDataField UhrnPrijmuVyplaceneDoKonceLedna;
        AXTextDataField UhrnSkutecneSrazeneDane;
        AXTextDataField Vyhotovil;
        AXTextDataField Telefon;
        /// <summary>
        /// Bound to MujZamestnanec in Init, to the loaded Pracovnik in DejData, and to null when
        /// the employee number changes or nothing matches.
        /// </summary>
        AXDataObjectDataSource datasource;
        private System.Collections.IList listData;



        public PotvrzeniOPrijmuDPPForm(AXFormTask task = null)
            : base(task)
        {

        }
        /// <summary>
        /// Starts as an empty Pracovnik so the bound checkboxes and totals have an object before
        /// any data is loaded.
        /// </summary>
        Pracovnik MujZamestnanec = new Pracovnik();
        /// <summary>
        /// Creates and adds every control in display order, registers the employee condition, then
        /// reads the author and phone defaults. The datasource must exist before the checkboxes and
        /// totals that reference it are created.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            datasource = new AXDataObjectDataSource(this, "ds");
            datasource.Data = MujZamestnanec;
            base.ReadOnly = false;
            UcetniRok.DejAktualniRok(DatovyProstor.Session);
            int rok = DateTime.Now.Year;
            int mesicAktualni = DateTime.Now.Month;

            // Defaults to the previous calendar year, so a form opened in 2025 shows 2024. Months
            // default to the whole year, 1 to 12.
            ControlRok = new AXSpinControl(this, "controlrok") { Caption = "Rok", Data = rok - 1, Enabled = true };
            ControlRok.DataChanged += ControlRok_DataChanged;
            this.Add(ControlRok);
            ControlMesicOd = new AXSpinControl(this, "controlmesicod") { Caption = "Měsíc od", Data = 1, Enabled = true };

            this.Add(ControlMesicOd);

            ControlMesicDo = new AXSpinControl(this, "controlmesicdo") { Caption = "Měsíc do", Data = 12, Enabled = true };

            this.Add(ControlMesicDo);
            // The CR checkbox starts checked and the EU checkbox unchecked, which matches the
            // Pracovnik defaults. Each one's DataChanged handler sets the other to its opposite.
            DanovyRezidentCR = new AXCheckBoxControl(this, "DanovyRezidentCR") { Caption = "Daňový rezident ČR", Enabled = true, Checked = true, DataSource = datasource };
            DanovyRezidentCR.SetDataType(typeof(bool));
            DanovyRezidentCR.FieldName = "DanovyRezidentCR";
            DanovyRezidentCR.DataChanged += DanovyRezidentCR_DataChanged;

            this.Add(DanovyRezidentCR);
            DanovyRezidentEU = new AXCheckBoxControl(this, "DanovyRezidentEU") { Caption = "Daňový rezident EU", Enabled = true, Checked = false, DataSource = datasource };
            DanovyRezidentEU.SetDataType(typeof(bool));
            DanovyRezidentEU.FieldName = "DanovyRezidentEU";
            DanovyRezidentEU.DataChanged += DanovyRezidentEU_DataChanged;
            this.Add(DanovyRezidentEU);
            // Defaults to today. DejObjektPopisu substitutes today again if the field is later
            // cleared.
            VyplnenoDne = new AXDateTimeDataField(this, "VyplnenoDne") { Caption = "Vyplněno dne", Enabled = true, AlwaysEditable = true };
            VyplnenoDne.SetDataType(typeof(DateTime));
            VyplnenoDne.Data = DateTime.Today.Date;

            this.Add(VyplnenoDne);
            NahrazujePotvrzeniZeDne = new AXDateTimeDataField(this, "NahrazujePotvrzeniZeDne") { Caption = "Nahrazuje potvrzení ze dne", Enabled = true, AlwaysEditable = true };
            NahrazujePotvrzeniZeDne.SetDataType(typeof(DateTime));
            this.Add(NahrazujePotvrzeniZeDne);

            // The number field and the lookup below update each other through their DataChanged
            // handlers, so typing an employee number selects the employee and picking an employee
            // fills in the number.
            ZamestnanecCislo = new AXTextDataField(this, "ZamestnanecCislo") { Caption = "Číslo zaměstnance", AlwaysEditable = true };
            ZamestnanecCislo.DataChanged += ZamestnanecCislo_DataChanged;
            this.Add(ZamestnanecCislo);
            ZamestnanecHledacek = new AXLookUpControl(this, "ZamestnanecHledacek") { Caption = "Zaměstnanec", DataMemberInfo = typeof(Zamestnanec), Mask = "ThisString", AlwaysEditable = true };
            ZamestnanecHledacek.DataChanged += ZamestnanecHledacek_DataChanged;
            this.Add(ZamestnanecHledacek);
            // Shows the income total of the loaded Pracovnik. It is bound by FieldName to the
            // datasource and stays disabled.
            this.UhrnPrijmu = new AXTextDataField(this, "UhrnPrijmu") { Caption = "Úhrn zúčtovaných příjmů", DataSource = datasource, FieldName = "UhrnPrijmu", AlwaysEditable = false, Enabled = false };
            this.UhrnPrijmu.SetDataType(typeof(decimal));
            this.UhrnPrijmu.DataChanged += UhrnPrijmu_DataChanged;
            this.Add(this.UhrnPrijmu);
            // Bound to UhrnPrijmuVyplacenychDoKonceLedna. The field is editable in principle but
            // disabled until DejData loads a result and calls ZpristupniPole(true), and it is
            // disabled again when another employee is picked.
            this.UhrnPrijmuVyplaceneDoKonceLedna = new AXTextDataField(this, "PrijmyVyplaceneDoKonceLedna") { DataSource = datasource, FieldName = "UhrnPrijmuVyplacenychDoKonceLedna", Caption = "Příjmy vyplacené do konce ledna", AlwaysEditable = true, Enabled = false };
            this.UhrnPrijmuVyplaceneDoKonceLedna.SetDataType(typeof(decimal));
            this.Add(UhrnPrijmuVyplaceneDoKonceLedna);

            // Shows the withheld tax total, bound to UhrnSrazeneDane. It stays disabled.
            UhrnSkutecneSrazeneDane = new AXTextDataField(this, "UhrnSkutecneSrazeneDane") { DataSource = datasource, FieldName = "UhrnSrazeneDane", Caption = "Úhrn skutečně sražené daně", AlwaysEditable = false, Enabled = false };
            UhrnSkutecneSrazeneDane.SetDataType(typeof(decimal));
            this.Add(UhrnSkutecneSrazeneDane);
            Vyhotovil = new AXTextDataField(this, "Vyhotovil") { Caption = "Vyhotovil", AlwaysEditable = true };
            this.Add(Vyhotovil);
            Telefon = new AXTextDataField(this, "Telefon") { Caption = "Telefon", AlwaysEditable = true };
            this.Add(Telefon);

            // Registers a Where condition of type Zamestnanec on the SkupinaDokladu.Zamestnanec
            // path, captioned Zaměstnanec, among the report conditions.
            Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "SkupinaDokladu.Zamestnanec", "Zaměstnanec", VariantaPodminkySestavyEnum.Where);
            using (DatovyProstor datovyProstor = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                HlavickaHlaseniMzdy hlavickaHlaseniMzdy = new HlavickaHlaseniMzdy(datovyProstor);
                // Loads all payroll report headers and takes the last one in list order. With an
                // empty table it yields null, so Telefon becomes null and Vyhotovil becomes a
                // single space from null + " " + null.
                var dataxml = new XPQuery<HlavickaHlaseniMzdy>(datovyProstor.Session).Select(p => p).ToList().LastOrDefault();
                Telefon.Data = dataxml?.KontaktniTelefon;
                Vyhotovil.Data = dataxml?.ZpracovalJmeno + " " + dataxml?.ZpracovalPrijmeni;
            }

        }

        /// <summary>
        /// Passes a year change to PriZmeneVarianty. DejNazevReportuvarianty depends on the year.
        /// </summary>
        private void ControlRok_DataChanged(object sender, EventArgs e)
        {
            PriZmeneVarianty();
        }
        /// <summary>
        /// Appends a layout suffix chosen by the year. Years up to 2023 give "_v11"'s predecessor:
        /// for example variant "X" in 2023 becomes "X_v10", and in 2024 becomes "X_v11". If the
        /// year control does not hold an int, the suffix is empty and the name ends in "X_".
        /// </summary>
        public override string DejNazevReportuvarianty(string varianta)
        {
            string variantaSuffix = string.Empty;
            if (this.ControlRok.Data is int)
            {
                int rok = (int)this.ControlRok.Data;
                if (rok <= 2023)
                {
                    variantaSuffix = "v10";
                }
                else
                {
                    variantaSuffix = "v11";
                }
            }
            varianta = varianta + "_" + variantaSuffix;
            return base.DejNazevReportuvarianty(varianta);
        }
        /// <summary>
        /// This handler and the one below keep the two resident checkboxes opposite, so only one of
        /// them is checked at a time.
        /// </summary>
        private void DanovyRezidentEU_DataChanged(object sender, EventArgs e)
        {
            DanovyRezidentCR.Checked = !DanovyRezidentEU.Checked;
        }

        private void DanovyRezidentCR_DataChanged(object sender, EventArgs e)
        {
            DanovyRezidentEU.Checked = !DanovyRezidentCR.Checked;
        }

        private void UhrnPrijmu_DataChanged(object sender, EventArgs e)
        {
        }
        private void ZmenaDat(object sender, EventArgs e)
        {


        }

        /// <summary>
        /// Enables or disables only the field for income paid by the end of January. The other
        /// totals stay disabled either way.
        /// </summary>
        private void ZpristupniPole(bool zpristuni)
        {
            UhrnPrijmuVyplaceneDoKonceLedna.Enabled = zpristuni;
        }
        /// <summary>
        /// A number that does not parse leaves the lookup unchanged. A number that parses but
        /// matches no employee sets the lookup to null. In both cases the datasource and listData
        /// are cleared, so a result loaded for the previous employee is not shown or printed.
        /// </summary>
        private void ZamestnanecCislo_DataChanged(object sender, EventArgs e)
        {
            int cislo;
            if (int.TryParse(ZamestnanecCislo.Data?.ToString(), out cislo))
            {
                ZamestnanecHledacek.Data = this.DataSpace.Session.Query<Zamestnanec>().Where(x => x.OsobniCislo == cislo).FirstOrDefault();
            }
            datasource.Data = null;
            listData = null;

        }
        /// <summary>
        /// Copies the chosen employee's number back into the number field, or clears the field when
        /// nothing is chosen. It then disables the January field and resets the totals and the
        /// replacement date, so nothing from an earlier employee remains.
        /// </summary>
        private void ZamestnanecHledacek_DataChanged(object sender, EventArgs e)
        {
            Zamestnanec zamestnanec = ZamestnanecHledacek.Data as Zamestnanec;

            if (zamestnanec != null)
            {
                ZamestnanecCislo.Data = zamestnanec.OsobniCislo;
            }
            else
            {
                ZamestnanecCislo.Data = null;
            }
            ZpristupniPole(false);

            UhrnPrijmu.Data = 0;
            UhrnPrijmuVyplaceneDoKonceLedna.Data = 0;
            UhrnSkutecneSrazeneDane.Data = 0;
            NahrazujePotvrzeniZeDne.Data = null;

        }


        /// <summary>
        /// Offers exactly one variant. Its text must match the string compared in DejData, or
        /// DejData skips the query and returns the stored listData.
        /// </summary>
        public override List<string> DejVarianty()
        {
            List<string> seznam = new List<string>();


            seznam.Add("Potvrzení o zdanitelných příjmech DPP");


            return seznam;
        }

        /// <summary>
        /// Row object bound to the form controls and returned as the single report record.
        /// DanovyRezidentCR defaults to true to match the initial checkbox state. Rok, MesicOd and
        /// MesicDo hold values from the matched payroll rows, not the values the user entered.
        /// </summary>
        public class Pracovnik : AXBindableObjectBase
        {
            public string RC { get; set; }
            public int Rok { get; set; }

            public int CisloZamestnance { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }

            public string Ulice { get; set; }
            public string Obec { get; set; }
            public string PSC { get; set; }
            public bool DanovyRezidentCR { get; set; } = true;
            public bool DanovyRezidentEU { get; set; }
            public decimal UhrnPrijmu { get; set; }
            public decimal UhrnPrijmuVyplacenychDoKonceLedna { get; set; }
            public decimal UhrnSrazeneDane { get; set; }
            public int MesicOd { get; set; }
            public int MesicDo { get; set; }
            public string Vyhotovil { get; set; }
            public string Telefon { get; set; }

            public DateTime VyplnenoDne { get; set; }
        }

        /// <summary>
        /// Returns at most one Pracovnik for the chosen employee. The filter and projection run in
        /// the query. ToList brings the rows into memory, and the grouping and totals run there.
        /// </summary>
        public override System.Collections.IList DejData()
        {
            if (ZvolenaVarianta == "Potvrzení o zdanitelných příjmech DPP")
            {

                int rok;
                int mesicOd;
                int mesicDo;
                int cisloZamestnance;
                // Any year or month text that fails to parse leaves 0, which then filters on year
                // 0 or month 0. Only the employee number is checked for failure.
                bool canCislo = int.TryParse(ZamestnanecCislo.Data?.ToString(), out cisloZamestnance);

                int.TryParse(ControlRok.Data.ToString(), out rok);
                int.TryParse(ControlMesicOd.Data.ToString(), out mesicOd);
                int.TryParse(ControlMesicDo.Data.ToString(), out mesicDo);

                // With no usable employee number, a warning is shown and the stored listData is
                // returned. That is null after an employee change, or the previous result
                // otherwise.
                if (!canCislo)
                {
                    SupervisorCore.ShowDialogMessage("Není zadán zaměstnanec.", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Warning);

                    return listData;
                }
                // Filters by year, the inclusive month range and the employee number. For example,
                // year 2023, months 1 to 6 and employee 15 keep only documents from 2023 in months
                // 1 through 6 for employee 15.
                var data = (from pracovnik in DejQuery().Where(p => p.SkupinaDokladu.Doklad.Rok == rok
                                                                      && p.SkupinaDokladu.Doklad.Mesic >= mesicOd
                                                                      && p.SkupinaDokladu.Doklad.Mesic <= mesicDo
                                                                      && p.SkupinaDokladu.Zamestnanec.OsobniCislo == cisloZamestnance)
                           .Select(p => new
                           {
                               ZamestnanecCislo = p.SkupinaDokladu.Zamestnanec.OsobniCislo
                               ,
                               Jmeno = p.SkupinaDokladu.Zamestnanec.Osoba.Jmeno
                               ,
                               Prijmeni = p.SkupinaDokladu.Zamestnanec.Osoba.Prijmeni
                               ,
                               Ulice = p.SkupinaDokladu.Zamestnanec.Osoba.SoukromaVazba.Sidlo.Ulice
                               ,
                               CisloPopisne = p.SkupinaDokladu.Zamestnanec.Osoba.SoukromaVazba.Sidlo.CisloPopisne
                               ,
                               CisloOrientacni = p.SkupinaDokladu.Zamestnanec.Osoba.SoukromaVazba.Sidlo.CisloOrientacni
                               ,
                               Obec = p.SkupinaDokladu.Zamestnanec.Osoba.SoukromaVazba.Sidlo.Obec
                               ,
                               PSC = p.SkupinaDokladu.Zamestnanec.Osoba.SoukromaVazba.Sidlo.PSC
                               ,
                               RadekFormulare = p.DruhMzdy.RadekVyplatnihoListku
                               ,
                               DruhMzdy = p.DruhMzdy.Kod
                               ,
                               Castka = p.Castka
                               ,
                               Mesic = p.SkupinaDokladu.Doklad.Mesic
                               ,
                               RC = p.SkupinaDokladu.Zamestnanec.Osoba.RodneCislo
                               ,
                               Rok = p.SkupinaDokladu.Doklad.Rok
                               ,
                           }).ToList()
                           group pracovnik by pracovnik.ZamestnanecCislo into g
                           select new Pracovnik()
                           {

                               // Because the filter fixes one employee number, there is at most
                               // one group, and Max on its text fields returns that employee's
                               // values. The totals sum Castka by wage code: rows coded 661 with
                               // 10000 and 5000 plus a 506 row of 1500 give UhrnPrijmu 15000 and
                               // UhrnSrazeneDane 1500. The January total uses the same 661 sum.
                               // MesicOd and MesicDo are the lowest and highest months that
                               // actually have rows, for example 3 and 7 when only March and July
                               // match. The resident flags are copied from the checkboxes at query
                               // time.
                               CisloZamestnance = g.Max(z => z.ZamestnanecCislo)
                               ,
                               Jmeno = g.Max(z => z.Jmeno),
                               Prijmeni = g.Max(z => z.Prijmeni),
                               UhrnPrijmu = g.Sum(z => z.DruhMzdy == "661" ? z.Castka : 0)
                               ,
                               UhrnPrijmuVyplacenychDoKonceLedna = g.Sum(z => z.DruhMzdy == "661" ? z.Castka : 0)
                               ,
                               UhrnSrazeneDane = g.Sum(z => (z.DruhMzdy == "506" || z.DruhMzdy == "510") ? z.Castka : 0)
                               ,
                               MesicOd = g.Min(z => z.Mesic)
                               ,
                               MesicDo = g.Max(z => z.Mesic)
                               ,
                               Ulice = PostovniAdresa.UrciUliciACislo(g.Max(z => z.Ulice), g.Max(z => z.CisloPopisne), g.Max(z => z.CisloOrientacni))
                               ,
                               Obec = g.Max(z => z.Obec)
                               ,
                               PSC = g.Max(z => z.PSC)

                               ,
                               RC = g.Max(z => z.RC)
                               ,
                               Rok = g.Max(z => z.Rok)
                               ,
                               DanovyRezidentCR = this.DanovyRezidentCR.Checked
                               ,
                               DanovyRezidentEU = this.DanovyRezidentEU.Checked
                           }).ToList();
                // If no rows match, MujZamestnanec becomes null and the previous result is dropped.
                this.MujZamestnanec = data.ToList().FirstOrDefault();
                // On a match, the result becomes both the returned list and the datasource object,
                // so the bound total fields show it and the January field becomes editable.
                if (MujZamestnanec != null)
                {
                    listData = new List<Pracovnik>() { this.MujZamestnanec };
                    datasource.Data = this.MujZamestnanec;
                    ZpristupniPole(true);
                }
                else
                {
                    datasource.Data = null;
                    listData = null;
                }
            }

            return listData;

        }

        private void ButtonExport_Clicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Supplies the header object for the report: condition text, the licence owner company
        /// fields, and the author, phone and dates entered on the form.
        /// </summary>
        public override object DejObjektPopisu()
        {
            // An empty replacement date is passed as DateTime.MinValue for the report to test
            // against. An empty completion date is passed as today's date.
            return new { PodminkaReportu = DejPopisCriteria(), CompanyName = this.Company_Name, CompanyID = this.Company_ID, CompanyDIC = this.Company_DIC, CompanyStreet = this.Company_Street, CompanyStreetNumber = this.Company_Street_Number, CompanyCity = this.Company_City, CompanyPostalCode = this.Company_Postal_Code, Vyhotovil = Vyhotovil.Data, Telefon = Telefon.Data, VyplnenoDne = VyplnenoDne.Data == null ? DateTime.Today.Date : (DateTime)VyplnenoDne.Data, NahrazujePotvrzeniZeDne = NahrazujePotvrzeniZeDne.Data == null ? DateTime.MinValue : (DateTime)NahrazujePotvrzeniZeDne.Data };
        }
        /// <summary>
        /// These company values are read once when the form is constructed from the licence owner
        /// firm. Street and house number are split out of its registered address.
        /// </summary>
        public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
        public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
        public string Company_DIC { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Dic;
        public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo);
        public string Company_Street_Number { get; set; } = PostovniAdresa.UrciCisloDomu(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo);
        public string Company_City { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;
        public string Company_Postal_Code { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC;

    }
}
