/*
 * Links a Produkt with a KategorieProduktu and records the order number Poradi, each end on its
 * own association. The product is reported as the parent object. JeHlavniKategorie reads or sets
 * whether this link's category is the product's HlavniKategorie, and it stores nothing on the link
 * itself. Any property change of the link raises a change notification for the product's
 * PrvniKategorie.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Kategorie<-->subjekt - datový objekt
    /// </summary>
    [DataInfo("Kategorie<-->subjekt")]
    public class VazbaProduktKategorie : DatovyObjekt
    {
        public VazbaProduktKategorie(Session session) : base(session) { }

        private int _Poradi;
        [AXBindable("Pořadí")]
        public int Poradi
        {
            get { return GetMemberValue<int>("Poradi", ref _Poradi); }
            set { SetMemberValue<int>("Poradi", value, ref _Poradi); }
        }

        private Produkt _Produkt;
        [AXBindable("Produkt")]
        [Association("Produkt-Kategorie")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>("Produkt", ref _Produkt); }
            set { SetMemberValue<Produkt>("Produkt", value, ref _Produkt); }
        }

        private KategorieProduktu _Kategorie;
        [AXBindable("Kategorie")]
        [Association("Kategorie-Produkt")]
        public KategorieProduktu Kategorie
        {
            get { return GetMemberValue<KategorieProduktu>("Kategorie", ref _Kategorie); }
            set { SetMemberValue<KategorieProduktu>("Kategorie", value, ref _Kategorie); }
        }

        /// <summary>
        /// Returns the product as the parent; this may be null.
        /// </summary>
        public override DatovyObjekt DejNadrizenyObjekt()
        {
            return Produkt;
        }

        public override bool GenerujeGUID
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The getter compares Oids through null-conditionals. With no product or no main category,
        /// the left side is null, so the result is true only when Kategorie is also null. Setting
        /// false does nothing. Setting true makes this category the product's main one, and other
        /// links then report false.
        /// </summary>
        [AXBindable]
        [NonPersistent]
        public bool JeHlavniKategorie
        {
            get
            {
                return Produkt?.HlavniKategorie?.Oid == Kategorie?.Oid;
            }
            set
            {
                if(value && Produkt!=null && Kategorie!=null)
                {
                    Produkt.HlavniKategorie = Kategorie;
                }
            }
        }

        /// <summary>
        /// The base call runs first. Every property change, including Poradi, then tells the
        /// product that PrvniKategorie may have changed.
        /// </summary>
        protected override void OnChanged(string propertyName, object oldValue, object newValue)
        {
            base.OnChanged(propertyName, oldValue, newValue);
            Produkt?.TriggerPropertyChanged(nameof(Produkt.PrvniKategorie));
        }

        /// <summary>
        /// Returns base.ToString rather than text built from the link's members.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return base.ToString();
        }
    }
}
