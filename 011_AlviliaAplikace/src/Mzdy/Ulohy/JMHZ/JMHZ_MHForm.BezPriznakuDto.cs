/*
 * Defines data types nested in JMHZ_MHForm: a totals holder, a per-employee social insurance row,
 * and a tree of bindable objects rooted at BezPriznakuDto. The tree holds one person's data, split
 * into identification, summary, insurance, position, employment course, income and wage sections.
 * Every shown property typed as one of these objects or as a list starts with a fresh instance, so
 * a new tree can be walked without null checks unless a caller assigns null. All computed
 * properties of BezPriznakuDto except TypOdlozenehoPrijmuText depend on
 * DejScenarFormulareOsoby(this). In the OdlozenyPrijem scenario the OdlozenyPrijem* properties
 * read, and where they have a working setter write, values deep in the tree; otherwise they read
 * null and drop writes.
 */
using System;
using System.Collections.Generic;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
  public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
  {
    /// <summary>
    /// Interní součtové pomůcky modelu JMHZ.
    /// </summary>
    public class Soucet
    {
      /// <summary>
      /// A plain totals holder with no logic: a new instance starts every count and amount at 0,
      /// and each value is whatever the caller accumulates into it.
      /// </summary>
      public int PocetPojistencu { get; set; }
      public decimal UhrnZakladu { get; set; }
      public decimal VysePojistnehoZaZamestnance { get; set; }
      public decimal VysePojistnehoZaZamestnavatele { get; set; }
      public int PocetPojistencuSeSlevou { get; set; }
      public decimal UhrnZakladuSeSlevou { get; set; }
      public decimal VyseSlevyPojistnehoZaZamestnance { get; set; }
      public decimal VyseSlevyPojistnehoZaZamestnavatele { get; set; }
      /// <summary>
      /// Stored on its own; nothing here adds the employee and employer discount amounts into it,
      /// so it matches them only if the caller sets it so.
      /// </summary>
      public decimal CelkemSleva { get; set; }
      public int PocetPojistencuSlevaDuchodce { get; set; }
      public decimal UhrnZakladuSeSlevouDuchodce { get; set; }
      public decimal UhrnPojistnehSlevaDUchodce { get; set; }
    }

    /// <summary>
    /// Zaměstnanec s pojistným na sociální pojištění za měsíc hlášení (totéž jako v přehledu SP,
    /// navíc klíč zaměstnance a příznak pojištění).
    /// </summary>
    public class MujZamestnanec
    {
      public int ZamestnanecOid { get; set; }
      public string VS { get; set; }
      public string RC { get; set; }
      /// <summary>
      /// Non-nullable, unlike DatumNarozeni in IdentifikaceBezPriznakuDto, so an unset value reads
      /// as DateTime.MinValue rather than null.
      /// </summary>
      public DateTime DatumNarozeni { get; set; }
      public int Cislo { get; set; }
      public string Jmeno { get; set; }
      public string Prijmeni { get; set; }
      public string Titul { get; set; }
      public bool SocialniPojisteni { get; set; }
      /// <summary>
      /// These amounts default to 0 when never set, so a zero cannot be told apart from a value
      /// that was never filled.
      /// </summary>
      public decimal ZakladSP { get; set; }
      public decimal ZamestnanecSP { get; set; }
      public decimal PodnikSP { get; set; }
      public decimal Sleva5P { get; set; }
      /// <summary>
      /// Free text kept beside the Sleva5P amount; nothing here requires it to be filled when the
      /// amount is nonzero.
      /// </summary>
      public string DuvodSlevy5P { get; set; }
      public decimal SlevaDuchodce { get; set; }
      public decimal KratsiRozsahPracovniDoby { get; set; }
    }

    /// <summary>
    /// Each instance gets its own identifier and its own set of sections. The OdlozenyPrijem*
    /// properties are views over values stored in those sections rather than separate storage, so
    /// an edit through them needs no copying back.
    /// </summary>
    public class BezPriznakuDto : AXBindableObjectBase
    {
      /// <summary>
      /// A new GUID string is generated for each constructed instance, so two DTOs built for the
      /// same employee still get different identifiers; assigning a value replaces the generated
      /// one.
      /// </summary>
      public string IdFormulare { get; set; } = Guid.NewGuid().ToString();

      public int ZamestnanecOid { get; set; }
      public string TypFormulare { get; set; }

      public bool PrimarniPpv { get; set; }
      /// <summary>
      /// A plain stored value: JeOdlozenyPrijem and ScenarText do not read it directly but ask
      /// DejScenarFormulareOsoby(this), so setting Scenar affects them only through whatever that
      /// call uses.
      /// </summary>
      public ScenarFormulareOsobyEnum Scenar { get; set; }
      public string TypOdlozenehoPrijmu { get; set; }
      /// <summary>
      /// Backing value for OdlozenyPrijemDatumUkonceniPpv, which exposes it only in the
      /// OdlozenyPrijem scenario; writing this property directly works in any scenario.
      /// </summary>
      public DateTime? DatumUkonceniPpv { get; set; }

      /// <summary>
      /// Recomputed on each read by passing this object to DejScenarFormulareOsoby and comparing
      /// the result with OdlozenyPrijem. Every OdlozenyPrijem* getter and setter calls it, so the
      /// scenario is evaluated again on each such access.
      /// </summary>
      public bool JeOdlozenyPrijem
      {
        get { return DejScenarFormulareOsoby(this) == ScenarFormulareOsobyEnum.OdlozenyPrijem; }
        // The empty setter drops assigned values, so the flag cannot be forced and follows only
        // the computed scenario.
        set { }
      }

      public string TypOdlozenehoPrijmuText
      {
        get
        {
          // Null becomes an empty string and surrounding spaces are trimmed before matching, so "
          // 4 " gets the label for code 4, while null and "   " both reach the empty case and
          // yield null.
          switch ((TypOdlozenehoPrijmu ?? string.Empty).Trim())
          {
            case "1":
              return "1 - příjem zúčtovaný po skončení zaměstnání";

            case "4":
              return "4 - roční zúčtování po skončení zaměstnání";

            case "":
              return null;

            // Unknown codes come back as the original untrimmed value, e.g. " 7" returns " 7"
            // rather than "7".
            default:
              return TypOdlozenehoPrijmu;
          }
        }
        // Assignments are ignored; change TypOdlozenehoPrijmu to change the label.
        set { }
      }

      public string OdlozenyPrijemDuvod
      {
        get
        {
          // Outside the OdlozenyPrijem scenario there is no reason text, whatever
          // TypOdlozenehoPrijmu holds.
          if (!JeOdlozenyPrijem)
            return null;

          // Uses the same null-to-empty and trim normalization as TypOdlozenehoPrijmuText. Codes 1
          // and 4 get their own sentences, while an empty, missing or any other code falls to the
          // general sentence.
          switch ((TypOdlozenehoPrijmu ?? string.Empty).Trim())
          {
            case "1":
              return "PPV skončilo před hlášeným měsícem a v měsíci je zúčtovaný příjem.";

            case "4":
              return "PPV skončilo před hlášeným měsícem a v měsíci je roční zúčtování.";

            default:
              return "PPV skončilo před hlášeným měsícem.";
          }
        }
        set { }
      }

      public string OdlozenyPrijemXmlPoznamka
      {
        get
        {
          // Returns the fixed note only in the OdlozenyPrijem scenario and null otherwise; the
          // empty setter ignores writes.
          return JeOdlozenyPrijem ? "Do XML se u odloženého příjmu neposílá vykonávaná pozice, průběh zaměstnání, mzda ani ELDP údaje bez korektního kódu." : null;
        }
        set { }
      }

      /// <summary>
      /// The getter hides the stored end date outside the OdlozenyPrijem scenario by returning
      /// null. The setter writes DatumUkonceniPpv only in that scenario and silently discards the
      /// value, including null, otherwise.
      /// </summary>
      public DateTime? OdlozenyPrijemDatumUkonceniPpv
      {
        get { return JeOdlozenyPrijem ? DatumUkonceniPpv : null; }
        set
        {
          if (JeOdlozenyPrijem)
            DatumUkonceniPpv = value;
        }
      }

      public decimal? OdlozenyPrijemZuctovanoCelkem
      {
        // The getter follows the path with null-conditional steps and yields null if any link is
        // missing. The setter walks SouhrnDataZec.Prijmy directly, so it needs both objects
        // present; the initializers create them unless they were later replaced with null.
        get { return JeOdlozenyPrijem ? (decimal?)SouhrnDataZec?.Prijmy?.ZuctovanoCelkem : null; }
        set
        {
          if (JeOdlozenyPrijem)
            SouhrnDataZec.Prijmy.ZuctovanoCelkem = value;
        }
      }

      /// <summary>
      /// Same scenario gate as the other OdlozenyPrijem* properties, here over
      /// Prijem.Dan.ZakladDane; the setter needs Prijem and its Dan object to exist.
      /// </summary>
      public decimal? OdlozenyPrijemZakladDane
      {
        get { return JeOdlozenyPrijem ? (decimal?)Prijem?.Dan?.ZakladDane : null; }
        set
        {
          if (JeOdlozenyPrijem)
            Prijem.Dan.ZakladDane = value;
        }
      }

      /// <summary>
      /// Exposes the value stored in Pojisteni.VymerovaciZaklad.CastkaOdvodPojistneho, so an edit
      /// made here in the OdlozenyPrijem scenario is also seen through Pojisteni.
      /// </summary>
      public decimal? OdlozenyPrijemVymerovaciZakladSP
      {
        get { return JeOdlozenyPrijem ? (decimal?)Pojisteni?.VymerovaciZaklad?.CastkaOdvodPojistneho : null; }
        set
        {
          if (JeOdlozenyPrijem)
            Pojisteni.VymerovaciZaklad.CastkaOdvodPojistneho = value;
        }
      }

      public decimal? OdlozenyPrijemSocialniPojisteniZamestnanec
      {
        get { return JeOdlozenyPrijem ? (decimal?)Pojisteni?.PojisteniZamestnanec?.SocialniPojisteni : null; }
        set
        {
          if (JeOdlozenyPrijem)
            Pojisteni.PojisteniZamestnanec.SocialniPojisteni = value;
        }
      }

      public decimal? OdlozenyPrijemSocialniPojisteniZamestnavatel
      {
        get { return JeOdlozenyPrijem ? (decimal?)Pojisteni?.PojisteniZamestnavatel?.SocialniPojisteni : null; }
        set
        {
          if (JeOdlozenyPrijem)
            Pojisteni.PojisteniZamestnavatel.SocialniPojisteni = value;
        }
      }

      /// <summary>
      /// The three annual settlement properties read and write the one VysledekRocnihoZuctovani
      /// object under SouhrnDataZec.RocniUhrny, so replacing that object resets all three views at
      /// once.
      /// </summary>
      public decimal? OdlozenyPrijemRzdCelkem
      {
        get { return JeOdlozenyPrijem ? (decimal?)SouhrnDataZec?.RocniUhrny?.VysledekRocnihoZuctovani?.PreplatekRok : null; }
        set
        {
          if (JeOdlozenyPrijem)
            SouhrnDataZec.RocniUhrny.VysledekRocnihoZuctovani.PreplatekRok = value;
        }
      }

      public decimal? OdlozenyPrijemRzdDan
      {
        get { return JeOdlozenyPrijem ? (decimal?)SouhrnDataZec?.RocniUhrny?.VysledekRocnihoZuctovani?.DanPreplatekRok : null; }
        set
        {
          if (JeOdlozenyPrijem)
            SouhrnDataZec.RocniUhrny.VysledekRocnihoZuctovani.DanPreplatekRok = value;
        }
      }

      public decimal? OdlozenyPrijemRzdBonus
      {
        get { return JeOdlozenyPrijem ? (decimal?)SouhrnDataZec?.RocniUhrny?.VysledekRocnihoZuctovani?.DanBonusPreplatekRok : null; }
        set
        {
          if (JeOdlozenyPrijem)
            SouhrnDataZec.RocniUhrny.VysledekRocnihoZuctovani.DanBonusPreplatekRok = value;
        }
      }
      public string ScenarText
      {
        // Recomputes the scenario on each read and passes it to PopisScenareFormulareOsoby; the
        // empty setter ignores assignments.
        get { return PopisScenareFormulareOsoby(DejScenarFormulareOsoby(this)); }
        set { }
      }

      /// <summary>
      /// Each section is created together with the DTO, which is what lets the OdlozenyPrijem*
      /// setters walk SouhrnDataZec, Pojisteni and Prijem without null checks.
      /// </summary>
      public IdentifikaceBezPriznakuDto Identifikace { get; set; } = new IdentifikaceBezPriznakuDto();
      public SouhrnDataZecBezPriznakuDto SouhrnDataZec { get; set; } = new SouhrnDataZecBezPriznakuDto();
      public PojisteniBezPriznakuDto Pojisteni { get; set; } = new PojisteniBezPriznakuDto();
      public VykonavanaPoziceBezPriznakuDto VykonavanaPozice { get; set; } = new VykonavanaPoziceBezPriznakuDto();
      public PrubehZamestnaniBezPriznakuDto PrubehZamestnani { get; set; } = new PrubehZamestnaniBezPriznakuDto();
      public PrijemBezPriznakuDto Prijem { get; set; } = new PrijemBezPriznakuDto();
      public MzdaBezPriznakuDto Mzda { get; set; } = new MzdaBezPriznakuDto();
    }

    /// <summary>
    /// Bez-příznakový rozpad tabulky ZAMESTNANEC – identifikační údaje osoby a jejího pracovního poměru.
    /// </summary>
    public class IdentifikaceBezPriznakuDto : AXBindableObjectBase
    {
      public int OsobniCislo { get; set; }
      public string IkMpsv { get; set; }
      public string IdPpv { get; set; }
      public string Prijmeni { get; set; }
      public string Jmeno { get; set; }
      public string RodneCislo { get; set; }
      public DateTime? DatumNarozeni { get; set; }
      public DateTime? DatumNastupu { get; set; }
      public string DruhCinnosti { get; set; }
    }

    /// <summary>
    /// Bez-příznakový agregátor tabulky SOUHRN_DATA_ZEC – součtové daňové, sociální a zdravotní údaje zaměstnance.
    /// </summary>
    public class SouhrnDataZecBezPriznakuDto : AXBindableObjectBase
    {
      public bool ProhlaseniPoplatnika { get; set; }
      /// <summary>
      /// Target of OdlozenyPrijemZuctovanoCelkem in the OdlozenyPrijem scenario.
      /// </summary>
      public PrijmyBezPriznakuDto Prijmy { get; set; } = new PrijmyBezPriznakuDto();
      public ZalohaNaDanBezPriznakuDto ZalohaNaDan { get; set; } = new ZalohaNaDanBezPriznakuDto();
      public ZvlastniSazbaDaneBezPriznakuDto ZvlastniSazbaDane { get; set; } = new ZvlastniSazbaDaneBezPriznakuDto();
      public ProhlaseniPoplatnikaDaneBezPriznakuDto ProhlaseniPoplatnikaDane { get; set; } = new ProhlaseniPoplatnikaDaneBezPriznakuDto();
      /// <summary>
      /// Holds VysledekRocnihoZuctovani, which the OdlozenyPrijemRzd* properties read and write.
      /// </summary>
      public RocniUhrnyBezPriznakuDto RocniUhrny { get; set; } = new RocniUhrnyBezPriznakuDto();
      public MzdaCistaBezPriznakuDto MzdaCista { get; set; } = new MzdaCistaBezPriznakuDto();
      /// <summary>
      /// Employer and employee health insurance share one type but get separate instances, so
      /// setting one amount never changes the other.
      /// </summary>
      public ZdravotniPojisteniCastkaDto ZdravPojZamestnavatel { get; set; } = new ZdravotniPojisteniCastkaDto();
      public ZdravotniPojisteniCastkaDto ZdravPojZamestnanec { get; set; } = new ZdravotniPojisteniCastkaDto();
    }

    /// <summary>
    /// Úhrnné příjmy včetně příspěvků zaměstnavatele.
    /// </summary>
    public class PrijmyBezPriznakuDto : AXBindableObjectBase
    {
      public decimal? ZuctovanoCelkem { get; set; }      // ZUCTOVANO_CELKEM
      public decimal? OsvobozenoCelkem { get; set; }      // OSVOBOZENO_CELKEM

      /// <summary>
      /// Created with its parent, so the contributions breakdown exists even when every amount in
      /// it is null.
      /// </summary>
      public PrispevekZamestnavateleBezPriznakuDto PrispevekZamestnavatele { get; set; } = new PrispevekZamestnavateleBezPriznakuDto();
    }

    /// <summary>
    /// Příspěvky zaměstnavatele.
    /// </summary>

    public class PrispevekZamestnavateleBezPriznakuDto : AXBindableObjectBase
    {
      /// <summary>
      /// Příspěvek zaměstnavatele na penzijní připojištění.
      /// </summary>
      public decimal? PrispevekPenzPripoj { get; set; }

      /// <summary>
      /// Příspěvek zaměstnavatele na doplňkové penzijní spoření.
      /// </summary>
      public decimal? PrispevekDoplnPenzPripoj { get; set; }

      /// <summary>
      /// Příspěvek zaměstnavatele na penzijní pojištění.
      /// </summary>
      public decimal? PrispevekPenzPoj { get; set; }

      /// <summary>
      /// Příspěvek zaměstnavatele na životní pojištění.
      /// </summary>
      public decimal? PrispevekZivotPoj { get; set; }

      /// <summary>
      /// Příspěvek zaměstnavatele na dlouhodobý investiční produkt.
      /// </summary>
      public decimal? PrispevekDip { get; set; }
    }

    /// <summary>
 /// Záloha na daň.
 /// </summary>
 public class ZalohaNaDanBezPriznakuDto : AXBindableObjectBase
    {
      public decimal? ZakladDane { get; set; }   // ZAKLAD_DANE
      public decimal? VypoctenaZaloha { get; set; }   // VYPOCTENA_ZALOHA
      public decimal? DanZalohaPoSleve { get; set; }   // DAN_ZALOHA_PO_SLEVE
      public decimal? DanBonus { get; set; }   // DAN_BONUS
    }

    /// <summary>
    /// Daň vybíraná zvláštní sazbou.
    /// </summary>
    public class ZvlastniSazbaDaneBezPriznakuDto : AXBindableObjectBase
    {
      public decimal? ZakladDane { get; set; }   // ZAKLAD_DANE
      public decimal? SrazenaDan { get; set; }   // VYP_ZAL_NA_DANI
    }

    /// <summary>
    /// Prohlášení poplatníka a nárok na daňové zvýhodnění.
    /// </summary>
    public class ProhlaseniPoplatnikaDaneBezPriznakuDto : AXBindableObjectBase
    {
      // Nárok na daňové slevy/zvýhodnění z tohoto zaměstnání
      public decimal? ZakladniSleva { get; set; }   // DS_ZAKL
      public decimal? ZakladniSlevaInvalidita12 { get; set; }   // DS_INV12
      public decimal? RozsirenaSlevaInvalidita3 { get; set; }   // DS_INV3
      public decimal? SlevaZTPP { get; set; }   // DS_ZTPP
      public decimal? DanoveZvyhodneniDetiMesic { get; set; }   // Měsíční daňové zvýhodnění na děti z tohoto zaměstnání.
      public decimal? SlevaDite { get; set; }   // DS_DITE

      /// <summary>
      /// An independent detail object; nothing here keeps its lists in step with the
      /// DanoveZvyhodneniDetiMesic amount.
      /// </summary>
      public ZvyhodneniDetiMesicBezPriznakuDto ZvyhodneniDetiMesic { get; set; } = new ZvyhodneniDetiMesicBezPriznakuDto();
    }

    /// <summary>
    /// Roční úhrny a roční zúčtování daně.
    /// </summary>
    public class RocniUhrnyBezPriznakuDto : AXBindableObjectBase
    {
      public decimal? PrijemSrazkDanZvlSazba { get; set; }   // PRIJEM_SRAZ_DAN (zvláštní sazba)
      public decimal? DanSrazenaZvlSazba { get; set; }   // DAN_SRAZENA
      public decimal? PrijemZdanitelnyCelkem { get; set; }   // ZDAN_PRIJEM_celkem
      public decimal? PrijemZdanitelnyDoplatek { get; set; }   // ZDAN_PRIJEM_doplatek
      public decimal? ZalohaPrijmy { get; set; }   // ZAL_PRIJMY
      public decimal? ZalohaDoplatky { get; set; }   // ZAL_DOPLATKY
      /// <summary>
      /// The three flags are separate values, and nothing here enforces any combination of them.
      /// </summary>
      public bool RocniZuctovaniZadost { get; set; }   // ROCNI_ZUCTOVANI_Z
      public bool RocniZuctovaniZadostVyplnena { get; set; }   // ROCNI_ZUCTOVANI_ZADOST_VYPLNENA
      public bool RocniZuctovaniProvedeno { get; set; }   // ROCNI_ZUCTOVANI_P

      public VysledekRocnihoZuctovaniBezPriznakuDto VysledekRocnihoZuctovani { get; set; } = new VysledekRocnihoZuctovaniBezPriznakuDto();
    }

    /// <summary>
    /// Výsledek ročního zúčtování daně a navazující slevy.
    /// </summary>
 public class VysledekRocnihoZuctovaniBezPriznakuDto : AXBindableObjectBase
    {
      public decimal? PreplatekRok { get; set; }   // PREPLATEK_ROK
      public decimal? DanPreplatekRok { get; set; }   // DAN_PREPLATEK_ROK
      public decimal? DanBonusPreplatekRok { get; set; }   // DAN_BONUS_PREPLATEK_ROK

      /// <summary>
      /// Zda byla uplatněna sleva na manžela/manželku.
      /// </summary>
      public bool UplatnenaSlevaNaPartnera { get; set; }   // UPLAT_SLEVA_PARTNER

      /// <summary>
      /// Zda bylo uplatněno daňové zvýhodnění na děti.
      /// </summary>
      public bool UplatnenoZvyhodneniNaDeti { get; set; }   // UPLAT_ZVYH_DITE

      /// <summary>
      /// Created regardless of the UplatnenaSlevaNaPartnera and UplatnenoZvyhodneniNaDeti flags, so
      /// empty detail objects exist even when those flags are false.
      /// </summary>
      public SlevaNaPartneraRocniBezPriznakuDto SlevaNaPartnera { get; set; } = new SlevaNaPartneraRocniBezPriznakuDto();
      public ZvyhodneniNaDetiRocniBezPriznakuDto ZvyhodneniNaDeti { get; set; } = new ZvyhodneniNaDetiRocniBezPriznakuDto();
    }

    /// <summary>
    /// Sleva na manželku/manžela pro roční zúčtování daně.
    /// </summary>
public class SlevaNaPartneraRocniBezPriznakuDto : AXBindableObjectBase
    {
      /// <summary>
      /// Stored text that is not built from Partneri here, so the text and the list change
      /// independently.
      /// </summary>
      public string PartneriText { get; set; }   // GetPartneri
      public List<PartnerRocniBezPriznakuDto> Partneri { get; set; } = new List<PartnerRocniBezPriznakuDto>();
    }

    /// <summary>
    /// Partner nebo partnerka pro roční zúčtování daně.
    /// </summary>
 public class PartnerRocniBezPriznakuDto : AXBindableObjectBase
    {
      public bool PrukazZtpp { get; set; }   // PRUKAZ_ZTPP
      /// <summary>
      /// Nullable counts, so null stays distinct from 0 months.
      /// </summary>
      public int? SlevaPocetMesicu { get; set; }   // SLEVA_POCET_MESICU
      public int? SlevaPocetMesicuZtpp { get; set; }   // SLEVA_POCET_MESICU_ZTPP

      public OsobaJmhzBezPriznakuDto PartnerUdaje { get; set; } = new OsobaJmhzBezPriznakuDto();
      /// <summary>
      /// Each partner has its own child list, separate from the dependent children held in
      /// ZvyhodneniNaDetiRocniBezPriznakuDto.
      /// </summary>
      public List<OsobaJmhzBezPriznakuDto> Deti { get; set; } = new List<OsobaJmhzBezPriznakuDto>();
    }

    /// <summary>
 /// Zvýhodnění na děti a jiné osoby při ročním zúčtování daně.
 /// </summary>
 public class ZvyhodneniNaDetiRocniBezPriznakuDto : AXBindableObjectBase
    {
      public bool VyzivujeJinaOsoba { get; set; }   // VYZIV_JINA_OSOBA
      /// <summary>
      /// Like PartneriText, these texts are stored as given and are not derived from the lists
      /// below.
      /// </summary>
      public string JineOsobyText { get; set; }   // GetJineOsoby
      public string VyzivovaneDetiText { get; set; }   // GetVyzivovaneDeti

      public List<JinaOsobaRocniBezPriznakuDto> JineOsoby { get; set; } = new List<JinaOsobaRocniBezPriznakuDto>();
      public List<VyzivovaneDiteRocniBezPriznakuDto> VyzivovaneDeti { get; set; } = new List<VyzivovaneDiteRocniBezPriznakuDto>();
    }

    /// <summary>
    /// Jiná vyživovaná osoba z ročního zúčtování.
    /// </summary>
public class JinaOsobaRocniBezPriznakuDto : AXBindableObjectBase
    {
      /// <summary>
      /// Kept as text, unlike the int? month counts on the partner record.
      /// </summary>
      public string MesiceVyzivovani { get; set; }   // POCET_MESICU_ZVYH

      public OsobaJmhzBezPriznakuDto Osoba { get; set; } = new OsobaJmhzBezPriznakuDto();
    }

    /// <summary>
    /// Vyživované dítě pro roční zúčtování daně.
    /// </summary>
public class VyzivovaneDiteRocniBezPriznakuDto : AXBindableObjectBase
    {
      /// <summary>
      /// A string here but a bool in VyzivovaneDiteJmhzBezPriznakuDto, so copying between the
      /// annual and monthly child records needs a conversion.
      /// </summary>
      public string PrukazZtpp { get; set; }   // PRUKAZ_ZTPP

      /// <summary>
      /// Pořadí dítěte.
      /// </summary>
      public string Poradi { get; set; }   // PORADI

      public OsobaJmhzBezPriznakuDto Dite { get; set; } = new OsobaJmhzBezPriznakuDto();
    }

    /// <summary>
    /// Zvýhodnění dětí pro měsíční daňové prohlášení.
    /// </summary>
 public class ZvyhodneniDetiMesicBezPriznakuDto : AXBindableObjectBase
    {
      public bool VyzivujeJinaOsoba { get; set; }   // ZVYH_NA_DITE/ZVYH_JINA_OSOBA/VYZIV_JINA_OSOBA
      public string JineOsobyText { get; set; }   // GetJineOsoby
      public string VyzivovaneDetiText { get; set; }   // GetVyzivovaneDeti

      /// <summary>
      /// Monthly other persons are bare person records, while the annual JineOsoby wrap each person
      /// together with MesiceVyzivovani.
      /// </summary>
      public List<OsobaJmhzBezPriznakuDto> JineOsoby { get; set; } = new List<OsobaJmhzBezPriznakuDto>();
      public List<VyzivovaneDiteJmhzBezPriznakuDto> VyzivovaneDeti { get; set; } = new List<VyzivovaneDiteJmhzBezPriznakuDto>();
    }

    /// <summary>
    /// A shared person shape reused for partners, their children, other persons and dependent
    /// children in both the annual and monthly structures; its date of birth is nullable.
    /// </summary>
    public class OsobaJmhzBezPriznakuDto : AXBindableObjectBase
    {
      public string Jmeno { get; set; }
      public string Prijmeni { get; set; }
      public DateTime? DatumNarozeni { get; set; }
      public string RodneCislo { get; set; }   // rodné číslo osoby
    }

    /// <summary>
    /// Vyživované dítě pro měsíční zvýhodnění na děti.
    /// </summary>
 public class VyzivovaneDiteJmhzBezPriznakuDto : AXBindableObjectBase
    {
      public bool PrukazZtpp { get; set; }

      /// <summary>
      /// Pořadí dítěte.
      /// </summary>
      public string Poradi { get; set; }   // 1. 2....

      public OsobaJmhzBezPriznakuDto Dite { get; set; } = new OsobaJmhzBezPriznakuDto();
    }

    /// <summary>
    /// Čistá mzda a srážky podle tabulky MZDA_CISTA.
    /// </summary>
 public class MzdaCistaBezPriznakuDto : AXBindableObjectBase
    {
      public decimal? MzdaCista { get; set; }   // MZDA_CISTA

      /// <summary>
      /// Zda jsou evidovány srážky ze mzdy.
      /// </summary>
      public bool SrazkyZeMzdyEvidovany { get; set; }

      /// <summary>
      /// Created even when SrazkyZeMzdyEvidovany is false, so check the flag rather than whether
      /// Srazky is null.
      /// </summary>
      public SrazkyBezPriznakuDto Srazky { get; set; } = new SrazkyBezPriznakuDto();
    }

    /// <summary>
    /// Srážky zpracovávané v tabulce MZDA_CISTA.
    /// </summary>
public class SrazkyBezPriznakuDto : AXBindableObjectBase
    {
      public decimal? SrazkaPlneniZel { get; set; }   // SRAZKA_PLNENI_ZEL
      public decimal? SrazkaJalralixZec { get; set; }   // SRAZKA_JALRALIX_ZEC
      public decimal? SrazkaStrava { get; set; }   // SRAZKA_STRAVA
      public decimal? SrazkaZavazkyZec { get; set; }   // SRAZKA_ZAVAZKY_ZEC
    }

    /// <summary>
    /// Zdravotní pojištění jako pole tabulky SOUHRN_DATA_ZEC.
    /// </summary>
public class ZdravotniPojisteniCastkaDto : AXBindableObjectBase
    {
      public decimal? ZdravotniPojisteni { get; set; }   // ZDRAVOT_POJISTENI_ZAMESTNAVATEL / ZDRAVOT_POJISTENI_ZAMESTNANEC
    }

    /// <summary>
    /// Pojištění, evidence odpracované doby a základ pojistného.
    /// </summary>
    public class PojisteniBezPriznakuDto : AXBindableObjectBase
    {
      public TrvaniPojisteniBezPriznakuDto Trvani { get; set; } = new TrvaniPojisteniBezPriznakuDto();
      public VymerovaciZakladBezPriznakuDto VymerovaciZaklad { get; set; } = new VymerovaciZakladBezPriznakuDto();
      /// <summary>
      /// Employee and employer amounts are separate instances of one type; the
      /// OdlozenyPrijemSocialniPojisteniZamestnanec and
      /// OdlozenyPrijemSocialniPojisteniZamestnavatel properties write to these.
      /// </summary>
      public PojisteniSocialniCastkaDto PojisteniZamestnanec { get; set; } = new PojisteniSocialniCastkaDto();
      public PojisteniSocialniCastkaDto PojisteniZamestnavatel { get; set; } = new PojisteniSocialniCastkaDto();
      public SlevaZamestnanceBezPriznakuDto SlevaZamestnance { get; set; } = new SlevaZamestnanceBezPriznakuDto();
      public SlevaZamestnavateleBezPriznakuDto SlevaZamestnavatele { get; set; } = new SlevaZamestnavateleBezPriznakuDto();
      public EldpSeznamBezPriznakuDto EldpSeznam { get; set; } = new EldpSeznamBezPriznakuDto();
    }

    /// <summary>
    /// Doba trvání pojištění z tabulky EVIDENCE_PRIJMU.
    /// </summary>
 public class TrvaniPojisteniBezPriznakuDto : AXBindableObjectBase
    {
      /// <summary>
      /// Two independent nullable dates; nothing here requires PojisteniOd to precede PojisteniDo.
      /// </summary>
      public DateTime? PojisteniOd { get; set; }   // POJISTENI_OD
      public DateTime? PojisteniDo { get; set; }   // POJISTENI_DO
    }

    /// <summary>
    /// Měsíční vyměřovací základ pro pojistné.
    /// </summary>
    /// <remarks>
    /// Bez-příznakový rozpad tabulky EVIDENCE_PRIJMU.
    /// </remarks>
 public class VymerovaciZakladBezPriznakuDto : AXBindableObjectBase
    {
      /// <summary>
      /// Read and written through BezPriznakuDto.OdlozenyPrijemVymerovaciZakladSP in the
      /// OdlozenyPrijem scenario.
      /// </summary>
      public decimal? CastkaOdvodPojistneho { get; set; }   // CASTKA_ODVOD_POJISTNEHO
    }

    /// <summary>
    /// Částka sociálního pojištění.
    /// </summary>
    /// <remarks>
    /// Bez-příznakový rozpad tabulky SOUHRN_DATA_ZEC.
    /// </remarks>
    public class PojisteniSocialniCastkaDto : AXBindableObjectBase
    {
      public decimal? SocialniPojisteni { get; set; }   // SOCIAL_POJISTENI – zaměstnanec / zaměstnavatel
    }

    /// <summary>
    /// Sleva z pojistného zaměstnance.
    /// </summary>
 public class SlevaZamestnanceBezPriznakuDto : AXBindableObjectBase
    {
      /// <summary>
      /// A nullable bool with three states, so null differs from an explicit false.
      /// </summary>
      public bool? SlevaZamestnanceEvidovana { get; set; }   // SLEVA_ZAM_ZDE
      public decimal? VyseSlevy { get; set; }   // VYSE_SLEVY_ZAM
    }

    /// <summary>
    /// Sleva z pojistného zaměstnavatele.
    /// </summary>
 public class SlevaZamestnavateleBezPriznakuDto : AXBindableObjectBase
    {
      /// <summary>
      /// The same three-state flag as for the employee discount; the shorter-hours value and reason
      /// are stored independently of it.
      /// </summary>
      public bool? SlevaZamestnavateleEvidovana { get; set; }   // SLEVA_ZAM_DELAM
      public decimal? PracovniDobaKratsi { get; set; }   // PRAC_DOBA_KRATSI
      public string DuvodUplatneni { get; set; }   // DUVOD_UPLATNENI
    }

    /// <summary>
    /// Seznam evidenčních listů důchodového pojištění.
    /// </summary>
 public class EldpSeznamBezPriznakuDto : AXBindableObjectBase
    {
      /// <summary>
      /// A separate instance from the entries in Eldp. Adding or editing list items leaves
      /// AktualniEldp unchanged, and the reverse also holds unless the same object is placed in
      /// both.
      /// </summary>
      public EldpBezPriznakuDto AktualniEldp { get; set; } = new EldpBezPriznakuDto();
      public List<EldpBezPriznakuDto> Eldp { get; set; } = new List<EldpBezPriznakuDto>();
    }

    /// <summary>
    /// Evidenční list důchodového pojištění.
    /// </summary>
    public class EldpBezPriznakuDto : AXBindableObjectBase
    {
      public string Kod { get; set; }   // KOD_NEMOCI_NAR
      public DateTime? PlatnostOd { get; set; }   // EVIDENCE_DNU_OD
      public DateTime? PlatnostDo { get; set; }   // EVIDENCE_DNU_DO
      public int? PocetDnu { get; set; }   // POCET_DNU
      public decimal? VymerovaciZaklad { get; set; }   // VYMERU_ZAKL
      /// <summary>
      /// The total of excluded days is kept apart from VylouceneDnyDetail; nothing here checks that
      /// the detail counts add up to it.
      /// </summary>
      public int? VylouceneDny { get; set; }   // VYLOU_DNY
      public int? OdecitaneDny { get; set; }   // ODECIT_DNY
      /// <summary>
      /// Created with the record, so the breakdown exists even when every count in it is null.
      /// </summary>
      public EldpVylouceneDnyBezPriznakuDto VylouceneDnyDetail { get; set; } = new EldpVylouceneDnyBezPriznakuDto();
    }

    /// <summary>
    /// Souhrnný měsíční ELDP rozpad.
    /// </summary>
 public class MesicniEldpUdajeDto : AXBindableObjectBase
    {
      /// <summary>
      /// Repeats the EldpBezPriznakuDto fields without deriving from that type and adds a list of
      /// those records. Values must be copied field by field, and nothing here computes the summary
      /// from the list.
      /// </summary>
      public string Kod { get; set; }
      public DateTime? PlatnostOd { get; set; }
      public DateTime? PlatnostDo { get; set; }
      public int? PocetDnu { get; set; }
      public decimal? VymerovaciZaklad { get; set; }
      public int? VylouceneDny { get; set; }
      public int? OdecitaneDny { get; set; }
      public EldpVylouceneDnyBezPriznakuDto VylouceneDnyDetail { get; set; } = new EldpVylouceneDnyBezPriznakuDto();
      public List<EldpBezPriznakuDto> Eldp { get; set; } = new List<EldpBezPriznakuDto>();
    }

    /// <summary>
    /// Vyloučené dny podle typu nároku.
    /// </summary>
 public class EldpVylouceneDnyBezPriznakuDto : AXBindableObjectBase
    {
      /// <summary>
      /// Nullable counts, so null stays distinct from 0 days.
      /// </summary>
      public int? DocasNeschopnost { get; set; }
      public int? PenezitaPomocMaterstvi { get; set; }
      public int? OsetrovaniClenaRodiny { get; set; }
      public int? Otcovska { get; set; }
      public int? VyloucenePar16 { get; set; }
      public int? VyloucenePar18 { get; set; }
      public int? OmluvenaNepritomnost { get; set; }
      public int? PracovniNeschopnost { get; set; }
      public int? VyplaceniDavek { get; set; }
    }

    /// <summary>
    /// Údaje o vykonávané pozici.
    /// </summary>
 public class VykonavanaPoziceBezPriznakuDto : AXBindableObjectBase
    {
      public bool UplatnujiPrispevekApz { get; set; }   // UPLAT_PRIS_APZ
      public bool FunkcniPozitky { get; set; }   // FUNKCNI_POZITKY
      public bool DocasnePrideleniEvidovano { get; set; }   // DOCASNE_PRIDELENI_ZEC
      /// <summary>
      /// Both sections exist from construction, so their fields can be set without creating them
      /// first.
      /// </summary>
      public MistoVykonuPraceBezPriznakuDto MistoVykonuPrace { get; set; } = new MistoVykonuPraceBezPriznakuDto();
      public FondPracovniDobyBezPriznakuDto FondPracovniDoby { get; set; } = new FondPracovniDobyBezPriznakuDto();
    }

    /// <summary>
    /// Místo výkonu práce.
    /// </summary>
 public class MistoVykonuPraceBezPriznakuDto : AXBindableObjectBase
    {
      public string Obec { get; set; }   // EVIDENCE_ZAMESTNANCI.MESTO
      public string KodObce { get; set; }
      public string KodStatu { get; set; }
    }

    /// <summary>
    /// Fond pracovní doby.
    /// </summary>
 public class FondPracovniDobyBezPriznakuDto : AXBindableObjectBase
    {
      /// <summary>
      /// Three independent nullable values; nothing here relates the set and agreed funds to each
      /// other or to the weekly hours.
      /// </summary>
      public decimal? StanovenyFond { get; set; }
      public decimal? SjednanyFond { get; set; }
      public decimal? StanovenaTydenniDoba { get; set; }
    }

    /// <summary>
    /// Průběh zaměstnání.
    /// </summary>
public class PrubehZamestnaniBezPriznakuDto : AXBindableObjectBase
    {
      /// <summary>
      /// Each of the four parts is created with the parent, so it can be filled without null
      /// checks.
      /// </summary>
      public OdpracovaneDnyBezPriznakuDto OdpracovaneDny { get; set; } = new OdpracovaneDnyBezPriznakuDto();
      public OdpracovaneHodinyBezPriznakuDto OdpracovaneHodiny { get; set; } = new OdpracovaneHodinyBezPriznakuDto();
      public NeodpracovaneHodinyBezPriznakuDto NeodpracovaneHodiny { get; set; } = new NeodpracovaneHodinyBezPriznakuDto();
      public PrekazkyVPraciBezPriznakuDto PrekazkyVPraci { get; set; } = new PrekazkyVPraciBezPriznakuDto();
    }
  }
}
