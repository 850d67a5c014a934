/*
 * Stores an entry marked with the Ciselnik attribute that pairs a row number with its text, and
 * describes it as the two joined by a space.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Řádek výplatního lístku")]
    [Ciselnik]
    public class RadekVyplatnihoListku : DatovyObjekt
    {
        public RadekVyplatnihoListku(Session session) : base(session) { }

        private int _Radek;
        [AXBindable("Řádek")]
        public int Radek
        {
            get { return GetMemberValue<int>("Radek", ref _Radek); }
            set { SetMemberValue<int>("Radek", value, ref _Radek); }
        }

        private string _Text;
        [AXBindable("Text")]
        public string Text
        {
            get { return GetMemberValue<string>("Text", ref _Text); }
            set { SetMemberValue<string>("Text", value, ref _Text); }
        }

        /// <summary>
        /// Row 5 with text "X" gives "5 X". A null text leaves "5 " with its trailing space.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Radek} {Text}";
        }
    }
}
