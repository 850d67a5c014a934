/*
 * Persistent per-country localization of a Produkt, joined through the Produkt-Lokalizace
 * association, holding a country, an optional VAT rate kind, names, an annotation and a
 * description. Two read-only aliases build on each other and are evaluated from expressions rather
 * than stored. DruhSazbyDPHNotnull resolves the VAT kind, falling back to the product's own kind,
 * and SazbaDPH combines that kind with Zeme to look up today's rate.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Lokalizace produktu")]
    public class LokalizaceProduktu : DatovyObjekt
    {

        public LokalizaceProduktu(Session session) : base(session) { }

        public override bool GenerujeGUID
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Reports the owning product as the parent, which is null until Produkt is set.
        /// </summary>
        public override DatovyObjekt DejNadrizenyObjekt()
        {
            return Produkt;
        }



        private Produkt _Produkt;
        [AXBindable("Produkt")]
        [Association("Produkt-Lokalizace")]
        public Produkt Produkt
        {
            get { return GetMemberValue(nameof(Produkt), ref _Produkt); }
            set { SetMemberValue(nameof(Produkt), value, ref _Produkt); }
        }


        private Zeme _Zeme;
        [AXBindable("Země")]
        public Zeme Zeme
        {
            get { return GetMemberValue(nameof(Zeme), ref _Zeme); }
            set { SetMemberValue(nameof(Zeme), value, ref _Zeme); }
        }


        /// <summary>
        /// Null means this localization inherits the product's VAT kind through
        /// DruhSazbyDPHNotnull.
        /// </summary>
        private DruhSazbyDPHEnum? _DruhSazbyDPH;
        [AXBindable("Druh sazby DPH")]
        public DruhSazbyDPHEnum? DruhSazbyDPH
        {
            get { return GetMemberValue(nameof(DruhSazbyDPH), ref _DruhSazbyDPH); }
            set { SetMemberValue(nameof(DruhSazbyDPH), value, ref _DruhSazbyDPH); }
        }


        [PersistentAlias("iif(DruhSazbyDPH is null,Produkt.DruhSazbyDPH,DruhSazbyDPH)")]
        public DruhSazbyDPHEnum DruhSazbyDPHNotnull
        {
            get { return AXEvaluateAlias<DruhSazbyDPHEnum>(nameof(DruhSazbyDPHNotnull), true, false); }
        }


        /// <summary>
        /// Takes the highest Sazba among SkupinaDPH rows of the resolved kind that are offered for
        /// sale, valid today with both bounds inclusive, and belong to the same country; the ^
        /// refers to this localization. With matching rows of 10 and 21 the result is 21, and with
        /// no match it is null, so callers must handle a missing rate.
        /// </summary>
        [AXBindable("Sazba DPH", ShortDisplayName = "DPH", Mask = "n0")]
        [PersistentAlias("[<SkupinaDPH>][DruhSazby = ^.DruhSazbyDPHNotnull and NabizetProProdej and PlatnaOd <= Today() and PlatnaDo >= Today() and Zeme.Oid = ^.Zeme.Oid].Max(Sazba)")]
        public double? SazbaDPH
        {
            get { return AXEvaluateAlias<double?>(nameof(SazbaDPH), true, false); }
        }


        private string _Nazev;
        [AXBindable("Název")]
        [Size(1024)]
        public string Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }


        private string _Nazev1;
        [AXBindable("Název (2)")]
        [Size(1024)]
        public string Nazev1
        {
            get { return GetMemberValue(nameof(Nazev1), ref _Nazev1); }
            set { SetMemberValue(nameof(Nazev1), value, ref _Nazev1); }
        }


        private string _Anotace;
        [AXBindable("Anotace")]
        [Size(1024)]
        public string Anotace
        {
            get { return GetMemberValue(nameof(Anotace), ref _Anotace); }
            set { SetMemberValue(nameof(Anotace), value, ref _Anotace); }
        }


        /// <summary>
        /// Unlimited length, unlike the 1024-character limit on the names and the annotation.
        /// </summary>
        private string _Popis;
        [AXBindable("Popis")]
        [Size(SizeAttribute.Unlimited)]
        public string Popis
        {
            get { return GetMemberValue(nameof(Popis), ref _Popis); }
            set { SetMemberValue(nameof(Popis), value, ref _Popis); }
        }

    }
}
