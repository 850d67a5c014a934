/*
 * Holds one line of a SablonaFakturaDosla template as a persistent object built on DatovyObjekt
 * and tied to a DevExpress XPO Session. Each property keeps its value in a private backing field.
 * Every read and write goes through the base helpers GetMemberValue and SetMemberValue, which
 * receive that field by ref. The line refers back to its template through a named XPO association.
 * It also carries a product, text, quantity, unit, price, amount and several accounting
 * references, all stored side by side with no calculation between them.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona řádek faktury došlé")]
    public class SablonaRadekFakturyDosle : DatovyObjekt
    {
        /// <summary>
        /// The Session is handed unchanged to the DatovyObjekt base constructor; this class adds no
        /// set-up of its own, so every backing field starts at its language default.
        /// </summary>
        public SablonaRadekFakturyDosle(Session session) : base(session) { }

        /// <summary>
        /// Backing field used only by the property below. Assigning it directly would bypass
        /// SetMemberValue and whatever the base class does there.
        /// </summary>
        SablonaFakturaDosla _Sablona;
        /// <summary>
        /// XPO pairs this reference with the collection on the template side by matching the
        /// association string, so both ends must carry exactly "SablonaFD-RadkySablonyFD"; renaming
        /// only one end breaks the pairing.
        /// </summary>
        [Association("SablonaFD-RadkySablonyFD"), AXBindable(nazev: "Šablona")]
        public SablonaFakturaDosla Sablona
        {
            get
            {
                return GetMemberValue(ref _Sablona);
            }
            set
            {
                SetMemberValue(value, ref _Sablona);
            }
        }

        Produkt _Produkt;
        [AXBindable(nazev: "Produkt")]
        public Produkt Produkt
        {
            get
            {
                return GetMemberValue(ref _Produkt);
            }
            set
            {
                SetMemberValue(value, ref _Produkt);
            }
        }

        string _Text;
        [AXBindable(nazev: "Text")]
        public string Text
        {
            get
            {
                return GetMemberValue(ref _Text);
            }
            set
            {
                SetMemberValue(value, ref _Text);
            }
        }

        /// <summary>
        /// The quantity is a float with about seven significant digits, so 12345.678 is stored as
        /// 12345.677734375. Multiplying it by the decimal Cena needs an explicit cast, because C#
        /// has no implicit conversion between float and decimal.
        /// </summary>
        float _Mnozstvi;
        [AXBindable(nazev: "Množství")]
        public float Mnozstvi
        {
            get
            {
                return GetMemberValue(ref _Mnozstvi);
            }
            set
            {
                SetMemberValue(value, ref _Mnozstvi);
            }
        }

        Jednotka _Jednotka;
        [AXBindable(nazev: "Jednotka")]
        public Jednotka Jednotka
        {
            get
            {
                return GetMemberValue(ref _Jednotka);
            }
            set
            {
                SetMemberValue(value, ref _Jednotka);
            }
        }

        /// <summary>
        /// Cena and Castka (next) are separate stored decimals. Nothing in this class derives
        /// Castka from Mnozstvi and Cena, so whoever fills the line must keep them consistent.
        /// </summary>
        decimal _Cena;
        [AXBindable(nazev: "Cena")]
        public decimal Cena
        {
            get
            {
                return GetMemberValue(ref _Cena);
            }
            set
            {
                SetMemberValue(value, ref _Cena);
            }
        }

        decimal _Castka;
        [AXBindable(nazev: "Částka")]
        public decimal Castka
        {
            get
            {
                return GetMemberValue(ref _Castka);
            }
            set
            {
                SetMemberValue(value, ref _Castka);
            }
        }

        /// <summary>
        /// Reference to another persistent object; an unset reference stays null, and nothing here
        /// checks that it is filled.
        /// </summary>
        Ucet _Ucet;
        [AXBindable(nazev: "Účet")]
        public Ucet Ucet
        {
            get
            {
                return GetMemberValue(ref _Ucet);
            }
            set
            {
                SetMemberValue(value, ref _Ucet);
            }
        }

        /// <summary>
        /// Unlike the other properties, the name passed to AXBindable here is the identifier itself
        /// rather than a spelled-out label.
        /// </summary>
        SkupinaDPH _SkupinaDPH;
        [AXBindable(nazev: "SkupinaDPH")]
        public SkupinaDPH SkupinaDPH
        {
            get
            {
                return GetMemberValue(ref _SkupinaDPH);
            }
            set
            {
                SetMemberValue(value, ref _SkupinaDPH);
            }
        }

        /// <summary>
        /// Stredisko, Cinnost and Zakazka follow the same pattern: independent nullable references
        /// that the line simply carries.
        /// </summary>
        Stredisko _Stredisko;
        [AXBindable(nazev: "Středisko")]
        public Stredisko Stredisko
        {
            get
            {
                return GetMemberValue(ref _Stredisko);
            }
            set
            {
                SetMemberValue(value, ref _Stredisko);
            }
        }

        Cinnost _Cinnost;
        [AXBindable(nazev: "Činnost")]
        public Cinnost Cinnost
        {
            get
            {
                return GetMemberValue(ref _Cinnost);
            }
            set
            {
                SetMemberValue(value, ref _Cinnost);
            }
        }

        Zakazka _Zakazka;
        [AXBindable(nazev: "Zakázka")]
        public Zakazka Zakazka
        {
            get
            {
                return GetMemberValue(ref _Zakazka);
            }
            set
            {
                SetMemberValue(value, ref _Zakazka);
            }
        }
    }
}
