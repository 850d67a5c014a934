/*
 * Code-list record with a name and an indexed Kod shown as the main display value. Both persist
 * through GetMemberValue/SetMemberValue keyed by property name. The short description is the code
 * and the name separated by a space.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Typ produktu - datový objekt
    /// </summary>
    [DataInfo("Typ produktu")]
    [Ciselnik]
    public class TypProduktu : DatovyObjekt
    {
        public TypProduktu(Session session) : base(session) { }

        private string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev", ref _Nazev); }
            set { SetMemberValue<string>("Nazev", value, ref _Nazev); }
        }

        private string _Kod;
        /// <summary>
        /// Captioned "Typ" although the member is Kod. The index does not require unique codes.
        /// </summary>
        [AXBindable("Typ")]
        [Indexed]
        [MainDisplay]
        public string Kod
        {
            get { return GetMemberValue<string>("Kod", ref _Kod); }
            set { SetMemberValue<string>("Kod", value, ref _Kod); }
        }

        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Kod, Nazev);
        }
    }
}
