/*
 * Defines an XPO persistent record with a Kod of at most three characters and a Nazev, both kept
 * through the base class's member accessors. DejKratkyPopis joins the two with a space.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{ 
    [DataInfo("Druh vydělečné činnosti"), Ciselnik]
    public class DruhVydelecneCinnosti : DatovyObjekt
    {
        public DruhVydelecneCinnosti(Session session) : base(session) { }

        string _Nazev;
        string _Kod;

        /// <summary>
        /// Size(3) limits the stored Kod column to three characters; the backing fields are
        /// declared above the properties, which does not change behaviour.
        /// </summary>
        [Size(3), DisplayName("Kód vydělečné činnosti"), AXBindable("Kod")]
        public string Kod
        {
            get { return GetMemberValue(ref _Kod, nameof(Kod)); }
            set { SetMemberValue(value, ref _Kod, nameof(Kod)); }
        }

        [DisplayName("Název vydělečné činnosti"), AXBindable("Nazev")]
        public string Nazev
        {
            get { return GetMemberValue(ref _Nazev, nameof(Nazev)); }
            set { SetMemberValue(value, ref _Nazev, nameof(Nazev)); }
        }

        public override string DejKratkyPopis() { return string.Format("{0} {1}", this.Kod, this.Nazev); }
    }
}
