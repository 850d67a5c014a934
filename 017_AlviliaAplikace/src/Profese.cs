/*
 * Persists a Profese entry with a code, a name and a service-technician flag. Each value is read
 * and written through the base class's GetMemberValue and SetMemberValue helpers, keyed by the
 * property's own name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Profese")]
    [Ciselnik]
    public class Profese : DatovyObjekt
    {
        public Profese(Session session) : base(session) { }
        private string _Nazev;
        private string _Kod;
        [DisplayName("Kód profese"), AXBindable("Kód"), MainDisplay]
        public string Kod
        {
            get { return GetMemberValue<string>("Kod", ref _Kod); }
            set { SetMemberValue<string>("Kod", value, ref _Kod); }
        }
        [DisplayName("Název profese"), AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev", ref _Nazev); }
            set { SetMemberValue<string>("Nazev", value, ref _Nazev); }
        }
        private bool _ServisniTechnik;
        [AXBindable("Servisní technik?")]
        [System.ComponentModel.DefaultValue(false)]
        [Nullable(false)]
        public bool ServisniTechnik
        {
            get { return GetMemberValue<bool>("ServisniTechnik", ref _ServisniTechnik); }
            set { SetMemberValue<bool>("ServisniTechnik", value, ref _ServisniTechnik); }
        }
        /// <summary>
        /// Joins code and name with one space, so Kod "K1" and Nazev "X" give "K1 X". A null part
        /// becomes empty text, and the space stays because nothing is trimmed.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Kod, Nazev);
        }
    }
}
