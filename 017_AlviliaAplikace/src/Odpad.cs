/*
 * Code-list (Ciselnik) entry for a waste type with a unique code of up to eight characters, a name
 * of up to 250 and a category of up to three. DejKratkyPopis and DejDlouhyPopis show the code and
 * the code with the name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Odpad")]
    [Ciselnik]
    public class Odpad : DatovyObjekt
    {
        /// <summary>
        /// Forwards the XPO Session to the base class.
        /// </summary>
        public Odpad(Session session)
            : base(session)
        {
        }

        private string _Kod;
        /// <summary>
        /// Size(8) caps the column length, and the unique index makes the database reject a second
        /// Odpad with the same Kod.
        /// </summary>
        [Size(8)]
        [AXBindable("Kód")]
        [Indexed(Unique = true)]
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
        [Size(250)]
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

        private string _Kategorie;
        /// <summary>
        /// Short text capped at three characters by Size(3). It is not a reference to another type.
        /// </summary>
        [AXBindable("Kategorie")]
        [Size(3)]
        public string Kategorie
        {
            get
            {
                return GetMemberValue("Kategorie", ref this._Kategorie);
            }
            set
            {
                SetMemberValue("Kategorie", value, ref this._Kategorie);
            }
        }

        /// <summary>
        /// Returns Kod as stored.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Kod;
        }
        /// <summary>
        /// Code and name joined by a space. A null Nazev gives the code followed by a trailing
        /// space.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            return $"{Kod} {Nazev}";
        }
    }
}
