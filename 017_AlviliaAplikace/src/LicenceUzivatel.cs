/*
 * Persists licence users and their database access. UzivatelLicence belongs to a LicenceUzivatele
 * through the "Licence-Uzivatele" association and stores a name, a password value and an
 * all-databases flag. UzivatelLicenceDatabaze pairs one such user with one DatabaseLicence. Both
 * types go through the base class's GetMemberValue and SetMemberValue helpers.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Licence uživatele")]
    public class UzivatelLicence : DatovyObjekt
    {
        public UzivatelLicence(Session session) : base(session) { }

        [AXBindable("Licence")]
        [Association("Licence-Uzivatele")]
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

        [AXBindable("Jméno")]
        public string Jmeno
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

        /// <summary>
        /// Heslo is the only property here without an AXBindable label.
        /// </summary>
        public string Heslo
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

        [AXBindable("Pristup do vsech databazi?")]
        public bool PristupDoVsechDatabazi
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
        /// Returns Jmeno unchanged, so a user with no name gets a null short description.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Jmeno;
        }
    }

    /// <summary>
    /// Each row joins one UzivatelLicence to one DatabaseLicence through plain references without
    /// Association attributes. As a result, neither of those types gains a collection of these
    /// rows.
    /// </summary>
    [DataInfo("Licence databáze uživatele")]
    [Ciselnik]
    public class UzivatelLicenceDatabaze : DatovyObjekt
    {
        public UzivatelLicenceDatabaze(Session session) : base(session) { }

        [AXBindable("Uživatel")]
        public UzivatelLicence Uzivatel
        {
            get
            {
                return GetMemberValue<UzivatelLicence>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

        [AXBindable("Database")]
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
    }

}
