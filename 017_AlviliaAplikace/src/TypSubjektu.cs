/*
 * Code-list entity for subject types with a short code and a name, where the name doubles as the
 * short description.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Typ subjektu")]
    [Ciselnik]
    public class TypSubjektu : DatovyObjekt
    {
        public TypSubjektu(Session session)
            : base(session)
        {
        }

		#region DevRide - nasledujici kod do formy dodat nelze
        public override string DejKratkyPopis()
        {
            return Nazev;
        }
		#endregion

		#region Field Kod
        private string _Kod;

        /// <summary>
        /// Size(5) limits the persisted column to five characters.
        /// </summary>
        [AXBindable("Kód")]
        [Size(5)]
        public string Kod
        {
            // Reads and writes go through the framework accessors, with the backing field passed
            // by reference.
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }
		#endregion Field Kod

		#region Field Nazev
        private string _Nazev;

        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }
		#endregion Field Nazev
    }
}
