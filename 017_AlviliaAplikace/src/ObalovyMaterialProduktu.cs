/*
 * Line linking a Produkt to one ObalovyMaterial with a fractional quantity, owned by the product
 * through the Produkt-ObalovyMaterial association.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Packing material of a product and its quantity
    /// </summary>
    [DataInfo("Obalový materiál produktu")]
    public class ObalovyMaterialProduktu : DatovyObjekt
    {
        /// <summary>
        /// Passes the XPO Session to the base class and sets no defaults.
        /// </summary>
        public ObalovyMaterialProduktu(Session session) : base(session)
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
        /// The association name must match the collection on Produkt so that XPO keeps this
        /// reference and that collection paired.
        /// </summary>
        [AXBindable("Produkt")]
        [Association("Produkt-ObalovyMaterial")]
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

        private ObalovyMaterial _ObalovyMaterial;
        /// <summary>
        /// Plain reference to the code-list entry, with no Association.
        /// </summary>
        [AXBindable("Obalový material")]
        public ObalovyMaterial ObalovyMaterial
        {
            get
            {
                return GetMemberValue("ObalovyMaterial", ref this._ObalovyMaterial);
            }
            set
            {
                SetMemberValue("ObalovyMaterial", value, ref this._ObalovyMaterial);
            }
        }

        private double _Mnozstvi;
        /// <summary>
        /// Double, so fractional amounts per product can be stored. It is 0 when unset.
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
        /// Interpolates both references through their ToString. A null reference becomes empty
        /// text, leaving only the separating space around the other value.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Produkt} {ObalovyMaterial}";
        }
    }
}
