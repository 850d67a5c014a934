/*
 * Stores a month dimension row with an indexed month number and name and a link up to its quarter
 * row. DS_Datum reaches a quarter only through its KalendarniMesic link to this class.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dimenze s měsíci v roce
    /// </summary>
    [DataInfo("DS kalendářní měsíc")]
    public class DS_KalendarniMesic : DatovyObjekt
    {
        public override bool GenerujeGUID { get { return false; } }

        /// <summary>
        /// Plain int month number with no range check.
        /// </summary>
        private int _Mesic;
        [AXBindable("Měsíc")]
        [Indexed]
        public int Mesic { get => GetMemberValue<int>("Mesic", ref _Mesic); set => SetMemberValue<int>("Mesic", value, ref _Mesic); }

        private string _Nazev;
        [AXBindable("Název")]
        [Indexed]
        public string Nazev { get => GetMemberValue<string>("Nazev", ref _Nazev); set => SetMemberValue<string>("Nazev", value, ref _Nazev); }

        /// <summary>
        /// Reference to the quarter row. DS_Datum has no direct quarter link, so a date reaches its
        /// quarter only through this property.
        /// </summary>
        private DS_KalendarniCtvrtleti _Ctvrtleti;
        [AXBindable("Čtvrtletí")]
        public DS_KalendarniCtvrtleti Ctvrtleti { get => GetMemberValue<DS_KalendarniCtvrtleti>("Ctvrtleti", ref _Ctvrtleti); set => SetMemberValue<DS_KalendarniCtvrtleti>("Ctvrtleti", value, ref _Ctvrtleti); }

        public DS_KalendarniMesic(Session session) : base(session) { }
    }
}
