/*
 * Promotional discount record with a name, a discount value, an active flag and an optional date
 * window, linked to products through the "SlevaNaProduktAkce-Produkty" association. OnSale is a
 * PersistentAlias, so its condition is written as a criteria expression that AXEvaluateAlias
 * evaluates. SlevaNaProduktAkceValidace requires DatumOd to be before DatumDo when both are set.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Sleva na produkt akce - datový objekt
    /// </summary>
    [DataInfo("Sleva na produkt akce")]
    [Ciselnik]
    public class SlevaNaProduktAkce : DatovyObjekt
    {
        public SlevaNaProduktAkce(Session session) : base(session) { }

        private string _Nazev;
        [AXBindable("Název")]
        [MainDisplay]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev", ref _Nazev); }
            set { SetMemberValue<string>("Nazev", value, ref _Nazev); }
        }

        /// <summary>
        /// No range check is applied to Sleva here.
        /// </summary>
        private decimal _Sleva;
        [AXBindable("Sleva")]
        public decimal Sleva
        {
            get { return GetMemberValue<decimal>("Sleva", ref _Sleva); }
            set { SetMemberValue<decimal>("Sleva", value, ref _Sleva); }
        }

        private bool _JePlatny;
        [AXBindable("Je platný")]
        public bool JePlatny
        {
            get { return GetMemberValue<bool>("JePlatny", ref _JePlatny); }
            set { SetMemberValue<bool>("JePlatny", value, ref _JePlatny); }
        }

        /// <summary>
        /// In the OnSale expression, a null DatumOd or DatumDo leaves that side of the window open.
        /// </summary>
        private DateTime? _DatumOd;
        [AXBindable("Datum od")]
        public DateTime? DatumOd
        {
            get { return GetMemberValue<DateTime?>("DatumOd", ref _DatumOd); }
            set { SetMemberValue<DateTime?>("DatumOd", value, ref _DatumOd); }
        }

        private DateTime? _DatumDo;
        [AXBindable("Datum do")]
        public DateTime? DatumDo
        {
            get { return GetMemberValue<DateTime?>("DatumDo", ref _DatumDo); }
            set { SetMemberValue<DateTime?>("DatumDo", value, ref _DatumDo); }
        }

        /// <summary>
        /// True only when JePlatny is set and the current local time lies inside the window, with
        /// both bounds inclusive. For example, DatumOd yesterday, DatumDo null and JePlatny true
        /// gives true. Because the expression uses the current time, the result can change with no
        /// property being written.
        /// </summary>
        [AXBindable("On sale")]
        [PersistentAlias("JePlatny and (DatumOd is null or DatumOd <= LocalDateTimeNow()) and (DatumDo is null or DatumDo >= LocalDateTimeNow())")]
        public bool OnSale
        {
            get { return AXEvaluateAlias<bool>("OnSale", true); }
        }

        [AXBindable("Produkty")]
        [Association("SlevaNaProduktAkce-Produkty")]
        public XPCollection<Produkt> Produkty
        {
            get { return GetCollection<Produkt>("Produkty"); }
        }

        /// <summary>
        /// Returns Nazev as it is, which may be null.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }
    }
}
