/*
 * A persisted line of a bank document: a single incoming or outgoing payment with its symbols,
 * accounting fields, VAT fields and an optional link to a ledger movement. Stored properties go
 * through GetMemberValue/SetMemberValue, while the computed ones derive amounts and flags from
 * them. When a line is split, each part points to its source line through RozpisParent and is
 * ordered by RazeniRadekVypisuRozpis. PrehoditStranuUctu and stranaProUcto work out whether the
 * ledger item's kind means the line must be posted on the opposite side from its bank side.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Řádek bankovního dokladu")]
    public class RadekBankovnihoDokladu : DatovyObjekt
    {
        public RadekBankovnihoDokladu(Session session) : base(session) { }

        /// <summary>
        /// The owning bank document is this line's parent object.
        /// </summary>
        public override DatovyObjekt DejNadrizenyObjekt()
        {
            return Doklad;
        }

        public override bool GenerujeGUID => false;

        /// <summary>
        /// Every new line starts as an incoming payment; callers switch Strana to Výdej when
        /// needed.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            Strana = StranaBankovniTransakceEnum.Příjem;
        }

        /// <summary>
        /// The bank account number serves as the line's short label.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return CisloBU;
        }


        /// <summary>
        /// Backing fields for the stored properties; each accessor passes its property's own name
        /// as a string together with its field.
        /// </summary>
        private float _KurzMeny;
        private StranaBankovniTransakceEnum _Strana;
        private DateTime _Datum;
        private string _CisloBU;
        private int _RadekVypisu;
        private BankovniDoklad _Doklad;
        private string _KonstantniSymbol;
        private string _SpecifickySymbol;
        private string _VariabilniSymbol;
        private DruhPohybuBanky _DP;
        private PolozkaSaldokonta _PolozkaSalda;
        private decimal _Castka;
        private Cinnost _Cinnost;
        private int _CisloRadku;
        private decimal _DPHOdpocet;
        private decimal _DPHPovinnost;
        private bool _JeDPH;
        private bool _JeUhradaSalda;
        private PohybSaldokonta _PohybSaldokonta;
        private string _Poznamka;
        private SkupinaDPH _SkupinaDPH;
        private Stredisko _Stredisko;
        private string _Text;
        private Ucet _Ucet;
        private Zakazka _Zakazka;
        private decimal _Zaklad;

        private string _IBAN;
        private string _BIC;

        /// <summary>
        /// Nullable and never stored, so it stays null until code sets it.
        /// </summary>
        private decimal? _CastkaRozpis;

        /// <summary>
        /// The owning document; the document's posting entries and currency decide in
        /// RadekBankovnihoDokladuRights whether this line may be edited.
        /// </summary>
        [AXBindable("Doklad")]
        [Association("BV-Radky")]
        public BankovniDoklad Doklad
        {
            get
            {
                return GetMemberValue("Doklad", ref _Doklad);
            }
            set
            {
                SetMemberValue("Doklad", value, ref _Doklad);
            }
        }

        
        /// <summary>
        /// Statement line number; also the high part of the RazeniRadekVypisuRozpis sort key.
        /// </summary>
        [AXBindable("Transakce")]
        public int RadekVypisu
        {
            get
            {
                return GetMemberValue("RadekVypisu", ref _RadekVypisu);
            }
            set
            {
                SetMemberValue("RadekVypisu", value, ref _RadekVypisu);
            }
        }

        [AXBindable("Strana")]
        public StranaBankovniTransakceEnum Strana
        {
            get
            {
                return GetMemberValue("Strana", ref _Strana);
            }
            set
            {
                SetMemberValue("Strana", value, ref _Strana);
            }
        }

        [AXBindable("Datum")]
        public DateTime Datum
        {
            get
            {
                return GetMemberValue("Datum", ref _Datum);
            }
            set
            {
                SetMemberValue("Datum", value, ref _Datum);
            }
        }
        
        [AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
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

        [AXBindable("DP")]
        public DruhPohybuBanky DP
        {
            get
            {
                return GetMemberValue("DP", ref _DP);
            }
            set
            {
                SetMemberValue("DP", value, ref _DP);
            }
        }

        [AXBindable("Číslo BU")]
        public string CisloBU
        {
            get
            {
                return GetMemberValue("CisloBU", ref _CisloBU);
            }
            set
            {
                SetMemberValue("CisloBU", value, ref _CisloBU);
            }
        }

        [AXBindable("IBAN")]
        public string IBAN
        {
            get
            {
                return GetMemberValue("IBAN", ref _IBAN);
            }
            set
            {
                SetMemberValue("IBAN", value, ref _IBAN);
            }
        }

        [AXBindable("BIC")]
        public string BIC
        {
            get
            {
                return GetMemberValue("BIC", ref _BIC);
            }
            set
            {
                SetMemberValue("BIC", value, ref _BIC);
            }
        }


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


        [AXBindable("Částka nár.měna")]
        [PersistentAlias("Castka*ToDecimal(KurzMeny)")]
        public decimal CastkaKc
        {
            get
            {
                return AXMath.Round(Castka * Convert.ToDecimal(KurzMeny), 2);
            }
        }

        [AXBindable("Obrat +/-")]
        [PersistentAlias("Iif(Strana=1,1,-1)*Castka")]
        public decimal Obrat
        {
            get
            {
                if (Strana == StranaBankovniTransakceEnum.Příjem)
                {
                    return Castka;
                }
                else
                {
                    return -Castka;
                }
            }
        }

        [AXBindable("Rozepsáno")]
        [NonPersistent]
        public decimal? CastkaRozpis
        {
            get
            {
                return GetMemberValue("CastkaRozpis", ref _CastkaRozpis);
            }
            set
            {
                SetMemberValue("CastkaRozpis", value, ref _CastkaRozpis);
            }
        }

        [AXBindable("Zbývalo uhradit")]
        [NonPersistent]
        public decimal ZbyvaloUhradit
        {
            get
            {
                decimal castka = 0;
                if (PohybSaldokonta != null && PohybSaldokonta.PolozkaSalda != null)
                {
                    castka = (PohybSaldokonta.PolozkaSalda.CastkaZbyvaUhradit + PohybSalda_castka);
                }
                return castka;
            }
        }

        [AXBindable("Bylo uhrazeno")]
        [NonPersistent]
        public decimal ByloUhrazeno
        {
            get
            {
                decimal castka = 0;

                if (PohybSaldokonta != null && PohybSaldokonta.PolozkaSalda != null)
                {
                    castka = (PohybSaldokonta.PolozkaSalda.CastkaUhrazeno - PohybSalda_castka);
                }

                return castka;
            }
        }


        [AXBindable("Kurz měny dokladu", "n6")]
        public float KurzMeny
        {
            get
            {
                return GetMemberValue("KurzMeny", ref _KurzMeny);
            }
            set
            {
                SetMemberValue("KurzMeny", value, ref _KurzMeny);
            }
        }

        [AXBindable("Činnost")]
        public Cinnost Cinnost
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

        private Stroj _Stroj;

        [AXBindable("Stroj")]
        public Stroj Stroj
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



        [AXBindable("Odpočet", "n2")]
        public decimal DPHOdpocet
        {
            get
            {
                return GetMemberValue("DPHOdpocet", ref _DPHOdpocet);
            }
            set
            {
                SetMemberValue("DPHOdpocet", value, ref _DPHOdpocet);
            }
        }

        [AXBindable("Povinnost", "n2")]
        public decimal DPHPovinnost
        {
            get
            {
                return GetMemberValue("DPHPovinnost", ref _DPHPovinnost);
            }
            set
            {
                SetMemberValue("DPHPovinnost", value, ref _DPHPovinnost);
            }
        }

        [AXBindable("DPH?")]
        public bool JeDPH
        {
            get
            {
                return GetMemberValue("JeDPH", ref _JeDPH);
            }
            set
            {
                SetMemberValue("JeDPH", value, ref _JeDPH);
            }
        }

        /// <summary>
        /// Only when this is true do the rights allow PolozkaSalda to be edited.
        /// </summary>
        [AXBindable("Úhrada salda?")]
        public bool JeUhradaSalda
        {
            get
            {
                return GetMemberValue("JeUhradaSalda", ref _JeUhradaSalda);
            }
            set
            {
                SetMemberValue("JeUhradaSalda", value, ref _JeUhradaSalda);
            }
        }

        [AXBindable("VS")]
        public string VariabilniSymbol
        {
            get
            {
                return GetMemberValue("VariabilniSymbol", ref _VariabilniSymbol);
            }
            set
            {
                SetMemberValue("VariabilniSymbol", value, ref _VariabilniSymbol);
            }
        }

        [AXBindable("SS")]
        public string SpecifickySymbol
        {
            get
            {
                return GetMemberValue("SpecifickySymbol", ref _SpecifickySymbol);
            }
            set
            {
                SetMemberValue("SpecifickySymbol", value, ref _SpecifickySymbol);
            }
        }

        [AXBindable("KS")]
        public string KonstantniSymbol
        {
            get
            {
                return GetMemberValue("KonstantniSymbol", ref _KonstantniSymbol);
            }
            set
            {
                SetMemberValue("KonstantniSymbol", value, ref _KonstantniSymbol);
            }
        }

        [AXBindable("Pohyb saldokonta")]
        public PohybSaldokonta PohybSaldokonta
        {
            get
            {
                return GetMemberValue("PohybSaldokonta", ref _PohybSaldokonta);
            }
            set
            {
                SetMemberValue("PohybSaldokonta", value, ref _PohybSaldokonta);
            }
        }

        [PersistentAlias("PohybSaldokonta.PolozkaSalda")]
        [AXBindable("Saldokonto")]
        public PolozkaSaldokonta PolozkaSalda1
        {
            get
            {
                return this.AXEvaluateAlias<PolozkaSaldokonta>("PolozkaSalda1", true, false);
            }
        }

        [AXBindable("Úhrada v měně salda", "n2")]
        [NonPersistent]
        public decimal PohybSalda_castka
        {
            get
            {
                if (PolozkaSalda == null)
                    return Decimal.Zero;

                return PohybSaldokonta?.Castka ?? Decimal.Zero;
            }
            set
            {
                if (PohybSaldokonta != null)
                {
                    PohybSaldokonta.Castka = value;
                }
            }
        }

        [AXBindable("Kurz uhrady salda", "n6")]
        [NonPersistent]
        public float PohybSalda_kurzuhrady
        {
            get
            {
                if (PolozkaSalda == null)
                    return 0;

                return PohybSaldokonta?.KurzMeny ?? 0;
            }
            set
            {
                if (PohybSaldokonta != null)
                {
                    PohybSaldokonta.KurzMeny = value;
                }
            }
        }

        /// <summary>
        /// This line's own link to a ledger item; it gates the two PohybSalda_ values and decides
        /// PrehoditStranuUctu.
        /// </summary>
        [AXBindable("Položka saldokonta")]
        public PolozkaSaldokonta PolozkaSalda
        {
            get
            {
                return GetMemberValue("PolozkaSalda", ref _PolozkaSalda);
            }
            set
            {
                SetMemberValue("PolozkaSalda", value, ref _PolozkaSalda);
            }
        }

        [AXBindable("Poznámka")]
        [Size(SizeAttribute.Unlimited)]
        public string Poznamka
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

        [AXBindable("Skupina DPH")]
        public SkupinaDPH SkupinaDPH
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

        [AXBindable("Středisko")]
        public Stredisko Stredisko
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

        [AXBindable("Text")]
        public string Text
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

        [AXBindable("Účet")]
        public Ucet Ucet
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

        [AXBindable("Zakázka")]
        public Zakazka Zakazka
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
        /// This alias and the three below give related names for queries, while the getters return
        /// null when the referenced object is missing.
        /// </summary>
        [PersistentAlias("Zakazka.Nazev")]
        [AXBindable("Zakázka název")]
        public string ZakazkaNazev
        {
            get
            {
                return Zakazka?.Nazev;
            }
        }

        [PersistentAlias("Stroj.Nazev")]
        [AXBindable("Stroj název")]
        public string StrojNazev
        {
            get
            {
                return Stroj?.Nazev;
            }
        }

        [PersistentAlias("Cinnost.Nazev")]
        [AXBindable("Činnost název")]
        public string CinnostNazev
        {
            get
            {
                return Cinnost?.Nazev;
            }
        }

        [PersistentAlias("Stredisko.Nazev")]
        [AXBindable("Středisko název")]
        public string StrediskoNazev
        {
            get
            {
                return Stredisko?.Nazev;
            }
        }

        private bool _KratitDPH;
        private bool _PomerDPH;

        [AXBindable("Základ", "n2")]
        public decimal Zaklad
        {
            get
            {
                return GetMemberValue("Zaklad", ref _Zaklad);
            }
            set
            {
                SetMemberValue("Zaklad", value, ref _Zaklad);
            }
        }

        [AXBindable("Krátit DPH §75?")]
        public bool KratitDPH
        {
            get
            {
                return GetMemberValue("KratitDPH", ref _KratitDPH);
            }
            set
            {
                SetMemberValue("KratitDPH", value, ref _KratitDPH);
            }
        }

        [AXBindable("Poměr DPH §76?")]
        public bool PomerDPH
        {
            get
            {
                return GetMemberValue("PomerDPH", ref _PomerDPH);
            }
            set
            {
                SetMemberValue("PomerDPH", value, ref _PomerDPH);
            }
        }

        /// <summary>
        /// Fields for splitting a line into parts.
        /// </summary>
        private string _IDBankovniTransakce;
        private RadekBankovnihoDokladu _RozpisParent;
        private int _PoradiVRozpisu;
        private bool _MaRozpis;

        /// <summary>
        /// ID bankovni transakce.
        /// </summary>
        [AXBindable("ID bankovni transakce")]
        public string IDBankovniTransakce
        {
            get
            {
                return GetMemberValue("IDBankovniTransakce", ref _IDBankovniTransakce);
            }
            set
            {
                SetMemberValue("IDBankovniTransakce", value, ref _IDBankovniTransakce);
            }
        }


        /// <summary>
        /// Set only on the parts of a split; the parent line itself has MaRozpis set instead.
        /// </summary>
        [AXBindable("Rozpis k řádku")]
        public RadekBankovnihoDokladu RozpisParent
        {
            get
            {
                return GetMemberValue("RozpisParent", ref _RozpisParent);
            }
            set
            {
                SetMemberValue("RozpisParent", value, ref _RozpisParent);
            }
        }


        /// <summary>
        /// Position of a part within its split; it is the low part of the sort key.
        /// </summary>
        [AXBindable("PoradiVRozpisu")]
        public int PoradiVRozpisu
        {
            get
            {
                return GetMemberValue("PoradiVRozpisu", ref _PoradiVRozpisu);
            }
            set
            {
                SetMemberValue("PoradiVRozpisu", value, ref _PoradiVRozpisu);
            }
        }

        [PersistentAlias("RadekVypisu*1000+PoradiVRozpisu")]
        [AXBindable("RazeniRadekVypisuRozpis")]
        public int RazeniRadekVypisuRozpis
        {
            get
            {
                return this.AXEvaluateAlias<int>("RazeniRadekVypisuRozpis", true, false);
            }
        }

        /// <summary>
        /// Stored flag on the line being split; when set, the rights leave only Castka, Datum,
        /// Strana and MaRozpis editable.
        /// </summary>
        [AXBindable("Má rozpis?")]
        public bool MaRozpis
        {
            get
            {
                return GetMemberValue("MaRozpis", ref _MaRozpis);
            }
            set
            {
                SetMemberValue("MaRozpis", value, ref _MaRozpis);
            }
        }


        [PersistentAlias("not IsNull(RozpisParent)")]
        [AXBindable("Je rozpis?")]
        public bool JeRozpis
        {
            get
            {
                return RozpisParent != null;
            }
        }
        


        [AXBindable("Přehodit stranu")]
        [NonPersistent]
        public bool PrehoditStranuUctu
        {
            get
            {
                bool prehodit = false;

                if (PolozkaSalda != null)
                {
                    if (PolozkaSalda.Druh == DruhPolozkySaldaEnum.Prijatá_záloha ||
                        (PolozkaSalda.JePohledavka && PolozkaSalda.Druh != DruhPolozkySaldaEnum.Poskytnuta_záloha &&
                         (PolozkaSalda.Druh != DruhPolozkySaldaEnum.Jiná_pohledávka || PolozkaSalda.CastkaPredpis < 0)))
                    {
                        if (Strana == StranaBankovniTransakceEnum.Výdej)
                        {
                            prehodit = true;
                        }
                    }
                    if (PolozkaSalda.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha ||
                        (PolozkaSalda.JeZavazek && PolozkaSalda.Druh != DruhPolozkySaldaEnum.Prijatá_záloha &&
                         (PolozkaSalda.Druh != DruhPolozkySaldaEnum.Jiný_závazek || PolozkaSalda.CastkaPredpis < 0)))
                    {
                        if (Strana == StranaBankovniTransakceEnum.Příjem)
                        {
                            prehodit = true;
                        }
                    }
                }

                return prehodit;
            }
        }

        [AXBindable("Strana pro účto")]
        [NonPersistent]
        public StranaBankovniTransakceEnum stranaProUcto
        {
            get
            {
                var strana = Strana;


                if (PrehoditStranuUctu)
                {
                    if (Strana == StranaBankovniTransakceEnum.Příjem)
                    {
                        strana = StranaBankovniTransakceEnum.Výdej;
                    }
                    else
                    {
                        strana = StranaBankovniTransakceEnum.Příjem;
                    }
                }

                return strana;
            }
        }
    }
}
