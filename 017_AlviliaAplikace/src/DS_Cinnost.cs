/*
 * Stores an activity dimension row, identified by a code and a name that are both indexed for
 * lookup. DS_ObratUctu rows point to an activity through their Cinnost reference.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dimenze která obsahuje seznam všech činností pro kalkulaci nákladů na fungování středisek.
    /// </summary>
    [DataInfo("DS činnost")]
    public class DS_Cinnost : DatovyObjekt
    {
        public DS_Cinnost(Session session) : base(session) { }

        /// <summary>
        /// Fixed to false for every activity row, whatever the base class would otherwise answer.
        /// </summary>
        public override bool GenerujeGUID { get { return false; } }

        private string _Kod;
        [AXBindable("Kod")]
        [Indexed]
        public string Kod { get { return GetMemberValue<string>("Kod", ref _Kod); } set { SetMemberValue<string>("Kod", value, ref _Kod); } }

        private string _Nazev;
        [AXBindable("Název")]
        [Indexed]
        public string Nazev { get { return GetMemberValue<string>("Nazev", ref _Nazev); } set { SetMemberValue<string>("Nazev", value, ref _Nazev); } }
    }
}
