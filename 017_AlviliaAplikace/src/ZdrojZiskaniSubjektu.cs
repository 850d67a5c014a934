/*
 * Persistent lookup object holding a Nazev and a short Kod; its short description is the Nazev.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Zdroj získání subjektů")]
    public class ZdrojZiskaniSubjektu : DatovyObjekt
    {

        public ZdrojZiskaniSubjektu(Session session) : base(session)
        {

        }

        /// <summary>
        /// Returns Nazev as is, so it is null while no name is set.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }


        string _Nazev;
        /// <summary>
        /// Název
        /// </summary>
        [AXBindable("Název")]
        public string Nazev
        {
            get
            {
                return GetMemberValue(ref _Nazev);

            }
            set
            {
                SetMemberValue(ref _Nazev, value);
            }
        }

        /// <summary>
        /// Backing field for Kod; the Size(5) attribute on the property limits the stored code to
        /// five characters.
        /// </summary>
        string _Kod;
        /// <summary>
        /// Kod
        /// </summary>
        [AXBindable("Kód")]
        [Size(5)]
        public string Kod
        {
            get
            {
                return GetMemberValue(ref _Kod);

            }
            set
            {
                SetMemberValue(ref _Kod, value);
            }
        }
    }
}
