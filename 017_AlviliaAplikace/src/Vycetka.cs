/*
 * Defines a persistent counting sheet of a chosen DruhVycetky that owns its rows and exposes their
 * summed amount as CastkaCelkem.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Výčetka")]
    public class Vycetka : DatovyObjekt
    {
        private DruhVycetky _DruhVycetky;

        [AXBindable("Druh")]
        public DruhVycetky DruhVycetky
        {
            get { return GetMemberValue<DruhVycetky>("DruhVycetky", ref _DruhVycetky); }
            set { SetMemberValue("DruhVycetky", value, ref _DruhVycetky); }
        }

        [Association("Vycetka-RadekVycetky")]
        [AXBindable("Řádky")]
        [PevnaVazba]
        public XPCollection<RadekVycetky> Radky
        {
            get { return GetCollection<RadekVycetky>("Radky"); }
        }

        /// <summary>
        /// Sums Pocet times Hodnota over all rows, with IsNull giving 0 for a sheet without rows;
        /// rows of 2 × 500 and 3 × 100 total 1300.
        /// </summary>
        [AXBindable("Částka celkem", "n2")]
        [PersistentAlias("IsNull(Radky.sum(ToDecimal(Pocet)*Hodnota), 0)")]
        public decimal CastkaCelkem
        {
            get { return AXEvaluateAlias<decimal>("CastkaCelkem", true, false); }
        }

        public Vycetka(Session session)
            : base(session)
        {
        }

        public override bool GenerujeGUID => false;

        /// <summary>
        /// The short description is the kind's own description, which is empty when no kind is set.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0}", DruhVycetky);
        }
    }
}
