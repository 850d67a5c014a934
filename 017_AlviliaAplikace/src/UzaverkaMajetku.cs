/*
 * A persistent record of an asset closing for one accounting month. It links back to the previous
 * closing and holds its state and progress flags for computed depreciation, posted documents and
 * completion. It also keeps a protocol text of unlimited length, the start time and the user who
 * started it. Two static helpers open their own session from SupervisorCore and take the first
 * closing that is open or in progress. DejAktualniRok returns that closing's accounting year, and
 * UzavrenoPoDen returns the last date treated as closed.
 */
using DevExpress.Xpo;
using System;
using System.Linq;

using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Uzávěrka majetku")]
    public class UzaverkaMajetku : DatovyObjekt
    {
        public UzaverkaMajetku(Session session) : base(session) {}

        private UcetniMesic _Mesic;
        /// <summary>
        /// Self-reference, so the closings form a chain back through earlier months.
        /// </summary>
        private UzaverkaMajetku _PredchoziUzaverka;
        private StavUzaverkyMajetkuEnum _Stav;
        private bool _VypoctenyOdpisy;
        private bool _Zuctovano;
        private bool _UzaverkaDokoncena;
        private string _Protokol;
        
        [AXBindable("Předchozí uzávěrka")]
        public UzaverkaMajetku PredchoziUzaverka
        {
            get { return GetMemberValue(ref _PredchoziUzaverka); }
            set { SetMemberValue(value, ref _PredchoziUzaverka); }
        }

        [AXBindable("Mesic")]
        public UcetniMesic Mesic {
            get { return GetMemberValue(ref _Mesic); }
            set { SetMemberValue(value, ref _Mesic); }
        }



        [AXBindable("Vypočteny odpisy?")]
        public bool VypoctenyOdpisy
        {
            get { return GetMemberValue(ref _VypoctenyOdpisy); }
            set { SetMemberValue(value, ref _VypoctenyOdpisy); }
        }

        [AXBindable("Zaúčtovány všechny doklady")]
        public bool Zuctovano
        {
            get { return GetMemberValue(ref _Zuctovano); }
            set { SetMemberValue(value, ref _Zuctovano); }
        }

        [AXBindable("Uzávěrka dokončena?")]
        public bool UzaverkaDokoncena
        {
            get { return GetMemberValue(ref _UzaverkaDokoncena); }
            set { SetMemberValue(value, ref _UzaverkaDokoncena); }
        }


        [AXBindable("Stav")]
        public StavUzaverkyMajetkuEnum Stav
        {
            get { return GetMemberValue(ref _Stav); }
            set { SetMemberValue(value, ref _Stav); }
        }

        [AXBindable("Protokol")]
        [Size(SizeAttribute.Unlimited)]
        public string Protokol {
            get { return GetMemberValue(ref _Protokol); }
            set { SetMemberValue(value, ref _Protokol); }
        }

        /// <summary>
        /// Returns null when no closing is open or in progress, or when its month or year is unset.
        /// The query picks no ordering, so if several rows match, any one may be chosen.
        /// </summary>
        public static UcetniRok DejAktualniRok(Session s)
        {
            using (var sess = SupervisorCore.GetSession())
            {
                var uzavMajetku = sess.Query<UzaverkaMajetku>().FirstOrDefault(x => x.Stav == StavUzaverkyMajetkuEnum.Otevřeno || x.Stav == StavUzaverkyMajetkuEnum.Probíhá_uzávěrka);
                if (uzavMajetku?.Mesic?.UcetniRok != null)
                {
                    // The year is found in the short-lived session, then re-fetched by Oid into
                    // the caller's session s, so the returned object stays usable after sess is
                    // disposed.
                    return s.GetObjectByKey<UcetniRok>(uzavMajetku.Mesic.UcetniRok.Oid);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the last closed day: when a closing is in progress, the day before its month
        /// starts, and when one is open, its month's last day. With no match it returns
        /// DateTime.MinValue. Example: for a month of 1.3 to 31.3, an in-progress closing gives
        /// 28.2 or 29.2, and an open one gives 31.3.
        /// </summary>
        public static DateTime UzavrenoPoDen
        {
            get
            {
                using (var sess = SupervisorCore.GetSession())
                {
                    DateTime datum = DateTime.MinValue;
                    UzaverkaMajetku akt = sess.Query<UzaverkaMajetku>().FirstOrDefault(x => x.Stav == StavUzaverkyMajetkuEnum.Otevřeno || x.Stav == StavUzaverkyMajetkuEnum.Probíhá_uzávěrka);
                    if (akt != null)
                    {
                        if (akt.Stav == StavUzaverkyMajetkuEnum.Probíhá_uzávěrka)
                        {
                            datum = akt.Mesic.DatumOd.AddDays(-1);
                        }
                        else
                        {
                            datum = akt.Mesic.DatumDo;
                        }
                    }
                    // Date drops any time part, so callers compare whole days.
                    return datum.Date;
                }
            }
        }

        private DateTime? _ProbihaOd;
        /// <summary>
        /// Nullable, so a closing that has not started has no time.
        /// </summary>
        [AXBindable("ProbihaOd")]
        public DateTime? ProbihaOd
        {
            get { return GetMemberValue(ref _ProbihaOd); }
            set { SetMemberValue(value, ref _ProbihaOd); }
        }

        private Uzivatel _SpustilUzivatel;
        /// <summary>
        /// The user recorded as having started the closing.
        /// </summary>
        [AXBindable("SpustilUzivatel")]
        public Uzivatel SpustilUzivatel
        {
            get { return GetMemberValue(ref _SpustilUzivatel); }
            set { SetMemberValue(value, ref _SpustilUzivatel); }
        }



    }
}
