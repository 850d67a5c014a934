/*
 * Holds a DS_Posta record: an indexed five-character Psc, a name, an Obec, a reference to DS_Okres
 * and indexed coordinates. Its short description is the Psc alone.
 */
using Torravio.Framework;
using DevExpress.Xpo;


namespace Alvilia.Aplikace
{
    [DataInfo("Dimenze pošta")]
    public class DS_Posta : DatovyObjekt
    {
        private double _Latitude;

        private double _Longitude;

        private string _Obec;

        private string _Nazev;

        private DS_Okres _Okres;

        private string _Psc;

        public DS_Posta(Session session)
            : base(session)



        {

        }
        public override bool GenerujeGUID => false;

        /// <summary>
        /// Size(5) limits the stored column to five characters, so a value such as "11000" fits but
        /// any longer text does not.
        /// </summary>
        [AXBindable("Psc")]
        [Size(5), Indexed()]
        public string Psc { get => GetMemberValue(ref _Psc); set => SetMemberValue(value, ref _Psc); }

        [AXBindable("Název")]
        [Indexed()]
        public string Nazev { get => GetMemberValue(ref _Nazev); set => SetMemberValue(value, ref _Nazev); }

        [AXBindable("Obec")]
        [Indexed()]
        public string Obec { get => GetMemberValue(ref _Obec); set => SetMemberValue(value, ref _Obec); }

        [AXBindable("Okres")]
        public DS_Okres Okres { get => GetMemberValue(ref _Okres); set => SetMemberValue(value, ref _Okres); }

        [AXBindable("Latitude")]
        [Indexed()]
        public double Latitude { get => GetMemberValue(ref _Latitude); set => SetMemberValue(value, ref _Latitude); }

        [AXBindable("Longitude")]
        [Indexed()]
        public double Longitude { get => GetMemberValue(ref _Longitude); set => SetMemberValue(value, ref _Longitude); }

        /// <summary>
        /// Only Psc is returned, so records sharing a Psc get the same short description. A null
        /// Psc yields null.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Psc;
        }
    }

}
