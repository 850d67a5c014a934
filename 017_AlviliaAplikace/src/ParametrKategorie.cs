/*
 * Join row that places one ParametrProduktu in one KategorieProduktu with an order number. Two XPO
 * associations make each side list its ParametrKategorie rows.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Parametr kategorie")]
    public class ParametrKategorie : DatovyObjekt
    {
        /// <summary>
        /// Only passes the XPO Session to the base class.
        /// </summary>
        public ParametrKategorie(Session session)
            : base(session)
        {
        }
        private ParametrProduktu _Parametr;
        /// <summary>
        /// The Parametr-Kategorie association pairs this reference with the collection of the same
        /// name on ParametrProduktu.
        /// </summary>
        [AXBindable("Parametr")]
        [Association("Parametr-Kategorie")]
        public ParametrProduktu Parametr
        {
            get
            {
                return GetMemberValue("Parametr", ref this._Parametr);
            }
            set
            {
                SetMemberValue("Parametr", value, ref this._Parametr);
            }
        }

        private KategorieProduktu _Kategorie;
        /// <summary>
        /// The Kategorie-Parametry association lets a KategorieProduktu list its parameter rows
        /// through this object.
        /// </summary>
        [AXBindable("Kategorie")]
        [Association("Kategorie-Parametry")]
        public KategorieProduktu Kategorie
        {
            get
            {
                return GetMemberValue("Kategorie", ref this._Kategorie);
            }
            set
            {
                SetMemberValue("Kategorie", value, ref this._Kategorie);
            }
        }
        private int _Poradi;
        /// <summary>
        /// An int that is 0 when unset. The Poradi attribute is given the name of the Kategorie
        /// property.
        /// </summary>
        [AXBindable("Poradi")]
        [Poradi("Kategorie")]
        public int Poradi
        {
            get
            {
                return GetMemberValue("Poradi", ref this._Poradi);
            }
            set
            {
                SetMemberValue("Poradi", value, ref this._Poradi);
            }
        }
    }
}
