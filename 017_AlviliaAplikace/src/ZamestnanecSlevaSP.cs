/*
 * Persistent XPO record of a social insurance discount for one employee. It holds a reason from an
 * enum, a start date, an optional end date and a note. It is linked to the employee through the
 * "Zamestnanec-SlevaSP" association. Each property reads and writes through
 * GetMemberValue/SetMemberValue keyed by its own name string.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Zaměstnanec sleva SP")]
    public class ZamestnanecSlevaSP : DatovyObjekt
    {


        public ZamestnanecSlevaSP(Session session) : base(session) { }

        private Zamestnanec _Zamestnanec;
        [AXBindable("Zaměstnanec")]
        [Association("Zamestnanec-SlevaSP")]
        public Zamestnanec Zamestnanec
        {
            get { return GetMemberValue<Zamestnanec>("Zamestnanec", ref _Zamestnanec); }
            set { SetMemberValue<Zamestnanec>("Zamestnanec", value, ref _Zamestnanec); }
        }

        private DuvodSlevySocialnihoPojisteniEnum _DuvodSlevy;
        [AXBindable("Důvod slevy sociálního pojištění")]
        public DuvodSlevySocialnihoPojisteniEnum DuvodSlevy
        {
            get { return GetMemberValue<DuvodSlevySocialnihoPojisteniEnum>("DuvodSlevy", ref _DuvodSlevy); }
            set { SetMemberValue<DuvodSlevySocialnihoPojisteniEnum>("DuvodSlevy", value, ref _DuvodSlevy); }
        }

        /// <summary>
        /// Non-nullable, so an unset start is DateTime.MinValue.
        /// </summary>
        private DateTime _SlevaOd;
        [AXBindable("Sleva od")]
        public DateTime SlevaOd
        {
            get { return GetMemberValue<DateTime>("SlevaOd", ref _SlevaOd); }
            set { SetMemberValue<DateTime>("SlevaOd", value, ref _SlevaOd); }
        }

        /// <summary>
        /// Nullable, so a discount can be stored without an end date.
        /// </summary>
        private DateTime? _SlevaDo;
        [AXBindable("Sleva do")]
        public DateTime? SlevaDo
        {
            get { return GetMemberValue<DateTime?>("SlevaDo", ref _SlevaDo); }
            set { SetMemberValue<DateTime?>("SlevaDo", value, ref _SlevaDo); }
        }




        /// <summary>
        /// Size(250) limits the stored note to 250 characters.
        /// </summary>
        private string _Poznamka;
        [AXBindable("Poznamka")]
        [Size(250)]
        public string Poznamka
        {
            get { return GetMemberValue<string>("Poznamka", ref _Poznamka); }
            set { SetMemberValue<string>("Poznamka", value, ref _Poznamka); }
        }


        #region Pomocne metody

        /// <summary>
        /// Joins employee text and the date range with a dash. A null end date prints as empty,
        /// giving "&lt;employee&gt; &lt;start&gt;-".
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Zamestnanec?.ThisString} {SlevaOd}-{SlevaDo}";
        }

        #endregion

    }




}
