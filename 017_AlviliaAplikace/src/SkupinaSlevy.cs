/*
 * Code-list record for a group that collects products through the "SkupinaSlevy-Produkty"
 * association. It holds a code of at most five characters, a name and the flag NabizetVSubjektu. A
 * static Fields object, created on first use, supplies OperandProperty operands for Kod and Nazev,
 * so criteria can be built without writing member names as strings.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Skupina slevy při nákupu - datový objekt
    /// </summary>
    [DataInfo("Skupina slevy")]
    [Ciselnik]
    public class SkupinaSlevy : DatovyObjekt
    {
        public SkupinaSlevy(Session session) : base(session) { }

        /// <summary>
        /// Size(5) sets the stored column length to five characters. Indexed adds a non-unique
        /// index.
        /// </summary>
        private string _Kod;
        /// <summary>
        /// Kód prodejní skupiny
        /// </summary>
        [AXBindable("Skupina")]
        [Size(5)]
        [Indexed]
        [MainDisplay]
        public string Kod
        {
            get { return GetMemberValue<string>("Kod", ref _Kod); }
            set { SetMemberValue<string>("Kod", value, ref _Kod); }
        }

        private string _Nazev;
        /// <summary>
        /// Název prodejní skupiny
        /// </summary>
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev", ref _Nazev); }
            set { SetMemberValue<string>("Nazev", value, ref _Nazev); }
        }

        private bool _NabizetVSubjektu;
        [AXBindable("Nabízet v opravách subjektů")]
        public bool NabizetVSubjektu
        {
            get { return GetMemberValue<bool>("NabizetVSubjektu", ref _NabizetVSubjektu); }
            set { SetMemberValue<bool>("NabizetVSubjektu", value, ref _NabizetVSubjektu); }
        }

        /// <summary>
        /// Read-only property; the collection itself is fetched by GetCollection under the
        /// association's member name and changed through its own add and remove.
        /// </summary>
        [AXBindable("Produkty")]
        [Association("SkupinaSlevy-Produkty")]
        public XPCollection<Produkt> Produkty
        {
            get { return GetCollection<Produkt>("Produkty"); }
        }

        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Kod, Nazev);
        }

        /// <summary>
        /// Created lazily on first read of Fields and reused after that.
        /// </summary>
        private static FieldsClass _Fields;
        /// <summary>
        /// new hides the base Fields, so SkupinaSlevy.Fields returns operands that include Kod and
        /// Nazev.
        /// </summary>
        public static new FieldsClass Fields
        {
            get
            {
                if (ReferenceEquals(_Fields, null))
                    _Fields = new FieldsClass();
                return _Fields;
            }
        }

        /// <summary>
        /// The propertyName constructor builds a nested instance whose GetNestedName prefixes
        /// member paths; for example, a nested "Skupina" instance yields "Skupina.Kod".
        /// </summary>
        public new class FieldsClass : PersistentBase.FieldsClass
        {
            public FieldsClass() { }

            public FieldsClass(string propertyName) : base(propertyName) { }

            /// <summary>
            /// A fresh OperandProperty is built on each read.
            /// </summary>
            public OperandProperty Kod
            {
                get { return new OperandProperty(GetNestedName("Kod")); }
            }

            public OperandProperty Nazev
            {
                get { return new OperandProperty(GetNestedName("Nazev")); }
            }
        }
    }
}
