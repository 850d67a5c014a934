/*
 * Holds one persisted record of bonus figures for an employee in a given year and month, as an XPO
 * object built on DatovyObjekt and created inside a Session. Each property reads and writes
 * through the base GetMemberValue and SetMemberValue helpers, passing its own name and backing
 * field, so those helpers are the one path to the stored values. Besides the employee, a record
 * can point to a second employee as Predak and to a Zakazka. It also carries a day count, two
 * amounts, a percentage and a note.
 */
using System;
using System.ComponentModel;

using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Utils;
using DevExpress.XtraRichEdit;

namespace Alvilia.Aplikace
{
    //-----------------------------------------------------------------------------------------------------------
    [DataInfo("Zaměstnanec odměny")]
    [Mzdy]
    public class ZamestnanecOdmeny : DatovyObjekt
    {
        /// <summary>
        /// The backing fields are only handed by reference to the base helpers; assigning one
        /// directly would skip whatever those helpers do on a read or write.
        /// </summary>
        private Zamestnanec _Zamestnanec;
        private int _Rok;
        private int _Mesic;
        private Zamestnanec _Predak;
        private int _Dny;
        private decimal _Odmena1;
        private decimal _Odmena2;
        private decimal _PremieProcent;
        private string _Poznamka;
        private Zakazka _Zakazka;
        /// <summary>
        /// Fixed to false for every instance of this type, so the choice cannot differ from one
        /// record to another.
        /// </summary>
        public override bool GenerujeGUID { get { return false; } }

        //-------------------------------------------------------------------------------------------------------
        public ZamestnanecOdmeny(Session session) : base(session)
        {
        }

        /// <summary>
        /// Zamestnanec, Predak and Zakazka carry no Association attribute, so XPO does not pair any
        /// of them with a collection on the referenced class.
        /// </summary>
        [AXBindable("Zaměstnanec")]
        public Zamestnanec Zamestnanec
        {
            get { return GetMemberValue(nameof(Zamestnanec), ref _Zamestnanec); }
            set { SetMemberValue(nameof(Zamestnanec), value, ref _Zamestnanec); }
        }

        /// <summary>
        /// Rok and Mesic are plain ints, and the setters store any value as given, so whatever
        /// month numbering is used is up to the callers.
        /// </summary>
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

        [AXBindable("Předák")]
        public Zamestnanec Predak
        {
            get { return GetMemberValue(nameof(Predak), ref _Predak); }
            set { SetMemberValue(nameof(Predak), value, ref _Predak); }
        }

        [AXBindable("Zakázka")]
        public Zakazka Zakazka
        {
            get { return GetMemberValue(nameof(Zakazka), ref _Zakazka); }
            set { SetMemberValue(nameof(Zakazka), value, ref _Zakazka); }
        }

        /// <summary>
        /// Nullable(false) makes XPO map the column as not null. The ComponentModel DefaultValue(0)
        /// only describes the default and does not assign it. A new object already starts at 0
        /// because an int field does.
        /// </summary>
        [AXBindable("Dny")]
        [Nullable(false)]
        [DefaultValue(0)]
        public int Dny
        {
            get { return GetMemberValue(nameof(Dny), ref _Dny); }
            set { SetMemberValue(nameof(Dny), value, ref _Dny); }
        }


        [AXBindable("Odměna")]
        public decimal Odmena1
        {
            get { return GetMemberValue(nameof(Odmena1), ref _Odmena1); }
            set { SetMemberValue(nameof(Odmena1), value, ref _Odmena1); }
        }
        [AXBindable("Odměna 2")]
        public decimal Odmena2
        {
            get { return GetMemberValue(nameof(Odmena2), ref _Odmena2); }
            set { SetMemberValue(nameof(Odmena2), value, ref _Odmena2); }
        }
        [AXBindable("Prémie %")]
        public decimal PremieProcent
        {
            get { return GetMemberValue(nameof(PremieProcent), ref _PremieProcent); }
            set { SetMemberValue(nameof(PremieProcent), value, ref _PremieProcent); }
        }

        [AXBindable("Poznámka")]
        public string Poznamka
        {
            get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
            set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
        }
    }
}
