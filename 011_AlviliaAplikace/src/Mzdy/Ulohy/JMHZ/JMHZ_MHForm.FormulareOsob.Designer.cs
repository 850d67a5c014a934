using Torravio.Framework.Application;
using System;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    partial class JMHZ_MHForm
    {
        private void InicializujFormulareOsobControls()
        {
            this.PredchoziFormularOsoby = new AXButtonDataField(this, nameof(PredchoziFormularOsoby));
            this.PredchoziFormularOsoby.Caption = "Předchozí zaměstnanec";
            this.PredchoziFormularOsoby.Clicked += new System.EventHandler(this.PredchoziFormularOsoby_Clicked);
            this.PredchoziFormularOsoby.Enabled = false;
            this.Add(this.PredchoziFormularOsoby);

            this.PoradiFormulareOsoby = new AXLabelControl(this, nameof(PoradiFormulareOsoby));
            this.PoradiFormulareOsoby.Caption = "Pořadí zaměstnance";
            this.PoradiFormulareOsoby.AlwaysEditable = false;
            this.PoradiFormulareOsoby.Label = this.PoradiFormulareOsobyText;
            this.PoradiFormulareOsoby.Visible = true;
            this.Add(this.PoradiFormulareOsoby);

            this.NasledujiciFormularOsoby = new AXButtonDataField(this, nameof(NasledujiciFormularOsoby));
            this.NasledujiciFormularOsoby.Caption = "Následující zaměstnanec";
            this.NasledujiciFormularOsoby.Clicked += new System.EventHandler(this.NasledujiciFormularOsoby_Clicked);
            this.NasledujiciFormularOsoby.Enabled = false;
            this.Add(this.NasledujiciFormularOsoby);

            this.foFormularOsobyLookup = new AXLookUpControl(this, nameof(foFormularOsobyLookup));
            this.foFormularOsobyLookup.Caption = "Najít formulář";
            this.foFormularOsobyLookup.AlwaysEditable = true;
            this.foFormularOsobyLookup.DataMemberInfo = typeof(FormularOsobyLookupDto);
            this.foFormularOsobyLookup.Mask = "ThisString";
            this.foFormularOsobyLookup.TopFoundResults = 200;
            this.foFormularOsobyLookup.ValueLookedUp += new FocusedObjectChangedHandler(this.FoFormularOsobyLookup_ValueLookedUp);
            this.Add(this.foFormularOsobyLookup);

            this.foOsobniCislo = new AXTextDataField(this, nameof(foOsobniCislo));
            this.foOsobniCislo.Caption = "Osobní číslo";
            this.foOsobniCislo.DataSource = this.datasourceBezPriznakuIdentifikace;
            this.foOsobniCislo.AlwaysEditable = true;
            this.foOsobniCislo.DataMemberInfo = typeof(int);
            this.foOsobniCislo.FieldName = "OsobniCislo";
            this.Add(this.foOsobniCislo);

            this.foIdFormulare = new AXTextDataField(this, nameof(foIdFormulare));
            this.foIdFormulare.Caption = "ID formuláře";
            this.foIdFormulare.DataSource = this.datasourceBezPriznaku;
            this.foIdFormulare.AlwaysEditable = false;
            this.foIdFormulare.FieldName = "IdFormulare";
            this.Add(this.foIdFormulare);

            this.foTypFormulare = new AXComboEdit(this, nameof(foTypFormulare));
            this.foTypFormulare.Caption = "Typ formuláře";
            this.foTypFormulare.DataSource = this.datasourceBezPriznaku;
            this.foTypFormulare.AlwaysEditable = true;
            this.foTypFormulare.FieldName = "TypFormulare";
            this.foTypFormulare.Items.Add("R");
            this.foTypFormulare.Items.Add("O");
            this.foTypFormulare.DataChanged += new System.EventHandler(this.FoTypFormulare_DataChanged);
            this.Add(this.foTypFormulare);

            this.foScenarFormulare = new AXTextDataField(this, nameof(foScenarFormulare));
            this.foScenarFormulare.Caption = "Scénář formuláře";
            this.foScenarFormulare.DataSource = this.datasourceBezPriznaku;
            this.foScenarFormulare.AlwaysEditable = false;
            this.foScenarFormulare.FieldName = "ScenarText";
            this.Add(this.foScenarFormulare);

            this.foIkMpsv = new AXTextDataField(this, nameof(foIkMpsv));
            this.foIkMpsv.Caption = "IK MPSV";
            this.foIkMpsv.DataSource = this.datasourceBezPriznakuIdentifikace;
            this.foIkMpsv.AlwaysEditable = true;
            this.foIkMpsv.FieldName = "IkMpsv";
            this.Add(this.foIkMpsv);

            this.foIdPpv = new AXTextDataField(this, nameof(foIdPpv));
            this.foIdPpv.Caption = "ID PPV";
            this.foIdPpv.DataSource = this.datasourceBezPriznakuIdentifikace;
            this.foIdPpv.AlwaysEditable = true;
            this.foIdPpv.FieldName = "IdPpv";
            this.Add(this.foIdPpv);

            this.foPrijmeni = new AXTextDataField(this, "foPrijmeniOsoby");
            this.foPrijmeni.Caption = "Příjmení";
            this.foPrijmeni.DataSource = this.datasourceBezPriznakuIdentifikace;
            this.foPrijmeni.AlwaysEditable = true;
            this.foPrijmeni.FieldName = "Prijmeni";
            this.Add(this.foPrijmeni);

            this.foJmeno = new AXTextDataField(this, "foJmenoOsoby");
            this.foJmeno.Caption = "Jméno";
            this.foJmeno.DataSource = this.datasourceBezPriznakuIdentifikace;
            this.foJmeno.AlwaysEditable = true;
            this.foJmeno.FieldName = "Jmeno";
            this.Add(this.foJmeno);

            this.foDatumNarozeni = new AXDateTimeDataField(this, nameof(foDatumNarozeni));
            this.foDatumNarozeni.Caption = "Datum narození";
            this.foDatumNarozeni.DataSource = this.datasourceBezPriznakuIdentifikace;
            this.foDatumNarozeni.AlwaysEditable = true;
            this.foDatumNarozeni.Enabled = true;
            this.foDatumNarozeni.FieldName = "DatumNarozeni";
            this.Add(this.foDatumNarozeni);

            this.foDatumNastupu = new AXDateTimeDataField(this, "foDatumNastupuOsoby");
            this.foDatumNastupu.Caption = "Datum nástupu";
            this.foDatumNastupu.DataSource = this.datasourceBezPriznakuIdentifikace;
            this.foDatumNastupu.AlwaysEditable = true;
            this.foDatumNastupu.Enabled = true;
            this.foDatumNastupu.FieldName = "DatumNastupu";
            this.Add(this.foDatumNastupu);

            this.foDruhCinnosti = new AXTextDataField(this, nameof(foDruhCinnosti));
            this.foDruhCinnosti.Caption = "Druh činnosti";
            this.foDruhCinnosti.DataSource = this.datasourceBezPriznakuIdentifikace;
            this.foDruhCinnosti.AlwaysEditable = true;
            this.foDruhCinnosti.FieldName = "DruhCinnosti";
            this.Add(this.foDruhCinnosti);

            this.foOdlozenyPrijem = new AXCheckBoxControl(this, nameof(foOdlozenyPrijem));
            this.foOdlozenyPrijem.Caption = "Odložený příjem";
            this.foOdlozenyPrijem.DataSource = this.datasourceBezPriznaku;
            this.foOdlozenyPrijem.AlwaysEditable = false;
            this.foOdlozenyPrijem.FieldName = "JeOdlozenyPrijem";
            this.Add(this.foOdlozenyPrijem);

            this.foTypOdlozenehoPrijmu = new AXTextDataField(this, nameof(foTypOdlozenehoPrijmu));
            this.foTypOdlozenehoPrijmu.Caption = "Typ odloženého příjmu";
            this.foTypOdlozenehoPrijmu.DataSource = this.datasourceBezPriznaku;
            this.foTypOdlozenehoPrijmu.AlwaysEditable = true;
            this.foTypOdlozenehoPrijmu.FieldName = "TypOdlozenehoPrijmu";
            this.Add(this.foTypOdlozenehoPrijmu);

            this.foTypOdlozenehoPrijmuText = new AXTextDataField(this, nameof(foTypOdlozenehoPrijmuText));
            this.foTypOdlozenehoPrijmuText.Caption = "Význam typu";
            this.foTypOdlozenehoPrijmuText.DataSource = this.datasourceBezPriznaku;
            this.foTypOdlozenehoPrijmuText.AlwaysEditable = false;
            this.foTypOdlozenehoPrijmuText.FieldName = "TypOdlozenehoPrijmuText";
            this.Add(this.foTypOdlozenehoPrijmuText);

            this.foOdlozenyPrijemDatumUkonceniPpv = new AXDateTimeDataField(this, nameof(foOdlozenyPrijemDatumUkonceniPpv));
            this.foOdlozenyPrijemDatumUkonceniPpv.Caption = "Datum ukončení PPV";
            this.foOdlozenyPrijemDatumUkonceniPpv.DataSource = this.datasourceBezPriznaku;
            this.foOdlozenyPrijemDatumUkonceniPpv.AlwaysEditable = false;
            this.foOdlozenyPrijemDatumUkonceniPpv.Enabled = true;
            this.foOdlozenyPrijemDatumUkonceniPpv.FieldName = "OdlozenyPrijemDatumUkonceniPpv";
            this.Add(this.foOdlozenyPrijemDatumUkonceniPpv);

            this.foOdlozenyPrijemDuvod = new AXMemoDataField(this, nameof(foOdlozenyPrijemDuvod));
            this.foOdlozenyPrijemDuvod.Caption = "Důvod zařazení";
            this.foOdlozenyPrijemDuvod.DataSource = this.datasourceBezPriznaku;
            this.foOdlozenyPrijemDuvod.AlwaysEditable = false;
            this.foOdlozenyPrijemDuvod.FieldName = "OdlozenyPrijemDuvod";
            this.Add(this.foOdlozenyPrijemDuvod);

            this.foOdlozenyPrijemXmlPoznamka = new AXMemoDataField(this, nameof(foOdlozenyPrijemXmlPoznamka));
            this.foOdlozenyPrijemXmlPoznamka.Caption = "Poznámka k XML";
            this.foOdlozenyPrijemXmlPoznamka.DataSource = this.datasourceBezPriznaku;
            this.foOdlozenyPrijemXmlPoznamka.AlwaysEditable = false;
            this.foOdlozenyPrijemXmlPoznamka.FieldName = "OdlozenyPrijemXmlPoznamka";
            this.Add(this.foOdlozenyPrijemXmlPoznamka);

            this.foOdlozenyPrijemZuctovanoCelkem = new AXTextDataField(this, nameof(foOdlozenyPrijemZuctovanoCelkem));
            this.foOdlozenyPrijemZuctovanoCelkem.Caption = "Zúčtováno celkem";
            this.foOdlozenyPrijemZuctovanoCelkem.DataSource = this.datasourceBezPriznaku;
            this.foOdlozenyPrijemZuctovanoCelkem.AlwaysEditable = true;
            this.foOdlozenyPrijemZuctovanoCelkem.DataMemberInfo = typeof(decimal);
            this.foOdlozenyPrijemZuctovanoCelkem.Mask = "n0";
            this.foOdlozenyPrijemZuctovanoCelkem.FieldName = "OdlozenyPrijemZuctovanoCelkem";
            this.Add(this.foOdlozenyPrijemZuctovanoCelkem);

            this.foOdlozenyPrijemZakladDane = new AXTextDataField(this, nameof(foOdlozenyPrijemZakladDane));
            this.foOdlozenyPrijemZakladDane.Caption = "Základ daně";
            this.foOdlozenyPrijemZakladDane.DataSource = this.datasourceBezPriznaku;
            this.foOdlozenyPrijemZakladDane.AlwaysEditable = true;
            this.foOdlozenyPrijemZakladDane.DataMemberInfo = typeof(decimal);
            this.foOdlozenyPrijemZakladDane.Mask = "n0";
            this.foOdlozenyPrijemZakladDane.FieldName = "OdlozenyPrijemZakladDane";
            this.Add(this.foOdlozenyPrijemZakladDane);

            this.foOdlozenyPrijemVymerovaciZakladSP = new AXTextDataField(this, nameof(foOdlozenyPrijemVymerovaciZakladSP));
            this.foOdlozenyPrijemVymerovaciZakladSP.Caption = "Vyměřovací základ SP";
            this.foOdlozenyPrijemVymerovaciZakladSP.DataSource = this.datasourceBezPriznaku;
            this.foOdlozenyPrijemVymerovaciZakladSP.AlwaysEditable = true;
            this.foOdlozenyPrijemVymerovaciZakladSP.DataMemberInfo = typeof(decimal);
            this.foOdlozenyPrijemVymerovaciZakladSP.Mask = "n0";
            this.foOdlozenyPrijemVymerovaciZakladSP.FieldName = "OdlozenyPrijemVymerovaciZakladSP";
            this.Add(this.foOdlozenyPrijemVymerovaciZakladSP);

            this.foOdlozenyPrijemSocialniPojisteniZamestnanec = new AXTextDataField(this, nameof(foOdlozenyPrijemSocialniPojisteniZamestnanec));
            this.foOdlozenyPrijemSocialniPojisteniZamestnanec.Caption = "SP zaměstnanec";
            this.foOdlozenyPrijemSocialniPojisteniZamestnanec.DataSource = this.datasourceBezPriznaku;
            this.foOdlozenyPrijemSocialniPojisteniZamestnanec.AlwaysEditable = true;
            this.foOdlozenyPrijemSocialniPojisteniZamestnanec.DataMemberInfo = typeof(decimal);
            this.foOdlozenyPrijemSocialniPojisteniZamestnanec.Mask = "n0";
            this.foOdlozenyPrijemSocialniPojisteniZamestnanec.FieldName = "OdlozenyPrijemSocialniPojisteniZamestnanec";
            this.Add(this.foOdlozenyPrijemSocialniPojisteniZamestnanec);

            this.foOdlozenyPrijemSocialniPojisteniZamestnavatel = new AXTextDataField(this, nameof(foOdlozenyPrijemSocialniPojisteniZamestnavatel));
            this.foOdlozenyPrijemSocialniPojisteniZamestnavatel.Caption = "SP zaměstnavatel";
            this.foOdlozenyPrijemSocialniPojisteniZamestnavatel.DataSource = this.datasourceBezPriznaku;
            this.foOdlozenyPrijemSocialniPojisteniZamestnavatel.AlwaysEditable = true;
            this.foOdlozenyPrijemSocialniPojisteniZamestnavatel.DataMemberInfo = typeof(decimal);
            this.foOdlozenyPrijemSocialniPojisteniZamestnavatel.Mask = "n0";
            this.foOdlozenyPrijemSocialniPojisteniZamestnavatel.FieldName = "OdlozenyPrijemSocialniPojisteniZamestnavatel";
            this.Add(this.foOdlozenyPrijemSocialniPojisteniZamestnavatel);

            this.foOdlozenyPrijemRzdCelkem = new AXTextDataField(this, nameof(foOdlozenyPrijemRzdCelkem));
            this.foOdlozenyPrijemRzdCelkem.Caption = "RZD celkem";
            this.foOdlozenyPrijemRzdCelkem.DataSource = this.datasourceBezPriznaku;
            this.foOdlozenyPrijemRzdCelkem.AlwaysEditable = true;
            this.foOdlozenyPrijemRzdCelkem.DataMemberInfo = typeof(decimal);
            this.foOdlozenyPrijemRzdCelkem.Mask = "n0";
            this.foOdlozenyPrijemRzdCelkem.FieldName = "OdlozenyPrijemRzdCelkem";
            this.Add(this.foOdlozenyPrijemRzdCelkem);

            this.foOdlozenyPrijemRzdDan = new AXTextDataField(this, nameof(foOdlozenyPrijemRzdDan));
            this.foOdlozenyPrijemRzdDan.Caption = "RZD z toho daň";
            this.foOdlozenyPrijemRzdDan.DataSource = this.datasourceBezPriznaku;
            this.foOdlozenyPrijemRzdDan.AlwaysEditable = true;
            this.foOdlozenyPrijemRzdDan.DataMemberInfo = typeof(decimal);
            this.foOdlozenyPrijemRzdDan.Mask = "n0";
            this.foOdlozenyPrijemRzdDan.FieldName = "OdlozenyPrijemRzdDan";
            this.Add(this.foOdlozenyPrijemRzdDan);

            this.foOdlozenyPrijemRzdBonus = new AXTextDataField(this, nameof(foOdlozenyPrijemRzdBonus));
            this.foOdlozenyPrijemRzdBonus.Caption = "RZD z toho daňový bonus";
            this.foOdlozenyPrijemRzdBonus.DataSource = this.datasourceBezPriznaku;
            this.foOdlozenyPrijemRzdBonus.AlwaysEditable = true;
            this.foOdlozenyPrijemRzdBonus.DataMemberInfo = typeof(decimal);
            this.foOdlozenyPrijemRzdBonus.Mask = "n0";
            this.foOdlozenyPrijemRzdBonus.FieldName = "OdlozenyPrijemRzdBonus";
            this.Add(this.foOdlozenyPrijemRzdBonus);

            this.foZuctovanoCelkem = new AXTextDataField(this, nameof(foZuctovanoCelkem));
            this.foZuctovanoCelkem.Caption = "Zúčtováno celkem";
            this.foZuctovanoCelkem.DataSource = this.datasourceBezPriznakuPrijmy;
            this.foZuctovanoCelkem.AlwaysEditable = true;
            this.foZuctovanoCelkem.DataMemberInfo = typeof(decimal);
            this.foZuctovanoCelkem.Mask = "n0";
            this.foZuctovanoCelkem.FieldName = "ZuctovanoCelkem";
            this.Add(this.foZuctovanoCelkem);

            this.foOsvobozenoCelkem = new AXTextDataField(this, nameof(foOsvobozenoCelkem));
            this.foOsvobozenoCelkem.Caption = "Osvobozeno celkem";
            this.foOsvobozenoCelkem.DataSource = this.datasourceBezPriznakuPrijmy;
            this.foOsvobozenoCelkem.AlwaysEditable = true;
            this.foOsvobozenoCelkem.DataMemberInfo = typeof(decimal);
            this.foOsvobozenoCelkem.Mask = "n0";
            this.foOsvobozenoCelkem.FieldName = "OsvobozenoCelkem";
            this.Add(this.foOsvobozenoCelkem);

            this.foPrispevekPenzPripoj = new AXTextDataField(this, nameof(foPrispevekPenzPripoj));
            this.foPrispevekPenzPripoj.Caption = "Příspěvek - penzijní připojištění";
            this.foPrispevekPenzPripoj.DataSource = this.datasourceBezPriznakuPrispevekZamestnavatele;
            this.foPrispevekPenzPripoj.AlwaysEditable = true;
            this.foPrispevekPenzPripoj.DataMemberInfo = typeof(decimal);
            this.foPrispevekPenzPripoj.Mask = "n0";
            this.foPrispevekPenzPripoj.FieldName = "PrispevekPenzPripoj";
            this.Add(this.foPrispevekPenzPripoj);

            this.foPrispevekDoplnPenzPripoj = new AXTextDataField(this, nameof(foPrispevekDoplnPenzPripoj));
            this.foPrispevekDoplnPenzPripoj.Caption = "Příspěvek - doplňkové penzijní spoření";
            this.foPrispevekDoplnPenzPripoj.DataSource = this.datasourceBezPriznakuPrispevekZamestnavatele;
            this.foPrispevekDoplnPenzPripoj.AlwaysEditable = true;
            this.foPrispevekDoplnPenzPripoj.DataMemberInfo = typeof(decimal);
            this.foPrispevekDoplnPenzPripoj.Mask = "n0";
            this.foPrispevekDoplnPenzPripoj.FieldName = "PrispevekDoplnPenzPripoj";
            this.Add(this.foPrispevekDoplnPenzPripoj);

            this.foPrispevekPenzPoj = new AXTextDataField(this, nameof(foPrispevekPenzPoj));
            this.foPrispevekPenzPoj.Caption = "Příspěvek - penzijní pojištění";
            this.foPrispevekPenzPoj.DataSource = this.datasourceBezPriznakuPrispevekZamestnavatele;
            this.foPrispevekPenzPoj.AlwaysEditable = true;
            this.foPrispevekPenzPoj.DataMemberInfo = typeof(decimal);
            this.foPrispevekPenzPoj.Mask = "n0";
            this.foPrispevekPenzPoj.FieldName = "PrispevekPenzPoj";
            this.Add(this.foPrispevekPenzPoj);

            this.foPrispevekZivotPoj = new AXTextDataField(this, nameof(foPrispevekZivotPoj));
            this.foPrispevekZivotPoj.Caption = "Příspěvek - životní pojištění";
            this.foPrispevekZivotPoj.DataSource = this.datasourceBezPriznakuPrispevekZamestnavatele;
            this.foPrispevekZivotPoj.AlwaysEditable = true;
            this.foPrispevekZivotPoj.DataMemberInfo = typeof(decimal);
            this.foPrispevekZivotPoj.Mask = "n0";
            this.foPrispevekZivotPoj.FieldName = "PrispevekZivotPoj";
            this.Add(this.foPrispevekZivotPoj);

            this.foPrispevekDip = new AXTextDataField(this, nameof(foPrispevekDip));
            this.foPrispevekDip.Caption = "Příspěvek - DIP";
            this.foPrispevekDip.DataSource = this.datasourceBezPriznakuPrispevekZamestnavatele;
            this.foPrispevekDip.AlwaysEditable = true;
            this.foPrispevekDip.DataMemberInfo = typeof(decimal);
            this.foPrispevekDip.Mask = "n0";
            this.foPrispevekDip.FieldName = "PrispevekDip";
            this.Add(this.foPrispevekDip);

            this.foVypoctenaZaloha = new AXTextDataField(this, nameof(foVypoctenaZaloha));
            this.foVypoctenaZaloha.Caption = "Vypočtená záloha";
            this.foVypoctenaZaloha.DataSource = this.datasourceBezPriznakuZalohaNaDan;
            this.foVypoctenaZaloha.AlwaysEditable = true;
            this.foVypoctenaZaloha.DataMemberInfo = typeof(decimal);
            this.foVypoctenaZaloha.Mask = "n0";
            this.foVypoctenaZaloha.FieldName = "VypoctenaZaloha";
            this.Add(this.foVypoctenaZaloha);

            this.foDanZalohaPoSleve = new AXTextDataField(this, nameof(foDanZalohaPoSleve));
            this.foDanZalohaPoSleve.Caption = "Daň záloha po slevě";
            this.foDanZalohaPoSleve.DataSource = this.datasourceBezPriznakuZalohaNaDan;
            this.foDanZalohaPoSleve.AlwaysEditable = true;
            this.foDanZalohaPoSleve.DataMemberInfo = typeof(decimal);
            this.foDanZalohaPoSleve.Mask = "n0";
            this.foDanZalohaPoSleve.FieldName = "DanZalohaPoSleve";
            this.Add(this.foDanZalohaPoSleve);

            this.foDanBonus = new AXTextDataField(this, nameof(foDanBonus));
            this.foDanBonus.Caption = "Daňový bonus";
            this.foDanBonus.DataSource = this.datasourceBezPriznakuZalohaNaDan;
            this.foDanBonus.AlwaysEditable = true;
            this.foDanBonus.DataMemberInfo = typeof(decimal);
            this.foDanBonus.Mask = "n0";
            this.foDanBonus.FieldName = "DanBonus";
            this.Add(this.foDanBonus);

            this.foZvlastniSazbaZakladDane = new AXTextDataField(this, nameof(foZvlastniSazbaZakladDane));
            this.foZvlastniSazbaZakladDane.Caption = "Zvláštní sazba - základ daně";
            this.foZvlastniSazbaZakladDane.DataSource = this.datasourceBezPriznakuZvlastniSazbaDane;
            this.foZvlastniSazbaZakladDane.AlwaysEditable = true;
            this.foZvlastniSazbaZakladDane.DataMemberInfo = typeof(decimal);
            this.foZvlastniSazbaZakladDane.Mask = "n0";
            this.foZvlastniSazbaZakladDane.FieldName = "ZakladDane";
            this.Add(this.foZvlastniSazbaZakladDane);

            this.foZvlastniSazbaSrazenaDan = new AXTextDataField(this, nameof(foZvlastniSazbaSrazenaDan));
            this.foZvlastniSazbaSrazenaDan.Caption = "Zvláštní sazba - sražená daň";
            this.foZvlastniSazbaSrazenaDan.DataSource = this.datasourceBezPriznakuZvlastniSazbaDane;
            this.foZvlastniSazbaSrazenaDan.AlwaysEditable = true;
            this.foZvlastniSazbaSrazenaDan.DataMemberInfo = typeof(decimal);
            this.foZvlastniSazbaSrazenaDan.Mask = "n0";
            this.foZvlastniSazbaSrazenaDan.FieldName = "SrazenaDan";
            this.Add(this.foZvlastniSazbaSrazenaDan);

            this.foProhlaseniPoplatnika = new AXCheckBoxControl(this, nameof(foProhlaseniPoplatnika));
            this.foProhlaseniPoplatnika.Caption = "Podepsané prohlášení";
            this.foProhlaseniPoplatnika.DataSource = this.datasourceBezPriznakuSouhrnDataZec;
            this.foProhlaseniPoplatnika.AlwaysEditable = true;
            this.foProhlaseniPoplatnika.FieldName = "ProhlaseniPoplatnika";
            this.Add(this.foProhlaseniPoplatnika);

            this.foZakladniSleva = new AXTextDataField(this, nameof(foZakladniSleva));
            this.foZakladniSleva.Caption = "Základní sleva";
            this.foZakladniSleva.DataSource = this.datasourceBezPriznakuProhlaseniPoplatnikaDane;
            this.foZakladniSleva.AlwaysEditable = true;
            this.foZakladniSleva.DataMemberInfo = typeof(decimal);
            this.foZakladniSleva.Mask = "n0";
            this.foZakladniSleva.FieldName = "ZakladniSleva";
            this.Add(this.foZakladniSleva);

            this.foZakladniSlevaInvalidita12 = new AXTextDataField(this, nameof(foZakladniSlevaInvalidita12));
            this.foZakladniSlevaInvalidita12.Caption = "Sleva invalidita I./II.";
            this.foZakladniSlevaInvalidita12.DataSource = this.datasourceBezPriznakuProhlaseniPoplatnikaDane;
            this.foZakladniSlevaInvalidita12.AlwaysEditable = true;
            this.foZakladniSlevaInvalidita12.DataMemberInfo = typeof(decimal);
            this.foZakladniSlevaInvalidita12.Mask = "n0";
            this.foZakladniSlevaInvalidita12.FieldName = "ZakladniSlevaInvalidita12";
            this.Add(this.foZakladniSlevaInvalidita12);

            this.foRozsirenaSlevaInvalidita3 = new AXTextDataField(this, nameof(foRozsirenaSlevaInvalidita3));
            this.foRozsirenaSlevaInvalidita3.Caption = "Sleva invalidita III.";
            this.foRozsirenaSlevaInvalidita3.DataSource = this.datasourceBezPriznakuProhlaseniPoplatnikaDane;
            this.foRozsirenaSlevaInvalidita3.AlwaysEditable = true;
            this.foRozsirenaSlevaInvalidita3.DataMemberInfo = typeof(decimal);
            this.foRozsirenaSlevaInvalidita3.Mask = "n0";
            this.foRozsirenaSlevaInvalidita3.FieldName = "RozsirenaSlevaInvalidita3";
            this.Add(this.foRozsirenaSlevaInvalidita3);

            this.foSlevaZTPP = new AXTextDataField(this, nameof(foSlevaZTPP));
            this.foSlevaZTPP.Caption = "Sleva ZTP/P";
            this.foSlevaZTPP.DataSource = this.datasourceBezPriznakuProhlaseniPoplatnikaDane;
            this.foSlevaZTPP.AlwaysEditable = true;
            this.foSlevaZTPP.DataMemberInfo = typeof(decimal);
            this.foSlevaZTPP.Mask = "n0";
            this.foSlevaZTPP.FieldName = "SlevaZTPP";
            this.Add(this.foSlevaZTPP);

            this.foDanoveZvyhodneniDetiMesic = new AXTextDataField(this, nameof(foDanoveZvyhodneniDetiMesic));
            this.foDanoveZvyhodneniDetiMesic.Caption = "Daňové zvýhodnění děti měsíc";
            this.foDanoveZvyhodneniDetiMesic.DataSource = this.datasourceBezPriznakuProhlaseniPoplatnikaDane;
            this.foDanoveZvyhodneniDetiMesic.AlwaysEditable = true;
            this.foDanoveZvyhodneniDetiMesic.DataMemberInfo = typeof(decimal);
            this.foDanoveZvyhodneniDetiMesic.Mask = "n0";
            this.foDanoveZvyhodneniDetiMesic.FieldName = "DanoveZvyhodneniDetiMesic";
            this.Add(this.foDanoveZvyhodneniDetiMesic);

            this.foSlevaDite = new AXTextDataField(this, nameof(foSlevaDite));
            this.foSlevaDite.Caption = "Sleva na děti";
            this.foSlevaDite.DataSource = this.datasourceBezPriznakuProhlaseniPoplatnikaDane;
            this.foSlevaDite.AlwaysEditable = true;
            this.foSlevaDite.DataMemberInfo = typeof(decimal);
            this.foSlevaDite.Mask = "n0";
            this.foSlevaDite.FieldName = "SlevaDite";
            this.Add(this.foSlevaDite);

            this.foVyzivujeJinaOsoba = new AXCheckBoxControl(this, nameof(foVyzivujeJinaOsoba));
            this.foVyzivujeJinaOsoba.Caption = "Tytéž děti vyživuje i jiná osoba";
            this.foVyzivujeJinaOsoba.DataSource = this.datasourceBezPriznakuZvyhodneniDetiMesic;
            this.foVyzivujeJinaOsoba.AlwaysEditable = true;
            this.foVyzivujeJinaOsoba.FieldName = "VyzivujeJinaOsoba";
            this.Add(this.foVyzivujeJinaOsoba);

            this.foJineOsobyText = new AXMemoDataField(this, nameof(foJineOsobyText));
            this.foJineOsobyText.Caption = "Jiné osoby ve společné domácnosti";
            this.foJineOsobyText.DataSource = this.datasourceBezPriznakuZvyhodneniDetiMesic;
            this.foJineOsobyText.AlwaysEditable = true;
            this.foJineOsobyText.FieldName = "JineOsobyText";
            this.Add(this.foJineOsobyText);

            this.foVyzivovaneDetiText = new AXMemoDataField(this, nameof(foVyzivovaneDetiText));
            this.foVyzivovaneDetiText.Caption = "Vyživované děti";
            this.foVyzivovaneDetiText.DataSource = this.datasourceBezPriznakuZvyhodneniDetiMesic;
            this.foVyzivovaneDetiText.AlwaysEditable = true;
            this.foVyzivovaneDetiText.FieldName = "VyzivovaneDetiText";
            this.Add(this.foVyzivovaneDetiText);

            this.foRocniPrijemSrazkDanZvlSazba = new AXTextDataField(this, nameof(foRocniPrijemSrazkDanZvlSazba));
            this.foRocniPrijemSrazkDanZvlSazba.Caption = "Roční příjem - srážková daň";
            this.foRocniPrijemSrazkDanZvlSazba.DataSource = this.datasourceBezPriznakuRocniUhrny;
            this.foRocniPrijemSrazkDanZvlSazba.AlwaysEditable = true;
            this.foRocniPrijemSrazkDanZvlSazba.DataMemberInfo = typeof(decimal);
            this.foRocniPrijemSrazkDanZvlSazba.Mask = "n0";
            this.foRocniPrijemSrazkDanZvlSazba.FieldName = "PrijemSrazkDanZvlSazba";
            this.Add(this.foRocniPrijemSrazkDanZvlSazba);

            this.foRocniDanSrazenaZvlSazba = new AXTextDataField(this, nameof(foRocniDanSrazenaZvlSazba));
            this.foRocniDanSrazenaZvlSazba.Caption = "Roční sražená daň";
            this.foRocniDanSrazenaZvlSazba.DataSource = this.datasourceBezPriznakuRocniUhrny;
            this.foRocniDanSrazenaZvlSazba.AlwaysEditable = true;
            this.foRocniDanSrazenaZvlSazba.DataMemberInfo = typeof(decimal);
            this.foRocniDanSrazenaZvlSazba.Mask = "n0";
            this.foRocniDanSrazenaZvlSazba.FieldName = "DanSrazenaZvlSazba";
            this.Add(this.foRocniDanSrazenaZvlSazba);

            this.foRocniPrijemZdanitelnyCelkem = new AXTextDataField(this, nameof(foRocniPrijemZdanitelnyCelkem));
            this.foRocniPrijemZdanitelnyCelkem.Caption = "Roční zdanitelný příjem celkem";
            this.foRocniPrijemZdanitelnyCelkem.DataSource = this.datasourceBezPriznakuRocniUhrny;
            this.foRocniPrijemZdanitelnyCelkem.AlwaysEditable = true;
            this.foRocniPrijemZdanitelnyCelkem.DataMemberInfo = typeof(decimal);
            this.foRocniPrijemZdanitelnyCelkem.Mask = "n0";
            this.foRocniPrijemZdanitelnyCelkem.FieldName = "PrijemZdanitelnyCelkem";
            this.Add(this.foRocniPrijemZdanitelnyCelkem);

            this.foRocniPrijemZdanitelnyDoplatek = new AXTextDataField(this, nameof(foRocniPrijemZdanitelnyDoplatek));
            this.foRocniPrijemZdanitelnyDoplatek.Caption = "Roční zdanitelný příjem doplatek";
            this.foRocniPrijemZdanitelnyDoplatek.DataSource = this.datasourceBezPriznakuRocniUhrny;
            this.foRocniPrijemZdanitelnyDoplatek.AlwaysEditable = true;
            this.foRocniPrijemZdanitelnyDoplatek.DataMemberInfo = typeof(decimal);
            this.foRocniPrijemZdanitelnyDoplatek.Mask = "n0";
            this.foRocniPrijemZdanitelnyDoplatek.FieldName = "PrijemZdanitelnyDoplatek";
            this.Add(this.foRocniPrijemZdanitelnyDoplatek);

            this.foRocniZalohaPrijmy = new AXTextDataField(this, nameof(foRocniZalohaPrijmy));
            this.foRocniZalohaPrijmy.Caption = "Roční zálohy z příjmů";
            this.foRocniZalohaPrijmy.DataSource = this.datasourceBezPriznakuRocniUhrny;
            this.foRocniZalohaPrijmy.AlwaysEditable = true;
            this.foRocniZalohaPrijmy.DataMemberInfo = typeof(decimal);
            this.foRocniZalohaPrijmy.Mask = "n0";
            this.foRocniZalohaPrijmy.FieldName = "ZalohaPrijmy";
            this.Add(this.foRocniZalohaPrijmy);

            this.foRocniZalohaDoplatky = new AXTextDataField(this, nameof(foRocniZalohaDoplatky));
            this.foRocniZalohaDoplatky.Caption = "Roční zálohy z doplatků";
            this.foRocniZalohaDoplatky.DataSource = this.datasourceBezPriznakuRocniUhrny;
            this.foRocniZalohaDoplatky.AlwaysEditable = true;
            this.foRocniZalohaDoplatky.DataMemberInfo = typeof(decimal);
            this.foRocniZalohaDoplatky.Mask = "n0";
            this.foRocniZalohaDoplatky.FieldName = "ZalohaDoplatky";
            this.Add(this.foRocniZalohaDoplatky);

            this.foRocniZuctovaniZadost = new AXCheckBoxControl(this, nameof(foRocniZuctovaniZadost));
            this.foRocniZuctovaniZadost.Caption = "Roční zúčtování - žádost";
            this.foRocniZuctovaniZadost.DataSource = this.datasourceBezPriznakuRocniUhrny;
            this.foRocniZuctovaniZadost.AlwaysEditable = true;
            this.foRocniZuctovaniZadost.FieldName = "RocniZuctovaniZadost";
            this.Add(this.foRocniZuctovaniZadost);

            this.foRocniZuctovaniProvedeno = new AXCheckBoxControl(this, nameof(foRocniZuctovaniProvedeno));
            this.foRocniZuctovaniProvedeno.Caption = "Roční zúčtování - provedeno";
            this.foRocniZuctovaniProvedeno.DataSource = this.datasourceBezPriznakuRocniUhrny;
            this.foRocniZuctovaniProvedeno.AlwaysEditable = true;
            this.foRocniZuctovaniProvedeno.FieldName = "RocniZuctovaniProvedeno";
            this.Add(this.foRocniZuctovaniProvedeno);

            this.foRocniPreplatekRok = new AXTextDataField(this, nameof(foRocniPreplatekRok));
            this.foRocniPreplatekRok.Caption = "RZD celkem";
            this.foRocniPreplatekRok.DataSource = this.datasourceBezPriznakuVysledekRocnihoZuctovani;
            this.foRocniPreplatekRok.AlwaysEditable = true;
            this.foRocniPreplatekRok.DataMemberInfo = typeof(decimal);
            this.foRocniPreplatekRok.Mask = "n0";
            this.foRocniPreplatekRok.FieldName = "PreplatekRok";
            this.Add(this.foRocniPreplatekRok);

            this.foRocniDanPreplatekRok = new AXTextDataField(this, nameof(foRocniDanPreplatekRok));
            this.foRocniDanPreplatekRok.Caption = "RZD z toho daň";
            this.foRocniDanPreplatekRok.DataSource = this.datasourceBezPriznakuVysledekRocnihoZuctovani;
            this.foRocniDanPreplatekRok.AlwaysEditable = true;
            this.foRocniDanPreplatekRok.DataMemberInfo = typeof(decimal);
            this.foRocniDanPreplatekRok.Mask = "n0";
            this.foRocniDanPreplatekRok.FieldName = "DanPreplatekRok";
            this.Add(this.foRocniDanPreplatekRok);

            this.foRocniDanBonusPreplatekRok = new AXTextDataField(this, nameof(foRocniDanBonusPreplatekRok));
            this.foRocniDanBonusPreplatekRok.Caption = "RZD z toho daňový bonus";
            this.foRocniDanBonusPreplatekRok.DataSource = this.datasourceBezPriznakuVysledekRocnihoZuctovani;
            this.foRocniDanBonusPreplatekRok.AlwaysEditable = true;
            this.foRocniDanBonusPreplatekRok.DataMemberInfo = typeof(decimal);
            this.foRocniDanBonusPreplatekRok.Mask = "n0";
            this.foRocniDanBonusPreplatekRok.FieldName = "DanBonusPreplatekRok";
            this.Add(this.foRocniDanBonusPreplatekRok);

            this.foRocniUplatnenaSlevaNaPartnera = new AXCheckBoxControl(this, nameof(foRocniUplatnenaSlevaNaPartnera));
            this.foRocniUplatnenaSlevaNaPartnera.Caption = "Roční sleva na partnera";
            this.foRocniUplatnenaSlevaNaPartnera.DataSource = this.datasourceBezPriznakuVysledekRocnihoZuctovani;
            this.foRocniUplatnenaSlevaNaPartnera.AlwaysEditable = true;
            this.foRocniUplatnenaSlevaNaPartnera.FieldName = "UplatnenaSlevaNaPartnera";
            this.Add(this.foRocniUplatnenaSlevaNaPartnera);

            this.foRocniPartneriText = new AXMemoDataField(this, nameof(foRocniPartneriText));
            this.foRocniPartneriText.Caption = "Roční partneři";
            this.foRocniPartneriText.DataSource = this.datasourceBezPriznakuRocniSlevaNaPartnera;
            this.foRocniPartneriText.AlwaysEditable = true;
            this.foRocniPartneriText.FieldName = "PartneriText";
            this.Add(this.foRocniPartneriText);

            this.foRocniUplatnenoZvyhodneniNaDeti = new AXCheckBoxControl(this, nameof(foRocniUplatnenoZvyhodneniNaDeti));
            this.foRocniUplatnenoZvyhodneniNaDeti.Caption = "Roční zvýhodnění na děti";
            this.foRocniUplatnenoZvyhodneniNaDeti.DataSource = this.datasourceBezPriznakuVysledekRocnihoZuctovani;
            this.foRocniUplatnenoZvyhodneniNaDeti.AlwaysEditable = true;
            this.foRocniUplatnenoZvyhodneniNaDeti.FieldName = "UplatnenoZvyhodneniNaDeti";
            this.Add(this.foRocniUplatnenoZvyhodneniNaDeti);

            this.foRocniVyzivujeJinaOsoba = new AXCheckBoxControl(this, nameof(foRocniVyzivujeJinaOsoba));
            this.foRocniVyzivujeJinaOsoba.Caption = "Ročně děti vyživuje jiná osoba";
            this.foRocniVyzivujeJinaOsoba.DataSource = this.datasourceBezPriznakuRocniZvyhodneniNaDeti;
            this.foRocniVyzivujeJinaOsoba.AlwaysEditable = true;
            this.foRocniVyzivujeJinaOsoba.FieldName = "VyzivujeJinaOsoba";
            this.Add(this.foRocniVyzivujeJinaOsoba);

            this.foRocniJineOsobyText = new AXMemoDataField(this, nameof(foRocniJineOsobyText));
            this.foRocniJineOsobyText.Caption = "Roční jiné osoby";
            this.foRocniJineOsobyText.DataSource = this.datasourceBezPriznakuRocniZvyhodneniNaDeti;
            this.foRocniJineOsobyText.AlwaysEditable = true;
            this.foRocniJineOsobyText.FieldName = "JineOsobyText";
            this.Add(this.foRocniJineOsobyText);

            this.foRocniVyzivovaneDetiText = new AXMemoDataField(this, nameof(foRocniVyzivovaneDetiText));
            this.foRocniVyzivovaneDetiText.Caption = "Roční vyživované děti";
            this.foRocniVyzivovaneDetiText.DataSource = this.datasourceBezPriznakuRocniZvyhodneniNaDeti;
            this.foRocniVyzivovaneDetiText.AlwaysEditable = true;
            this.foRocniVyzivovaneDetiText.FieldName = "VyzivovaneDetiText";
            this.Add(this.foRocniVyzivovaneDetiText);

            this.foMzdaCista = new AXTextDataField(this, nameof(foMzdaCista));
            this.foMzdaCista.Caption = "Čistá mzda";
            this.foMzdaCista.DataSource = this.datasourceBezPriznakuMzdaCista;
            this.foMzdaCista.AlwaysEditable = true;
            this.foMzdaCista.DataMemberInfo = typeof(decimal);
            this.foMzdaCista.Mask = "n0";
            this.foMzdaCista.FieldName = "MzdaCista";
            this.Add(this.foMzdaCista);

            this.foSrazkyZeMzdyEvidovany = new AXCheckBoxControl(this, nameof(foSrazkyZeMzdyEvidovany));
            this.foSrazkyZeMzdyEvidovany.Caption = "Srážky ze mzdy";
            this.foSrazkyZeMzdyEvidovany.DataSource = this.datasourceBezPriznakuMzdaCista;
            this.foSrazkyZeMzdyEvidovany.AlwaysEditable = true;
            this.foSrazkyZeMzdyEvidovany.FieldName = "SrazkyZeMzdyEvidovany";
            this.Add(this.foSrazkyZeMzdyEvidovany);

            this.foSrazkaPlneniZel = new AXTextDataField(this, nameof(foSrazkaPlneniZel));
            this.foSrazkaPlneniZel.Caption = "Srážky - plnění zaměstnavatele";
            this.foSrazkaPlneniZel.DataSource = this.datasourceBezPriznakuSrazky;
            this.foSrazkaPlneniZel.AlwaysEditable = true;
            this.foSrazkaPlneniZel.DataMemberInfo = typeof(decimal);
            this.foSrazkaPlneniZel.Mask = "n0";
            this.foSrazkaPlneniZel.FieldName = "SrazkaPlneniZel";
            this.Add(this.foSrazkaPlneniZel);

            this.foSrazkaJalralixZec = new AXTextDataField(this, nameof(foSrazkaJalralixZec));
            this.foSrazkaJalralixZec.Caption = "Srážky - škoda zaměstnanec";
            this.foSrazkaJalralixZec.DataSource = this.datasourceBezPriznakuSrazky;
            this.foSrazkaJalralixZec.AlwaysEditable = true;
            this.foSrazkaJalralixZec.DataMemberInfo = typeof(decimal);
            this.foSrazkaJalralixZec.Mask = "n0";
            this.foSrazkaJalralixZec.FieldName = "SrazkaJalralixZec";
            this.Add(this.foSrazkaJalralixZec);

            this.foSrazkaStrava = new AXTextDataField(this, nameof(foSrazkaStrava));
            this.foSrazkaStrava.Caption = "Srážky - stravování";
            this.foSrazkaStrava.DataSource = this.datasourceBezPriznakuSrazky;
            this.foSrazkaStrava.AlwaysEditable = true;
            this.foSrazkaStrava.DataMemberInfo = typeof(decimal);
            this.foSrazkaStrava.Mask = "n0";
            this.foSrazkaStrava.FieldName = "SrazkaStrava";
            this.Add(this.foSrazkaStrava);

            this.foSrazkaZavazkyZec = new AXTextDataField(this, nameof(foSrazkaZavazkyZec));
            this.foSrazkaZavazkyZec.Caption = "Srážky - závazky zaměstnance";
            this.foSrazkaZavazkyZec.DataSource = this.datasourceBezPriznakuSrazky;
            this.foSrazkaZavazkyZec.AlwaysEditable = true;
            this.foSrazkaZavazkyZec.DataMemberInfo = typeof(decimal);
            this.foSrazkaZavazkyZec.Mask = "n0";
            this.foSrazkaZavazkyZec.FieldName = "SrazkaZavazkyZec";
            this.Add(this.foSrazkaZavazkyZec);

            this.foZdravPojZamestnavatel = new AXTextDataField(this, nameof(foZdravPojZamestnavatel));
            this.foZdravPojZamestnavatel.Caption = "ZP zaměstnavatel";
            this.foZdravPojZamestnavatel.DataSource = this.datasourceBezPriznakuZdravPojZamestnavatel;
            this.foZdravPojZamestnavatel.AlwaysEditable = true;
            this.foZdravPojZamestnavatel.DataMemberInfo = typeof(decimal);
            this.foZdravPojZamestnavatel.Mask = "n0";
            this.foZdravPojZamestnavatel.FieldName = "ZdravotniPojisteni";
            this.Add(this.foZdravPojZamestnavatel);

            this.foZdravPojZamestnanec = new AXTextDataField(this, nameof(foZdravPojZamestnanec));
            this.foZdravPojZamestnanec.Caption = "ZP zaměstnanec";
            this.foZdravPojZamestnanec.DataSource = this.datasourceBezPriznakuZdravPojZamestnanec;
            this.foZdravPojZamestnanec.AlwaysEditable = true;
            this.foZdravPojZamestnanec.DataMemberInfo = typeof(decimal);
            this.foZdravPojZamestnanec.Mask = "n0";
            this.foZdravPojZamestnanec.FieldName = "ZdravotniPojisteni";
            this.Add(this.foZdravPojZamestnanec);

            this.foZakladDane = new AXTextDataField(this, nameof(foZakladDane));
            this.foZakladDane.Caption = "Základ daně";
            this.foZakladDane.DataSource = this.datasourceBezPriznakuPrijemDan;
            this.foZakladDane.AlwaysEditable = true;
            this.foZakladDane.DataMemberInfo = typeof(decimal);
            this.foZakladDane.Mask = "n0";
            this.foZakladDane.FieldName = "ZakladDane";
            this.Add(this.foZakladDane);

            this.foMzdaZuctovana = new AXTextDataField(this, nameof(foMzdaZuctovana));
            this.foMzdaZuctovana.Caption = "Mzda zúčtovaná";
            this.foMzdaZuctovana.DataSource = this.datasourceBezPriznakuMzda;
            this.foMzdaZuctovana.AlwaysEditable = true;
            this.foMzdaZuctovana.DataMemberInfo = typeof(decimal);
            this.foMzdaZuctovana.Mask = "n0";
            this.foMzdaZuctovana.FieldName = "MzdaZuctovana";
            this.Add(this.foMzdaZuctovana);

            this.foMzdaRozpadTarif = new AXTextDataField(this, nameof(foMzdaRozpadTarif));
            this.foMzdaRozpadTarif.Caption = "Tarif";
            this.foMzdaRozpadTarif.DataSource = this.datasourceBezPriznakuMzdaRozpad;
            this.foMzdaRozpadTarif.AlwaysEditable = true;
            this.foMzdaRozpadTarif.DataMemberInfo = typeof(decimal);
            this.foMzdaRozpadTarif.Mask = "n0";
            this.foMzdaRozpadTarif.FieldName = "Tarif";
            this.Add(this.foMzdaRozpadTarif);

            this.foMzdaRozpadOdmenyPravidelne = new AXTextDataField(this, nameof(foMzdaRozpadOdmenyPravidelne));
            this.foMzdaRozpadOdmenyPravidelne.Caption = "Odměny pravidelné";
            this.foMzdaRozpadOdmenyPravidelne.DataSource = this.datasourceBezPriznakuMzdaRozpad;
            this.foMzdaRozpadOdmenyPravidelne.AlwaysEditable = true;
            this.foMzdaRozpadOdmenyPravidelne.DataMemberInfo = typeof(decimal);
            this.foMzdaRozpadOdmenyPravidelne.Mask = "n0";
            this.foMzdaRozpadOdmenyPravidelne.FieldName = "OdmenyPravidelne";
            this.Add(this.foMzdaRozpadOdmenyPravidelne);

            this.foMzdaRozpadOdmenyNepravidelne = new AXTextDataField(this, nameof(foMzdaRozpadOdmenyNepravidelne));
            this.foMzdaRozpadOdmenyNepravidelne.Caption = "Odměny nepravidelné";
            this.foMzdaRozpadOdmenyNepravidelne.DataSource = this.datasourceBezPriznakuMzdaRozpad;
            this.foMzdaRozpadOdmenyNepravidelne.AlwaysEditable = true;
            this.foMzdaRozpadOdmenyNepravidelne.DataMemberInfo = typeof(decimal);
            this.foMzdaRozpadOdmenyNepravidelne.Mask = "n0";
            this.foMzdaRozpadOdmenyNepravidelne.FieldName = "OdmenyNepravidelne";
            this.Add(this.foMzdaRozpadOdmenyNepravidelne);

            this.foMzdaRozpadPriplatkyCelkem = new AXTextDataField(this, nameof(foMzdaRozpadPriplatkyCelkem));
            this.foMzdaRozpadPriplatkyCelkem.Caption = "Příplatky celkem";
            this.foMzdaRozpadPriplatkyCelkem.DataSource = this.datasourceBezPriznakuPriplatky;
            this.foMzdaRozpadPriplatkyCelkem.AlwaysEditable = true;
            this.foMzdaRozpadPriplatkyCelkem.DataMemberInfo = typeof(decimal);
            this.foMzdaRozpadPriplatkyCelkem.Mask = "n0";
            this.foMzdaRozpadPriplatkyCelkem.FieldName = "Celkem";
            this.Add(this.foMzdaRozpadPriplatkyCelkem);

            this.foMzdaRozpadPriplatkyPrescas = new AXTextDataField(this, nameof(foMzdaRozpadPriplatkyPrescas));
            this.foMzdaRozpadPriplatkyPrescas.Caption = "Příplatky přesčas";
            this.foMzdaRozpadPriplatkyPrescas.DataSource = this.datasourceBezPriznakuPriplatky;
            this.foMzdaRozpadPriplatkyPrescas.AlwaysEditable = true;
            this.foMzdaRozpadPriplatkyPrescas.DataMemberInfo = typeof(decimal);
            this.foMzdaRozpadPriplatkyPrescas.Mask = "n0";
            this.foMzdaRozpadPriplatkyPrescas.FieldName = "Prescas";
            this.Add(this.foMzdaRozpadPriplatkyPrescas);

            this.foMzdaRozpadPriplatkyNocni = new AXTextDataField(this, nameof(foMzdaRozpadPriplatkyNocni));
            this.foMzdaRozpadPriplatkyNocni.Caption = "Příplatky noční";
            this.foMzdaRozpadPriplatkyNocni.DataSource = this.datasourceBezPriznakuPriplatky;
            this.foMzdaRozpadPriplatkyNocni.AlwaysEditable = true;
            this.foMzdaRozpadPriplatkyNocni.DataMemberInfo = typeof(decimal);
            this.foMzdaRozpadPriplatkyNocni.Mask = "n0";
            this.foMzdaRozpadPriplatkyNocni.FieldName = "Nocni";
            this.Add(this.foMzdaRozpadPriplatkyNocni);

            this.foMzdaRozpadPriplatkySobotaNedele = new AXTextDataField(this, nameof(foMzdaRozpadPriplatkySobotaNedele));
            this.foMzdaRozpadPriplatkySobotaNedele.Caption = "Příplatky So+Ne";
            this.foMzdaRozpadPriplatkySobotaNedele.DataSource = this.datasourceBezPriznakuPriplatky;
            this.foMzdaRozpadPriplatkySobotaNedele.AlwaysEditable = true;
            this.foMzdaRozpadPriplatkySobotaNedele.DataMemberInfo = typeof(decimal);
            this.foMzdaRozpadPriplatkySobotaNedele.Mask = "n0";
            this.foMzdaRozpadPriplatkySobotaNedele.FieldName = "SobotaNedele";
            this.Add(this.foMzdaRozpadPriplatkySobotaNedele);

            this.foMzdaRozpadPriplatkySvatek = new AXTextDataField(this, nameof(foMzdaRozpadPriplatkySvatek));
            this.foMzdaRozpadPriplatkySvatek.Caption = "Příplatky svátek";
            this.foMzdaRozpadPriplatkySvatek.DataSource = this.datasourceBezPriznakuPriplatky;
            this.foMzdaRozpadPriplatkySvatek.AlwaysEditable = true;
            this.foMzdaRozpadPriplatkySvatek.DataMemberInfo = typeof(decimal);
            this.foMzdaRozpadPriplatkySvatek.Mask = "n0";
            this.foMzdaRozpadPriplatkySvatek.FieldName = "Svatek";
            this.Add(this.foMzdaRozpadPriplatkySvatek);

            this.foVydelekPrumernyHod = new AXTextDataField(this, nameof(foVydelekPrumernyHod));
            this.foVydelekPrumernyHod.Caption = "Průměrný hodinový výdělek";
            this.foVydelekPrumernyHod.DataSource = this.datasourceBezPriznakuVydelek;
            this.foVydelekPrumernyHod.AlwaysEditable = true;
            this.foVydelekPrumernyHod.DataMemberInfo = typeof(decimal);
            this.foVydelekPrumernyHod.Mask = "n2";
            this.foVydelekPrumernyHod.FieldName = "VydelekPrumernyHod";
            this.Add(this.foVydelekPrumernyHod);

            this.foPojisteniOd = new AXDateTimeDataField(this, nameof(foPojisteniOd));
            this.foPojisteniOd.Caption = "Pojištění od";
            this.foPojisteniOd.DataSource = this.datasourceBezPriznakuTrvani;
            this.foPojisteniOd.AlwaysEditable = true;
            this.foPojisteniOd.Enabled = true;
            this.foPojisteniOd.FieldName = "PojisteniOd";
            this.Add(this.foPojisteniOd);

            this.foPojisteniDo = new AXDateTimeDataField(this, nameof(foPojisteniDo));
            this.foPojisteniDo.Caption = "Pojištění do";
            this.foPojisteniDo.DataSource = this.datasourceBezPriznakuTrvani;
            this.foPojisteniDo.AlwaysEditable = true;
            this.foPojisteniDo.Enabled = true;
            this.foPojisteniDo.FieldName = "PojisteniDo";
            this.Add(this.foPojisteniDo);

            this.foCastkaOdvodPojistneho = new AXTextDataField(this, nameof(foCastkaOdvodPojistneho));
            this.foCastkaOdvodPojistneho.Caption = "Vyměřovací základ SP";
            this.foCastkaOdvodPojistneho.DataSource = this.datasourceBezPriznakuVymerovaciZaklad;
            this.foCastkaOdvodPojistneho.AlwaysEditable = true;
            this.foCastkaOdvodPojistneho.DataMemberInfo = typeof(decimal);
            this.foCastkaOdvodPojistneho.Mask = "n0";
            this.foCastkaOdvodPojistneho.FieldName = "CastkaOdvodPojistneho";
            this.Add(this.foCastkaOdvodPojistneho);

            this.foSocialniPojisteniZamestnanec = new AXTextDataField(this, nameof(foSocialniPojisteniZamestnanec));
            this.foSocialniPojisteniZamestnanec.Caption = "SP zaměstnanec";
            this.foSocialniPojisteniZamestnanec.DataSource = this.datasourceBezPriznakuPojisteniZamestnanec;
            this.foSocialniPojisteniZamestnanec.AlwaysEditable = true;
            this.foSocialniPojisteniZamestnanec.DataMemberInfo = typeof(decimal);
            this.foSocialniPojisteniZamestnanec.Mask = "n0";
            this.foSocialniPojisteniZamestnanec.FieldName = "SocialniPojisteni";
            this.Add(this.foSocialniPojisteniZamestnanec);

            this.foSocialniPojisteniZamestnavatel = new AXTextDataField(this, nameof(foSocialniPojisteniZamestnavatel));
            this.foSocialniPojisteniZamestnavatel.Caption = "SP zaměstnavatel";
            this.foSocialniPojisteniZamestnavatel.DataSource = this.datasourceBezPriznakuPojisteniZamestnavatel;
            this.foSocialniPojisteniZamestnavatel.AlwaysEditable = true;
            this.foSocialniPojisteniZamestnavatel.DataMemberInfo = typeof(decimal);
            this.foSocialniPojisteniZamestnavatel.Mask = "n0";
            this.foSocialniPojisteniZamestnavatel.FieldName = "SocialniPojisteni";
            this.Add(this.foSocialniPojisteniZamestnavatel);

            this.foStanovenyFond = new AXTextDataField(this, nameof(foStanovenyFond));
            this.foStanovenyFond.Caption = "Stanovený fond";
            this.foStanovenyFond.DataSource = this.datasourceBezPriznakuFondPracovniDoby;
            this.foStanovenyFond.AlwaysEditable = true;
            this.foStanovenyFond.DataMemberInfo = typeof(decimal);
            this.foStanovenyFond.Mask = "n2";
            this.foStanovenyFond.FieldName = "StanovenyFond";
            this.Add(this.foStanovenyFond);

            this.foSjednanyFond = new AXTextDataField(this, nameof(foSjednanyFond));
            this.foSjednanyFond.Caption = "Sjednaný fond";
            this.foSjednanyFond.DataSource = this.datasourceBezPriznakuFondPracovniDoby;
            this.foSjednanyFond.AlwaysEditable = true;
            this.foSjednanyFond.DataMemberInfo = typeof(decimal);
            this.foSjednanyFond.Mask = "n2";
            this.foSjednanyFond.FieldName = "SjednanyFond";
            this.Add(this.foSjednanyFond);

            this.foStanovenaTydenniDoba = new AXTextDataField(this, nameof(foStanovenaTydenniDoba));
            this.foStanovenaTydenniDoba.Caption = "Stanovená týdenní doba";
            this.foStanovenaTydenniDoba.DataSource = this.datasourceBezPriznakuFondPracovniDoby;
            this.foStanovenaTydenniDoba.AlwaysEditable = true;
            this.foStanovenaTydenniDoba.DataMemberInfo = typeof(decimal);
            this.foStanovenaTydenniDoba.Mask = "n2";
            this.foStanovenaTydenniDoba.FieldName = "StanovenaTydenniDoba";
            this.Add(this.foStanovenaTydenniDoba);

            this.foDnyEvidencniStav = new AXTextDataField(this, nameof(foDnyEvidencniStav));
            this.foDnyEvidencniStav.Caption = "Dny evidenční stav";
            this.foDnyEvidencniStav.DataSource = this.datasourceBezPriznakuOdpracovaneDny;
            this.foDnyEvidencniStav.AlwaysEditable = true;
            this.foDnyEvidencniStav.DataMemberInfo = typeof(int);
            this.foDnyEvidencniStav.FieldName = "DnyEvidencniStav";
            this.Add(this.foDnyEvidencniStav);

            this.foDnyOdpracovanePocet = new AXTextDataField(this, nameof(foDnyOdpracovanePocet));
            this.foDnyOdpracovanePocet.Caption = "Dny odpracované";
            this.foDnyOdpracovanePocet.DataSource = this.datasourceBezPriznakuOdpracovaneDny;
            this.foDnyOdpracovanePocet.AlwaysEditable = true;
            this.foDnyOdpracovanePocet.DataMemberInfo = typeof(int);
            this.foDnyOdpracovanePocet.FieldName = "DnyOdpracovanePocet";
            this.Add(this.foDnyOdpracovanePocet);

            this.foOdpracovaneHodinyPocet = new AXTextDataField(this, nameof(foOdpracovaneHodinyPocet));
            this.foOdpracovaneHodinyPocet.Caption = "Odpracované hodiny";
            this.foOdpracovaneHodinyPocet.DataSource = this.datasourceBezPriznakuOdpracovaneHodiny;
            this.foOdpracovaneHodinyPocet.AlwaysEditable = true;
            this.foOdpracovaneHodinyPocet.DataMemberInfo = typeof(decimal);
            this.foOdpracovaneHodinyPocet.Mask = "n2";
            this.foOdpracovaneHodinyPocet.FieldName = "Pocet";
            this.Add(this.foOdpracovaneHodinyPocet);

            this.foPrescasHodiny = new AXTextDataField(this, nameof(foPrescasHodiny));
            this.foPrescasHodiny.Caption = "Přesčas hodiny";
            this.foPrescasHodiny.DataSource = this.datasourceBezPriznakuRozpadOdpracovanychHodin;
            this.foPrescasHodiny.AlwaysEditable = true;
            this.foPrescasHodiny.DataMemberInfo = typeof(decimal);
            this.foPrescasHodiny.Mask = "n2";
            this.foPrescasHodiny.FieldName = "Prescas";
            this.Add(this.foPrescasHodiny);

            this.foRizikoHodiny = new AXTextDataField(this, nameof(foRizikoHodiny));
            this.foRizikoHodiny.Caption = "Riziková práce - hodiny";
            this.foRizikoHodiny.DataSource = this.datasourceBezPriznakuRiziko;
            this.foRizikoHodiny.AlwaysEditable = true;
            this.foRizikoHodiny.DataMemberInfo = typeof(decimal);
            this.foRizikoHodiny.Mask = "n2";
            this.foRizikoHodiny.FieldName = "HodinyOdpracovanePocet";
            this.Add(this.foRizikoHodiny);

            this.foRizikoKategorizace = new AXTextDataField(this, nameof(foRizikoKategorizace));
            this.foRizikoKategorizace.Caption = "Riziková práce - kategorizace";
            this.foRizikoKategorizace.DataSource = this.datasourceBezPriznakuRiziko;
            this.foRizikoKategorizace.AlwaysEditable = true;
            this.foRizikoKategorizace.FieldName = "KategorizaceRizikaText";
            this.Add(this.foRizikoKategorizace);

            this.foHodinyNeodpracCelkem = new AXTextDataField(this, nameof(foHodinyNeodpracCelkem));
            this.foHodinyNeodpracCelkem.Caption = "Neodpracované hodiny celkem";
            this.foHodinyNeodpracCelkem.DataSource = this.datasourceBezPriznakuNeodpracovaneHodiny;
            this.foHodinyNeodpracCelkem.AlwaysEditable = true;
            this.foHodinyNeodpracCelkem.DataMemberInfo = typeof(decimal);
            this.foHodinyNeodpracCelkem.Mask = "n2";
            this.foHodinyNeodpracCelkem.FieldName = "HodinyNeodpracCelkem";
            this.Add(this.foHodinyNeodpracCelkem);

            this.foHodinyNeodpracNahrada = new AXTextDataField(this, nameof(foHodinyNeodpracNahrada));
            this.foHodinyNeodpracNahrada.Caption = "Neodpracované hodiny s náhradou";
            this.foHodinyNeodpracNahrada.DataSource = this.datasourceBezPriznakuNeodpracovaneHodiny;
            this.foHodinyNeodpracNahrada.AlwaysEditable = true;
            this.foHodinyNeodpracNahrada.DataMemberInfo = typeof(decimal);
            this.foHodinyNeodpracNahrada.Mask = "n2";
            this.foHodinyNeodpracNahrada.FieldName = "HodinyNeodpracNahrada";
            this.Add(this.foHodinyNeodpracNahrada);

            this.foHodinyNeodpracBezNahrady = new AXTextDataField(this, nameof(foHodinyNeodpracBezNahrady));
            this.foHodinyNeodpracBezNahrady.Caption = "Neodpracované hodiny bez náhrady";
            this.foHodinyNeodpracBezNahrady.DataSource = this.datasourceBezPriznakuNeodpracovaneHodiny;
            this.foHodinyNeodpracBezNahrady.AlwaysEditable = true;
            this.foHodinyNeodpracBezNahrady.DataMemberInfo = typeof(decimal);
            this.foHodinyNeodpracBezNahrady.Mask = "n2";
            this.foHodinyNeodpracBezNahrady.FieldName = "HodinyNeodpracBezNahrady";
            this.Add(this.foHodinyNeodpracBezNahrady);

            this.foHodinyNeodpracNeschop = new AXTextDataField(this, nameof(foHodinyNeodpracNeschop));
            this.foHodinyNeodpracNeschop.Caption = "Neodpracované hodiny neschopnost";
            this.foHodinyNeodpracNeschop.DataSource = this.datasourceBezPriznakuNeodpracovaneHodiny;
            this.foHodinyNeodpracNeschop.AlwaysEditable = true;
            this.foHodinyNeodpracNeschop.DataMemberInfo = typeof(decimal);
            this.foHodinyNeodpracNeschop.Mask = "n2";
            this.foHodinyNeodpracNeschop.FieldName = "HodinyNeodpracNeschop";
            this.Add(this.foHodinyNeodpracNeschop);

            this.foHodinyNeodpracDovol = new AXTextDataField(this, nameof(foHodinyNeodpracDovol));
            this.foHodinyNeodpracDovol.Caption = "Neodpracované hodiny dovolená";
            this.foHodinyNeodpracDovol.DataSource = this.datasourceBezPriznakuNeodpracovaneHodiny;
            this.foHodinyNeodpracDovol.AlwaysEditable = true;
            this.foHodinyNeodpracDovol.DataMemberInfo = typeof(decimal);
            this.foHodinyNeodpracDovol.Mask = "n2";
            this.foHodinyNeodpracDovol.FieldName = "HodinyNeodpracDovol";
            this.Add(this.foHodinyNeodpracDovol);

            this.foHodinyNeodpracOcr = new AXTextDataField(this, nameof(foHodinyNeodpracOcr));
            this.foHodinyNeodpracOcr.Caption = "Neodpracované hodiny OČR";
            this.foHodinyNeodpracOcr.DataSource = this.datasourceBezPriznakuNeodpracovaneHodiny;
            this.foHodinyNeodpracOcr.AlwaysEditable = true;
            this.foHodinyNeodpracOcr.DataMemberInfo = typeof(decimal);
            this.foHodinyNeodpracOcr.Mask = "n2";
            this.foHodinyNeodpracOcr.FieldName = "HodinyNeodpracOcr";
            this.Add(this.foHodinyNeodpracOcr);

            this.foHodinyNeodpracNeomluvenaAbsence = new AXTextDataField(this, nameof(foHodinyNeodpracNeomluvenaAbsence));
            this.foHodinyNeodpracNeomluvenaAbsence.Caption = "Neodpracované hodiny neomluvená absence";
            this.foHodinyNeodpracNeomluvenaAbsence.DataSource = this.datasourceBezPriznakuNeodpracovaneHodiny;
            this.foHodinyNeodpracNeomluvenaAbsence.AlwaysEditable = true;
            this.foHodinyNeodpracNeomluvenaAbsence.DataMemberInfo = typeof(decimal);
            this.foHodinyNeodpracNeomluvenaAbsence.Mask = "n2";
            this.foHodinyNeodpracNeomluvenaAbsence.FieldName = "HodinyNeodpracNeomluvenaAbsence";
            this.Add(this.foHodinyNeodpracNeomluvenaAbsence);

            this.foPrekazkaZamestnanec = new AXTextDataField(this, nameof(foPrekazkaZamestnanec));
            this.foPrekazkaZamestnanec.Caption = "Překážka v práci - zaměstnanec";
            this.foPrekazkaZamestnanec.DataSource = this.datasourceBezPriznakuPrekazkyVPraci;
            this.foPrekazkaZamestnanec.AlwaysEditable = true;
            this.foPrekazkaZamestnanec.DataMemberInfo = typeof(decimal);
            this.foPrekazkaZamestnanec.Mask = "n2";
            this.foPrekazkaZamestnanec.FieldName = "PrekazkaZamestnanec";
            this.Add(this.foPrekazkaZamestnanec);

            this.foPrekazkaZamestnavatel = new AXTextDataField(this, nameof(foPrekazkaZamestnavatel));
            this.foPrekazkaZamestnavatel.Caption = "Překážka v práci - zaměstnavatel";
            this.foPrekazkaZamestnavatel.DataSource = this.datasourceBezPriznakuPrekazkyVPraci;
            this.foPrekazkaZamestnavatel.AlwaysEditable = true;
            this.foPrekazkaZamestnavatel.DataMemberInfo = typeof(decimal);
            this.foPrekazkaZamestnavatel.Mask = "n2";
            this.foPrekazkaZamestnavatel.FieldName = "PrekazkaZamestnavatel";
            this.Add(this.foPrekazkaZamestnavatel);

            this.foObecPrace = new AXTextDataField(this, nameof(foObecPrace));
            this.foObecPrace.Caption = "Obec práce";
            this.foObecPrace.DataSource = this.datasourceBezPriznakuMistoVykonuPrace;
            this.foObecPrace.AlwaysEditable = true;
            this.foObecPrace.FieldName = "Obec";
            this.Add(this.foObecPrace);

            this.foKodObcePrace = new AXTextDataField(this, nameof(foKodObcePrace));
            this.foKodObcePrace.Caption = "Kód obce";
            this.foKodObcePrace.DataSource = this.datasourceBezPriznakuMistoVykonuPrace;
            this.foKodObcePrace.AlwaysEditable = true;
            this.foKodObcePrace.FieldName = "KodObce";
            this.Add(this.foKodObcePrace);

            this.foKodStatuPrace = new AXTextDataField(this, nameof(foKodStatuPrace));
            this.foKodStatuPrace.Caption = "Kód státu";
            this.foKodStatuPrace.DataSource = this.datasourceBezPriznakuMistoVykonuPrace;
            this.foKodStatuPrace.AlwaysEditable = true;
            this.foKodStatuPrace.FieldName = "KodStatu";
            this.Add(this.foKodStatuPrace);

            this.foUplatnujiPrispevekApz = new AXCheckBoxControl(this, nameof(foUplatnujiPrispevekApz));
            this.foUplatnujiPrispevekApz.Caption = "Příspěvek APZ";
            this.foUplatnujiPrispevekApz.DataSource = this.datasourceBezPriznakuVykonavanaPozice;
            this.foUplatnujiPrispevekApz.AlwaysEditable = true;
            this.foUplatnujiPrispevekApz.FieldName = "UplatnujiPrispevekApz";
            this.Add(this.foUplatnujiPrispevekApz);

            this.foFunkcniPozitky = new AXCheckBoxControl(this, nameof(foFunkcniPozitky));
            this.foFunkcniPozitky.Caption = "Funkční požitky";
            this.foFunkcniPozitky.DataSource = this.datasourceBezPriznakuVykonavanaPozice;
            this.foFunkcniPozitky.AlwaysEditable = true;
            this.foFunkcniPozitky.FieldName = "FunkcniPozitky";
            this.Add(this.foFunkcniPozitky);

            this.foDocasnePrideleniEvidovano = new AXCheckBoxControl(this, nameof(foDocasnePrideleniEvidovano));
            this.foDocasnePrideleniEvidovano.Caption = "Dočasné přidělení";
            this.foDocasnePrideleniEvidovano.DataSource = this.datasourceBezPriznakuVykonavanaPozice;
            this.foDocasnePrideleniEvidovano.AlwaysEditable = true;
            this.foDocasnePrideleniEvidovano.FieldName = "DocasnePrideleniEvidovano";
            this.Add(this.foDocasnePrideleniEvidovano);

            this.foEldpKod = new AXTextDataField(this, nameof(foEldpKod));
            this.foEldpKod.Caption = "ELDP kód";
            this.foEldpKod.DataSource = this.datasourceBezPriznakuEldp;
            this.foEldpKod.AlwaysEditable = true;
            this.foEldpKod.FieldName = "Kod";
            this.Add(this.foEldpKod);

            this.foEldpPlatnostOd = new AXDateTimeDataField(this, nameof(foEldpPlatnostOd));
            this.foEldpPlatnostOd.Caption = "ELDP platnost od";
            this.foEldpPlatnostOd.DataSource = this.datasourceBezPriznakuEldp;
            this.foEldpPlatnostOd.AlwaysEditable = true;
            this.foEldpPlatnostOd.Enabled = true;
            this.foEldpPlatnostOd.FieldName = "PlatnostOd";
            this.Add(this.foEldpPlatnostOd);

            this.foEldpPlatnostDo = new AXDateTimeDataField(this, nameof(foEldpPlatnostDo));
            this.foEldpPlatnostDo.Caption = "ELDP platnost do";
            this.foEldpPlatnostDo.DataSource = this.datasourceBezPriznakuEldp;
            this.foEldpPlatnostDo.AlwaysEditable = true;
            this.foEldpPlatnostDo.Enabled = true;
            this.foEldpPlatnostDo.FieldName = "PlatnostDo";
            this.Add(this.foEldpPlatnostDo);

            this.foEldpPocetDnu = new AXTextDataField(this, nameof(foEldpPocetDnu));
            this.foEldpPocetDnu.Caption = "ELDP počet dnů";
            this.foEldpPocetDnu.DataSource = this.datasourceBezPriznakuEldp;
            this.foEldpPocetDnu.AlwaysEditable = true;
            this.foEldpPocetDnu.DataMemberInfo = typeof(int);
            this.foEldpPocetDnu.FieldName = "PocetDnu";
            this.Add(this.foEldpPocetDnu);

            this.foEldpVymerovaciZaklad = new AXTextDataField(this, nameof(foEldpVymerovaciZaklad));
            this.foEldpVymerovaciZaklad.Caption = "ELDP vyměřovací základ";
            this.foEldpVymerovaciZaklad.DataSource = this.datasourceBezPriznakuEldp;
            this.foEldpVymerovaciZaklad.AlwaysEditable = true;
            this.foEldpVymerovaciZaklad.DataMemberInfo = typeof(decimal);
            this.foEldpVymerovaciZaklad.Mask = "n0";
            this.foEldpVymerovaciZaklad.FieldName = "VymerovaciZaklad";
            this.Add(this.foEldpVymerovaciZaklad);

            this.foEldpVylouceneDny = new AXTextDataField(this, nameof(foEldpVylouceneDny));
            this.foEldpVylouceneDny.Caption = "ELDP vyloučené dny";
            this.foEldpVylouceneDny.DataSource = this.datasourceBezPriznakuEldp;
            this.foEldpVylouceneDny.AlwaysEditable = true;
            this.foEldpVylouceneDny.DataMemberInfo = typeof(int);
            this.foEldpVylouceneDny.FieldName = "VylouceneDny";
            this.Add(this.foEldpVylouceneDny);

            this.foEldpVylDocasNeschopnost = new AXTextDataField(this, nameof(foEldpVylDocasNeschopnost));
            this.foEldpVylDocasNeschopnost.Caption = "ELDP vyl. dny - dočasná neschopnost";
            this.foEldpVylDocasNeschopnost.DataSource = this.datasourceBezPriznakuEldpVylouceneDny;
            this.foEldpVylDocasNeschopnost.AlwaysEditable = true;
            this.foEldpVylDocasNeschopnost.DataMemberInfo = typeof(int);
            this.foEldpVylDocasNeschopnost.FieldName = "DocasNeschopnost";
            this.Add(this.foEldpVylDocasNeschopnost);

            this.foEldpVylPenezitaPomocMaterstvi = new AXTextDataField(this, nameof(foEldpVylPenezitaPomocMaterstvi));
            this.foEldpVylPenezitaPomocMaterstvi.Caption = "ELDP vyl. dny - PPM";
            this.foEldpVylPenezitaPomocMaterstvi.DataSource = this.datasourceBezPriznakuEldpVylouceneDny;
            this.foEldpVylPenezitaPomocMaterstvi.AlwaysEditable = true;
            this.foEldpVylPenezitaPomocMaterstvi.DataMemberInfo = typeof(int);
            this.foEldpVylPenezitaPomocMaterstvi.FieldName = "PenezitaPomocMaterstvi";
            this.Add(this.foEldpVylPenezitaPomocMaterstvi);

            this.foEldpVylOsetrovaniClenaRodiny = new AXTextDataField(this, nameof(foEldpVylOsetrovaniClenaRodiny));
            this.foEldpVylOsetrovaniClenaRodiny.Caption = "ELDP vyl. dny - ošetřování";
            this.foEldpVylOsetrovaniClenaRodiny.DataSource = this.datasourceBezPriznakuEldpVylouceneDny;
            this.foEldpVylOsetrovaniClenaRodiny.AlwaysEditable = true;
            this.foEldpVylOsetrovaniClenaRodiny.DataMemberInfo = typeof(int);
            this.foEldpVylOsetrovaniClenaRodiny.FieldName = "OsetrovaniClenaRodiny";
            this.Add(this.foEldpVylOsetrovaniClenaRodiny);

            this.foEldpVylOtcovska = new AXTextDataField(this, nameof(foEldpVylOtcovska));
            this.foEldpVylOtcovska.Caption = "ELDP vyl. dny - otcovská";
            this.foEldpVylOtcovska.DataSource = this.datasourceBezPriznakuEldpVylouceneDny;
            this.foEldpVylOtcovska.AlwaysEditable = true;
            this.foEldpVylOtcovska.DataMemberInfo = typeof(int);
            this.foEldpVylOtcovska.FieldName = "Otcovska";
            this.Add(this.foEldpVylOtcovska);

            this.foEldpVylOmluvenaNepritomnost = new AXTextDataField(this, nameof(foEldpVylOmluvenaNepritomnost));
            this.foEldpVylOmluvenaNepritomnost.Caption = "ELDP vyl. dny - omluvená nepřítomnost";
            this.foEldpVylOmluvenaNepritomnost.DataSource = this.datasourceBezPriznakuEldpVylouceneDny;
            this.foEldpVylOmluvenaNepritomnost.AlwaysEditable = true;
            this.foEldpVylOmluvenaNepritomnost.DataMemberInfo = typeof(int);
            this.foEldpVylOmluvenaNepritomnost.FieldName = "OmluvenaNepritomnost";
            this.Add(this.foEldpVylOmluvenaNepritomnost);

            this.foEldpVylPracovniNeschopnost = new AXTextDataField(this, nameof(foEldpVylPracovniNeschopnost));
            this.foEldpVylPracovniNeschopnost.Caption = "ELDP vyl. dny - pracovní neschopnost";
            this.foEldpVylPracovniNeschopnost.DataSource = this.datasourceBezPriznakuEldpVylouceneDny;
            this.foEldpVylPracovniNeschopnost.AlwaysEditable = true;
            this.foEldpVylPracovniNeschopnost.DataMemberInfo = typeof(int);
            this.foEldpVylPracovniNeschopnost.FieldName = "PracovniNeschopnost";
            this.Add(this.foEldpVylPracovniNeschopnost);

            this.foEldpVylVyplaceniDavek = new AXTextDataField(this, nameof(foEldpVylVyplaceniDavek));
            this.foEldpVylVyplaceniDavek.Caption = "ELDP vyl. dny - vyplacení dávek";
            this.foEldpVylVyplaceniDavek.DataSource = this.datasourceBezPriznakuEldpVylouceneDny;
            this.foEldpVylVyplaceniDavek.AlwaysEditable = true;
            this.foEldpVylVyplaceniDavek.DataMemberInfo = typeof(int);
            this.foEldpVylVyplaceniDavek.FieldName = "VyplaceniDavek";
            this.Add(this.foEldpVylVyplaceniDavek);

            this.foEldpOdecitaneDny = new AXTextDataField(this, nameof(foEldpOdecitaneDny));
            this.foEldpOdecitaneDny.Caption = "ELDP odečítané dny";
            this.foEldpOdecitaneDny.DataSource = this.datasourceBezPriznakuEldp;
            this.foEldpOdecitaneDny.AlwaysEditable = true;
            this.foEldpOdecitaneDny.DataMemberInfo = typeof(int);
            this.foEldpOdecitaneDny.FieldName = "OdecitaneDny";
            this.Add(this.foEldpOdecitaneDny);

            this.foEldpRadky = new AXViewerControl(this, nameof(foEldpRadky));
            this.foEldpRadky.Caption = "ELDP řádky";
            this.foEldpRadky.DataSource = this.datasourceBezPriznakuEldpRadky;
            this.foEldpRadky.Enabled = true;
            this.Add(this.foEldpRadky);

            this.foNahradyMzdyZuctovane = new AXTextDataField(this, nameof(foNahradyMzdyZuctovane));
            this.foNahradyMzdyZuctovane.Caption = "Náhrady mezd zúčtované";
            this.foNahradyMzdyZuctovane.DataSource = this.datasourceBezPriznakuNahrady;
            this.foNahradyMzdyZuctovane.AlwaysEditable = true;
            this.foNahradyMzdyZuctovane.DataMemberInfo = typeof(decimal);
            this.foNahradyMzdyZuctovane.Mask = "n0";
            this.foNahradyMzdyZuctovane.FieldName = "MzdyZuctovane";
            this.Add(this.foNahradyMzdyZuctovane);

            this.foNahradyDovolena = new AXTextDataField(this, nameof(foNahradyDovolena));
            this.foNahradyDovolena.Caption = "Náhrady - dovolená";
            this.foNahradyDovolena.DataSource = this.datasourceBezPriznakuNahrady;
            this.foNahradyDovolena.AlwaysEditable = true;
            this.foNahradyDovolena.DataMemberInfo = typeof(decimal);
            this.foNahradyDovolena.Mask = "n0";
            this.foNahradyDovolena.FieldName = "Dovolena";
            this.Add(this.foNahradyDovolena);

            this.foNahradySvatky = new AXTextDataField(this, nameof(foNahradySvatky));
            this.foNahradySvatky.Caption = "Náhrady - svátky";
            this.foNahradySvatky.DataSource = this.datasourceBezPriznakuNahrady;
            this.foNahradySvatky.AlwaysEditable = true;
            this.foNahradySvatky.DataMemberInfo = typeof(decimal);
            this.foNahradySvatky.Mask = "n0";
            this.foNahradySvatky.FieldName = "Svatky";
            this.Add(this.foNahradySvatky);

            this.foNahradyPrekazkyZamestnavatel = new AXTextDataField(this, nameof(foNahradyPrekazkyZamestnavatel));
            this.foNahradyPrekazkyZamestnavatel.Caption = "Náhrady - překážky zaměstnavatel";
            this.foNahradyPrekazkyZamestnavatel.DataSource = this.datasourceBezPriznakuNahrady;
            this.foNahradyPrekazkyZamestnavatel.AlwaysEditable = true;
            this.foNahradyPrekazkyZamestnavatel.DataMemberInfo = typeof(decimal);
            this.foNahradyPrekazkyZamestnavatel.Mask = "n0";
            this.foNahradyPrekazkyZamestnavatel.FieldName = "PrekazkyZamestnavatel";
            this.Add(this.foNahradyPrekazkyZamestnavatel);

            this.foNahradyPrekazkyZamestnanec = new AXTextDataField(this, nameof(foNahradyPrekazkyZamestnanec));
            this.foNahradyPrekazkyZamestnanec.Caption = "Náhrady - překážky zaměstnanec";
            this.foNahradyPrekazkyZamestnanec.DataSource = this.datasourceBezPriznakuNahrady;
            this.foNahradyPrekazkyZamestnanec.AlwaysEditable = true;
            this.foNahradyPrekazkyZamestnanec.DataMemberInfo = typeof(decimal);
            this.foNahradyPrekazkyZamestnanec.Mask = "n0";
            this.foNahradyPrekazkyZamestnanec.FieldName = "PrekazkyZamestnanec";
            this.Add(this.foNahradyPrekazkyZamestnanec);

            this.foNahradyDocasnaNeschopnost = new AXTextDataField(this, nameof(foNahradyDocasnaNeschopnost));
            this.foNahradyDocasnaNeschopnost.Caption = "Náhrady - dočasná neschopnost";
            this.foNahradyDocasnaNeschopnost.DataSource = this.datasourceBezPriznakuNahrady;
            this.foNahradyDocasnaNeschopnost.AlwaysEditable = true;
            this.foNahradyDocasnaNeschopnost.DataMemberInfo = typeof(decimal);
            this.foNahradyDocasnaNeschopnost.Mask = "n0";
            this.foNahradyDocasnaNeschopnost.FieldName = "DocasnaNeschopnost";
            this.Add(this.foNahradyDocasnaNeschopnost);
        }
    }
}
