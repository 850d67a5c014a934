/*
 * Stores a quarter dimension row with a text label and an integer quarter number, both indexed.
 * DS_KalendarniMesic rows point to it so that months can be grouped by quarter.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dimenze s čtvrtletími v roce
    /// </summary>
    [DataInfo("DS kalendářní čtvrtletí")]
    public class DS_KalendarniCtvrtleti : DatovyObjekt
    {
        public override bool GenerujeGUID { get { return false; } }

        private string _Oznaceni;
        [AXBindable("Označení")]
        [Indexed]
        public string Oznaceni { get => GetMemberValue<string>("Oznaceni", ref _Oznaceni); set => SetMemberValue<string>("Oznaceni", value, ref _Oznaceni); }

        /// <summary>
        /// Plain int with no range check, so nothing in this class limits it to 1 through 4.
        /// </summary>
        private int _Ctvrtleti;
        [AXBindable("Čtvrtletí")]
        [Indexed]
        public int Ctvrtleti { get => GetMemberValue<int>("Ctvrtleti", ref _Ctvrtleti); set => SetMemberValue<int>("Ctvrtleti", value, ref _Ctvrtleti); }

        public DS_KalendarniCtvrtleti(Session session) : base(session) { }
    }
}
