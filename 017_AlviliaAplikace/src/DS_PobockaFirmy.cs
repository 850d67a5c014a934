/*
 * Stores a branch dimension row for a company. It holds a branch code, a link to the owning
 * DS_Firma, place and establishment labels, its own address and coordinates, and links to country,
 * post office and district. The address fields repeat those on DS_Firma but are stored separately,
 * so a branch can sit at a different address from its company.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dimenze s pobočkami firem
    /// </summary>
    [DataInfo("DS pobočka firmy")]
    public class DS_PobockaFirmy : DatovyObjekt
    {
        /// <summary>
        /// Fixed to false for every branch row.
        /// </summary>
        public override bool GenerujeGUID { get { return false; } }

        /// <summary>
        /// Branch code without an index, unlike most of the text columns in this class.
        /// </summary>
        private string _Kod;
        [AXBindable("Kod")]
        public string Kod { get { return GetMemberValue<string>("Kod", ref _Kod); } set { SetMemberValue<string>("Kod", value, ref _Kod); } }

        /// <summary>
        /// Owning company. Nothing in this class requires it, so a branch row may be left without
        /// one.
        /// </summary>
        private DS_Firma _Firma;
        [AXBindable("Firma")]
        public DS_Firma Firma { get => GetMemberValue<DS_Firma>("Firma", ref _Firma); set => SetMemberValue<DS_Firma>("Firma", value, ref _Firma); }
        
        /// <summary>
        /// Misto and Provozovna are free text, and each is indexed separately.
        /// </summary>
        private string _Misto;
        [AXBindable("Misto")]
        [Indexed]
        public string Misto { get => GetMemberValue<string>("Misto", ref _Misto); set => SetMemberValue<string>("Misto", value, ref _Misto); }

        private string _Provozovna;
        [AXBindable("Provozovna")]
        [Indexed]
        public string Provozovna { get => GetMemberValue<string>("Provozovna", ref _Provozovna); set => SetMemberValue<string>("Provozovna", value, ref _Provozovna); }

        private string _Nazev;
        [AXBindable("Nazev")]
        [Indexed]
        public string Nazev { get => GetMemberValue<string>("Nazev", ref _Nazev); set => SetMemberValue<string>("Nazev", value, ref _Nazev); }

        private string _Ulice;
        [AXBindable("Ulice")]
        [Indexed]
        public string Ulice { get => GetMemberValue<string>("Ulice", ref _Ulice); set => SetMemberValue<string>("Ulice", value, ref _Ulice); }

        /// <summary>
        /// Postal code is kept as text, which preserves any leading zeros or spaces.
        /// </summary>
        private string _psc;
        [AXBindable("psc")]
        [Indexed]
        public string psc { get => GetMemberValue<string>("psc", ref _psc); set => SetMemberValue<string>("psc", value, ref _psc); }

        private string _Obec;
        [AXBindable("Obec")]
        [Indexed]
        public string Obec { get => GetMemberValue<string>("Obec", ref _Obec); set => SetMemberValue<string>("Obec", value, ref _Obec); }

        private DS_Zeme _Zeme;
        [AXBindable("Zeme")]
        public DS_Zeme Zeme { get => GetMemberValue<DS_Zeme>("Zeme", ref _Zeme); set => SetMemberValue<DS_Zeme>("Zeme", value, ref _Zeme); }

        private DS_Posta _Posta;
        [AXBindable("Posta")]
        public DS_Posta Posta { get => GetMemberValue<DS_Posta>("Posta", ref _Posta); set => SetMemberValue<DS_Posta>("Posta", value, ref _Posta); }

        /// <summary>
        /// Non-nullable coordinates, so a branch without a known position looks the same as one at
        /// 0.
        /// </summary>
        private double _Latitude;
        [AXBindable("Latitude")]
        [Indexed]
        public double Latitude { get => GetMemberValue<double>("Latitude", ref _Latitude); set => SetMemberValue<double>("Latitude", value, ref _Latitude); }

        private double _Longitude;
        [AXBindable("Longitude")]
        [Indexed]
        public double Longitude { get => GetMemberValue<double>("Longitude", ref _Longitude); set => SetMemberValue<double>("Longitude", value, ref _Longitude); }

        /// <summary>
        /// District link, through which the branch reaches its DS_Kraj region independently of the
        /// owning company's district.
        /// </summary>
        private DS_Okres _Okres;
        [AXBindable("Okres")]
        public DS_Okres Okres { get => GetMemberValue<DS_Okres>("Okres", ref _Okres); set => SetMemberValue<DS_Okres>("Okres", value, ref _Okres); }

        public DS_PobockaFirmy(Session session) : base(session) { }
    }
}
