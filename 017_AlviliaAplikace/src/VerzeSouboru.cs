/*
 * Stores one version of a Soubor file as a persistent row: its hash, version number, upload
 * details, position, file timestamps, size and error text, linked to the Soubor through the
 * Soubor-Verze association. The displayed name is computed from the parent Soubor and depends on
 * whether this row is the Soubor's current version. The two Stahnout overloads fetch the content
 * through DokumentyHelperCore.Implementace; one returns the stream, and the other writes it into a
 * directory under that computed name. VychoziUlohaAttribute resolves a task by name when its Uloha
 * is read, and VynutitSpusteniLogikyAttribute is an empty marker.
 */
using System;
using System.IO;
using DevExpress.Xpo;
using System.Threading.Tasks;
using Torravio.Framework;

namespace Alvilia.Aplikace
{

    [DataInfo("Verze souboru")]
    public class VerzeSouboru : DatovyObjekt
    {
        public VerzeSouboru(Session session)
            : base(session)
        {
        }
        string _Hash;

        [Torravio.Framework.AXBindable("Hash")]
        public string Hash
        {
            get
            {
                return GetMemberValue<string>("Hash", ref _Hash);
            }
            set
            {
                SetMemberValue<string>("Hash", value, ref _Hash);
            }
        }
        int _Poradi;

        /// <summary>
        /// Poradi is the version number. It is shown under the caption Verze and appears in the
        /// name of every version that is not current.
        /// </summary>
        [Torravio.Framework.AXBindable("Verze")]
        public int Poradi
        {
            get
            {
                return GetMemberValue<int>("Poradi", ref _Poradi);
            }
            set
            {
                SetMemberValue<int>("Poradi", value, ref _Poradi);
            }
        }

        string _MacUzivateleNahravani;

        [Torravio.Framework.AXBindable("MacUzivateleNahravani")]
        public string MacUzivateleNahravani
        {
            get
            {
                return GetMemberValue<string>("MacUzivateleNahravani", ref _MacUzivateleNahravani);
            }
            set
            {
                SetMemberValue<string>("MacUzivateleNahravani", value, ref _MacUzivateleNahravani);
            }
        }

        string _LokalniNahravanySoubor;

        [Torravio.Framework.AXBindable("LokalniNahravanySoubor")]
        [Size(-1)]
        public string LokalniNahravanySoubor
        {
            get
            {
                return GetMemberValue<string>("LokalniNahravanySoubor", ref _LokalniNahravanySoubor);
            }
            set
            {
                SetMemberValue<string>("LokalniNahravanySoubor", value, ref _LokalniNahravanySoubor);
            }
        }

		DateTime _Datum;

		[Torravio.Framework.AXBindable("Datum")]
        public DateTime Datum
        {
            get
            {
                return GetMemberValue<DateTime>("Datum", ref _Datum);
            }
            set
            {
                SetMemberValue<DateTime>("Datum", value, ref _Datum);
            }
        }

        string _Url;

        [Torravio.Framework.AXBindable("Url")]
		[Size(-1)]
        public string Url
        {
            get
            {
                return GetMemberValue<string>("Url", ref _Url);
            }
            set
            {
                SetMemberValue<string>("Url", value, ref _Url);
            }
        }

        Soubor _Soubor;

        [Torravio.Framework.AXBindable("Soubor")]
        [Association("Soubor-Verze")]
        public Alvilia.Aplikace.Soubor Soubor
        {
            get
            {
                return GetMemberValue<Alvilia.Aplikace.Soubor>("Soubor", ref _Soubor);
            }
            set
            {
                SetMemberValue<Alvilia.Aplikace.Soubor>("Soubor", value, ref _Soubor);
            }
        }

        double _Latitude;

        [Torravio.Framework.AXBindable("Latitude")]
        public double Latitude
        {
            get
            {
                return GetMemberValue<double>("Latitude", ref _Latitude);
            }
            set
            {
                SetMemberValue<double>("Latitude", value, ref _Latitude);
            }
        }

        double _Longitude;

        [Torravio.Framework.AXBindable("Longitude")]
        public double Longitude
        {
            get
            {
                return GetMemberValue<double>("Longitude", ref _Longitude);
            }
            set
            {
                SetMemberValue<double>("Longitude", value, ref _Longitude);
            }
        }

        /// <summary>
        /// This is nullable, unlike Datum, so a version can be stored without the file's own
        /// creation or last-modification time.
        /// </summary>
        DateTime? _DatumVytvoreniSouboru;

        [Torravio.Framework.AXBindable("DatumVytvoreniSouboru")]
        public DateTime? DatumVytvoreniSouboru
        {
            get
            {
                return GetMemberValue<DateTime?>("DatumVytvoreniSouboru", ref _DatumVytvoreniSouboru);
            }
            set
            {
                SetMemberValue<DateTime?>("DatumVytvoreniSouboru", value, ref _DatumVytvoreniSouboru);
            }
        }

