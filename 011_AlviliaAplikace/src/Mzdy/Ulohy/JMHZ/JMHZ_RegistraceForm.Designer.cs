using System;
using System.Linq;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_RegistraceForm : FormSestavaTyp2<Zamestnanec>
    {
        #region Inicializace metody
        protected override void Init()
        {
            base.Init();

            ReadOnly = false;
            using (var x = new DatovyProstor <Zeme>())

            {
                var query = x.Session
                    .Query<Zeme>()
                    .Select(z => new { z.Kod, z.Nazev })
                    .ToList();

                var duplicitni = query
                    .GroupBy(z => z.Kod)
                    .FirstOrDefault(g => g.Count() > 1)?.Key;
                if (duplicitni != null)
                    throw new AXValidationException(
                        $"Číselník zemí obsahuje více záznamů s kódem '{duplicitni}'. " +
                        $"Opravte duplicitní kód země a spusťte registraci znovu.");

                ZemeKodNazev = query.ToDictionary(z => z.Kod, z => z.Nazev);
                // pokud více zemí má stejný název, použije se první nalezený kód
                ZemeNazevKod = query.GroupBy(z => z.Nazev).ToDictionary(g => g.Key, g => g.First().Kod);
            }

            using (var x = new DatovyProstor<Zeme>())
            {
                _zeme = x.Session
                    .Query<Zeme>()
                    .ToList()
                    .Select(z => new ZemeItem { Kod = z.Kod, Nazev = z.Nazev })
                    .ToList();
            }

            datasource = new AXDataObjectDataSource(this, "ds");
            datasource2 = new AXDataObjectDataSource(this, "ds2");

            datasource.Data = this.Hlavicka;
            datasource2.Data = new MujZamestnanec();

            TypOznameni = 1;

            //titulek
            PoradiZamestnance = new AXLabelControl(this, "PoradiZamestnance");
            PoradiZamestnance.Caption = "Pořadí zaměstnance";
            PoradiZamestnance.AlwaysEditable = false;
            PoradiZamestnance.DataSource = datasource2;
            PoradiZamestnance.Label = "0/0";
            PoradiZamestnance.Visible = false;
            Add(PoradiZamestnance);
            //titulek
            VyberVarianty = new AXLabelControl(this, "VyberVarianty");
            VyberVarianty.Caption = "Výběr varianty";
            VyberVarianty.AlwaysEditable = false;
            VyberVarianty.Label = "Nástup od - do";
            VyberVarianty.Visible = true;
            Add(VyberVarianty);
            //label
            LabelZamestnanec = new AXLabelControl(this, "LabelZamestnanec");            
            LabelZamestnanec.Caption = "Label zaměstnanec";
            LabelZamestnanec.AlwaysEditable = false;           
            LabelZamestnanec.Label = "Zaměstnanec";
            LabelZamestnanec.Visible = true;
            Add(LabelZamestnanec);

            UcetniRok.DejAktualniRok(DatovyProstor.Session);
            #region Zaměstnanec

            
            ZamestnanecCislo = new AXTextDataField(this, "ZamestnanecCislo");
            ZamestnanecCislo.Caption = "Číslo zaměstnance";
            ZamestnanecCislo.AlwaysEditable = true;
            Add(ZamestnanecCislo);
            //hledáček
           ZamestnanecHledacek = new AXLookUpControl(this, "ZamestnanecHledacek");
           ZamestnanecHledacek.Caption = "Zaměstnanec";
            ZamestnanecHledacek.DataMemberInfo = (AXMemberInfo)typeof(Zamestnanec);
            ZamestnanecHledacek.Mask = "ThisString";
            ZamestnanecHledacek.AlwaysEditable = true;
            ZamestnanecHledacek.DataChanged += ZamestnanecHledacek_DataChanged;
            ZamestnanecHledacek.CustomCriteria += ZamestnanecHledacek_CustomCriteria;
            Add(ZamestnanecHledacek);

            #endregion Zaměstnanec
            #region Výběr
            //datum
            SNastupemOd = new AXDateTimeDataField(this, "SNastupemOd");
            SNastupemOd.Caption = "S nástupem od";
            SNastupemOd.Data = DateTime.MinValue;
            SNastupemOd.Enabled = false;
            SNastupemOd.AlwaysEditable = true;
            Add(SNastupemOd);
            //datum
            SNastupemDo = new AXDateTimeDataField(this, "SNastupemDo");
            SNastupemDo.Caption = "S nástupem do";
            SNastupemDo.Data = DateTime.MinValue;
            SNastupemDo.Enabled = false;
            SNastupemDo.AlwaysEditable = true;
            Add(SNastupemDo);
            //datum
            SVystupemOd = new AXDateTimeDataField(this, "SVystupemOd");
            SVystupemOd.Caption = "S výstupem od";
            SVystupemOd.Data = DateTime.MinValue;
            SVystupemOd.Enabled = false;
            SVystupemOd.AlwaysEditable = true;
            Add(SVystupemOd);
            //datum
            SVystupemDo = new AXDateTimeDataField(this, "SVystupemDo");
            SVystupemDo.Caption = "S výstupem do";
            SVystupemDo.Data = DateTime.MinValue;
            SVystupemDo.Enabled = false;
            SVystupemDo.AlwaysEditable = true;
            Add(SVystupemDo);
            radioDruhVyberu = new AXRadioEdit(this, "radioDruhVyberu");
            radioDruhVyberu.Caption = "Druh výběru";
            radioDruhVyberu.Items.Add("Pouze za zaměstnance");
            radioDruhVyberu.Items.Add("Pouze za variantu");
            radioDruhVyberu.Enabled = true;
            radioDruhVyberu.AlwaysEditable = true;
            radioDruhVyberu.SelectedIndexChanged += radioChanged;
            Add(radioDruhVyberu);
            radioDruhVyberu.SelectedIndex = 0;
            #endregion Výběr
            #region Hlavička

            //Datum datum vyhotovení formuláře
            Vyhotoveno = new AXDateTimeDataField(this, "Vyhotoveno");
            Vyhotoveno.Caption = "Vyhotoveno";
            Vyhotoveno.Data = DateTime.MinValue;            
            Vyhotoveno.Enabled = true;
            Vyhotoveno.AlwaysEditable = true;
            Add(Vyhotoveno);



            //Datum platnosti od 
            ZmenaOd = new AXDateTimeDataField(this, "ZmenaOd");
            ZmenaOd.Caption = "Změna od";            
            ZmenaOd.Data = DateTime.MinValue;
            ZmenaOd.Enabled = true;
            ZmenaOd.AlwaysEditable = true;
            Add(ZmenaOd);




            #region Katalog úkolů pro zaměstnavatele
            
            buttonExportToXML = new AXButtonDataField(this, "ExportToXML");
            buttonExportToXML.Caption = "Export do XML";
            buttonExportToXML.Clicked += ButtonExport_Clicked;
            buttonExportToXML.Enabled = true;
            Add(buttonExportToXML);


            buttonOdeslatNaVREP = new AXButtonDataField(this, "OdeslatNaVREP");
            buttonOdeslatNaVREP.Caption = "OdeslatNaVREP";
            buttonOdeslatNaVREP.Clicked += ButtonOdeslatPresVREP_Clicked;
            buttonOdeslatNaVREP.Enabled = true;
            Add(buttonOdeslatNaVREP);

            buttonOdeslatPresDS = new AXButtonDataField(this, "OdeslatPresDS");
            buttonOdeslatPresDS.Caption = "Odeslat přes DS";
            buttonOdeslatPresDS.Clicked += ButtonOdeslatPresDS_Clicked;
            buttonOdeslatPresDS.Enabled = true;
            Add(buttonOdeslatPresDS);
                        #endregion Katalog úkolů pro zaměstnavatele
            #endregion Hlavička
            //Static Podminky Setup
            Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "Zamestnanec", "Zaměstnanec", VariantaPodminkySestavyEnum.Where);

            this.NazevSouboru = new AXTextDataField(this, "cesta");
            this.NazevSouboru.Caption = "Cesta k souboru";
            this.NazevSouboru.LinkOpened += NazevSouboru_LinkOpened;
            Add(this.NazevSouboru);
            if (this.DataSpace != null)
                this.NazevSouboru.Data = this.DataSpace.Session.Query<CestaKSouboru>()
                    .Where(x => x.Kod == koduloziste)
                    .Select(x => x.Cesta)
                    .FirstOrDefault();

            Vyhotoveno.Data = DateTime.Now;

            //NazevOSSZ
            NazevOSSZ = new AXTextDataField(this, "NazevOSSZ");
            NazevOSSZ.Caption = "Název OSSZ";
            NazevOSSZ.AlwaysEditable = true;
            NazevOSSZ.DataSource = datasource;
            Add(NazevOSSZ);

            //KodOSSZ
            KodOSSZ = new AXTextDataField(this, "KodOSSZ");
            KodOSSZ.Caption = "Kód OSSZ";
            KodOSSZ.AlwaysEditable = true;
            KodOSSZ.DataSource = datasource;
            Add(KodOSSZ);












            #region Hlavička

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

            //Cislo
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

            Stat = new AXComboEdit(this, "Stat");
            Stat.Caption = "Stát";
            Stat.AlwaysEditable = true;
            Stat.DataSource = datasource;
            foreach (var item in ZemeKodNazev.OrderBy(z => z.Value))
            {
                Stat.Items.Add(item.Value);
            }
            Stat.SelectedIndex = -1;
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



            #endregion Hlavička

            #region Zaměstnanec

            #region data zaměstnance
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

            PredchoziPrijmeniZamestnance = new AXTextDataField(this, "PredchoziPrijmeniZamestnance");
            PredchoziPrijmeniZamestnance.Caption = "Předchozí příjmení zaměstnance";
            PredchoziPrijmeniZamestnance.AlwaysEditable = true;
            PredchoziPrijmeniZamestnance.DataSource = datasource2;
            Add(PredchoziPrijmeniZamestnance);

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

            Pohlavi = new AXTextDataField(this, "Pohlavi");
            Pohlavi.Caption = "Pohlaví";
            Pohlavi.AlwaysEditable = true;
            Pohlavi.DataSource = datasource2;
            Add(Pohlavi);


            StatniObcanstvi = new AXComboEdit(this, "StatniObcanstvi");
            StatniObcanstvi.Caption = "Státní občanství";
            StatniObcanstvi.AlwaysEditable = true;

            foreach (ZemeItem item in _zeme)
            {
                StatniObcanstvi.Items.Add(item);
            }
            StatniObcanstvi.Data = null;
            StatniObcanstvi.DataChanged += StatniObcanstvi_DataChanged;

            Add(StatniObcanstvi);
            DruhDuchodu = new AXComboEdit(this, "DruhDuchodu");
            DruhDuchodu.Caption = "Druh důchodu";
            DruhDuchodu.AlwaysEditable = true;
            DruhDuchodu.DataSource = datasource2;
            DruhDuchodu.Items.Add("");
            Add(DruhDuchodu);

            DuchodOdeDne = new AXDateTimeDataField(this, "DuchodOdeDne");
            DuchodOdeDne.Caption = "Důchod ode dne";
            DuchodOdeDne.AlwaysEditable = true;
            DuchodOdeDne.DataSource = datasource2;
            Add(DuchodOdeDne);

            UliceTrvaly = new AXTextDataField(this, "UliceTrvaly");
            UliceTrvaly.Caption = "Ulice trvalý pobyt";
            UliceTrvaly.AlwaysEditable = true;
            UliceTrvaly.DataSource = datasource2;
            Add(UliceTrvaly);

            CisloDomuTrvaly = new AXTextDataField(this, "CisloDomuTrvaly");
            CisloDomuTrvaly.Caption = "Číslo domu trvalý pobyt";
            CisloDomuTrvaly.AlwaysEditable = true;
            CisloDomuTrvaly.DataSource = datasource2;
            Add(CisloDomuTrvaly);

            CisloDomuOrientacniTrvaly = new AXTextDataField(this, "CisloDomuOrientacniTrvaly");
            CisloDomuOrientacniTrvaly.Caption = "Číslo domu orientační trvalý pobyt";
            CisloDomuOrientacniTrvaly.AlwaysEditable = true;
            CisloDomuOrientacniTrvaly.DataSource = datasource2;
            Add(CisloDomuOrientacniTrvaly);

            PSCTrvaly = new AXTextDataField(this, "PSCTrvaly");
            PSCTrvaly.Caption = "PSČ trvalý pobyt";
            PSCTrvaly.AlwaysEditable = true;
            PSCTrvaly.DataSource = datasource2;
            Add(PSCTrvaly);

            ObecTrvaly = new AXTextDataField(this, "ObecTrvaly");
            ObecTrvaly.Caption = "Obec trvalý pobyt";
            ObecTrvaly.AlwaysEditable = true;
            ObecTrvaly.DataSource = datasource2;
            Add(ObecTrvaly);

            PostaTrvaly = new AXTextDataField(this, "PostaTrvaly");
            PostaTrvaly.Caption = "Pošta trvalý pobyt";
            PostaTrvaly.AlwaysEditable = true;
            PostaTrvaly.DataSource = datasource2;
            Add(PostaTrvaly);

            ZemeTrvaly = new AXTextDataField(this, "ZemeTrvaly");
            ZemeTrvaly.Caption = "Země trvalý pobyt";
            ZemeTrvaly.AlwaysEditable = true;
            ZemeTrvaly.DataSource = datasource2;
            Add(ZemeTrvaly);

            UliceKontaktni = new AXTextDataField(this, "UliceKontaktni");
            UliceKontaktni.Caption = "Ulice kontaktní adresa";
            UliceKontaktni.AlwaysEditable = true;
            UliceKontaktni.DataSource = datasource2;
            Add(UliceKontaktni);

            CisloDomuKontaktni = new AXTextDataField(this, "CisloDomuKontaktni");
            CisloDomuKontaktni.Caption = "Číslo domu kontaktní adresa";
            CisloDomuKontaktni.AlwaysEditable = true;
            CisloDomuKontaktni.DataSource = datasource2;
            Add(CisloDomuKontaktni);

            CisloDomuOrientacniKontaktni = new AXTextDataField(this, "CisloDomuOrientacniKontaktni");
            CisloDomuOrientacniKontaktni.Caption = "Číslo domu orientační kontaktní adresa";
            CisloDomuOrientacniKontaktni.AlwaysEditable = true;
            CisloDomuOrientacniKontaktni.DataSource = datasource2;
            Add(CisloDomuOrientacniKontaktni);

            PSCKontaktni = new AXTextDataField(this, "PSCKontaktni");
            PSCKontaktni.Caption = "PSČ kontaktní adresa";
            PSCKontaktni.AlwaysEditable = true;
            PSCKontaktni.DataSource = datasource2;
            Add(PSCKontaktni);

            ObecKontaktni = new AXTextDataField(this, "ObecKontaktni");
            ObecKontaktni.Caption = "Obec kontaktní adresa";
            ObecKontaktni.AlwaysEditable = true;
            ObecKontaktni.DataSource = datasource2;
            Add(ObecKontaktni);

            PostaKontaktni = new AXTextDataField(this, "PostaKontaktni");
            PostaKontaktni.Caption = "Pošta kontaktní adresa";
            PostaKontaktni.AlwaysEditable = true;
            PostaKontaktni.DataSource = datasource2;
            Add(PostaKontaktni);

            ZemeKontaktni = new AXTextDataField(this, "ZemeKontaktni");
            ZemeKontaktni.Caption = "Země kontaktní adresa";
            ZemeKontaktni.AlwaysEditable = true;
            ZemeKontaktni.DataSource = datasource2;
            Add(ZemeKontaktni);

            UliceTuzemska = new AXTextDataField(this, "UliceTuzemska");
            UliceTuzemska.Caption = "Ulice tuzemska";
            UliceTuzemska.AlwaysEditable = true;
            UliceTuzemska.DataSource = datasource2;
            Add(UliceTuzemska);

            CisloDomuTuzemska = new AXTextDataField(this, "CisloDomuTuzemska");
            CisloDomuTuzemska.Caption = "Číslo domu tuzemska";
            CisloDomuTuzemska.AlwaysEditable = true;
            CisloDomuTuzemska.DataSource = datasource2;
            Add(CisloDomuTuzemska);

            CisloDomuOrientacniTuzemska = new AXTextDataField(this, "CisloDomuOrientacniTuzemska");
            CisloDomuOrientacniTuzemska.Caption = "Číslo domu orientační tuzemska";
            CisloDomuOrientacniTuzemska.AlwaysEditable = true;
            CisloDomuOrientacniTuzemska.DataSource = datasource2;
            Add(CisloDomuOrientacniTuzemska);

            PSCTuzemska = new AXTextDataField(this, "PSCTuzemska");
            PSCTuzemska.Caption = "PSČ tuzemska";
            PSCTuzemska.AlwaysEditable = true;
            PSCTuzemska.DataSource = datasource2;
            Add(PSCTuzemska);

            ObecTuzemska = new AXTextDataField(this, "ObecTuzemska");
            ObecTuzemska.Caption = "Obec tuzemska";
            ObecTuzemska.AlwaysEditable = true;
            ObecTuzemska.DataSource = datasource2;
            Add(ObecTuzemska);

            PostaTuzemska = new AXTextDataField(this, "PostaTuzemska");
            PostaTuzemska.Caption = "Pošta tuzemska";
            PostaTuzemska.AlwaysEditable = true;
            PostaTuzemska.DataSource = datasource2;
            Add(PostaTuzemska);

            #endregion data zaměstnance
            #region Navigováníí
            PredchazejiciZamestnanec = new AXButtonDataField(this, "PredchazejiciZamestnanec");
            PredchazejiciZamestnanec.Caption = "Předcházející zaměstnanec";
            PredchazejiciZamestnanec.Clicked += PredchazejiciZamestnanec_Clicked;
            PredchazejiciZamestnanec.Enabled = true;
            PredchazejiciZamestnanec.Enabled = false;
            Add(PredchazejiciZamestnanec);
            NasledujiciZamestnanec = new AXButtonDataField(this, "NasledujiciZamestnanec");
            NasledujiciZamestnanec.Caption = "Následující zaměstnanec";
            NasledujiciZamestnanec.Clicked += NasledujiciZamestnanec_Clicked;
            NasledujiciZamestnanec.Enabled = true;
            NasledujiciZamestnanec.Enabled = false;
            Add(NasledujiciZamestnanec);
            #endregion

            ZamestnaniJmeno = new AXTextDataField(this, "ZamestnaniJmeno");
            ZamestnaniJmeno.Caption = "Jméno zaměstnance - zaměstnání";
            ZamestnaniJmeno.AlwaysEditable = true;
            ZamestnaniJmeno.DataSource = datasource2;
            Add(ZamestnaniJmeno);


            ZamestnaniPrijmeni = new AXTextDataField(this, "ZamestnaniPrijmeni");
            ZamestnaniPrijmeni.Caption = "Příjmení zaměstnance - zaměstnání";
            ZamestnaniPrijmeni.AlwaysEditable = true;
            ZamestnaniPrijmeni.DataSource = datasource2;
            Add(ZamestnaniPrijmeni);


            ZamestnaniDatumNastupu = new AXDateTimeDataField(this, "ZamestnaniDatumNastupu");
            ZamestnaniDatumNastupu.Caption = "Datum nástupu zaměstnání";
            ZamestnaniDatumNastupu.AlwaysEditable = true;
            ZamestnaniDatumNastupu.DataSource = datasource2;
            Add(ZamestnaniDatumNastupu);

            ZamestnaniDatumUkonceni = new AXDateTimeDataField(this, "ZamestnaniDatumUkonceni");
            ZamestnaniDatumUkonceni.Caption = "Datum ukončení zaměstnání";
            ZamestnaniDatumUkonceni.AlwaysEditable = true;
            ZamestnaniDatumUkonceni.DataSource = datasource2;
            Add(ZamestnaniDatumUkonceni);

            TypPP = new AXComboEdit(this, "TypPP");
            TypPP.Caption = "Typ PP";
            TypPP.AlwaysEditable = true;
            TypPP.Items.Add("");
            foreach (var item in Enum.GetValues(typeof(TypPracovnihoPomeru)))
                TypPP.Items.Add(item);
            TypPP.Data = null;
            TypPP.DataChanged += TypPP_DataChanged;
            Add(TypPP);

            DuvodNeposkytnuti = new AXComboEdit(this, "DuvodNeposkytnuti");
            DuvodNeposkytnuti.Caption = "Duvod neposkytnutí";
            DuvodNeposkytnuti.AlwaysEditable = true;
            DuvodNeposkytnuti.Items.Add("");
            foreach (var item in Enum.GetValues(typeof(DuvodNeposkytnutiPodpory)))
                DuvodNeposkytnuti.Items.Add(item);
            DuvodNeposkytnuti.DataChanged += DuvodNeposkytnuti_DataChanged;
            Add(DuvodNeposkytnuti);




            DruhZamestnani = new AXComboEdit(this, "DruhZamestnani");
            DruhZamestnani.Caption = "Druh zaměstnání";
            DruhZamestnani.AlwaysEditable = true;
            foreach (var item in Enum.GetValues(typeof(DruhZamestnaniZamestnance)))
                DruhZamestnani.Items.Add(item);
            DruhZamestnani.DataChanged += DruhZamestnani_DataChanged;
            Add(DruhZamestnani);



            DuvodUkonceni = new AXComboEdit(this, "DuvodUkonceni");
            DuvodUkonceni.Caption = "Důvod ukončení";
            DuvodUkonceni.AlwaysEditable = true;
            DuvodUkonceni.DataSource = datasource2;
            DuvodUkonceni.Items.Add("");
            foreach (var item in Enum.GetValues(typeof(DuvodUkonceniZamestnani)))
                DuvodUkonceni.Items.Add(item);
            DuvodUkonceni.DataChanged += DuvodUkonceni_DataChanged;
            Add(DuvodUkonceni);
            MistoVykonu = new AXTextDataField(this, "MistoVykonu");
            MistoVykonu.Caption = "Místo výkonu";
            MistoVykonu.AlwaysEditable = false;
            MistoVykonu.DataSource = datasource2;
            Add(MistoVykonu);




            MalehoRozsahuZamestnaniZamestnanec = new AXCheckBoxControl(this, "MalehoRozsahuZamestnani");
            MalehoRozsahuZamestnaniZamestnanec.Caption = "Zaměstnání malého rozsahu";
            MalehoRozsahuZamestnaniZamestnanec.Enabled = true;
            MalehoRozsahuZamestnaniZamestnanec.AlwaysEditable = true;
            MalehoRozsahuZamestnaniZamestnanec.Checked = false;
            MalehoRozsahuZamestnaniZamestnanec.DataSource = datasource2;
            MalehoRozsahuZamestnaniZamestnanec.DataChanged += MalehoRozsahuZamestnani_DataChanged;

            Add(MalehoRozsahuZamestnaniZamestnanec);

            NaleziOdstupne = new AXCheckBoxControl(this, "NaleziOdstupne");
            NaleziOdstupne.Caption = "Náleží odstupné";
            NaleziOdstupne.Enabled = true;
            NaleziOdstupne.AlwaysEditable = true;
            NaleziOdstupne.Checked = false;
            NaleziOdstupne.DataSource = datasource2;
            NaleziOdstupne.DataChanged += NaleziOdstupne_DataChanged;
            Add(NaleziOdstupne);


            OdstupnePar67Odst1 = new AXTextDataField(this, "OdstupnePar67Odst1");
            OdstupnePar67Odst1.Caption = "Odstupné Par 67 Odstavec 1";
            OdstupnePar67Odst1.AlwaysEditable = true;
            OdstupnePar67Odst1.DataSource = datasource2;
            Add(OdstupnePar67Odst1);

            OdstupnePar67Odst2 = new AXTextDataField(this, "OdstupnePar67Odst2");
            OdstupnePar67Odst2.Caption = "Odstupné Par 67 Odstavec 2";
            OdstupnePar67Odst2.AlwaysEditable = true;
            OdstupnePar67Odst2.DataSource = datasource2;
            Add(OdstupnePar67Odst2);

            Odchodne = new AXTextDataField(this, "Odchodne");
            Odchodne.Caption = "Odchodné";
            Odchodne.AlwaysEditable = true;
            Odchodne.DataSource = datasource2;
            Add(Odchodne);

            Odbytne = new AXTextDataField(this, "Odbytne");
            Odbytne.Caption = "Odbytné";
            Odbytne.AlwaysEditable = true;
            Odbytne.DataSource = datasource2;
            Add(Odbytne);

            VyplacenoVPlneVysi = new AXCheckBoxControl(this, "VyplacenoVPlneVysi");
            VyplacenoVPlneVysi.Caption = "Vyplaceno v plné výši";
            VyplacenoVPlneVysi.Enabled = true;
            VyplacenoVPlneVysi.AlwaysEditable = true;
            VyplacenoVPlneVysi.DataChanged += VyplacenoVPlneVysi_DataChanged;
            VyplacenoVPlneVysi.DataSource = datasource2;
            VyplacenoVPlneVysi.Checked = false;
            Add(VyplacenoVPlneVysi);
            PrumernyVydelek = new AXTextDataField(this, "PrumernyVydelek");
            PrumernyVydelek.Caption = "Průměrný výdělek";
            PrumernyVydelek.AlwaysEditable = true;
            PrumernyVydelek.DataSource = datasource2;
            Add(PrumernyVydelek);


            TabulkaDobaPojistneho = new AXViewerControl(this, "tabulkadobapojistneho");
            TabulkaDobaPojistneho.Caption = "Doba pojistného";
            TabulkaDobaPojistneho.Enabled = true;
            TabulkaDobaPojistneho.AlwaysEditable = true;
            Add(TabulkaDobaPojistneho);

            StatNarozeni = new AXComboEdit(this, "StatNarozeni");
            StatNarozeni.Caption = "Stát narození";
            StatNarozeni.AlwaysEditable = true;

            foreach (ZemeItem item in _zeme)
            {
                StatNarozeni.Items.Add(item);
            }
            StatNarozeni.Data = null;
            StatNarozeni.DataChanged += StatNarozeni_DataChanged;
            Add(StatNarozeni);

            UliceVeStateRezidence = new AXTextDataField(this, "UliceVeStateRezidence");
            UliceVeStateRezidence.Caption = "Ulice ve státě rezidence";
            UliceVeStateRezidence.AlwaysEditable = true;
            UliceVeStateRezidence.DataSource = datasource2;
            Add(UliceVeStateRezidence);

            CisloPopisneVeStateRezidence = new AXTextDataField(this, "CisloPopisneVeStateRezidence");
            CisloPopisneVeStateRezidence.Caption = "Číslo popisné ve státě rezidence";
            CisloPopisneVeStateRezidence.AlwaysEditable = true;
            CisloPopisneVeStateRezidence.DataSource = datasource2;
            Add(CisloPopisneVeStateRezidence);

            CisloOrientacniVeStateRezidence = new AXTextDataField(this, "CisloOrientacniVeStateRezidence");
            CisloOrientacniVeStateRezidence.Caption = "Číslo orientační ve státě rezidence";
            CisloOrientacniVeStateRezidence.AlwaysEditable = true;
            CisloOrientacniVeStateRezidence.DataSource = datasource2;
            Add(CisloOrientacniVeStateRezidence);

            PSCVeStateRezidence = new AXTextDataField(this, "PSCVeStateRezidence");
            PSCVeStateRezidence.Caption = "PSČ ve státě rezidence";
            PSCVeStateRezidence.AlwaysEditable = true;
            PSCVeStateRezidence.DataSource = datasource2;
            Add(PSCVeStateRezidence);

            ObecVeStateRezidence = new AXTextDataField(this, "ObecVeStateRezidence");
            ObecVeStateRezidence.Caption = "Obec ve státě rezidence";
            ObecVeStateRezidence.AlwaysEditable = true;
            ObecVeStateRezidence.DataSource = datasource2;
            Add(ObecVeStateRezidence);

            StatVeStateRezidence = new AXComboEdit(this, "StatVeStateRezidence");
            StatVeStateRezidence.Caption = "Stát ve státě rezidence";
            StatVeStateRezidence.AlwaysEditable = true;

            foreach (ZemeItem item in _zeme)
            {
                StatVeStateRezidence.Items.Add(item);
            }
            StatVeStateRezidence.Data = null;
            StatVeStateRezidence.DataChanged += StatVeStateRezidence_DataChanged;
            Add(StatVeStateRezidence);

            TypDanoveIdentifikace = new AXComboEdit(this, "TypDanoveIdentifikace");
            TypDanoveIdentifikace.Caption = "Typ daňové identifikace";
            TypDanoveIdentifikace.AlwaysEditable = true;
            TypDanoveIdentifikace.Items.Add("");
            foreach (var item in Enum.GetValues(typeof(TypDanoveRezidenceEnum)))
                TypDanoveIdentifikace.Items.Add(item);
            TypDanoveIdentifikace.Data = null;
            TypDanoveIdentifikace.DataChanged += TypDanoveIdentifikace_DataChanged;
            Add(TypDanoveIdentifikace);

            DanovyIdentifikatorVeStateRezidence = new AXTextDataField(this, "DanovyIdentifikatorVeStateRezidence");
            DanovyIdentifikatorVeStateRezidence.Caption = "Daňový identifikátor ve státě rezidence";
            DanovyIdentifikatorVeStateRezidence.AlwaysEditable = true;
            DanovyIdentifikatorVeStateRezidence.DataSource = datasource2;
            Add(DanovyIdentifikatorVeStateRezidence);

            TypDokladu = new AXComboEdit(this, "TypDokladu");
            TypDokladu.Caption = "Typ dokladu";
            TypDokladu.AlwaysEditable = true;
            foreach (var item in Enum.GetValues(typeof(TypDokladuEnum)))
                TypDokladu.Items.Add(item);
            TypDokladu.Data = null;
            TypDokladu.DataChanged += TypDokladu_DataChanged;
            Add(TypDokladu);

            CisloDokladu = new AXTextDataField(this, "CisloDokladu");
            CisloDokladu.Caption = "Číslo dokladu";
            CisloDokladu.AlwaysEditable = true;
            CisloDokladu.DataSource = datasource2;
            Add(CisloDokladu);

            OrganKteryVydalDoklad = new AXTextDataField(this, "OrganKteryVydalDoklad");
            OrganKteryVydalDoklad.Caption = "Orgán, který vydal doklad";
            OrganKteryVydalDoklad.AlwaysEditable = true;
            OrganKteryVydalDoklad.DataSource = datasource2;
            Add(OrganKteryVydalDoklad);

            StatKteryDokladVydal = new AXComboEdit(this, "StatKteryDokladVydal");
            StatKteryDokladVydal.Caption = "Stát který doklad vydal";
            StatKteryDokladVydal.AlwaysEditable = true;

            foreach (ZemeItem item in _zeme)
            {
                StatKteryDokladVydal.Items.Add(item);
            }
            StatKteryDokladVydal.Data = null;
            StatKteryDokladVydal.DataChanged += StatKteryDokladVydal_DataChanged;
            Add(StatKteryDokladVydal);

            IDPPV = new AXTextDataField(this, "IDPPV");
            IDPPV.Caption = "ID PPV";
            IDPPV.AlwaysEditable = true;
            IDPPV.DataSource = datasource2;
            Add(IDPPV);

            OIC = new AXTextDataField(this, "OIC");
            OIC.Caption = "OIČ";
            OIC.AlwaysEditable = true;
            OIC.DataSource = datasource2;
            Add(OIC);

            ZamestnaniUkoncenoSmrti = new AXCheckBoxControl(this, "ZamestnaniUkoncenoSmrti");
            ZamestnaniUkoncenoSmrti.Caption = "Zaměstnání ukončeno smrtí";
            ZamestnaniUkoncenoSmrti.Enabled = true;
            ZamestnaniUkoncenoSmrti.AlwaysEditable = true;
            ZamestnaniUkoncenoSmrti.Checked = false;
            ZamestnaniUkoncenoSmrti.DataSource = datasource2;
            Add(ZamestnaniUkoncenoSmrti);

            ZamestnanecNenastoupil = new AXCheckBoxControl(this, "ZamestnanecNenastoupil");
            ZamestnanecNenastoupil.Caption = "Zaměstnanec nenastoupil";
            ZamestnanecNenastoupil.Enabled = true;
            ZamestnanecNenastoupil.AlwaysEditable = true;
            ZamestnanecNenastoupil.Checked = false;
            ZamestnanecNenastoupil.DataSource = datasource2;
            Add(ZamestnanecNenastoupil);

            VznikZamestnani = new AXDateTimeDataField(this, "VznikZamestnani");
            VznikZamestnani.Caption = "Vznik zaměstnání";
            VznikZamestnani.Data = DateTime.MinValue;
            VznikZamestnani.Enabled = true;
            VznikZamestnani.AlwaysEditable = true;
            VznikZamestnani.DataSource = datasource2;
            Add(VznikZamestnani);

            CZICZE = new AXTextDataField(this, "CZICZE");
            CZICZE.Caption = "CZICZE (postavení v zaměstnání)";
            CZICZE.AlwaysEditable = true;
            CZICZE.DataSource = datasource2;
            Add(CZICZE);

            CZISCO = new AXTextDataField(this, "CZISCO");
            CZISCO.Caption = "CZISCO (profese)";
            CZISCO.AlwaysEditable = true;
            CZISCO.DataSource = datasource2;
            Add(CZISCO);

            PracovniRezim = new AXComboEdit(this, "PracovniRezim");
            PracovniRezim.Caption = "Pracovní režim";
            PracovniRezim.AlwaysEditable = true;
            PracovniRezim.Items.Add("");
            foreach (var item in Enum.GetValues(typeof(PracovniRezimEnum)))
                PracovniRezim.Items.Add(item);
            PracovniRezim.DataChanged += PracovniRezim_DataChanged;
            Add(PracovniRezim);

            NepretrzityProvoz = new AXCheckBoxControl(this, "NepretrzityProvoz");
            NepretrzityProvoz.Caption = "Nepřetržitý provoz";
            NepretrzityProvoz.Enabled = true;
            NepretrzityProvoz.AlwaysEditable = true;
            NepretrzityProvoz.Checked = false;
            NepretrzityProvoz.DataSource = datasource2;
            Add(NepretrzityProvoz);

            PraceProbihaPrevazne = new AXComboEdit(this, "PraceProbihaPrevazne");
            PraceProbihaPrevazne.Caption = "Práce probíhá převážně";
            PraceProbihaPrevazne.AlwaysEditable = true;
            PraceProbihaPrevazne.Items.Add("");
            foreach (var item in Enum.GetValues(typeof(PraceProbihaPrevazneEnum)))
                PraceProbihaPrevazne.Items.Add(item);
            PraceProbihaPrevazne.DataChanged += PraceProbihaPrevazne_DataChanged;
            PraceProbihaPrevazne.Data = null;
            Add(PraceProbihaPrevazne);

            NazevPozice = new AXTextDataField(this, "NazevPozice");
            NazevPozice.Caption = "Název pozice";
            NazevPozice.AlwaysEditable = true;
            NazevPozice.DataSource = datasource2;
            Add(NazevPozice);


            KategorizaceRizika = new AXComboEdit(this, "KategorizaceRizika");
            KategorizaceRizika.Caption = "Kategorizace rizika";
            KategorizaceRizika.AlwaysEditable = true;
            KategorizaceRizika.Items.Add("");
            foreach (var item in Enum.GetValues(typeof(KategorizaceRizikaEnum)))
                KategorizaceRizika.Items.Add(item);
            KategorizaceRizika.Data = null;
            KategorizaceRizika.DataChanged += KategorizaceRizika_DataChanged;
            Add(KategorizaceRizika);


            CizNositelPoj_Info = new AXTextDataField(this, "CizNositelPoj_Info");
            CizNositelPoj_Info.Caption = "Cizozemský nositel pojištění - info";
            CizNositelPoj_Info.AlwaysEditable = true;
            CizNositelPoj_Info.DataSource = datasource2;
            Add(CizNositelPoj_Info);

            CizNositelPoj_Nazev = new AXTextDataField(this, "CizNositelPoj_Nazev");
            CizNositelPoj_Nazev.Caption = "Cizozemský nositel pojištění - název";
            CizNositelPoj_Nazev.AlwaysEditable = true;
            CizNositelPoj_Nazev.DataSource = datasource2;
            Add(CizNositelPoj_Nazev);

            CizNositel_Ulice = new AXTextDataField(this, "CizNositel_Ulice");
            CizNositel_Ulice.Caption = "Cizozemský nositel - ulice";
            CizNositel_Ulice.AlwaysEditable = true;
            CizNositel_Ulice.DataSource = datasource2;
            Add(CizNositel_Ulice);

            CizNositel_CisloPopisne = new AXTextDataField(this, "CizNositel_CisloPopisne");
            CizNositel_CisloPopisne.Caption = "Cizozemský nositel - číslo popisné";
            CizNositel_CisloPopisne.AlwaysEditable = true;
            CizNositel_CisloPopisne.DataSource = datasource2;
            Add(CizNositel_CisloPopisne);

            CizNositel_CisloOrientacni = new AXTextDataField(this, "CizNositel_CisloOrientacni");
            CizNositel_CisloOrientacni.Caption = "Cizozemský nositel - číslo orientační";
            CizNositel_CisloOrientacni.AlwaysEditable = true;
            CizNositel_CisloOrientacni.DataSource = datasource2;
            Add(CizNositel_CisloOrientacni);

            CizNositel_PSC = new AXTextDataField(this, "CizNositel_PSC");
            CizNositel_PSC.Caption = "Cizozemský nositel - PSČ";
            CizNositel_PSC.AlwaysEditable = true;
            CizNositel_PSC.DataSource = datasource2;
            Add(CizNositel_PSC);

            CizNositel_Obec = new AXTextDataField(this, "CizNositel_Obec");
            CizNositel_Obec.Caption = "Cizozemský nositel - obec";
            CizNositel_Obec.AlwaysEditable = true;
            CizNositel_Obec.DataSource = datasource2;
            Add(CizNositel_Obec);

            CizNositel_Stat = new AXComboEdit(this, "CizNositel_Stat");
            CizNositel_Stat.Caption = "Cizozemský nositel - stát";
            CizNositel_Stat.AlwaysEditable = true;

            foreach (ZemeItem item in _zeme)
            {
                CizNositel_Stat.Items.Add(item);
            }
            CizNositel_Stat.Data = null;
            CizNositel_Stat.DataChanged += CizNositel_Stat_DataChanged;
            Add(CizNositel_Stat);

            CizNositel_CisloPojisteni = new AXTextDataField(this, "CizNositel_CisloPojisteni");
            CizNositel_CisloPojisteni.Caption = "Cizozemský nositel - číslo pojištění";
            CizNositel_CisloPojisteni.AlwaysEditable = true;
            CizNositel_CisloPojisteni.DataSource = datasource2;
            Add(CizNositel_CisloPojisteni);


            PredcasnyDuchod = new AXCheckBoxControl(this, "PredcasnyDuchod");
            PredcasnyDuchod.Caption = "Předčasný důchod";
            PredcasnyDuchod.Enabled = true;
            PredcasnyDuchod.AlwaysEditable = true;
            PredcasnyDuchod.Checked = false;
            PredcasnyDuchod.DataSource = datasource2;
            Add(PredcasnyDuchod);


            SoucasnyOrganNemPoj = new AXTextDataField(this, "SoucasnyOrganNemPoj");
            SoucasnyOrganNemPoj.Caption = "Současný orgán nemocenského pojištění";
            SoucasnyOrganNemPoj.AlwaysEditable = true;
            SoucasnyOrganNemPoj.DataSource = datasource2;
            Add(SoucasnyOrganNemPoj);

            PredchoziOrganNemPoj = new AXTextDataField(this, "PredchoziOrganNemPoj");
            PredchoziOrganNemPoj.Caption = "Předchozí orgán nemocenského pojištění";
            PredchoziOrganNemPoj.AlwaysEditable = true;
            PredchoziOrganNemPoj.DataSource = datasource2;
            Add(PredchoziOrganNemPoj);

            DržitelKartyZTP = new AXCheckBoxControl(this, "DrzitelKartyZTP");
            DržitelKartyZTP.Caption = "Držitel karty ZTP";
            DržitelKartyZTP.Enabled = true;
            DržitelKartyZTP.AlwaysEditable = true;
            DržitelKartyZTP.Checked = false;
            DržitelKartyZTP.DataSource = datasource2;
            Add(DržitelKartyZTP);

            ZdravotniOmezeni = new AXComboEdit(this, "ZdravotniOmezeni");
            ZdravotniOmezeni.Caption = "Druh Zdravotního omezení";
            ZdravotniOmezeni.AlwaysEditable = true;
            foreach (var item in Enum.GetValues(typeof(ZdravotniPostizeniEnum)))
                ZdravotniOmezeni.Items.Add(item);
            ZdravotniOmezeni.Data = null;
            ZdravotniOmezeni.DataChanged += ZdravotniOmezeni_DataChanged;
            Add(ZdravotniOmezeni);


            ZdravOmezeniOd = new AXDateTimeDataField(this, "ZdravOmezeniOd");
            ZdravOmezeniOd.Caption = "Zdravotní omezení od";
            ZdravOmezeniOd.Data = DateTime.MinValue;
            ZdravOmezeniOd.Enabled = true;
            ZdravOmezeniOd.AlwaysEditable = true;
            ZdravOmezeniOd.DataSource = datasource2;
            Add(ZdravOmezeniOd);


            ZdravOmezeniDo = new AXDateTimeDataField(this, "ZdravOmezeniDo");
            ZdravOmezeniDo.Caption = "Zdravotní omezení do";
            ZdravOmezeniDo.Data = DateTime.MinValue;
            ZdravOmezeniDo.Enabled = true;
            ZdravOmezeniDo.AlwaysEditable = true;
            ZdravOmezeniDo.DataSource = datasource2;
            Add(ZdravOmezeniDo);


            VolnyPristupNaTrhPrace = new AXCheckBoxControl(this, "VolnyPristupNaTrhPrace");
            VolnyPristupNaTrhPrace.Caption = "Volný přístup na trh práce";
            VolnyPristupNaTrhPrace.Enabled = true;
            VolnyPristupNaTrhPrace.AlwaysEditable = true;
            VolnyPristupNaTrhPrace.Checked = false;
            VolnyPristupNaTrhPrace.DataSource = datasource2;
            Add(VolnyPristupNaTrhPrace);

            DruhPracovnihoOpravneni = new AXComboEdit(this, "DruhPracovnihoOpravneni");
            DruhPracovnihoOpravneni.Caption = "Druh pracovního oprávnění";
            DruhPracovnihoOpravneni.AlwaysEditable = true;
            DruhPracovnihoOpravneni.Items.Add("");
            foreach (var item in Enum.GetValues(typeof(DruhPracovnihoOpravneniEnum)))
                DruhPracovnihoOpravneni.Items.Add(item);
            DruhPracovnihoOpravneni.Data = null;
            DruhPracovnihoOpravneni.DataChanged += DruhPracovnihoOpravneni_DataChanged;
            Add(DruhPracovnihoOpravneni);



            DuvodProVolnyPristup = new AXComboEdit(this, "DuvodProVolnyPristup");
            DuvodProVolnyPristup.Caption = "Důvod pro volný přístup";
            DuvodProVolnyPristup.AlwaysEditable = true;
            DuvodProVolnyPristup.Items.Add("");
            foreach (var item in Enum.GetValues(typeof(DuvodProVolnyPristupNaTrhPraceEnum)))
                DuvodProVolnyPristup.Items.Add(item);
            DuvodProVolnyPristup.Data = null;
            DuvodProVolnyPristup.DataChanged += DuvodProVolnyPristup_DataChanged;
            Add(DuvodProVolnyPristup);



            VydalaKrajskaPobocka = new AXComboEdit(this, "VydalaKrajskaPobocka");
            VydalaKrajskaPobocka.Caption = "Vydala krajská pobočka";
            VydalaKrajskaPobocka.AlwaysEditable = true;

            foreach (var item in Enum.GetValues(typeof(KrajskaPobockaEnum)))
            {
                VydalaKrajskaPobocka.Items.Add(item);
            }
            VydalaKrajskaPobocka.Data = null;
            VydalaKrajskaPobocka.DataChanged += VydalaKrajskaPobocka_DataChanged;
            Add(VydalaKrajskaPobocka);

            IdentifikatorPracOpravneni = new AXTextDataField(this, "IdentifikatorPracOpravneni");
            IdentifikatorPracOpravneni.Caption = "Identifikátor pracovního oprávnění";
            IdentifikatorPracOpravneni.AlwaysEditable = true;
            IdentifikatorPracOpravneni.DataSource = datasource2;
            Add(IdentifikatorPracOpravneni);


            TrvaniOpravneniOd = new AXDateTimeDataField(this, "TrvaniOpravneniOd");
            TrvaniOpravneniOd.Caption = "Trvání oprávnění od";
            TrvaniOpravneniOd.Data = DateTime.MinValue;
            TrvaniOpravneniOd.Enabled = true;
            TrvaniOpravneniOd.AlwaysEditable = true;
            TrvaniOpravneniOd.DataSource = datasource2;
            Add(TrvaniOpravneniOd);


            TrvaniOpravneniDo = new AXDateTimeDataField(this, "TrvaniOpravneniDo");
            TrvaniOpravneniDo.Caption = "Trvání oprávnění do";
            TrvaniOpravneniDo.Data = DateTime.MinValue;
            TrvaniOpravneniDo.Enabled = true;
            TrvaniOpravneniDo.AlwaysEditable = true;
            TrvaniOpravneniDo.DataSource = datasource2;
            Add(TrvaniOpravneniDo);



            PrislusnostKCizimStatPredpisum = new AXCheckBoxControl(this, "PrislusnostKCizimStatPredpisum");
            PrislusnostKCizimStatPredpisum.Caption = "Příslušnost k cizím státním předpisům";
            PrislusnostKCizimStatPredpisum.Enabled = true;
            PrislusnostKCizimStatPredpisum.AlwaysEditable = true;
            PrislusnostKCizimStatPredpisum.Checked = false;
            PrislusnostKCizimStatPredpisum.DataSource = datasource2;
            Add(PrislusnostKCizimStatPredpisum);

            StatPrislusnostiKCizimStatPredpisum = new AXComboEdit(this, "KodStatuPrislusnostiKCizimStatPredpisum");
            StatPrislusnostiKCizimStatPredpisum.Caption = "Kód státu příslušnosti k cizím státním předpisům";
            StatPrislusnostiKCizimStatPredpisum.AlwaysEditable = true;

            foreach (ZemeItem item in _zeme)
            {
                StatPrislusnostiKCizimStatPredpisum.Items.Add(item);
            }
            StatPrislusnostiKCizimStatPredpisum.Data = null;
            StatPrislusnostiKCizimStatPredpisum.DataChanged += StatPrislusnostiKCizimStatPredpisum_DataChanged;
            Add(StatPrislusnostiKCizimStatPredpisum);

            PozivatelStarDuchoduSNizsimVekem = new AXCheckBoxControl(this, "PozivatelStarDuchoduSNizsimVekem");
            PozivatelStarDuchoduSNizsimVekem.Caption = "Poživatel starobního důchodu s nižším věkem";
            PozivatelStarDuchoduSNizsimVekem.Enabled = true;
            PozivatelStarDuchoduSNizsimVekem.AlwaysEditable = true;
            PozivatelStarDuchoduSNizsimVekem.Checked = false;
            PozivatelStarDuchoduSNizsimVekem.DataSource = datasource2;
            Add(PozivatelStarDuchoduSNizsimVekem);
            #endregion Zaměstnanec

            PriZmeneVarianty();
        }


        #endregion
    }
}
