/*
 * Represents a code-list activity with a code, a name and an association to allowed cost centres.
 * It also lazily resolves the Oid of the activity whose code matches a configured setting, and
 * caches that Oid in a static field shared by all instances.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Činnost"), Ciselnik]
    public class Cinnost : DatovyObjekt
    {
        /// <summary>
        /// A negative value means the Oid is not yet resolved; the getter replaces it once a lookup
        /// runs.
        /// </summary>
        private static int _OidRezijniCinnost = -1;
        public static int OidRezijniCinnost
        {
            get
            {
                // While the setting is blank, the field stays -1 and every get re-reads the
                // setting. If no activity has that code, FirstOrDefault yields 0, which is cached
                // and never looked up again.
                if (_OidRezijniCinnost < 0)
                {
                    string kodCinnosti = SupervisorKlasikCore.Nastaveni.CinnostPodnikovaRezie;
                    if (!string.IsNullOrWhiteSpace(kodCinnosti))
                    {
                        using (Session ss = SupervisorCore.GetSession())
                            _OidRezijniCinnost = (from x in ss.Query<Cinnost>() where x.Kod == kodCinnosti select x.Oid).FirstOrDefault();
                    }
                }
                return _OidRezijniCinnost;
            }
        }

        public Cinnost(Session session)
            : base(session)
        {

        }

        private string _Nazev;
        private string _Kod;
        [AXBindable("Kód"), MainDisplay, DevExpress.Xpo.Indexed()]
        public string Kod
        {
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }

        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }

        [AXBindable("Přípustná střediska"), Association("Vazby-Cinnost")]
        public XPCollection<VazbaStrediskoCinnost> PripustnaStrediska
        {
            get { return GetCollection<VazbaStrediskoCinnost>(nameof(PripustnaStrediska)); }
        }

        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Kod, Nazev);
        }
    }
}
