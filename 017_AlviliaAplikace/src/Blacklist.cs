/*
 * Persistent blacklist entry for XPO. It holds an optional link to a Doklad and free-text address
 * and contact fields: street, town, postcode, email, phone and a note. Every property reads and
 * writes its backing field through the framework's GetMemberValue and SetMemberValue, using the
 * property name as a string key. GenerujeGUID is overridden to return false. BlackListValidace
 * fills the address and contact fields from the linked Doklad.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.Security.Cryptography;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Datový typ černá listina
    /// </summary>
    [DataInfo("Černá listina")]
    public class Blacklist : DatovyObjekt
    {
        #region Construcrtor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="session">DevExpress.Xpo.Session, ve které bude datový typ perzistován</param>
        public Blacklist(Session session)
            : base(session)
        {
        }
        #endregion

        #region GeneruiujGUID
        /// <inheritdoc />
        public override bool GenerujeGUID => false;
        #endregion

        #region Doklad
        /// <summary>
        /// Doklad
        /// </summary>
        Doklad _Doklad;
        /// <summary>
        /// Doklad
        /// </summary>
        [AXBindable("Doklad")]
        public Doklad Doklad
        {
            get
            {
                // The string key must match the one used by the setter; renaming the property
                // without updating both strings breaks the mapping.
                return GetMemberValue<Doklad>("Doklad", ref _Doklad);
            }

            set
            {
                SetMemberValue<Doklad>("Doklad", value, ref _Doklad);
            }
        }
        #endregion

        #region Ulice
        /// <summary>
        /// Ulice
        /// </summary>
        string _Ulice;
        /// <summary>
        /// Ulice
        /// </summary>
        [AXBindable("Ulice")]
        [Size(512)]
        public string Ulice
        {
            get
            {
                // Size(512) sets the column length for the street to 512 characters.
                return GetMemberValue<string>("Ulice", ref _Ulice);
            }

            set
            {
                SetMemberValue<string>("Ulice", value, ref _Ulice);
            }
        }
        #endregion

        #region Obec
        /// <summary>
        /// Obec
        /// </summary>
        string _Obec;
        /// <summary>
        /// Obec
        /// </summary>
        [AXBindable("Obec")]
        [Size(512)]
        public string Obec
        {
            get
            {
                // The town column is also capped at 512 characters by its Size attribute.
                return GetMemberValue<string>("Obec", ref _Obec);
            }

            set
            {
                SetMemberValue<string>("Obec", value, ref _Obec);
            }
        }
        #endregion

        #region Psc
        /// <summary>
        /// Psc
        /// </summary>
        string _Psc;
        /// <summary>
        /// Psc
        /// </summary>
        [AXBindable("Psc")]
        public string Psc
        {
            get
            {
                // Psc has no Size attribute, so it gets XPO's default string column length.
                return GetMemberValue<string>("Psc", ref _Psc);
            }

            set
            {
                SetMemberValue<string>("Psc", value, ref _Psc);
            }
        }
        #endregion

        #region Email
        /// <summary>
        /// Email
        /// </summary>
        string _Email;
        /// <summary>
        /// Email
        /// </summary>
        [AXBindable("Email")]
        public string Email
        {
            get
            {
                // In BlackListValidace, this value is passed through ValidaceEmailu.Orez whenever
                // ValidaceEmailu.MaOrezat approves it for "Email".
                return GetMemberValue<string>("Email", ref _Email);
            }

            set
            {
                SetMemberValue<string>("Email", value, ref _Email);
            }
        }
        #endregion

        #region Telefon
        /// <summary>
        /// Telefon
        /// </summary>
        string _Telefon;
        /// <summary>
        /// Telefon
        /// </summary>
        [AXBindable("Telefon")]
        public string Telefon
        {
            get
            {
                // Filled from Doklad.ProvozovnaKontaktniTelefon when the Doklad changes.
                return GetMemberValue<string>("Telefon", ref _Telefon);
            }

            set
            {
                SetMemberValue<string>("Telefon", value, ref _Telefon);
            }
        }
        #endregion

        #region Poznamka
        /// <summary>
        /// Poznamka
        /// </summary>
        string _Poznamka;
        /// <summary>
        /// Poznamka
        /// </summary>
        [AXBindable("Poznámka")]
        [Size(-1)]
        public string Poznamka
        {
            get
            {
                // Size(-1) maps the note to an unlimited-length text column.
                return GetMemberValue<string>("Poznamka", ref _Poznamka);
            }

            set
            {
                SetMemberValue<string>("Poznamka", value, ref _Poznamka);
            }
        }
        #endregion
    }
}
