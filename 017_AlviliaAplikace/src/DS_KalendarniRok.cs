/*
 * Stores a year dimension row holding one indexed integer year. DS_Datum links each date to it
 * through KalendarniRok.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dimenze s roky
    /// </summary>
    [DataInfo("DS kalendářní rok")]
    public class DS_KalendarniRok : DatovyObjekt
    {
        public override bool GenerujeGUID { get { return false; } }

        /// <summary>
        /// Full year number, with no range check.
        /// </summary>
        private int _Rok;
        [AXBindable("Rok")]
        [Indexed]
        public int Rok { get => GetMemberValue<int>("Rok", ref _Rok); set => SetMemberValue<int>("Rok", value, ref _Rok); }

        public DS_KalendarniRok(Session session) : base(session) { }
    }
}
