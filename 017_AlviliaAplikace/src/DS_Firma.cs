/*
 * Stores a company dimension row. It holds identification (Ico, Kod, Nazev), a postal address, map
 * coordinates, and references to country, post office, district and company-type rows. The Okres
 * reference leads on to DS_Kraj, so companies can be grouped by region through their district.
 * DS_PobockaFirmy and DS_ObratUctu both refer to this class.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dimenze s firmami
    /// </summary>
    [DataInfo("DS firma")]
    public class DS_Firma : DatovyObjekt
    {
        /// <summary>
        /// Fixed to false for every company row.
        /// </summary>
        public override bool GenerujeGUID { get { return false; } }

        private string _Ico;
        [AXBindable("Ico")]
        [Indexed]
        public string Ico { get => GetMemberValue<string>("Ico", ref _Ico); set => SetMemberValue<string>("Ico", value, ref _Ico); }

        /// <summary>
        /// Kod is the one text column in this class without an index, so filtering or sorting by it
        /// does not use an index.
        /// </summary>
        private string _Kod;
        [AXBindable("Kod")]
        public string Kod { get { return GetMemberValue<string>("Kod", ref _Kod); } set { SetMemberValue<string>("Kod", value, ref _Kod); } }

        private string _Nazev;
        [AXBindable("Nazev")]
        [Indexed]
        public string Nazev { get { return GetMemberValue<string>("Nazev", ref _Nazev); } set { SetMemberValue<string>("Nazev", value, ref _Nazev); } }

        private string _Ulice;
        [AXBindable("Ulice")]
        [Indexed]
        public string Ulice { get => GetMemberValue<string>("Ulice", ref _Ulice); set => SetMemberValue<string>("Ulice", value, ref _Ulice); }

        private string _psc;
        [AXBindable("psc")]
        [Indexed]
        public string psc { get => GetMemberValue<string>("psc", ref _psc); set => SetMemberValue<string>("psc", value, ref _psc); }

        private string _Obec;
        [AXBindable("Obec")]
        [Indexed]
        public string Obec { get => GetMemberValue<string>("Obec", ref _Obec); set => SetMemberValue<string>("Obec", value, ref _Obec); }

        /// <summary>
        /// Links to a country row. Posta, Okres and TypFirmy below link to other dimension rows in
        /// the same way, holding a reference rather than copied text.
        /// </summary>
        private DS_Zeme _Zeme;
        [AXBindable("Zeme")]
        public DS_Zeme Zeme { get => GetMemberValue<DS_Zeme>("Zeme", ref _Zeme); set => SetMemberValue<DS_Zeme>("Zeme", value, ref _Zeme); }
        
        private DS_Posta _Posta;
        [AXBindable("Posta")]
        public DS_Posta Posta { get => GetMemberValue<DS_Posta>("Posta", ref _Posta); set => SetMemberValue<DS_Posta>("Posta", value, ref _Posta); }

        /// <summary>
        /// Non-nullable double with no range check, so a company without a known position cannot be
        /// told apart from one at coordinate 0.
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
        /// District link. DS_Okres in turn links to DS_Kraj, which gives the company its region.
        /// </summary>
        private DS_Okres _Okres;
        [AXBindable("Okres")]
        public DS_Okres Okres { get => GetMemberValue<DS_Okres>("Okres", ref _Okres); set => SetMemberValue<DS_Okres>("Okres", value, ref _Okres); }

        private DS_TypFirmy _TypFirmy;
        [AXBindable("TypFirmy")]
        public DS_TypFirmy TypFirmy { get => GetMemberValue<DS_TypFirmy>("TypFirmy", ref _TypFirmy); set => SetMemberValue<DS_TypFirmy>("TypFirmy", value, ref _TypFirmy); }

        public DS_Firma(Session session) : base(session) { }
    }
}
