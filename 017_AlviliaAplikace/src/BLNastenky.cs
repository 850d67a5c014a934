/*
 * Builds read-only reporting lists from XPO persistent objects: a cash-flow forecast, a fuller
 * list of open ledger items, and monthly account turnovers. Each public method opens its own
 * session from SupervisorCore.GetSession, runs LINQ queries against persistent classes, and pulls
 * the rows into memory with ToList before the using block disposes the session. The rows are then
 * mapped to the nested DTO classes. The methods share no state and can be called in any order.
 * DejCashFlow merges three differently filtered sources into one shape, while the other two
 * methods are single-query projections.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Komunikace.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
    {
    public static class BLNastenky
        {
        /// <summary>
        /// Row of the cash-flow forecast produced by DejCashFlow. PohledavkaZavazek and Castka are
        /// derived there from the two amount columns, not read from stored data.
        /// </summary>
        public class CashFlowDTO
            {
            public int Oid { get; set; }
            public string PohledavkaZavazek { get; set; }
            public string Druh { get; set; } 
            public string Polozka { get; set; }
            public DateTime Datum { get; set; }
            public string Odberatel { get; set; }
            public decimal MyDluzime { get; set; }
            public decimal OniDluzi { get; set; }
            /// <summary>
            /// Signed net amount, OniDluzi minus MyDluzime, so receivables are positive and
            /// liabilities negative; for example 400 owed to us and 1000 owed by us gives -600.
            /// </summary>
            public decimal Castka { get; set; }
            public int? DnySplatnosti { get; set; }
            public int? DnyDoUhrady { get; set; }
            /// <summary>
            /// For invoice rows this is never earlier than the day the report is built, because
            /// past due dates are moved to today; DPH and payroll rows get projected future dates
            /// instead.
            /// </summary>
            public DateTime DatumSplatnosti { get; set; }
            public string TypSplaceni { get; set; }
            }
        
        /// <summary>
        /// Combines open invoices, last period's DPH rows and last month's payroll liabilities into
        /// one forecast list.
        /// </summary>
        public static IEnumerable<CashFlowDTO> DejCashFlow()
            {
            using (Session session = SupervisorCore.GetSession())
                {
                DateTime dnes = DateTime.Today;
                // Picks the DPH period to report: after the 20th it is the current month,
                // otherwise the previous one. For example, on 25 March it is March, and on 10
                // March it is February.
                DateTime minule = DateTime.Today.Day > 20 ?  DateTime.Today : DateTime.Today.AddMonths(-1);
                // Due date for the DPH rows is the 20th of the month after minule, which is the
                // next 20th counting today. On 25 March this gives 20 April, and on 10 or 20 March
                // it gives 20 March.
                DateTime splatnost = new DateTime(minule.AddMonths(1).Year, minule.AddMonths(1).Month, 20);
                DateTime prvnihotentomesic = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

                // Unpaid ledger items whose refined due date lies strictly between six months ago
                // and two months ahead. Overdue items keep their original date in Datum, but
                // DatumSplatnosti is moved to today so they fall into the current day of the
                // forecast, and TypSplaceni marks them as past due. This query is deferred and
                // runs at the ToList below.
                var vfaktury = session
                    .Query<PolozkaSaldokonta>()
                    .Where(x => !x.JeUhrazena && x.DatumSplatnostiZpresneny > DateTime.Today.AddMonths(-6) && x.DatumSplatnostiZpresneny < DateTime.Today.AddMonths(2))
                    .Select(x => new
                        {
                        Oid = x.Oid,
                        Druh = x.Druh,
                        Polozka = x.Polozka,
                        Datum = x.DatumSplatnosti,
                        Odberatel = x.Subjekt.ThisString,
                        MyDluzime = x.MyDluzimeNarMena,
                        OniDluzi = x.OniDluziNarMena,
                        DnySplatnosti = x.DnySplatnosti,
                        DnyDoUhrady = x.DnyDoUhrady,
                        DatumSplatnosti = x.DatumSplatnosti > DateTime.Today ? x.DatumSplatnosti : DateTime.Today,
                        TypSplaceni = x.DatumSplatnosti < dnes ? "Po splatnosti" : "Před splatnosti",
                        });

                // One row per DPH line of the chosen month, with fixed texts, a fixed 30-day term
                // and the common due date splatnost. The property names, order and types must
                // match the other two anonymous projections so that Union accepts them as one
                // element type. The (int?) cast serves that purpose.
                var vsplatceneDPH = session
                    .Query<RadekDPH>()
                    .Where(x => x.MesicDPH.Mesic == minule.Month && x.MesicDPH.Rok == minule.Year)
                    .Select(x => new
                        {
                        Oid = x.Oid,
                        Druh = DruhPolozkySaldaEnum.Jiný_závazek,
                        Polozka = "DPH",
                        Datum = DateTime.Today,
                        Odberatel = "ČR",
                        MyDluzime = x.DanPovinnostKC,
                        OniDluzi = x.DanOdpocetKC,
                        DnySplatnosti = 30,
                        DnyDoUhrady = (int?)30,
                        DatumSplatnosti = splatnost,
                        TypSplaceni = "Před splatnosti"
                        }).ToList();

                // Payroll liabilities due in the previous calendar month, from its first day up to
                // but excluding the first day of this month. Their date is pushed one month
                // forward, or two months if one month forward is already before today. For
                // example, an item due 15 February becomes 15 March when run on 10 March, and 15
                // April when run on 20 March. Only the amount to pay is counted, as our debt.
                var vsplatceneMzdy = session
                    .Query<PolozkaSaldokonta>()
                    .Where(x => x.DatumSplatnosti >= prvnihotentomesic.AddMonths(-1) && x.DatumSplatnosti < prvnihotentomesic && x.Druh == DruhPolozkySaldaEnum.Závazek_z_mezd)
                    .Select(x => new
                        {
                        Oid = x.Oid,
                        Druh = x.Druh,
                        Polozka = x.Polozka,
                        Datum =
                            x.DatumSplatnosti.AddMonths(1) < DateTime.Today ? x.DatumSplatnosti.AddMonths(2) :
                            x.DatumSplatnosti.AddMonths(1),
                        Odberatel = x.Subjekt.ThisString,
                        MyDluzime = x.CastkaKUhradeNarMena,
                        OniDluzi = (decimal)0.00,
                        DnySplatnosti = x.DnySplatnosti,
                        DnyDoUhrady = x.DnyDoUhrady,
                        DatumSplatnosti =
                            x.DatumSplatnosti.AddMonths(1) < DateTime.Today ? x.DatumSplatnosti.AddMonths(2) :
                            x.DatumSplatnosti.AddMonths(1),
                        TypSplaceni = "Před splatnosti"
                        });
                // All three sources are materialized while the session is still open. Union then
                // drops a row only when every property equals that of another row, so the same Oid
                // with different dates or amounts stays twice. A row counts as a receivable only
                // when OniDluzi is strictly larger, so equal amounts are labelled as a liability.
                var ret = vfaktury.ToList().Union(vsplatceneDPH.ToList()).Union(vsplatceneMzdy.ToList()).Select(x => new CashFlowDTO()
                    {
                    Oid = x.Oid,
                    PohledavkaZavazek = x.OniDluzi > x.MyDluzime ? "Pohledávka" : "Závazek",
                    Druh = x.Druh.ToString(),
                    Polozka = x.Polozka,
                    Datum = x.Datum,
                    Odberatel = x.Odberatel,
                    MyDluzime = x.MyDluzime,
                    OniDluzi = x.OniDluzi,
                    Castka = x.OniDluzi - x.MyDluzime,
                    DnySplatnosti = x.DnySplatnosti,
                    DnyDoUhrady = x.DnyDoUhrady,
                    DatumSplatnosti = x.DatumSplatnosti,
                    TypSplaceni = x.TypSplaceni,
                    }
                    );
                // The Union and Select are not evaluated here. They run when the caller enumerates
                // the result, over the in-memory lists.
                return ret;
                }
            }

        /// <summary>
        /// Open ledger item row from DejCashFlow_new, copied field by field from PolozkaSaldokonta.
        /// Each amount is carried both in its plain form and in its NarMena form.
        /// </summary>
        public class CashFlow_newDTO
            {
            public int Oid { get; set; }
            public Guid? Polozka_GUID { get; set; }
            public string VariabilniSymbol { get; set; }
            public string Mena { get; set; }
            public string TypDokladu { get; set; }
            public string Ucet { get; set; }
            public string Druh { get; set; }
            public string NazevSubjektu { get; set; }
            public string Polozka { get; set; }
            public decimal CastkaKUhrade { get; set; }
            public decimal CastkaKUhradeNarMena { get; set; }
            public decimal CastkaUhrazeno { get; set; }
            public decimal CastkaUhrazenoNarMena { get; set; }
            public decimal CastkaZbyvaUhradit { get; set; }
            public decimal CastkaZbyvaUhraditNarMena { get; set; }
            public DateTime DatumVzniku { get; set; }
            public bool JePohledavka { get; set; }
            public bool JeZavazek { get; set; }
            public bool JeDobropis { get; set; }
            public decimal MyDluzime { get; set; }
            public decimal MyDluzimeNarMena { get; set; }
            public decimal OniDluzi { get; set; }
            public decimal OniDluziNarMena { get; set; }
            public decimal MajiZaplatit { get; set; }
            public decimal MajiZaplatitNarMena { get; set; }
            public decimal MameZaplatit { get; set; }
            public decimal MameZaplatitNarMena { get; set; }
            public int? DnySplatnosti { get; set; }
            public int? DnyDoUhrady { get; set; }
            public DateTime DatumSplatnosti { get; set; }            
            public bool JeUhrazena { get; set; }
            public bool Vyrovnana { get; set; }
            }

        /// <summary>
        /// Unlike DejCashFlow, it applies no date window and no derived columns. It returns open
        /// items as stored, plus advances that are paid but not yet settled.
        /// </summary>
        public static IEnumerable<CashFlow_newDTO> DejCashFlow_new()
            {
            using (Session session = SupervisorCore.GetSession())
                {
                // Keeps every unpaid item. A paid item is kept only when Vyrovnana is false and it
                // is a given or received advance (Poskytnuta_záloha or Prijatá_záloha). The
                // projection into CashFlow_newDTO is part of the query itself.
                var vfaktury = session
                    .Query<PolozkaSaldokonta>()
                    .Where(x => !x.JeUhrazena || (x.JeUhrazena && x.Vyrovnana == false && (x.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha || x.Druh == DruhPolozkySaldaEnum.Prijatá_záloha)))
                    .Select(x => new CashFlow_newDTO
                        {
                        Oid = x.Oid,
                        Polozka_GUID = x.GUID.GUID,
                        VariabilniSymbol = x.VariabilniSymbol,
                        Mena = x.Mena.Kod,
                        TypDokladu = x.Doklad.DataInfo.ThisString,
                        Ucet = x.Ucet.Kod,
                        Druh = x.Druh.ToString(),
						Polozka = x.Polozka,
                        CastkaKUhrade = x.CastkaKUhrade,
                        CastkaKUhradeNarMena = x.CastkaKUhradeNarMena,
                        CastkaUhrazeno = x.CastkaUhrazeno,
                        CastkaUhrazenoNarMena = x.CastkaUhrazenoNarMena,
                        CastkaZbyvaUhradit = x.CastkaZbyvaUhradit,
                        CastkaZbyvaUhraditNarMena = x.CastkaZbyvaUhraditNarMena,                       
                        DatumVzniku = x.DatumVzniku,
                        NazevSubjektu = x.NazevSubjektu,
                        JePohledavka = x.JePohledavka,
                        JeZavazek = x.JeZavazek,
                        JeDobropis = x.JeDobropis,
                        MyDluzime = x.MyDluzime,
                        MyDluzimeNarMena = x.MyDluzimeNarMena,
                        OniDluzi = x.OniDluzi,
                        OniDluziNarMena = x.OniDluziNarMena,
                        MajiZaplatit = x.MajiZaplatit,
                        MajiZaplatitNarMena = x.MajiZaplatitNarMena,
                        MameZaplatit = x.MameZaplatit,
                        MameZaplatitNarMena = x.MameZaplatitNarMena,
                        DnySplatnosti = x.DnySplatnosti,
                        DnyDoUhrady = x.DnyDoUhrady,
                        DatumSplatnosti = x.DatumSplatnosti,
                        JeUhrazena = x.JeUhrazena,
						Vyrovnana = x.Vyrovnana,
                    });
                // ToList runs the query before the session is disposed at the end of the using
                // block.
                return vfaktury.ToList();
                }
            }

        /// <summary>
        /// Monthly turnover and balance of one account in one accounting month, as returned by
        /// DejHlavniKnihu.
        /// </summary>
        public class HlavniKnihaDTO
            {
            public int Oid { get; set; }
            public string Ucet { get; set; }
            public string NazevUctu { get; set; }
            public int UcetniMesic { get; set; }
            public string UcetniRok { get; set; }
            public decimal ZuctovanoMD { get; set; }
            public decimal ZuctovanoDal { get; set; }
            public decimal CelkemMD { get; set; }
            public decimal CelkemDal { get; set; }
            public decimal CelkemMDminusDAl { get; set; }
            public decimal ZustatekMD { get; set; }
            public decimal ZustatekDal { get; set; }
            }

        /// <summary>
        /// Returns the monthly turnovers of every account, skipping months with no movement.
        /// </summary>
        public static IEnumerable<HlavniKnihaDTO> DejHlavniKnihu()
            {
            using (Session session = SupervisorCore.GetSession())
                {
                // A row is left out when both CelkemMD and CelkemDal are zero, even if its
                // balances are not. The query runs at ToList, while the session is open.
                var data = session
                    .Query<MesicniObratUctu>()
                    .Where(x => x.CelkemMD != 0 || x.CelkemDal != 0)
                    .Select(x => new
                        {
                        Oid = x.Oid,
                        Ucet = x.Ucet.Kod,
                        NazevUctu = x.Ucet.Nazev,
                        UcetniMesic = x.UcetniMesic.Cislo,
                        UcetniRok = x.UcetniRok.Rok,
                        ZuctovanoMD = x.ZuctovanoMD,
                        ZuctovanoDal = x.ZuctovanoDal,
                        CelkemMD = x.CelkemMD,
                        CelkemDal = x.CelkemDal,
                        CelkemMDminusDAl = x.CelkemMDminusDAl,
                        ZustatekMD = x.ZustatekMD,
                        ZustatekDal = x.ZustatekDal,
                        }).ToList();

                // Maps the in-memory rows to HlavniKnihaDTO one to one. The mapping is deferred
                // and runs when the caller enumerates the result, after the session has been
                // disposed.
                var ret = data.Select(x => new HlavniKnihaDTO
                    {
                    Oid = x.Oid,
                    Ucet = x.Ucet,
                    NazevUctu = x.NazevUctu,
                    UcetniMesic = x.UcetniMesic,
                    UcetniRok = x.UcetniRok,
                    ZuctovanoMD = x.ZuctovanoMD,
                    ZuctovanoDal = x.ZuctovanoDal,
                    CelkemMD = x.CelkemMD,
                    CelkemDal = x.CelkemDal,
                    CelkemMDminusDAl = x.CelkemMDminusDAl,
                    ZustatekMD = x.ZustatekMD,
                    ZustatekDal = x.ZustatekDal,
                    });
                return ret;
                }
            }
        }
    }
