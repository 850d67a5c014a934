/*
 * Persistent data object for a product warranty, holding a code, a name, a description and the
 * warranty length in months. Each property reads and writes its backing field through the
 * framework's GetMemberValue and SetMemberValue. The two description overrides build display text
 * from the name alone or from the code and the name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Kody zaruky produktu.
    /// </summary>
    [DataInfo("Záruka produktu")]
    public class ZarukaProduktu : DatovyObjekt
    {
        public ZarukaProduktu(Session session)
            : base(session)
        { }

        private string _Kod;

        [AXBindable("Kód")]
        public string Kod
        {
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }

        private string _Nazev;

        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }

        private string _Popis;

        [AXBindable("Popis")]
        public string Popis
        {
            get { return GetMemberValue(nameof(Popis), ref _Popis); }
            set { SetMemberValue(nameof(Popis), value, ref _Popis); }
        }

        public override string DejKratkyPopis()
        {
            // Returns just the name; a null Nazev gives an empty string.
            return string.Format("{0}", this.Nazev);
        }

        public override string DejDlouhyPopis()
        {
            // With Kod "Z24" and Nazev "Standard" this gives "Z24 Standard"; a null Kod gives "
            // Standard", since string.Format prints null arguments as empty.
            return string.Format("{0} {1}", this.Kod, this.Nazev);
        }

        private int _DelkaZarukyvMesicich;

        [AXBindable("Délka záruky v měsících")]
        public int DelkaZarukyvMesicich
        {
            get { return GetMemberValue(nameof(DelkaZarukyvMesicich), ref _DelkaZarukyvMesicich); }
            set { SetMemberValue(nameof(DelkaZarukyvMesicich), value, ref _DelkaZarukyvMesicich); }
        }
    }
}
