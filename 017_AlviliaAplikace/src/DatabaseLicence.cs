/*
 * Persists one database covered by a user licence as a DatovyObjekt bound to an XPO Session. It
 * belongs to a LicenceUzivatele through a named association and stores a name, a filter, size and
 * blob figures, the last update time, version data and four flags. Every property reads and writes
 * through the base class's GetMemberValue and SetMemberValue helpers instead of backing fields, so
 * all values live in the object's member storage. DejKratkyPopis builds the short description from
 * the name and the owning licence's subject.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Licence databáze")]
    public class DatabaseLicence : DatovyObjekt
    {
        /// <summary>
        /// XPO creates and loads instances through this Session constructor, and the session is
        /// passed straight on to DatovyObjekt.
        /// </summary>
        public DatabaseLicence(Session session) : base(session) { }

        [AXBindable("Licence")]
        [Association("Licence-Database")]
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

        [AXBindable("Název")]
        public string Nazev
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

        [AXBindable("Filter - poddatabáze")]
        public string Filter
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

        [AXBindable("Velikost databáze")]
        public double VelikostDatabaze {
            get
            {
                return GetMemberValue<double>();
            }
            set {
                SetMemberValue(value);
            }
        }

        [AXBindable("Velikost blobu")]
        public double VelikostBlobu
        {
            get
            {
                return GetMemberValue<double>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

        [AXBindable("Počet souborů v blobu")]
        public int PocetSouboruVBlobu
        {
            get
            {
                return GetMemberValue<int>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

        [AXBindable("Datum poslední aktualizace údajů")]
        public DateTime DatumPosledniAktualizaceUdaju
        {
            get
            {
                return GetMemberValue<DateTime>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

        [AXBindable("Verze Dat")]
        public string VerzeDat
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

        [AXBindable("Verze programu")]
        public VerzeProgramu VerzeProgramu
        {
            get
            {
                return GetMemberValue<VerzeProgramu>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

        [AXBindable("Branch")]
        public string Branch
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

        [AXBindable("Je Klubko")]
        public bool JeKlubko
        {
            get
            {
                return GetMemberValue<bool>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

        [AXBindable("Má mzdy")]
        public bool MaMzdy
        {
            get
            {
                return GetMemberValue<bool>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

        [AXBindable("Je GANSA")]
        public bool JeGansa
        {
            get
            {
                return GetMemberValue<bool>();
            }
            set
            {
                SetMemberValue(value);
            }
        }
        
        [AXBindable("Je produkce")]
        public bool JeProdukce
        {
            get
            {
                return GetMemberValue<bool>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

        /// <summary>
        /// The two parts are joined with no separator: Nazev "A" and subject text "B" give "AB".
        /// The null-conditional chain yields null when Licence or its Subjekt is missing. C#
        /// concatenation treats null as empty, so the result is then just Nazev, or an empty string
        /// if Nazev is also null.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev + Licence?.Subjekt?.ThisString;
        }
    }
}
