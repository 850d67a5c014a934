/*
 * Base class for contact details attached to one VazbaOsoby, giving them a note, a default flag, a
 * grid helper for the subject and a category collection. System categories in that collection
 * choose which contact fills a named slot on the Vazba, such as Sidlo, Email or Web. Adding one,
 * through PridejSystemovouKategorii or directly, fires the collection handler, which calls
 * AktualizujSystemovouKategorii to remove the same category from other contacts of the same type
 * and point the slot at this contact. Removing a delivery or correspondence address category
 * clears that slot, and deletion removes all categories first.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Kontakt")]
    public class KontakBase : DatovyObjekt
    {
        public KontakBase(Session session) : base(session) { }

        #region GUID

        /// <summary>
        /// Contacts report that they do not generate a GUID.
        /// </summary>
        public override bool GenerujeGUID
        {
            get
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Nadřízený objet, typicky kvůli souhrnnému práv2
        /// </summary>
        public override DatovyObjekt DejNadrizenyObjekt()
        {
            // The parent object is the owning Vazba, or null when the contact is not linked.
            return Vazba;
        }


        VazbaOsoby? _Vazba;
        /// <summary>
        /// Na koho se kontakt vztahuje, v éře, když platilo, že každý kontaktní údaj patřil jedné osobě navíc, tato proměnná by se jmenovala KontObjekt.
        /// </summary>
        [AXBindable(nameof(Vazba)), Association("Vazba-Kontakty")]
        [NeKopirovat]
        public VazbaOsoby? Vazba
        {
            get { return GetMemberValue(ref _Vazba); }
            set { SetMemberValue(value, ref _Vazba); }
        }

        /// <summary>
        /// Free member, který ukazuje na Subjekt VazbaOsoby.Podsubjekt. Slouží pouze pro orientaci v gridu
        /// </summary>
        [AXBindable("Na koho"), PersistentAlias("Vazba.Podsubjekt")]
        public Subjekt? NaKoho
        {
            get { return AXEvaluateAlias<Subjekt>(); }
            set
            {
                // Setting a subject picks the first of its Vazby marked Vychozi, or null if there
                // is none. A null value is ignored, and the getter reads Vazba.Podsubjekt.
                if (value != null)
                    Vazba = value.Vazby.FirstOrDefault(x => x.Vychozi);
            }
        }

        string? _Poznamka;
        [AXBindable("Poznámka"), Size(SizeAttribute.Unlimited)]
        public string? Poznamka
        {
            get { return GetMemberValue(ref _Poznamka); }
            set { SetMemberValue(value, ref _Poznamka); }
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }



        [AXBindable("Kategorie"), Association("KontakBase-Kategorie")]
        public XPCollection<KategorieKontaktu> Kategorie
        {
            get {
                XPCollection<KategorieKontaktu> kat = GetCollection<KategorieKontaktu>(nameof(Kategorie));
                // The handler is attached once to the collection; this keeps owner fields
                // in sync when categories are added or removed.
                kat.CollectionChanged -= KontakBase_CollectionChanged;
                kat.CollectionChanged += KontakBase_CollectionChanged;
                return kat;
            }
        }

        /// <summary>
        /// User categories are ignored. Adding any other system category updates the owner's slot.
        /// Removing one only clears DodaciAdresa or KorespondencniAdresa, so other slots such as
        /// Sidlo keep pointing at this contact.
        /// </summary>
        private void KontakBase_CollectionChanged(object sender, XPCollectionChangedEventArgs e)
        {
            if (e.ChangedObject is KategorieKontaktu kk)
            {
                SystemoveKategorieKontaktuEnum kategorie = kk.SystemovaKategorie;

                if (kategorie != SystemoveKategorieKontaktuEnum.Uživatelská_kategorie)
                {
                    if (e.CollectionChangedType == XPCollectionChangedType.AfterAdd)
                        AktualizujSystemovouKategorii(kategorie);
                    if (e.CollectionChangedType == XPCollectionChangedType.AfterRemove)
                        if (kategorie == SystemoveKategorieKontaktuEnum.Dodací_adresa || kategorie == SystemoveKategorieKontaktuEnum.Korespondencní_adresa)
                        {
                            if (kategorie == SystemoveKategorieKontaktuEnum.Dodací_adresa)
                                Vazba.DodaciAdresa = null;
                            if (kategorie == SystemoveKategorieKontaktuEnum.Korespondencní_adresa)
                                Vazba.KorespondencniAdresa = null;
                        }
                }
            }
        }

        /// <summary>
        /// checks if contact's system category bool is set, and sets it correctly
        /// </summary>
        public void AktualizujSystemovouKategorii(SystemoveKategorieKontaktuEnum k)
        {
            // Nothing happens without a Vazba, or for a category the switch does not list, such as
            // Uživatelská_kategorie.
            if (Vazba != null)
            {
                // zjistim typ kontaktu
                System.Type? typKontaktu = null;

                switch (k)
                {
                    case SystemoveKategorieKontaktuEnum.Sídlo:
                        typKontaktu = typeof(PostovniAdresa);
                        break;
                    case SystemoveKategorieKontaktuEnum.Dodací_adresa:
                        typKontaktu = typeof(PostovniAdresa);
                        break;
                    case SystemoveKategorieKontaktuEnum.Korespondencní_adresa:
                        typKontaktu = typeof(PostovniAdresa);
                        break;
                    case SystemoveKategorieKontaktuEnum.Telefon_1:
                        typKontaktu = typeof(Telefon);
                        break;
                    case SystemoveKategorieKontaktuEnum.Email:
                        typKontaktu = typeof(ElektronickaAdresa);
                        break;
                    case SystemoveKategorieKontaktuEnum.Fakturacni_email:
                        typKontaktu = typeof(ElektronickaAdresa);
                        break;
                    case SystemoveKategorieKontaktuEnum.Telefon_2:
                        typKontaktu = typeof(Telefon);
                        break;
                    case SystemoveKategorieKontaktuEnum.Www:
                        typKontaktu = typeof(WebovaStranka);
                        break;
                }

                // Only contacts of exactly the mapped type, compared with GetType, lose the
                // category, and reading kon.Kategorie attaches their handler.
                if (typKontaktu != null)
                {
                    // ty systemove kategorie nastavene na stejnem typu objektu se odnastavi
                    foreach (KontakBase kon in Vazba.Kontakty.Where(x => x != null && x.GetType() == typKontaktu))
                        if (kon != this)
                            if (kon.Kategorie.Any(x => x.SystemovaKategorie == k))
                                kon.OdeberSystemovouKategorii(k);

                    // The slot is assigned after the loop because removing a delivery or
                    // correspondence category from another contact fires that contact's handler,
                    // which nulls the same slot on the shared Vazba. The as-cast yields null when
                    // this contact is not of the mapped type.
                    switch (k)
                    {
                        case SystemoveKategorieKontaktuEnum.Sídlo:
                            Vazba.Sidlo = this as PostovniAdresa;
                            break;
                        case SystemoveKategorieKontaktuEnum.Dodací_adresa:
                            Vazba.DodaciAdresa = this as PostovniAdresa;
                            break;
                        case SystemoveKategorieKontaktuEnum.Korespondencní_adresa:
                            Vazba.KorespondencniAdresa = this as PostovniAdresa;
                            break;
                        case SystemoveKategorieKontaktuEnum.Telefon_1:
                            Vazba.Telefon1 = this as Telefon;
                            break;
                        case SystemoveKategorieKontaktuEnum.Email:
                            Vazba.Email = this as ElektronickaAdresa;
                            break;
                        case SystemoveKategorieKontaktuEnum.Fakturacni_email:
                            Vazba.FakturacniEmail = this as ElektronickaAdresa;
                            break;
                        case SystemoveKategorieKontaktuEnum.Telefon_2:
                            Vazba.Telefon2 = this as Telefon;
                            break;
                        case SystemoveKategorieKontaktuEnum.Www:
                            Vazba.Web = this as WebovaStranka;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Přidání systémové kategorie do kolekce kategorií kontaktu
        /// </summary>
        public void PridejSystemovouKategorii(SystemoveKategorieKontaktuEnum kategorie)
        {
            // Skips a category that is already present, and does nothing when no KategorieKontaktu
            // record carries that system category.
            if (!Kategorie.Any(x => x.SystemovaKategorie == kategorie))
            {
                KategorieKontaktu? kk = Session.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == kategorie);
                if (kk != null)
                {
                    Kategorie.Add(kk);
                    // Add fires the collection handler first. The change event raised afterwards
                    // reports SystemovaKategorie and carries the enum value, not the category
                    // object, as the changed object.
                    OnObjectChanged(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.PropertyChanged, nameof(KategorieKontaktu.SystemovaKategorie),
                                                                        new XPCollectionChangedEventArgs(XPCollectionChangedType.AfterAdd, kategorie)));
                }
            }
        }

        /// <summary>
        /// Odebrání systémové kategorie z kolekce kategorií kontaktu
        /// </summary>
        public void OdeberSystemovouKategorii(SystemoveKategorieKontaktuEnum kategorie)
        {
            // Removes only the first matching category. The handler then clears the delivery or
            // correspondence slot when that category is involved.
            KategorieKontaktu? kk = Kategorie.FirstOrDefault(x => x.SystemovaKategorie == kategorie);
            if (kk != null)
            {
                Kategorie.Remove(kk);
                OnObjectChanged(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.PropertyChanged, nameof(KategorieKontaktu.SystemovaKategorie),
                                                                    new XPCollectionChangedEventArgs(XPCollectionChangedType.AfterRemove, kategorie)));
            }
        }

        protected override void OnDeleting()
        {
            // ToList takes a snapshot because Remove changes the collection, and each removal runs
            // the handler before the base deletion.
            foreach (var k in Kategorie.ToList())
                Kategorie.Remove(k);

            base.OnDeleting();
        }

        /// <summary>
        /// This is the contact's own default flag; NaKoho relies on the Vychozi flag of VazbaOsoby,
        /// not on this one.
        /// </summary>
        bool _Vychozi = false;
        /// <summary>
        /// Označení zda je kontakt výchozí na daný charakter podsubjektu
        /// </summary>
        [AXBindable(nameof(Vychozi))]
        public bool Vychozi
        {
            get { return GetMemberValue(ref _Vychozi); }
            set { SetMemberValue(value, ref _Vychozi); }
        }
    }
}
