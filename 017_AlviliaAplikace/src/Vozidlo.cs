/*
 * Vozidlo is a persisted record holding SPZ, Typ, a free-text Ridic, an owning Subjekt and a note.
 * Rozvoz and RozvozovaLinka point at it through their Vozidlo properties.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Vozidlo")]
    [Ciselnik]
    public class Vozidlo : DatovyObjekt
    {
        public Vozidlo(Session session) : base(session)
        {
        }

        private string _SPZ;
        [AXBindable("SPZ")]
        public string SPZ
        {
            get { return GetMemberValue(nameof(SPZ), ref _SPZ); }
            set { SetMemberValue(nameof(SPZ), value, ref _SPZ); }
        }

        private string _Typ;
        [AXBindable("Typ")]
        public string Typ
        {
            get { return GetMemberValue(nameof(Typ), ref _Typ); }
            set { SetMemberValue(nameof(Typ), value, ref _Typ); }
        }

        /// <summary>
        /// Plain text, not linked to any Zamestnanec or Ridic record, so a driver change elsewhere
        /// does not update it.
        /// </summary>
        private string _Ridic;
        [AXBindable("Řidič")]
        public string Ridic
        {
            get { return GetMemberValue(nameof(Ridic), ref _Ridic); }
            set { SetMemberValue(nameof(Ridic), value, ref _Ridic); }
        }

        private Subjekt _Vlastnik;
        [AXBindable("Vlastnik")]
        public Subjekt Vlastnik
        {
            get { return GetMemberValue(nameof(Vlastnik), ref _Vlastnik); }
            set { SetMemberValue(nameof(Vlastnik), value, ref _Vlastnik); }
        }

        private string _Poznamka;
        [AXBindable("Poznámka")]
        public string Poznamka
        {
            get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
            set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
        }

        public override string DejKratkyPopis()
        {
            // SPZ and Typ joined by one space; a null Typ still leaves the trailing space.
            return $"{SPZ} {Typ}";
        }
    }

}
namespace Alvilia.Aplikace
{
    public class KartaAttribute
    {
    }
}
