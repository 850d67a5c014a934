/*
 * Code-list (Ciselnik) entry for a packing material with a five-character code, a name and a unit.
 * DejKratkyPopis shows the code and DejDlouhyPopis shows the code and name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Type of packing material
    /// </summary>
    [DataInfo("Obalový materiál")]
    [Ciselnik]
    public class ObalovyMaterial : DatovyObjekt
    {
        /// <summary>
        /// Only passes the XPO Session to the base class.
        /// </summary>
        public ObalovyMaterial(Session session) : base(session)
        {
        
        }
        private string _Kod;
        /// <summary>
        /// Limited to five characters by Size(5). It has no unique index, so the database allows
        /// repeated codes.
        /// </summary>
        [AXBindable("Kód")]
        [Size(5)]
        public string Kod
        {
            get
            {
                return GetMemberValue("Kod", ref this._Kod);
            }
            set
            {
                SetMemberValue("Kod", value, ref this._Kod);
            }
        }

        private string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get
            {
                return GetMemberValue("Nazev", ref this._Nazev);
            }
            set
            {
                SetMemberValue("Nazev", value, ref this._Nazev);
            }
        }
        private Jednotka _Jednotka;
        /// <summary>
        /// Plain reference to a Jednotka with no Association.
        /// </summary>
        [AXBindable("Jednotka")]
        public Jednotka Jednotka
        {
            get
            {
                return GetMemberValue("Jednotka", ref this._Jednotka);
            }
            set
            {
                SetMemberValue("Jednotka", value, ref this._Jednotka);
            }
        }


        /// <summary>
        /// Returns Kod unchanged, which is null for an entry without a code.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Kod;
        }
        /// <summary>
        /// Produces "Kod Nazev" with one space, so "PAL" and "Pallet" give "PAL Pallet". A null
        /// part appears as empty text.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            return $"{Kod} {Nazev}";
        }
    }


}
