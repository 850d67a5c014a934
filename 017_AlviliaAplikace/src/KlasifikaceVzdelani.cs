/*
 * Holds one entry of the education classification code list, with a code, name and unlimited
 * description, and shows it as code followed by name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Klasifikace vzdělání")]
    [Ciselnik]
    public class KlasifikaceVzdelani : DatovyObjekt
    {
        public KlasifikaceVzdelani(Session session) : base(session) { }
        /// <summary>
        /// The code column is limited to 3 characters.
        /// </summary>
        [AXBindable("Kód")]
        [Size(3)]
        public string Kod { get => GetMemberValue(nameof(Kod), ref _Kod); set => SetMemberValue(nameof(Kod), value, ref _Kod); }
        string _Kod;
        [DisplayName("Název")]
        [AXBindable("Název")]
        public string Nazev { get => GetMemberValue(nameof(Nazev), ref _Nazev); set => SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        string _Nazev;
        [AXBindable("Popis")]
        [Size(-1)]
        public string Popis { get => GetMemberValue(nameof(Popis), ref _Popis); set => SetMemberValue(nameof(Popis), value, ref _Popis); }
        string _Popis;

        public override string DejKratkyPopis()
        {
            return $"{Kod} {Nazev}";
        }
    }
}
