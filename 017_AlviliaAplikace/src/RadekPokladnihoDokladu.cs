/*
 * Persistent cash-document row stored through DevExpress XPO, holding the amount, VAT figures,
 * movement kind, account, cost dimensions and an optional link to a ledger item and its movement.
 * Every stored property reads and writes through GetMemberValue/SetMemberValue, keyed by a name
 * string and its backing field. A few non-persistent members derive values from linked objects:
 * one mirrors the linked movement's amount, and another decides from the ledger item's kind and
 * the document's direction whether the account side is swapped. A companion rights class makes the
 * VAT fields and the ledger item link read-only unless the row's matching flag is set.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace
{
    [DataInfo("Řádek pokladního dokladu")]
    public class RadekPokladnihoDokladu : DatovyObjekt
    {
        #region Constructors

        /// <summary>
        /// Rows are always created inside an XPO Session, which the base class receives and uses
        /// for loading and saving.
        /// </summary>
        public RadekPokladnihoDokladu(Session session) : base(session) { }

        #endregion

        #region Standard members

        /// <summary>
        /// Rows return false here and do not take the base class's default for this flag.
        /// </summary>
        public override bool GenerujeGUID
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// When a header is linked, the row's short description is the header's ThisString, so a
        /// row and its document show the same text; otherwise the base description is used.
        /// </summary>
        public override String DejKratkyPopis()
        {
            if (Doklad != null)
                return Doklad.ThisString;

            return base.DejKratkyPopis();
        }


        #endregion

        #region Specific members

        /// <summary>
        /// Backing fields are passed by ref to the base accessors. The string name given with each
        /// field must match its property name, because the rights class below compares property
        /// names taken with nameof.
        /// </summary>
        string _VariabilniSymbol;
        PolozkaSaldokonta _PolozkaSalda;
        decimal _Castka;
        Cinnost _Cinnost;
        int _CisloRadku;
        decimal _DPHOdpocet;
        decimal _DPHPovinnost;
        DruhPohybuPokladny _DruhPohybu;
        PokladniDoklad _Hlavicka;
        bool _JeDPH;
        bool _JeUhradaSalda;
        PohybSaldokonta _PohybSaldokonta;
        string _Poznamka;
        SkupinaDPH _SkupinaDPH;
        Stredisko _Stredisko;
        string _Text;
        Ucet _Ucet;
        Zakazka _Zakazka;
        decimal _Zaklad;
        Stroj _Stroj;
        bool _PlatbaEET;
        bool _KratitDPH;
        bool _PomerDPH;

        [AXBindable("Částka", format: "n2")]
        public decimal Castka
        {
            get
            {
                return GetMemberValue<decimal>("Castka", ref _Castka);
            }
            set
            {
                SetMemberValue<decimal>("Castka", value, ref _Castka);
            }
        }

        [AXBindable("Činnost")]
        public Cinnost Cinnost
        {
            get
            {
                return GetMemberValue<Cinnost>("Cinnost", ref _Cinnost);
            }
            set
            {
                SetMemberValue<Cinnost>("Cinnost", value, ref _Cinnost);
            }
        }

        [AXBindable("Stroj")]
        public Stroj Stroj
        {
            get
            {
                return GetMemberValue<Stroj>("Stroj", ref _Stroj);
            }
            set
            {
                SetMemberValue<Stroj>("Stroj", value, ref _Stroj);
            }
        }

        [AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
        public int CisloRadku
        {
            get
            {
                return GetMemberValue<int>("CisloRadku", ref _CisloRadku);
            }
            set
            {
                SetMemberValue<int>("CisloRadku", value, ref _CisloRadku);
            }
        }

        /// <summary>
        /// XPO pairs this reference with the other end that uses the same association name
        /// "PO-RadkyPO". The property is named Doklad but stores into _Hlavicka.
        /// </summary>
        [Association("PO-RadkyPO")]
        [AXBindable("Doklad")]
        public PokladniDoklad Doklad
        {
            get
            {
                return GetMemberValue<PokladniDoklad>("Doklad", ref _Hlavicka);
            }
            set
            {
                SetMemberValue<PokladniDoklad>("Doklad", value, ref _Hlavicka);
            }
        }

        [AXBindable("Odpočet", format: "n2")]
        [Kopirovat(7)]
        public decimal DPHOdpocet
        {
            get
            {
                return GetMemberValue<decimal>("DPHOdpocet", ref _DPHOdpocet);
            }
            set
            {
                SetMemberValue<decimal>("DPHOdpocet", value, ref _DPHOdpocet);
            }
        }

        [AXBindable("Povinnost", format: "n2")]
        [Kopirovat(7)]
        public decimal DPHPovinnost
        {
            get
            {
                return GetMemberValue<decimal>("DPHPovinnost", ref _DPHPovinnost);
            }
            set
            {
                SetMemberValue<decimal>("DPHPovinnost", value, ref _DPHPovinnost);
            }
        }

        [AXBindable("DP")]
        [Kopirovat(1)]
        public DruhPohybuPokladny DruhPohybu
        {
            get
            {
                return GetMemberValue<DruhPohybuPokladny>("DruhPohybu", ref _DruhPohybu);
            }
            set
            {
                SetMemberValue<DruhPohybuPokladny>("DruhPohybu", value, ref _DruhPohybu);
            }
        }

        /// <summary>
        /// The rights class uses this flag to decide whether Zaklad, DPHOdpocet, DPHPovinnost and
        /// SkupinaDPH are writable.
        /// </summary>
        [AXBindable("DPH?")]
        [Kopirovat(2)]
        public bool JeDPH
        {
            get
            {
                return GetMemberValue<bool>("JeDPH", ref _JeDPH);
            }
            set
            {
                SetMemberValue<bool>("JeDPH", value, ref _JeDPH);
            }
        }

        /// <summary>
        /// The rights class uses this flag to decide whether PolozkaSalda is writable.
        /// </summary>
        [AXBindable("Úhrada salda?")]
        [Kopirovat(3)]
        public bool JeUhradaSalda
        {
            get
            {
                return GetMemberValue<bool>("JeUhradaSalda", ref _JeUhradaSalda);
            }
            set
            {
                SetMemberValue<bool>("JeUhradaSalda", value, ref _JeUhradaSalda);
            }
        }

        [AXBindable("VS")]
        public string VariabilniSymbol
        {
            get
            {
                return GetMemberValue<string>("VariabilniSymbol", ref _VariabilniSymbol);
            }
            set
            {
                SetMemberValue<string>("VariabilniSymbol", value, ref _VariabilniSymbol);
            }
        }

        [AXBindable("PohybSaldokonta")]
        [NeKopirovat]
        public PohybSaldokonta PohybSaldokonta
        {
            get
            {
                return GetMemberValue<PohybSaldokonta>("PohybSaldokonta", ref _PohybSaldokonta);
            }
            set
            {
                SetMemberValue<PohybSaldokonta>("PohybSaldokonta", value, ref _PohybSaldokonta);
            }
        }

        /// <summary>
        /// Not stored. It reads and writes the Castka of the linked PohybSaldokonta, so an edit
        /// here changes that movement object and not this row.
        /// </summary>
        [AXBindable("Částka salda", format: "n2")]
        [NonPersistent]
        public decimal PohybSalda_castka
        {
            get
            {
                // With no ledger item the getter yields 0. With an item but no movement, the
                // null-conditional also yields 0.
                if (PolozkaSalda == null) return 0;

                return PohybSaldokonta?.Castka ?? 0;
            }
            set
            {
                // With no movement linked, the assigned value is discarded.
                if (PohybSaldokonta != null)
                {
                    this.PohybSaldokonta.Castka = value;
                }
            }
        }

        /// <summary>
        /// Computed on each read and never stored. It is true when a receivable-type item sits on a
        /// VÝDEJ document, or a liability-type item sits on a PŘÍJEM document, with some named
        /// kinds excluded.
        /// </summary>
        [AXBindable("Přehodit stranu")]
        [NonPersistent]
        public bool PrehoditStranuUctu
        {
            get
            {
                bool result = false;
                // With no ledger item the result stays false, and Doklad is never touched. Once an
                // item is linked, Doklad is dereferenced without a null check, so a row with an
                // item must also have a document.
                if (this.PolozkaSalda != null)
                {
                    // First case: a received advance, or a receivable that is not a provided
                    // advance. For example, a receivable of another kind on a VÝDEJ document gives
                    // true. The same item on a PŘÍJEM document gives false here.
                    if (this.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Prijatá_záloha ||
                        (this.PolozkaSalda.JePohledavka && this.PolozkaSalda.Druh != DruhPolozkySaldaEnum.Poskytnuta_záloha))
                    {
                        // The Jiná_pohledávka kind is excluded even when it is a receivable on a
                        // VÝDEJ document.
                        if (this.Doklad.DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ && this.PolozkaSalda.Druh != DruhPolozkySaldaEnum.Jiná_pohledávka)
                        {
                            result = true;
                        }
                    }

                    // Second case, the mirror of the first: a provided advance, or a liability
                    // that is not a received advance, on a PŘÍJEM document, excluding
                    // Jiný_závazek. Either case can set the result, and nothing resets it to
                    // false.
                    if (this.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha ||
                        (this.PolozkaSalda.JeZavazek && this.PolozkaSalda.Druh != DruhPolozkySaldaEnum.Prijatá_záloha))
                    {
                        if (this.Doklad.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM && this.PolozkaSalda.Druh != DruhPolozkySaldaEnum.Jiný_závazek)
                        {
                            result = true;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Writable only while JeUhradaSalda is true, as enforced by the rights class below.
        /// </summary>
        [AXBindable("PolozkaSalda")]
        public PolozkaSaldokonta PolozkaSalda
        {
            get
            {
                return GetMemberValue<PolozkaSaldokonta>("PolozkaSalda", ref _PolozkaSalda);
            }
            set
            {
                SetMemberValue<PolozkaSaldokonta>("PolozkaSalda", value, ref _PolozkaSalda);
            }
        }

        /// <summary>
        /// A size of -1 makes XPO map the column without a length limit.
        /// </summary>
        [AXBindable("Poznámka")]
        [Size(-1)]
        public string Poznamka
        {
            get
            {
                return GetMemberValue<string>("Poznamka", ref _Poznamka);
            }
            set
            {
                SetMemberValue<string>("Poznamka", value, ref _Poznamka);
            }
        }

        [AXBindable("Skupina DPH", ShortDisplayName = "DPH")]
        [Kopirovat(4)]
        public SkupinaDPH SkupinaDPH
        {
            get
            {
                return GetMemberValue<SkupinaDPH>("SkupinaDPH", ref _SkupinaDPH);
            }
            set
            {
                SetMemberValue<SkupinaDPH>("SkupinaDPH", value, ref _SkupinaDPH);
            }
        }

        [AXBindable("Středisko")]
        public Stredisko Stredisko
        {
            get
            {
                return GetMemberValue<Stredisko>("Stredisko", ref _Stredisko);
            }
            set
            {
                SetMemberValue<Stredisko>("Stredisko", value, ref _Stredisko);
            }
        }

        [AXBindable("Text")]
        public string Text
        {
            get
            {
                return GetMemberValue<string>("Text", ref _Text);
            }
            set
            {
                SetMemberValue<string>("Text", value, ref _Text);
            }
        }

        [AXBindable("Účet")]
        public Ucet Ucet
        {
            get
            {
                return GetMemberValue<Ucet>("Ucet", ref _Ucet);
            }
            set
            {
                SetMemberValue<Ucet>("Ucet", value, ref _Ucet);
            }
        }

        [AXBindable("Zakázka")]
        public Zakazka Zakazka
        {
            get
            {
                return GetMemberValue<Zakazka>("Zakazka", ref _Zakazka);
            }
            set
            {
                SetMemberValue<Zakazka>("Zakazka", value, ref _Zakazka);
            }
        }

        /// <summary>
        /// The alias lets XPO criteria and sorting use Zakazka.Nazev at the database level. The
        /// getter reads the loaded object and returns null when no order is set. The three
        /// properties that follow work the same way.
        /// </summary>
        [AXBindable("Zakázka název")]
        [PersistentAlias("Zakazka.Nazev")]
        public string ZakazkaNazev
        {
            get
            {
                return Zakazka?.Nazev;
            }
        }

        [AXBindable("Stroj název")]
        [PersistentAlias("Stroj.Nazev")]
        public string StrojNazev
        {
            get
            {
                return Stroj?.Nazev;
            }
        }

        [AXBindable("Činnost název")]
        [PersistentAlias("Cinnost.Nazev")]
        public string CinnostNazev
        {
            get
            {
                return Cinnost?.Nazev;
            }
        }

        [AXBindable("Středisko název")]
        [PersistentAlias("Stredisko.Nazev")]
        public string StrediskoNazev
        {
            get
            {
                return Stredisko?.Nazev;
            }
        }

        /// <summary>
        /// One of the four VAT-related fields that become read-only when JeDPH is false.
        /// </summary>
        [AXBindable("Základ", format: "n2")]
        [Kopirovat(5)]
        public decimal Zaklad
        {
            get
            {
                return GetMemberValue<decimal>("Zaklad", ref _Zaklad);
            }
            set
            {
                SetMemberValue<decimal>("Zaklad", value, ref _Zaklad);
            }
        }

        [AXBindable("PlatbaEET")]
        public bool PlatbaEET
        {
            get
            {
                return GetMemberValue<bool>("PlatbaEET", ref _PlatbaEET);
            }
            set
            {
                SetMemberValue<bool>("PlatbaEET", value, ref _PlatbaEET);
            }
        }

        [AXBindable("Krátit DPH §75?")]
        public bool KratitDPH
        {
            get
            {
                return GetMemberValue<bool>("KratitDPH", ref _KratitDPH);
            }
            set
            {
                SetMemberValue<bool>("KratitDPH", value, ref _KratitDPH);
            }
        }

        [AXBindable("Poměr DPH §76?")]
        public bool PomerDPH
        {
            get
            {
                return GetMemberValue<bool>("PomerDPH", ref _PomerDPH);
            }
            set
            {
                SetMemberValue<bool>("PomerDPH", value, ref _PomerDPH);
            }
        }

        #endregion
    }

    /// <summary>
    /// Supplies per-property and per-object access rights for RadekPokladnihoDokladu, which the
    /// AXProxy attribute ties to this class.
    /// </summary>
    [AXProxy(typeof(RadekPokladnihoDokladu))]
    public class RadekPokladnihoDokladuRights : AXDataRight
    {
        public RadekPokladnihoDokladuRights(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Returns Read or Write for one property of one object. Only the four VAT fields and
        /// PolozkaSalda are ever restricted, and only when data is a row.
        /// </summary>
        protected override RightEnum GetDataRightEnum(String propertyName = null, object data = null)
        {
            // When data is null or not a row, the type check fails and control falls through to
            // Write.
            if (data is RadekPokladnihoDokladu)
            {
                RadekPokladnihoDokladu radek = (RadekPokladnihoDokladu)data;
                if (propertyName == nameof(RadekPokladnihoDokladu.Zaklad) ||
                    propertyName == nameof(RadekPokladnihoDokladu.DPHOdpocet) ||
                    propertyName == nameof(RadekPokladnihoDokladu.DPHPovinnost) ||
                    propertyName == nameof(RadekPokladnihoDokladu.SkupinaDPH))
                {
                    // Example: for a row with JeDPH false, a request for "Zaklad" returns Read.
                    // After JeDPH is set to true, the same request returns Write.
                    return radek.JeDPH ? RightEnum.Write : RightEnum.Read;
                }
                else if (propertyName == nameof(RadekPokladnihoDokladu.PolozkaSalda))
                {
                    // A row marked as a ledger payment may change its ledger item. Any other row
                    // sees the item as read-only.
                    return radek.JeUhradaSalda ? RightEnum.Write : RightEnum.Read;
                }
            }

            // This is the default for all other properties, for a null propertyName, and for any
            // other data.
            return RightEnum.Write;
        }
    }
}
