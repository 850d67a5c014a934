/*
 * Stores monthly figures per employee, each as one persisted record holding a year, a month, a day
 * count and an amount. The Association ties every record into the employee's collection under the
 * same association name. All properties read and write through the base GetMemberValue and
 * SetMemberValue helpers.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Utils;
using DevExpress.XtraRichEdit;

namespace Alvilia.Aplikace
{
    //-----------------------------------------------------------------------------------------------------------
    [DataInfo("Zaměstnanec průměry nemoc")]
    [Mzdy]
    public class ZamestnanecPrumeryNemoc : DatovyObjekt
    {
        private Zamestnanec _Zamestnanec;
        private int _Rok;
        private int _Mesic;
        private decimal _Dny;
        private decimal _Castka;

        //-------------------------------------------------------------------------------------------------------
        public ZamestnanecPrumeryNemoc(Session session) : base(session)
        {
        }

        /// <summary>
        /// XPO pairs this reference with the collection declared under the same association name on
        /// Zamestnanec, so renaming it on one side alone breaks the link.
        /// </summary>
        [Association("Zamestnanec-PrumeryNemoc")]
        [AXBindable("Zaměstnanec")]
        public Zamestnanec Zamestnanec
        {
            get { return GetMemberValue(nameof(Zamestnanec), ref _Zamestnanec); }
            set { SetMemberValue(nameof(Zamestnanec), value, ref _Zamestnanec); }
        }

        [AXBindable("Rok")]
        public int Rok
        {
            get { return GetMemberValue(nameof(Rok), ref _Rok); }
            set { SetMemberValue(nameof(Rok), value, ref _Rok); }
        }

        [AXBindable("Měsíc")]
        public int Mesic
        {
            get { return GetMemberValue(nameof(Mesic), ref _Mesic); }
            set { SetMemberValue(nameof(Mesic), value, ref _Mesic); }
        }

        /// <summary>
        /// Dny is decimal here, so a fractional count such as 2.5 can be stored, unlike the int Dny
        /// in ZamestnanecOdmeny.
        /// </summary>
        [AXBindable("Dny")]
        public decimal Dny
        {
            get { return GetMemberValue(nameof(Dny), ref _Dny); }
            set { SetMemberValue(nameof(Dny), value, ref _Dny); }
        }
        [AXBindable("Castka")]
        public decimal Castka
        {
            get { return GetMemberValue(nameof(Castka), ref _Castka); }
            set { SetMemberValue(nameof(Castka), value, ref _Castka); }
        }
    }
}
