/*
 * Builds an editable report form for the ELDP (Evidenční list důchodového pojištění) of one
 * employee. Init creates the controls. Header and company controls are bound to one bindable
 * object, and employee controls to another. Init then loads the latest stored payroll-report
 * header for the current payroll period. Picking an employee in the lookup stores only the
 * personal number; DejData later needs that number to reload the header, query the employee and
 * bind it to the employee controls and the insurance-period table. The save button writes the
 * header back to HlavickaHlaseniMzdy for the same period, and DejObjektPopisu hands company data
 * and the creation date to the report description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.ComponentModel;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Report form over Zamestnanec entities. The Hlavicka object, ZamestnanecCislo and the
    /// Company_* properties are shared by Init, the event handlers, DejData and DejObjektPopisu.
    /// </summary>
    public class ELDPFormxxx : FormSestavaTyp2<Zamestnanec>
    {
        /// <summary>
        /// Personal number of the employee picked in the lookup, or 0 when nothing is picked;
        /// DejData refuses to run while it is 0.
        /// </summary>
        private int ZamestnanecCislo;
        /// <summary>
        /// Set by radioChanged: 0 for a new list, 1 for a correction of an existing one.
        /// </summary>
        public int JakyELDP;
        private AXLookUpControl ZamestnanecHledacek;
        private AXRadioEdit radioDruhVyberu;
        private AXDateTimeDataField OpravaZeDne;
        private AXTextDataField Davka;
        private AXComboEdit TypELDP;
        private AXTextDataField Poradi;
        private AXSpinControl Rok;
        private AXTextDataField ZapocteneDny;
        private AXTextDataField VylouceneDoby;
        private AXTextDataField Zaklad;
        private AXTextDataField DobyOdectu;
        private AXDateTimeDataField Vyhotoveno;
        private AXTextDataField NazevOSSZ;
        private AXTextDataField KodOSSZ;
        private AXSpinControl DenVyplaty;
        private AXTextDataField Nazev1;
        private AXTextDataField Nazev2;
        private AXTextDataField UliceFirma;
        private AXTextDataField CisloFirma;
        private AXTextDataField PscFirma;
        private AXTextDataField MestoFirma;
        private AXTextDataField StatFirma;
        private AXTextDataField VS;
        private AXSpinControl KodSazby;
        private AXTextDataField PocetZamestnancu;
        private AXTextDataField Ico;
        private AXDateTimeDataField DenPlatby;
        private AXTextDataField BankovniUcet;
        private AXDateTimeDataField DatumSestaveni;
        private AXTextDataField Jmeno;
        private AXTextDataField Prijmeni;
        private AXTextDataField Telefon;
        private AXButtonDataField buttonUloz;
        private AXTextDataField JmenoZamestnance;
        private AXTextDataField PrijmeniZamestnance;
        private AXTextDataField RodnePrijmeniZamestnance;
        private AXDateTimeDataField DatumNarozeni;
        private AXTextDataField MistoNarozeni;
        private AXTextDataField RodneCislo;
        private AXTextDataField UliceZam;
        private AXTextDataField CisloDomuZam;
        private AXTextDataField ObecZam;
        private AXTextDataField PostaZam;
        private AXTextDataField StatZam;
        /// <summary>
        /// Data source "ds" wraps Hlavicka, so the header and company controls read from and
        /// refresh against that one object.
        /// </summary>
        private AXDataObjectDataSource datasource;
        /// <summary>
        /// Data source "ds2" starts with an empty MujZamestnanec and is switched to the queried
        /// employee in DejData.
        /// </summary>
        private AXDataObjectDataSource datasource2;
        /// <summary>
        /// Shows the rows of VybranyZamestnanec.PrubehPojisteniVDanemRoce once DejData has found an
        /// employee.
        /// </summary>
        private AXViewerControl TabulkaPrubehyPojisteni;
        /// <summary>
        /// The payroll-closing month and year are read once, when the form object is built, and
        /// serve as the period key for both loading and saving the header.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
        Firma firma = SupervisorKlasikCore.FirmaMajiteleLicence;
        /// <summary>
        /// Bindable header object behind "ds". It is filled by NactiHlavickoveUdaje and read by
        /// ButtonUloz_Clicked, and it keeps its identity so the bound controls stay attached to it.
        /// </summary>
        HlavickoveUdaje Hlavicka = new HlavickoveUdaje();
        /// <summary>
        /// Holds the last employee loaded by DejData; the initial empty instance is replaced there,
        /// possibly by null when no row matches.
        /// </summary>
        private MujZamestnanec VybranyZamestnanec = new MujZamestnanec();
        public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
        public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
        public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice);
        /// <summary>
        /// Takes the last space-separated token of the company street whatever it is: "Hlavní 12"
        /// gives "12", but a one-word street such as "Náměstí" gives "Náměstí" itself.
        /// </summary>
        public string Company_Street_Number { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice.Split(' ').LastOrDefault();
        public string Company_City { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;
        public string Company_Postal_Code { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC;
        /// <summary>
        /// Falls back to "CZ" when the company seat has no country.
        /// </summary>
        public string Company_Country { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Zeme?.Kod ?? "CZ";
        /// <summary>
        /// Filled from the stored header's VariabilniSymbolSP on load and after a save that updates
        /// an existing header.
        /// </summary>
        public string Company_VS { get; set; }
        public string Company_ICO { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
        public string Company_KodOSSZ { get; set; }
        /// <summary>
        /// Fixed default passed unchanged to the report description as CisloCSSZ.
        /// </summary>
        public string CisloCSSZ { get; set; } = "891";
        public int ZobrazenyZamestnanec { get; set; } = -1;
        public ELDPFormxxx(AXFormTask task = null) : base(task) { }
        /// <summary>
        /// Creates and adds every control, binds them to the two data sources, then loads the
        /// header. The base Init runs first so the form's own setup exists before controls are
        /// added.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            ReadOnly = false;
            // Both data sources are created before any control so the later DataSource assignments
            // have something to point at.
            datasource = new AXDataObjectDataSource(this, "ds");
            datasource2 = new AXDataObjectDataSource(this, "ds2");
            datasource.Data = Hlavicka;
            datasource2.Data = new MujZamestnanec();
            // The lookup selects a whole Zamestnanec object; its DataChanged and CustomCriteria
            // handlers are wired before it is added so the first change is already caught.
            ZamestnanecHledacek = new AXLookUpControl(this, "ZamestnanecHledacek");
            ZamestnanecHledacek.Caption = "Zaměstnanec";
            ZamestnanecHledacek.DataMemberInfo = typeof(Zamestnanec);
            ZamestnanecHledacek.Mask = "ThisString";
            ZamestnanecHledacek.AlwaysEditable = true;
            ZamestnanecHledacek.DataChanged += ZamestnanecHledacek_DataChanged;
            ZamestnanecHledacek.CustomCriteria += ZamestnanecHledacek_CustomCriteria;
            Add(ZamestnanecHledacek);

            // Item 0 means a new list and item 1 a correction; radioChanged depends on this order.
            radioDruhVyberu = new AXRadioEdit(this, "radioDruhVyberu");
            radioDruhVyberu.Caption = "Druh výběru";
            radioDruhVyberu.Items.Add("Pořídit nový");
            radioDruhVyberu.Items.Add("Opravit exist.");
            radioDruhVyberu.Enabled = true;
            radioDruhVyberu.AlwaysEditable = true;
            radioDruhVyberu.SelectedIndexChanged += new EventHandler(radioChanged);
            Add(radioDruhVyberu);

            // The field ends up holding the current date and time; DejObjektPopisu casts this
            // value to DateTime, so it has to stay a DateTime.
            Vyhotoveno = new AXDateTimeDataField(this, "Vyhotoveno");
            Vyhotoveno.Caption = "Vyhotoveno";
            Vyhotoveno.Data = DateTime.MinValue;
            Vyhotoveno.Enabled = true;
            Vyhotoveno.AlwaysEditable = true;
            Add(Vyhotoveno);
            Vyhotoveno.Data = DateTime.Now;

            // Disabled until the "Opravit exist." option is chosen in radioDruhVyberu.
            OpravaZeDne = new AXDateTimeDataField(this, "OpravaZeDne");
            OpravaZeDne.Caption = "Oprava ze dne";
            OpravaZeDne.Data = DateTime.MinValue;
            OpravaZeDne.Enabled = false;
            OpravaZeDne.AlwaysEditable = true;
            Add(OpravaZeDne);

            Davka = new AXTextDataField(this, "Davka");
            Davka.Caption = "Dávka";
            Davka.AlwaysEditable = true;
            Add(Davka);


            // Lists an empty first entry and then every TypELDPEnum value, so combo indexes are
            // shifted by one against the enum: index 1 shows the value 1, index 6 the value 6.
            TypELDP = new AXComboEdit(this, "TypELDP");
            TypELDP.Caption = "Typ ELDP";
            TypELDP.AlwaysEditable = true;
            TypELDP.Items.Add("");
            foreach (var item in Enum.GetValues(typeof(TypELDPEnum)))
            {
                TypELDP.Items.Add(item);
            }
            // Clearing both the data and the index leaves the combo with no selection at start.
            TypELDP.Data = null;
            TypELDP.SelectedIndex = -1;
            Add(TypELDP);


            Poradi = new AXTextDataField(this, "Poradi");
            Poradi.Caption = "Pořadí";
            Poradi.AlwaysEditable = true;
            Add(Poradi);


            // Starts at the payroll-closing year, stored as text.
            Rok = new AXSpinControl(this, "Rok");
            Rok.Data = AktualniRok.ToString();
            Rok.Caption = "Rok";

            Rok.AlwaysEditable = true;
            Add(Rok);

            ZapocteneDny = new AXTextDataField(this, "ZapocteneDny");
            ZapocteneDny.Caption = "Započtené dny";
            ZapocteneDny.AlwaysEditable = true;
            Add(ZapocteneDny);

            VylouceneDoby = new AXTextDataField(this, "VylouceneDoby");
            VylouceneDoby.Caption = "Vyloučené doby";
            VylouceneDoby.AlwaysEditable = true;
            Add(VylouceneDoby);


            Zaklad = new AXTextDataField(this, "Zaklad");
            Zaklad.Caption = "Základ";
            Zaklad.AlwaysEditable = true;
            Add(Zaklad);

            DobyOdectu = new AXTextDataField(this, "DobyOdectu");
            DobyOdectu.Caption = "Doby odečtu";
            DobyOdectu.AlwaysEditable = true;
            Add(DobyOdectu);

            // Registers a Where-variant report condition named "Zamestnanec" on the whole employee
            // object ("This"), captioned "Zaměstnanec".
            Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "This", "Zaměstnanec", VariantaPodminkySestavyEnum.Where);


            // From here until the employee fields, the controls bind to "ds", that is to Hlavicka,
            // and are refreshed together by ZmenaDatHlavicka.
            NazevOSSZ = new AXTextDataField(this, "NazevOSSZ");
            NazevOSSZ.Caption = "Název OSSZ";
            NazevOSSZ.AlwaysEditable = true;
            NazevOSSZ.DataSource = datasource;
            Add(NazevOSSZ);


            KodOSSZ = new AXTextDataField(this, "KodOSSZ");
            KodOSSZ.Caption = "Kód OSSZ";
            KodOSSZ.AlwaysEditable = true;
            KodOSSZ.DataSource = datasource;
            Add(KodOSSZ);


            DenVyplaty = new AXSpinControl(this, "DenVyplaty");
            // Starts at today's day of the month as text, for example "15" on the fifteenth.
            DenVyplaty.Data = DateTime.Now.Day.ToString();
            DenVyplaty.Caption = "Den výplaty";
            DenVyplaty.AlwaysEditable = true;
            DenVyplaty.DataSource = datasource;
            Add(DenVyplaty);


            Nazev1 = new AXTextDataField(this, "Nazev1");
            Nazev1.Caption = "Název 1";
            Nazev1.AlwaysEditable = true;
            Nazev1.DataSource = datasource;
            Add(Nazev1);


            Nazev2 = new AXTextDataField(this, "Nazev2");
            Nazev2.Caption = "Název 2";
            Nazev2.AlwaysEditable = true;
            Nazev2.DataSource = datasource;
            Add(Nazev2);


            UliceFirma = new AXTextDataField(this, "Ulice");
            UliceFirma.Caption = "Ulice";
            UliceFirma.AlwaysEditable = true;
            UliceFirma.DataSource = datasource;
            Add(UliceFirma);


            CisloFirma = new AXTextDataField(this, "Cislo");
            CisloFirma.Caption = "Číslo";
            CisloFirma.AlwaysEditable = true;
            CisloFirma.DataSource = datasource;
            Add(CisloFirma);


            PscFirma = new AXTextDataField(this, "Psc");
            PscFirma.Caption = "Psč";
            PscFirma.AlwaysEditable = true;
            PscFirma.DataSource = datasource;
            Add(PscFirma);


            MestoFirma = new AXTextDataField(this, "Mesto");
            MestoFirma.Caption = "Město";
            MestoFirma.AlwaysEditable = true;
            MestoFirma.DataSource = datasource;
            Add(MestoFirma);


            StatFirma = new AXTextDataField(this, "Stat");
            StatFirma.Caption = "Stát";
            StatFirma.AlwaysEditable = true;
            StatFirma.DataSource = datasource;
            Add(StatFirma);


            VS = new AXTextDataField(this, "VS");
            VS.Caption = "Variabilní činnost";
            VS.AlwaysEditable = true;
            VS.DataSource = datasource;
            Add(VS);


            KodSazby = new AXSpinControl(this, "KodSazby");
            // Starts at "1" as its text value.
            KodSazby.Data = "1";
            KodSazby.Caption = "Kód sazby";
            KodSazby.DataSource = datasource;
            KodSazby.AlwaysEditable = true;
            Add(KodSazby);


            PocetZamestnancu = new AXTextDataField(this, "PocetZamestnancu");
            PocetZamestnancu.Caption = "Počet zaměstnanců";
            PocetZamestnancu.AlwaysEditable = true;
            PocetZamestnancu.DataSource = datasource;
            Add(PocetZamestnancu);


            Ico = new AXTextDataField(this, "Ico");
            Ico.Caption = "IČO";
            Ico.AlwaysEditable = true;
            Ico.DataSource = datasource;
            Add(Ico);


            DenPlatby = new AXDateTimeDataField(this, "DenPlatby");
            DenPlatby.Caption = "Den Platby";
            DenPlatby.Enabled = true;
            DenPlatby.AlwaysEditable = true;
            DenPlatby.DataSource = datasource;
            Add(DenPlatby);


            // Holds today's date and is given no data source, so it is not tied to Hlavicka.
            DatumSestaveni = new AXDateTimeDataField(this, "DatumSestaveni");
            DatumSestaveni.Caption = "Datum sestavení";
            DatumSestaveni.Data = DateTime.Today;
            DatumSestaveni.Enabled = true;
            DatumSestaveni.AlwaysEditable = true;
            Add(DatumSestaveni);

            BankovniUcet = new AXTextDataField(this, "BankovniUcet");
            BankovniUcet.Caption = "Bankovní účet";
            BankovniUcet.AlwaysEditable = true;
            BankovniUcet.DataSource = datasource;
            Add(BankovniUcet);


            Jmeno = new AXTextDataField(this, "Jmeno");
            Jmeno.Caption = "Jméno";
            Jmeno.AlwaysEditable = true;
            Jmeno.DataSource = datasource;
            Add(Jmeno);


            Prijmeni = new AXTextDataField(this, "Prijmeni");
            Prijmeni.Caption = "Příjmení";
            Prijmeni.AlwaysEditable = true;
            Prijmeni.DataSource = datasource;
            Add(Prijmeni);


            Telefon = new AXTextDataField(this, "Telefon");
            Telefon.Caption = "Telefon";
            Telefon.AlwaysEditable = true;
            Telefon.DataSource = datasource;
            Add(Telefon);

            // The only handler that writes to the database; see ButtonUloz_Clicked.
            buttonUloz = new AXButtonDataField(this, "Uloz");
            buttonUloz.Caption = "Ulož";
            buttonUloz.Clicked += new System.EventHandler(this.ButtonUloz_Clicked);
            buttonUloz.Enabled = true;
            Add(buttonUloz);

            // From here the controls bind to "ds2", the selected employee, and are refreshed
            // together by ZmenaDatZamestnanec.
            JmenoZamestnance = new AXTextDataField(this, "JmenoZamestnance");
            JmenoZamestnance.Caption = "Jméno zaměstnance";
            JmenoZamestnance.AlwaysEditable = true;
            JmenoZamestnance.DataSource = datasource2;
            Add(JmenoZamestnance);


            PrijmeniZamestnance = new AXTextDataField(this, "PrijmeniZamestnance");
            PrijmeniZamestnance.Caption = "Příjmení zaměstnance";
            PrijmeniZamestnance.AlwaysEditable = true;
            PrijmeniZamestnance.DataSource = datasource2;
            Add(PrijmeniZamestnance);


            RodnePrijmeniZamestnance = new AXTextDataField(this, "RodnePrijmeniZamestnance");
            RodnePrijmeniZamestnance.Caption = "Rodné příjmení zaměstnance";
            RodnePrijmeniZamestnance.AlwaysEditable = true;
            RodnePrijmeniZamestnance.DataSource = datasource2;
            Add(RodnePrijmeniZamestnance);

            DatumNarozeni = new AXDateTimeDataField(this, "DatumNarozeni");
            DatumNarozeni.Caption = "Datum narození";
            DatumNarozeni.AlwaysEditable = true;
            DatumNarozeni.DataSource = datasource2;
            Add(DatumNarozeni);

            MistoNarozeni = new AXTextDataField(this, "MistoNarozeni");
            MistoNarozeni.Caption = "Místo narození";
            MistoNarozeni.AlwaysEditable = true;
            MistoNarozeni.DataSource = datasource2;
            Add(MistoNarozeni);

            RodneCislo = new AXTextDataField(this, "RodneCislo");
            RodneCislo.Caption = "Rodné číslo";
            RodneCislo.AlwaysEditable = true;
            RodneCislo.DataSource = datasource2;
            Add(RodneCislo);


            UliceZam = new AXTextDataField(this, "UliceZamestnance");
            UliceZam.Caption = "Ulice zaměstnance";
            UliceZam.AlwaysEditable = true;
            UliceZam.DataSource = datasource2;
            Add(UliceZam);


            CisloDomuZam = new AXTextDataField(this, "CisloZamestnance");
            CisloDomuZam.Caption = "Číslo domu zaměstnance";
            CisloDomuZam.AlwaysEditable = true;
            CisloDomuZam.DataSource = datasource2;
            Add(CisloDomuZam);


            ObecZam = new AXTextDataField(this, "ObecZamestnance");
            ObecZam.Caption = "Obec zaměstnance";
            ObecZam.AlwaysEditable = true;
            ObecZam.DataSource = datasource2;
            Add(ObecZam);


            PostaZam = new AXTextDataField(this, "PostaZamestnance");
            PostaZam.Caption = "Pošta zaměstnance";
            PostaZam.AlwaysEditable = true;
            PostaZam.DataSource = datasource2;
            Add(PostaZam);


            StatZam = new AXTextDataField(this, "StatZamestnance");
            StatZam.Caption = "Stát zaměstnance";
            StatZam.AlwaysEditable = true;
            StatZam.DataSource = datasource2;
            Add(StatZam);

            // Its data is assigned only in DejData, after an employee has been found.
            TabulkaPrubehyPojisteni = new AXViewerControl(this, "tabulkaprubehypojisteni");
            TabulkaPrubehyPojisteni.Caption = "Průběhy pojištění";
            TabulkaPrubehyPojisteni.Enabled = true;
            Add(TabulkaPrubehyPojisteni);

            // Runs last because NactiHlavickoveUdaje may call ZmenaDatHlavicka, which calls Update
            // on every header control; before they exist those fields are null.
            NactiHlavickoveUdaje(AktualniRok, AktualniMesic);
        }

        /// <summary>
        /// Limits the lookup to employees whose DatumUkonceni is null, using a DevExpress criteria
        /// operator.
        /// </summary>
        private void ZamestnanecHledacek_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            e.Criteria = new NullOperator("DatumUkonceni");
        }

        /// <summary>
        /// Keeps only the personal number. Clearing the lookup, or any value that is not a
        /// Zamestnanec, resets it to 0, which makes DejData stop with a warning.
        /// </summary>
        private void ZamestnanecHledacek_DataChanged(object sender, EventArgs e)
        {
            var z = ZamestnanecHledacek.Data as Zamestnanec;
            if (z != null)
                ZamestnanecCislo = z.OsobniCislo;
            else
                ZamestnanecCislo = 0;
        }

        /// <summary>
        /// Upserts the payroll-report header for the current period from the values held in
        /// Hlavicka. A failed save is logged and its exception rethrown to the caller.
        /// </summary>
        private void ButtonUloz_Clicked(object sender, EventArgs e)
        {
            // The save key is AktualniRok/AktualniMesic, the same payroll period used for
            // loading.
            var rok = AktualniRok;
            var mesic = AktualniMesic;
            using (DatovyProstor datovyProstor = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                // Only an exact year-and-month match counts here, unlike the loader, which also
                // accepts earlier periods.
                var existHlavicka = datovyProstor.Session.Query<HlavickaHlaseniMzdy>().Where(x => x.Rok == rok && x.Mesic == mesic).ToList().Select(p => p).ToList().FirstOrDefault();
                if (existHlavicka != null)
                {
                    // Copies the same eight values as the insert branch; ZpracovalTelefon on the
                    // form maps to KontaktniTelefon in storage, and VariabilniSymbol to
                    // VariabilniSymbolSP.
                    existHlavicka.NazevOSSZ = Hlavicka.NazevOSSZ;
                    existHlavicka.KodOSSZ = Hlavicka.KodOSSZ;
                    existHlavicka.VyplatniDen = Hlavicka.VyplatniDen;
                    existHlavicka.BU = Hlavicka.BU;
                    existHlavicka.ZpracovalPrijmeni = Hlavicka.ZpracovalPrijmeni;
                    existHlavicka.ZpracovalJmeno = Hlavicka.ZpracovalJmeno;
                    existHlavicka.KontaktniTelefon = Hlavicka.ZpracovalTelefon;
                    existHlavicka.VariabilniSymbolSP = Hlavicka.VariabilniSymbol;
                    // Save(true) reports failure by returning false and leaving the cause in
                    // datovyProstor.Exception, which is logged as an error and then thrown.
                    if (!datovyProstor.Save(true))
                    {
                        SupervisorCore.LogException(datovyProstor.Exception, LogSeverityEnum.Error);
                        throw datovyProstor.Exception;
                    }
                    // After a successful update, the variable symbol for the report description
                    // follows the value just saved.
                    Company_VS = Hlavicka.VariabilniSymbol;
                }
                else
                {
                    // Created in the same session so Save(true) persists it together with the
                    // session's other changes.
                    HlavickaHlaseniMzdy hlavicka = new HlavickaHlaseniMzdy(datovyProstor.Session);
                    hlavicka.NazevOSSZ = Hlavicka.NazevOSSZ;
                    hlavicka.KodOSSZ = Hlavicka.KodOSSZ;
                    hlavicka.VyplatniDen = Hlavicka.VyplatniDen;
                    hlavicka.BU = Hlavicka.BU;
                    hlavicka.ZpracovalPrijmeni = Hlavicka.ZpracovalPrijmeni;
                    hlavicka.ZpracovalJmeno = Hlavicka.ZpracovalJmeno;
                    hlavicka.KontaktniTelefon = Hlavicka.ZpracovalTelefon;
                    // A new header is keyed by the payroll period year and month, the same key
                    // the update branch searches for.
                    hlavicka.Rok = rok;
                    hlavicka.Mesic = mesic;
                    hlavicka.VariabilniSymbolSP = Hlavicka.VariabilniSymbol;
                    if (!datovyProstor.Save(true))
                    {
                        SupervisorCore.LogException(datovyProstor.Exception, LogSeverityEnum.Error);
                        throw datovyProstor.Exception;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the radio choice to JakyELDP and enables the correction date only for a correction;
        /// any other index leaves both unchanged.
        /// </summary>
        private void radioChanged(object sender, EventArgs e)
        {
            if (radioDruhVyberu.SelectedIndex == 0)
            {
                JakyELDP = 0;
                OpravaZeDne.Enabled = false;
            }
            else if (radioDruhVyberu.SelectedIndex == 1)
            {
                JakyELDP = 1;
                OpravaZeDne.Enabled = true;
            }
        }
        /// <summary>
        /// Offers one report variant, named by the string below.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>() { "Evidenční list důchodového pojištění" };
        }
        /// <summary>
        /// Kinds of ELDP. Values 4 to 6 are the corrective forms of 1 to 3 in the same order.
        /// </summary>
        public enum TypELDPEnum
        {
            Zaměstnání_trvá = 1,
            Zaměstnání_ukončeno = 2,
            Zaměstnání_ukončeno_smrtí = 3,
            Opravný_Zaměstnání_trvá = 4,
            Opravný_Zaměstnání_ukončeno = 5,
            Opravný_Zaměstnání_ukončeno_smrtí = 6
        }
        /// <summary>
        /// Re-reads every employee control from "ds2"; needed after datasource2.Data is replaced,
        /// or the controls keep showing the previous object.
        /// </summary>
        private void ZmenaDatZamestnanec()
        {
            JmenoZamestnance.Update();
            PrijmeniZamestnance.Update();
            RodnePrijmeniZamestnance.Update();
            DatumNarozeni.Update();
            MistoNarozeni.Update();
            RodneCislo.Update();
            UliceZam.Update();
            CisloDomuZam.Update();
            ObecZam.Update();
            PostaZam.Update();
            StatZam.Update();


        }
        /// <summary>
        /// Re-reads every control bound to "ds" after Hlavicka has been refilled in place.
        /// </summary>
        private void ZmenaDatHlavicka()
        {
            NazevOSSZ.Update();
            KodOSSZ.Update();
            DenVyplaty.Update();
            Nazev1.Update();
            Nazev2.Update();
            UliceFirma.Update();
            CisloFirma.Update();
            PscFirma.Update();
            MestoFirma.Update();
            StatFirma.Update();
            VS.Update();
            KodSazby.Update();
            PocetZamestnancu.Update();
            Ico.Update();
            DenPlatby.Update();
            BankovniUcet.Update();
            DatumSestaveni.Update();
            Jmeno.Update();
            Prijmeni.Update();
            Telefon.Update();
        }
        /// <summary>
        /// Fills Hlavicka with the licence owner's company data, then overlays the stored header
        /// nearest to the given period. Example with rok = R and mesic = 3: headers from months 1
        /// to 3 of year R and from any year before R qualify, and the newest by year and then month
        /// wins.
        /// </summary>
        private void NactiHlavickoveUdaje(int rok, int mesic)
        {
            // Company data is set before the lookup so Hlavicka carries it even when no stored
            // header exists at all.
            Hlavicka.NazevOrganizace1 = Company_Name;
            Hlavicka.ICO = Company_ID;
            Hlavicka.Cislo = Company_Street_Number;
            Hlavicka.Ulice = Company_Street;
            Hlavicka.Mesto = Company_City;
            Hlavicka.Stat = Company_Country;
            Hlavicka.PSC = Company_Postal_Code;

            using (DatovyProstor datovyProstor = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                HlavickaHlaseniMzdy hlavicka = new HlavickaHlaseniMzdy(datovyProstor.Session);
                // && binds tighter than ||, so the filter reads (same year and month up to mesic)
                // or any earlier year.
                var listHlavicka = datovyProstor.Session.Query<HlavickaHlaseniMzdy>().Where(x => x.Rok == rok && x.Mesic <= mesic || x.Rok < rok).ToList().Select(p => p).ToList();
                // No header lies at or before the period, so every stored header is later; sorting
                // newest first and taking the last one picks the earliest of them, the one closest
                // after the period.
                if (listHlavicka.Count == 0)
                {
                    hlavicka = datovyProstor.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).ToList().OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).ToList().LastOrDefault();
                }
                else
                {
                    // Newest qualifying header: highest year first, then highest month within that
                    // year.
                    hlavicka = listHlavicka.OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).ToList().FirstOrDefault();
                }

                // With no stored header at all, Hlavicka keeps only the company data and the
                // header controls are not refreshed here.
                if (hlavicka != null)
                {
                    Hlavicka.NazevOSSZ = hlavicka.NazevOSSZ;
                    Hlavicka.KodOSSZ = hlavicka.KodOSSZ;
                    Hlavicka.VyplatniDen = hlavicka.VyplatniDen;
                    Hlavicka.BU = hlavicka.BU;
                    Hlavicka.ZpracovalPrijmeni = hlavicka.ZpracovalPrijmeni;
                    Hlavicka.ZpracovalJmeno = hlavicka.ZpracovalJmeno;
                    Hlavicka.ZpracovalTelefon = hlavicka.KontaktniTelefon;
                    Hlavicka.VariabilniSymbol = hlavicka.VariabilniSymbolSP;
                    Company_VS = hlavicka.VariabilniSymbolSP;

                    // Company values are written again after the stored ones, so they come from
                    // the licence owner, not from the stored header.
                    Hlavicka.NazevOrganizace1 = Company_Name;
                    Hlavicka.ICO = Company_ID;
                    Hlavicka.Cislo = Company_Street_Number;
                    Hlavicka.Ulice = Company_Street;
                    Hlavicka.Mesto = Company_City;
                    Hlavicka.Stat = Company_Country;
                    Hlavicka.PSC = Company_Postal_Code;
                    Hlavicka.VariabilniSymbol = Company_VS;
                    // Copied into Company_* properties so DejObjektPopisu can pass the OSSZ name
                    // to the report description.
                    Company_NazevOSSZ = Hlavicka.NazevOSSZ;
                    Company_KodOSSZ = Hlavicka.KodOSSZ;

                    // Hlavicka was changed in place, so the bound controls must be told to re-read
                    // it.
                    ZmenaDatHlavicka();

                }
            }
        }
        /// <summary>
        /// Row type of an employee's insurance-period table, held in
        /// MujZamestnanec.PrubehPojisteniVDanemRoce and shown in TabulkaPrubehyPojisteni.
        /// </summary>
        public class PrubehPojisteni
        {
            public string KodCinnosti { get; set; }
            public string MR { get; set; }
            public DateTime DobaPojisteniOd { get; set; }
            public DateTime DobaPojisteniDo { get; set; }
            public string ZapocteneDny { get; set; }
            public string M1 { get; set; }
            public string M2 { get; set; }
            public string M3 { get; set; }
            public string M4 { get; set; }
            public string M5 { get; set; }
            public string M6 { get; set; }
            public string M7 { get; set; }
            public string M8 { get; set; }
            public string M9 { get; set; }
            public string M10 { get; set; }
            public string M11 { get; set; }
            public string M12 { get; set; }
            public string M13 { get; set; }
            public string Zaklad { get; set; }
            public string VyloceneDoby { get; set; }
            public string DobyOdectu { get; set; }
        }
        /// <summary>
        /// Bindable object behind "ds"; its values come partly from the licence owner's company and
        /// partly from the stored HlavickaHlaseniMzdy record.
        /// </summary>
        public class HlavickoveUdaje : AXBindableObjectBase
        {
            public string NazevOSSZ { get; set; }
            public string KodOSSZ { get; set; }
            public int VyplatniDen { get; set; }
            public string NazevOrganizace1 { get; set; }
            public string NazevOrganizace2 { get; set; }
            public string Ulice { get; set; }
            public string Cislo { get; set; }
            public string PSC { get; set; }
            public string Mesto { get; set; }
            public string Stat { get; set; }
            public string VariabilniSymbol { get; set; }
            public int KodSazby { get; set; }
            public string ICO { get; set; }
            public int PocetZamestnancu { get; set; }
            public DateTime DatumPlatby { get; set; }
            public string BU { get; set; }
            public string ZpracovalPrijmeni { get; set; }
            public string ZpracovalJmeno { get; set; }
            public string ZpracovalTelefon { get; set; }

        }
        /// <summary>
        /// Bindable employee object behind "ds2", built by the projection in DejData; street and
        /// house number are derived from Adresa.
        /// </summary>
        public class MujZamestnanec : AXBindableObjectBase
        {
            public int Cislo { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string RodneCislo { get; set; }
            public string RodnePrijmeni { get; set; }
            public DateTime? DatumNarozeni { get; set; }
            public string MistoNarozeni { get; set; }
            public string Titul { get; set; }
            public string Posta { get; set; }
            public PostovniAdresa Adresa { get; set; }
            public string PSC { get; set; }
            public string Zeme { get; set; }
            public string Obec { get; set; }
            /// <summary>
            /// Returns the last space-separated token of Adresa.Ulice when it starts with a digit,
            /// otherwise an empty string. "Na Příkopě 5a" gives "5a", and "Náměstí" gives "".
            /// </summary>
            public string CisloUlice
            {
                get
                {
                    // Repeated spaces are dropped, so "Hlavní  12 " still yields "12"; a missing
                    // Adresa or Ulice yields null and so falls through to the empty string.
                    string adresa = Adresa?.Ulice?.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries)?.LastOrDefault();
                    if (adresa?.Length > 0 && char.IsNumber(adresa[0]))
                    {
                        return adresa;
                    }
                    return string.Empty;
                }
            }
            /// <summary>
            /// Street name without the house number that CisloUlice found.
            /// </summary>
            public string Ulice
            {
                get
                {
                    if (CisloUlice != string.Empty)
                    {
                        // Only the trailing number is removed. For "Hlavní 12" the result is
                        // "Hlavní".
                        return Adresa.Ulice.Substring(0, Adresa.Ulice.LastIndexOf(CisloUlice, StringComparison.Ordinal)).TrimEnd(' ');
                    }
                    // When Adresa or its Ulice is missing, the result is null.
                    return Adresa?.Ulice?.TrimEnd(' ');
                }
            }
            /// <summary>
            /// Starts as an empty list in the constructor; the DejData projection does not set it,
            /// so it stays empty there.
            /// </summary>
            public List<PrubehPojisteni> PrubehPojisteniVDanemRoce { get; set; }
            public MujZamestnanec()
            {
                PrubehPojisteniVDanemRoce = new List<PrubehPojisteni>();
            }
        }
        /// <summary>
        /// Name of the OSSZ from the stored header, set only when NactiHlavickoveUdaje found one;
        /// passed to the description as OsscNazev.
        /// </summary>
        public string Company_NazevOSSZ { get; set; }

        /// <summary>
        /// Returns the data for the report: a one-item list with the selected employee. It needs an
        /// employee picked in the lookup, and it reloads the header first so both data sources are
        /// current.
        /// </summary>
        public override System.Collections.IList DejData()
        {
            System.Collections.IList data = null;
            // Without a picked employee the user gets a warning and the method returns null
            // instead of a list.
            if (ZamestnanecCislo == 0)
            {
                SupervisorCore.ShowDialogMessage("Není vybrán zaměstnanec", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
                return data;
            }

            // Header values are reloaded on every run, so header edits that were not saved are
            // replaced by the stored values.
            NactiHlavickoveUdaje(AktualniRok, AktualniMesic);

            // DejQuery comes from the base form; here it is only narrowed further to the picked
            // personal number.
            var query = DejQuery();

            // Text fields that may be null are turned into empty strings, and the country code
            // falls back to "CZ". Adresa keeps the whole seat so CisloUlice and Ulice can split
            // the street.
            var result = query.Where(z => z.OsobniCislo == ZamestnanecCislo).Select(z => new MujZamestnanec
            {
                Cislo = z.OsobniCislo,
                Jmeno = z.Osoba.Jmeno,
                Prijmeni = z.Osoba.Prijmeni,
                RodneCislo = z.Osoba.RodneCislo ?? string.Empty,
                DatumNarozeni = z.Osoba.DatumNarozeni,
                MistoNarozeni = z.Osoba.MistoNarozeni ?? string.Empty,
                Posta = z.Osoba.SoukromaVazba.Sidlo.Posta.Obec ?? string.Empty,
                PSC = z.Osoba.SoukromaVazba.Sidlo.PSC ?? string.Empty,
                Adresa = z.Osoba.SoukromaVazba.Sidlo,
                Obec = z.Osoba.SoukromaVazba.Sidlo.Obec ?? string.Empty,
                Zeme = z.Osoba.Sidlo.Zeme.Kod ?? "CZ",
                Titul = z.Osoba.Titul ?? string.Empty,
                RodnePrijmeni = z.Osoba.RodnePrijmeni ?? string.Empty
            });

            // The query runs here; the first match becomes the selected employee, or null when
            // nothing matches.
            VybranyZamestnanec = result.ToList().FirstOrDefault();
            if (VybranyZamestnanec != null)
            {
                datasource2.Data = VybranyZamestnanec;
                ZmenaDatZamestnanec();

                // The table is pointed at the employee's period list and refreshed explicitly.
                TabulkaPrubehyPojisteni.Data = VybranyZamestnanec.PrubehPojisteniVDanemRoce;
                TabulkaPrubehyPojisteni.Update();

            }


            // When no employee matched, the list holds a single null item.
            data = new List<MujZamestnanec>() { VybranyZamestnanec };

            return data;
        }
        /// <summary>
        /// Builds the anonymous object that describes the report header: criteria text, creation
        /// date from Vyhotoveno, the licence owner's company data, the variable symbol, CisloCSSZ
        /// and the OSSZ name.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new { Criteria = DejPopisCriteria(), Date = (DateTime)Vyhotoveno.Data, CompanyName = Company_Name, CompanyIco = Company_ID, CompanyVs = Company_VS,CompanyStreet = Company_Street,CompanyStreetNumber = Company_Street_Number,CompanyCity = Company_City,CompanyPostalCode = Company_Postal_Code,CisloCSSZ = CisloCSSZ,OsscNazev = Company_NazevOSSZ };
        }
    }

}
