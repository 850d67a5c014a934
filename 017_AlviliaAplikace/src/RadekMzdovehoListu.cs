/*
 * Persists one RadekMzdovehoListu row: a reference to its SkupinaRadkuMzdovehoListu group, a row
 * number and a name. It also holds a collection of VazbaDruhMzdyMzdovyList links joined through
 * the "RadekML-VazbaMLDM" association.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Řádek mzdového listu")]
    public class RadekMzdovehoListu : DatovyObjekt
    {
        public RadekMzdovehoListu(Session session) : base(session) { }

        /// <summary>
        /// This is a plain reference without an Association attribute, so no back collection is
        /// declared for it here.
        /// </summary>
        private SkupinaRadkuMzdovehoListu _Skupina;
        [AXBindable("Skupina")]
        public SkupinaRadkuMzdovehoListu Skupina
        {
            get { return GetMemberValue<SkupinaRadkuMzdovehoListu>("Skupina", ref _Skupina); }
            set { SetMemberValue<SkupinaRadkuMzdovehoListu>("Skupina", value, ref _Skupina); }
        }

        private int _CisloRadku;
        [AXBindable("ř.")]
        public int CisloRadku
        {
            get { return GetMemberValue<int>("CisloRadku", ref _CisloRadku); }
            set { SetMemberValue<int>("CisloRadku", value, ref _CisloRadku); }
        }

        private string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev", ref _Nazev); }
            set { SetMemberValue<string>("Nazev", value, ref _Nazev); }
        }

        [AXBindable("Druhy mezd"), Association("RadekML-VazbaMLDM")]
        public XPCollection<VazbaDruhMzdyMzdovyList> DruhyMezd { get { return GetCollection<VazbaDruhMzdyMzdovyList>("DruhyMezd"); } }

        /// <summary>
        /// Joins the group name and the row name with " - ". A missing group leaves the text
        /// starting with " - ", as in " - X".
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Skupina?.Nazev} - {Nazev}";
        }
    }
}
