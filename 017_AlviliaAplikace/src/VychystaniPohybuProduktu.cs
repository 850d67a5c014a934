/*
 * Row that records picking for one PohybProduktu: a location, a quantity and an optional
 * BaleniProduktu. It is owned by the movement through the Pohyb-Vychystano association. Produkt
 * and Ocekavano are read-only values taken from the linked movement, while the other properties
 * are plain persisted fields.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Vychystání pohybu produktu")]
    public class VychystaniPohybuProduktu : DatovyObjekt
    {
        /// <summary>
        /// Passes the XPO Session to the base class only.
        /// </summary>
        public VychystaniPohybuProduktu(Session session)
            : base(session)
        {
        }
        /// <summary>
        /// Returns false for every instance of this type.
        /// </summary>
        public override bool GenerujeGUID
        {
            get
            {
                return false;
            }
        }
        private PohybProduktu _Pohyb;
        /// <summary>
        /// The association name must match the collection on PohybProduktu so that XPO pairs the
        /// two ends.
        /// </summary>
        [AXBindable("Pohyb")]
        [Association("Pohyb-Vychystano")]
        public PohybProduktu Pohyb
        {
            get
            {
                return GetMemberValue("Pohyb", ref this._Pohyb);
            }
            set
            {
                SetMemberValue("Pohyb", value, ref this._Pohyb);
            }
        }

        /// <summary>
        /// Has no setter and no backing field. The getter returns Pohyb's Produkt, or null when
        /// Pohyb is null, and PersistentAlias lets XPO queries evaluate Pohyb.Produkt directly.
        /// </summary>
        [AXBindable("Produkt")]
        [PersistentAlias("Pohyb.Produkt")]
        public Produkt Produkt
        {
            get
            {
                return Pohyb?.Produkt;
            }
        }

        /// <summary>
        /// Getter returns Pohyb.Pozadovano, and the null-coalescing operator yields 0 when Pohyb is
        /// null.
        /// </summary>
        [AXBindable("Očekáváno")]
        [PersistentAlias("Pohyb.Mnozstvi")]
        public double Ocekavano => Pohyb?.Pozadovano ?? 0;

        private UlozneMisto _Lokace;
        [AXBindable("Lokace")]
        public UlozneMisto Lokace
        {
            get
            {
                return GetMemberValue("Lokace", ref this._Lokace);
            }
            set
            {
                SetMemberValue("Lokace", value, ref this._Lokace);
            }
        }

        private double _Mnozstvi;
        /// <summary>
        /// Double quantity picked at Lokace. It is 0 when unset.
        /// </summary>
        [AXBindable("Mnozstvi")]
        public double Mnozstvi
        {
            get
            {
                return GetMemberValue("Mnozstvi", ref this._Mnozstvi);
            }
            set
            {
                SetMemberValue("Mnozstvi", value, ref this._Mnozstvi);
            }
        }

        private BaleniProduktu _Baleni;
        /// <summary>
        /// Plain reference that stays null when no BaleniProduktu is given.
        /// </summary>
        [AXBindable("Baleni")]
        public BaleniProduktu Baleni
        {
            get
            {
                return GetMemberValue("Baleni", ref this._Baleni);
            }
            set
            {
                SetMemberValue("Baleni", value, ref this._Baleni);
            }
        }

    }
}
