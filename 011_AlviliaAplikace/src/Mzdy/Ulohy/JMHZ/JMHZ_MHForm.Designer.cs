using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        protected override void Init()
        {
            base.Init();
            this.ReadOnly = false;
            datasourceHlavicka = new AXDataObjectDataSource(this, "ds");
            datasourceHlavicka.Data = Hlavicka;
            datasourceFormularOsob = new AXDataObjectDataSource(this, "dsFormularOsob");
            datasourceFormularOsob.Data = FormulareBezPriznaku;
            UcetniRok.DejAktualniRok(this.DatovyProstor.Session);
            Rok = new AXSpinControl(this, "Rok");
            Rok.Data = AktualniRok.ToString();
            Rok.Caption = "Rok";
            Rok.AlwaysEditable = true;
            Rok.DataChanged += Obdobi_DataChanged;
            Add((IComponent)Rok);
            Mesic = new AXSpinControl(this, "Mesic");
            Mesic.Data = AktualniMesic.ToString();
            Mesic.MinValue = 1;
            Mesic.MaxValue = 12;
            Mesic.Caption = "Měsíc";
            Mesic.AlwaysEditable = true;
            Mesic.DataChanged += Obdobi_DataChanged;
            Add((IComponent)Mesic);
            datumOdeslani = new AXDateTimeDataField(this, "DatumOdeslani")
            {
                Caption = "Datum odeslání"
            };
            datumOdeslani.Data = DateTime.Today;
            datumOdeslani.Enabled = true;
            datumOdeslani.AlwaysEditable = true;
            Add((IComponent)datumOdeslani);
            buttonExportToXML = new AXButtonDataField(this, "ExportToXML")
            {
                Caption = "Export do XML"
            };
            buttonExportToXML.Clicked += ButtonExport_Clicked;
            buttonExportToXML.Enabled = true;
            Add((IComponent)buttonExportToXML);
            odeslatPresVREP = new AXButtonDataField(this, "OdeslatPresVREP")
            {
                Caption = "Odeslat přes VREP"
            };
            odeslatPresVREP.Clicked += OdeslatPresVREP_Clicked;
            odeslatPresVREP.Enabled = false;
            Add((IComponent)odeslatPresVREP);
            odeslatPresDS = new AXButtonDataField(this, "OdeslatPresDS")
            {
                Caption = "Odeslat přes DS"
            };
            odeslatPresDS.Clicked += ButtonOdeslat_Clicked;
            odeslatPresDS.Enabled = false;
            Add((IComponent)odeslatPresDS);
            dotazNaVysledekPresVREP = new AXButtonDataField(this, "DotazNaVysledekPresVREP")
            {
                Caption = "Dotaz na výsledek"
            };
            dotazNaVysledekPresVREP.Clicked += DotazNaVysledekJmhzPresVREP_Clicked;
            dotazNaVysledekPresVREP.Enabled = true;
            Add((IComponent)dotazNaVysledekPresVREP);
            dotazNaVysledekPresDS = new AXButtonDataField(this, "DotazNaVysledekPresDS")
            {
                Caption = "Dotaz přes DS"
            };
            dotazNaVysledekPresDS.Clicked += DotazNaVysledekPresDS_Clicked;
            dotazNaVysledekPresDS.Enabled = true;
            Add((IComponent)dotazNaVysledekPresDS);
            NazevSouboru = new AXTextDataField(this, "cesta")
            {
                Caption = "Cesta k souboru"
            };
			NazevSouboru.LinkOpened += NazevSouboru_LinkOpened;
			Add((IComponent)NazevSouboru);

            Podminky.PridejPodminku<Zamestnanec>(
                            jmeno: "Zamestnanec",
                            vyraz: "Zamestnanec",
                            popisek: "Zaměstnanec",
                            varianta: VariantaPodminkySestavyEnum.Where
                        );

            if (this.DataSpace != null)
            {
                NazevSouboru.Data = this.DataSpace.Session.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).Select(x => x.Cesta).FirstOrDefault();
            }

            Ossz = new AXTextDataField(this, "OSSZ")
            {
                Caption = "Okresní správa sociálního zabezpečení"
            };
            Ossz.AlwaysEditable = true;
            Ossz.DataSource = datasourceHlavicka;
            Add((IComponent)Ossz);
            Kod = new AXTextDataField(this, "Kod")
            {
                Caption = "Kód OSSZ"
            };
            Kod.AlwaysEditable = true;
            Kod.DataSource = datasourceHlavicka;
            Add((IComponent)Kod);

            IDPodani = new AXTextDataField(this, "IDPodani")
            {
                Caption = "ID podání"
            };
            IDPodani.AlwaysEditable = true;
            IDPodani.DataSource = datasourceHlavicka;
            Add((IComponent)IDPodani);

            TypPodani = new AXComboEdit(this, "TypPP");
            TypPodani.Caption = "Typ PP";
            TypPodani.AlwaysEditable = false;
            TypPodani.Enabled = false;
            var enumValues6 = Enum.GetValues(typeof(JMHZTypPodaniEnum));
            foreach (var enumValue in enumValues6)
            {
                TypPodani.Items.Add(enumValue);
            }
            TypPodani.SelectedIndex = 0;
            TypPodani.DataChanged += TypPodani_DataChanged;
            Add((IComponent)TypPodani);

            DenVyplaty = new AXSpinControl(this, "DenVyplaty");
            DenVyplaty.Data = DateTime.Now.Day.ToString();
            DenVyplaty.Caption = "Den výplaty";
            DenVyplaty.AlwaysEditable = true;
            DenVyplaty.DataSource = datasourceHlavicka;
            Add((IComponent)DenVyplaty);

            Nazev1 = new AXTextDataField(this, "Nazev1")
            {
                Caption = "Název 1"
            };
            Nazev1.AlwaysEditable = true;
            Nazev1.DataSource = datasourceHlavicka;
            Add((IComponent)Nazev1);
            Nazev2 = new AXTextDataField(this, "Nazev2")
            {
                Caption = "Název 2"
            };
            Nazev2.AlwaysEditable = true;
            Nazev2.DataSource = datasourceHlavicka;
            Add((IComponent)Nazev2);

            Ulice = new AXTextDataField(this, "Ulice")
            {
                Caption = "Ulice"
            };
            Ulice.AlwaysEditable = true;
            Ulice.DataSource = datasourceHlavicka;
            Add((IComponent)Ulice);
            Cislo = new AXTextDataField(this, "Cislo")
            {
                Caption = "Číslo"
            };
            Cislo.AlwaysEditable = true;
            Cislo.DataSource = datasourceHlavicka;
            Add((IComponent)Cislo);
            Psc = new AXTextDataField(this, "Psc")
            {
                Caption = "Psč"
            };
            Psc.AlwaysEditable = true;
            Psc.DataSource = datasourceHlavicka;
            Add((IComponent)Psc);
            Mesto = new AXTextDataField(this, "Mesto")
            {
                Caption = "Město"
            };
            Mesto.AlwaysEditable = true;
            Mesto.DataSource = datasourceHlavicka;
            Add((IComponent)Mesto);
            Stat = new AXTextDataField(this, "Stat")
            {
                Caption = "Stát"
            };
            Stat.AlwaysEditable = true;
            Stat.DataSource = datasourceHlavicka;
            Add((IComponent)Stat);

            VS = new AXTextDataField(this, "VS")
            {
                Caption = "Variabilní činnost"
            };
            VS.AlwaysEditable = true;
            VS.DataSource = datasourceHlavicka;
            Add((IComponent)VS);

            KodSazby = new AXSpinControl(this, "KodSazby");
            KodSazby.Data = "1";
            KodSazby.Caption = "Kód sazby";
            KodSazby.DataSource = datasourceHlavicka;
            KodSazby.AlwaysEditable = true;
            Add((IComponent)KodSazby);

            PocetZamestnancu = new AXTextDataField(this, "PocetZamestnancu")
            {
                Caption = "Počet zaměstnanců"
            };
            PocetZamestnancu.AlwaysEditable = true;
            PocetZamestnancu.DataSource = datasourceHlavicka;
            Add((IComponent)PocetZamestnancu);

            Ico = new AXTextDataField(this, "Ico")
            {
                Caption = "IČO"
            };
            Ico.AlwaysEditable = true;
            Ico.DataSource = datasourceHlavicka;
            Add((IComponent)Ico);

            DenPlatby = new AXDateTimeDataField(this, "DenPlatby")
            {
                Caption = "Den Platby"
            };
            DenPlatby.Enabled = true;
            DenPlatby.AlwaysEditable = true;
            DenPlatby.DataSource = datasourceHlavicka;
            Add((IComponent)DenPlatby);

            DatumSestaveni = new AXDateTimeDataField(this, "DatumSestaveni")
            {
                Caption = "Datum sestavení"
            };
            DatumSestaveni.Data = DateTime.Today;
            DatumSestaveni.Enabled = true;
            DatumSestaveni.AlwaysEditable = true;
            Add((IComponent)DatumSestaveni);
            BankovniUcet = new AXTextDataField(this, "BankovniUcet")
            {
                Caption = "Bankovní účet"
            };
            BankovniUcet.AlwaysEditable = true;
            BankovniUcet.DataSource = datasourceHlavicka;
            Add((IComponent)BankovniUcet);
            Jmeno = new AXTextDataField(this, "Jmeno")
            {
                Caption = "Jméno"
            };
            Jmeno.AlwaysEditable = true;
            Jmeno.DataSource = datasourceHlavicka;
            Add((IComponent)Jmeno);
            Prijmeni = new AXTextDataField(this, "Prijmeni")
            {
                Caption = "Příjmení"
            };
            Prijmeni.AlwaysEditable = true;
            Prijmeni.DataSource = datasourceHlavicka;
            Add((IComponent)Prijmeni);
            Telefon = new AXTextDataField(this, "Telefon")
            {
                Caption = "Telefon"
            };
            Telefon.AlwaysEditable = true;
            Telefon.DataSource = datasourceHlavicka;
            Add((IComponent)Telefon);
            Email = new AXTextDataField(this, "Email")
            {
                Caption = "Email"
            };
            Email.AlwaysEditable = true;
            Email.DataSource = datasourceHlavicka;
            Add((IComponent)Email);

            buttonUloz = new AXButtonDataField(this, "Uloz")
            {
                Caption = "Ulož"
            };
            buttonUloz.Clicked += ButtonUloz_Clicked;
            buttonUloz.Enabled = true;
            Add((IComponent)buttonUloz);


            TabulkaPojistne = new AXViewerControl(this, "tabulkapojistne")
            {
                Caption = "Pojistné"
            };
            TabulkaPojistne.Enabled = true;
            Add((IComponent)TabulkaPojistne);

            txtZaklad = new AXTextDataField(this, "txtZaklad")
            {
                Caption = "Základ pojistného"
            };
            txtZaklad.AlwaysEditable = true;
            txtZaklad.DataMemberInfo = typeof(decimal);
            txtZaklad.Data = 0;
            Add((IComponent)txtZaklad);

            txtPojistneFirma = new AXTextDataField(this, "txtPojistneFirma")
            {
                Caption = "Pojistné firma"
            };
            txtPojistneFirma.AlwaysEditable = true;
            txtPojistneFirma.DataMemberInfo = typeof(decimal);
            txtPojistneFirma.Data = Decimal.Zero;
            Add((IComponent)txtPojistneFirma);

            txtPojistneZamestnanec = new AXTextDataField(this, "txtPojistneZamestnanec")
            {
                Caption = "Pojistné zaměstnanec"
            };
            txtPojistneZamestnanec.AlwaysEditable = true;
            txtPojistneZamestnanec.DataMemberInfo = typeof(decimal);
            txtPojistneZamestnanec.Data = Decimal.Zero;
            Add((IComponent)txtPojistneZamestnanec);

            txtSleva5Pocet = new AXTextDataField(this, "txtSleva5Pocet")
            {
                Caption = "Počet zam. sleva 5%"
            };
            txtSleva5Pocet.AlwaysEditable = true;
            txtSleva5Pocet.DataMemberInfo = typeof(int);
            txtSleva5Pocet.Data = 0;
            Add((IComponent)txtSleva5Pocet);

            txtSleva5Zaklad = new AXTextDataField(this, "txtSleva5Zaklad")
            {
                Caption = "Základ sleva 5%"
            };
            txtSleva5Zaklad.AlwaysEditable = true;
            txtSleva5Zaklad.DataMemberInfo = typeof(decimal);
            txtSleva5Zaklad.Data = 0;
            Add((IComponent)txtSleva5Zaklad);

            txtSleva5Castka = new AXTextDataField(this, "txtSleva5Castka")
            {
                Caption = "Částka sleva 5%"
            };
            txtSleva5Castka.AlwaysEditable = true;
            txtSleva5Castka.DataMemberInfo = typeof(decimal);
            txtSleva5Castka.Data = 0;
            Add((IComponent)txtSleva5Castka);

            txtSlevaDuchPocet = new AXTextDataField(this, "txtSlevaDuchPocet")
            {
                Caption = "Počet zam. sleva 6.5%"
            };
            txtSlevaDuchPocet.AlwaysEditable = true;
            txtSlevaDuchPocet.DataMemberInfo = typeof(int);
            txtSlevaDuchPocet.Data = 0;
            Add((IComponent)txtSlevaDuchPocet);

            txtSlevaDuchZaklad2 = new AXTextDataField(this, "txtSlevaDuchZaklad2")
            {
                Caption = "Základ sleva 6.5%"
            };
            txtSlevaDuchZaklad2.AlwaysEditable = true;
            txtSlevaDuchZaklad2.DataMemberInfo = typeof(decimal);
            txtSlevaDuchZaklad2.Data = 0;
            Add((IComponent)txtSlevaDuchZaklad2);

            txtSlevaDuchCastka = new AXTextDataField(this, "txtSlevaDuchCastka")
            {
                Caption = "Částka sleva 6.5%"
            };
            txtSlevaDuchCastka.AlwaysEditable = true;
            txtSlevaDuchCastka.DataMemberInfo = typeof(decimal);
            txtSlevaDuchCastka.Data = 0;
            Add((IComponent)txtSlevaDuchCastka);

            txtPojistneCelkem = new AXTextDataField(this, "txtPojistneCelkem")
            {
                Caption = "Pojistné celkem po slevě"
            };
            txtPojistneCelkem.AlwaysEditable = true;
            txtPojistneCelkem.DataMemberInfo = typeof(decimal);
            txtPojistneCelkem.Data = 0;
            Add((IComponent)txtPojistneCelkem);

            datasourceDanUdajeMesic = new AXDataObjectDataSource(this, "dsDanUdajeMesic");
            datasourceDanUdajeMesic.Data = Souhrn.DanUdajeMesic;
            datasourceDanUdajeRok = new AXDataObjectDataSource(this, "dsDanUdajeRok");
            datasourceDanUdajeRok.Data = Souhrn.DanUdajeRok;
            datasourceZamestnavatelUdajeRok = new AXDataObjectDataSource(this, "dsZamestnavatelUdajeRok");
            datasourceZamestnavatelUdajeRok.Data = Souhrn.ZamestnavatelUdajeRok;
            datasourceSpecifickaSkutecnost = new AXDataObjectDataSource(this, "dsSpecifickaSkutecnost");
            datasourceSpecifickaSkutecnost.Data = Souhrn.SpecifickaSkutecnost;
            datasourceSpecifickaSkutecnost.Enabled = false;

            danZalohaPoSleve = new AXTextDataField(this, "danZalohaPoSleve")
            {
                Caption = "Daň záloha po slevě"
            };
            danZalohaPoSleve.AlwaysEditable = true;
            danZalohaPoSleve.DataSource = datasourceDanUdajeMesic;
            danZalohaPoSleve.DataMemberInfo = typeof(decimal);
            danZalohaPoSleve.Mask = "n0";
            Add((IComponent)danZalohaPoSleve);

            danBonus = new AXTextDataField(this, "danBonus")
            {
                Caption = "Daňový bonus"
            };
            danBonus.AlwaysEditable = true;
            danBonus.DataSource = datasourceDanUdajeMesic;
            danBonus.DataMemberInfo = typeof(decimal);
            danBonus.Mask = "n0";
            Add((IComponent)danBonus);

            chkZahrnoutRocniDanoveUdaje = new AXCheckBoxControl(this, "ZahrnoutDoHlaseni")
            {
                Caption = "Zahrnout do hlášení"
            };
            chkZahrnoutRocniDanoveUdaje.AlwaysEditable = true;
            chkZahrnoutRocniDanoveUdaje.Data = false;
            chkZahrnoutRocniDanoveUdaje.DataSource = datasourceDanUdajeRok;
            Add((IComponent)chkZahrnoutRocniDanoveUdaje);

            danPreplatek = new AXTextDataField(this, "danPreplatek")
            {
                Caption = "Daňový přeplatek"
            };
            danPreplatek.AlwaysEditable = true;
            danPreplatek.DataSource = datasourceDanUdajeRok;
            danPreplatek.DataMemberInfo = typeof(decimal);
            danPreplatek.Mask = "n0";
            Add((IComponent)danPreplatek);

            danBonusDoplatek = new AXTextDataField(this, "danBonusDoplatek")
            {
                Caption = "Doplatek daňového bonusu"
            };
            danBonusDoplatek.AlwaysEditable = true;
            danBonusDoplatek.DataSource = datasourceDanUdajeRok;
            danBonusDoplatek.DataMemberInfo = typeof(decimal);
            danBonusDoplatek.Mask = "n0";
            Add((IComponent)danBonusDoplatek);

            podilZamZTP = new AXTextDataField(this, "podilZamZTP")
            {
                Caption = "Podíl zaměstnanců ZTP"
            };
            podilZamZTP.AlwaysEditable = true;
            podilZamZTP.DataSource = datasourceZamestnavatelUdajeRok;
            podilZamZTP.DataMemberInfo = typeof(decimal);
            podilZamZTP.Mask = "n2";
            podilZamZTP.Enabled = false;
            Add((IComponent)podilZamZTP);

            zecPocetPrepRok = new AXTextDataField(this, "zecPocetPrepRok")
            {
                Caption = "Přepočtený počet zaměstnanců"
            };
            zecPocetPrepRok.AlwaysEditable = true;
            zecPocetPrepRok.DataSource = datasourceZamestnavatelUdajeRok;
            zecPocetPrepRok.DataMemberInfo = typeof(decimal);
            zecPocetPrepRok.Mask = "n2";
            zecPocetPrepRok.Enabled = false;
            Add((IComponent)zecPocetPrepRok);

            zecPocetPrepOzpRok = new AXTextDataField(this, "zecPocetPrepOzpRok")
            {
                Caption = "Přepočtený počet OZP"
            };
            zecPocetPrepOzpRok.AlwaysEditable = true;
            zecPocetPrepOzpRok.DataSource = datasourceZamestnavatelUdajeRok;
            zecPocetPrepOzpRok.DataMemberInfo = typeof(decimal);
            zecPocetPrepOzpRok.Mask = "n2";
            zecPocetPrepOzpRok.Enabled = false;
            Add((IComponent)zecPocetPrepOzpRok);

            kolektivniSmlouva = new AXComboEdit(this, "kolektivniSmlouva");
            kolektivniSmlouva.Caption = "Kolektivní smlouva";
            kolektivniSmlouva.AlwaysEditable = true;
            var enumValues7 = Enum.GetValues(typeof(TypKolektivniSmlouvyEnum));
            foreach (var enumValue in enumValues7)
            {
                kolektivniSmlouva.Items.Add(enumValue);
            }
            kolektivniSmlouva.DataChanged += (s, e) => {
                if (Souhrn.ZamestnavatelUdajeRok.KolektivniSmlouvy.Count == 0)
                {
                    Souhrn.ZamestnavatelUdajeRok.KolektivniSmlouvy.Add(new KolektivniSmlouvaDto());
                }
                Souhrn.ZamestnavatelUdajeRok.KolektivniSmlouvy[0].TypKolektSmlouvy = (TypKolektivniSmlouvyEnum?)kolektivniSmlouva.Data;
            };
            kolektivniSmlouva.Enabled = false;
            Add((IComponent)kolektivniSmlouva);

            formaVlastnictvi = new AXComboEdit(this, "formaVlastnictvi");
            formaVlastnictvi.Caption = "Forma vlastnictví";
            formaVlastnictvi.AlwaysEditable = false;
            formaVlastnictvi.DataSource = datasourceZamestnavatelUdajeRok;
            var enumValues8 = Enum.GetValues(typeof(FormaVlastnictviEnum));
            foreach (var enumValue in enumValues8)
            {
                formaVlastnictvi.Items.Add(enumValue);
            }
            formaVlastnictvi.DataChanged += (s, e) => {
                Souhrn.ZamestnavatelUdajeRok.FormaVlastnictvi = (FormaVlastnictviEnum?)formaVlastnictvi.Data;
            };
            formaVlastnictvi.Enabled = false;
            Add((IComponent)formaVlastnictvi);

            typSpecSkutecnosti = new AXComboEdit(this, "Typ");
            typSpecSkutecnosti.Caption = "Typ specifické skutečnosti";
            typSpecSkutecnosti.AlwaysEditable = false;
            typSpecSkutecnosti.DataSource = datasourceSpecifickaSkutecnost;
            typSpecSkutecnosti.Enabled = false;
            Add((IComponent)typSpecSkutecnosti);

            datumSpecSkutecnosti = new AXDateTimeDataField(this, "Datum")
            {
                Caption = "Datum specifické skutečnosti",
                AlwaysEditable = false,
                DataSource = datasourceSpecifickaSkutecnost,
                Enabled = false
            };
            Add((IComponent)datumSpecSkutecnosti);

            InicializujFormulareOsobDataSource();
            InicializujFormulareOsobControls();
        }
    }
}
