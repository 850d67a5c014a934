/*
 * Holds one entry of the occupation classification code list as a code and a name, and shows it as
 * code followed by name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Klasifikace zaměstnání")]
    [Ciselnik]
    public class KlasifikaceZamestnani : DatovyObjekt
    {
        public KlasifikaceZamestnani(Session session) : base(session) { }
        [DisplayName("Kód položky")]
        [AXBindable("Kod")]
        public string Kod { get => GetMemberValue(nameof(Kod), ref _Kod); set => SetMemberValue(nameof(Kod), value, ref _Kod); }
        string _Kod;
        [DisplayName("Název položky klasifikace")]
        [AXBindable("Název")]
        public string Nazev { get => GetMemberValue(nameof(Nazev), ref _Nazev); set => SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        string _Nazev;

        public override string DejKratkyPopis()
        {
            return $"{Kod} {Nazev}";
        }
    }
}
