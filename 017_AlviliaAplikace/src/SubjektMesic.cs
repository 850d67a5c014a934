/*
 * Persistent per-month record for a Subjekt holding year, month, an hours transfer as a TimeSpan
 * and a daily workload in hours. Every value goes through the framework's GetMemberValue and
 * SetMemberValue by name, with no backing fields declared in this class.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Subjekt měsíc")]
    public class SubjektMesic : DatovyObjekt
    {
        public SubjektMesic(Session session)
            : base(session)
        {
        }
        /// <summary>
        /// Opts this record out of GUID generation.
        /// </summary>
        public override bool GenerujeGUID => false;

        /// <summary>
        /// The association name pairs this reference with the collection end of the same-named XPO
        /// association declared on Subjekt.
        /// </summary>
        [Association("Subjekt-MesicniUdaje")]
        [AXBindable("Subjekt")]
        public Subjekt Subjekt
        {
            get { return GetMemberValue<Subjekt>(nameof(Subjekt)); }
            set { SetMemberValue<Subjekt>(value, nameof(Subjekt)); }
        }

        [AXBindable("Rok")]
        public int Rok
        {
            get { return GetMemberValue<int>(nameof(Rok)); }
            set { SetMemberValue<int>(value, nameof(Rok)); }
        }

        [AXBindable("Měsíc")]
        public int Mesic
        {
            get { return GetMemberValue<int>(nameof(Mesic)); }
            set { SetMemberValue<int>(value, nameof(Mesic)); }
        }

        [AXBindable("Převod Hodin")]
        public TimeSpan PrevodHodin
        {
            get { return GetMemberValue<TimeSpan>(nameof(PrevodHodin)); }
            set { SetMemberValue<TimeSpan>(value, nameof(PrevodHodin)); }
        }

        [AXBindable("Denní úvazek hodin")]
        public decimal DenniUvazek
        {
            get { return GetMemberValue<decimal>(nameof(DenniUvazek)); }
            set { SetMemberValue<decimal>(value, nameof(DenniUvazek)); }
        }

    }
}
