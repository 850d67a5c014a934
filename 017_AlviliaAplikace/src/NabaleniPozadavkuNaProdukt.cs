/*
 * Row that assigns a quantity of one PozadavekNaProdukt to an UlozneMisto, optionally with a
 * BaleniProduktu. It belongs to its request through an XPO association, and its properties are
 * plain persisted fields with no logic.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Nabalení požadavku na produkt")]
    public class NabaleniPozadavkuNaProdukt : DatovyObjekt
    {
        /// <summary>
        /// Only forwards the XPO Session to the base class.
        /// </summary>
        public NabaleniPozadavkuNaProdukt(Session session)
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
        private PozadavekNaProdukt _Pozadavek;
        /// <summary>
        /// The association name must equal the one on the collection in PozadavekNaProdukt.
        /// Otherwise XPO cannot pair this reference with that collection.
        /// </summary>
        [AXBindable("Pozadavek")]
        [Association("PozadavekNaProdukt-NabelenoNaLokace")]
        public PozadavekNaProdukt Pozadavek
        {
            get
            {
                return GetMemberValue("Pozadavek", ref this._Pozadavek);
            }
            set
            {
                SetMemberValue("Pozadavek", value, ref this._Pozadavek);
            }
        }

        private UlozneMisto _Lokace;
        /// <summary>
        /// Plain reference to an UlozneMisto with no Association, so the location keeps no list of
        /// these rows.
        /// </summary>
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
        /// A double, so fractional quantities are allowed. It is 0 when unset.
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
        /// Plain reference that may stay null when no BaleniProduktu is chosen.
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
