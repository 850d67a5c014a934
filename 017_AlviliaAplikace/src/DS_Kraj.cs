/*
 * Stores a region dimension row holding only an indexed name of at most 50 characters. DS_Okres
 * rows link to it.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dimenze s seznamem krajů
    /// </summary>
    [DataInfo("Dimenze kraj")]
    public class DS_Kraj : DatovyObjekt
    {
        public override bool GenerujeGUID { get { return false; } }

        private string _Nazev;
        [AXBindable("Název")]
        [Size(50)]
        [Indexed]
        public string Nazev { get => GetMemberValue<string>("Nazev", ref _Nazev); set => SetMemberValue<string>("Nazev", value, ref _Nazev); }

        /// <summary>
        /// The short description is the bare name, so a row with a null name describes itself as
        /// null.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }

        public DS_Kraj(Session session) : base(session) { }
    }
}
