/*
 * Keeps a database record for each named task run, marking that task as running, and wraps the
 * running of a task around that record. SpustUlohu creates the record through NastartujUlohu,
 * awaits the task with a PrubehBehuUlohy that collects its outcome, and then closes the record
 * through UkonciUlohu, which can also attach a LogUdalosti. BeziUloha checks for an active record
 * by name. ZkontrolujBeziciUlohy deactivates active records whose connection ID is no longer among
 * the active connections.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    [DataInfo("Běžící úloha")]
    public class BeziciUloha : DatovyObjekt
    {
        private string _Uloha;
        private bool _Aktivni;
        private string _BlokaceID;
        private Uzivatel _Uzivatel;
        private DateTime _Zacatek;
        private DateTime? _Konec;

        /// <summary>
        /// Pool name used only by ZkontrolujBeziciUlohy when it opens its session.
        /// </summary>
        public const string BeziciUlohyPoolName = "beziciulohy";

        public override bool GenerujeGUID { get { return false; } }


        [AXBindable("Uloha")]
        [Indexed(nameof(Konec), Unique = true)]
        public string Uloha
        {
            get
            {
                return GetMemberValue(nameof(Uloha), ref _Uloha);
            }
            set
            {
                SetMemberValue(nameof(Uloha), value, ref _Uloha);
            }
        }

        [AXBindable("Aktivni")]
        public bool Aktivni
        {
            get
            {
                return GetMemberValue(nameof(Aktivni), ref _Aktivni);
            }
            set
            {
                SetMemberValue(nameof(Aktivni), value, ref _Aktivni);
            }
        }


        /// <summary>
        /// Connection ID of the session that started the run; ZkontrolujBeziciUlohy compares it
        /// with the active connections, and closing a run clears it.
        /// </summary>
        [AXBindable("BlokaceID")]
        public string BlokaceID
        {
            get
            {
                return GetMemberValue(nameof(BlokaceID), ref _BlokaceID);
            }
            set
            {
                SetMemberValue(nameof(BlokaceID), value, ref _BlokaceID);
            }
        }

        [AXBindable("Uzivatel")]
        public Uzivatel Uzivatel
        {
            get
            {
                return GetMemberValue(nameof(Uzivatel), ref _Uzivatel);
            }
            set
            {
                SetMemberValue(nameof(Uzivatel), value, ref _Uzivatel);
            }
        }

        [AXBindable("Zacatek")]
        public DateTime Zacatek
        {
            get
            {
                return GetMemberValue(nameof(Zacatek), ref _Zacatek);
            }
            set
            {
                SetMemberValue(nameof(Zacatek), value, ref _Zacatek);
            }
        }

        [AXBindable("Konec")]
        public DateTime? Konec
        {
            get
            {
                return GetMemberValue(nameof(Konec), ref _Konec);
            }
            set
            {
                SetMemberValue(nameof(Konec), value, ref _Konec);
            }
        }

        public BeziciUloha(Session session) : base(session)
        {
        }

        private LogUdalosti _Log;
        [AXBindable("Log")]
        public LogUdalosti Log
        {
            get
            {
                return GetMemberValue(nameof(Log), ref _Log);
            }
            set
            {
                SetMemberValue(nameof(Log), value, ref _Log);
            }
        }

        /// <summary>
        /// Opens its own session and returns true if any record with exactly this name is still
        /// marked active. The connection is not checked, so a record left by a dropped connection
        /// counts until ZkontrolujBeziciUlohy clears it.
        /// </summary>
        public static bool BeziUloha(string nazev)
        {
            using (Session s = SupervisorCore.GetSession())
            {
                return s.Query<BeziciUloha>().Any(x => x.Uloha == nazev && x.Aktivni);
            }
        }

        /// <summary>
        /// Saves a new active record in its own data space, stamped with the current time, this
        /// connection's ID and the logged-in user. A failed save throws the data space's exception,
        /// which SpustUlohu catches before the task is ever run.
        /// </summary>
        public static void NastartujUlohu(string nazev)
        {
            using (DatovyProstor p = new DatovyProstor<BeziciUloha>(true))
            {
                BeziciUloha u = new BeziciUloha(p);
                u.Uloha = nazev;
                u.Zacatek = DateTime.Now;
                u.BlokaceID = SupervisorCore.GetMyConnectionID(p.Session);
                u.Uzivatel = Uzivatel.DejPrihlasenehoUzivatele(p);
                u.Aktivni = true;

                if (!p.Save(true))
                    throw p.Exception;
            }
        }

        public delegate void SynchronniUlohaKeSpusteni(PrubehBehuUlohy p);
        public delegate Task UlohaKeSpusteni(PrubehBehuUlohy p);



        /// <summary>
        /// Uses the delegate's method name as the task name, so two delegates whose methods share a
        /// name also share a record name.
        /// </summary>
        public static Task<PrubehBehuUlohy> SpustUlohu(SynchronniUlohaKeSpusteni uloha, bool upozornovatPriNeuspechu = true)
        {
            return SpustUlohu(uloha.Method.Name, uloha, upozornovatPriNeuspechu);
        }

        public static Task<PrubehBehuUlohy> SpustUlohu(UlohaKeSpusteni uloha, bool upozornovatPriNeuspechu = true)
        {
            return SpustUlohu(uloha.Method.Name, uloha, upozornovatPriNeuspechu);
        }

        /// <summary>
        /// Wraps the synchronous task into one that returns a completed Task, so every overload
        /// ends in the asynchronous version.
        /// </summary>
        public static Task<PrubehBehuUlohy> SpustUlohu(string nazev, SynchronniUlohaKeSpusteni uloha, bool upozornovatPriNeuspechu = true)
        {
            return SpustUlohu(nazev, p =>
            {
                uloha(p);
                return Task.CompletedTask;
            }, upozornovatPriNeuspechu);
        }

        public static async Task<PrubehBehuUlohy> SpustUlohu(string nazev, UlohaKeSpusteni uloha, bool upozornovatPriNeuspechu = true)
        {
            // With a null name or task, this result is returned untouched and no record is
            // created.
            var prubeh = new PrubehBehuUlohy() { Nazev = nazev };

            if (nazev != null && uloha != null)
            {
                try
                {
                    bool nastartovano = false;
                    try
                    {
                        // If this throws, nastartovano stays false, so the task is neither called
                        // nor closed.
                        NastartujUlohu(nazev);
                        nastartovano = true;

                        await uloha(prubeh);
                    }
                    catch (Exception e)
                    {
                        // Any exception, whether from starting or from the task itself, shows this
                        // same dialog when enabled.
                        if (upozornovatPriNeuspechu)
                            SupervisorCore.ShowDialogMessage("Úloha je spuštěna jiným uživatelem. Zkuste to, prosím, později.");

                        prubeh.Chyba = e;
                        prubeh.UlohaProbehlaVPoradku = false;
                    }
                    // Runs once this run created its record, after both success and failure, so the
                    // record is closed even when the task threw.
                    if (nastartovano)
                        UkonciUlohu(nazev, prubeh);
                }
                catch (Exception ex)
                {
                    // Reached when UkonciUlohu fails. The earlier error from the task becomes the
                    // inner exception, so both errors are kept.
                    prubeh.Chyba = new Exception(ex.Message, prubeh.Chyba);
                    prubeh.UlohaProbehlaVPoradku = false;
                }
            }

            return prubeh;
        }

        /// <summary>
        /// Uses its own connection pool. For each active record whose BlokaceID is not among the
        /// active connection IDs, it clears the ID, deactivates the record, fills Konec only if it
        /// is still empty, and saves each record separately.
        /// </summary>
        private static void ZkontrolujBeziciUlohy()
        {
            using (Session s = SupervisorCore.GetSession(BeziciUlohyPoolName))
            {
                var aktivniBlokace = SupervisorCore.GetActiveConnectionsIDs(s);
                foreach(var u in s.Query<BeziciUloha>().Where(x => !aktivniBlokace.Contains(x.BlokaceID) && x.Aktivni))
                {
                    u.BlokaceID = null;
                    u.Aktivni = false;
                    if (!u.Konec.HasValue)
                        u.Konec = DateTime.Now;
                    u.Save();
                }
            }
        }

        public static void UkonciUlohu(string nazev, PrubehBehuUlohy prubeh)
        {
            using (DatovyProstor p = new DatovyProstor<BeziciUloha>(true))
            {
                // Takes the first active record with this name, which need not be the one the
                // caller's run created. If there is none, it returns without touching prubeh.
                var u = p.Session.Query<BeziciUloha>().FirstOrDefault(x => x.Uloha == nazev && x.Aktivni);
                if (u == null)
                    return;
                u.Konec = DateTime.Now;
                u.BlokaceID = null;
                u.Aktivni = false;

                if (prubeh.Nazev != null)
                {
                    if (prubeh.Logovat)
                    {
                        u.Log = new LogUdalosti(p);
                        u.Log.Nazev = prubeh.Nazev;
                        u.Log.Dulezitost = prubeh.DulezitostLogu;
                    }

                    // The header is prepended with no separator: for Nazev "Import" and existing
                    // text "X", the result is "Import - start - endX". This changes
                    // prubeh.TextLogu even when Logovat is false.
                    prubeh.TextLogu = $"{prubeh.Nazev} - {prubeh.StartUlohy} - {prubeh.KonecUlohy}" + prubeh.TextLogu;
                    if (prubeh.Logovat)
                    {
                        // The error text goes only into the stored log, not into prubeh.TextLogu.
                        u.Log.Text = prubeh.TextLogu;
                        if (prubeh.Chyba != null)
                            u.Log.Text += Environment.NewLine + prubeh.Chyba.ToStringAdv();
                    }
                }

                // Log and record are saved together; a failed save throws, and SpustUlohu wraps
                // that into prubeh.Chyba.
                if (!p.Save(true))
                    throw p.Exception;
            }
        }
    }
}
