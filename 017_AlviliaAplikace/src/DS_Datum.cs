/*
 * Stores one row per date in a date dimension and links each date to its year, month and day
 * dimension rows. Each row also carries two derived columns, RokPrubezny and Mesic. The properties
 * do not compute these columns. The static AktualizujRokPrubezny rewrites them across the whole
 * table with raw SQL chosen by database type, so their values are only as current as its last run.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dimenze s datumy
    /// </summary>
    [DataInfo("DS datum")]
    public class DS_Datum : DatovyObjekt
    {
        public override bool GenerujeGUID => false;

        /// <summary>
        /// Nullable, so a dimension row can exist without a concrete date.
        /// </summary>
        private DateTime? _Datum;
        [AXBindable("Datum")]
        [Indexed]
        public DateTime? Datum { get { return GetMemberValue<DateTime?>("Datum", ref _Datum); } set { SetMemberValue<DateTime?>("Datum", value, ref _Datum); } }

        private DS_KalendarniRok _KalendarniRok;
        [AXBindable("Kalendářní rok")]
        public DS_KalendarniRok KalendarniRok { get => GetMemberValue<DS_KalendarniRok>("KalendarniRok", ref _KalendarniRok); set => SetMemberValue<DS_KalendarniRok>("KalendarniRok", value, ref _KalendarniRok); }

        private DS_KalendarniMesic _KalendarniMesic;
        [AXBindable("Kalendářní měsíc")]
        public DS_KalendarniMesic KalendarniMesic { get => GetMemberValue<DS_KalendarniMesic>("KalendarniMesic", ref _KalendarniMesic); set => SetMemberValue<DS_KalendarniMesic>("KalendarniMesic", value, ref _KalendarniMesic); }

        private DS_KalendarniDen _KalendarniDen;
        [AXBindable("KalendarniDen")]
        public DS_KalendarniDen KalendarniDen { get => GetMemberValue<DS_KalendarniDen>("KalendarniDen", ref _KalendarniDen); set => SetMemberValue<DS_KalendarniDen>("KalendarniDen", value, ref _KalendarniDen); }

        /// <summary>
        /// Relative year bucket written by AktualizujRokPrubezny: 0 for the current month, -1 for
        /// the twelve calendar months before it, -2 for the twelve before those, and so on.
        /// </summary>
        private int _RokPrubezny;
        [Indexed]
        [AXBindable("Rok průběžný")]
        public int RokPrubezny { get => GetMemberValue<int>("RokPrubezny", ref _RokPrubezny); set => SetMemberValue<int>("RokPrubezny", value, ref _RokPrubezny); }

        /// <summary>
        /// Year and month packed as (year-2000)*100+month, so year 2015 month 7 gives 1507. Only
        /// the non-PostgreSQL branch below writes it.
        /// </summary>
        private int _Mesic;
        [Indexed]
        [AXBindable("Měsíc průběžný")]
        public int Mesic { get => GetMemberValue<int>("Mesic", ref _Mesic); set => SetMemberValue<int>("Mesic", value, ref _Mesic); }

        public DS_Datum(Session session) : base(session) { }
        [GodFunction]
        public static void AktualizujRokPrubezny()
        {
            using (Session session = SupervisorCore.GetSession())
            {
                if (SupervisorCore.DatabaseType == SupervisorCore.AXDatabaseTypeEnum.PostgreSQL)
                {
                    // Measures against the first day of the current month. A Datum on the day
                    // before it ages 0 full years and gets -1. A Datum whose next day falls
                    // exactly one year before that first day gets -2. That month and any later
                    // date get 0.
                    session.ExecuteNonQuery("update ds_datum set rokprubezny =  case when datum<date_trunc('month',now()) then -1*(1+extract(year from age(date_trunc('month',now()),datum + interval '1 day'))) else 0 end");                 
                }
                else 
                {
                    // DateDiff counts month boundaries from now to Datum, and the result is
                    // divided by 12 and floored. One month back gives floor(-0.08) = -1, twelve
                    // back gives -1, and thirteen back gives -2.
                    session.ExecuteNonQuery("UPDATE DS_Datum SET RokPrubezny = Floor(DateDiff(month, GETDATE(), Datum) / CONVERT(decimal(4,2), 12))");
                    session.ExecuteNonQuery("UPDATE DS_Datum SET Mesic =  ((DATEPART(year,Datum)-2000)*100)+MONTH(Datum)");
                }              
            }
        }
    }
}
