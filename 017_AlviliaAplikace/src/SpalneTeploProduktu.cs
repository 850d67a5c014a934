/*
 * Holds a dated SpalneTeplo value for one product over the period ObdobiOd to ObdobiDo. The
 * "Produkt-SpalneTeplo" association lets a product hold several such records. Values persist
 * through GetMemberValue/SetMemberValue keyed by property name.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Spalne teplo - datový objekt
    /// </summary>
    [DataInfo("Spalne teplo")]
    public class SpalneTeploProduktu : DatovyObjekt
    {
        public SpalneTeploProduktu(Session session) : base(session) { }

        private Produkt _Produkt;
        [AXBindable("Produkt")]
        [Association("Produkt-SpalneTeplo")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>("Produkt", ref _Produkt); }
            set { SetMemberValue<Produkt>("Produkt", value, ref _Produkt); }
        }

        /// <summary>
        /// A non-nullable DateTime, so an unset bound holds DateTime.MinValue. The order of the two
        /// bounds is not checked here.
        /// </summary>
        private DateTime _ObdobiOd;
        [AXBindable("Platné OD")]
        public DateTime ObdobiOd
        {
            get { return GetMemberValue<DateTime>("ObdobiOd", ref _ObdobiOd); }
            set { SetMemberValue<DateTime>("ObdobiOd", value, ref _ObdobiOd); }
        }

        private DateTime _ObdobiDo;
        [AXBindable("Platné DO")]
        public DateTime ObdobiDo
        {
            get { return GetMemberValue<DateTime>("ObdobiDo", ref _ObdobiDo); }
            set { SetMemberValue<DateTime>("ObdobiDo", value, ref _ObdobiDo); }
        }

        private double _SpalneTeplo;
        /// <summary>
        /// "n3" is passed to AXBindable; read as a .NET numeric format, it shows three decimal
        /// places.
        /// </summary>
        [AXBindable("Spalné teplo", "n3")]
        public double SpalneTeplo
        {
            get { return GetMemberValue<double>("SpalneTeplo", ref _SpalneTeplo); }
            set { SetMemberValue<double>("SpalneTeplo", value, ref _SpalneTeplo); }
        }

        /// <summary>
        /// Joins the product code and the value with no separator; for example, code "P1" and 38.5
        /// give "P138.5" in the current culture's number format. With no product, only the number
        /// remains.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Produkt?.Kod}{SpalneTeplo}";
        }
    }
}
