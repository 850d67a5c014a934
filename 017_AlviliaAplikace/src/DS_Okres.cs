/*
 * Stores a district dimension row with a name of at most 50 characters and a link to its DS_Kraj
 * region. DS_Firma and DS_PobockaFirmy rows link to districts.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dimenze s okresy v ČR
    /// </summary>
    [DataInfo("DS okres")]
    public class DS_Okres : DatovyObjekt
    {
        public override bool GenerujeGUID { get { return false; } }

        private string _Nazev;
        [AXBindable("Název")]
        [Size(50)]
        [Indexed]
        public string Nazev { get => GetMemberValue<string>("Nazev", ref _Nazev); set => SetMemberValue<string>("Nazev", value, ref _Nazev); }

        private DS_Kraj _Kraj;
        [AXBindable("Kraj")]
        public DS_Kraj Kraj { get => GetMemberValue<DS_Kraj>("Kraj", ref _Kraj); set => SetMemberValue<DS_Kraj>("Kraj", value, ref _Kraj); }

        /// <summary>
        /// Returns only the name, so two districts with the same name in different regions read
        /// alike.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }

        public DS_Okres(Session session) : base(session) { }
    }
}
