/*
 * Defines an XPO persistent record with a Kod limited by Size(3) to a three-character column and a
 * Nazev of default length. Both properties are read and written through the base class's member
 * accessors. DejKratkyPopis builds a one-line text from the two values.
 */
#nullable disable
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Druh důchodu"), Ciselnik]
    public class DruhDuchodu : DatovyObjekt
    {
        public DruhDuchodu(Session session) : base(session) { }

        string _Kod;
        [DisplayName("Kód pro ČSSZ"), AXBindable("Kód")]
        [Size(3)]
        public string Kod
        {
            get { return GetMemberValue(ref _Kod, nameof(Kod)); }
            set { SetMemberValue(value, ref _Kod, nameof(Kod)); }
        }

        string _Nazev;
        [DisplayName("Název důchodu"), AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(ref _Nazev, nameof(Nazev)); }
            set { SetMemberValue(value, ref _Nazev, nameof(Nazev)); }
        }

        /// <summary>
        /// Joins Kod and Nazev with one space; string.Format treats a null argument as empty, so a
        /// null Kod and Nazev "X" give " X".
        /// </summary>
        public override string DejKratkyPopis() { return string.Format("{0} {1}", this.Kod, this.Nazev); }
    }
}
