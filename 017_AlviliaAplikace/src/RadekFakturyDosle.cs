/*
 * Persists one line of a FakturaDosla through XPO: quantity, unit, product, price and amount,
 * cost-allocation references (Zakazka, Cinnost, Stredisko, Stroj, Ucet), and links to a Prijemka
 * and its PohybProduktu. Every stored property goes through GetMemberValue/SetMemberValue. Fields
 * marked NonPersistent (Skupina, PrijmoutZbyva, P, the ISDOC_ values, ZboziNaCeste) live only on
 * the in-memory object and are lost on reload. Alias properties derive net and gross values from
 * Cena or Castka, the SkupinaDPH rate and the invoice's JsouCenySDPH flag. vratPoslCenu looks up
 * the most recent positive price of a product from earlier invoices of one subject.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Řádek faktury došlé")]
    public class RadekFakturyDosle : DatovyObjekt
    {
        public RadekFakturyDosle(Session session) : base(session) { }

        public override bool GenerujeGUID => false;

        private Ucet _Ucet;

        private SkupinaFakturyDosle _Skupina;
        /// <summary>
        /// NonPersistent, so the value is never written to the database and is empty on any freshly
        /// loaded instance.
        /// </summary>
        [AXBindable("Skupina")]
        [NonPersistent()]
        public SkupinaFakturyDosle Skupina { get => GetMemberValue(nameof(Skupina), ref _Skupina); set => SetMemberValue(nameof(Skupina), value, ref _Skupina); }

        private float _Sleva2;

        private PredmetPlneniDPH _PredmetPlneniDPH;

        private FakturaDosla _Faktura;
        /// <summary>
        /// XPO pairs both ends of an association by name, so the FakturaDosla side must declare a
        /// collection with "FD-RadkyFD"; assigning Faktura adds the line to that collection.
        /// </summary>
        [AXBindable("Faktura"), Association("FD-RadkyFD")]
        public FakturaDosla Faktura
        {
            get => GetMemberValue(nameof(Faktura), ref _Faktura);
            set => SetMemberValue(nameof(Faktura), value, ref _Faktura);
        }

        private Zakazka _Zakazka;
        /// <summary>
        /// Linked to a Zakazka collection through the "Zakazka-FD" association name, which must
        /// match on both sides.
        /// </summary>
        [AXBindable("Zakázka"), Association("Zakazka-FD")]
        public Zakazka Zakazka
        {
            get => GetMemberValue(nameof(Zakazka), ref _Zakazka);
            set => SetMemberValue(nameof(Zakazka), value, ref _Zakazka);
        }

        /// <summary>
        /// The alias lets criteria and sorting reach Zakazka.Nazev in the database, while the
        /// getter reads it in memory and yields null when no Zakazka is set; the next three name
        /// properties work the same way.
        /// </summary>
        [AXBindable("Zakázka název"), PersistentAlias($"Zakazka.Nazev")]
        public string ZakazkaNazev { get => Zakazka?.Nazev; }

        [AXBindable("Stroj název"), PersistentAlias($"Stroj.Nazev")]
        public string StrojNazev { get => Stroj?.Nazev; }

        [AXBindable("Činnost název"), PersistentAlias($"Cinnost.Nazev")]
        public string CinnostNazev { get => Cinnost?.Nazev; }

        [AXBindable("Středisko název"), PersistentAlias($"Stredisko.Nazev")]
        public string StrediskoNazev { get => Stredisko?.Nazev; }

        private Cinnost _Cinnost;
        [AXBindable("Činnost")]
        public Cinnost Cinnost { get => GetMemberValue(nameof(Cinnost), ref _Cinnost); set => SetMemberValue(nameof(Cinnost), value, ref _Cinnost); }

        private Stredisko _Stredisko;
        [AXBindable("Středisko")]
        public Stredisko Stredisko { get => GetMemberValue(nameof(Stredisko), ref _Stredisko); set => SetMemberValue(nameof(Stredisko), value, ref _Stredisko); }

        private SkupinaDPH _SkupinaDPH;

        private decimal _Castka;
        /// <summary>
        /// Displayed with two decimals, while Cena below uses three; both feed the VAT aliases
        /// further down.
        /// </summary>
        [AXBindable("Částka", "n2")]
        public decimal Castka { get => GetMemberValue(nameof(Castka), ref _Castka); set => SetMemberValue(nameof(Castka), value, ref _Castka); }

        private float _Sleva;

        private decimal _Cena;
        [AXBindable("Cena", "n3")]
        public decimal Cena { get => GetMemberValue(nameof(Cena), ref _Cena); set => SetMemberValue(nameof(Cena), value, ref _Cena); }

        private string _Poznamka;
        [SizeAttribute(SizeAttribute.Unlimited)]
        [AXBindable("Poznámka")]
        public string Poznamka { get => GetMemberValue(nameof(Poznamka), ref _Poznamka); set => SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }

        private string _Text;
        [AXBindable("Text")]
        public string Text { get => GetMemberValue(nameof(Text), ref _Text); set => SetMemberValue(nameof(Text), value, ref _Text); }

        private Jednotka _Jednotka;

        private double _Mnozstvi;
        /// <summary>
        /// Množství v jednotce
        /// </summary>
        [AXBindable("Množství")]
        public double Mnozstvi { get => GetMemberValue(nameof(Mnozstvi), ref _Mnozstvi); set => SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi); }

        [AXBindable("Jednotka")]
        public Jednotka Jednotka { get => GetMemberValue(nameof(Jednotka), ref _Jednotka); set => SetMemberValue(nameof(Jednotka), value, ref _Jednotka); }

        private Produkt _Produkt;
        [AXBindable("Produkt")]
        public Produkt Produkt { get => GetMemberValue(nameof(Produkt), ref _Produkt); set => SetMemberValue(nameof(Produkt), value, ref _Produkt); }

        private int _CisloRadku;
        [AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
        public int CisloRadku { get => GetMemberValue(nameof(CisloRadku), ref _CisloRadku); set => SetMemberValue(nameof(CisloRadku), value, ref _CisloRadku); }

        private Stroj _Stroj;
        [AXBindable("Stroj")]
        public Stroj Stroj { get => GetMemberValue(nameof(Stroj), ref _Stroj); set => SetMemberValue(nameof(Stroj), value, ref _Stroj); }
                        
        private Prijemka _Prijemka;
        [AXBindable("Příjemka"), NeKopirovat()]
        public Prijemka Prijemka { get => GetMemberValue(nameof(Prijemka), ref _Prijemka); set => SetMemberValue(nameof(Prijemka), value, ref _Prijemka); }

        private PohybProduktu _PrijatoRadek;
        [AXBindable("Přijato řádek"), NeKopirovat(),]
        public PohybProduktu PrijatoRadek { get => GetMemberValue(nameof(PrijatoRadek), ref _PrijatoRadek); set => SetMemberValue(nameof(PrijatoRadek), value, ref _PrijatoRadek); }

        /// <summary>
        /// Gives 0 when no PrijatoRadek is linked, otherwise that movement's Mnozstvi, so an
        /// unpaired line reads as nothing received.
        /// </summary>
        [AXBindable("Přijato množství", "n3"), PersistentAlias("Iif(PrijatoRadek is null, 0, PrijatoRadek.Mnozstvi)")]
        public double PrijatoMnozstvi { get => AXEvaluateAlias<double>(); }

        private PohybProduktu _PrijmoutZbyva;
        /// <summary>
        /// NonPersistent like Skupina; only meaningful while the object stays in memory.
        /// </summary>
        [AXBindable("Přijmout zbývá"), NonPersistent()]
        public PohybProduktu PrijmoutZbyva { get => GetMemberValue(nameof(PrijmoutZbyva), ref _PrijmoutZbyva); set => SetMemberValue(nameof(PrijmoutZbyva), value, ref _PrijmoutZbyva); }

        private string _ParovaciKlic;
        [AXBindable("Párovací klíč"), NeKopirovat()]
        public string ParovaciKlic { get => GetMemberValue(nameof(ParovaciKlic), ref _ParovaciKlic); set => SetMemberValue(nameof(ParovaciKlic), value, ref _ParovaciKlic); }

        private bool _P;
        [AXBindable("P"), NonPersistent]
        public bool P { get => GetMemberValue(nameof(P), ref _P); set => SetMemberValue(nameof(P), value, ref _P); }

        private string _ISDOC_KodDodavatele;
        [AXBindable("ISDOC_KodDodavatele"), NonPersistent]
        public string ISDOC_KodDodavatele { get => GetMemberValue(nameof(ISDOC_KodDodavatele), ref _ISDOC_KodDodavatele); set => SetMemberValue(nameof(ISDOC_KodDodavatele), value, ref _ISDOC_KodDodavatele); }

        private string _ISDOC_EAN;
        [AXBindable("ISDOC_EAN"), NonPersistent]
        public string ISDOC_EAN { get => GetMemberValue(nameof(ISDOC_EAN), ref _ISDOC_EAN); set => SetMemberValue(nameof(ISDOC_EAN), value, ref _ISDOC_EAN); }

        private bool _ZboziNaCeste;
        [AXBindable("ZboziNaCeste", ShortDisplayName = "Neskl"), NonPersistent]
        public bool ZboziNaCeste { get => GetMemberValue(nameof(ZboziNaCeste), ref _ZboziNaCeste); set => SetMemberValue(nameof(ZboziNaCeste), value, ref _ZboziNaCeste); }


        [AXBindable("Předmě plnění DPH")]
        public PredmetPlneniDPH PredmetPlneniDPH { get => GetMemberValue(nameof(PredmetPlneniDPH), ref _PredmetPlneniDPH); set => SetMemberValue(nameof(PredmetPlneniDPH), value, ref _PredmetPlneniDPH); }

        /// <summary>
        /// Returns Cena unchanged when there is no VAT group, no invoice, or the invoice already
        /// holds prices with VAT; otherwise adds the rate, e.g. Cena 100 at Sazba 21 gives
        /// 100*121/100 = 121. AXCalculated names Cena and SkupinaDPH as its inputs.
        /// </summary>
        [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or Faktura.JsouCenySDPH,Cena,Cena*(100+SkupinaDPH.Sazba)/100)"), AXBindable("Cena s DPH"), AXCalculated(nameof(Cena), nameof(SkupinaDPH))]
        public decimal CenaSDph => Convert.ToDecimal(EvaluateAlias("CenaSDph"));

        /// <summary>
        /// Mirror of CenaSDph: strips VAT only when the invoice holds prices with VAT, e.g. 121 at
        /// Sazba 21 gives 121/121*100 = 100; dividing first means decimal rounding can leave a tiny
        /// remainder. With Sazba 0 the value is unchanged.
        /// </summary>
        [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or not Faktura.JsouCenySDPH,Cena,Cena/(100+SkupinaDPH.Sazba)*100)"), AXBindable("Cena bez DPH"), AXCalculated(nameof(Cena), nameof(SkupinaDPH))]
        public decimal CenaBezDph => Convert.ToDecimal(EvaluateAlias("CenaBezDph"));

        /// <summary>
        /// Same rule as CenaSDph applied to Castka instead of the unit price.
        /// </summary>
        [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or Faktura.JsouCenySDPH,Castka,Castka*(100+SkupinaDPH.Sazba)/100)"), AXBindable("Castka s DPH"), AXCalculated(nameof(Castka), nameof(SkupinaDPH))]
        public decimal CastkaSDph => Convert.ToDecimal(EvaluateAlias("CastkaSDph"));

        /// <summary>
        /// Same rule as CenaBezDph applied to Castka.
        /// </summary>
        [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or not Faktura.JsouCenySDPH,Castka,Castka/(100+SkupinaDPH.Sazba)*100)"), AXBindable("Částka bez DPH"), AXCalculated(nameof(Castka), nameof(SkupinaDPH))]
        public decimal CastkaBezDph => Convert.ToDecimal(EvaluateAlias("CastkaBezDph"));

        [AXBindable("Sleva2")]
        public float Sleva2 { get => GetMemberValue(nameof(Sleva2), ref _Sleva2); set => SetMemberValue(nameof(Sleva2), value, ref _Sleva2); }

        [AXBindable("Účet")]
        public Ucet Ucet { get => GetMemberValue(nameof(Ucet), ref _Ucet); set => SetMemberValue(nameof(Ucet), value, ref _Ucet); }

        [AXBindable("Sleva")]
        public float Sleva { get => GetMemberValue(nameof(Sleva), ref _Sleva); set => SetMemberValue(nameof(Sleva), value, ref _Sleva); }

        [AXBindable("SkupinaDPH")]
        public SkupinaDPH SkupinaDPH { get => GetMemberValue(nameof(SkupinaDPH), ref _SkupinaDPH); set => SetMemberValue(nameof(SkupinaDPH), value, ref _SkupinaDPH); }

        /// <summary>
        /// The owning invoice is the parent; null while the line is not yet attached.
        /// </summary>
        public override DatovyObjekt DejNadrizenyObjekt()
        {
            return Faktura;
        }

        /// <summary>
        /// Yields the invoice text, a slash, the line number and the product code, e.g. "X/3 ABC";
        /// without a product the text ends with a trailing space.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Faktura}/{CisloRadku} {(Produkt == null ? "" : Produkt.Kod)}";
        }

        /// <summary>
        /// Returns 0 when produkt or subjekt is null or nothing matches. Otherwise doklad is
        /// dereferenced while the query is built, so it must not be null. Only lines dated on or
        /// before doklad, not on doklad itself and with Cena above 0 count, so zero-price lines and
        /// the document being edited never supply the price.
        /// </summary>
        public static decimal vratPoslCenu(Session session, Produkt produkt, Subjekt subjekt,
            Doklad doklad)
        {
            decimal cena = 0;

            if (produkt != null && subjekt != null)
            {
                // Ordering by date and then Oid, both descending, makes same-day ties pick the
                // higher Oid; projecting only Cena keeps the query to one column and one row.
                var data = session.Query<RadekFakturyDosle>()
                    .Where(x => x.Produkt.Oid == produkt.Oid &&
                          x.Faktura.Subjekt.Oid == subjekt.Oid &&
                          x.Faktura.Datum <= doklad.Datum &&
                          x.Faktura.Oid != doklad.Oid &&
                          x.Faktura is FakturaDosla &&
                           x.Cena > 0)
                    .OrderByDescending(x => x.Faktura.Datum)
                    .ThenByDescending(x => x.Faktura.Oid)
                    .Select(x => new { x.Cena })
                    .FirstOrDefault();

                if (data != null)
                {
                    cena = data.Cena;
                }
            }

            return cena;
        }

    }
}
