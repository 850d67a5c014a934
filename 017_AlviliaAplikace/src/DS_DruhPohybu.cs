/*
 * Stores a movement-type dimension row with an indexed code and name and a direction from
 * DS_SmerPohybuProduktuEnum. The direction is stored and indexed like the text columns, so rows
 * can be filtered by direction.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dimenze která obsahuje seznam všech druhů pohybů pro kalkulaci nákladů na fungování středisek.
    /// </summary>
    [DataInfo("DS druh pohybu")]
    public class DS_DruhPohybu : DatovyObjekt
    {
        public DS_DruhPohybu(Session session) : base(session) { }

        /// <summary>
        /// Fixed to false for every movement-type row.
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

        /// <summary>
        /// Holds the enum value 0 until a direction is assigned.
        /// </summary>
        private DS_SmerPohybuProduktuEnum _SmerPohybu;
        [AXBindable("SmerPohybu")]
        [Indexed]
        public DS_SmerPohybuProduktuEnum SmerPohybu { get => GetMemberValue<DS_SmerPohybuProduktuEnum>("SmerPohybu", ref _SmerPohybu); set => SetMemberValue<DS_SmerPohybuProduktuEnum>("SmerPohybu", value, ref _SmerPohybu); }
    }
}
