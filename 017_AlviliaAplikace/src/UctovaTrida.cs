/*
 * Persistent lookup record for an account class, holding a one-character code and a name. Account
 * groups point to a class through their Trida reference.
 */
using DevExpress.Xpo;
using Torravio.Model;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Účtová třída")]
    [Ciselnik]
    public class UctovaTrida : DatovyObjekt
    {
        public UctovaTrida(Session session)
            : base(session)
        {            
        }

        string _Kod;
        /// <summary>
        /// The Size attribute below limits the stored code to one character.
        /// </summary>
        [AXBindable("Účtová skupina")]
        [Size(1)]
        public string Kod
        {
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }

        string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }
     

        /// <summary>
        /// Code and name are joined by a single space.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Kod, Nazev);
        }


    }
}
