/*
 * A persistent code-list entry for a payment terminal. It holds Kod and Nazev, the Ucet labelled
 * as the receivable account, and connection settings: address text, port and protocol name. It
 * also stores CloudPOS login, secret and currency values. The first three properties use private
 * backing fields; the later ones use the generic GetMemberValue<T> and SetMemberValue with no
 * field in this class. DejKratkyPopis gives "Kod Nazev".
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Platební terminal"), Ciselnik]
    public class PlatebniTerminal : DatovyObjekt
    {
        public PlatebniTerminal(Session session)
           : base(session)
        {

        }

        public override string DejKratkyPopis()
        {
            // A null part formats as an empty string, leaving only the other value and a space.
            return string.Format("{0} {1}", Kod, Nazev);
        }



        /// <summary>
        /// Size(5) limits the stored code to five characters, and Indexed puts a database index on
        /// the column.
        /// </summary>
        [Size(5), MainDisplay, Indexed]
        [AXBindable("Kód")]
        public string Kod
        {
            get
            {
                return GetMemberValue(nameof(Kod), ref _Kod);
            }
            set
            {
                SetMemberValue(nameof(Kod), value, ref _Kod);
            }
        }
        string _Kod;

        [AXBindable("Název")]
        public string Nazev
        {
            get
            {
                return GetMemberValue(nameof(Nazev), ref _Nazev);
            }
            set
            {
                SetMemberValue(nameof(Nazev), value, ref _Nazev);
            }
        }
        string _Nazev;

        [AXBindable("Účet pohledávky")]
        public Ucet Ucet
        {
            get
            {
                return GetMemberValue(nameof(Ucet), ref _Ucet);
            }
            set
            {
                SetMemberValue(nameof(Ucet), value, ref _Ucet);
            }
        }
        Ucet _Ucet;

        /// <summary>
        /// The address is stored as text of up to 40 characters; nothing here checks its format.
        /// </summary>
        [AXBindable("IP Adresa"), Size(40)]
        public string IPAddress
        {
            get { return GetMemberValue<string>(); }
            set { SetMemberValue(value); }
        }

        /// <summary>
        /// An int with no range check; 0 is the default for a new record.
        /// </summary>
        [AXBindable("Port")]
        public int Port
        {
            get { return GetMemberValue<int>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("Komunikační protokol"), Size(40)]
        public string Protocol
        {
            get { return GetMemberValue<string>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("CloudPOS login"), Size(200)]
        public string CloudPosLogin
        {
            get { return GetMemberValue<string>(); }
            set { SetMemberValue(value); }
        }

        /// <summary>
        /// PasswordPropertyText asks property editors that support it to mask the value when it is
        /// shown; the stored value is an ordinary string of up to 500 characters.
        /// </summary>
        [AXBindable("CloudPOS secret"), Size(500), System.ComponentModel.PasswordPropertyText]
        public string CloudPosSecret
        {
            get { return GetMemberValue<string>(); }
            set { SetMemberValue(value); }
        }

        /// <summary>
        /// Three characters, enough for a three-letter currency code.
        /// </summary>
        [AXBindable("CloudPOS měna"), Size(3)]
        public string CloudPosMena
        {
            get { return GetMemberValue<string>(); }
            set { SetMemberValue(value); }
        }
    }
}
