/*
 * Persistent tree of subject categories. Each category has an optional parent and a collection of
 * children, joined through one association. Its links to subjects are held as
 * VazbaSubjektKategorie records. CelyNazev walks up the parent chain to build the full path, which
 * serves as both the short and the long description. Deleting a category deletes its subject
 * links, and saving it also saves each child. The static Fields object supplies typed criteria
 * operands for querying by name, parent, links and children.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using static Alvilia.Aplikace.Nabidka;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Kategorie subjektů pro organizaci. např. Stavební firmy, VIP,..
    /// </summary>
    [DataInfo("Kategorie subjektu")]
    [Obrazek("tree")]
    public class KategorieSubjektu : DatovyObjekt
    {
        public KategorieSubjektu(Session session)
            : base(session)
        { }

        #region Članske property
        /// <summary>
        /// Pořadí kategorie u stejné nadkategorie.
        /// </summary>
        [AXBindable("Poradi")]
        public int Poradi
        {
            get { return GetMemberValue<int>(nameof(Poradi), ref _Poradi); }
            set { SetMemberValue(nameof(Poradi), value, ref _Poradi); }
        }
        private int _Poradi;

        /// <summary>
        /// Název kategorie. 
        /// </summary>
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }
        string _Nazev;

        /// <summary>
        /// Nadkategorie. Alt + šipka vpravo pro zúžení seznamu obsahu firem na zadané nadkategorii.
        /// </summary>
        [AXBindable("Nadkategorie")]
        [Association("KategorieSubjektu-Children")]
        [AXTree(AXTreeAttribute.TreeMappingEnum.ParentGiver)]
        public KategorieSubjektu Parent
        {
            // Parent and Children carry the same association name, so they are the two ends of one
            // parent-to-children relation.
            get { return GetMemberValue<KategorieSubjektu>(nameof(Parent), ref _Parent); }
            set { SetMemberValue(nameof(Parent), value, ref _Parent); }
        }
        KategorieSubjektu _Parent;

        /// <summary>
        /// Seznam firem spadajících do této katgorie.
        /// </summary>
        [AXBindable("Subjekty")]
        [Association("KategorieSubjektu-VazbyNaSubjekt")]
        public XPCollection<VazbaSubjektKategorie> VazbyNaSubjekt => GetCollection<VazbaSubjektKategorie>(nameof(VazbyNaSubjekt));

        /// <summary>
        /// Podkategorie této kategorie.
        /// </summary>
        [AXBindable("Podkategorie")]
        [Association("KategorieSubjektu-Children")]
        [AXTree(AXTreeAttribute.TreeMappingEnum.CollectionGiver)]
        public XPCollection<KategorieSubjektu> Children => GetCollection<KategorieSubjektu>(nameof(Children));

        /// <summary>
        /// Plná cesta ze stromu kategorií k této kategorii.
        /// </summary>
        [NonPersistent]
        public string CelyNazev
        {
            get
            {
                // A null name counts as empty, so an unnamed child of "Stavby" shows as "Stavby -
                // ".
                string nazev = "";
                if (Nazev != null)
                    nazev = Nazev;
                if (Parent == null)
                    return nazev;
                // Recursion builds the path from the root down. Root "Firmy", child "Stavební" and
                // grandchild "VIP" give "Firmy - Stavební - VIP".
                return $"{Parent.CelyNazev} - {nazev}";
            }
        }

        /// <inheritdoc />
        protected override void OnDeleting()
        {
            base.OnDeleting();
            // Only the link records to subjects are deleted in this step; the subjects themselves
            // are not touched here.
            Session.Delete(VazbyNaSubjekt);
        }

        /// <inheritdoc />
        protected override void OnSaving()
        {
            base.OnSaving();
            // Saving cascades down the tree, because each child's own OnSaving saves its children
            // in turn.
            foreach (var item in Children)
            {
                item.Save();
            }
        }

        /// <inheritdoc />
        public override string DejKratkyPopis()
        {
            return CelyNazev;
        }

        /// <inheritdoc />
        public override string DejDlouhyPopis()
        {
            return CelyNazev;
        }
        #endregion

        /// <inheritdoc />
        public void SetParent(IAXDataDescription parent)
        {
            // Anything that is not a KategorieSubjektu, including null, clears the parent.
            Parent = parent as KategorieSubjektu;
        }

        /// <inheritdoc />
        public IAXDataDescription GetParent()
        {
            return Parent;
        }

        private static FieldsClass _Fields;

        /// <summary>
        /// Zajišťuje typovanou vazbu pro LINQ
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                // Created on first access and then reused by every later caller.
                if (_Fields == null)
                {
                    _Fields = new FieldsClass();
                }
                return _Fields;
            }
        }

        /// <summary>
        /// Třída pro typované diferenciální dotazování nad atributy osoby
        /// </summary>
        public class FieldsClass : PersistentBase.FieldsClass
        {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            /// <summary>
            /// Each operand path is built by GetNestedName from the property name given to the
            /// constructor, so Fields.Parent.Nazev addresses the parent's name.
            /// </summary>
            public OperandProperty Nazev { get { return new OperandProperty(GetNestedName(nameof(Nazev)));  } }
            /// <summary>
            /// Returns a nested FieldsClass rather than an operand, so criteria can continue into
            /// the parent's own members.
            /// </summary>
            public KategorieSubjektu.FieldsClass Parent { get { return new KategorieSubjektu.FieldsClass(GetNestedName(nameof(Parent))); } }
            public OperandProperty VazbyNaSubjekt { get { return new OperandProperty(GetNestedName(nameof(VazbyNaSubjekt)));  } }
            public OperandProperty Children { get { return new OperandProperty(GetNestedName(nameof(Children))); } }
            
        }
    }
}
