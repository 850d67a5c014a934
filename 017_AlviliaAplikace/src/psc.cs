/*
 * A persisted PSČ record (an XPO object) holding a postal code with its post office, town and town
 * part, district, country, coordinates and ZUJ. The address rules query these records by Psc, and
 * each new record defaults its country to the first home country found.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("PSČ")]
    public class PSC : DatovyObjekt
    {
        public PSC(Session session)
            : base(session)
        {

        }

        private string _Psc;
        /// <summary>
        /// Limited to 5 characters and indexed, which suits lookups by the space-free code such as
        /// "11000".
        /// </summary>
        [AXBindable("Psč")]
        [Size(5)]
        [Indexed]
        public string Psc
        {
            get { return GetMemberValue(nameof(Psc), ref _Psc); }
            set { SetMemberValue(nameof(Psc), value, ref _Psc); }
        }

        private string _Posta;
        [AXBindable("Pošta")]
        public string Posta
        {
            get { return GetMemberValue(nameof(Posta), ref _Posta); }
            set { SetMemberValue(nameof(Posta), value, ref _Posta); }
        }

        private string _CastObce;
        [AXBindable("Část obce")]
        public string CastObce
        {
            get { return GetMemberValue(nameof(CastObce), ref _CastObce); }
            set { SetMemberValue(nameof(CastObce), value, ref _CastObce); }
        }

        private string _Obec;
        [AXBindable("Obec")]
        public string Obec
        {
            get { return GetMemberValue(nameof(Obec), ref _Obec); }
            set { SetMemberValue(nameof(Obec), value, ref _Obec); }
        }

        private Okres _Okres;
        [AXBindable("Okres")]
        public Okres Okres
        {
            get { return GetMemberValue(nameof(Okres), ref _Okres); }
            set { SetMemberValue(nameof(Okres), value, ref _Okres); }
        }

        private Zeme _Zeme;
        [AXBindable("Země")]
        public Zeme Zeme
        {
            get { return GetMemberValue(nameof(Zeme), ref _Zeme); }
            set { SetMemberValue(nameof(Zeme), value, ref _Zeme); }
        }

        /// <summary>
        /// These are plain doubles, so a record without coordinates reads 0 rather than null.
        /// </summary>
        private double _Latitude;
        [AXBindable("Latitude")]
        public double Latitude
        {
            get { return GetMemberValue(nameof(Latitude), ref _Latitude); }
            set { SetMemberValue(nameof(Latitude), value, ref _Latitude); }
        }

        private double _Longitude;
        [AXBindable("Longitude")]
        public double Longitude
        {
            get { return GetMemberValue(nameof(Longitude), ref _Longitude); }
            set { SetMemberValue(nameof(Longitude), value, ref _Longitude); }
        }

        private string _ZUJ;
        [AXBindable("ZÚJ")]
        public string ZUJ
        {
            get { return GetMemberValue(nameof(ZUJ), ref _ZUJ); }
            set { SetMemberValue(nameof(ZUJ), value, ref _ZUJ); }
        }

        /// <summary>
        /// Picks the first Zeme with JeTuzemsko set. If none exists, Zeme stays null.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            this.Zeme = Session.Query<Zeme>().Where(z => z.JeTuzemsko).FirstOrDefault();
        }

        /// <summary>
        /// Uses the same town-part rule as the address rules. Psc "11000", Obec "Praha" and
        /// CastObce "Smíchov" give "11000 Praha - Smíchov".
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Psc} {Obec + (string.IsNullOrWhiteSpace(CastObce) || Obec == CastObce ? null : " - " + CastObce)}";
        }
    }
}
