/*
 * Links an employee to a work item as one persisted record carrying a cost price, a revenue price,
 * a note and a default flag. Both references are XPO associations, so each record shows up in the
 * matching collection on its PolozkaPrace and on its Zamestnanec. Every property goes through the
 * base GetMemberValue and SetMemberValue helpers.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Utils;
using DevExpress.XtraRichEdit;

namespace Alvilia.Aplikace
{
    //-----------------------------------------------------------------------------------------------------------
    [DataInfo("Zaměstnanec pro položku práce")]
    public class ZamestnanecProPolozkuPrace : DatovyObjekt
    {
        private bool _VychoziZamestnanec;
        private Zamestnanec _Zamestnanec;
        private PolozkaPrace _PolozkaPrace;
        private string _Poznamka;
        private decimal _CenaVynos;
        private decimal _CenaNaklad;

        //-------------------------------------------------------------------------------------------------------
        public ZamestnanecProPolozkuPrace(Session session) : base(session)
        {
        }

        /// <summary>
        /// The association name must equal the one on the collection side in PolozkaPrace, or XPO
        /// cannot pair the two ends.
        /// </summary>
        [AXBindable("Položka práce")]
        [Association("PolozkaPrace-Zamestnanci")]
        public PolozkaPrace PolozkaPrace
        {
            get { return GetMemberValue(nameof(PolozkaPrace), ref _PolozkaPrace); }
            set { SetMemberValue(nameof(PolozkaPrace), value, ref _PolozkaPrace); }
        }
        
        [AXBindable("Zaměstnanec")]
        [Association("Zamestnanec-PolozkyPrace")]
        public Zamestnanec Zamestnanec
        {
            get { return GetMemberValue(nameof(Zamestnanec), ref _Zamestnanec); }
            set { SetMemberValue(nameof(Zamestnanec), value, ref _Zamestnanec); }
        }

        /// <summary>
        /// The two prices are stored independently; nothing here derives one from the other or
        /// checks how they compare.
        /// </summary>
        [AXBindable("Cena náklad")]
        public decimal CenaNaklad
        {
            get { return GetMemberValue(nameof(CenaNaklad), ref _CenaNaklad); }
            set { SetMemberValue(nameof(CenaNaklad), value, ref _CenaNaklad); }
        }

        [AXBindable("Cena výnos")]
        public decimal CenaVynos
        {
            get { return GetMemberValue(nameof(CenaVynos), ref _CenaVynos); }
            set { SetMemberValue(nameof(CenaVynos), value, ref _CenaVynos); }
        }

        [AXBindable("Poznámka")]
        public string Poznamka
        {
            get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
            set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
        }

        /// <summary>
        /// Each record stores its own flag, and nothing in this class limits how many records per
        /// work item have it set.
        /// </summary>
        [AXBindable("Výchozí zaměstnanec")]
        public bool VychoziZamestnanec
        {
            get { return GetMemberValue(nameof(VychoziZamestnanec), ref _VychoziZamestnanec); }
            set { SetMemberValue(nameof(VychoziZamestnanec), value, ref _VychoziZamestnanec); }
        }

        /// <summary>
        /// Builds the text from both references' ToString joined by one space. A null reference
        /// interpolates as empty text, so a record with neither set yields a single space.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Zamestnanec} {PolozkaPrace}";
        }
    }
}
