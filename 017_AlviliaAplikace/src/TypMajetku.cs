/*
 * Stores an asset type as a code-list row with a code and a name. Unlike the group and location
 * lists, its Kod carries no size limit, index or main-display attribute.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// typ majetku 
    /// </summary>
    [DataInfo("Typ majetku")]
    [Ciselnik()]
    public class TypMajetku : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public TypMajetku(Session session) 
            : base(session) { }

        private string _Kod;
        /// <summary>
        /// kod
        /// </summary>
        [AXBindable("Kód")]
        public string Kod
        {
            get { return GetMemberValue<string>("Kod", ref this._Kod); }
            set { SetMemberValue<string>("Kod",value, ref this._Kod); }
        }

        private string _Nazev;
        /// <summary>
        /// nazev
        /// </summary>
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev", ref this._Nazev); }
            set { SetMemberValue<string>("Nazev",value, ref this._Nazev); }
        }

        public override string DejKratkyPopis()
        {
            // Joins code and name with one space, and a null part becomes empty, so Kod 'S' with
            // no name gives 'S '.
            return $"{Kod} {Nazev}";
        }
    }
}
