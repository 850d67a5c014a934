/*
 * Persistent link record joining one Osoba to one Schuzka. It also stores the ElektronickaAdresa
 * used for that pairing and whether attendance was confirmed. Its three references each belong to
 * a named XPO association, so the related classes can list their links through matching members.
 * Each Osoba–Schuzka pair therefore gets its own record with its own email and confirmation.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("vazba schůzky na osobu")]
    public class VazbaSchuzkaOsoba : DatovyObjekt
    {
        public VazbaSchuzkaOsoba(Session session) : base(session)
        {
        }

        [Association("Osoba-VazbaOsobaSchuzka")]
        [AXBindable("Osoba")]
        public Osoba Osoba
        {
            get
            {
                return GetMemberValue<Osoba>("Osoba", ref _Osoba);
            }
            set
            {
                SetMemberValue("Osoba", value, ref _Osoba);
            }
        }

        [Association("Schuzka-VazbaOsobaSchuzka")]
        [AXBindable("Schůzka")]
        public Schuzka Schuzka
        {
            get
            {
                return GetMemberValue<Schuzka>("Schuzka", ref _Schuzka);
            }
            set
            {
                SetMemberValue("Schuzka", value, ref _Schuzka);
            }
        }

        /// <summary>
        /// A reference to an ElektronickaAdresa, named EmailKontakt, so the pairing can use a
        /// specific address rather than one chosen from the Osoba.
        /// </summary>
        [Association("Email-VazbaOsobaSchuzka")]
        [AXBindable("E-mail")]
        public ElektronickaAdresa EmailKontakt
        {
            get
            {
                return GetMemberValue<ElektronickaAdresa>("EmailKontakt", ref _EmailKontakt);
            }
            set
            {
                SetMemberValue("EmailKontakt", value, ref _EmailKontakt);
            }
        }

        /// <summary>
        /// Stored per link, so the same person can be confirmed for one Schuzka and not for
        /// another.
        /// </summary>
        [AXBindable("Účast potvrzena")]
        public bool PotvrzenaUcast
        {
            get
            {
                return GetMemberValue<bool>("PotvrzenaUcast", ref _PotvrzenaUcast);
            }
            set
            {
                SetMemberValue("PotvrzenaUcast", value, ref _PotvrzenaUcast);
            }
        }

        private bool _PotvrzenaUcast;

        private ElektronickaAdresa _EmailKontakt;

        private Schuzka _Schuzka;

        private Osoba _Osoba;
    }
}
