/*
 * Line that lists another Produkt used as packaging for a Produkt, with a fractional quantity. The
 * owning product is linked by an XPO association and the packaging product by a plain reference.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Obal produktu")]
    public class ObalProduktu : DatovyObjekt
    {
        /// <summary>
        /// Forwards the XPO Session to the base class only.
        /// </summary>
        public ObalProduktu(Session session)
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
        private Produkt _Produkt;
        /// <summary>
        /// The Produkt-Obaly association pairs this reference with the matching collection on
        /// Produkt.
        /// </summary>
        [Association("Produkt-Obaly")]
        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get
            {
                return GetMemberValue("Produkt", ref this._Produkt);
            }
            set
            {
                SetMemberValue("Produkt", value, ref this._Produkt);
            }
        }

        private Produkt _Obal;
        /// <summary>
        /// Also a Produkt, but with no Association, so this reference does not appear in Produkt's
        /// Obaly collection.
        /// </summary>
        [AXBindable("Obal")]
        public Produkt Obal
        {
            get
            {
                return GetMemberValue("Obal", ref this._Obal);
            }
            set
            {
                SetMemberValue("Obal", value, ref this._Obal);
            }
        }


        private double _Mnozstvi;
        /// <summary>
        /// Double quantity that defaults to 0.
        /// </summary>
        [AXBindable("Množství")]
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

        /// <summary>
        /// Uses whatever Produkt's ToString returns. Obal?.Kod yields empty text when Obal is null,
        /// giving the product text followed by a trailing space.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Produkt} {Obal?.Kod}";
        }
    }
}
