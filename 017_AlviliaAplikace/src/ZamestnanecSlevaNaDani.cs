/*
 * Persistent XPO record of a tax credit for one employee and year. It links to the employee and to
 * the employee's yearly card through named associations. It stores a month range, the credit kind
 * and its amount, plus name, birth number and birth date fields. Each property reads and writes
 * through GetMemberValue/SetMemberValue keyed by a string that matches the property name.
 * ZamestnanecSlevaNaDaniValidace fills the card, the months and the amount when related fields
 * change, and checks range, kind and card on validation.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Zaměstnanec sleva na dani")]
    public class ZamestnanecSlevaNaDani : DatovyObjekt
    {


        /// <summary>
        /// The record belongs to the given XPO session and is loaded and saved through it.
        /// </summary>
        public ZamestnanecSlevaNaDani(Session session) : base(session) { }

        /// <summary>
        /// The association name pairs this end with the employee-side end declared under the same
        /// name.
        /// </summary>
        private Zamestnanec _Zamestnanec;
        [AXBindable("Zaměstnanec")]
        [Association("Zamestnanec-SlevaNaDani")]
        public Zamestnanec Zamestnanec
        {
            get { return GetMemberValue<Zamestnanec>("Zamestnanec", ref _Zamestnanec); }
            set { SetMemberValue<Zamestnanec>("Zamestnanec", value, ref _Zamestnanec); }
        }

       
        /// <summary>
        /// The validation rule keeps this card consistent with Zamestnanec and Rok and requires it
        /// to be set.
        /// </summary>
        private ZamestnanecRok _ZamestnanecRok;
        [AXBindable("Zaměstnanec rok")]
        [Association("ZamestnanecRok-SlevaNaDani")]
        public ZamestnanecRok ZamestnanecRok
        {
            get { return GetMemberValue<ZamestnanecRok>("ZamestnanecRok", ref _ZamestnanecRok); }
            set { SetMemberValue<ZamestnanecRok>("ZamestnanecRok", value, ref _ZamestnanecRok); }
        }

        
        /// <summary>
        /// Setting a positive year makes the validation rule reset the month range to 1–12.
        /// </summary>
        private int _Rok;
        [AXBindable("Rok")]
        public int Rok
        {
            get { return GetMemberValue<int>("Rok", ref _Rok); }
            set { SetMemberValue<int>("Rok", value, ref _Rok); }
        }

        /// <summary>
        /// MesicOd and MesicDO must each lie within 1–12, or validation fails with an interval
        /// error.
        /// </summary>
        private int _MesicOd;
        [AXBindable("Měsíc OD")]
        public int MesicOd
        {
            get { return GetMemberValue<int>("MesicOd", ref _MesicOd); }
            set { SetMemberValue<int>("MesicOd", value, ref _MesicOd); }
        }

        private int _MesicDO;
        [AXBindable("Měsíc DO")]
        public int MesicDO
        {
            get { return GetMemberValue<int>("MesicDO", ref _MesicDO); }
            set { SetMemberValue<int>("MesicDO", value, ref _MesicDO); }
        }


        /// <summary>
        /// Choosing a kind copies its Castka into Castka, or 0 when the kind is cleared.
        /// </summary>
        private SlevaNaDani _DruhSlevy;
        [AXBindable("Druh slevy")]
        public SlevaNaDani DruhSlevy
        {
            get { return GetMemberValue<SlevaNaDani>("DruhSlevy", ref _DruhSlevy); }
            set { SetMemberValue<SlevaNaDani>("DruhSlevy", value, ref _DruhSlevy); }
        }

       
        private string _Jmeno;
        [AXBindable("Jméno")]
        public string Jmeno
        {
            get { return GetMemberValue<string>("Jmeno", ref _Jmeno); }
            set { SetMemberValue<string>("Jmeno", value, ref _Jmeno); }
        }

        private string _Prijmeni;
        [AXBindable("Příjmení")]
        public string Prijmeni
        {
            get { return GetMemberValue<string>("Prijmeni", ref _Prijmeni); }
            set { SetMemberValue<string>("Prijmeni", value, ref _Prijmeni); }
        }

        private string _RodneCislo;
        [AXBindable("Rodné číslo")]
        public string RodneCislo
        {
            get { return GetMemberValue<string>("RodneCislo", ref _RodneCislo); }
            set { SetMemberValue<string>("RodneCislo", value, ref _RodneCislo); }
        }

        private DateTime? _DatumNarozeni;
        [AXBindable("Datum narození")]
        public DateTime? DatumNarozeni
        {
            get { return GetMemberValue<DateTime?>("DatumNarozeni", ref _DatumNarozeni); }
            set { SetMemberValue<DateTime?>("DatumNarozeni", value, ref _DatumNarozeni); }
        }

        
        /// <summary>
        /// The amount can be edited after it is copied. A change reruns the settlement when the
        /// card requests one.
        /// </summary>
        private decimal _Castka;
        [AXBindable("Částka")]
        public decimal Castka
        {
            get { return GetMemberValue<decimal>("Castka", ref _Castka); }
            set { SetMemberValue<decimal>("Castka", value, ref _Castka); }
        }



        /// <summary>
        /// Size(250) limits the stored note to 250 characters.
        /// </summary>
        private string _Poznamka;
        [AXBindable("Poznámka")]
        [Size(250)]
        public string Poznamka
        {
            get { return GetMemberValue<string>("Poznamka", ref _Poznamka); }
            set { SetMemberValue<string>("Poznamka", value, ref _Poznamka); }
        }


        #region Pomocne metody

        /// <summary>
        /// Joins employee text, year and kind code with spaces; null parts print as empty. A blank
        /// record gives " 0 ".
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Zamestnanec?.ThisString} {Rok} {DruhSlevy?.Kod}";
        }

        #endregion

    }




}
