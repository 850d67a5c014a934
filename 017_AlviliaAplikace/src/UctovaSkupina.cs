/*
 * Persistent lookup record for an account group: a code of at most two characters, a name, the
 * account class it belongs to and an account type. The account validation rule finds a group by a
 * new account's first two code characters and takes this type as that account's default. The
 * static lookup finds a group by code in the given session, or in the default one.
 */
using System.Linq;
using DevExpress.Xpo;
using Torravio.Model;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Účtová skupina")]
    [Ciselnik]
    public class UctovaSkupina : DatovyObjekt
    {
        public UctovaSkupina(Session session)
            : base(session)
        {            
        }

        /// <summary>
        /// Backing field for TypUctu. Each field is tied to its property only by the name passed to
        /// GetMemberValue and SetMemberValue, so declaration order does not matter.
        /// </summary>
        TypUctuEnum _TypUctu;
        /// <summary>
        /// The Size attribute limits the stored code to two characters, the same length as the
        /// account-code prefix the account rule matches against.
        /// </summary>
        [AXBindable("Účtový skupina")]
        [DevExpress.Xpo.Size(2)]
        public string Kod
        {
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }

        UctovaTrida _Trida;
        [AXBindable("Třída")]
        public UctovaTrida Trida
        {
            get { return GetMemberValue(nameof(Trida), ref _Trida); }
            set { SetMemberValue(nameof(Trida), value, ref _Trida); }
        }
        string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }
        string _Kod;

        [AXBindable("Typ účtu")]
        public TypUctuEnum TypUctu
        {
            get { return GetMemberValue(nameof(TypUctu), ref _TypUctu); }
            set { SetMemberValue(nameof(TypUctu), value, ref _TypUctu); }
        }


        /// <summary>
        /// Code and name are joined by a single space; a null part formats as empty text.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Kod, Nazev);
        }

        #region Statické metody

        /// <summary>
        /// Dej požadovanou účtovou skupinu
        /// </summary>
        public static UctovaSkupina DejSkupinuPodleKodu(string kodSkupiny, Session session = null)
        {
            // Returns null when no group has this code. Without a session the default one is used.
            if (session == null)
                session = SupervisorCore.GetSession();
            // No ordering is applied, so if several groups share a code, the query decides which
            // one comes first.
            return session.Query<UctovaSkupina>().Where(x => x.Kod == kodSkupiny).FirstOrDefault();

        }

        #endregion
    }

}
