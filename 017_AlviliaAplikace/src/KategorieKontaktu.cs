using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// katalog kategorií kontaktů (obasaah také systémové)
    /// </summary>
    [DataInfo("Kategorie kontaktu")]
    [Obrazek("tree")]
    [Moduly(ModulEnum.ALL)]
    public class KategorieKontaktu : DatovyObjekt
    {
        public KategorieKontaktu(Session session)
            : base(session)
        { }

        private SystemoveKategorieKontaktuEnum _SystemovaKategorie;

        private DataInfo _TypKontaktu;

        /// <summary>
        /// Název kategorie. (pokud je jiný)
        /// </summary>
        [AXBindable("Název")]
        [AXLookUp]
        public string Nazev
        {
            get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }

        string _Nazev;

        /// <summary>
        /// Kontakty, které jsou přiřazeny do této kategorie.
        /// </summary>
        [AXBindable("Kontakty")]
        [DevExpress.Xpo.Association("KontakBase-Kategorie")]
        public XPCollection<KontakBase> Kontakty
        {
            get
            {
                // Loading is switched off, so the collection does not read linked contacts from
                // the database when accessed through this property.
                var res = GetCollection<KontakBase>(nameof(Kontakty));
                res.LoadingEnabled = false;
                return res;
            }
        }

        /// <summary>
        /// Jaký klíč pro primární exteritoriální vazbu tato kategorie požaduje?
        /// </summary>
        [AXBindable("Typ kontaktu")]
        public DataInfo TypKontaktu
        {
            get
            {
                return GetMemberValue<DataInfo>(nameof(TypKontaktu), ref _TypKontaktu);
            }
            set
            {
                SetMemberValue(nameof(TypKontaktu), value, ref _TypKontaktu);
            }
        }

        /// <summary>
        /// Slouží pro systémové kategorie, které si ctí sémantiku. V aplikaci nelze provádět úpravy.
        /// </summary>
        [AXBindable("Systemová kategorie")]
        public SystemoveKategorieKontaktuEnum SystemovaKategorie
        {
            get { return GetMemberValue<SystemoveKategorieKontaktuEnum>(nameof(SystemovaKategorie), ref _SystemovaKategorie); }
            set { SetMemberValue(nameof(SystemovaKategorie), value, ref _SystemovaKategorie); }
        }
        /// <inheritdoc />
        public override string DejKratkyPopis()
        {
            // Without a name, the object's base text is shown.
            if (string.IsNullOrWhiteSpace(Nazev))
                return base.ToString();
            return Nazev;
        }
    }


}