        DateTime? _DatumPoslUpravySouboru;

        [Torravio.Framework.AXBindable("DatumPoslUpravySouboru")]
        public DateTime? DatumPoslUpravySouboru
        {
            get
            {
                return GetMemberValue<DateTime?>("DatumPoslUpravySouboru", ref _DatumPoslUpravySouboru);
            }
            set
            {
                SetMemberValue<DateTime?>("DatumPoslUpravySouboru", value, ref _DatumPoslUpravySouboru);
            }
        }

        long _Velikost;

        [Torravio.Framework.AXBindable("Velikost")]
        public long Velikost
        {
            get
            {
                return GetMemberValue<long>("Velikost", ref _Velikost);
            }
            set
            {
                SetMemberValue<long>("Velikost", value, ref _Velikost);
            }
        }

        /// <summary>
        /// The current version takes the Soubor's CelyNazev. Any other version is named
        /// Nazev_Poradi.Pripona; for example, Nazev "plan", Poradi 3 and Pripona "pdf" give
        /// "plan_3.pdf".
        /// </summary>
        [PersistentAlias("Iif(JeAktualniVerze, Soubor.CelyNazev, (Soubor.Nazev + '_' + ToStr(Poradi) + '.' + Soubor.Pripona))")]
        [Torravio.Framework.AXBindable("Název")]
        public string Nazev
        {
            get
            {
                return AXEvaluateAlias<string>("Nazev");
            }
        }

        /// <summary>
        /// True when the Soubor's AktualniVerze points at this row. It decides which branch of
        /// Nazev applies.
        /// </summary>
        [PersistentAlias("Soubor.AktualniVerze.Oid = Oid")]
        public bool JeAktualniVerze
        {
            get
            {
                return AXEvaluateAlias<bool>();
            }
        }

        public override string DejKratkyPopis()
        {
            // Returns the computed Nazev, so the result depends on Soubor and its current version.
            return Nazev;
        }

        string _Chyba;

        [Torravio.Framework.AXBindable("Chyba")]
        [Size(-1)]
        public string Chyba
        {
            get
            {
                return GetMemberValue<string>("Chyba", ref _Chyba);
            }
            set
            {
                SetMemberValue<string>("Chyba", value, ref _Chyba);
            }
        }

        /// <summary>
        /// Downloads the content and writes it to doAdresare combined with Nazev, then returns that
        /// path. When the download yields null, nothing is written and null is returned. Because
        /// the file name is Nazev, a non-current version is saved with its _Poradi suffix.
        /// </summary>
        public async Task<string> Stahnout(string doAdresare)
        {
            var soubor = await DokumentyHelperCore.Implementace.StahniDokument(this);
            if (soubor != null)
            {
                string cestaKSouboru = Path.Combine(doAdresare, this.Nazev);
                soubor.SaveToFile(cestaKSouboru);
                return cestaKSouboru;
            }

            return null;
        }

		/// <summary>
		/// Returns the downloaded stream without touching the disk. ConfigureAwait(false) lets the
		/// continuation run without returning to the caller's synchronization context.
		/// </summary>
		public async Task<Stream> Stahnout()
		{
			return await DokumentyHelperCore.Implementace.StahniDokument(this).ConfigureAwait(false);
		}

		/// <summary>
		/// Reports the owning Soubor as this object's parent.
		/// </summary>
		public override DatovyObjekt DejNadrizenyObjekt()
        {
            return Soubor;
        }
    }

    public class VychoziUlohaAttribute : Attribute
    {
        /// <summary>
        /// Only derived attributes can call this constructor, which fills AutomatickaUloha with a
        /// name, caption and image tuple and leaves NazevUlohy null.
        /// </summary>
        protected VychoziUlohaAttribute(string name, string caption, string imagename = null)
        {
            AutomatickaUloha = (name, caption, imagename);
        }

        public VychoziUlohaAttribute()
        {
        }

        /// <summary>
        /// Stores the type's local name. The task itself is looked up only when Uloha is read.
        /// </summary>
        public VychoziUlohaAttribute(Type typUlohy)
        {
            NazevUlohy = typUlohy.GetLocalName();
        }

        internal (string name, string caption, string imagename) AutomatickaUloha { get; set; }

        public string NazevUlohy;

        /// <summary>
        /// Looks the task up by NazevUlohy on every read, with no caching. After the parameterless
        /// or protected constructor, NazevUlohy is null unless the field is set directly.
        /// </summary>
        public AXFormTask Uloha
        {
            get
            {
                return SupervisorCore.GetTaskByName(NazevUlohy);
            }
        }

    }

    /// <summary>
    /// Has no members, so it carries no data.
    /// </summary>
    public class VynutitSpusteniLogikyAttribute : Attribute
    {
    }
}
