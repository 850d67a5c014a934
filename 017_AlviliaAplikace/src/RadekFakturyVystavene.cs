/*
 * Represents one persisted line of an issued invoice: the product, quantity, unit price, two
 * discounts, the stored line amount and the VAT group, plus cost-allocation links such as order,
 * cost centre, activity and machine. Stored members are read and written through GetMemberValue
 * and SetMemberValue. The VAT and currency variants are PersistentAlias expressions evaluated by
 * the framework from Cena, Castka, SkupinaDPH.Sazba, Faktura.JsouCenySDPH and Faktura.KurzMeny.
 * Read-only lookups pick product codes and localized names by the invoice's legal subject or
 * establishment country. Work records are loaded on first read and kept in fields for the object's
 * lifetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

/// <summary>
/// Řádek vystavené faktury.
/// </summary>
[DataInfo("\u0158\u00e1dek faktury vystaven\u00e9")]
public class RadekFakturyVystavene : DatovyObjekt
{
    private Ucet? _Ucet;

    private SkupinaFakturyVystavene? _Skupina;

    private float _Sleva2;

    private PredmetPlneniDPH? _PredmetPlneniDPH;

    private FakturaVystavena? _Faktura;

    private Zakazka? _Zakazka;

    private Cinnost? _Cinnost;

    private Stredisko? _Stredisko;

    private SkupinaDPH? _SkupinaDPH;

    private decimal _Castka;

    private float _Sleva;

    private decimal _Cena;

    private string? _Poznamka;

    private string? _Text;

    private Jednotka? _Jednotka;

    private double _Mnozstvi;

    private Produkt? _Produkt;

    private int _CisloRadku;

    private decimal _VynosyPristichObdobi;

    internal List<PohybPrace>? detailPrace;

    private string? _Text2;

    private decimal _SpotrebniDan;

    private Stroj? _Stroj;

    private Serie? _Serie;

    private Konfigurace? _Konfigurace;

    private List<PohybPrace>? _pohybyPrace;

    /// <summary>
    /// Returns the owning invoice as this line's parent object; it is null while the line is not
    /// attached to an invoice.
    /// </summary>
    public override DatovyObjekt? DejNadrizenyObjekt() => Faktura;

    public override bool GenerujeGUID => false;

    public RadekFakturyVystavene(Session session)
        : base(session)
    {
    }

    /// <summary>
    /// Gives the order in which members are copied: Produkt and SkupinaDPH come before quantity,
    /// price and the two discounts, and Castka comes last. The returned array alone fixes this
    /// order.
    /// </summary>
    public override string[] DejPoradiKopirovanychClenu() => new string[7]
    {
        "Produkt",
        "SkupinaDPH",
        "Mnozstvi",
        "Cena",
        "Sleva",
        "Sleva2",
        "Castka"
    };

    /// <summary>
    /// This is the line's end of the "FV-RadkyFV" association; the name must match the collection
    /// side on the invoice.
    /// </summary>
    [Association("FV-RadkyFV")]
    [AXBindable("Faktura")]
    public FakturaVystavena? Faktura
    {
        get
        {
            return GetMemberValue("Faktura", ref _Faktura);
        }
        set
        {
            SetMemberValue("Faktura", value, ref _Faktura);
        }
    }

    [AXBindable("Skupina")]
    [NeKopirovat]
    public SkupinaFakturyVystavene? Skupina
    {
        get
        {
            return GetMemberValue("Skupina", ref _Skupina);
        }
        set
        {
            SetMemberValue("Skupina", value, ref _Skupina);
        }
    }

    [AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
    [Poradi("Faktura")]
    public int CisloRadku
    {
        get
        {
            return GetMemberValue("CisloRadku", ref _CisloRadku);
        }
        set
        {
            SetMemberValue("CisloRadku", value, ref _CisloRadku);
        }
    }

    [AXBindable("Produkt")]
    public Produkt? Produkt
    {
        get
        {
            return GetMemberValue("Produkt", ref _Produkt);
        }
        set
        {
            SetMemberValue("Produkt", value, ref _Produkt);
        }
    }

    [NonPersistent]
    [AXBindable("Kód produktu pro subjekt")]
    public string? KodProduktuProSubjekt
    {
        get
        {
            // Returns the Kod of the first product code whose subject Oid equals the invoice's
            // legal subject Oid. Both sides are nullable, so a code without a subject matches an
            // invoice without a legal subject, because null equals null. Without a product, or
            // when no code matches, the result is null.
            return Produkt?.Kody.FirstOrDefault((KodProduktuProSubjekt x) => x.Subjekt?.Oid == Faktura!.PravniSubjekt?.Oid)?.Kod;
        }
    }

    [NonPersistent]
    [AXBindable("Název produktu pro subjekt")]
    public string? NazevProduktuProSubjekt
    {
        get
        {
            // Uses the same match as KodProduktuProSubjekt but returns Nazev. Keep the two
            // predicates identical so the code and the name always come from the same entry.
            return Produkt?.Kody.FirstOrDefault((KodProduktuProSubjekt x) => x.Subjekt?.Oid == Faktura!.PravniSubjekt?.Oid)?.Nazev;
        }
    }

    [MemberDesignTimeVisibility(true)]
    [AXBindable("Detail práce")]
    public IEnumerable<PohybPrace> DetailPrace
    {
        get
        {
            // The query runs only while the field is null. Its result is kept even when the list
            // is empty, so later reads never re-query and do not see work records added
            // afterwards. Code in the same assembly can also set detailPrace directly.
            if (detailPrace == null)
            {
                detailPrace = (from x in base.Session!.Query<PohybPrace>()
                    where x.RadekFaktury.Oid == Oid
                    select x).ToList();
            }
            return detailPrace;
        }
    }

    [Size(1024)]
    [AXBindable("Název")]
    public string? Text
    {
        get
        {
            return GetMemberValue("Text", ref _Text);
        }
        set
        {
            SetMemberValue("Text", value, ref _Text);
        }
    }

    [AXBindable("Název (2)")]
    public string? Text2
    {
        get
        {
            return GetMemberValue("Text2", ref _Text2);
        }
        set
        {
            SetMemberValue("Text2", value, ref _Text2);
        }
    }

    [AXBindable("Množství", Mask = "n3")]
    public double Mnozstvi
    {
        get
        {
            return GetMemberValue("Mnozstvi", ref _Mnozstvi);
        }
        set
        {
            SetMemberValue("Mnozstvi", value, ref _Mnozstvi);
        }
    }

    [AXBindable("Jednotka", ShortDisplayName = "MJ")]
    public Jednotka? Jednotka
    {
        get
        {
            return GetMemberValue("Jednotka", ref _Jednotka);
        }
        set
        {
            SetMemberValue("Jednotka", value, ref _Jednotka);
        }
    }

    [Size(SizeAttribute.Unlimited)]
    [AXBindable("Poznámka")]
    public string? Poznamka
    {
        get
        {
            return GetMemberValue("Poznamka", ref _Poznamka);
        }
        set
        {
            SetMemberValue("Poznamka", value, ref _Poznamka);
        }
    }

    [AXBindable("Cena", "n3")]
    public decimal Cena
    {
        get
        {
            return GetMemberValue("Cena", ref _Cena);
        }
        set
        {
            SetMemberValue("Cena", value, ref _Cena);
        }
    }

    /// <summary>
    /// Derives the discounted net unit price from the line amount rather than from Cena. A zero
    /// quantity yields 0 instead of a division error. For example, CastkaBezDph 250 and Mnozstvi 2
    /// give 125.
    /// </summary>
    [PersistentAlias("iif(Mnozstvi=0,0,CastkaBezDph/Mnozstvi)")]
    [AXBindable("Cena bez DPH po slevě", "n3")]
    public double CenaBezDPHPoSleve
    {
        get
        {
            return AXEvaluateAlias<double>();
        }
    }

    [PersistentAlias("iif(Mnozstvi=0,0,CastkaSDph/Mnozstvi)")]
    [AXBindable("Cena s DPH po slevě", "n3")]
    public double CenaSDPHPoSleve
    {
        get
        {
            return AXEvaluateAlias<double>();
        }
    }

    /// <summary>
    /// Neither Sleva nor Sleva2 appears in the alias formulas of this class; the discounted figures
    /// are based on the stored Castka.
    /// </summary>
    [AXBindable("Sleva", Mask = "#0.0")]
    public float Sleva
    {
        get
        {
            return GetMemberValue("Sleva", ref _Sleva);
        }
        set
        {
            SetMemberValue("Sleva", value, ref _Sleva);
        }
    }

    [AXBindable("Sleva (2)", Mask = "P2")]
    public float Sleva2
    {
        get
        {
            return GetMemberValue("Sleva2", ref _Sleva2);
        }
        set
        {
            SetMemberValue("Sleva2", value, ref _Sleva2);
        }
    }

    /// <summary>
    /// Whether Castka is gross or net depends on Faktura.JsouCenySDPH; the Castka aliases below
    /// convert it in the direction that is missing.
    /// </summary>
    [AXBindable("Částka", "n2")]
    public decimal Castka
    {
        get
        {
            return GetMemberValue("Castka", ref _Castka);
        }
        set
        {
            SetMemberValue("Castka", value, ref _Castka);
        }
    }

    [AXBindable("Skupina DPH", ShortDisplayName = "DPH")]
    public SkupinaDPH? SkupinaDPH
    {
        get
        {
            return GetMemberValue("SkupinaDPH", ref _SkupinaDPH);
        }
        set
        {
            SetMemberValue("SkupinaDPH", value, ref _SkupinaDPH);
        }
    }

    [NonPersistent]
    [AXBindable("SmlObj objednávek")]
    public string? HsObjObjednavek
    {
        get
        {
            // Gathers HS_Obj from delivery-note product movements that have the same product and a
            // request with a document, removes duplicates, and joins them with ", ". For example,
            // A, B, A becomes "A, B". DefaultIfEmpty supplies "" so that Aggregate, which has no
            // seed, still has an element when nothing matches. With Produkt null, movements
            // without a product match.
            return Skupina!.DL!.PohybyProduktu.Where((PohybProduktu x) => x.Produkt?.Oid == Produkt?.Oid && x.Pozadavek?.Doklad != null).Select((PohybProduktu x) => x.Pozadavek!.Doklad!.HS_Obj).DefaultIfEmpty("")
                .Distinct()
                .Aggregate((string x, string y) => x + ", " + y);
        }
    }

    [AXBindable("Předmet plnění DPH")]
    public PredmetPlneniDPH? PredmetPlneniDPH
    {
        get
        {
            return GetMemberValue("PredmetPlneniDPH", ref _PredmetPlneniDPH);
        }
        set
        {
            SetMemberValue("PredmetPlneniDPH", value, ref _PredmetPlneniDPH);
        }
    }

    /// <summary>
    /// When there is no VAT group, no invoice, or prices already include VAT, Cena is returned as
    /// is. Otherwise VAT is added without rounding. For example, Cena 100 at Sazba 21 gives 121.
    /// </summary>
    [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or Faktura.JsouCenySDPH,Cena,Cena*(100+ToDecimal(SkupinaDPH.Sazba))/100)")]
    [AXCalculated("Cena", "SkupinaDPH")]
    [AXBindable("Cena s DPH")]
    public decimal CenaSDph
    {
        get
        {
            return Convert.ToDecimal(EvaluateAlias("CenaSDph"));
        }
    }

    /// <summary>
    /// This is the inverse of CenaSDph. VAT is removed only when the invoice prices include it, so
    /// 121 at Sazba 21 gives 100. The result is not rounded.
    /// </summary>
    [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or not Faktura.JsouCenySDPH,Cena,Cena/(100+ToDecimal(SkupinaDPH.Sazba))*100)")]
    [AXCalculated("Cena", "SkupinaDPH")]
    [AXBindable("Cena bez DPH")]
    public decimal CenaBezDph
    {
        get
        {
            return Convert.ToDecimal(EvaluateAlias("CenaBezDph"));
        }
    }

    /// <summary>
    /// Adds VAT to a net Castka and rounds to two decimals. For example, 10.05 at 21 gives 12.1605,
    /// which becomes 12.16.
    /// </summary>
    [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or Faktura.JsouCenySDPH,Castka,Round(Castka*ToDecimal(100+SkupinaDPH.Sazba)/100,2))")]
    [AXCalculated("Castka", "SkupinaDPH")]
    [AXBindable("Částka s DPH")]
    public decimal CastkaSDph
    {
        get
        {
            return AXEvaluateAlias<decimal>();
        }
    }

    /// <summary>
    /// Converts the gross amount with the invoice exchange rate. A missing invoice or a rate of 0
    /// is treated as rate 1. For example, 12.16 at rate 25.3 gives 307.648, which becomes 307.65.
    /// </summary>
    [PersistentAlias("Round(CastkaSDph*Iif(Faktura is null or Faktura.KurzMeny=0,1,ToDecimal(Faktura.KurzMeny)),2)")]
    [AXBindable("Částka s DPH Kč ")]
    public decimal CastkaSDphKc
    {
        get
        {
            return AXEvaluateAlias<decimal>();
        }
    }

    /// <summary>
    /// Removes VAT from Castka and rounds to two decimals only when the invoice prices include VAT;
    /// otherwise Castka is already net. CenaBezDPHPoSleve divides this value.
    /// </summary>
    [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or not Faktura.JsouCenySDPH,Castka,Round(Castka/ToDecimal((100+SkupinaDPH.Sazba)/100),2))")]
    [AXBindable("Částka bez DPH")]
    [AXCalculated("Castka", "SkupinaDPH")]
    public decimal CastkaBezDph
    {
        get
        {
            return Convert.ToDecimal(EvaluateAlias("CastkaBezDph"));
        }
    }

    /// <summary>
    /// Applies the same exchange-rate rule as CastkaSDphKc, including rate 1 for a zero rate or a
    /// missing invoice, to the net amount.
    /// </summary>
    [PersistentAlias("Round(CastkaBezDph*Iif(Faktura is null or Faktura.KurzMeny=0,1,ToDecimal(Faktura.KurzMeny)),2)")]
    [AXBindable("Částka s DPH Kč ")]
    public decimal CastkaBezDphKc
    {
        get
        {
            return AXEvaluateAlias<decimal>();
        }
    }

    /// <summary>
    /// Takes the highest SpalneTeplo among the product's records whose period contains the invoice
    /// date, with both ends inclusive. The getter returns 0 without an invoice or product, because
    /// the expression needs Faktura.Datum and Produkt.Oid.
    /// </summary>
    [PersistentAlias("Iif(Produkt is null,0,[<SpalneTeploProduktu>][Produkt.Oid = ^.Produkt.Oid and ObdobiOd<=^.Faktura.Datum and ^.Faktura.Datum<=ObdobiDo].Max(SpalneTeplo))")]
    [AXBindable("Spalné teplo produkt", "n3")]
    public double SpalneTeploProdukt
    {
        get
        {
            if (Faktura != null && Produkt != null)
            {
                return AXEvaluateAliasCached<double>();
            }
            return 0.0;
        }
    }

    /// <summary>
    /// Scales the product value by Produkt.VahaKg/1000 and by the quantity. For example, 40 ×
    /// 500/1000 × 2 gives 40.
    /// </summary>
    [PersistentAlias("Iif(Produkt is null,0,SpalneTeploProdukt*Produkt.VahaKg/1000*Mnozstvi)")]
    [AXBindable("Spalné teplo radek", "n3")]
    public double SpalneTeploRadek
    {
        get
        {
            if (Faktura != null && Produkt != null)
            {
                return AXEvaluateAlias<double>();
            }
            return 0.0;
        }
    }

    [AXBindable("Spotřební daň", "n2")]
    public decimal SpotrebniDan
    {
        get
        {
            return GetMemberValue("SpotrebniDan", ref _SpotrebniDan);
        }
        set
        {
            SetMemberValue("SpotrebniDan", value, ref _SpotrebniDan);
        }
    }

    /// <summary>
    /// Exposes the group's Podklad as a line member; it is null when the line has no group.
    /// </summary>
    [PersistentAlias("Skupina.Podklad")]
    [AXBindable("Podklad")]
    public Doklad? Podklad
    {
        get
        {
            return AXEvaluateAlias<Doklad>();
        }
    }

    [AXBindable("Středisko")]
    public Stredisko? Stredisko
    {
        get
        {
            return GetMemberValue("Stredisko", ref _Stredisko);
        }
        set
        {
            SetMemberValue("Stredisko", value, ref _Stredisko);
        }
    }

    [AXBindable("Činnost")]
    public Cinnost? Cinnost
    {
        get
        {
            return GetMemberValue("Cinnost", ref _Cinnost);
        }
        set
        {
            SetMemberValue("Cinnost", value, ref _Cinnost);
        }
    }

    [AXBindable("Stroj")]
    public Stroj? Stroj
    {
        get
        {
            return GetMemberValue("Stroj", ref _Stroj);
        }
        set
        {
            SetMemberValue("Stroj", value, ref _Stroj);
        }
    }

    [Association("Zakazka-Fakturace")]
    [AXBindable("Zakázka")]
    public Zakazka? Zakazka
    {
        get
        {
            return GetMemberValue("Zakazka", ref _Zakazka);
        }
        set
        {
            SetMemberValue("Zakazka", value, ref _Zakazka);
        }
    }

    /// <summary>
    /// Returns null unless the product has a revenue account and the order is a ServisniZakazka.
    /// Nothing is cached, so every read calls dejVyuctovani again.
    /// </summary>
    public List<PraceNeboProdukt>? ServisKFakturaci
    {
        get
        {
            if (Produkt?.UcetTrzby != null)
            {
                if (Zakazka is ServisniZakazka servisniZakazka)
                {
                    return servisniZakazka.dejVyuctovani(Produkt.UcetTrzby);
                }
                return null;
            }
            return null;
        }
    }

    /// <summary>
    /// The getter reads the name through the loaded reference, while the alias lets queries and
    /// sorting use the same path. The three name properties below work the same way.
    /// </summary>
    [PersistentAlias("Zakazka.Nazev")]
    [AXBindable("Zakázka název")]
    public string? ZakazkaNazev => Zakazka?.Nazev;

    [AXBindable("Stroj název")]
    [PersistentAlias("Stroj.Nazev")]
    public string? StrojNazev => Stroj?.Nazev;

    [PersistentAlias("Cinnost.Nazev")]
    [AXBindable("Činnost název")]
    public string? CinnostNazev => Cinnost?.Nazev;

    [PersistentAlias("Stredisko.Nazev")]
    [AXBindable("Středisko název")]
    public string? StrediskoNazev => Stredisko?.Nazev;

    [AXBindable("Účet")]
    public Ucet? Ucet
    {
        get
        {
            return GetMemberValue("Ucet", ref _Ucet);
        }
        set
        {
            SetMemberValue("Ucet", value, ref _Ucet);
        }
    }

    [AXBindable("Série")]
    public Serie? Serie
    {
        get
        {
            return GetMemberValue("Serie", ref _Serie);
        }
        set
        {
            SetMemberValue("Serie", value, ref _Serie);
        }
    }

    [AXBindable("Konfigurace")]
    [PevnaVazba]
    public Konfigurace? Konfigurace
    {
        get
        {
            return GetMemberValue("Konfigurace", ref _Konfigurace);
        }
        set
        {
            SetMemberValue("Konfigurace", value, ref _Konfigurace);
        }
    }

    [AXBindable("Výnosy příštích období", "n3")]
    public decimal VynosyPristichObdobi
    {
        get
        {
            return GetMemberValue("VynosyPristichObdobi", ref _VynosyPristichObdobi);
        }
        set
        {
            SetMemberValue("VynosyPristichObdobi", value, ref _VynosyPristichObdobi);
        }
    }

    [NonPersistent]
    [AXBindable("Lokalizovaný název produktu")]
    public string? NazevProduktuProZemi
    {
        get
        {
            // Picks the first localization whose country Oid equals the country of the invoice's
            // establishment address. A localization without a country matches an address without
            // one, because null equals null.
            return Produkt?.Lokalizace.FirstOrDefault((LokalizaceProduktu x) => x.Zeme?.Oid == Faktura!.ProvozovnaAdresa?.Zeme?.Oid)?.Nazev;
        }
    }

    [NonPersistent]
    [AXBindable("Lokalizovaný název2 produktu")]
    public string? Nazev2ProduktuProZemi
    {
        get
        {
            // Uses the same match as NazevProduktuProZemi but returns Nazev1.
            return Produkt?.Lokalizace.FirstOrDefault((LokalizaceProduktu x) => x.Zeme?.Oid == Faktura!.ProvozovnaAdresa?.Zeme?.Oid)?.Nazev1;
        }
    }

    /// <summary>
    /// Výkazy práce spojené s tímto řádkem - pro tisk rozpisu čerpání.
    /// Načítají se na vyžádání (lazy).
    /// </summary>
    [NonPersistent]
    [AXBindable("Rozpis výkazů práce")]
    public List<PohybPrace> PohybyPrace
    {
        get
        {
            // NactiPohybyPrace assigns a non-null list before any early return, so the
            // null-forgiving return holds. The list is cached even when empty, and it is not
            // reloaded after Produkt or Zakazka change.
            if (_pohybyPrace == null)
            {
                NactiPohybyPrace();
            }
            return _pohybyPrace!;
        }
    }

    private void NactiPohybyPrace()
    {
        // Starting with an empty list makes every early exit below leave an empty, cached result
        // instead of null.
        _pohybyPrace = new List<PohybPrace>();

        // pausální faktury nemají rozpis práce
        if (!MaZobrazitRozpisPrace(Produkt?.Kod))
        {
            return;
        }

        // Without a session there is nothing to query, and without the group's source document
        // there are no product movements to search.
        if (base.Session == null || Skupina?.Podklad == null)
        {
            return;
        }

        // vyhledáme objednávku Produkt+Zakazka a najdeme související pohyby práce
        if (Produkt == null || Zakazka == null)
            return;

        // Takes the request of the first source-document movement with the same product and order.
        // Because of the ?. operator, the result has no value at least when the movement
        // collection itself is null.
        var pozadavekOid = Skupina.Podklad.PohybyProduktu
            ?.Where(pp => pp.Pozadavek != null &&
                          pp.Produkt == Produkt &&
                          pp.Zakazka == Zakazka)
            .Select(pp => pp.Pozadavek!.Oid)
            .FirstOrDefault();

        if (!pozadavekOid.HasValue)
            return;

        // Replaces the empty list with the work records whose request line is the request found
        // above.
        _pohybyPrace = base.Session.Query<PohybPrace>()
            .Where(x => x.PozadavekRadek != null && x.PozadavekRadek.Oid == pozadavekOid.Value)
            .ToList();
    }

    /// <summary>
    /// Negates the flat-rate product check on the product code; a null code is passed through
    /// unchanged. The method is internal and static, so other code can apply the same rule without
    /// a line instance.
    /// </summary>
    internal static bool MaZobrazitRozpisPrace(string? kodProduktu)
    {
        return !RozdeleniVynosuPausalniPrace.JePausalniProdukt(kodProduktu);
    }
}
