/*
 * Builds the monthly social-insurance contribution overview for the licence owner's employees and
 * sends it out as XML. Init creates the header, totals and result controls. DejData then works out
 * the month and year, reloads the header from the newest saved HlavickaHlaseniMzdy record, and
 * collects the qualifying employee-month rows and their wage components. From these it fills
 * MojiZamestnanci, the two discount lists and Soucty, which the totals fields, the table and
 * DejObjektPopisu read. The export, VREP and data-box buttons all build their XML from that shared
 * state through VygenerujXML, so the output reflects only what the last DejData call left there.
 * The Save button writes the header back for the selected period.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Torravio.Graphics;
using Torravio.Model;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Report form over ZamestnanecMesic rows, built on FormSestavaTyp2, that computes the
    /// contribution overview and then exports or sends it.
    /// </summary>
    public class PrehledSPForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        /// <summary>
        /// Bindable header record edited through the data source. Part of it comes from the licence
        /// owner and part from the saved HlavickaHlaseniMzdy, and the Save button copies part of it
        /// back. Nazev2, KodSazby, PocetZamestnancu and DatumPlatby are neither loaded from nor
        /// saved to the stored header by this class.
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
            public string ZpracovalEmail { get; set; }
        }



        /// <summary>
        /// One row per qualifying employee for the period. The amounts are the summed wage
        /// components found by DejData and stay zero when none were found for that employee.
        /// </summary>
        public class MujZamestnanec
        {
            public string VS { get; set; }
            public string RC { get; set; }
            public DateTime DatumNarozeni { get; set; }
            public int Cislo { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string Titul { get; set; }
            public decimal ZakladSP { get; set; }
            public decimal ZamestnanecSP { get; set; }
            public decimal PodnikSP { get; set; }
            public decimal Sleva5P { get; set; }
            public string DuvodSlevy5P { get; set; }
            public decimal SlevaDuchodce { get; set; }
            public decimal KratsiRozsahPracovniDoby { get; set; }
        }

        /// <summary>
        /// Period totals filled by DejData. The XML builders cast them to int, which drops the
        /// decimals instead of rounding.
        /// </summary>
        public class Soucet
        {
            public int PocetPojistencu { get; set; }
            public decimal UhrnZakladu { get; set; }
            public decimal VysePojistnehoZaZamestnance { get; set; }
            public decimal VysePojistnehoZaZamestnavatele { get; set; }
            public int PocetPojistencuSeSlevou { get; set; }
            public decimal UhrnZakladuSeSlevou { get; set; }
            public decimal VyseSlevyPojistnehoZaZamestnance { get; set; }
            public decimal VyseSlevyPojistnehoZaZamestnavatele { get; set; }
            public decimal CelkemSleva { get; set; }
            public int PocetPojistencuSlevaDuchodce { get; set; }
            public decimal UhrnZakladuSeSlevouDuchodce { get; set; }
            public decimal UhrnPojistnehSlevaDUchodce { get; set; }
        }

        private AXSpinControl Rok;
        private AXSpinControl Mesic;
        private AXDateTimeDataField datumOdeslani;
        private AXButtonDataField buttonExportToXML;
        private AXButtonDataField odeslatNaPortalZP;
        private AXButtonDataField odeslatPresDS;
        private AXTextDataField NazevSouboru;
        private AXTextDataField Ossz;
        private AXTextDataField Kod;
        private AXSpinControl DenVyplaty;
        private AXTextDataField Nazev1;
        private AXTextDataField Nazev2;
        private AXTextDataField Ulice;
        private AXTextDataField Cislo;
        private AXTextDataField Psc;
        private AXTextDataField Mesto;
        private AXTextDataField Stat;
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
        private AXTextDataField Email;
        private AXButtonDataField buttonUloz;
        private AXTextDataField txtZaklad;
        private AXTextDataField txtPojistneFirma;
        private AXTextDataField txtPojistneZamestnanec;
        private AXTextDataField txtSleva5Pocet;
        private AXTextDataField txtSleva5Zaklad;
        private AXTextDataField txtSleva5Castka;
        private AXTextDataField txtSlevaDuchPocet;
        private AXTextDataField txtSlevaDuchZaklad2;
        private AXTextDataField txtSlevaDuchCastka;
        private AXTextDataField txtPojistneCelkem;
        private AXViewerControl TabulkaPojistne;

        /// <summary>
        /// A single header instance shared by the data source, the XML builders, the validation and
        /// the Save button. Its properties are changed in place, but the field itself is only
        /// assigned once, so every binding keeps pointing at the same object.
        /// </summary>
        private HlavickoveUdaje Hlavicka = new HlavickoveUdaje();

        /// <summary>
        /// The period actually used by the report, set at the start of DejData. The XML builders,
        /// file names and message subjects read these fields, not the spin controls.
        /// </summary>
        public int mesic;
        public int rok;

        /// <summary>
        /// When a caller sets a positive value, DejData uses it instead of the spin control. Zero
        /// leaves the spin control in charge.
        /// </summary>
        public int MesicTisku;
        public int RokTisku;

        /// <summary>
        /// The initial spin-control values come from the current payroll closure and are read once,
        /// when the form object is created.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;

        public int zaRok = 2021;

        /// <summary>
        /// MojiZamestnanci holds every qualifying employee for the period. ZamestnanciSeSlevou and
        /// ZamestnanciSlevaDuchodce are filtered subsets of it, rebuilt by DejData. The XML
        /// builders emit the optional discount sections only when these subsets are non-empty.
        /// </summary>
        List<MujZamestnanec> MojiZamestnanci = new List<MujZamestnanec>();
        List<MujZamestnanec> MojiZachranari = new List<MujZamestnanec>();
        List<MujZamestnanec> ZamestnanciSeSlevou = new List<MujZamestnanec>();
        List<MujZamestnanec> ZamestnanciSlevaDuchodce = new List<MujZamestnanec>();
        /// <summary>
        /// Recomputed by DejData and read by aktualizujControlsPojistne, the XML builders and
        /// DejObjektPopisu. When the chosen variant does not match, it keeps the figures from the
        /// previous run, or zeros.
        /// </summary>
        Soucet Soucty = new Soucet();
        Firma firma = SupervisorKlasikCore.FirmaMajiteleLicence;
        public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
        public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
        public string ZamestnaniMalehoRozsahu { get; set; } = "N";
        public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice);
        /// <summary>
        /// The house number is the last space-separated token of the seat's street line: a line
        /// ending in " 12" gives "12", and a line without spaces gives the whole line.
        /// </summary>
        public string Company_Street_Number { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice.Split(' ').LastOrDefault();
        public string Company_City { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;
        public string Company_Postal_Code { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC;
        /// <summary>
        /// Read-only view of the header's variable symbol, so it reflects whatever the last header
        /// load or user edit left in Hlavicka.
        /// </summary>
        public string Company_VS
        {
            get { return Hlavicka.VariabilniSymbol; }
        }
        /// <summary>
        /// Falls back to "CZ" when the seat has no country set.
        /// </summary>
        public string Company_Country { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Zeme?.Kod ?? "CZ";
        /// <summary>
        /// Filled by DejData from Company_ID padded with zeros. It stays null until then and is
        /// written as the IC element and as each employee's VS.
        /// </summary>
        public string Company_ICO { get; set; }
        string icoFirmy = SupervisorKlasikCore.IcoMajiteleLicence;

        /// <summary>
        /// Key of the CestaKSouboru record that holds the export folder. Init reads the record and
        /// the folder picker writes it.
        /// </summary>
        private static string koduloziste = "komunikaceSP";

       
        public PrehledSPForm(AXFormTask task = default(AXFormTask)) : base(task)
        {
        }

        
        /// <summary>
        /// True when a header exists for any period at all. DejData uses the result only to show a
        /// warning.
        /// </summary>
        private bool ExistujeHlavicka()
        {
            var existuje = false;
            using (DatovyProstor dp = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                existuje = dp.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).Any();
            }
            return existuje;
        }

        /// <summary>
        /// Refreshes Hlavicka in two steps. First it overwrites the company identity and address
        /// from the licence owner on every call, which discards any edits made to them. Then it
        /// takes the OSSZ, bank, contact and variable-symbol fields from the newest saved header
        /// not later than rok/mesic, and finally refreshes the bound controls.
        /// </summary>
        private void NactiHlavickoveUdaje()
        {
            Hlavicka.NazevOrganizace1 = Company_Name;
            Hlavicka.ICO = Company_ID;
            Hlavicka.Cislo = Company_Street_Number;
            Hlavicka.Ulice = Company_Street;
            Hlavicka.Mesto = Company_City;
            Hlavicka.Stat = Company_Country;
            Hlavicka.PSC = Company_Postal_Code;

            using (DatovyProstor dp = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                // Candidates are headers from an earlier year, or from the same year up to and
                // including the selected month.
                var donacteni = dp.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).Where(x => (x.Rok == rok && x.Mesic <= mesic) || x.Rok < rok).ToList();
               
                var hodnota = donacteni.OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).FirstOrDefault();
                // Example: headers are saved for 12/2023 and 5/2024. For period 3/2024 only
                // 12/2023 qualifies and is used. For period 6/2023 nothing qualifies, so the
                // fallback takes the newest header overall, 5/2024.
                if (hodnota == null)
                {
                    hodnota = dp.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).ToList().OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).FirstOrDefault();
                }
                // With no saved header at all, the OSSZ, bank, contact and variable-symbol fields
                // keep their current values.
                if (hodnota != null)
                {
                    Hlavicka.NazevOSSZ = hodnota.NazevOSSZ;
                    Hlavicka.KodOSSZ = hodnota.KodOSSZ;
                    Hlavicka.VyplatniDen = hodnota.VyplatniDen;
                    Hlavicka.BU = hodnota.BU;
                    Hlavicka.ZpracovalPrijmeni = hodnota.ZpracovalPrijmeni;
                    Hlavicka.ZpracovalJmeno = hodnota.ZpracovalJmeno;
                    Hlavicka.ZpracovalTelefon = hodnota.KontaktniTelefon;
                    Hlavicka.ZpracovalEmail = hodnota.KontaktniEmail;
                    Hlavicka.VariabilniSymbol = hodnota.VariabilniSymbolSP;
                }
                ZmenaDat();
            }
        }

        /// <summary>
        /// Re-reads each bound header control after Hlavicka has changed. A control left out of
        /// this list would keep showing its old value.
        /// </summary>
        private void ZmenaDat()
        {
            Ossz.Update();
            Kod.Update();
            DenVyplaty.Update();
            Nazev1.Update();
            Nazev2.Update();
            Ulice.Update();
            Cislo.Update();
            Psc.Update();
            Mesto.Update();
            Stat.Update();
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
            Email.Update();
        }

        AXDataObjectDataSource datasource;

        /// <summary>
        /// Creates every control and must run before DejData or ZmenaDat, because both use these
        /// fields. Only the controls given datasource follow Hlavicka. DatumSestaveni,
        /// datumOdeslani and the totals fields hold their own values.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            ReadOnly = false;

            // The data source wraps the shared Hlavicka object. ZmenaDat refreshes the controls
            // attached to it after Hlavicka changes.
            datasource = new AXDataObjectDataSource(this, "ds");
            datasource.Data = Hlavicka;
 
            UcetniRok.DejAktualniRok(this.DatovyProstor.Session);

            Rok = new AXSpinControl(this, "Rok");
            // Defaults to the current closure period. DejData reads these controls unless RokTisku
            // or MesicTisku override them.
            Rok.Data = AktualniRok.ToString();
            Rok.Caption = "Rok";
            Rok.AlwaysEditable = true;
            Add(Rok);


            Mesic = new AXSpinControl(this, "Mesic");
            Mesic.Data = AktualniMesic.ToString();
            // Keeping the month within 1 to 12 keeps the new DateTime(rok, mesic, 1) used in
            // DejData's employee filter valid.
            Mesic.MinValue = 1;
            Mesic.MaxValue = 12;
            Mesic.Caption = "Měsíc";
            Mesic.AlwaysEditable = true;

            Add(Mesic);

            datumOdeslani = new AXDateTimeDataField(this, "DatumOdeslani");
            datumOdeslani.Caption = "Datum odeslání";
            datumOdeslani.Data = DateTime.Today;
            datumOdeslani.Enabled = true;
            datumOdeslani.AlwaysEditable = true;
            Add(datumOdeslani);

            buttonExportToXML = new AXButtonDataField(this, "ExportToXML");
            buttonExportToXML.Caption = "Export do XML";
            buttonExportToXML.Clicked += ButtonExport_Clicked;
            buttonExportToXML.Enabled = true;
            Add(buttonExportToXML);

            // Both sending buttons start disabled and are enabled by DejData, so sending is
            // possible only after the data has been loaded at least once.
            odeslatNaPortalZP = new AXButtonDataField(this, "OdeslatPresVREP");
            odeslatNaPortalZP.Caption = "Odeslat přes VREP";
            odeslatNaPortalZP.Clicked += OdeslatNaPortalZP_Clicked;
            odeslatNaPortalZP.Enabled = false;
            Add(odeslatNaPortalZP);

            odeslatPresDS = new AXButtonDataField(this, "OdeslatPresDS");
            odeslatPresDS.Caption = "Odeslat přes DS";
            odeslatPresDS.Clicked += ButtonOdeslat_Clicked;
            odeslatPresDS.Enabled = false;
            Add(odeslatPresDS);

            // Holds the export folder. Opening its link runs NazevSouboru_LinkOpened, which shows
            // a folder picker and also stores the choice.
            NazevSouboru = new AXTextDataField(this, "cesta");
            NazevSouboru.Caption = "Cesta k souboru";
            NazevSouboru.LinkOpened += NazevSouboru_LinkOpened;
            Add(NazevSouboru);


            // Registers a Where-type condition on Zamestnanec among the report conditions.
            Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "Zamestnanec", "Zaměstnanec", VariantaPodminkySestavyEnum.Where, null);

            // The stored folder is loaded only when a data space exists. Otherwise the field
            // starts empty and OtestujFormular reports it as missing.
            if (DataSpace != null)
            {
                NazevSouboru.Data = DataSpace.Session.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).Select(x => x.Cesta).FirstOrDefault();
            }
            

            Ossz = new AXTextDataField(this, "OSSZ");
            Ossz.Caption = "Okresní správa sociálního zabezpečení";
            Ossz.AlwaysEditable = true;
            Ossz.DataSource = datasource;
            Add(Ossz);

            Kod = new AXTextDataField(this, "Kod");
            Kod.Caption = "Kód OSSZ";
            Kod.AlwaysEditable = true;
            Kod.DataSource = datasource;
            Add(Kod);

            DenVyplaty = new AXSpinControl(this, "DenVyplaty");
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

            Ulice = new AXTextDataField(this, "Ulice");
            Ulice.Caption = "Ulice";
            Ulice.AlwaysEditable = true;
            Ulice.DataSource = datasource;
            Add(Ulice);

            Cislo = new AXTextDataField(this, "Cislo");
            Cislo.Caption = "Číslo";
            Cislo.AlwaysEditable = true;
            Cislo.DataSource = datasource;
            Add(Cislo);

            Psc = new AXTextDataField(this, "Psc");
            Psc.Caption = "Psč";
            Psc.AlwaysEditable = true;
            Psc.DataSource = datasource;
            Add(Psc);

            Mesto = new AXTextDataField(this, "Mesto");
            Mesto.Caption = "Město";
            Mesto.AlwaysEditable = true;
            Mesto.DataSource = datasource;
            Add(Mesto);

            Stat = new AXTextDataField(this, "Stat");
            Stat.Caption = "Stát";
            Stat.AlwaysEditable = true;
            Stat.DataSource = datasource;
            Add(Stat);

            VS = new AXTextDataField(this, "VS");
            VS.Caption = "Variabilní činnost";
            VS.AlwaysEditable = true;
            VS.DataSource = datasource;
            Add(VS);

            KodSazby = new AXSpinControl(this, "KodSazby");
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

            // Not bound to Hlavicka. Both XML builders cast its Data straight to DateTime for
            // datumVyplneni, so it must keep holding a date.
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

            Email = new AXTextDataField(this, "Email");
            Email.Caption = "Email";
            Email.AlwaysEditable = true;
            Email.DataSource = datasource;
            Add(Email);

            buttonUloz = new AXButtonDataField(this, "Uloz");
            buttonUloz.Caption = "Ulož";
            buttonUloz.Clicked += ButtonUloz_Clicked;
            buttonUloz.Enabled = true;
            Add(buttonUloz);


            // Grid that DejData fills with one row per employee, sorted by surname.
            TabulkaPojistne = new AXViewerControl(this, "tabulkapojistne");
            TabulkaPojistne.Caption = "Pojistné";
            TabulkaPojistne.Enabled = true;
            Add(TabulkaPojistne);


            // The totals fields are filled by aktualizujControlsPojistne after each DejData run.
            // The XML builders do not read these fields; they read Soucty instead.
            txtZaklad = new AXTextDataField(this, "txtZaklad");
            txtZaklad.Caption = "Základ pojistného";
            txtZaklad.AlwaysEditable = true;
            txtZaklad.DataMemberInfo = typeof(decimal);
            txtZaklad.Data = 0;
            Add(txtZaklad);

            txtPojistneFirma = new AXTextDataField(this, "txtPojistneFirma");
            txtPojistneFirma.Caption = "Pojistné firma";
            txtPojistneFirma.AlwaysEditable = true;
            txtPojistneFirma.DataMemberInfo = typeof(decimal);
            txtPojistneFirma.Data = decimal.Zero;
            Add(txtPojistneFirma);

            txtPojistneZamestnanec = new AXTextDataField(this, "txtPojistneZamestnanec");
            txtPojistneZamestnanec.Caption = "Pojistné zaměstnanec";
            txtPojistneZamestnanec.AlwaysEditable = true;
            txtPojistneZamestnanec.DataMemberInfo = typeof(decimal);
            txtPojistneZamestnanec.Data = decimal.Zero;
            Add(txtPojistneZamestnanec);

            txtSleva5Pocet = new AXTextDataField(this, "txtSleva5Pocet");
            txtSleva5Pocet.Caption = "Počet zam. sleva 5%";
            txtSleva5Pocet.AlwaysEditable = true;
            txtSleva5Pocet.DataMemberInfo = typeof(int);
            txtSleva5Pocet.Data = 0;
            Add(txtSleva5Pocet);

            txtSleva5Zaklad = new AXTextDataField(this, "txtSleva5Zaklad");
            txtSleva5Zaklad.Caption = "Základ sleva 5%";
            txtSleva5Zaklad.AlwaysEditable = true;
            txtSleva5Zaklad.DataMemberInfo = typeof(decimal);
            txtSleva5Zaklad.Data = 0;
            Add(txtSleva5Zaklad);

            txtSleva5Castka = new AXTextDataField(this, "txtSleva5Castka");
            txtSleva5Castka.Caption = "Částka sleva 5%";
            txtSleva5Castka.AlwaysEditable = true;
            txtSleva5Castka.DataMemberInfo = typeof(decimal);
            txtSleva5Castka.Data = 0;
            Add(txtSleva5Castka);

            txtSlevaDuchPocet = new AXTextDataField(this, "txtSlevaDuchPocet");
            txtSlevaDuchPocet.Caption = "Počet zam. sleva 6.5%";
            txtSlevaDuchPocet.AlwaysEditable = true;
            txtSlevaDuchPocet.DataMemberInfo = typeof(int);
            txtSlevaDuchPocet.Data = 0;
            Add(txtSlevaDuchPocet);

            txtSlevaDuchZaklad2 = new AXTextDataField(this, "txtSlevaDuchZaklad2");
            txtSlevaDuchZaklad2.Caption = "Základ sleva 6.5%";
            txtSlevaDuchZaklad2.AlwaysEditable = true;
            txtSlevaDuchZaklad2.DataMemberInfo = typeof(decimal);
            txtSlevaDuchZaklad2.Data = 0;
            Add(txtSlevaDuchZaklad2);

            txtSlevaDuchCastka = new AXTextDataField(this, "txtSlevaDuchCastka");
            txtSlevaDuchCastka.Caption = "Částka sleva 6.5%";
            txtSlevaDuchCastka.AlwaysEditable = true;
            txtSlevaDuchCastka.DataMemberInfo = typeof(decimal);
            txtSlevaDuchCastka.Data = 0;
            Add(txtSlevaDuchCastka);

            txtPojistneCelkem = new AXTextDataField(this, "txtPojistneCelkem");
            txtPojistneCelkem.Caption = "Pojistné celkem po slevě";
            txtPojistneCelkem.AlwaysEditable = true;
            txtPojistneCelkem.DataMemberInfo = typeof(decimal);
            txtPojistneCelkem.Data = 0;

            Add(txtPojistneCelkem);


        }


        /// <summary>
        /// Lets the user pick the export folder. On OK with a non-blank path, it updates the field
        /// and creates or updates the CestaKSouboru record keyed by koduloziste, in a session of
        /// its own, so the choice is restored by the next Init. Cancel or an empty path leaves both
        /// the field and the record untouched.
        /// </summary>
        private void NazevSouboru_LinkOpened(object sender, EventArgs e)
        {

            using (System.Windows.Forms.FolderBrowserDialog browserDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                var result = browserDialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK && !string.IsNullOrWhiteSpace(browserDialog.SelectedPath))
                {
                    NazevSouboru.Data = browserDialog.SelectedPath;
                    using (Session ss = Torravio.Framework.SupervisorCore.GetSession())
                    {
                        CestaKSouboru ck = ss.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).FirstOrDefault();
                        if (ck == null)
                        {
                            ck = new CestaKSouboru(ss) { Kod = koduloziste };
                        }
                        ck.Cesta = browserDialog.SelectedPath;
                        ck.Save();
                    }
                }
            }
        }

        /// <summary>
        /// This single variant name must match the string that DejData compares ZvolenaVarianta
        /// with. Renaming one without the other makes DejData skip the whole calculation.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string> { "Přehled o výši pojistného a vyplacených dávkách" };
        }

        /// <summary>
        /// Works out the period and reloads the header. For the overview variant it also builds
        /// MojiZamestnanci, the discount lists and Soucty, refreshes the table and the totals
        /// fields, and returns MojiZamestnanci as the report data. For any other variant it returns
        /// null. If an employee has no birth date, it shows a message and then throws.
        /// </summary>
        public override IList DejData()
        {
            IList data = null;
            // Because the sending buttons are enabled here, they stay enabled after the first load
            // even if a later load throws or finds no rows.
            odeslatNaPortalZP.Enabled = true;
            odeslatPresDS.Enabled = true;
            // Example: RokTisku 2023 wins over a spin value of 2024. With RokTisku 0, a
            // non-numeric or null spin value makes TryParse leave rok at 0.
            if (this.RokTisku > 0)
            {
                this.rok = this.RokTisku;
            }
            else
            {
                int.TryParse(Rok.Data?.ToString(), out rok);
            }
            if (this.MesicTisku > 0)
            {
                this.mesic = this.MesicTisku;
            }
            else
            {
                int.TryParse(Mesic.Data?.ToString(), out mesic);
            }

            // Must come after the period is worked out, because the header lookup filters by rok
            // and mesic.
            NactiHlavickoveUdaje();

            // Only the single variant from DejVarianty triggers the calculation. Otherwise data
            // stays null, and the lists and Soucty keep their previous contents.
            if (ZvolenaVarianta == "Přehled o výši pojistného a vyplacených dávkách")
            {
                // Pads the licence owner's ID on the right with zeros up to ten characters. For
                // example, "12345678" has 8 characters, the loop runs twice, and the result is
                // "1234567800". An ID of ten or more characters is used unchanged.
                Company_ICO = Company_ID;
                for (int i = 1; i <= 10 - Company_ID.Length; i++)
                {
                    Company_ICO += "0";
                }
                // Query used inside the filter below to keep employees whose employment ended
                // earlier but who still have wage components in the selected month.
                var mzdoveSlozky = this.DatovyProstor.Session.Query<MzdovaSlozka>();
                // Keeps the user-filtered employee-month rows of the period that have the social
                // insurance flag and whose start date is not after the selected month. Each kept
                // employee also has no end date, ends on or after the 1st of the month, or has
                // wage components in that month. For March 2024, a start on 15 Feb 2024 or
                // anywhere in 2023 passes, while a start in May 2024 fails. An end on 28 Feb 2024
                // passes only if there are March 2024 components.
                var result = DejQuery().Where(z => z.Mesic == this.mesic && z.Rok == this.rok && z.SocialniPojisteni
                    && ((z.Zamestnanec.DatumNastupu.Month <= this.mesic && z.Zamestnanec.DatumNastupu.Year == this.rok) || z.Zamestnanec.DatumNastupu.Year < this.rok)
                    && (z.Zamestnanec.DatumUkonceni == null || z.Zamestnanec.DatumUkonceni >= new DateTime(this.rok, this.mesic, 1)
                        || mzdoveSlozky.Any(ms => ms.SkupinaDokladu.Doklad.Zamestnanec == z.Zamestnanec && ms.SkupinaDokladu.Doklad.Mesic == this.mesic && ms.SkupinaDokladu.Doklad.Rok == this.rok)));
                // Loads the person data once into memory. JeZachranar carries NavyseniSPzachranar
                // so that the next line can split the rows on it.
                var result2 = result.Select(p => new { Cislo = p.Zamestnanec.OsobniCislo, Jmeno = p.Zamestnanec.Osoba.Jmeno, Prijmeni = p.Zamestnanec.Osoba.Prijmeni, RC = p.Zamestnanec.Osoba.RodneCislo, DatumNarozeni = p.Zamestnanec.Osoba.DatumNarozeni, Titul = p.Zamestnanec.Osoba.Titul, JeZachranar = p.NavyseniSPzachranar}).ToList();
                // Only employees whose flag is false are summed below. Flagged employees still get
                // a MujZamestnanec row, but their amounts stay zero because their numbers never
                // reach sumyZam.
                var cislaVsechZamestnancuNeZachranar = result2.Where(x => !x.JeZachranar).Select(x => x.Cislo).ToList();

                // Sums the period's wage components per personal number, with each code feeding
                // one amount. Code 701 goes to ZakladSP, 511 and 518 to PodnikSP, 516 to
                // ZamestnanecSP, 702 and 703 to SlevaDuchodce, and 704 to Sleva5P. Example:
                // components 701=30000, 516=2000 and 518=7000 give ZakladSP 30000, ZamestnanecSP
                // 2000 and PodnikSP 7000.
                var sumyZam = this.DatovyProstor.Session.Query<MzdovaSlozka>().Where(x => x.SkupinaDokladu.Doklad.Mesic == this.mesic && x.SkupinaDokladu.Doklad.Rok == this.rok
                        && (x.DruhMzdy.Kod == "701" || x.DruhMzdy.Kod == "511" || x.DruhMzdy.Kod == "516" || x.DruhMzdy.Kod == "518" || x.DruhMzdy.Kod == "702" || x.DruhMzdy.Kod == "703" || x.DruhMzdy.Kod == "704")
                        && cislaVsechZamestnancuNeZachranar.Contains(x.SkupinaDokladu.Zamestnanec.OsobniCislo))
                    .GroupBy(x => new
                    {
                        ZamOid = x.SkupinaDokladu.Zamestnanec.OsobniCislo
                    })
                    .Select(zs => new
                    {
                        zs.Key.ZamOid,

                        ZakladSP = zs.Sum(x => x.DruhMzdy.Kod == "701" ? x.Castka : 0m),
                        PodnikSP = zs.Sum(x => x.DruhMzdy.Kod == "518" || x.DruhMzdy.Kod == "511" ? x.Castka : 0m),
                        ZamestnanecSP = zs.Sum(x => x.DruhMzdy.Kod == "516" ? x.Castka : 0m),
                        SlevaDuchodce = zs.Sum(x => x.DruhMzdy.Kod == "702" || x.DruhMzdy.Kod == "703" ? x.Castka : 0m),
                        Sleva5P = zs.Sum(x => x.DruhMzdy.Kod == "704" ? x.Castka : 0m)
                    }).ToList();
                // k2 lists the personal numbers in the same order as sumyZam, so an index found in
                // k2 points at the matching sums.
                var k2 = sumyZam.Select(x => x.ZamOid).ToList();

                // Cleared so that repeated DejData calls do not pile up rows. The discount lists
                // below are rebuilt from scratch anyway.
                MojiZamestnanci.Clear();
                foreach (var d in result2)
                {
                    DateTime? datumNarozeni = d.DatumNarozeni;
                    // A missing birth date stops the whole load after telling the user, because
                    // MujZamestnanec stores a non-nullable date and every row needs one.
                    if (datumNarozeni == null)
                    {
                        Torravio.Framework.SupervisorCore.ShowDialogMessage($"Není vyplněné datum narození u uživatele '{d.Jmeno} {d.Prijmeni}'");
                        throw new Exception($"Není vyplněné datum narození u uživatele '{d.Jmeno} {d.Prijmeni}'");
                    }
                    var novy = new MujZamestnanec { Cislo=d.Cislo, Jmeno = d.Jmeno, Prijmeni = d.Prijmeni, RC = d.RC, DatumNarozeni = (DateTime)datumNarozeni, Titul=d.Titul,VS = Company_ICO };

                    // Employees without any summed component, flagged ones included, keep zero
                    // amounts.
                    int index = k2.IndexOf(d.Cislo);
                    if (index >= 0)
                    {
                        novy.ZakladSP = sumyZam[index].ZakladSP;
                        novy.PodnikSP = sumyZam[index].PodnikSP;
                        novy.Sleva5P = sumyZam[index].Sleva5P;
                        novy.ZamestnanecSP = sumyZam[index].ZamestnanecSP;
                        novy.SlevaDuchodce = sumyZam[index].SlevaDuchodce;
                    }

                    MojiZamestnanci.Add(novy);
                }

                // A row joins each discount list when its matching sum is non-zero, whatever its
                // sign. One employee can be in both lists.
                ZamestnanciSeSlevou = (from x in MojiZamestnanci where x.Sleva5P != decimal.Zero select x).ToList();
                ZamestnanciSlevaDuchodce = (from x in MojiZamestnanci where x.SlevaDuchodce != decimal.Zero select x).ToList();
                // Counts and bases for the discounts come from the filtered lists, while
                // CelkemSleva and UhrnPojistnehSlevaDUchodce sum all rows. Both ways give the same
                // result, because rows outside a list have a zero amount there.
                Soucty.PocetPojistencu = (from x in MojiZamestnanci select x).Count();
                Soucty.UhrnZakladu = (from x in MojiZamestnanci select x.ZakladSP).Sum();
                Soucty.VysePojistnehoZaZamestnance = (from x in MojiZamestnanci select x.ZamestnanecSP).Sum();
                Soucty.VysePojistnehoZaZamestnavatele = (from x in MojiZamestnanci select x.PodnikSP).Sum();
                Soucty.PocetPojistencuSeSlevou = (from x in ZamestnanciSeSlevou select x).Count();
                Soucty.UhrnZakladuSeSlevou = (from x in ZamestnanciSeSlevou select x.ZakladSP).Sum();
                Soucty.CelkemSleva = (from x in MojiZamestnanci select x.Sleva5P).Sum();
                Soucty.PocetPojistencuSlevaDuchodce = (from x in ZamestnanciSlevaDuchodce select x).Count();
                Soucty.UhrnZakladuSeSlevouDuchodce = (from x in ZamestnanciSlevaDuchodce select x.ZakladSP).Sum();
                Soucty.UhrnPojistnehSlevaDUchodce = (from x in MojiZamestnanci select x.SlevaDuchodce).Sum();

                // For the 5% discount employees only, this fetches the discount reason and the
                // weekly workload from their employee-month rows of the period.
                var cislaZamestnancuSeSlevou = (from x in ZamestnanciSeSlevou select x.Cislo).ToList();

                var mojeZamestnanciSeSlevouDuchodce = this.DatovyProstor.Session.Query<ZamestnanecMesic>().Where(x => x.Mesic == this.mesic && x.Rok == this.rok && cislaZamestnancuSeSlevou.Contains(x.Zamestnanec.OsobniCislo));
                var mojeZamestnanciSeSlevouDuchodce2 = mojeZamestnanciSeSlevouDuchodce.Select(p => new { DuvodSlevy = p.DuvodSlevySP5procent, OsobniCislo = p.Zamestnanec.OsobniCislo, KratsiPracovniDoba = p.TydenniUvazek }).ToList();
                foreach (var item in ZamestnanciSeSlevou)
                {
                    // Takes the first matching row's reason as text and its TydenniUvazek as the
                    // shorter-hours value. The XML builders later write the reason's first
                    // character and the workload with two decimals.
                    item.DuvodSlevy5P = mojeZamestnanciSeSlevouDuchodce2.Where(x => x.OsobniCislo == item.Cislo).Select(x => x.DuvodSlevy).FirstOrDefault().ToString();
                    item.KratsiRozsahPracovniDoby = mojeZamestnanciSeSlevouDuchodce2.Where(x => x.OsobniCislo == item.Cislo).Select(x => x.KratsiPracovniDoba).FirstOrDefault();
                }

                // The table shows a projection sorted by surname, while the returned data keeps
                // MojiZamestnanci in query order.
                var zamestnanci = MojiZamestnanci.Select(p => new { Jmeno = p.Jmeno, Prijmeni = p.Prijmeni, RC = p.RC, DatumNarozeni = p.DatumNarozeni, ZakladSP = p.ZakladSP, PodnikSP = p.PodnikSP, ZamestnanecSP = p.ZamestnanecSP }).ToList().OrderBy(x => x.Prijmeni).ToList();
                TabulkaPojistne.Data = zamestnanci;
                TabulkaPojistne.Update();
                data = MojiZamestnanci;
                if (MojiZamestnanci != null)
                {
                    odeslatNaPortalZP.Enabled = true;
                }
            }
            // Warns when no HlavickaHlaseniMzdy record exists for any period. The data is still
            // returned.
            if (!ExistujeHlavicka())
            {
                Torravio.Framework.SupervisorCore.ShowDialogMessage("Hlavičkové údaje nejsou úplné. Doplňte je a uložte.", "",
                    AXDialogButtons.Ok, AXDialogIcons.Warning);
            }
            // Runs for every variant, so the totals fields always show the current Soucty, even
            // when no calculation took place.
            aktualizujControlsPojistne();
            return data;
        }

        /// <summary>
        /// Copies Soucty into the totals fields. The after-discount total adds the employer and
        /// employee contributions to the two discount sums, so it comes out lower only when the
        /// discounts are stored as negative amounts. Example: 7000 + 2000 + (−300) + 0 = 8700.
        /// </summary>
        private void aktualizujControlsPojistne()
        {
            if(Soucty!=null)
            {
                txtZaklad.Data = Soucty.UhrnZakladu;
                txtPojistneFirma.Data = Soucty.VysePojistnehoZaZamestnavatele;
                txtPojistneZamestnanec.Data = Soucty.VysePojistnehoZaZamestnance;

                txtSleva5Zaklad.Data = Soucty.UhrnZakladuSeSlevou;
                txtSleva5Castka.Data = Soucty.CelkemSleva;
                txtSleva5Pocet.Data = Soucty.PocetPojistencuSeSlevou;
                txtSlevaDuchZaklad2.Data = Soucty.UhrnZakladuSeSlevouDuchodce;
                txtSlevaDuchCastka.Data = Soucty.UhrnPojistnehSlevaDUchodce;
                txtSlevaDuchPocet.Data = Soucty.PocetPojistencuSlevaDuchodce;
                txtPojistneCelkem.Data = Soucty.VysePojistnehoZaZamestnavatele + Soucty.VysePojistnehoZaZamestnance + Soucty.CelkemSleva + Soucty.UhrnPojistnehSlevaDUchodce;

            }
        }

        /// <summary>
        /// Saves the header for the period read directly from the spin controls. These locals hide
        /// the rok/mesic fields and ignore RokTisku and MesicTisku. Company name and address are
        /// not stored, because they are reloaded from the licence owner on every load.
        /// </summary>
        private void ButtonUloz_Clicked(object sender, EventArgs e)
        {
            int rok = 0;
            int mesic = 0;
            int.TryParse(Rok.Data.ToString(), out rok);
            int.TryParse(Mesic.Data.ToString(), out mesic);
            using (DatovyProstor dp = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                // When several records exist for the period, the last one in query order is the
                // one updated.
                var hodnota = dp.Session.Query<HlavickaHlaseniMzdy>().Where(x => x.Rok==rok && x.Mesic == mesic).Select(p => p).ToList().LastOrDefault();
                if (hodnota!=null)
                {
                    hodnota.NazevOSSZ = Hlavicka.NazevOSSZ;
                    hodnota.KodOSSZ = Hlavicka.KodOSSZ;
                    hodnota.VyplatniDen = Hlavicka.VyplatniDen;
                    hodnota.BU = Hlavicka.BU;
                    hodnota.ZpracovalPrijmeni = Hlavicka.ZpracovalPrijmeni;
                    hodnota.ZpracovalJmeno = Hlavicka.ZpracovalJmeno;
                    hodnota.KontaktniTelefon = Hlavicka.ZpracovalTelefon;
                    hodnota.KontaktniEmail = Hlavicka.ZpracovalEmail;
                    hodnota.VariabilniSymbolSP = Hlavicka.VariabilniSymbol;
                    // Logs the data space's exception and rethrows it, so a failed save reaches
                    // the caller instead of passing unnoticed.
                    if (dp.Save() is false)
                    {
                        Torravio.Framework.SupervisorCore.LogException(dp.Exception);
                        throw dp.Exception;
                    }
                   
                }
                else
                {
                    // The new record is created in dp and carries Rok and Mesic, so
                    // NactiHlavickoveUdaje can find it for this period and for later ones.
                    var hlavicka = new HlavickaHlaseniMzdy(dp) {NazevOSSZ = Hlavicka.NazevOSSZ,
                        KodOSSZ = Hlavicka.KodOSSZ,
                        VyplatniDen = Hlavicka.VyplatniDen,
                        BU = Hlavicka.BU,
                        ZpracovalPrijmeni = Hlavicka.ZpracovalPrijmeni,
                        ZpracovalJmeno = Hlavicka.ZpracovalJmeno,
                        KontaktniTelefon = Hlavicka.ZpracovalTelefon,
                        KontaktniEmail = Hlavicka.ZpracovalEmail,
                        Rok = rok,
                        Mesic = mesic,
                        VariabilniSymbolSP = Hlavicka.VariabilniSymbol
                    };
                    if (dp.Save() is false)
                    {
                        Torravio.Framework.SupervisorCore.LogException(dp.Exception);
                        throw dp.Exception;
                    }
                }
            }
        }


        /// <summary>
        /// Returns one line per missing required item, or an empty string when nothing is missing.
        /// Callers treat any non-empty text as a failed check. Whitespace-only values count as
        /// filled in, and Stat, Nazev2 and the contact fields are not checked. The folder check
        /// applies to both the export button and the VREP button.
        /// </summary>
        private string OtestujFormular()
        {
            var s = new StringBuilder();
            if (Hlavicka == null)
                s.AppendLine("Hlavičkové údaje");
            else
            {
                if (Hlavicka.NazevOSSZ == null || Hlavicka.NazevOSSZ?.Length == 0)
                    s.AppendLine("Název OSSZ");
                if (Hlavicka.VariabilniSymbol == null || Hlavicka.VariabilniSymbol?.Length == 0)
                    s.AppendLine("Variabilní symbol");
                if (Hlavicka.KodOSSZ == null || Hlavicka.KodOSSZ?.Length == 0)
                    s.AppendLine("Kód OSSZ");
                if (Hlavicka.NazevOrganizace1 == null || Hlavicka.NazevOrganizace1?.Length == 0)
                    s.AppendLine("Název organizace");
                if (Hlavicka.Ulice == null || Hlavicka.Ulice?.Length == 0)
                    s.AppendLine("Název ulice");
                if (Hlavicka.Cislo == null || Hlavicka.Cislo?.Length == 0)
                    s.AppendLine("Číslo ulice");
                if (Hlavicka.PSC == null || Hlavicka.PSC?.Length == 0)
                    s.AppendLine("PSČ");
                if (Hlavicka.Mesto == null || Hlavicka.Mesto?.Length == 0)
                    s.AppendLine("Název města");
                if (Hlavicka.ICO == null || Hlavicka.ICO?.Length == 0)
                    s.AppendLine("IČO organizace");
                if (Hlavicka.BU == null || Hlavicka.BU?.Length == 0)
                    s.AppendLine("Číslo bankovního účtu");
            }
            if (NazevSouboru.Data == null || NazevSouboru.Data?.ToString().Length == 0)
                s.AppendLine("Není vybrán soubor pro uložení XML souborů");

            return s.ToString();
        }

        /// <summary>
        /// Formats the date as year-month-day with the month and day zero-padded: 5 March 2024
        /// becomes "2024-03-05".
        /// </summary>
        private string VytvorDatum(DateTime datum)
        {

            return datum.Year.ToString() + "-" + (datum.Month < 10 ? "0" + datum.Month.ToString() : datum.Month.ToString()) + "-" + (datum.Day < 10 ? "0" + datum.Day.ToString() : datum.Day.ToString());

        }

        /// <summary>
        /// Chooses the layout by report year. A rok of 2024 or earlier, including 0 from a failed
        /// parse, uses the older layout; 2025 and later use the newer one.
        /// </summary>
        private System.Xml.Linq.XDocument VygenerujXML()
        {
            if(rok < 2025)
            {
                return VygenerujXML2024();
            }
            return VygenerujXML2025();
        }

        /// <summary>
        /// Builds the XML for years before 2025 from Hlavicka, Company_ICO, the employee lists and
        /// Soucty as DejData left them. Elements under prehled appear in the order of the Add
        /// calls. Amounts are cast to int, which drops the decimals: 7440.90 becomes 7440.
        /// </summary>
        private System.Xml.Linq.XDocument VygenerujXML2024()
        {
            System.Xml.Linq.XNamespace ns = "http://schemas.cssz.cz/POJ/PVPOJ2023";

            System.Xml.Linq.XDocument xVyplata = new System.Xml.Linq.XDocument(
        new System.Xml.Linq.XDeclaration("1.0", "utf-8", "yes"));

            xVyplata.Add(new System.Xml.Linq.XElement(ns + "pvpoj"));

            System.Xml.Linq.XElement xRoot = xVyplata.Root;
            if(rok < 2024)
            {
                xRoot.Add(new System.Xml.Linq.XElement(ns + "prehled", new System.Xml.Linq.XAttribute("verze", "2023.0"), new System.Xml.Linq.XAttribute("typPrehledu", "N")));
            }
            else
            {
                xRoot.Add(new System.Xml.Linq.XElement(ns + "prehled", new System.Xml.Linq.XAttribute("verze", "2023.0"), new System.Xml.Linq.XAttribute("typPrehledu", "N")));
            }
            
            xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "okres", new System.Xml.Linq.XElement(ns + "kodOSSZ", Hlavicka.KodOSSZ), new System.Xml.Linq.XElement(ns + "nazevOSSZ", Hlavicka.NazevOSSZ)));
            // The month is zero-padded, so 3 becomes "03". The year is written as it is.
            xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "obdobi", new System.Xml.Linq.XElement(ns + "mesic", this.mesic < 10 ? "0" + this.mesic.ToString() : this.mesic.ToString()), new System.Xml.Linq.XElement(ns + "rok", this.rok)));
            xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "zamestnavatel", new System.Xml.Linq.XElement(ns + "vs", Hlavicka.VariabilniSymbol), new System.Xml.Linq.XElement(ns + "IC", Company_ICO), new System.Xml.Linq.XElement(ns + "nazev", Hlavicka.NazevOrganizace1), new System.Xml.Linq.XElement(ns + "adresa", new System.Xml.Linq.XElement(ns + "ulice", Hlavicka.Ulice), new System.Xml.Linq.XElement(ns + "cisloDomu", Hlavicka.Cislo), new System.Xml.Linq.XElement(ns + "obec", Hlavicka.Mesto), new System.Xml.Linq.XElement(ns + "PSC", Hlavicka.PSC), new System.Xml.Linq.XElement(ns + "stat", Hlavicka.Stat))));
            xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "pojistne"));

            // Finds the element just added by its local name. FirstOrDefault is enough because the
            // document has only one pojistne element.
            System.Xml.Linq.XElement xPojistne = xVyplata.Descendants().Where(p => p.Name.LocalName == "pojistne").FirstOrDefault();


            if (MojiZamestnanci.Count > 0)
            {
                xPojistne.Add(new System.Xml.Linq.XElement(ns + "uhrnVymerovacichZakladuBezni", (int)Soucty.UhrnZakladu), new System.Xml.Linq.XElement(ns + "pojistneZamestnavateleBezni", (int)Soucty.VysePojistnehoZaZamestnavatele));
            }
            if (MojiZachranari.Count > 0)
            {
                xPojistne.Add(new System.Xml.Linq.XElement(ns + "uhrnVymerovacichZakladuZachranari", (int)Soucty.UhrnZakladuSeSlevou), new System.Xml.Linq.XElement(ns + "pojistneZamestnavateleZachranari", (int)Soucty.VyseSlevyPojistnehoZaZamestnavatele));
            }
            // Each part is cast to int before the addition, so 0.6 + 0.6 gives 0 rather than 1.
            int pojistneZamestnavatele = (int)Soucty.VysePojistnehoZaZamestnavatele + (int)Soucty.VyseSlevyPojistnehoZaZamestnavatele;
            xPojistne.Add(new System.Xml.Linq.XElement(ns + "pojistneZamestnavateleCelkem", pojistneZamestnavatele));

            int pojistneZamestnancu = (int)Soucty.VysePojistnehoZaZamestnance + (int)Soucty.VyseSlevyPojistnehoZaZamestnance;

            xPojistne.Add(new System.Xml.Linq.XElement(ns + "pojistneZamestnance", pojistneZamestnancu));
            xPojistne.Add(new System.Xml.Linq.XElement(ns + "pojistneCelkem", pojistneZamestnavatele + pojistneZamestnancu));

            System.Xml.Linq.XElement xSleva = null;
            // The sleva section appears only when at least one employee has a non-zero 5%
            // discount. Its pojistneSleva is the truncated CelkemSleva with the sign flipped.
            if (ZamestnanciSeSlevou.Count > 0)
            {
                xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "sleva"));
                xSleva = xVyplata.Descendants().Where(p => p.Name.LocalName == "sleva").FirstOrDefault();
            }
            if (xSleva != null)
            {
                xSleva.Add(new System.Xml.Linq.XElement(ns + "pocetZamestnancu", ZamestnanciSeSlevou.Count));
                xSleva.Add(new System.Xml.Linq.XElement(ns + "uhrnVymerovacichZakladu", (int)Soucty.UhrnZakladuSeSlevou));
                xSleva.Add(new System.Xml.Linq.XElement(ns + "pojistneSleva", (int)Soucty.CelkemSleva * -1));
            }
            // The amount due is the truncated employer contribution plus the employee total plus
            // the truncated CelkemSleva, for example 7000 + 2000 + (−300) = 8700.
            xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "pojistneUhrada", (int)Soucty.VysePojistnehoZaZamestnavatele + pojistneZamestnancu + (int)Soucty.CelkemSleva));

            xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "platebniUdaje"));
            System.Xml.Linq.XElement xPlatebniUdaje = xVyplata.Descendants().Where(p => p.Name.LocalName == "platebniUdaje").FirstOrDefault();
            xPlatebniUdaje.Add(new System.Xml.Linq.XElement(ns + "bankaCisloUctu", Hlavicka.BU));

            // The worker block is written whenever a surname is set, even an empty one. A null
            // name or phone then produces an empty element.
            if (Hlavicka.ZpracovalPrijmeni != null)
            {
                xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "pracovnik"));
                System.Xml.Linq.XElement xPracovnik = xVyplata.Descendants().Where(p => p.Name.LocalName == "pracovnik").FirstOrDefault();
                var jmeno = Hlavicka.ZpracovalJmeno;
                var prijmeni = Hlavicka.ZpracovalPrijmeni;
                var telefon = Hlavicka.ZpracovalTelefon;
                xPracovnik.Add(new System.Xml.Linq.XElement(ns + "jmeno", jmeno));
                xPracovnik.Add(new System.Xml.Linq.XElement(ns + "prijmeni", prijmeni));
                xPracovnik.Add(new System.Xml.Linq.XElement(ns + "telefon", telefon));
            }
            var datum = (DateTime)DatumSestaveni.Data;
            xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "datumVyplneni", VytvorDatum(datum)));
            if (ZamestnanciSeSlevou.Count > 0)
            {
                xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "slevaZamestnanci"));
                System.Xml.Linq.XElement xSlevaZamestnanci = xVyplata.Descendants().Where(p => p.Name.LocalName == "slevaZamestnanci").FirstOrDefault();
                foreach (var s in ZamestnanciSeSlevou)
                {
                    xSlevaZamestnanci.Add(new System.Xml.Linq.XElement(ns + "zamestnanec"));
                    // LastOrDefault returns the element added on the previous line, because each
                    // new zamestnanec is the last one in document order.
                    System.Xml.Linq.XElement xZamestnanec = xVyplata.Descendants().Where(p => p.Name.LocalName == "zamestnanec").LastOrDefault();
                    xZamestnanec.Add(new System.Xml.Linq.XElement(ns + "jmeno", s.Jmeno));
                    xZamestnanec.Add(new System.Xml.Linq.XElement(ns + "prijmeni", s.Prijmeni));
                    // The birth number is written here with its slash removed: "123456/7890"
                    // becomes "1234567890".
                    xZamestnanec.Add(new System.Xml.Linq.XElement(ns + "rodneCislo", s.RC.Replace("/", "")));
                    xZamestnanec.Add(new System.Xml.Linq.XElement(ns + "datumNarozeni", VytvorDatum(s.DatumNarozeni)));
                    xZamestnanec.Add(new System.Xml.Linq.XElement(ns + "vymerovaciZaklad", (int)s.ZakladSP));
                    // Only the first character of the discount reason text is written.
                    xZamestnanec.Add(new System.Xml.Linq.XElement(ns + "duvodSlevy", s.DuvodSlevy5P[0]));
                    // ToString("N2") follows the current culture. Where that culture uses a
                    // decimal comma, 37.5 becomes "37,50" and then "37.50".
                    xZamestnanec.Add(new System.Xml.Linq.XElement(ns + "kratsiPracovniDoba", s.KratsiRozsahPracovniDoby.ToString("N2").Replace(",", ".")));
                }
            }
            return xVyplata;
        }

        /// <summary>
        /// Vytvori XML od roku 2025
        /// </summary>
        /// <returns></returns>
        private System.Xml.Linq.XDocument VygenerujXML2025()
        {
            // Same flow as the older builder, but with different element names and version 2025.0.
            // It removes spaces from the PSC, trims the worker fields and strips spaces from the
            // phone. It also adds a slevyZamestnancu section for SlevaDuchodce rows and subtracts
            // both negated discounts from the amount due.
            System.Xml.Linq.XNamespace ns = "http://schemas.cssz.cz/POJ/PVPOJ2025";

            System.Xml.Linq.XDocument xVyplata = new System.Xml.Linq.XDocument(
        new System.Xml.Linq.XDeclaration("1.0", "utf-8", "yes"));

            xVyplata.Add(new System.Xml.Linq.XElement(ns + "pvpoj"));

            System.Xml.Linq.XElement xRoot = xVyplata.Root;

            xRoot.Add(new System.Xml.Linq.XElement(ns + "prehled", new System.Xml.Linq.XAttribute("verze", "2025.0"), new System.Xml.Linq.XAttribute("typPrehledu", "N")));

            xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "okres", new System.Xml.Linq.XElement(ns + "kodOSSZ", Hlavicka.KodOSSZ), new System.Xml.Linq.XElement(ns + "nazevOSSZ", Hlavicka.NazevOSSZ)));
            xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "obdobi", new System.Xml.Linq.XElement(ns + "mesic", this.mesic < 10 ? "0" + this.mesic.ToString() : this.mesic.ToString()), new System.Xml.Linq.XElement(ns + "rok", this.rok)));

            //odstraneni mezeru z psc
            string ulice = (Hlavicka.Ulice == null) ? "" : Hlavicka.Ulice;
            // A null street or PSC becomes an empty string, and a PSC such as "123 45" is written
            // as "12345".
            string psc = (Hlavicka.PSC == null) ? "" : Hlavicka.PSC;
            psc = psc.Replace(" ", "");
            xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "zamestnavatel", new System.Xml.Linq.XElement(ns + "vs", Hlavicka.VariabilniSymbol), new System.Xml.Linq.XElement(ns + "IC", Company_ICO), new System.Xml.Linq.XElement(ns + "nazev", Hlavicka.NazevOrganizace1), new System.Xml.Linq.XElement(ns + "adresa", new System.Xml.Linq.XElement(ns + "ulice", ulice), new System.Xml.Linq.XElement(ns + "cisloDomu", Hlavicka.Cislo), new System.Xml.Linq.XElement(ns + "obec", Hlavicka.Mesto), new System.Xml.Linq.XElement(ns + "PSC", psc), new System.Xml.Linq.XElement(ns + "stat", Hlavicka.Stat))));
            xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "pojistne"));

            // Finds the element just added by its local name; there is only one pojistne element
            // in the document.
            System.Xml.Linq.XElement xPojistne = xVyplata.Descendants().Where(p => p.Name.LocalName == "pojistne").FirstOrDefault();


            if (MojiZamestnanci.Count > 0)
            {
                xPojistne.Add(new System.Xml.Linq.XElement(ns + "zakladZamestnavateleA", (int)Soucty.UhrnZakladu), new System.Xml.Linq.XElement(ns + "pojistneZamestnavateleA", (int)Soucty.VysePojistnehoZaZamestnavatele));
            }
            if (MojiZachranari.Count > 0)
            {
                xPojistne.Add(new System.Xml.Linq.XElement(ns + "zakladZamestnavateleB", (int)Soucty.UhrnZakladuSeSlevou), new System.Xml.Linq.XElement(ns + "pojistneZamestnavateleB", (int)Soucty.VyseSlevyPojistnehoZaZamestnavatele));
            }
            int pojistneZamestnavatele = (int)Soucty.VysePojistnehoZaZamestnavatele + (int)Soucty.VyseSlevyPojistnehoZaZamestnavatele;
            xPojistne.Add(new System.Xml.Linq.XElement(ns + "pojistneZamestnavateleCelkem", pojistneZamestnavatele));

            // The cast applies before the multiplication, so the discount is first truncated and
            // then negated: a CelkemSleva of −300.8 gives −300 and then 300.
            int sleva = (int)Soucty.CelkemSleva * -1;
            int pojistneZamestnancu = (int)Soucty.VysePojistnehoZaZamestnance;
            int pojistneNaZamestnance = (int)Soucty.UhrnPojistnehSlevaDUchodce * -1;

            xPojistne.Add(new System.Xml.Linq.XElement(ns + "pojistneZamestnance", pojistneZamestnancu));
            xPojistne.Add(new System.Xml.Linq.XElement(ns + "pojistneCelkem", pojistneZamestnavatele + pojistneZamestnancu));

            System.Xml.Linq.XElement xSleva = null;
            if (ZamestnanciSeSlevou.Count > 0)
            {
                xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "slevaZamestnavatele"));
                xSleva = xVyplata.Descendants().Where(p => p.Name.LocalName == "slevaZamestnavatele").FirstOrDefault();
            }
            if (xSleva != null)
            {
                xSleva.Add(new System.Xml.Linq.XElement(ns + "pocetZamestnancu", ZamestnanciSeSlevou.Count));
                xSleva.Add(new System.Xml.Linq.XElement(ns + "uhrnVymerovacichZakladu", (int)Soucty.UhrnZakladuSeSlevou));
                xSleva.Add(new System.Xml.Linq.XElement(ns + "pojistneSleva", sleva));
            }

            System.Xml.Linq.XElement xSleva2 = null;
            // This section is added only when some employee has a non-zero SlevaDuchodce. It holds
            // that list's count, its truncated base total and the negated sum.
            if (ZamestnanciSlevaDuchodce.Count > 0)
            {
                xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "slevyZamestnancu"));
                xSleva2 = xVyplata.Descendants().Where(p => p.Name.LocalName == "slevyZamestnancu").FirstOrDefault();
            }
            if (xSleva2 != null)
            {
                xSleva2.Add(new System.Xml.Linq.XElement(ns + "pocetZamestnancu", ZamestnanciSlevaDuchodce.Count));
                xSleva2.Add(new System.Xml.Linq.XElement(ns + "uhrnVymerovacichZakladu", (int)Soucty.UhrnZakladuSeSlevouDuchodce));
                xSleva2.Add(new System.Xml.Linq.XElement(ns + "pojistneSleva", pojistneNaZamestnance));
            }

            // Subtracting the negated discounts adds the original sums back. Example: employer
            // 7000, employee 2000, CelkemSleva −300 and pension-discount sum 0 give sleva 300, so
            // 7000 + 2000 − 300 − 0 = 8700.
            xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "pojistneUhrada", pojistneZamestnavatele + pojistneZamestnancu - sleva - pojistneNaZamestnance));

            xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "platebniUdaje"));
            System.Xml.Linq.XElement xPlatebniUdaje = xVyplata.Descendants().Where(p => p.Name.LocalName == "platebniUdaje").FirstOrDefault();
            xPlatebniUdaje.Add(new System.Xml.Linq.XElement(ns + "bankaCisloUctu", Hlavicka.BU));

            if (Hlavicka.ZpracovalPrijmeni != null)
            {
                xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "pracovnik"));
                System.Xml.Linq.XElement xPracovnik = xVyplata.Descendants().Where(p => p.Name.LocalName == "pracovnik").FirstOrDefault();
                // Null worker fields become empty strings, and the values are trimmed. The phone
                // also loses its inner spaces, so "123 456 789" becomes "123456789".
                var jmeno = Hlavicka.ZpracovalJmeno == null? "" : Hlavicka.ZpracovalJmeno.Trim();
                var prijmeni = Hlavicka.ZpracovalPrijmeni == null ? "" : Hlavicka.ZpracovalPrijmeni.Trim();
                var telefon = Hlavicka.ZpracovalTelefon == null ? "" : Hlavicka.ZpracovalTelefon.Trim().Replace(" ", "");
                xPracovnik.Add(new System.Xml.Linq.XElement(ns + "jmeno", jmeno));
                xPracovnik.Add(new System.Xml.Linq.XElement(ns + "prijmeni", prijmeni));
                xPracovnik.Add(new System.Xml.Linq.XElement(ns + "telefon", telefon));
            }
            var datum = (DateTime)DatumSestaveni.Data;
            xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "datumVyplneni", VytvorDatum(datum)));
            if (ZamestnanciSeSlevou.Count > 0)
            {
                xRoot.Element(ns + "prehled").Add(new System.Xml.Linq.XElement(ns + "slevaZamestnanci"));
                System.Xml.Linq.XElement xSlevaZamestnanci = xVyplata.Descendants().Where(p => p.Name.LocalName == "slevaZamestnanci").FirstOrDefault();
                foreach (var s in ZamestnanciSeSlevou)
                {
                    xSlevaZamestnanci.Add(new System.Xml.Linq.XElement(ns + "zamestnanec"));
                    // LastOrDefault picks the zamestnanec element added on the previous line,
                    // because it is the last one in document order.
                    System.Xml.Linq.XElement xZamestnanec = xVyplata.Descendants().Where(p => p.Name.LocalName == "zamestnanec").LastOrDefault();
                    xZamestnanec.Add(new System.Xml.Linq.XElement(ns + "jmeno", s.Jmeno));
                    xZamestnanec.Add(new System.Xml.Linq.XElement(ns + "prijmeni", s.Prijmeni));
                    // Unlike the older builder, this one writes the birth number unchanged,
                    // including a slash if it was stored with one.
                    xZamestnanec.Add(new System.Xml.Linq.XElement(ns + "rodneCislo", s.RC));
                    xZamestnanec.Add(new System.Xml.Linq.XElement(ns + "datumNarozeni", VytvorDatum(s.DatumNarozeni)));
                    xZamestnanec.Add(new System.Xml.Linq.XElement(ns + "vymerovaciZaklad", (int)s.ZakladSP));
                    xZamestnanec.Add(new System.Xml.Linq.XElement(ns + "duvodSlevy", s.DuvodSlevy5P[0]));
                    xZamestnanec.Add(new System.Xml.Linq.XElement(ns + "kratsiPracovniDoba", s.KratsiRozsahPracovniDoby.ToString("N2").Replace(",", ".")));
                }
            }
            return xVyplata;
        }



        /// <summary>
        /// Validates the form, converts the generated XML through BLKomunikaceMzdy.ToXmlDocument
        /// and sends it as a VREP overview message. The message subject carries the period, for
        /// example "Přehled SP 3-2024". If validation fails, it shows the missing items and sends
        /// nothing.
        /// </summary>
        private async void OdeslatNaPortalZP_Clicked(object sender, EventArgs e)
        {
            var s = OtestujFormular();
            if (s != string.Empty)
            {

                Torravio.Framework.SupervisorCore.ShowDialogMessage("Nejsou vyplněné všechny údaje. Chybí: \n" + s, "",
                    AXDialogButtons.Ok, AXDialogIcons.Warning);
                return;
            }

            var x = BLKomunikaceMzdy.ToXmlDocument(VygenerujXML());

            await BLKomunikaceMzdy.OdesliVREPZpravu(TypVREPZpravy.PrehledPojistnehoAVyplacenychDavek, null, x, null, $"Přehled SP {mesic}-{rok}");
        }

        /// <summary>
        /// Validates the form, builds the XML and saves it into the chosen folder. If the folder
        /// does not exist, the user is told and nothing is written. XDocument.Save replaces an
        /// existing file that has the same name.
        /// </summary>
        private void ButtonExport_Clicked(object sender, EventArgs e)
        {
            var pom = OtestujFormular();
            if (pom != string.Empty)
            {

                Torravio.Framework.SupervisorCore.ShowDialogMessage("Nejsou vyplněné všechny údaje. Chybí: \n" + pom, "",
                    AXDialogButtons.Ok, AXDialogIcons.Warning);
                return;
            }
            // OtestujFormular has already rejected a null or empty folder, so Data holds a value
            // here.
            var soubor = NazevSouboru.Data.ToString();

            var xml = VygenerujXML();

            if (!Directory.Exists(soubor))
            {
                Torravio.Framework.SupervisorCore.ShowDialogMessage("Adresář pro uložení XML souborů neexistuje.", "",
                    AXDialogButtons.Ok, AXDialogIcons.Warning);
                return;
            }
            // The file name is PVPOJ followed by the year and the two-digit month, joined to the
            // folder with a backslash. For rok 2024 and mesic 3 it is PVPOJ202403.XML.
            var nazev = soubor +"\\"+ "PVPOJ" + rok.ToString() + (mesic < 10 ? "0" + mesic.ToString() : mesic.ToString())+".XML";
            xml.Save(nazev);
            Torravio.Framework.SupervisorCore.ShowDialogMessage("XML soubor uložen do odresáře " +soubor, "",
                AXDialogButtons.Ok, AXDialogIcons.Information);



        }

        /// <summary>
        /// Sends the XML as a data-box attachment to the ID stored on the ZakonnaSrazkaZeMzdy
        /// record with code "SP". It builds the XML from the current state without calling
        /// OtestujFormular. Any exception is shown to the user, and the finally block hides the
        /// wait window on every path, including paths that never showed it.
        /// </summary>
        private async void ButtonOdeslat_Clicked(object sender, EventArgs e)
        {
            try
            {
                var xml = this.VygenerujXML();
                if (xml != null)
                {
                    var ID = this.DatovyProstor.Session
                                .Query<ZakonnaSrazkaZeMzdy>()
                                .Where(x => x.Kod == "SP")
                                .Select(x => x.IDDatoveSchranky)
                                .FirstOrDefault();

                    // Without a stored box ID, the user is warned and nothing is sent.
                    if (ID != null)
                    {
                        Torravio.Framework.SupervisorCore.ShowWaitWindow("Odesílám přehled");
                        byte[] pole;
                        using (var stream = new MemoryStream())
                        {
                            // The document is serialised into memory and passed as a byte array.
                            // Its attachment name matches the export file name except for the
                            // lowercase extension.
                            xml.Save(stream);
                            pole = stream.ToByteArray();
                        }

                        string nazev = "PVPOJ" + rok.ToString() + (mesic < 10 ? "0" + mesic.ToString() : mesic.ToString()) + ".xml";
                        var prilohy = new List<byte[]> { pole };
                        var prilohyNazev = new List<string> { nazev };

                        // The returned flag only decides which message the user sees; nothing
                        // about the sending is recorded here.
                        var odeslano = await BLKomunikaceMzdy.PosliDatovouZpravu(ID, "Přehled o výši pojistného " + mesic.ToString() + "/" + rok.ToString(), prilohyNazev, prilohy);

                        if (odeslano)
                        {
                            Torravio.Framework.SupervisorCore.ShowDialogMessage("Přehled byl odeslán.", "",
                            AXDialogButtons.Ok, AXDialogIcons.Information);

                        }
                        else
                        {
                            Torravio.Framework.SupervisorCore.ShowDialogMessage("Přehled nebyl odeslán.", "",
                            AXDialogButtons.Ok, AXDialogIcons.Information);
                        }
                    }
                    else
                    {
                        Torravio.Framework.SupervisorCore.ShowDialogMessage("OSSZ nemá zadanou datovou schránku", "",
                            AXDialogButtons.Ok, AXDialogIcons.Warning);
                    }


                }
                else
                {
                    Torravio.Framework.SupervisorCore.ShowDialogMessage("Hlášení nevygenerováno.", "",
                            AXDialogButtons.Ok, AXDialogIcons.Warning);
                }
            }
            catch (Exception ex)
            {
                Torravio.Framework.SupervisorCore.ShowException(ex);
            }
            finally
            {
                Torravio.Framework.SupervisorCore.HideWaitForm();
            }

        }

        /// <summary>
        /// Supplies the object that describes the report: the company data, the period as strings
        /// from the last DejData run, Soucty, the header and the 5% discount list.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new
            {
                PopisCriteria = DejPopisCriteria(),
                Company_Name,
                Company_ID,
                Company_VS,
                Company_Street,
                Company_Street_Number,
                Company_City,
                Company_Postal_Code,
                Company_Country,
                Mesic = mesic.ToString(),
                Rok = rok.ToString(),
                Soucty,
                Hlavicka,
                ZamestnanciSeSlevou
            };
        }
    }
}
