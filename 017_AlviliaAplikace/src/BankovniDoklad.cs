/*
 * Keeps a bank document: its bank account, statement number, balances, rows (Radky) and
 * transactions, and turns the rows into accounting entries (UcetniZapisy). DoplnObratOperativy
 * fills KreditRadky and DebetRadky, which Obrat and KonecnyZustatekOperativni read. DoplnZustatky
 * computes opening balances from earlier ledger entries and earlier rows of the same series, then
 * calls DoplnKonecneZustatky to add this document's own entries. PrepoctiDPH rebuilds the VAT
 * summary rows (RadkyDPH), which ZuctujRadkyBankovnihoDokladu later reads to book tax;
 * ZuctujDoklad deletes the old entries before calling it. Further helpers pair rows with ledger
 * items by variable symbol or text, and assign movement kinds from stored filter criteria.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Core;
using System.Data;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Collections;
using System.Globalization;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Bank document entity derived from Doklad; the Zkratka attribute gives it the code BV.
	/// </summary>
	[DataInfo("Bankovní doklad")]
	[Zkratka( "BV")]
	[NeKopirovat]
  public class BankovniDoklad : Doklad 
	{
		public BankovniDoklad(Session session) : base(session)
		{
		}
		public BankovniDoklad(AXSpace dataSpace) : base(dataSpace) { }

    public override void AfterConstruction()
    {
      base.AfterConstruction();

      // A new document starts with Příjem as the last-entered side, so the first row entered
      // defaults to incoming.
      this.StranaPosledniZadana = StranaBankovniTransakceEnum.Příjem;
    }

		private BankovniUcet _BankovniUcet;
		[AXBindable("Bankovní účet")]
		public BankovniUcet BankovniUcet
		{
			get{ return (BankovniUcet)GetMemberValue("BankovniUcet", ref _BankovniUcet); }
			set{ SetMemberValue("BankovniUcet", value, ref _BankovniUcet); }
		}
		private int _VypisCislo;
    [AXBindable("Výpis číslo")]
    public int VypisCislo
    {
      get { return GetMemberValue(nameof(VypisCislo), ref _VypisCislo); }
      set { SetMemberValue(nameof(VypisCislo), value, ref _VypisCislo); }
    }
    private Ucet _Ucet;
    [AXBindable("Účet banky")]
    public Ucet Ucet
    {
      get { return (Ucet)GetMemberValue("Ucet", ref _Ucet); }
      set { SetMemberValue("Ucet", value, ref _Ucet); }
    }
		/// <summary>
		/// Stored opening balance, unlike the accounting and operational balances below, which are
		/// not persisted and are only filled by the Dopln methods.
		/// </summary>
		private decimal _PocatecniZustatek;
		[AXBindable("Počáteční zůstatek", "n2")]
		public decimal PocatecniZustatek
		{
			get{ return GetMemberValue("PocatecniZustatek", ref _PocatecniZustatek); }
			set{ SetMemberValue("PocatecniZustatek", value, ref _PocatecniZustatek); }
		}
	  private decimal _Konecnyzustatek;
	  [AXBindable("Konečný zůstatek", "n2")]
	  public decimal Konecnyzustatek
	  {
	    get { return GetMemberValue(nameof(Konecnyzustatek), ref _Konecnyzustatek); }
	    set { SetMemberValue(nameof(Konecnyzustatek), value, ref _Konecnyzustatek); }
	  }
    /// <summary>
    /// Opening accounting balance in Kč, filled by DoplnZustatky from CastkaKC of earlier entries
    /// on the bank account in any currency.
    /// </summary>
    private decimal _PocatecniZustatekUcetniKc;
    [AXBindable("Počáteční zůstatek účetní Kč")]
    [NonPersistent]
    public decimal PocatecniZustatekUcetniKc
    {
      get { return GetMemberValue(nameof(PocatecniZustatekUcetniKc), ref _PocatecniZustatekUcetniKc); }
      set { SetMemberValue(nameof(PocatecniZustatekUcetniKc), value, ref _PocatecniZustatekUcetniKc); }
    }
    private decimal _KonecnyZustatekUcetniKc;
    [AXBindable("Konečný zůstatek účetní Kč")]
    [NonPersistent]
    public decimal KonecnyZustatekUcetniKc
    {
      get { return GetMemberValue(nameof(KonecnyZustatekUcetniKc), ref _KonecnyZustatekUcetniKc); }
      set { SetMemberValue(nameof(KonecnyZustatekUcetniKc), value, ref _KonecnyZustatekUcetniKc); }
    }
    /// <summary>
    /// Opening accounting balance from Castka, counted only over entries in the document's
    /// currency.
    /// </summary>
    private decimal _PocatecniZustatekUcetniCM;
    [AXBindable("Počáteční zůstatek účetní CM")]
    [NonPersistent]
    public decimal PocatecniZustatekUcetniCM
    {
      get { return GetMemberValue(nameof(PocatecniZustatekUcetniCM), ref _PocatecniZustatekUcetniCM); }
      set { SetMemberValue(nameof(PocatecniZustatekUcetniCM), value, ref _PocatecniZustatekUcetniCM); }
    }
    private decimal _KonecnyZustatekUcetniCM;
    [AXBindable("Konečný zůstatek účetní CM")]
    [NonPersistent]
    public decimal KonecnyZustatekUcetniCM
    {
      get { return GetMemberValue(nameof(KonecnyZustatekUcetniCM), ref _KonecnyZustatekUcetniCM); }
      set { SetMemberValue(nameof(KonecnyZustatekUcetniCM), value, ref _KonecnyZustatekUcetniCM); }
    }
    /// <summary>
    /// Opening operational balance, summed by DoplnZustatky from earlier rows of the same series
    /// rather than from ledger entries.
    /// </summary>
    private decimal _PocatecniZustatekOperativni;
    [AXBindable("Počáteční zůstatek operativní",ShortDisplayName="Poč. zůstatek")]
    [NonPersistent]
    public decimal PocatecniZustatekOperativni
    {
      get { return GetMemberValue(nameof(PocatecniZustatekOperativni), ref _PocatecniZustatekOperativni); }
      set { SetMemberValue(nameof(PocatecniZustatekOperativni), value, ref _PocatecniZustatekOperativni); }
    }
    /// <summary>
    /// Sum of top-level incoming rows, filled by DoplnObratOperativy; not persisted.
    /// </summary>
    private decimal _KreditRadky;
    [AXBindable("Kredit")]
    [NonPersistent]
    public decimal KreditRadky
    {
      get { return GetMemberValue(nameof(KreditRadky), ref _KreditRadky); }
      set { SetMemberValue(nameof(KreditRadky), value, ref _KreditRadky); }
    }
    /// <summary>
    /// Sum of top-level outgoing rows, filled by DoplnObratOperativy; not persisted.
    /// </summary>
    private decimal _DebetRadky;
    [AXBindable("Debet")]
    [NonPersistent]
    public decimal DebetRadky
    {
      get { return GetMemberValue(nameof(DebetRadky), ref _DebetRadky); }
      set { SetMemberValue(nameof(DebetRadky), value, ref _DebetRadky); }
    }
    /// <summary>
    /// Evaluated from the alias KreditRadky-DebetRadky: with 1500 credit and 400 debit the turnover
    /// is 1100.
    /// </summary>
    [AXBindable("Obrat +/-", "n2")]
    [PersistentAlias("KreditRadky-DebetRadky")]
    [AXCalculated(nameof(KreditRadky), nameof(DebetRadky))]
    public decimal Obrat
    {
      get { return AXEvaluateAlias<decimal>("Obrat"); }
    }
    /// <summary>
    /// Computed on every read: an opening balance of 1000, plus 1500 credit, minus 400 debit, gives
    /// 2100.
    /// </summary>
    [AXBindable("Konečný zůstatek", "n2")]
    [NonPersistent]
    [AXCalculated( nameof(PocatecniZustatekOperativni),nameof(KreditRadky) ,nameof(DebetRadky))]
    public decimal KonecnyZustatekOperativni
    {
      get { return PocatecniZustatekOperativni + KreditRadky - DebetRadky; }
    }
    private string _SouborSNactenymVypisem;
    [AXBindable("SouborSNactenymVypisem")]
    [NonPersistent]
    public string SouborSNactenymVypisem
    {
      get { return GetMemberValue(nameof(SouborSNactenymVypisem), ref _SouborSNactenymVypisem); }
      set { SetMemberValue(nameof(SouborSNactenymVypisem), value, ref _SouborSNactenymVypisem); }
    }

		/// <summary>
		/// Initialized in AfterConstruction; not persisted and excluded from auto-generation.
		/// </summary>
		private StranaBankovniTransakceEnum _StranaPosledniZadana;
		[AXBindable("StranaPosledniZadana")]
		[NonPersistent]
    [DoNotAutoGenerate]
    public StranaBankovniTransakceEnum StranaPosledniZadana
		{
      get { return GetMemberValue(nameof(StranaPosledniZadana), ref _StranaPosledniZadana); }
      set { SetMemberValue(nameof(StranaPosledniZadana), value, ref _StranaPosledniZadana); }
    }
    private RadekBankovnihoDokladu _RadekPosledneZadany;
    [AXBindable("RadekPosledneZadany")]
    [NonPersistent]
    public RadekBankovnihoDokladu RadekPosledneZadany
    {
      get { return GetMemberValue(nameof(RadekPosledneZadany), ref _RadekPosledneZadany); }
      set { SetMemberValue(nameof(RadekPosledneZadany), value, ref _RadekPosledneZadany); }
    }
		/// <summary>
		/// Aggregated association: in XPO the transactions are owned by the document and deleted
		/// with it.
		/// </summary>
		[AXBindable("Transakce")]
		[Association("BV-Transakce")]
		[Aggregated()]
		public XPCollection<BankovniTransakce> Transakce
		{
			get{return GetCollection<BankovniTransakce>("Transakce");}
		}
		[AXBindable("Řádky")]
		[Association("BV-Radky")]
		[PevnaVazba()]
		public XPCollection<RadekBankovnihoDokladu> Radky
		{
			get{return GetCollection<RadekBankovnihoDokladu>("Radky");}
		}

    /// <summary>
    /// Series, account and currency OIDs plus the date from the last DoplnZustatky call; a repeat
    /// call with the same four values returns at once and keeps the earlier balances.
    /// </summary>
    private (int?,int?,int?,DateTime) naposledyDoplnenyZustatkyPro;

    /// <summary>
    /// Static, so it is shared by every instance; DoplnDruhPohybu rebuilds it on each call.
    /// </summary>
    private static Dictionary<int, string> cacheKriterii;

    public void DoplnZustatky()
    {
      // Any null reference becomes a null OID in the key, so missing values still compare
      // correctly.
      var take=(Rada?.Oid,this.Ucet?.Oid,this.Mena?.Oid,this.Datum);

      if(take==naposledyDoplnenyZustatkyPro)
        return;

      // Stored before the null checks, so a call that only zeroes the balances also counts as done
      // for this key.
      naposledyDoplnenyZustatkyPro=take;

      // Accounting balances need the series, account, currency and a real date; otherwise both are
      // zeroed.
      if (this.Rada is not null&& this.Ucet is not null && this.Mena is not null && this.Datum > DateTime.MinValue)
      {
        // Entries of the series' fiscal year on the same account and currency, dated strictly
        // before the document: MD adds and Dal subtracts, so MD 500 and Dal 200 give 300.
        PocatecniZustatekUcetniCM= Session.Query<UcetniZapis>().Where(x=>x.UcetniMesic.UcetniRok.Oid==this.Rada.UcetniRok.Oid && x.Ucet.Oid==this.Ucet.Oid && x.Mena.Oid==this.Mena.Oid &&x.Datum<this.Datum).Sum(x=>x.Strana==StranaObratuUctuEnum.MD?x.Castka:-x.Castka);
        // Same sum in Kč, but without the currency filter, so every currency booked on the account
        // counts.
        PocatecniZustatekUcetniKc= Session.Query<UcetniZapis>().Where(x=>x.UcetniMesic.UcetniRok.Oid==this.Rada.UcetniRok.Oid && x.Ucet.Oid==this.Ucet.Oid &&x.Datum<this.Datum).Sum(x=>x.Strana==StranaObratuUctuEnum.MD?x.CastkaKC:-x.CastkaKC);   
      }
      else
      {
        PocatecniZustatekUcetniCM=0;
        PocatecniZustatekUcetniKc=0;
      }

      if (this.Rada != null && this.Datum > DateTime.MinValue)
      {
        // Rows of any document in the same series dated before this one; split children
        // (RozpisParent set) are left out so split amounts count once. Příjem adds and every other
        // side subtracts.
        this.PocatecniZustatekOperativni= Session.Query<RadekBankovnihoDokladu>().Where(x=>x.Doklad.Rada != null && x.Doklad.Rada.Oid==this.Rada.Oid && x.Datum<this.Datum && x.RozpisParent==null).Sum(x=>x.Strana==StranaBankovniTransakceEnum.Příjem?x.Castka:-x.Castka);  
      }
      else
      {
        this.PocatecniZustatekOperativni=0;
      }

      // Closing balances build on the opening values set just above, so this call must come last.
      DoplnKonecneZustatky();
    }

    /// <summary>
    /// Only top-level rows are counted; a row whose side is neither Příjem nor Výdej goes into
    /// neither total.
    /// </summary>
    public void DoplnObratOperativy()
		{
      KreditRadky = Radky.ToList().Where(x => x.Strana == StranaBankovniTransakceEnum.Příjem && x.RozpisParent==null).Sum(x => x.Castka);
      DebetRadky = Radky.ToList().Where(x => x.Strana == StranaBankovniTransakceEnum.Výdej && x.RozpisParent==null).Sum(x => x.Castka);
    }

    public void DoplnKonecneZustatky()
    {
      // Adds only this document's own entries on the bank account in its currency: an opening
      // balance of 300 plus an own MD entry of 100 gives 400.
      this.KonecnyZustatekUcetniCM=this.PocatecniZustatekUcetniCM+this.UcetniZapisy.ToList().Where(x=>x.Ucet==this.Ucet&&x.Mena==this.Mena).Sum(x=>x.Strana==StranaObratuUctuEnum.MD?x.Castka:-x.Castka);	
	    // Kč version: account filter only, summing CastkaKC.
	    this.KonecnyZustatekUcetniKc=this.PocatecniZustatekUcetniKc+this.UcetniZapisy.ToList().Where(x=>x.Ucet==this.Ucet).Sum(x=>x.Strana==StranaObratuUctuEnum.MD?x.CastkaKC:-x.CastkaKC);  
    }

    public void PrepoctiDPH()
    {
      // VAT summary rows not tied to an advance document are zeroed before rebuilding, so amounts
      // are not added twice; rows tied to an advance document are kept and never merged into.
      foreach (RadekDPH rdph in this.RadkyDPH.ToList().Where(x => x.DokladZaloha == null))
      {
        rdph.ZakladCM = 0;
        rdph.DanPovinnostCM = 0;
        rdph.DanOdpocetCM = 0;
      }

      // Builds one summary row per SkupinaDPH from the VAT rows; an existing row not tied to an
      // advance document is reused, otherwise a new one is created and added.
      foreach (RadekBankovnihoDokladu rdok in this.Radky)
      {
        if (rdok.JeDPH && rdok.SkupinaDPH !=null)
        {
          RadekDPH rdph = null;
          rdph = this.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Oid == rdok.SkupinaDPH.Oid && x.DokladZaloha == null);
          if (rdph == null)
          {
            rdph = new RadekDPH(this.Session);
            rdph.SkupinaDPH = rdok.SkupinaDPH;
            this.RadkyDPH.Add(rdph);
          }

          rdph.ZakladCM += rdok.Zaklad;
          rdph.DanOdpocetCM += rdok.DPHOdpocet;
          rdph.DanPovinnostCM += rdok.DPHPovinnost;
          // Kratit and PouzitPomer are overwritten by each row of the group, so the last row
          // processed decides them.
          rdph.Kratit = rdok.KratitDPH;
          rdph.PouzitPomer = rdok.PomerDPH;
        }
      }

      // Summary rows left with a zero base are deleted; the rest are converted to national
      // currency.
      foreach (RadekDPH rdph in this.RadkyDPH.ToList().Where(x=>x.DokladZaloha == null))
      {
        if (rdph.ZakladCM == 0)
        {
          rdph.Delete();
        }
        else
        {
          rdph.prepoctiNaNarodniMenu();
        }
      }
    }

    /// <summary>
    /// Rebuilds every accounting entry of the document. PotlacitDoplneniUcetnichZapisu is held true
    /// during the rebuild and restored to its previous value at the end; JeZuctovan stores the
    /// overall result.
    /// </summary>
    public override bool ZuctujDoklad(ref string chyby)
    {
      var nastaveni = PotlacitDoplneniUcetnichZapisu;
      this.PotlacitDoplneniUcetnichZapisu = true;

      // Errors from earlier calls are cleared; later steps only append to chyby.
      chyby = "";

      bool ok = true;

      // smazání smyčkových salden zaplacených
      foreach (UcetniZapis uz in UcetniZapisy.ToList().Where(x => x.PolozkaSalda != null && x.PolozkaSalda.Druh==DruhPolozkySaldaEnum.Jiné_saldokonto && x.PolozkaSalda.IsNew))
      {
        // Only ledger items of kind Jiné_saldokonto that are still new, meaning never saved, are
        // deleted together with the old entries.
        uz.PolozkaSalda.Delete();
      }
      // Removes all existing entries, so posting starts from an empty collection.
      this.Session.Delete(UcetniZapisy);

      // Posting failures are collected with &=, so the steps after it still run.
      ok &= ZuctujRadkyBankovnihoDokladu(ref chyby);
      this.PrepoctiModryUcetniZapis(-1);
      this.DoplnKonecneZustatky();

      this.JeZuctovan = ok;

      this.PotlacitDoplneniUcetnichZapisu=nastaveni;
      return ok;
    }

    /// <summary>
    /// Decides whether the document is an accounting document. Any row whose DP has Kod "00" makes
    /// it non-accounting and returns early, leaving DUUP and JeZuctovan unchanged.
    /// </summary>
    public override void NastavUcetniDoklad()
    {

      if (Radky.Any(x => x.DP != null && x.DP.Kod == "00"))
      {
        this.JeUcetniDoklad = false;
        return;
      }
      else
      {
        this.JeUcetniDoklad = true;
      }


      if (this.JeUcetniDoklad)
      {
        // An accounting document takes DUUP from its date and counts as posted only when it
        // already has entries.
        this.DUUP = this.Datum;
        if (this.UcetniZapisy.Count == 0)
        {
          this.JeZuctovan = false;
        }
        else
        {
          this.JeZuctovan = true;
        }
      }
    }

    /// <summary>
    /// PouzeText and PouzePoznamka return one part, with null turned into an empty string; any
    /// other value joins both, so "Platba" and " 123" give "Platba 123", and a null part just drops
    /// out of the join.
    /// </summary>
    static internal string SestavPoznamkuUcetnihoZapisu(string text,string poznamka,ObsahPoznamkyUcetnihoZapisuBVEnum obsah)
    {
      switch (obsah)
      {
        case ObsahPoznamkyUcetnihoZapisuBVEnum.PouzeText:
          return text ?? string.Empty;
        case ObsahPoznamkyUcetnihoZapisuBVEnum.PouzePoznamka:
          return poznamka ?? string.Empty;
        default:
          return text + poznamka;
      }
    }

    /// <summary>
    /// Posts the rows. Rows are grouped by date and stranaProUcto; each group gets a header entry
    /// (Radek 0) on the bank account, one entry per row on that row's account, and a
    /// joining-account entry for any VAT difference. VAT summary entries come last. Setup failures
    /// return false at once; failures on single items set ok to false, append to chyby and the
    /// posting continues.
    /// </summary>
    public bool ZuctujRadkyBankovnihoDokladu(ref string chyby)
    {
      bool ok = true;

      // Dates on or before 1 January 1900 are rejected.
      if (this.Datum <= new DateTime(1900, 1, 1))
      {
        chyby += $"Chybné datum operace {this.Datum}";
        return false;
      }

      // najdu první UO, danému datum
      UcetniMesic uo = this.Session.QueryBy<UcetniMesic>(x => x.DatumOd.Date <= this.Datum.Date && x.DatumDo.Date >= this.Datum.Date && x.Typ==TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();
      if (uo == null)
      {
        chyby += $"Nenalezeno účetní období pro datum {this.Datum}";
        return false;
      }

      Ucet sdvds = null;

      // The VAT joining account is looked up only when summary rows exist, so sdvds stays null
      // without them. A blank setting falls back to a fixed account code.
      if (this.RadkyDPH.Any())
      {
        string kodSpojovacihoUctu = SupervisorKlasikCore.Nastaveni.KodSpojovacihoUctuDPHFD;
        if (string.IsNullOrWhiteSpace(kodSpojovacihoUctu)) kodSpojovacihoUctu = "395000";
        sdvds = this.Session.QueryBy<Ucet>(x => x.Kod == kodSpojovacihoUctu).FirstOrDefault();
        if (sdvds == null)
        {
          chyby += $"Nenalezen spojovací účet pro zúčtování DPH";
          return false;
        }
      }

      // A row whose split total differs from its amount needs the user's confirmation; answering
      // No stops the posting.
      if (this.Radky.Any(x => x.MaRozpis && x.CastkaRozpis != x.Castka))
      {
        if (SupervisorCore.ShowDialogMessage($"Existuje nekorektně rozepsaný řádek{Environment.NewLine}Přesto zúčtovat?", "Chyba", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.None) == SupervisorCore.AXDialogResultEnum.No)
        {
          chyby += $"Chybný rozpis řádku";
          return false;
        }
      }

      var narodniMena = this.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

      // zapis counts distinct row dates; it drives the numbers of the entry pairs.
      int zapis = 0;
      DateTime datumZapisu = DateTime.MinValue;
      int? cisloUOPodleRadku = 0;

      // Split parents (MaRozpis) are skipped, and so are rows on any side other than Příjem or
      // Výdej. Groups run by date, then by side in descending order.
      foreach (var grp in this.Radky.Where(x => !x.MaRozpis && (x.Strana == StranaBankovniTransakceEnum.Příjem || x.Strana == StranaBankovniTransakceEnum.Výdej)).GroupBy(x => new { datum = x.Datum.Date, strana = x.stranaProUcto }).OrderBy(x => x.Key.datum).ThenByDescending(x => x.Key.strana))
      {
        var datumPoloz = grp.Key.datum;
        // zapis grows only when the date changes, so both sides of one date share the same zapis.
        if (datumPoloz != datumZapisu)
        {
          datumZapisu = datumPoloz;
          zapis++;
        }

        // Příjem takes the odd number 2*zapis-1 and the other side the even 2*zapis: the first
        // date gives 1 and 2, the second 3 and 4.
        if (grp.Key.strana == StranaBankovniTransakceEnum.Příjem)
        {
          cisloUOPodleRadku = zapis * 2 - 1;
        }
        else
        {
          cisloUOPodleRadku = zapis * 2;
        }

        if (uo.DatumOd.Date > datumZapisu.Date || uo.DatumDo.Date < datumZapisu.Date)
        {
          uo = this.Session.QueryBy<UcetniMesic>(x => x.DatumOd.Date <= datumZapisu && x.DatumDo.Date >= datumZapisu && x.Typ==TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();
          if (uo == null)
          {
            chyby += $"Nenalezeno účetní období pro datum {datumZapisu.Date}";
            return false;
          }
        }
        
        StranaBankovniTransakceEnum str = grp.Key.strana;

        UcetniZapis uz = new UcetniZapis(this.DatovyProstor);

        Ucet uctU = this.Ucet;
        if (uctU == null)
        {
          chyby += $"Chybí účet banky";
          return false;
        }

        // Change events are suspended while the group's entries are added and resumed after its
        // rows; no return lies in between.
        this.UcetniZapisy.SuspendChangedEvents();

        uz.Datum = datumPoloz;
        uz.UcetniMesic = uo;
        uz.Zapis = cisloUOPodleRadku.Value;
        uz.Radek = 0;
        uz.Ucet = uctU;
        // Incoming money debits the bank account (MD); outgoing money credits it (Dal). Row
        // entries take the opposite side.
        if (str == StranaBankovniTransakceEnum.Příjem)
        {
          uz.Strana = StranaObratuUctuEnum.MD;
        }
        else
        {
          uz.Strana = StranaObratuUctuEnum.Dal;
        }

        uz.Mena = this.Mena; // pokud se neuplatní, dole se přepíše na cizí měnu
        float kurz = 0;

        // National currency uses rate 1. Otherwise the highest row rate in the group is used, a
        // rate of 0 or 1 is looked up for that date, and a rate still at 0 falls back to 1.
        if (this.Mena.JeNarodniMena)
        {
          kurz = 1;
        }
        else
        {
          kurz = grp.Max(x => x.KurzMeny);
          if (kurz == 1 || kurz == 0)
          {
            kurz = BLKurzy.DejKurz(this.Mena, datumPoloz);
          }

          if (kurz == 0)
            kurz = 1;
        }

        uz.KurzMeny = kurz;

        // Headers sort at number*1000000, ahead of the row entries ranked under the same even
        // number.
        uz.Razeni = cisloUOPodleRadku.Value * 1000000;
        
        UcetniZapisy.Add(uz);

        // An odd header number is rounded up to the next even one, so row entries of both sides of
        // a date rank under one base; 3 becomes 4.
        int cislomodreho = cisloUOPodleRadku.Value;
        if (cislomodreho % 2 == 1)
        {
          cislomodreho++;
        }

        int radekSestavy = 0;
        int rvypisu = 0;
        int poslednirvypisu = 0;
        foreach (RadekBankovnihoDokladu rdok in grp.OrderBy(x => x.RadekVypisu))
        {
          decimal cm = 0;
          decimal kc = 0;

          cm = rdok.Castka;

          // The Kč amount is rounded to 2 places: 100.00 at rate 25.3 gives 2530.00.
          kc = (cm * Convert.ToDecimal(kurz)).Round(2);

          //modré
          Ucet uctD = rdok.Ucet;

          StranaObratuUctuEnum order;
          if (str == StranaBankovniTransakceEnum.Příjem)
            order = StranaObratuUctuEnum.Dal;
          else
            order = StranaObratuUctuEnum.MD;

          Subjekt radkySubjekt = null;
          Stredisko rsubjekt = null;
          Cinnost rcinnost = null;
          Zakazka rzakazka = null;
          Stroj rstroj = null;

          // The subject comes from the document header; the cost-centre fields come from the row.
          radkySubjekt = this.Subjekt;
          rsubjekt = rdok.Stredisko;
          rcinnost = rdok.Cinnost;
          rzakazka = rdok.Zakazka;
          rstroj = rdok.Stroj;

          PolozkaSaldokonta polsal = null;
          PohybSaldokonta pohSal = null;

          decimal osel = 0;
          decimal dph = 0;
          // A row's movement takes precedence and also supplies the amount stored in CastkaSalda;
          // without one, only a Jiné_saldokonto item is linked directly.
          if (rdok.PohybSaldokonta!=null)
          {
            pohSal = rdok.PohybSaldokonta;
            polsal = rdok.PohybSaldokonta.PolozkaSalda;
            osel = rdok.PohybSaldokonta.Castka;
          }
          else if(rdok.PolozkaSalda!=null && rdok.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Jiné_saldokonto)
          {
            polsal = rdok.PolozkaSalda;
          }

          UcetniZapis uzd = new UcetniZapis(this.Session);

          uzd.Zapis = uz.Zapis;
          radekSestavy++;
          // rvypisu counts repeats of the same RadekVypisu. With base 4 and row 7, the first entry
          // ranks 4007000 and the next entry on row 7 ranks 4007001.
          if (rdok.RadekVypisu == poslednirvypisu)
          {
            rvypisu++;
          }
          else
          {
            rvypisu = 0;
          }

          uzd.Razeni = cislomodreho * 1000000 + rdok.RadekVypisu * 1000 + rvypisu;
          poslednirvypisu = rdok.RadekVypisu;
          uzd.Radek = radekSestavy;
          uzd.Datum = datumPoloz;
          uzd.UcetniMesic = uo;
          uzd.Ucet = uctD;
          uzd.Strana = order;
          uzd.PohybSalda = pohSal;
          uzd.PolozkaSalda = polsal;

          // Falls back to the ledger item's subject only when the document has none.
          if (radkySubjekt != null)
            uzd.Subjekt = radkySubjekt;
          else if (uzd.PolozkaSalda?.Subjekt != null && uzd.Subjekt == null)
            uzd.Subjekt = uzd.PolozkaSalda.Subjekt;

          uzd.Stredisko = rsubjekt;
          uzd.Cinnost = rcinnost;
          uzd.Zakazka = rzakazka;
          uzd.Stroj = rstroj;

          UcetniZapisy.Add(uzd);

          // For a VAT row the entry carries only the base; the tax is picked by side (DPHOdpocet
          // on MD, DPHPovinnost on Dal) and booked below on the joining account.
          if (rdok.JeDPH && (rdok.DPHPovinnost != 0 || rdok.DPHOdpocet != 0))
          {
            uzd.Castka = rdok.Zaklad;

            if (uzd.Strana == StranaObratuUctuEnum.MD)
            {
              dph = rdok.DPHOdpocet;
            }
            else
            {
              dph = rdok.DPHPovinnost;
            }

            uzd.CastkaKC = (uzd.Castka * Convert.ToDecimal(kurz)).Round(2);
          }
          else
          {
            // A row marked to switch sides stays on the same side with negated amounts.
            if (rdok.PrehoditStranuUctu)
            {
              uzd.Castka = -rdok.Castka;
              uzd.CastkaKC = -kc;
            }
            else
            {
              uzd.Castka = rdok.Castka;
              uzd.CastkaKC = kc;
            }
          }

          uzd.Mena = this.Mena;

          uzd.KurzMeny = kurz;

          uzd.CastkaSalda = osel;

          uzd.Poznamka = SestavPoznamkuUcetnihoZapisu(rdok.Text,rdok.Poznamka,SupervisorKlasikCore.Nastaveni.ObsahPoznamkyUcetnihoZapisuBV);

          // Settling an item when the item or the entry is in foreign currency splits the payment
          // through BLUcetnictvi; a failure is recorded and posting goes on.
          if (uzd.PohybSalda != null && uzd.PohybSalda.DruhUcetni == DruhPohybuSaldaUcetniEnum.Vyrovnani)
          {
            if (!uzd.PohybSalda.PolozkaSalda.Mena.JeNarodniMena || !uzd.Mena.JeNarodniMena)
            {
              if (!BLUcetnictvi.RozepisUhraduSalda(uzd))
              {
                chyby += $"Chyba vytvoření kurzových rozdílu při úhradě položky salda {uzd.PohybSalda.PolozkaSalda.Polozka}";
                ok = false;
              }
            }
          }

          // pokud se jedná o cizoměnovou bankovní transakci a současně došlo i k přepisu kurzu poskytnuté/přijaté zálohy zadaného v jiných položkách za 
          // stejné období - poskytnutá záloha pro zobratovku, přijatá zálohu pro vratku DP faktur

          if (polsal != null && polsal.Mena.Oid == this.Mena.Oid)
          {
            // Applies only when the item's currency matches the document's: the statement rate is
            // written into the item, and the item is forced to be saved.
            if ((polsal.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha && order == StranaObratuUctuEnum.MD) ||
              (polsal.Druh == DruhPolozkySaldaEnum.Prijatá_záloha && order == StranaObratuUctuEnum.Dal))
            {
              polsal.KurzMeny = kurz;
              polsal.ForceObjectSaving();
            }
          }


          // The difference between the row amount and the base goes to the joining account: 121
          // with a base of 100 books 21, in Kč likewise. The shared rvypisu increment ranks it
          // right after the row's entry.
          if (dph != 0)
          {
            UcetniZapis uzdd = new UcetniZapis(this.Session);

            uzdd.Zapis = uz.Zapis;
            radekSestavy++;
            rvypisu++;
            uzdd.Razeni = cislomodreho * 1000000 + rdok.RadekVypisu * 1000 + rvypisu;
            uzdd.Radek = radekSestavy;
            uzdd.Datum = datumPoloz;
            uzdd.UcetniMesic = uo;
            uzdd.Ucet = sdvds;
            uzdd.Strana = order;
            uzdd.PohybSalda = pohSal;
            UcetniZapisy.Add(uzdd);

            uzdd.Castka = rdok.Castka - uzd.Castka;
            uzdd.Mena = this.Mena;
            uzdd.KurzMeny = kurz;
            uzdd.CastkaKC = kc - uzd.CastkaKC;
          }
        }

        this.UcetniZapisy.ResumeChangedEvents();
      }

      // Tax headers are created lazily: at most one for the MD side and one for the Dal side.
      UcetniZapis novyDPH = null;
      UcetniZapis novyObal = null;

      // A fresh zapis after the last date's pair: after two dates it is 3, giving 5 for MD tax
      // lines and 6 for Dal tax lines.
      zapis++;
      int k = 0;

      if (uo.DatumOd.Date > this.Datum.Date || uo.DatumDo.Date < this.Datum.Date)
      {
        uo = this.Session.QueryBy<UcetniMesic>(x => x.DatumOd.Date <= this.Datum.Date && x.DatumDo.Date >= this.Datum.Date && x.Typ==TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();
      }

      // Only summary rows with non-zero tax in Kč are booked.
      foreach (RadekDPH rdph in this.RadkyDPH.Where(x=>x.DanPovinnostKC!=0 || x.DanOdpocetKC!=0))
      {
        decimal kc = 0;
        decimal cm = 0;
        Ucet sctuz = null;

        StranaObratuUctuEnum str;

        // Output tax goes to UcetPovinnost on Dal; input tax goes to UcetOdpocet on MD. A missing
        // account is reported and the row is skipped.
        if (rdph.SkupinaDPH.JePovinnost)
        {
          kc = rdph.DanPovinnostKC;
          cm = rdph.DanPovinnostCM;
          sctuz = rdph.SkupinaDPH?.UcetPovinnost;
          str = StranaObratuUctuEnum.Dal;
        }
        else
        {
          kc = rdph.DanOdpocetKC;
          cm = rdph.DanOdpocetCM;
          sctuz = rdph.SkupinaDPH?.UcetOdpocet;
          str = StranaObratuUctuEnum.MD;
        }
        if (sctuz == null)
        {
          chyby += $"Chybí účet DPH";
          ok = false;
        }
        else
        {
          UcetniZapis uz = new UcetniZapis(this.Session);

          // MD tax lines share the odd header, which puts the joining account on Dal; Dal tax
          // lines share the even header, which puts it on MD.
          if (str == StranaObratuUctuEnum.MD)
          {
            if (novyObal == null)
            {
              novyObal = new UcetniZapis(this.Session);
              novyObal.Datum = this.Datum;
              novyObal.UcetniMesic = uo;
              novyObal.Zapis = zapis * 2 - 1;
              novyObal.Radek = 0;
              novyObal.Ucet = sdvds;
              novyObal.Strana = StranaObratuUctuEnum.Dal;
              novyObal.Mena = this.Mena;
              novyObal.KurzMeny = 1;
              novyObal.Razeni = novyObal.Zapis * 1000000 + 9000;

              UcetniZapisy.Add(novyObal);
            }

            uz.Zapis = novyObal.Zapis;
          }
          else
          {
            if (novyDPH == null)
            {
              novyDPH = new UcetniZapis(this.Session);
              novyDPH.Datum = this.Datum;
              novyDPH.UcetniMesic = uo;
              novyDPH.Zapis = zapis * 2;
              novyDPH.Radek = 0;
              novyDPH.Ucet = sdvds;
              novyDPH.Strana = StranaObratuUctuEnum.MD;
              novyDPH.Mena = this.Mena;
              novyDPH.KurzMeny = 1;
              novyDPH.Razeni = novyDPH.Zapis * 1000000 + 9000;
              UcetniZapisy.Add(novyDPH);
            }

            uz.Zapis = novyDPH.Zapis;
          }

          // k numbers the tax lines across both headers in sequence; headers rank at +9000 and
          // lines at +9001, +9002 and so on.
          k++;

          int maxRadek = UcetniZapisy.Where(x => x.Zapis == uz.Zapis).Max(x => x.Radek);

          uz.Radek = k;
          uz.Datum = this.Datum;
          uz.UcetniMesic = uo;
          uz.Ucet = sctuz;
          uz.Strana = str;
          UcetniZapisy.Add(uz);

          uz.Mena = this.Mena;
          // Tax lines use the document's own rate, not the per-date rate used for rows.
          uz.KurzMeny = KurzMeny;
          uz.CastkaKC += kc;
          uz.Castka += cm;

          uz.Razeni = uz.Zapis * 1000000 + 9000 + uz.Radek;
        }

      }

      return ok;
    }

    /// <summary>
    /// Gives every header (Radek 0) a partner: the pair of 4 is 3 and the pair of 5 is 6. When no
    /// entry has the partner number, a header is created on the opposite side, copying account,
    /// period, currency, date and rate, with no amount set.
    /// </summary>
    public void DoplnModreUcetniZapisy()
    {
      foreach (UcetniZapis uz in this.UcetniZapisy.Where(x=> x.Radek==0).ToList())
      {
        int parZapis;
        if (uz.Zapis % 2 == 0)
        {
          parZapis = uz.Zapis - 1;
        }
        else
        {
          parZapis = uz.Zapis + 1;
        }

        if (!this.UcetniZapisy.Any(x => x.Zapis == parZapis))
        {
          UcetniZapis uzd = new UcetniZapis(this.Session);

          uzd.Zapis = parZapis;
          uzd.Radek = 0;
          this.UcetniZapisy.Add(uzd);
          uzd.Razeni = parZapis * 1000000;
          uzd.Ucet = uz.Ucet;
          uzd.UcetniMesic = uz.UcetniMesic;
          uzd.Mena = uz.Mena;
          uzd.Datum = uz.Datum;
          if (uz.Strana == StranaObratuUctuEnum.Dal)
          {
            uzd.Strana = StranaObratuUctuEnum.MD;
          }
          else
          {
            uzd.Strana = StranaObratuUctuEnum.Dal;
          }
          uzd.KurzMeny = uz.KurzMeny;
        }
      }
    }

    public void opravDuplicitniObratySalda()
    {
      // najdu radek, ktery ma pohyb a u pohybu se zapisem nesedi cislo obratu
      foreach (RadekBankovnihoDokladu radekDokladu in this.Radky.Where(x => x.PohybSaldokonta != null).ToList())
      {
        // UZ, ktery ukazuje na jiný, ale spravný PohybSalda
        if (this.UcetniZapisy.Count(x => x.PohybSalda == radekDokladu.PohybSaldokonta) == 0)
        {
          // The candidate must point to a movement with the same item, kind and amount, and no row
          // may use that movement. It is then deleted, the entry is repointed to the row's
          // movement, and break limits this to one entry per row.
          foreach (UcetniZapis uz in this.UcetniZapisy.Where(x => x.PohybSalda != null && x.PohybSalda.PolozkaSalda == radekDokladu.PohybSaldokonta.PolozkaSalda && x.PohybSalda.Druh == radekDokladu.PohybSaldokonta.Druh && x.Castka == radekDokladu.PohybSaldokonta.Castka).ToList())
          {
            if (this.Radky.Count(x => x.PohybSaldokonta == uz.PohybSalda) == 0)
            {
              uz.PohybSalda.Delete();
              uz.PohybSalda = radekDokladu.PohybSaldokonta;
              uz.VlastniPohybSalda = false;
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// For rows with a variable symbol, no ledger item and no split, re-raises the VariabilniSymbol
    /// change notification so anything reacting to that property runs again.
    /// </summary>
    public void DoplnPolozkySalda()
    {
      foreach (RadekBankovnihoDokladu rdok in this.Radky.ToList())
      {
        if (!string.IsNullOrWhiteSpace(rdok.VariabilniSymbol) && rdok.PolozkaSalda == null && !rdok.MaRozpis)
        {
          rdok.TriggerPropertyChanged(nameof(rdok.VariabilniSymbol));
        }
      }
    }

    /// <summary>
    /// Pairs incoming rows that have no ledger item with an open item owing exactly the row's
    /// amount: by the variable symbol first, then by the words of the row's text (only when one
    /// item matches).
    /// </summary>
    public void DoplnPolozkySaldaDleTextu()
    {
      // Every ledger item is loaded into memory, those with MajiZaplatit above zero are kept, and
      // their keywords are tokenized once for all rows.
      var kandidati = Session.Query<PolozkaSaldokonta>().ToList().Where(x => x.MajiZaplatit > 0)
        .Select(x => new KandidatSalda { Oid = x.Oid, MajiZaplatit = x.MajiZaplatit, Tokeny = TokenizujKlicovaSlova(x.KlicovaSlova) }).ToList();
      foreach (RadekBankovnihoDokladu rdok in this.Radky.ToList())
      {
        // Split rows are skipped as well.
        if (rdok.PolozkaSalda != null || rdok.MaRozpis || rdok.Strana != StranaBankovniTransakceEnum.Příjem)
          continue;
        // The amount must match exactly: a row of 1210 only meets items still owing 1210.
        var sCastkou = kandidati.Where(x => x.MajiZaplatit == rdok.Castka).ToList();
        // Text matching runs only when the variable symbol finds nothing or is blank.
        int? oid = NajdiOidSalda(sCastkou, rdok.VariabilniSymbol, true) ?? NajdiOidSalda(sCastkou, rdok.Text, false);
        if (oid != null)
        {
          rdok.JeUhradaSalda = true;
          rdok.PolozkaSalda = Session.GetObjectByKey<PolozkaSaldokonta>(oid.Value);
        }
      }
    }

    /// <summary>
    /// In-memory snapshot of a ledger item, so tokens are not rebuilt for every row.
    /// </summary>
    private class KandidatSalda
    {
      public int Oid;
      public decimal MajiZaplatit;
      public string[] Tokeny;
    }

    /// <summary>
    /// Null or blank text gives an empty array; otherwise the text goes through RemoveDiacritics
    /// and ToLower, then splits on spaces, tabs and line breaks with empty parts dropped, so "a  b"
    /// yields two tokens.
    /// </summary>
    private static string[] TokenizujKlicovaSlova(string text)
    {
      if (string.IsNullOrWhiteSpace(text))
        return Array.Empty<string>();

      return
        text.RemoveDiacritics().ToLower().Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <returns>OID položky salda nebo null. Při hledání mimo VS vrací null, je-li více než jeden vyhovující kandidát.</returns>
    private static int? NajdiOidSalda(IEnumerable<KandidatSalda> kandidati, string filtr, bool dleVs)
    {
      // No words means no match.
      var slova = TokenizujKlicovaSlova(filtr);
      if (slova.Length == 0)
        return null;

      int? nalezenoOid = null;

      foreach (var kandidat in kandidati)
      {
        // A word matches when some token starts with it (ordinal), so "12" matches token "12345".
        // Variable-symbol mode needs every word to match; text mode needs any word.
        bool odpovida = dleVs
          ? slova.All(slovo => kandidat.Tokeny.Any(x => x.StartsWith(slovo, StringComparison.Ordinal)))
          : slova.Any(slovo => kandidat.Tokeny.Any(x => x.StartsWith(slovo, StringComparison.Ordinal)));

        if (odpovida)
        {
          // variabilní symboly považujeme za jednoznačné
          if (dleVs)
            return kandidat.Oid;

          // A second match in text mode makes the result ambiguous, so null is returned.
          if (nalezenoOid != null)
            return null;

          nalezenoOid = kandidat.Oid;
        }
      }

      return nalezenoOid;
    }

    public void DoplnDruhPohybu(bool prepsatDpPokudExistuje=true)
    {
      // Only kinds with non-empty criteria are cached, keyed by OID.
      cacheKriterii = Session.Query<DruhPohybuBanky>().Where(x => !string.IsNullOrEmpty(x.KriteriaParovani)).ToDictionary(x => x.Oid, x => x.KriteriaParovani);

      foreach (RadekBankovnihoDokladu rdok in this.Radky)
      {
        foreach (KeyValuePair<int, string> par in cacheKriterii)
        {
          decimal i;

          // Criteria that parse as a number, after commas become dots, are skipped; "12,5" is
          // never evaluated. The rest are parsed as CriteriaOperator text and run against the row.
          if (!decimal.TryParse(par.Value.Replace(",", "."), NumberStyles.Number, CultureInfo.InvariantCulture, out i))
            if (CriteriaOperator.Parse(par.Value).CreatePredicate<RadekBankovnihoDokladu>(rdok.Session, false).Invoke(rdok))
            {
              // A match is assigned only when its side equals the row's side. When overwriting is
              // on, each later match replaces the earlier one; when it is off, the first match
              // fills DP and later ones are ignored.
              if (prepsatDpPokudExistuje || rdok.DP==null)
                if(rdok.Session.GetObjectByKey<DruhPohybuBanky>(par.Key).Strana==rdok.Strana)
                  rdok.DP = rdok.Session.GetObjectByKey<DruhPohybuBanky>(par.Key);
            }
        }
      }
    }

    /// <summary>
    /// Detailed mode adds each row's Text, VariabilniSymbol and Poznamka to the base list; Union
    /// drops duplicates.
    /// </summary>
    public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
    {
      if (detailni)
      {
        var radky = this.Radky;

        return base.DejObjektyKlicovychSlov(detailni)
        .Union(radky.Select(x => x.Text))
        .Union(radky.Select(x => x.VariabilniSymbol))
        .Union(radky.Select(x => x.Poznamka))
        .ToList();
      }
      else
      {
        return base.DejObjektyKlicovychSlov(detailni);
      }
    }
  }
}
