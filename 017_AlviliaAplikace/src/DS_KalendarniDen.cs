/*
 * Stores a day dimension row holding one indexed day number. DS_Datum refers to it through its
 * KalendarniDen property.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dimenze s kalendářními dny
    /// </summary>
    [DataInfo("DS kalendářní den")]
    public class DS_KalendarniDen : DatovyObjekt
    {
        public override bool GenerujeGUID { get { return false; } }

        /// <summary>
        /// The field name differs from the property, but "Den" is the member name passed to the
        /// framework getter and setter.
        /// </summary>
        private int _KalendarniDen;
        [AXBindable("Kalendářní den")]
        [Indexed]
        public int Den { get => GetMemberValue<int>("Den", ref _KalendarniDen); set => SetMemberValue<int>("Den", value, ref _KalendarniDen); }

        public DS_KalendarniDen(Session session) : base(session) { }
    }
}
