/*
 * Holds one value of an employee's payroll sheet for a given year, month and sheet line, with XPO
 * persistence. Each property reads and writes its backing field through GetMemberValue and
 * SetMemberValue.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Zaměstnanec mzdový list")]
    [Mzdy]
    public class ZamestnanecMzdovyList: DatovyObjekt
    {
        private Zamestnanec _Zamestnanec;
        /// <summary>
        /// The association name ties this reference to the other end of the same XPO association on
        /// Zamestnanec.
        /// </summary>
        [AssociationAttribute("Zamestnanec-ML"), AXBindable("Zaměstnanec")]
        public Zamestnanec Zamestnanec { get => GetMemberValue(nameof(Zamestnanec), ref _Zamestnanec); set => SetMemberValue(nameof(Zamestnanec), value, ref _Zamestnanec); }

        private int _Rok;
        [AXBindable("Rok")]
        public int Rok { get => GetMemberValue(nameof(Rok), ref _Rok); set => SetMemberValue(nameof(Rok), value, ref _Rok); }

        private int _Mesic;
        [AXBindable("Měsíc")]
        public int Mesic { get => GetMemberValue(nameof(Mesic), ref _Mesic); set => SetMemberValue(nameof(Mesic), value, ref _Mesic); }

        private RadekMzdovehoListu _RadekML;
        [AXBindable("Řádek ML")]
        public RadekMzdovehoListu RadekML { get => GetMemberValue(nameof(RadekML), ref _RadekML); set => SetMemberValue(nameof(RadekML), value, ref _RadekML); }

        private decimal _Hodnota;
        [AXBindable("Hodnota")]
        public decimal Hodnota { get => GetMemberValue(nameof(Hodnota), ref _Hodnota); set => SetMemberValue(nameof(Hodnota), value, ref _Hodnota); }

        public override bool GenerujeGUID => false;

        /// <summary>
        /// XPO creates and loads instances through this session constructor.
        /// </summary>
        public ZamestnanecMzdovyList(Session session) : base(session) { }
    }
}
