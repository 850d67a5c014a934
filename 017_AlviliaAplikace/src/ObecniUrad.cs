/*
 * Stores municipal offices with a name, abbreviation, postal address and phone, and matches a
 * given address to one of them. A new office gets an empty PostovniAdresa on construction. The
 * Ulice, PSC and Obec properties read through to that address and create it on demand when set.
 * ZkontrolujObecniUrad queries offices by postcode or by town, then returns the first whose split
 * street number equals the one split from the given street. The address overload passes along the
 * address's own session.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Správní dokumenty odesílané na <see cref="ObecniUrad"/> musejí projít cenzurou podatelny. <br/>
    /// Ta podle Ulice, Obce a Psč rozhoduje o tom, které ID Schránky bude schvalovat danou datovou zprávu Obecního úřadu.
    /// </summary>
    [DataInfo("Obecní úřad")]
    public class ObecniUrad : DatovyObjekt
    {
        public ObecniUrad(Session session)
            : base(session)
        { }

        /// <inheritdoc />
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Each new office starts with its own address object, so the read-through setters
            // below have an address to write into.
            PostovniAdresa = new PostovniAdresa(Session);
        }

        #region Členske property

        private string _Nazev;
        private string _Zkratka;
        private PostovniAdresa _PostovniAdresa;
        private Telefon _Telefon;

        /// <summary>
        /// Název.
        /// </summary>
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }

        /// <summary>
        /// Zkratka úřadu.
        /// </summary>
        [AXBindable("Zkratka")]
        public string Zkratka
        {
            get { return GetMemberValue<string>(nameof(Zkratka), ref _Zkratka); }
            set { SetMemberValue(nameof(Zkratka), value, ref _Zkratka); }
        }

        /// <summary>
        /// Adresa úřadu.
        /// </summary>
        [AXBindable("Adresa")]
        [PevnaVazba]
        public PostovniAdresa PostovniAdresa
        {
            get { return GetMemberValue<PostovniAdresa>(nameof(PostovniAdresa), ref _PostovniAdresa); }
            set { SetMemberValue(nameof(PostovniAdresa), value, ref _PostovniAdresa); }
        }

        /// <summary>
        /// Ulice, Číslo popisné
        /// </summary>
        [AXBindable("Ulice")]
        [NonPersistent]
        public string Ulice
        {
            // Interpolation turns a missing address or a null street into an empty string, never
            // null.
            get { return $"{PostovniAdresa?.Ulice}"; }
            // A null value is ignored rather than clearing the street. Any other value first
            // creates the address if it is missing.
            set { if (value != null) { if (PostovniAdresa == null) { PostovniAdresa = new PostovniAdresa(Session); }; PostovniAdresa.Ulice = value; } }
        }

        /// <summary>
        /// PSČ
        /// </summary>
        [AXBindable("PSČ")]
        [NonPersistent]
        public string PSC
        {
            get { return $"{PostovniAdresa?.PSC}"; }
            // Same rule as Ulice: null is ignored and a missing address is created before PSC is
            // written.
            set { if (value != null) { if (PostovniAdresa == null) { PostovniAdresa = new PostovniAdresa(Session); }; PostovniAdresa.PSC = value; } }
        }

        /// <summary>
        /// Město
        /// </summary>
        [AXBindable("Obec")]
        [NonPersistent]
        public string Obec
        {
            get { return $"{PostovniAdresa?.Obec}"; }
            // Same rule as Ulice, applied to the town.
            set { if (value != null) { if (PostovniAdresa == null) { PostovniAdresa = new PostovniAdresa(Session); }; PostovniAdresa.Obec = value; } }
        }

        /// <summary>
        /// Kontaktní údaje.
        /// </summary>
        [AXBindable("Telefon")]
        [PevnaVazba]
        public Telefon Telefon
        {
            get { return GetMemberValue<Telefon>(nameof(Telefon), ref _Telefon); }
            set { SetMemberValue(nameof(Telefon), value, ref _Telefon); }
        }

        #endregion

        /// <inheritdoc />
        public override string DejKratkyPopis()
        {
            // The abbreviation is used when it is not blank; otherwise the name is returned, which
            // may be null.
            if (!string.IsNullOrWhiteSpace(Zkratka))
                return Zkratka;
            return Nazev;
        }

        /// <summary>
        /// Zkontroluje, zda je adresa Adresou obecního úřadu.
        /// </summary>
        public static ObecniUrad ZkontrolujObecniUrad(PostovniAdresa adresa)
        {
            // A null address returns null without any query and without needing a session.
            var sess = adresa?.Session;
            ObecniUrad obecniUrad = null;
            if (adresa != null)
                obecniUrad = ZkontrolujObecniUrad(adresa.Ulice, adresa.PSC, adresa.Obec, sess);
            return obecniUrad;
        }

        /// <summary>
        /// Zkontroluje, zda je adresa Adresou obecního úřadu.
        /// </summary>
        public static ObecniUrad ZkontrolujObecniUrad(string ulice, string psc, string obec, Session session = null)
        {
            ObecniUrad obecniUrad = null;

            // A non-blank street plus at least one of postcode or town is required; otherwise null
            // is returned without a query.
            if (!string.IsNullOrWhiteSpace(ulice))
            {
                if (!(string.IsNullOrWhiteSpace(psc) && string.IsNullOrWhiteSpace(obec)))
                {                
                    // Candidates match the postcode exactly or the town regardless of case; a null
                    // town matches by postcode only. The session must not be
                    // null.
                    var obecVelka = obec?.ToUpper();
                    var obceProPSC = session.Query<ObecniUrad>().Where(x => x.PostovniAdresa != null
                        && x.PostovniAdresa.Ulice != null
                        && ( x.PostovniAdresa.PSC == psc
                        || x.PostovniAdresa.Obec != null && x.PostovniAdresa.Obec.ToUpper() == obecVelka));

                    // The first match in enumeration order wins, so when several offices share a
                    // postcode or town, which one is returned depends on the query's order.
                    foreach (var item in obceProPSC)
                    {
                        string tmpAdrulice1 = "";
                        string tmpAdrulice2 = "";
                        string tmpAdrCislo1 = "";
                        string tmpAdrCislo2 = "";
                        // Only the tmpAdrCislo parts of the two splits are compared; the street
                        // parts are filled but never used.
                        PostovniAdresa.RozdelUliciCislo(ulice, ref tmpAdrulice1, ref tmpAdrCislo1);
                        PostovniAdresa.RozdelUliciCislo(item.Ulice, ref tmpAdrulice2, ref tmpAdrCislo2);
                        // An office whose split number is blank never matches, even when the
                        // input's number is also blank.
                        if (!string.IsNullOrWhiteSpace(tmpAdrCislo2) && tmpAdrCislo2 == tmpAdrCislo1)
                        {
                            obecniUrad = item;
                            break;
                        }
                    }
                }
            }
            // Returns null when no candidate's number matched.
            return obecniUrad;
        }
    }
}
