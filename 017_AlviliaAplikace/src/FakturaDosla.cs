/*
 * Models an incoming (received) invoice as a persistent Doklad. It holds header values, invoice
 * lines (Radky), groups, a saldo movement and alias totals read from its saldo item, and it builds
 * QR payment images. DPH rows are rebuilt from the lines by PrepoctiDPHPodleRadku or
 * PrepoctiSouctyDPH, and advance-linked rows by DoplnDPHPodleZaloh. ZuctujDoklad clears earlier
 * ledger records, can pair product lines with unpaired receipt movements, then calls
 * ZuctujRadkyFaktury to rebuild UcetniZapisy as numbered records of rows. Several operations are
 * passed to a FakturaDoslaValidace obtained through DejValidace and report failure through a ref
 * error string.
 */
using Torravio.Framework;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    //  Faktura došlá
    [DataInfo("Faktura došlá")]
    [Zkratka("FD")]
    public class FakturaDosla :
        Doklad
    {
        /// <summary>
        /// Both constructors only forward to Doklad. One takes an XPO Session and the other an
        /// AXSpace data space, so the invoice can be created in either context.
        /// </summary>
        public FakturaDosla(Session session) : base(session) { }
        public FakturaDosla(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Returns twelve member names in a fixed order: partner, bank account, currency and place
        /// of supply first, then the header amounts, symbols, the Radky and RadkyDPH collections,
        /// and Schvaleno last. Anything that uses this list depends on the order as written.
        /// </summary>
        public override string[] DejPoradiKopirovanychClenu()
        {
            return new string[] { "Subjekt", "BankovniUcet", "Mena", "MistoPlneni", "CastkaBezDPH", "CastkaDPH", "CastkaZaokrouhleni", "VariabilniSymbol", "EvidencniCisloDD", "Radky", "RadkyDPH", "Schvaleno" };
        }

        #region Klíčová slova
        // 10.9.2013 
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            // In detailed mode, the base keywords are merged with the VS, EvidencniCisloDD and
            // each line's Text, Produkt and Poznamka. Union drops repeated values, so a product
            // that appears on five lines contributes one entry. Null texts collapse into a single
            // null the same way. Non-detailed mode returns only the base list.
            List<object> result = new List<object>();
            if (detailni)
            {
                var radky = Radky;
                result = base.DejObjektyKlicovychSlov(detailni)
                    .Union(new string[] { VariabilniSymbol, EvidencniCisloDD })
                    .Union(radky.Select(x => x.Text))
                    .Union(radky.Select(x => x.Produkt))
                    .Union(radky.Select(x => x.Poznamka))
                    .ToList();
            }
            else result = base.DejObjektyKlicovychSlov(detailni);
            return result;
        }
        #endregion Klíčová slova    

        #region Vlastnosti
        // 18.6.2014 - schvalování
        [AXBindable("Workflow")]
        public SchvalovaciWorkflow Workflow
        {
            // Like the other stored properties here, this one reads and writes through
            // GetMemberValue and SetMemberValue, using the member name string and the ref backing
            // field. The name string must match the property name exactly.
            get { return GetMemberValue<SchvalovaciWorkflow>("Workflow", ref _Workflow); }
            set { SetMemberValue<SchvalovaciWorkflow>("Workflow", value, ref _Workflow); }
        }
        private SchvalovaciWorkflow _Workflow;

        [AXBindable("PovolenoProplatit")]
        public bool PovolenoProplatit
        {
            get { return GetMemberValue<bool>("PovolenoProplatit", ref _PovolenoProplatit); }
            set { SetMemberValue<bool>("PovolenoProplatit", value, ref _PovolenoProplatit); }
        }
        private bool _PovolenoProplatit;

        //  Účet závazku // 23.8.2012 
        [AXBindable("Účet závazku")]
        public Ucet UcetZavazku
        {
            get { return GetMemberValue<Ucet>("UcetZavazku", ref _UcetZavazku); }
            set { SetMemberValue<Ucet>("UcetZavazku", value, ref _UcetZavazku); }
        }
        private Ucet _UcetZavazku;

        //  Způsob pořízení
        [AXBindable("ZpusobPorizeni")]
        public ZpusobPorizeniFDEnum ZpusobPorizeni
        {
            get { return GetMemberValue<ZpusobPorizeniFDEnum>("ZpusobPorizeni", ref _ZpusobPorizeni); }
            set { SetMemberValue<ZpusobPorizeniFDEnum>("ZpusobPorizeni", value, ref _ZpusobPorizeni); }
        }
        private ZpusobPorizeniFDEnum _ZpusobPorizeni;

        // Bankovní účet  - 30.12.2011
        [AXBindable("Bankovní účet")]
        [PevnaVazba]
        public BankovniUcet BankovniUcet
        {
            get { return GetMemberValue<BankovniUcet>("BankovniUcet", ref _BankovniUcet); }
            set { SetMemberValue<BankovniUcet>("BankovniUcet", value, ref _BankovniUcet); }
        }
        private BankovniUcet _BankovniUcet;

        [AXBindable("Číslo BÚ")
        ]
        public string CisloBU
        {
            get { return GetMemberValue<string>("CisloBU", ref _CisloBU); }
            set { SetMemberValue<string>("CisloBU", value, ref _CisloBU); }
        }
        private string _CisloBU;

        // 2.8.2011   
        [AXBindable("PohybSaldokonta")]
        [PevnaVazba]
        [NeKopirovat]
        public PohybSaldokonta PohybSaldokonta
        {
            get { return GetMemberValue<PohybSaldokonta>("PohybSaldokonta", ref _PohybSaldokonta); }
            set { SetMemberValue<PohybSaldokonta>("PohybSaldokonta", value, ref _PohybSaldokonta); }
        }
        private PohybSaldokonta _PohybSaldokonta;

        [AXBindable("PoložkaSalda")]
        [PersistentAlias("PohybSaldokonta.PolozkaSalda")]
        public PolozkaSaldokonta PolozkaSalda
        {
            // Unlike the other alias properties, this getter and setter use the backing field
            // directly. The alias alone does not fill the value in this code.
            get { return _PolozkaSalda; }
            set { _PolozkaSalda = value; }
        }
        private PolozkaSaldokonta _PolozkaSalda;

        // 14.1.2016 - QR kód
        [AXBindable("QR kód")]
        [NonPersistent]
        public string QRkod
        {
            get
            {
                // Always builds the SPD variant, whatever the currency. The variable, constant and
                // specific symbols come from PolozkaSalda, not from the invoice's own
                // VariabilniSymbol, KonstantniSymbol and SpecifickySymbol. With no saldo item, all
                // three symbols are passed as null.
                return SpolecneFunkce.DejSpdQrKodPlatby(BankovniUcet, Castka, Mena, PolozkaSalda?.VariabilniSymbol, PolozkaSalda?.KonstantniSymbol, PolozkaSalda?.SpecifickySymbol);
            }
        }

        [AXBindable("QR kód obrázek")]
        public DevExpress.XtraPrinting.Drawing.ImageSource QRKodObrazek
        {
            get
            {
                string popisQr;
                // The payment standard is chosen in this order: currency CZK gives SPD; otherwise
                // a partner seat in country "SK" gives PayBySquare; anything else gives EPC. A
                // null currency, seat or country falls through to the next test, so a foreign
                // invoice with no known seat ends up with EPC.
                if (Mena?.ISOKod == "CZK")
                {
                    popisQr = SpolecneFunkce.DejSpdQrKodPlatby(BankovniUcet, Castka, Mena, PolozkaSalda?.VariabilniSymbol, PolozkaSalda?.KonstantniSymbol, PolozkaSalda?.SpecifickySymbol);
                }else if (SubjektSidlo?.Zeme?.Kod == "SK")
                {
                    // For PayBySquare and EPC the payee name is taken from the licence owner firm,
                    // and an empty string is passed as the third argument. Only the variable
                    // symbol from the saldo item is passed, not the constant or specific symbol.
                    popisQr = SpolecneFunkce.DejPayBySquareKodPlatby(BankovniUcet, SupervisorKlasikCore.FirmaMajiteleLicence.Nazev, "", Castka, Mena, PolozkaSalda?.VariabilniSymbol);
                }else
                {
                    popisQr = SpolecneFunkce.DejEpcQrKodPlatby(BankovniUcet, SupervisorKlasikCore.FirmaMajiteleLicence.Nazev, "", Castka, Mena, PolozkaSalda?.VariabilniSymbol);
                }

                // QRCoder encodes the payment text at error correction level Q. The generator, the
                // data and the PNG renderer are disposed as the using blocks end, after the PNG
                // bytes have been produced.
                using (QRCoder.QRCodeGenerator qrGenerator = new QRCoder.QRCodeGenerator())
                using(QRCoder.QRCodeData qrCodeData = qrGenerator.CreateQrCode(popisQr, QRCoder.QRCodeGenerator.ECCLevel.Q))
                using(QRCoder.PngByteQRCode qrCode = new QRCoder.PngByteQRCode(qrCodeData))
                {
                    // GetGraphic(20, false) draws each module 20 pixels wide without a quiet zone.
                    // The PNG bytes are wrapped in a MemoryStream and loaded as a DXImage for
                    // printing.
                    return new DevExpress.XtraPrinting.Drawing.ImageSource(DevExpress.Drawing.DXImage.FromStream(new System.IO.MemoryStream(qrCode.GetGraphic(20, false))));
                }
            }
        }

        //  Částka předpis    
        [AXBindable("Částka předpis", "n2"),
        ]
        public decimal CastkaPredpis
        {
            get { return GetMemberValue<decimal>("CastkaPredpis", ref _CastkaPredpis); }
            set { SetMemberValue<decimal>("CastkaPredpis", value, ref _CastkaPredpis); }
        }
        private decimal _CastkaPredpis;

        [AXBindable("Částka předpis Kč")
        ]
        [NonPersistent]
        public decimal CastkaPredpisNarMena
        {
            get 
            {
                // NeprimaKotace switches the conversion from multiplying by KurzMeny to dividing
                // by it, and the result is rounded to 2 places. Example: CastkaPredpis 100 with
                // KurzMeny 25 gives 2500.00 under direct quotation and 4.00 under indirect. The
                // same switch appears in every conversion in this class.
                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                {
                    return AXMath.Round((CastkaPredpis / Convert.ToDecimal(KurzMeny)), 2);
                }
                else
                {
                    return AXMath.Round((CastkaPredpis * Convert.ToDecimal(KurzMeny)), 2);
                }
            }
        }

        //  VS
        [AXBindable("VS")
        ]
        [NeKopirovat]
        public string VariabilniSymbol
        {
            get { return GetMemberValue<string>("VariabilniSymbol", ref _VariabilniSymbol); }
            set { SetMemberValue<string>("VariabilniSymbol", value, ref _VariabilniSymbol); }
        }
        private string _VariabilniSymbol;

        //  SS25042008
        [AXBindable("SS")
        ]
        public string SpecifickySymbol
        {
            get { return GetMemberValue<string>("SpecifickySymbol", ref _SpecifickySymbol); }
            set { SetMemberValue<string>("SpecifickySymbol", value, ref _SpecifickySymbol); }
        }
        private string _SpecifickySymbol;

        //  KS25042008
        [AXBindable("KS")
        ]
        public string KonstantniSymbol
        {
            get { return GetMemberValue<string>("KonstantniSymbol", ref _KonstantniSymbol); }
            set { SetMemberValue<string>("KonstantniSymbol", value, ref _KonstantniSymbol); }
        }
        private string _KonstantniSymbol;

        //  Vystaveno - datum vystavení
        [AXBindable("Datum vystavení")]
        [NeKopirovat]
        public DateTime DatumVystaveni
        {
            get { return GetMemberValue<DateTime>("DatumVystaveni", ref _DatumVystaveni); }
            set { SetMemberValue<DateTime>("DatumVystaveni", value, ref _DatumVystaveni); }
        }
        private DateTime _DatumVystaveni;
        
        //  DatumSplatnosti
        [AXBindable("Datum splatnosti")]
        [NeKopirovat]
        public DateTime DatumSplatnosti
        {
            get { return GetMemberValue<DateTime>("DatumSplatnosti", ref _DatumSplatnosti); }
            set { SetMemberValue<DateTime>("DatumSplatnosti", value, ref _DatumSplatnosti); }
        }
        private DateTime _DatumSplatnosti;
        
        // PomerDPH §75
        [AXBindable("Poměrná část DPH §75")]
        public bool PomerDPH
        {
            get { return GetMemberValue<bool>("PomerDPH", ref _PomerDPH); }
            set { SetMemberValue<bool>("PomerDPH", value, ref _PomerDPH); }
        }
        private bool _PomerDPH;

        [AXBindable("Krátit DPH §76")]
        public bool KratitDPH
        {
            get { return GetMemberValue<bool>("KratitDPH", ref _KratitDPH); }
            set { SetMemberValue<bool>("KratitDPH", value, ref _KratitDPH); }
        }
        private bool _KratitDPH;

        [AXBindable("Splatna")
        ]
        [PersistentAlias("PolozkaSalda.DatumSplatnosti")]
        public DateTime Splatna
        {
            // Splatna, DatumUhrady, CastkaUhrazeno, CastkaZbyvaUhradit and JeUhrazena are not
            // stored on the invoice. Each evaluates its PersistentAlias path through PolozkaSalda,
            // so payment status is read from the saldo item.
            get { return AXEvaluateAlias<DateTime>("Splatna", true, false); }
        }

        [AXBindable("Uhrazeno dne"), 
        ]
        [PersistentAlias("PolozkaSalda.DatumUhrady")]
        public DateTime DatumUhrady
        {
            get { return AXEvaluateAlias<DateTime>("DatumUhrady", true, false); }
        }

        [AXBindable("Uhrazena částka") ]
        [PersistentAlias("PolozkaSalda.CastkaUhrazeno")]
        public decimal CastkaUhrazeno
        {
            get { return AXEvaluateAlias<decimal>("CastkaUhrazeno", true, false); }
        }

        [AXBindable("Zbývá uhradit")]
        [PersistentAlias("PolozkaSalda.CastkaZbyvaUhradit")]
        public decimal CastkaZbyvaUhradit
        {
            get { return AXEvaluateAlias<decimal>("CastkaZbyvaUhradit", true, false); }
        }

        [AXBindable("Uhrazena?")]
        [PersistentAlias("PolozkaSalda.JeUhrazena")]
        public bool JeUhrazena
        {
            get { return AXEvaluateAlias<bool>("JeUhrazena", true, false); }
        }
        #endregion Vlastnosti

        #region Metody

        public override string DejDlouhyPopis()
        {
            // Example output: ThisString, then "VS:12345", then CastkaPredpis rounded to 2 places,
            // such as 1500.25. The decimal is formatted with the current culture.
            return string.Format("{0} VS:{1} {2}", ThisString, VariabilniSymbol, AXMath.Round(CastkaPredpis, 2));
        }
        // Řádky  
        [AXBindable("Řádky")
        ]
        [PevnaVazba]
        [Association("FD-RadkyFD")]
        public XPCollection<RadekFakturyDosle> Radky
        {
            get { return GetCollection<RadekFakturyDosle>("Radky"); }
        }

        [AXBindable("Částka rozpis základu", "n2")]
        [PersistentAlias("Radky.Sum(Castka)")]
        public decimal CastkaRadky
        {
            // XPO evaluates the alias as the sum of Castka over all lines. Lines excluded
            // elsewhere, such as advance DPH rows, do not affect it, because it reads only Radky.
            get { return AXEvaluateAlias<decimal>("CastkaRadky", true, false); }
        }

        [AXCalculated("CastkaBezDPH", "CastkaRadky")]
        [AXBindable("Částka zbývá rozúčtovat", "n2")]
        [PersistentAlias("CastkaBezDPH-CastkaRadky")]
        public decimal CastkaZbyvaRozepsat
        {
            // The base still to be split over lines is the header base minus the line sum.
            // Example: CastkaBezDPH 1000 and lines totalling 850 leave 150; a negative value means
            // the lines exceed the header. The AXCalculated arguments name the same two members
            // the alias uses.
            get { return AXEvaluateAlias<decimal>("CastkaZbyvaRozepsat", true, false); }
        }

        // Skupiny
        [AXBindable("Skupiny")
        ]
        [PevnaVazba]
        [Association("FD-SkupinyFD")]
        public XPCollection<SkupinaFakturyDosle> Skupiny
        {
            get { return GetCollection<SkupinaFakturyDosle>("Skupiny"); }
        }

        [NonPersistent]
        // 15.2.2017 - naplněno při pokusu o stvrzení nebo zaúčtování při překročení platnosti sjednaného VS
        public string NepovolenyVS { get; internal set; }

        [NonPersistent] // Pro případ že uživatel nevezme chybu v poli VS jako důležitou 29.12.2017
        internal bool PotlacitPrepisEvidencnihoCislaZVariabilnihoSymbolu { get; set; } = false;

        /// <summary>
        /// 4.7.2018 - Metoda pro načtení nespárovaných pohybů z PR do faktury dle IDček
        /// </summary>
        /// <param name="KlicePrijemekKNacteni"></param>
        /// <param name="chyba"></param>
        /// <returns></returns>
        public bool NactiPohybyZPrijemek(IEnumerable<int> KlicePrijemekKNacteni, ref string chyba)
        {
            bool result = false;
            // All three NactiPohybyZPrijemek overloads delegate to the FakturaDoslaValidace from
            // DejValidace. If none is available they return false without touching chyba, so
            // callers must not expect an error text in that case.
            var validace = DejValidace<FakturaDoslaValidace>();
            if (validace != null)
            {
                result = validace.NactiPohybyZPrijemek(this, KlicePrijemekKNacteni, ref chyba);
            }
            return result;
        }

        /// <summary>
        /// 4.7.2018 - Metoda pro načtení nespárovaných pohybů z PR do faktury
        /// </summary>
        /// <param name="prijemky">Kolekce Prijemek</param>
        /// <param name="chyba"></param>
        /// <returns></returns>
        public bool NactiPohybyZPrijemek(IEnumerable<Prijemka> prijemky, ref string chyba)
        {
            bool result = false;
            var validace = DejValidace<FakturaDoslaValidace>();
            if (validace != null)
            {
                result = validace.NactiPohybyZPrijemek(this, prijemky, ref chyba);
            }
            return result;
        }

        /// <summary>
        /// 16.11.2018 - Metoda pro načtení nespárovaných pohybů z PR do faktury
        /// </summary>
        /// <param name="prijemka">Příjemka</param>
        /// <param name="chyba"></param>
        /// <returns></returns>
        public bool NactiPohybyZPrijemek(Prijemka prijemka, ref string chyba)
        {
            bool result = false;
            var validace = DejValidace<FakturaDoslaValidace>();
            if (validace != null)
            {
                // A single receipt is wrapped in a one-element array so it reuses the collection
                // path of the validation object.
                result = validace.NactiPohybyZPrijemek(this, new Prijemka[] { prijemka }, ref chyba);
            }
            return result;
        }


        // Přepočet kurzu - 4.10.2012 
        public override void DoplnKurz()
        {
            // A foreign currency with a known Datum gets the rate from BLKurzy for that date. If
            // the returned rate is 0 or negative, the previous KurzMeny is kept. The national
            // currency, a missing currency or an unset date (DateTime.MinValue) all force the rate
            // to 1.
            if (Mena != null && ! Mena.JeNarodniMena && Datum != DateTime.MinValue)
            {
                float kurz = BLKurzy.DejKurz(Mena, Datum);
                if (kurz > 0)
                {
                    KurzMeny = kurz;
                }
            }
            else KurzMeny = 1;
        }


        #region NactiUcetZPredchoziFaktury - 23.8.2012     
        public bool NactiUcetZPredchoziFaktury(ref string chyba)
        {
            bool result = false;
            var validace = DejValidace<FakturaDoslaValidace>();
            if (validace != null)
            {
                result = validace.NactiUcetZPredchoziFaktury(this, ref chyba);
            }
            return result;

        }
        #endregion NactiUcetZPredchoziFaktury - 23.8.2012      

        #region DPH

        public DateTime dejDatumUplatneniDPH()
        {
            DateTime result = DateTime.MinValue;
            // Picks the DPH claim date. Domestic supply with at least one reverse-charge DPH row
            // with a non-zero base uses DUZP. Other domestic invoices use DatumPorizeni. Any other
            // place of supply uses DatumVystaveni. The result is DateTime.MinValue only if the
            // chosen date itself is unset.
            if (MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
            {
                // A reverse-charge row counts only if its ZakladCM is non-zero. Placeholder rows
                // added by DoplnSablonuRadkuDPH therefore do not switch the date to DUZP.
                if (RadkyDPH.Where(x => x.SkupinaDPH.JePrenesenaDanovaPovinnost && x.ZakladCM != 0).Any())
                {
                    result = DUZP;
                }
                else
                {
                    result = DatumPorizeni;
                }
            }
            else
            {
                result = DatumVystaveni;
            }
            return result;
        }

        public void nastavMesicDPH()
        {
            int mesic = 0;
            int rok = 0;
            // An unset claim date leaves MesicDPH as it is. The lookup also runs only when the
            // month or year differs from the current MesicDPH, so repeated calls for the same
            // month do not query again.
            DateTime d1 = dejDatumUplatneniDPH();
            if (d1 != DateTime.MinValue)
            {
                mesic = d1.Month;
                rok = d1.Year;
                if (MesicDPH == null
                    || MesicDPH.Mesic != mesic
                    || MesicDPH.Rok != rok)
                {
                    // The query is wrapped in a Func so it can be handed to the batch cache as its
                    // loader. It is also called directly when there is no data space or cache, or
                    // when the cache returns null. An unknown month leaves MesicDPH null.
                    Func<MesicDPH> getvs = () => new XPQuery<MesicDPH>(Session).Where(x => x.Rok == rok && x.Mesic == mesic).FirstOrDefault();
                    var cache = DatovyProstor?.DavkovaCacheCiselnikuDokladu;
                    MesicDPH = cache?.NajdiMesicDph(rok, mesic, getvs) ?? getvs();
                }
            }
        }

        public void nastavUcetniDatum()
        {
            // The setting decides whether the accounting Datum follows dejDatumUplatneniDPH or
            // DUZP. DUUP is then always copied from the chosen Datum, so the two stay equal after
            // this call.
            if (SupervisorKlasikCore.Nastaveni.VariantaUctovaniFakturyDosle == VariantaUctovaniFakturyDosleEnum.Datum_uplatnění_DPH)
            {
                Datum = dejDatumUplatneniDPH();
            }
            else
            {
                Datum = DUZP;
            }
            DUUP = Datum;
        }
        
        /// <summary>
        /// Přepočte
        /// </summary>
        public void PrepoctiSouctyDPH()
        {
            // The header totals count only rows not tied to an advance document. CastkaDPH is
            // input tax minus output tax, and reverse-charge groups are left out entirely.
            // Example: a 21 percent reverse-charge row with base 1000 adds 1000 to CastkaBezDPH
            // and nothing to CastkaDPH.
            CastkaBezDPH = RadkyDPH.Where(x => x.DokladZaloha == null).Sum(x => x.ZakladCM);
            CastkaDPH = RadkyDPH.Where(x => x.DokladZaloha == null && (x.SkupinaDPH == null || !x.SkupinaDPH.JePrenesenaDanovaPovinnost)).Sum(x => x.DanOdpocetCM - x.DanPovinnostCM);
            // Zaokrouhlení - 10.8.2012
            CastkaZaokrouhleni = 0;
            // In the Zápis_DPH mode the lines must add up to CastkaBezDPH. The difference is put
            // on the first line, which is created if none exist. Example: CastkaBezDPH 1000 and
            // lines totalling 900 add 100 to the first line's Castka.
            if (ZpusobPorizeni == ZpusobPorizeniFDEnum.Zápis_DPH)
            {
                var radek = Radky.FirstOrDefault();
                if(radek == null)
                {
                    radek = new RadekFakturyDosle(Session);
                    Radky.Add(radek);
                }
                decimal sums = Radky.Sum(x=>x.Castka);
                if(sums != CastkaBezDPH)
                {
                    radek.Castka = radek.Castka + (CastkaBezDPH - sums);
                }
            }
        }

        //  21.11.2012 - Nastavení skupin DPH řádků faktury podle řádků DPH u vypočtených daní
        public void PrepoctiDPHPodleRadku()
        {
            // Vynulování řádků DPH a jejich naplnění z řádků faktury dle skupin DPH
            foreach(var dph in RadkyDPH)
            { 
                // All existing DPH rows, including advance-linked ones, are zeroed before the
                // lines are summed into them. Advance rows are then left out of the later totals,
                // so their values are rebuilt only by DoplnDPHPodleZaloh.
                dph.ZakladCM = 0;
                dph.DanPovinnostCM = 0;
                dph.DanOdpocetCM = 0;
                dph.CelkemCM = 0;
            }
            foreach(var radek in Radky)
            {
                if(radek.SkupinaDPH != null)
                {
                    // Lines without a DPH group are skipped. Reverse-charge lines are also skipped
                    // unless they name a PredmetPlneniDPH, because their DPH rows are keyed by
                    // group and subject of supply together.
                    if (!radek.SkupinaDPH.JePrenesenaDanovaPovinnost || radek.PredmetPlneniDPH != null)
                    {
                        RadekDPH radekdph  = null; 
                        if (radek.SkupinaDPH.JePrenesenaDanovaPovinnost)
                        {
                            // Reverse-charge lines look for a row with the same group and the same
                            // subject of supply. Other groups match on the group alone. In both
                            // cases rows tied to an advance are excluded, so advance deductions
                            // never mix with line amounts.
                            radekdph = RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Oid == radek.SkupinaDPH.Oid && x.PredmetPlneni != null && x.PredmetPlneni.Oid == radek.PredmetPlneniDPH.Oid && x.DokladZaloha == null);
                        }
                        else // Běžné skupiny bez rozlišení dle předmětu plnění
                        {
                            radekdph = RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Oid == radek.SkupinaDPH.Oid && x.DokladZaloha == null);
                        }
                        // A missing row is created and added before the amount is accumulated, so
                        // later lines of the same group find and reuse it.
                        if (radekdph == null)
                        {
                            radekdph = new RadekDPH(Session);
                            radekdph.SkupinaDPH = radek.SkupinaDPH;
                            if (radekdph.SkupinaDPH.JePrenesenaDanovaPovinnost)
                            {
                                radekdph.PredmetPlneni = radek.PredmetPlneniDPH;
                            }
                            RadkyDPH.Add(radekdph);
                        }
                        // With prices including DPH the line amount goes to CelkemCM and
                        // PrepoctiRadekDPH later derives the base. Otherwise it goes to ZakladCM
                        // and the tax is derived from it.
                        if (JsouCenySDPH)
                            radekdph.CelkemCM += radek.Castka;
                        else
                            radekdph.ZakladCM += radek.Castka;
                    }
                }
            }
            // Výpočet DPH
            decimal sumaZakladCM = 0;
            decimal sumaDanCM = 0;
            var lis = RadkyDPH.ToList();
            var lis2 = lis.Where(x =>  x.DokladZaloha == null).ToList();
            foreach (var radek in lis2)
            {
                // Rows with no base and no total, including leftover placeholders, are deleted.
                // Every other non-advance row is recalculated and added to the totals. The list is
                // materialized first so that deleting does not disturb the iteration over
                // RadkyDPH.
                if(radek.ZakladCM == 0 && radek.CelkemCM == 0)
                {
                    radek.Delete();
                }
                else
                {
                    PrepoctiRadekDPH(radek);
                    sumaZakladCM += radek.ZakladCM;
                    sumaDanCM += radek.DanOdpocetCM - radek.DanPovinnostCM;
                }
            }
            // The header gets the exact sums, and the rounding difference is stored separately.
            // Example with DesetinnychMistZaokrohleni 0: base 1000.40 plus tax 210.08 is 1210.48,
            // rounded to 1210, so CastkaZaokrouhleni is -0.48.
            CastkaBezDPH = sumaZakladCM;
            CastkaDPH = sumaDanCM;
            var zaokrouhlovatNaDesetinnychMist = DesetinnychMistZaokrohleni;
            var uhrazovanaCastkaCelkem = AXMath.Round(sumaZakladCM + sumaDanCM, zaokrouhlovatNaDesetinnychMist);
            CastkaZaokrouhleni = uhrazovanaCastkaCelkem - sumaZakladCM - sumaDanCM;
        }

        public void DoplnDPHPodleZalohOld()
        {
        }

        public void DoplnDPHPodleZaloh()
        {
            // First resets every advance-linked DPH row in both currencies. The rows then hold
            // only the deductions of the current OdpoctyZaloh, and deductions removed since the
            // last call leave zero rows.
            foreach (var dph in RadkyDPH.Where(x => x.DokladZaloha != null))
            {
                dph.ZakladCM = 0;
                dph.DanPovinnostCM = 0;
                dph.DanOdpocetCM = 0;
                dph.CelkemCM = 0;
                dph.ZakladKC = 0;
                dph.DanOdpocetKC = 0;
                dph.DanPovinnostKC = 0;
                dph.CelkemCM = 0;

            }
            foreach (var zaloha in OdpoctyZaloh)
            {
                if (zaloha.ZalohovaFaktura != null)
                {
                    foreach (var odpocet in zaloha.OdpocetDPH)
                    {
                        if (odpocet.SkupinaDPH != null)
                        {
                            // Rows are keyed by DPH group and advance document. Two deductions of
                            // the same group from the same advance add into one row, and a row is
                            // created the first time a pair is seen.
                            var radekDPH = RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Oid == odpocet.SkupinaDPH.Oid && x.DokladZaloha != null && x.DokladZaloha.Oid == zaloha.ZalohovaFaktura.Oid);
                            if (radekDPH == null)
                            {
                                radekDPH = new RadekDPH(Session);
                                radekDPH.DokladZaloha = zaloha.ZalohovaFaktura;
                                radekDPH.SkupinaDPH = odpocet.SkupinaDPH;
                                RadkyDPH.Add(radekDPH);
                            }
                            // Deductions are subtracted, so the amounts are negative. Example:
                            // base 1000 and tax 210 give ZakladCM -1000, DanOdpocetCM -210 and
                            // CelkemCM -1210. Output tax is forced to 0 on these rows.
                            radekDPH.ZakladCM -= odpocet.Zaklad;
                            radekDPH.DanOdpocetCM -= odpocet.Dan;
                            radekDPH.DanPovinnostCM = 0;
                            radekDPH.CelkemCM = radekDPH.ZakladCM + radekDPH.DanOdpocetCM;
                            // National amounts use the rate stored on the deduction, not the
                            // invoice rate. Example, direct quotation at 25: ZakladCM -1000
                            // becomes ZakladKC -25000.00. If several deductions add into one row,
                            // the whole accumulated row is reconverted at the rate of the last
                            // one.
                            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                            {
                                radekDPH.ZakladKC = AXMath.Round((radekDPH.ZakladCM / Convert.ToDecimal(odpocet.KurzMeny)), 2);
                                radekDPH.DanOdpocetKC = AXMath.Round((radekDPH.DanOdpocetCM / Convert.ToDecimal(odpocet.KurzMeny)), 2);
                                radekDPH.DanPovinnostKC = AXMath.Round((radekDPH.DanPovinnostCM / Convert.ToDecimal(odpocet.KurzMeny)), 2);
                                radekDPH.CelkemKC = AXMath.Round((radekDPH.CelkemCM / Convert.ToDecimal(odpocet.KurzMeny)), 2);
                            }
                            else
                            {
                                radekDPH.ZakladKC = AXMath.Round((radekDPH.ZakladCM * Convert.ToDecimal(odpocet.KurzMeny)), 2);
                                radekDPH.DanOdpocetKC = AXMath.Round((radekDPH.DanOdpocetCM * Convert.ToDecimal(odpocet.KurzMeny)), 2);
                                radekDPH.DanPovinnostKC = AXMath.Round((radekDPH.DanPovinnostCM * Convert.ToDecimal(odpocet.KurzMeny)), 2);
                                radekDPH.CelkemKC = AXMath.Round((radekDPH.CelkemCM * Convert.ToDecimal(odpocet.KurzMeny)), 2);
                            }
                        }
                    }
                }
            }
        }

        public void PrepoctiRadekDPH(RadekDPH radekDPH)
        {
            // Advance-linked rows are not recalculated here; their values come only from
            // DoplnDPHPodleZaloh.
            if (radekDPH.DokladZaloha == null)
            {
                if (JsouCenySDPH)
                {
                    if (radekDPH.SkupinaDPH.JePovinnost)
                    {
                        // With prices including DPH, the tax is CelkemCM times the coefficient
                        // Sazba/(100+Sazba) rounded to 4 places. Example at 21 percent: 121 times
                        // 0.1736 is 21.0056, stored as 21.01, so the base becomes 99.99. Output
                        // and input tax use the same formula.
                        radekDPH.DanPovinnostCM = AXMath.Round((decimal)(radekDPH.CelkemCM * Convert.ToDecimal(AXMath.Round(radekDPH.SkupinaDPH.Sazba / (100 + radekDPH.SkupinaDPH.Sazba), 4))), 2);
                    }
                    if (radekDPH.SkupinaDPH.JeOdpocet)
                    {
                        radekDPH.DanOdpocetCM = AXMath.Round((decimal)(radekDPH.CelkemCM * Convert.ToDecimal(AXMath.Round(radekDPH.SkupinaDPH.Sazba / (100 + radekDPH.SkupinaDPH.Sazba), 4))), 2);
                        radekDPH.ZakladCM = radekDPH.CelkemCM - radekDPH.DanOdpocetCM;
                    }
                    // This second test overrides the base set just above. A group with output tax
                    // keeps the base equal to the full total, because its tax is not part of the
                    // amount paid. Otherwise the base is the total minus input tax.
                    if (radekDPH.SkupinaDPH.JePovinnost)
                    {
                        radekDPH.ZakladCM = radekDPH.CelkemCM;
                    }
                    else
                    {
                        radekDPH.ZakladCM = radekDPH.CelkemCM - radekDPH.DanOdpocetCM;
                    }
                }
                else // Ceny bez DPH
                {
                    if (radekDPH.SkupinaDPH.JePovinnost)
                    {
                        // With prices excluding DPH, the tax is the base times Sazba/100, rounded
                        // to 2 places. Example: base 100 at 21 percent gives 21.00 for whichever
                        // of output and input tax the group has.
                        radekDPH.DanPovinnostCM = AXMath.Round((radekDPH.ZakladCM * (Convert.ToDecimal(radekDPH.SkupinaDPH.Sazba) / 100)), 2);
                    }
                    if (radekDPH.SkupinaDPH.JeOdpocet)
                    {
                        radekDPH.DanOdpocetCM = AXMath.Round((radekDPH.ZakladCM * (Convert.ToDecimal(radekDPH.SkupinaDPH.Sazba) / 100)), 2);
                    }
                    // A group with output tax keeps the total equal to the base. Example: reverse
                    // charge on base 100 gives output and input tax of 21 each, CelkemCM 100, and
                    // a net tax of 0 in the header. A group with input tax only gets 121.
                    if (radekDPH.SkupinaDPH.JePovinnost)
                    {
                        radekDPH.CelkemCM = radekDPH.ZakladCM;
                    }
                    else
                    {
                        radekDPH.CelkemCM = radekDPH.ZakladCM + radekDPH.DanOdpocetCM;
                    }
                }
                // The national-currency amounts are refreshed after every change in the invoice
                // currency. Skipping this would leave the KC values, which ZuctujRadkyFaktury
                // posts, out of step with the CM values.
                PrepoctiKurzyRadekDPH(radekDPH);
            }
        }

        public void PrepoctiKurzyRadekDPH(RadekDPH radekDPH)
        {
            // Advance-linked rows keep the KC values computed at the deduction's own rate in
            // DoplnDPHPodleZaloh, so they are not converted again at the invoice rate.
            if (radekDPH.DokladZaloha == null)
            {
                radekDPH.prepoctiNaNarodniMenu();
            }
        }

        // Předvyplnění prázdných řádků šablonou dle místa plnění pro nákup 3.12.2012
        public void DoplnSablonuRadkuDPH()
        {
            // Change events are suspended while rows are deleted and added, and resumed at the
            // end. Empty rows of any kind, including advance rows, are deleted first, so only rows
            // with values survive before the template is added.
            RadkyDPH.SuspendChangedEvents();
            // Smazání prázdných řádků
            foreach (RadekDPH rad in RadkyDPH.Where(x => x.ZakladCM == 0 && x.CelkemCM == 0).ToList())
            {
                rad.Delete();
            }
            // Hledání skupin
            var zdrojskupin = DatovyProstor?.DavkovaCacheCiselnikuDokladu?.DejSkupinyDph(() =>new XPQuery<SkupinaDPH>(Session));
            // DPH groups come from the batch cache when one exists, otherwise straight from the
            // database. Either way only groups offered for purchase and valid on or before DUZP
            // are used.
            var q1 = zdrojskupin?.Where(x => x.NabizetProNakup & x.PlatnaOd <= DUZP) ?? new XPQuery<SkupinaDPH>(Session).Where(x => x.NabizetProNakup & x.PlatnaOd <= DUZP);
            foreach (SkupinaDPH skupinaDPH in q1.OrderBy(x => x.Poradi))
            {
                // A group applies if either its place of supply or the invoice's is Neurceno, or
                // if the two match. Processing in Poradi order adds the placeholder rows in that
                // order.
                if (skupinaDPH.MistoPlneni == MistoPlneniDPHEnum.Neurceno || MistoPlneni == MistoPlneniDPHEnum.Neurceno || skupinaDPH.MistoPlneni == MistoPlneni)
                {
                    RadekDPH rados = RadkyDPH.Where(x => x.SkupinaDPH == skupinaDPH && x.DokladZaloha == null).FirstOrDefault();
                    if (rados == null)
                    {
                        rados = new RadekDPH(Session);
                        RadkyDPH.Add(rados);
                        rados.SkupinaDPH = skupinaDPH;
                        // Template rows are marked Fake and get no amounts. Calling the method
                        // twice adds nothing new, because a non-advance row for each group already
                        // exists.
                        rados.Fake = true;
                    }
                }
            }
            RadkyDPH.ResumeChangedEvents();
        }

        #endregion DPH

        #region   ZuctujDoklad - 23.8.2012
        public override bool ZuctujDoklad(ref string chyby)
        {


            // The current PotlacitDoplneniUcetnichZapisu value is saved, the flag is set to true
            // for the whole rebuild, and the saved value is restored before returning. The restore
            // is skipped only if an exception escapes.
            bool showMessageBoxes = PotlacitDoplneniUcetnichZapisu;
            PotlacitDoplneniUcetnichZapisu = true;
            chyby = "";
            bool ret = true;

            var polSalda = PolozkaSalda;
            // Položce salda se nastaví účet závazku
            if (polSalda != null)
            {
                // The liability account chosen on the invoice is written to the saldo item before
                // posting. ZuctujRadkyFaktury reads the account back from the saldo item reached
                // through PohybSaldokonta.
                polSalda.Ucet = UcetZavazku;
            }

            // Smazání nových položek jiného saldokonta z předchozího zaúčtování
            foreach (var ucetRadek in UcetniZapisy.Where(x => x.PolozkaSalda != null && x.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Jiné_saldokonto && x.PolozkaSalda.IsNew).ToList())
            {
                // Saldo items of kind Jiné_saldokonto that were created by an earlier unsaved
                // posting are deleted before the records that reference them. The query walks
                // UcetniZapisy, so it must run before those records are deleted below.
                ucetRadek.PolozkaSalda.Delete();
            }

            Session.Delete(UcetniZapisy.ToList());

            // Doplnění párování
            if (SupervisorKlasikCore.Nastaveni?.DetailniParovani ?? false)
            {
                // Pairing runs only under the detailed-pairing setting, and only if some product
                // line with a non-zero quantity has no receipt yet.
                if (Radky.Where(x => x.Produkt != null && x.Mnozstvi != 0 && x.Prijemka == null).ToArray().Any())
                {
                    // Candidate receipts are the documents of the same partner with stock receipt
                    // movements that have no invoice and were captured within the last 60 days
                    // from today. Newest come first. A receipt appears once per matching movement,
                    // so the Oid array can contain duplicates.
                    var pohyby = new XPQuery<PohybProduktu>(Session).Where(y =>
                                         y.Doklad.Subjekt.Oid == Subjekt.Oid &&
                                         y.Produkt != null &&
                                         y.NeskladovyPohyb == false &&
                                         y.FakturaDosla == null &&
                                         y.Strana == DruhPrijemVydejEnum.Příjem == true &&
                                         y.Doklad.DatumPorizeni >= DateTime.Today.AddDays(-60)).OrderByDescending(y => y.Datum).ThenByDescending(y => y.Doklad.Oid).Select(y => y.Doklad.Oid).ToArray();

                    if (pohyby != null)
                    {
                        NactiPohybyZNesparovanychPrijemek(pohyby);
                    }
                }
            }

            // The success of the whole posting comes from ZuctujRadkyFaktury. JeZuctovan is set to
            // that result even when it is false, so a failed posting clears the flag.
            ret = ZuctujRadkyFaktury(ref chyby);
            PrepoctiModryUcetniZapis(-1);
            JeZuctovan = ret;
            PotlacitDoplneniUcetnichZapisu = showMessageBoxes;
            return ret;
        }
        #endregion   ZuctujDoklad - 23.8.2012

        #region ZuctujRadkyFaktury - 23.8.2012
        public bool ZuctujRadkyFaktury(ref string chyby)
        {
            bool ret = true;
            // The checks run in order and the first failure returns false with one message: no
            // Datum, no monthly period of type MěsíčníObrat containing the date, an unapproved
            // invoice, no saldo item, no account, or a non-saldo account. Nothing has been added
            // to UcetniZapisy when these fire.
            if (Datum == DateTime.MinValue)
            {
                chyby += string.Format("Chybí datum operace");
                return false;
            }

            DateTime ucetniDatum = Datum;

            var ucetniMesic = new XPQuery<UcetniMesic>(Session).Where(x => x.DatumOd.Date <= ucetniDatum.Date && x.DatumDo.Date >= ucetniDatum.Date && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();
            if (ucetniMesic == null)
            {
                chyby += string.Format("Nenalezeno účetní období pro datum {0}", ucetniDatum);
                return false;
            }
            if (!Schvaleno)
            {
                chyby += string.Format("Faktura není schválena");
                return false;
            }
            Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
            UcetniZapis ZapisZavazku = new UcetniZapis(DatovyProstor);
            // The local UcetZavazku hides the property of the same name. The account used here is
            // the one on the saldo item reached through PohybSaldokonta, which ZuctujDoklad has
            // just set from the property.
            var PolozkaSaldaZavazek = PohybSaldokonta?.PolozkaSalda;
            var UcetZavazku = PolozkaSaldaZavazek?.Ucet;
            if (PolozkaSaldaZavazek == null)
            {
                chyby += "Chybí saldokontní položka závazku";
                return false;
            }

            if (UcetZavazku == null)
            {
                chyby += "Chybí účet závazku";
                return false;
            }
            if (!UcetZavazku.JeSaldokontni)
            {
                chyby += string.Format("Účet {0} není saldokontní", UcetZavazku.Kod);
                return false;
            }

            ZapisZavazku.Datum = ucetniDatum;
            ZapisZavazku.UcetniMesic = ucetniMesic;
            // Record 1 row 0 is the Dal header on the liability account. It always exists before
            // any other row, which is why the Max calls over record 1 below never run on an empty
            // set.
            ZapisZavazku.Zapis = 1;
            ZapisZavazku.Radek = 0;
            ZapisZavazku.Ucet = UcetZavazku;
            ZapisZavazku.PolozkaSalda = PolozkaSaldaZavazek;
            ZapisZavazku.Strana = StranaObratuUctuEnum.Dal;
            ZapisZavazku.Mena = Mena;
            ZapisZavazku.KurzMeny = KurzMeny;
            ZapisZavazku.Poznamka = Popis;
            ZapisZavazku.Subjekt = Subjekt;
            UcetniZapisy.Add(ZapisZavazku);
            decimal mdPolozkyKurzNaNarCastka = 0;
            UcetniZapis zapisKteryBudePouzitPriKorekciKurzove = null;
            foreach (RadekFakturyDosle bila in Radky )
            {
                decimal kurzNaNarCastka = 0;


                // Each line's base is converted to national currency on its own and rounded to 2
                // places. The rounded values are summed so the final correction can compare them
                // with the converted invoice total.
                kurzNaNarCastka = SupervisorKlasikCore.Nastaveni.NeprimaKotace
                    ? AXMath.Round(bila.CastkaBezDph / Convert.ToDecimal(KurzMeny), 2)
                    : AXMath.Round(bila.CastkaBezDph * Convert.ToDecimal(KurzMeny), 2);

                Ucet ucetBily = bila.Ucet;
                if (ucetBily == null)
                {
                    chyby += string.Format("Řádek {0} - chybí účet", bila.CisloRadku);
                    ret = false;
                }


                StranaObratuUctuEnum stranaBila = StranaObratuUctuEnum.MD;
                Stredisko strediskoBile = null;
                Cinnost cinnostBila = null;
                Zakazka zakazkaBila = null;
                Stroj strojBila = null;
                UcetniZapis ZapisBily = null;
                string kodpolozkyJinehoSalda = "";
                // Naplnění hodnot závislé na druh 
                if (ucetBily != null)
                {
                    // Cost centre, activity, order and machine are copied only for result
                    // accounts. On balance-sheet accounts they stay null, which also lets such
                    // rows merge.
                    if (ucetBily.JeVysledkovy)
                    {
                        strediskoBile = bila.Stredisko;
                        cinnostBila = bila.Cinnost;
                        zakazkaBila = bila.Zakazka;
                        strojBila = bila.Stroj;
                    }
                    // Saldo accounts with a pairing key get an item code of the form J, account
                    // code, a dash and the lowercased key. Example: account code K1 with key AB12
                    // gives "JK1-ab12".
                    if (ucetBily.JeSaldokontni && !string.IsNullOrWhiteSpace(bila.ParovaciKlic))
                    {
                        kodpolozkyJinehoSalda = string.Format("J{0}-{1}", ucetBily.Kod, bila.ParovaciKlic?.ToLower());  // 18.10.2012
                    }
                    // Only saldo accounts reuse an existing record 1 row with the same account,
                    // side, centre, activity, order and item code, so their amounts add up.
                    // Non-saldo accounts never search, so each of their lines gets a new row.
                    if (ucetBily.JeSaldokontni)
                    {
                        ZapisBily = UcetniZapisy                     // 18.10.2012
                            .Where(x => x.Zapis == ZapisZavazku.Zapis
                                    && x.Ucet == ucetBily
                                    && x.Strana == stranaBila
                                    && x.Stredisko == strediskoBile
                                    && x.Cinnost == cinnostBila
                                    && x.Zakazka == zakazkaBila
                                    && (x.PolozkaSalda?.Polozka ?? "") == kodpolozkyJinehoSalda
                                    ).FirstOrDefault();

                    }
                }
                // New rows are numbered one above the highest row already in record 1. With only
                // the header at row 0, the first line becomes row 1.
                if (ZapisBily == null)
                {
                    ZapisBily = new UcetniZapis(Session);
                    ZapisBily.Zapis = ZapisZavazku.Zapis;
                    // A missing account still produces a row with a null account after the error
                    // has been recorded. The loop carries on so that every line without an account
                    // is reported in chyby.
                    int Radek = UcetniZapisy.Where(x => x.Zapis == ZapisZavazku.Zapis).Max(x => x.Radek);
                    ZapisBily.Radek = Radek + 1;
                        ZapisBily.Datum = ucetniDatum;
                        ZapisBily.UcetniMesic = ucetniMesic;
                        ZapisBily.Ucet = ucetBily;
                        ZapisBily.Strana = stranaBila;
                        ZapisBily.Subjekt = Subjekt;
                        ZapisBily.Stredisko = strediskoBile;
                        ZapisBily.Cinnost = cinnostBila;
                        ZapisBily.Zakazka = zakazkaBila;
                        ZapisBily.Stroj = strojBila;
                        ZapisBily.Mena = Mena;
                        ZapisBily.Poznamka = bila.Text;



                    if (ucetBily != null && ucetBily.JeSaldokontni && !string.IsNullOrWhiteSpace(kodpolozkyJinehoSalda))
                    {
                        PolozkaSaldokonta poS = null;
                        // The saldo item is searched first in this posting's records, where the
                        // last match wins, then in the database, and only then created. Two lines
                        // with the same key therefore share one item even before it is saved.
                        foreach(var zapis in UcetniZapisy)
                        {
                            if(zapis.PolozkaSalda != null && zapis.PolozkaSalda.Polozka == kodpolozkyJinehoSalda)
                            {
                                poS = zapis.PolozkaSalda;
                            }
                        }
                        if(poS == null)
                        {
                            poS = new XPQuery<PolozkaSaldokonta>(Session).Where(x => x.Polozka == kodpolozkyJinehoSalda).FirstOrDefault();
                        }
                        if (poS == null)
                        {
                            poS = new PolozkaSaldokonta(Session);
                            poS.Druh = DruhPolozkySaldaEnum.Jiné_saldokonto;
                            poS.Polozka = kodpolozkyJinehoSalda; // 18.10.2012
                            poS.Ucet = ucetBily;
                            poS.Text = bila.Text;
                            poS.DatumZapisu = ucetniDatum;

                        }
                        ZapisBily.PolozkaSalda = poS;
                    }


                    UcetniZapisy.Add(ZapisBily);
                }
                ZapisBily.Mena = Mena;
                ZapisBily.KurzMeny = KurzMeny;
                // Amounts accumulate with += because merged saldo rows collect several lines. The
                // last line's row is remembered so the exchange-rate correction can be added to
                // it.
                ZapisBily.Castka += bila.CastkaBezDph;
                ZapisBily.CastkaKC += kurzNaNarCastka;
                mdPolozkyKurzNaNarCastka += kurzNaNarCastka;
                zapisKteryBudePouzitPriKorekciKurzove = ZapisBily;
            }
            decimal dphPovKurzNaNarCastkaCelem = 0;
            decimal dphPovKurzNaNarCastka = 0;
            decimal kurz = Convert.ToDecimal(KurzMeny);
            // A zero rate is replaced by 1 so the indirect-quotation division below cannot divide
            // by zero.
            if (kurz == 0) { kurz = 1; }
            // Only non-advance rows with input tax and no output tax are posted in record 1, as MD
            // on the group's input account. Reverse-charge rows, which have both, go to the
            // separate records 2 and 3 below.
            foreach (RadekDPH radk in RadkyDPH.Where(x => x.DokladZaloha == null && x.SkupinaDPH != null && (x.DanOdpocetKC != 0 && x.DanPovinnostKC == 0)))
            {
                StranaObratuUctuEnum stranaBila;
                decimal kurzNaNarCastka = radk.DanOdpocetKC;
                Ucet ucetBily = radk.SkupinaDPH.UcetOdpocet;
                if (ucetBily == null) { chyby += "Chybí účet DPH"; ret = false; }
                else
                {
                    stranaBila = StranaObratuUctuEnum.MD;
                    //Radek ma preskocit i v pripade kdy se shoduje ucet a typ 

                    var ZapisBily = UcetniZapisy.Where(x => x.Zapis == ZapisZavazku.Zapis && x.Ucet == ucetBily && x.Strana == stranaBila).FirstOrDefault();
                    // DPH rows merge by account and side alone. When the DPH rate differs from the
                    // invoice rate in a foreign currency, the new row's note records the DPH rate.
                    if (ZapisBily == null)
                    {
                        ZapisBily = new UcetniZapis(Session);
                        ZapisBily.Zapis = ZapisZavazku.Zapis;
                        int Radek = UcetniZapisy.Where(x => x.Zapis == ZapisZavazku.Zapis).Max(x => x.Radek);
                        ZapisBily.Radek = Radek + 1;
                        ZapisBily.Datum = ucetniDatum;
                        ZapisBily.UcetniMesic = ucetniMesic;
                        ZapisBily.Ucet = ucetBily;
                        ZapisBily.Strana = stranaBila;
                        ZapisBily.Mena = Mena;
                        ZapisBily.KurzMeny = KurzMeny;
                        // Note that the condition dereferences Mena directly; the earlier currency
                        // lookup does not guard it.
                        if (!Mena.JeNarodniMena && KurzMeny != KurzDPH)
                        {
                            ZapisBily.Poznamka = string.Format("Kurz DPH {0}", KurzDPH);
                        }
                        ZapisBily.Subjekt = Subjekt;
                        UcetniZapisy.Add(ZapisBily);

                    }
                    ZapisBily.CastkaKC += radk.DanOdpocetKC;
                    ZapisBily.Castka += radk.DanOdpocetCM;
                    mdPolozkyKurzNaNarCastka += radk.DanOdpocetKC;

                    // Two national sums are kept: the posted DanOdpocetKC values, and the same tax
                    // converted at the invoice rate. Their difference is the exchange difference
                    // on DPH.
                    dphPovKurzNaNarCastkaCelem += radk.DanOdpocetKC;
                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                    {
                        dphPovKurzNaNarCastka += AXMath.Round((radk.DanOdpocetCM / kurz), 2);
                    }
                    else
                    {
                        dphPovKurzNaNarCastka += AXMath.Round((radk.DanOdpocetCM * kurz), 2);
                    }
                }
            }
            // Example, direct quotation: tax of 21.00 in foreign currency at KurzMeny 25 is
            // 525.00, while DanOdpocetKC at the DPH rate is 529.20. The correction of -4.20 goes
            // to MD, so record 1's national MD total reflects the invoice rate.
            decimal korekceDPHKurzu = AXMath.Round(dphPovKurzNaNarCastka - dphPovKurzNaNarCastkaCelem, 2);
            if (korekceDPHKurzu != 0)
            {
                var bila = new UcetniZapis(Session);

                bila.Zapis = ZapisZavazku.Zapis;
                int Radek = UcetniZapisy.Where(x => x.Zapis == ZapisZavazku.Zapis).Max(x => x.Radek);
                bila.Radek = Radek + 1;
                bila.Datum = ucetniDatum;
                UcetniZapisy.Add(bila);
                bila.UcetniMesic = ucetniMesic;

                // The correction row uses the exchange-loss account and the overhead centre and
                // activity, all looked up by fixed keys. It carries only CastkaKC; no foreign
                // amount is set.
                var ucetBily = Session.GetObjectByKey<Ucet>(Ucet.OidUcetKurzovaZtrata);

                bila.Ucet = ucetBily;
                bila.Strana = StranaObratuUctuEnum.MD;
                bila.Mena = Mena;
                bila.KurzMeny = KurzMeny;
                bila.Subjekt = Subjekt;
                bila.CastkaKC = korekceDPHKurzu;
                bila.Stredisko = Session.GetObjectByKey<Stredisko>(Stredisko.OidRezijniStredisko);
                bila.Cinnost = Session.GetObjectByKey<Cinnost>(Cinnost.OidRezijniCinnost);
                mdPolozkyKurzNaNarCastka += korekceDPHKurzu;
            }
            // The records 2 and 3 logic runs only when some non-advance row has output tax.
            // Headers of those records get no amounts here.
            if (RadkyDPH.Where(x => x.DokladZaloha == null && x.SkupinaDPH != null && x.DanPovinnostKC != 0).Count() > 0)
            {
                #region Modry účetní zápis z hlavičky

                bool volatModryUcetniZapis = false;
                bool uchovatModryUcetniZapis = true;
                volatModryUcetniZapis = true;
                // The connecting account code comes from the settings. A blank setting falls back
                // to the fixed code in the next line. A code with no matching account adds an
                // error, and the rows are still created with a null account.
                string kodSPojovaciUcet = SupervisorKlasikCore.Nastaveni.KodSpojovacihoUctuDPHFD;
                if (string.IsNullOrWhiteSpace(kodSPojovaciUcet))
                {
                    kodSPojovaciUcet = "395111";
                }
                var ZapisModryDPHpov = new UcetniZapis(DatovyProstor);
                var ZapisModryDPHodp = new UcetniZapis(DatovyProstor);

                var ucetSpojovaci = new XPQuery<Ucet>(Session).Where(x => x.Kod == kodSPojovaciUcet).FirstOrDefault();
                if(ucetSpojovaci == null)
                {
                    chyby += string.Format("Nenalezen spojovací učet {0} pro DPH", kodSPojovaciUcet);
                    ret = false;
                }
                ZapisModryDPHpov.Ucet = ucetSpojovaci;
                ZapisModryDPHpov.Datum = ucetniDatum;
                ZapisModryDPHpov.UcetniMesic = ucetniMesic;
                // Record 2 collects output tax: the MD header on the connecting account plus Dal
                // rows on each group's output-tax account. Its rows use KurzDPH, not KurzMeny.
                ZapisModryDPHpov.Zapis = 2;
                ZapisModryDPHpov.Radek = 0;
                ZapisModryDPHpov.Strana = StranaObratuUctuEnum.MD;
                ZapisModryDPHpov.Mena = Mena;
                ZapisModryDPHpov.KurzMeny = KurzDPH;
                ZapisModryDPHpov.Subjekt = Subjekt;
                UcetniZapisy.Add(ZapisModryDPHpov);
                // Record 3 is created only when some row has both output and input tax, which is
                // reverse charge. It mirrors record 2: a Dal header on the connecting account plus
                // MD input-tax rows. Without such rows the record is not added.
                if (RadkyDPH.Where(x => x.DokladZaloha == null && x.DanPovinnostKC != 0 && x.DanOdpocetKC != 0).Count() > 0)
                {
                    ZapisModryDPHodp.Ucet = ucetSpojovaci;
                    ZapisModryDPHodp.Datum = ucetniDatum;
                    ZapisModryDPHodp.UcetniMesic = ucetniMesic;
                    ZapisModryDPHodp.Zapis = 3;
                    ZapisModryDPHodp.Radek = 0;
                    ZapisModryDPHodp.Strana = StranaObratuUctuEnum.Dal;
                    ZapisModryDPHodp.Mena = Mena;
                    ZapisModryDPHodp.KurzMeny = KurzDPH;
                    ZapisModryDPHodp.Subjekt = Subjekt;
                    UcetniZapisy.Add(ZapisModryDPHodp);
                }
                else uchovatModryUcetniZapis = false;

                // The Max over record 3 below is safe because its header at row 0 was added in the
                // same branch.
                if (uchovatModryUcetniZapis)
                {
                    foreach (RadekDPH radk in RadkyDPH.Where(x => x.DokladZaloha == null && x.SkupinaDPH != null && x.DanPovinnostKC != 0 && x.DanOdpocetKC != 0).ToList())
                    {
                        StranaObratuUctuEnum stranaBila;
                        decimal kurzNaNarCastka =  radk.DanOdpocetKC;
                        Ucet ucetBily = radk.SkupinaDPH.UcetOdpocet;
                        if (ucetBily == null) { chyby += "Chybí účet DPH"; ret = false; }
                        else
                        {
                            stranaBila = StranaObratuUctuEnum.MD;
                            //Radek ma preskocit i v pripade kdy se shoduje ucet a typ 

                            var ZapisBily = UcetniZapisy.Where(x => x.Zapis == ZapisModryDPHodp.Zapis && x.Ucet == ucetBily && x.Strana == stranaBila).FirstOrDefault();
                            if (ZapisBily == null)
                            {
                            ZapisBily = new UcetniZapis(Session);
                                ZapisBily.Zapis = ZapisModryDPHodp.Zapis;
                                int Radek = UcetniZapisy.Where(x => x.Zapis == ZapisModryDPHodp.Zapis).Max(x => x.Radek);
                                ZapisBily.Radek = Radek + 1;
                                ZapisBily.Datum = ucetniDatum;
                                ZapisBily.UcetniMesic = ucetniMesic;
                                ZapisBily.Ucet = ucetBily;
                                ZapisBily.Strana = stranaBila;
                                ZapisBily.Mena = Mena;
                                ZapisBily.KurzMeny = KurzDPH;
                                ZapisBily.Subjekt = Subjekt;
                                UcetniZapisy.Add(ZapisBily);

                            }
                            ZapisBily.CastkaKC += radk.DanOdpocetKC;
                            ZapisBily.Castka += radk.DanOdpocetCM;
                        }
                    }
                }


                if (volatModryUcetniZapis)
                {
                    // Every non-advance row with output tax adds to record 2, merged by output
                    // account. A group without an output account adds an error and is skipped.
                    foreach (RadekDPH radk in RadkyDPH.Where(x => x.DokladZaloha == null && x.SkupinaDPH != null && x.DanPovinnostKC != 0).ToList())
                    {
                        if (radk.SkupinaDPH != null)
                        {
                            StranaObratuUctuEnum stranaBila;
                            Ucet ucetBily = radk.SkupinaDPH.UcetPovinnost;
                            if (ucetBily == null) { chyby += "Chybí účet povinnost DPH"; ret = false; }
                            else
                            {
                                stranaBila = StranaObratuUctuEnum.Dal;

                                var ZapisBily = UcetniZapisy.Where(x => x.Zapis == ZapisModryDPHpov.Zapis && x.Ucet == ucetBily && x.Strana == stranaBila).FirstOrDefault();
                                if (ZapisBily == null)
                                {
                                    ZapisBily = new UcetniZapis(Session);
                                    ZapisBily.Zapis = ZapisModryDPHpov.Zapis;
                                    int Radek = UcetniZapisy.Where(x => x.Zapis == ZapisModryDPHpov.Zapis).Max(x => x.Radek);
                                    ZapisBily.Radek = Radek + 1;
                                    ZapisBily.Datum = ucetniDatum;
                                    ZapisBily.UcetniMesic = ucetniMesic;
                                    ZapisBily.Ucet = ucetBily;
                                    ZapisBily.Strana = stranaBila;
                                    ZapisBily.Mena = Mena;
                                    ZapisBily.KurzMeny = KurzDPH;
                                    ZapisBily.Subjekt = Subjekt;
                                    UcetniZapisy.Add(ZapisBily);
                                }
                                ZapisBily.CastkaKC += radk.DanPovinnostKC;
                                ZapisBily.Castka += radk.DanPovinnostCM;
                            }
                        }
                    }
                }
                #endregion Modrý účetní zápis z hlavičky

            }
            decimal celkemNaNarCastka = 0;
            // Korekce posledního zápisu tak, aby součet v národní měně odpovídal celkové částce faktury
            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
            {
                celkemNaNarCastka = AXMath.Round((Castka / Convert.ToDecimal(KurzMeny)), 2);
            }
            else
            {
                celkemNaNarCastka = AXMath.Round((Castka * Convert.ToDecimal(KurzMeny)), 2);
            }

            // The correction applies only to foreign currency with a non-zero rate, and only if at
            // least one line row exists. Without lines, the difference stays unposted.
            if (!Mena.JeNarodniMena && KurzMeny != 0 && celkemNaNarCastka != mdPolozkyKurzNaNarCastka)
            {
                if (zapisKteryBudePouzitPriKorekciKurzove != null)
                {
                    zapisKteryBudePouzitPriKorekciKurzove.CastkaKC = zapisKteryBudePouzitPriKorekciKurzove.CastkaKC + (celkemNaNarCastka - mdPolozkyKurzNaNarCastka);
                }
            }
            #region   Odpočty záloh

            // Advance settlement becomes its own record, numbered one above the highest header
            // number so far. That is 2 when only record 1 exists, or higher when records 2 and 3
            // are present. Record 1 row 0 guarantees that Max has a value.
            if (OdpoctyZaloh.Count > 0)
            {
                var UhradaZavazku = new UcetniZapis(DatovyProstor);
                UhradaZavazku.Datum = ucetniDatum;
                UhradaZavazku.UcetniMesic = ucetniMesic;

                // The record's header is MD on the liability account and saldo item, which offsets
                // the part of the liability paid by advances.
                int Zapis = UcetniZapisy.Where(x => x.Radek == 0).Max(x => x.Zapis);
                UhradaZavazku.Zapis = Zapis + 1;
                UhradaZavazku.Radek = 0;
                UhradaZavazku.Ucet = UcetZavazku;
                UhradaZavazku.PolozkaSalda = PolozkaSaldaZavazek;
                UhradaZavazku.Subjekt = Subjekt;
                UhradaZavazku.Strana = StranaObratuUctuEnum.MD;
                UhradaZavazku.Mena = Mena;
                UhradaZavazku.KurzMeny = KurzMeny;

                UcetniZapisy.Add(UhradaZavazku);

                foreach (var odpocetZal in OdpoctyZaloh)
                {
                    PolozkaSaldokonta poleZaloha = odpocetZal.PolozkaSaldaZalohy;
                    var castka = odpocetZal.Castka;
                    var cUcetZaloha = poleZaloha?.Ucet;

                    // Each advance adds a Dal row on the advance's saldo account and movement,
                    // with CastkaKC at the invoice rate. A null saldo item leaves the account
                    // null.
                    StranaObratuUctuEnum stranaZaloha = StranaObratuUctuEnum.Dal;
                    var zapisZaloha = new UcetniZapis(Session);
                    zapisZaloha.Zapis = UhradaZavazku.Zapis;
                    int Radek = UcetniZapisy.Where(x => x.Zapis == UhradaZavazku.Zapis).Max(x => x.Radek);
                    zapisZaloha.Radek = Radek + 1;
                    zapisZaloha.Datum = ucetniDatum;
                    zapisZaloha.UcetniMesic = ucetniMesic;
                    zapisZaloha.Strana = stranaZaloha;
                    zapisZaloha.PolozkaSalda = poleZaloha;
                    zapisZaloha.PohybSalda = odpocetZal.PohybSaldaZalohy;
                    zapisZaloha.Ucet = cUcetZaloha;
                    zapisZaloha.Subjekt = Subjekt;
                    UcetniZapisy.Add(zapisZaloha);

                    zapisZaloha.Mena = Mena;
                    zapisZaloha.KurzMeny = KurzMeny;
                    zapisZaloha.Castka = castka;
                    // When the advance's rate differs from the invoice rate in a foreign currency,
                    // the note shows the advance rate. The amount itself is still converted at the
                    // invoice rate.
                    if (!Mena.JeNarodniMena && poleZaloha != null && KurzMeny != poleZaloha.KurzMeny)
                    {
                        zapisZaloha.Poznamka = string.Format("Kurz zálohy {0}", poleZaloha.KurzMeny);
                    }
                    decimal castkaNaNarModry = 0;
                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                    {
                        castkaNaNarModry = AXMath.Round((castka / Convert.ToDecimal(KurzMeny)), 2);
                    }
                    else
                    {
                        castkaNaNarModry = AXMath.Round((castka * Convert.ToDecimal(KurzMeny)), 2);
                    }
                    zapisZaloha.CastkaKC = castkaNaNarModry;
                    // Rows whose saldo item is in a foreign currency are then passed to
                    // BLUcetnictvi.RozepisUhraduSalda with the row already filled in.
                    if (zapisZaloha.PolozkaSalda?.Mena != null && !zapisZaloha.PolozkaSalda.Mena.JeNarodniMena)
                    {
                        BLUcetnictvi.RozepisUhraduSalda(zapisZaloha);
                    }
                }
            }
            #endregion Odpočty záloh
            #region zúčtování DPH poskytnuté zálohy

            // Each advance DPH row with input tax gets its own record. Its header is Dal on an
            // account derived for paid advances, and an MD row moves that tax to the group's input
            // account.
            UcetniZapis zapisDPHZalohy = null;
            foreach (var zalohaSDPH in RadkyDPH.Where(x => x.DokladZaloha != null && x.DanOdpocetKC != 0))
            {
                // Odpočet DPH u zálohové faktury
                string kodUctuDPHPoskytnuteZalohy = "314343";
                ZalohaDosla zalohaDosla = zalohaDosla = zalohaSDPH.DokladZaloha as ZalohaDosla;
                if (zalohaDosla != null)
                {
                    if (!string.IsNullOrWhiteSpace(zalohaDosla.UcetPohledavky?.Kod))
                    {
                        // For a ZalohaDosla with a receivable account, the first three characters
                        // of that account code are kept and 343 is appended. Example: K12345 gives
                        // K12343. The code must have at least three characters for Substring.
                        // Otherwise the fixed default code above is used.
                        kodUctuDPHPoskytnuteZalohy = zalohaDosla.UcetPohledavky.Kod.Substring(0, 3) + "343";
                    }
                }

                Ucet ucetDPHPoskytnuteZalohy = new XPQuery<Ucet>(Session).Where(x => x.Kod == kodUctuDPHPoskytnuteZalohy).FirstOrDefault();
                if (ucetDPHPoskytnuteZalohy == null)
                {
                    chyby += string.Format("Nenalezen účet {0} pro zúčtování DPH poskytnuté zálohy", kodUctuDPHPoskytnuteZalohy);
                    // A missing account ends the method at once with false. The records added so
                    // far stay in UcetniZapisy, and the validation hook is not reached.
                    return false;
                }
                zapisDPHZalohy = new UcetniZapis(DatovyProstor);
                zapisDPHZalohy.Datum = Datum;
                zapisDPHZalohy.UcetniMesic = ucetniMesic;
                // The record number is recomputed for each advance row, so each one takes the next
                // free header number.
                int Zapis = UcetniZapisy.Where(x => x.Radek == 0).Max(x => x.Zapis);
                zapisDPHZalohy.Zapis = Zapis + 1;
                zapisDPHZalohy.Radek = 0;
                zapisDPHZalohy.Ucet = ucetDPHPoskytnuteZalohy;
                zapisDPHZalohy.Subjekt = Subjekt;
                if (ucetDPHPoskytnuteZalohy.JeSaldokontni)
                {
                    // On saldo accounts the item code joins J, the account code and the advance
                    // document number. An existing Jiné_saldokonto item on that account is reused,
                    // otherwise one is created.
                    string kodPolozky = string.Format("J{0}-{1}", kodUctuDPHPoskytnuteZalohy, zalohaSDPH.DokladZaloha.Cislo);
                    var polozkaS = new XPQuery<PolozkaSaldokonta>(Session).Where(x => x.Druh == DruhPolozkySaldaEnum.Jiné_saldokonto && x.Ucet == ucetDPHPoskytnuteZalohy && x.Polozka == kodPolozky).FirstOrDefault();
                    if (polozkaS == null)
                    {
                        polozkaS = new PolozkaSaldokonta(Session);
                        polozkaS.Druh = DruhPolozkySaldaEnum.Jiné_saldokonto;
                        polozkaS.Polozka = kodPolozky;
                        polozkaS.Ucet = ucetDPHPoskytnuteZalohy;
                    }
                    zapisDPHZalohy.PolozkaSalda = polozkaS;
                }
                zapisDPHZalohy.Strana = StranaObratuUctuEnum.Dal;
                zapisDPHZalohy.Mena = Mena;
                zapisDPHZalohy.KurzMeny = KurzMeny;
                UcetniZapisy.Add(zapisDPHZalohy);

                decimal dphCelkemCM = zalohaSDPH.DanOdpocetKC;
                Ucet ucetDPH = zalohaSDPH.SkupinaDPH?.UcetOdpocet;
                if (ucetDPH == null) { chyby += "Chybí účet DPH"; ret = false; }
                else
                {
                    StranaObratuUctuEnum stranaDPH = StranaObratuUctuEnum.MD;
                    var ZapisBily = new UcetniZapis(Session);
                    ZapisBily.Zapis = zapisDPHZalohy.Zapis;
                    int Radek = UcetniZapisy.Where(x => x.Zapis == zapisDPHZalohy.Zapis).Max(x => x.Radek);
                    ZapisBily.Radek = Radek + 1;
                    ZapisBily.Datum = Datum;
                    ZapisBily.UcetniMesic = ucetniMesic;
                    ZapisBily.Ucet = ucetDPH;
                    ZapisBily.Strana = stranaDPH;
                    ZapisBily.Subjekt = Subjekt;
                    UcetniZapisy.Add(ZapisBily);

                    ZapisBily.Mena = Mena;
                    ZapisBily.KurzMeny = KurzMeny;
                    ZapisBily.CastkaKC += zalohaSDPH.DanOdpocetKC;
                    ZapisBily.Castka += zalohaSDPH.DanOdpocetCM;

                    // The effective rate is taken from the tax amounts: CM per KC under indirect
                    // quotation, KC per CM otherwise, rounded to 6 places. Example, direct: 529.20
                    // over 21.00 gives 25.2. The filter guarantees a non-zero KC for the first
                    // branch.
                    decimal novyKurz = 0;

                    // Musím zjistit, který typ kurzu je nastavený                  
                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace && zalohaSDPH.DanOdpocetKC != 0)
                    {
                        novyKurz = AXMath.Round((zalohaSDPH.DanOdpocetCM / zalohaSDPH.DanOdpocetKC), 6);
                    }
                    else if (zalohaSDPH.DanOdpocetCM != 0)
                    {
                        novyKurz = AXMath.Round((zalohaSDPH.DanOdpocetKC / zalohaSDPH.DanOdpocetCM), 6);
                    }

                    // Both rows of the record get the derived rate as a float, replacing the
                    // invoice rate set earlier. A zero result leaves KurzMeny unchanged.
                    if (novyKurz != 0)
                    {
                        // Záměrný přetypování zpět na single attributy
                        zapisDPHZalohy.KurzMeny = Convert.ToSingle(novyKurz);
                        ZapisBily.KurzMeny = Convert.ToSingle(novyKurz);
                    }
                }
            }
            // The validation hook runs only after an error-free posting, and its result replaces
            // ret.
            if (ret)
            {
                var validace = DejValidace<FakturaDoslaValidace>();
                if (validace != null)
                {
                    ret = validace.PoZuctujRadkyFaktury(this, ucetniDatum, ucetniMesic, ref chyby);
                }
            }

            #endregion zúčtování DPH poskytnuté zálohy               

            return ret;
        }
        #endregion ZuctujRadkyFaktury - 23.8.2012


        /// <summary>
        /// Načtení nespárovaných položek z příjemek
        /// Páruje nevyfakturované pohyby příjemek s řádky faktury podle produktu.
        /// </summary>
        /// <param name="KlicePrijemekKNacteni">Oid příjemek</param>
        public void NactiNesparovaneRadkyPR(IEnumerable<int> KlicePrijemekKNacteni)
        {
            // The wait window and the suspension of change events wrap the whole pairing. Both are
            // undone at the end, unless an exception escapes first.
            SupervisorCore.ShowWaitWindow("Načítám podklady k dopárování příjemek");
            Radky.SuspendChangedEvents();
            // Collects the distinct products of lines that have no receipt movement and a positive
            // quantity. Lines with zero or negative quantity never take part.
            var cislaIcek = Radky.Where(x => x.PrijatoRadek == null && x.Produkt != null && x.Mnozstvi > 0).Select(x => x.Produkt.Oid).Distinct();
            if (cislaIcek.Any())
            {
                // Movements are limited to those products, the given receipts, and movements not
                // yet linked to an invoice line. They are ordered by receipt number and line, so
                // earlier receipts are paired first.
                var pohby = new XPQuery<PohybProduktu>(Session).Where(
                    x => cislaIcek.Contains(x.Produkt.Oid) &&
                    KlicePrijemekKNacteni.Contains(x.Doklad.Oid) &&
                    x.VyfakturovanoRadek == null
                    ).OrderBy(x => x.Doklad.Cislo).ThenBy(x => x.CisloRadku).ToList();
                foreach (var pohyb in pohby)
                {
                    sparujradekPR(pohyb);
                }
            }
            SupervisorCore.HideWaitForm();
            Radky.ResumeChangedEvents();
        }
        /// <summary>
        /// Zkusí spárovat všechny možné pohyby v příjemce
        /// </summary>
        /// <param name="radekPR"></param>
        /// <param name="mnozstvi"></param>
        private void sparujradekPR(PohybProduktu radekPR, double mnozstvi = 0)
        {
            // Called without a quantity, the movement's uninvoiced remainder is used. Recursive
            // calls pass the part still left after the previous line.
            if (mnozstvi == 0)
                mnozstvi = radekPR.Mnozstvi - radekPR.VyfakturovanoMnozstvi;
            if (mnozstvi > 0)
            {
                // The first unpaired line with the same product is taken. With none left, the
                // remainder stays unpaired and the recursion stops.
                RadekFakturyDosle radekFD = Radky.Where(x => x.Produkt?.Oid == radekPR.Produkt?.Oid && x.PrijatoRadek == null).FirstOrDefault();

                if (radekFD == null)
                    return;
                radekFD.Text = radekPR.Text1;


                // A line with more quantity than the movement is split. The new line keeps the
                // surplus with the same product, price, account and DPH group, but not text or
                // cost centres, and the original line shrinks to the movement's quantity.
                if (radekFD.Mnozstvi > mnozstvi)
                {
                    RadekFakturyDosle rdk = new RadekFakturyDosle(Session);
                    Radky.Add(rdk);
                    rdk.Produkt = radekFD.Produkt;
                    rdk.Mnozstvi = radekFD.Mnozstvi - mnozstvi;
                    rdk.Cena = radekFD.Cena;
                    rdk.Ucet = radekFD.Ucet;
                    rdk.SkupinaDPH = radekFD.SkupinaDPH;
                    rdk.Prijemka = null;

                    radekFD.Mnozstvi = mnozstvi;
                }
                // The line and the movement are linked both ways, and the movement takes the
                // invoice price as CenaVynos. The line's text was already replaced by the
                // movement's text above.
                radekFD.PrijatoRadek = radekPR;
                radekFD.Prijemka = (Prijemka)radekPR.Doklad;
                radekPR.FakturaDosla = radekFD.Faktura;
                radekPR.CenaVynos = radekFD.Cena;

                if (mnozstvi > radekFD.Mnozstvi)
                {
                    sparujradekPR(radekPR, mnozstvi - radekFD.Mnozstvi);
                }
            }
        }

        /// <summary>
        /// Načtení nespárovaných položek z příjemek
        /// Páruje pohyby příjemek bez faktury s řádky faktury podle produktu a dělí řádky nebo pohyby podle množství.
        /// </summary>
        /// <param name="KlicePrijemekKNacteni">Oid příjemek</param>
        public void NactiPohybyZNesparovanychPrijemek(IEnumerable<int> KlicePrijemekKNacteni)
        {
            SupervisorCore.ShowWaitWindow("Načítám podklady k dopárování příjemek");

            // Registers the validation logic of Prijemka with the data space before receipt
            // movements are changed and created below.
            DatovyProstor?.PridejValidacniLogiku(typeof(Prijemka));

            Radky.SuspendChangedEvents();
            // Line candidates have a product, a non-zero quantity and no receipt. The list is also
            // extended during the loop, so lines split off later are paired in the same pass.
            var radkyFaktur = Radky.Where(x => x.Produkt != null && x.Mnozstvi != 0 && x.Prijemka == null).OrderBy(x => x.Faktura.Cislo).ThenBy(x => x.CisloRadku).ToList();
            // The pool holds every movement of the given receipts that has no invoice. New
            // remainder movements are added to it so later lines can use them.
            var pohybyPrijemek = new XPQuery<PohybProduktu>(Session).Where(x => KlicePrijemekKNacteni.Contains(x.Doklad.Oid) && x.FakturaDosla == null).OrderBy(x => x.Doklad.Cislo).ThenBy(x => x.CisloRadku).ToList();
            if (radkyFaktur.Any())
            {
                // An index loop is used instead of foreach because radkyFaktur grows while it is
                // being walked.
                for (int i = 0; i < radkyFaktur.Count; i++)
                {
                    var radekFD = radkyFaktur[i];
                    // Candidates are re-filtered for each line. Movements linked by earlier lines
                    // drop out, and remainders created by earlier lines appear.
                    var search = pohybyPrijemek.Where(x => x.Produkt == radekFD.Produkt && x.FakturaDosla == null).OrderBy(x => x.Doklad.Cislo).ThenBy(x => x.CisloRadku).ToList();
                    if (search.Any())
                    {
                        for (int j = 0; j < search.Count; j++)
                        {
                            // Once this line has a receipt, the remaining candidates are skipped,
                            // so each line links to exactly one movement.
                            if (radekFD.Prijemka == null)
                            {
                                var pohyb = search[j];
                                if (pohyb.FakturaDosla == null)
                                {
                                    Prijemka prijemka = (Prijemka)pohyb.Doklad;

                                    // Equal quantities link directly. The next two branches split
                                    // either the movement or the line so that the linked pair
                                    // always ends up with equal quantities.
                                    if (radekFD.Mnozstvi == pohyb.Mnozstvi)
                                    {
                                        radekFD.Prijemka = (Prijemka)pohyb.Doklad;
                                        radekFD.PrijatoRadek = pohyb;
                                        pohyb.CenaVynos = radekFD.Cena;
                                        pohyb.FakturaDosla = radekFD.Faktura;
                                    }
                                    else if (radekFD.Mnozstvi < pohyb.Mnozstvi)
                                    {
                                        radekFD.Prijemka = (Prijemka)pohyb.Doklad;
                                        radekFD.PrijatoRadek = pohyb;
                                        pohyb.CenaVynos = radekFD.Cena;
                                        PohybProduktu pohybProduktu = new PohybProduktu(Session);

                                        prijemka.PohybyProduktu.Add(pohybProduktu);

                                        pohybyPrijemek.Add(pohybProduktu);

                                        pohybProduktu.Produkt = radekFD.Produkt;
                                        pohybProduktu.Sklad = pohyb.Sklad;
                                        pohybProduktu.Lokace = pohyb.Lokace;
                                        // The remainder copies CenaVynos from the original, which
                                        // was just overwritten with the invoice price.
                                        pohybProduktu.Mnozstvi = pohyb.Mnozstvi - radekFD.Mnozstvi;
                                        pohybProduktu.CenaVynos = pohyb.CenaVynos;
                                        pohybProduktu.Sleva = pohyb.Sleva;
                                        pohybProduktu.Sleva2 = pohyb.Sleva2;
                                        pohybProduktu.FakturaDosla = null;
                                        pohyb.Mnozstvi = radekFD.Mnozstvi;
                                        pohyb.FakturaDosla = radekFD.Faktura;
                                    }
                                    else if (radekFD.Mnozstvi > pohyb.Mnozstvi)
                                    {
                                        radekFD.Prijemka = (Prijemka)pohyb.Doklad;
                                        radekFD.PrijatoRadek = pohyb;
                                        pohyb.CenaVynos = radekFD.Cena;
                                        RadekFakturyDosle rdk = new RadekFakturyDosle(Session);
                                        Radky.Add(rdk);
                                        radkyFaktur.Add(rdk);

                                        rdk.Produkt = radekFD.Produkt;
                                        rdk.Mnozstvi = radekFD.Mnozstvi - pohyb.Mnozstvi;
                                        rdk.Cena = radekFD.Cena;
                                        rdk.Ucet = radekFD.Ucet;
                                        rdk.SkupinaDPH = radekFD.SkupinaDPH;
                                        rdk.Prijemka = null;
                                        rdk.PrijatoRadek = null;
                                        radekFD.Mnozstvi = pohyb.Mnozstvi;
                                        pohyb.FakturaDosla = radekFD.Faktura;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The wait window is hidden and change events resumed even when no line qualified,
            // because the outer if only skips the loop.
            SupervisorCore.HideWaitForm();
            Radky.ResumeChangedEvents();
        }
        #endregion Metody

        


    }

}
