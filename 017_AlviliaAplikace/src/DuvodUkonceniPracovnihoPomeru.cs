/*
 * Defines an XPO persistent record with a Kod, a Nazev shown under the label "Důvod", and a
 * SluzebniPomer flag. All three are read and written through the base class's member accessors.
 * DejKratkyPopis joins Kod and Nazev.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Důvod ukončení prac. poměru"), Ciselnik]
    public class DuvodUkonceniPracovnihoPomeru : DatovyObjekt
    {
        public DuvodUkonceniPracovnihoPomeru(Session session) : base(session) { }
        string _Nazev;
        string _Kod;
        /// <summary>
        /// SluzebniPomer starts as false on a new object until it is set.
        /// </summary>
        bool _SluzebniPomer;

        [AXBindable("Kód ČSSZ", ShortDisplayName = "Kód")]
        public string Kod
        {
            get { return GetMemberValue(ref _Kod, nameof(Kod)); }
            set { SetMemberValue(value, ref _Kod, nameof(Kod)); }
        }

        [AXBindable("Služební poměr?")]
        public bool SluzebniPomer
        {
            get { return GetMemberValue(ref _SluzebniPomer, nameof(SluzebniPomer)); }
            set { SetMemberValue(value, ref _SluzebniPomer, nameof(SluzebniPomer)); }
        }

        [AXBindable("Důvod")]
        public string Nazev
        {
            get { return GetMemberValue(ref _Nazev, nameof(Nazev)); }
            set { SetMemberValue(value, ref _Nazev, nameof(Nazev)); }
        }

        /// <summary>
        /// Gives "Kod Nazev" with one space, e.g. "A" and "B" become "A B"; a null Kod becomes
        /// empty and leaves a leading space.
        /// </summary>
        public override string DejKratkyPopis() { return string.Format("{0} {1}", this.Kod, this.Nazev); }
    }
}
