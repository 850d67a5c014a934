/*
 * Persists one record per program version, holding the version both as text and as a number that
 * the Verze and VerzeJakoText setters keep in step. A new record starts with the running
 * application's version, a name equal to that version's text, and the current time.
 * ExistujeLicence is evaluated in the database as whether any LicenceUzivatele row points at this
 * record.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Xml.Linq;
using Torravio;
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace
{
    [DataInfo("Verze programu")]
    public class VerzeProgramu : DatovyObjekt
    {
        public VerzeProgramu(Session session) : base(session)
        {
        }
        /// <summary>
        /// Runs only for newly created objects, not loaded ones, so stored records keep their saved
        /// version. Setting Verze here also fills the text and number forms.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            Verze = SupervisorCore.ApplicationVersion;
            Nazev = Verze.ToString();
            Datum = DateTime.Now;
        }

        [NonPersistent]
        [AXBindable(nameof(Verze))]
        public Version Verze
        {
            // Rebuilt from VerzeJakoText on every read rather than taken from _Verze. Null text
            // gives 0.0, and text that Version cannot parse throws.
            get
            {
                if (VerzeJakoText != null)
                    return new Version(VerzeJakoText);
                return new Version();
            }
            set
            {
                // The & does not short-circuit, so _Verze is updated even while loading. The text
                // and number forms are rewritten only outside loading and only on a change.
                if (!IsLoading & SetMemberValue(nameof(Verze), value, ref _Verze))
                {
                    VerzeJakoCislo = value.ToInt();
                    VerzeJakoText = value.ToString();
                }
            }
        }

        [PersistentAlias("[<LicenceUzivatele>][VerzeProgramu.Oid = ^.Oid].Exists()")]
        public bool ExistujeLicence
        {
            get
            {
                return (bool)AXEvaluateAliasCached(nameof(ExistujeLicence), false);
            }
        }

        [AXBindable(nameof(Verze))]
        public ulong VerzeJakoCislo
        {
            get
            {
                return GetMemberValue<ulong>(nameof(VerzeJakoCislo), ref _VerzeJakoCislo);
            }
            set
            {
                SetMemberValue(nameof(VerzeJakoCislo), value, ref _VerzeJakoCislo);
            }
        }
        [AXBindable(nameof(Verze))]
        public string VerzeJakoText
        {
            get
            {
                return GetMemberValue<string>(nameof(VerzeJakoText), ref _VerzeJakoText);
            }
            set
            {
                // A changed text is pushed back through Verze, which rewrites the text in
                // canonical form; the cycle stops once a setter sees an unchanged value. Example:
                // "01.2" parses to 1.2, the text becomes "1.2", and setting Verze to 1.2 again
                // changes nothing.
                if (!IsLoading & SetMemberValue(nameof(VerzeJakoText), value, ref _VerzeJakoText))
                {
                    Verze = value == null ? new Version() : new Version(value);
                }
            }
        }

        [AXBindable(nameof(Nazev))]
        public string Nazev
        {
            get
            {
                return GetMemberValue<string>(nameof(Nazev), ref _Nazev);
            }
            set
            {
                SetMemberValue(nameof(Nazev), value, ref _Nazev);
            }
        }
        [AXBindable(nameof(Datum))]
        public DateTime Datum
        {
            get
            {
                return GetMemberValue<DateTime>(nameof(Datum), ref _Datum);
            }
            set
            {
                SetMemberValue(nameof(Datum), value, ref _Datum);
            }
        }
        [AXBindable(nameof(UrlProStazeni))]
        public string UrlProStazeni
        {
            get
            {
                return GetMemberValue<string>(nameof(UrlProStazeni), ref _UrlProStazeni);
            }
            set
            {
                SetMemberValue(nameof(UrlProStazeni), value, ref _UrlProStazeni);
            }
        }

        [AXBindable(nameof(Popis))]
        [Size(-1)]
        public string Popis
        {
            get
            {
                return GetMemberValue<string>(nameof(Popis), ref _Popis);
            }
            set
            {
                SetMemberValue(nameof(Popis), value, ref _Popis);
            }
        }

        private string _UrlProStazeni;
        private string _Popis;
        private string _Nazev;
        private DateTime _Datum;
        Version _Verze;
        private string _VerzeJakoText;
        private ulong _VerzeJakoCislo;

        public override string DejKratkyPopis()
        {
            return Nazev;
        }



        /// <summary>
        /// Wraps the path in a DirectoryInfo for the private overload, which enumerates only the
        /// folder's top-level files; a missing folder makes that enumeration throw
        /// DirectoryNotFoundException.
        /// </summary>
        public void NahrejSouboryAktualniVerze(string zumisteni)
        {
            System.IO.DirectoryInfo DI = new System.IO.DirectoryInfo(zumisteni);
            NahrejSouboryAktualniVerze(DI);
        }

        private void NahrejSouboryAktualniVerze(System.IO.DirectoryInfo di)
        {
            foreach (System.IO.FileInfo file in di.EnumerateFiles())
            {
            }
        }
    }


}
