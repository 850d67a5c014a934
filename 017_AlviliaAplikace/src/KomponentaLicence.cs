/*
 * Persists one component entry of a user licence. XPO links it to its LicenceUzivatele through the
 * "Licence-Komponenty" association, and it records the component type, URL, version, platform, an
 * optional database and a note. All values go through the base class's GetMemberValue and
 * SetMemberValue helpers.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Komponenta licence")]
    public class KomponentaLicence : DatovyObjekt
    {
        public KomponentaLicence(Session session) : base(session) { }

        [AXBindable("Licence")]
        [Association("Licence-Komponenty")]
        public LicenceUzivatele Licence
        {
            get
            {
                return GetMemberValue<LicenceUzivatele>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

        [AXBindable("Typ komponenty")]
        public KomponetaAplikaceEnum Typ
        {
            get
            {
                return GetMemberValue<KomponetaAplikaceEnum>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

        [AXBindable("URL")]
        public string Url
        {
            get
            {
                return GetMemberValue<string>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

        [AXBindable("Verze")]
        public string Verze
        {
            get
            {
                return GetMemberValue<string>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

        [AXBindable("Platforma")]
        public PlatformaEnum Platforma
        {
            get
            {
                return GetMemberValue<PlatformaEnum>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

        [AXBindable("Databáze")]
        public DatabaseLicence Database
        {
            get
            {
                return GetMemberValue<DatabaseLicence>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

        [AXBindable("Poznámka")]
        public string Poznamka
        {
            get
            {
                return GetMemberValue<string>();
            }
            set
            {
                SetMemberValue(value);
            }
        }
    }
}
