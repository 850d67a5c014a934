/*
 * Keeps the warehouse period settings: the current calendar year and month, an edit lock flag with
 * the date up to which editing is closed, a processing state and a running flag. DejUzaverku finds
 * or creates this record. DalsiMesic and PredchoziMesic then step the year and month together, and
 * NastavDatumUzavreniEditace derives the closing date from them and from JeUzamcenaEditace. Only
 * DalsiMesic saves and commits; the other two only change property values.
 */
using System;
using System.Linq;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Parametry sklad")]
    
    public class ParametrySklad : DatovyObjekt
    {
        public ParametrySklad(Session session)
            : base(session)
        {
        }

        private bool _JeUzamcenaEditace;
        private bool _Probiha;
        private int _AktualniKalendarniMesic;
        private int _AktualniKalendarniRok;
        private StavZpracovaniZasobEnum _StavZpracovani;
        private DateTime _UzavrenaEditacePoDatum;

        [AXBindable("Aktualní rok")]
        
        public int AktualniKalendarniRok
        {
            get { return GetMemberValue(nameof(AktualniKalendarniRok), ref _AktualniKalendarniRok); }
            set { SetMemberValue(nameof(AktualniKalendarniRok), value, ref _AktualniKalendarniRok); }
        }

        [AXBindable("Aktualní měsíc")]
        public int AktualniKalendarniMesic
        {
            get { return GetMemberValue(nameof(AktualniKalendarniMesic), ref _AktualniKalendarniMesic); }
            set { SetMemberValue(nameof(AktualniKalendarniMesic), value, ref _AktualniKalendarniMesic); }
        }

        [AXBindable("JeUzamcenaEditace")]
        
        public bool JeUzamcenaEditace
        {
            get { return GetMemberValue(nameof(JeUzamcenaEditace), ref _JeUzamcenaEditace); }
            set { SetMemberValue(nameof(JeUzamcenaEditace), value, ref _JeUzamcenaEditace); }
        }

        [AXBindable("Editace uzavřena po datum")]
        
        public DateTime UzavrenaEditacePoDatum
        {
            get { return GetMemberValue(nameof(UzavrenaEditacePoDatum), ref _UzavrenaEditacePoDatum); }
            set { SetMemberValue(nameof(UzavrenaEditacePoDatum), value, ref _UzavrenaEditacePoDatum); }
        }

        [AXBindable("StavZpracovani")]
        
        public StavZpracovaniZasobEnum StavZpracovani
        {
            get { return GetMemberValue(nameof(StavZpracovani), ref _StavZpracovani); }
            set { SetMemberValue(nameof(StavZpracovani), value, ref _StavZpracovani); }
        }

        [AXBindable("Probiha")]
        
        public bool Probiha
        {
            get { return GetMemberValue(nameof(Probiha), ref _Probiha); }
            set { SetMemberValue(nameof(Probiha), value, ref _Probiha); }
        }

        /// <summary>
        /// Vrati uzaverku, pokud neexistuje, pak ji vytvori
        /// </summary>
        public static ParametrySklad DejUzaverku(Session session)
        {
            // This takes whatever record the query returns first, with no ordering. When none
            // exists, a new record starts at the current year and month and is saved at once, so
            // later calls find it.
            ParametrySklad uzaverka = session.Query<ParametrySklad>().FirstOrDefault();
            if (uzaverka == null)
            {
                uzaverka = new ParametrySklad(session);
                uzaverka.AktualniKalendarniRok = DateTime.Now.Year;
                uzaverka.AktualniKalendarniMesic = DateTime.Now.Month;
                uzaverka.Save();
            }

            return uzaverka;
        }

        /// <summary>
        /// metoda vrácející true/false v případě že mohu/nemohu přejít do dalšího měsíce
        /// </summary>
        public bool DalsiMesic()
        {
            // vysledek is never set to false, so the method returns true on every path.
            bool vysledek = true;

            // Month 12 rolls over to month 1 of the next year, so month 12 of year N becomes month
            // 1 of year N+1; any other month just increments.
            if (AktualniKalendarniMesic == 12)
            {
                AktualniKalendarniMesic = 1;
                AktualniKalendarniRok++;
            }
            else
            {
                AktualniKalendarniMesic++;
            }

            Save();

            // The commit runs only when the session is an AXSession; with any other session, Save
            // is the last step here.
            if(Session is AXSession)
            {
                ((AXSession)Session).CommitTransaction();
            }

            return vysledek;
        }

        public bool PredchoziMesic()
        {
            bool vysledek = true;

            // This mirrors the roll-over in DalsiMesic, so month 1 becomes month 12 of the
            // previous year. The method calls neither Save nor a commit.
            if (AktualniKalendarniMesic == 1)
            {
                AktualniKalendarniMesic = 12;
                AktualniKalendarniRok--;
                return vysledek;
            }

            AktualniKalendarniMesic--;

            return vysledek;
        }

        public void NastavDatumUzavreniEditace()
        {
            DateTime dat;

            // When locked, the closing date is the last day of the current month: month 3 gives
            // the first day of month 4 minus one day. When unlocked, it is the day before the
            // current month starts: month 3 gives the last day of month 2, and month 1 gives the
            // last day of month 12 of the previous year.
            if (JeUzamcenaEditace)
            {
                // AktualniKalendarniMesic must be 1 to 12 and the year must be within DateTime
                // range, otherwise the DateTime constructor throws ArgumentOutOfRangeException.
                dat = new DateTime(AktualniKalendarniRok, AktualniKalendarniMesic, 1);
                dat = dat.AddMonths(1);
                UzavrenaEditacePoDatum = dat.AddDays(-1);
            }
            else
            {
                dat = new DateTime(AktualniKalendarniRok, AktualniKalendarniMesic, 1);
                UzavrenaEditacePoDatum = dat.AddDays(-1);
            }
        }
    }
}
