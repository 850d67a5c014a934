/*
 * Persistent record pairing a code with a path and the name and password used to access that path.
 * Each property reads and writes through the base class member-value helpers under its own name,
 * and the code also serves as the short description.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Cesta k souboru")]
    public class CestaKSouboru : DatovyObjekt
    {
        public CestaKSouboru(Session session) : base(session)
        {
        }

        string _Kod;
        [AXBindable("Kód")]
        public string Kod
        {
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }

        string _Cesta;

        [AXBindable("Cesta")]
        public string Cesta
        {
            get { return GetMemberValue(nameof(Cesta), ref _Cesta); }
            set { SetMemberValue(nameof(Cesta), value, ref _Cesta); }
        }

        string _PristupJmeno;
        [AXBindable("Jméno")]
        public string PristupJmeno
        {
            get { return GetMemberValue(nameof(PristupJmeno), ref _PristupJmeno); }
            set { SetMemberValue(nameof(PristupJmeno), value, ref _PristupJmeno); }
        }

        string _PristupHeslo;

        [AXBindable("Heslo")]
        public string PristupHeslo
        {
            get { return GetMemberValue(nameof(PristupHeslo), ref _PristupHeslo); }
            set { SetMemberValue(nameof(PristupHeslo), value, ref _PristupHeslo); }
        }

        /// <summary>
        /// Returns the code as the short text for this record, so a record with no code yields
        /// null.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Kod;
        }
    }
}
