using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Win
{
    /// <summary>
    /// The days of a person's shifts for the attendance board, read in one query and turned into
    /// plain rows; prevedeno holds the hours carried over from the month before datumOd (read on the
    /// same thread right after GetQuery).
    /// </summary>
    public static class OptimalizovanyDotazNaDochazku
    {
        [ThreadStatic]
        public static TimeSpan prevedeno;

        /// <summary>Shifts of the subject that start from datumOd up to (not including) datumDo, by date.</summary>
        public static IEnumerable<PracovniSmenaNast> GetQuery(int oid, DateTime datumOd, DateTime datumDo)
        {
            using (var s = SupervisorCore.GetTSSession("dochazka"))
            {
                var predchozi = datumOd.AddMonths(-1);
                prevedeno = (from x in s.Query<SubjektMesic>() where x.Subjekt.Oid == oid && x.Mesic == predchozi.Month && x.Rok == predchozi.Year select x.PrevodHodin).FirstOrDefault();

                return s.Query<PracovniSmena>()
                    .Where(x => x.Subjekt.Oid == oid && x.ZakladniDobaOd >= datumOd && x.ZakladniDobaOd < datumDo)
                    .ToArray()
                    .OrderBy(x => x.ZakladniDobaOd)
                    .Select(x => new PracovniSmenaNast
                    {
                        Oid = x.Oid,
                        SmenaOid = x.Oid,
                        Datum = x.ZakladniDobaOd.Date,
                        DenniFond = x.DenniFond,
                        Vykazano = x.Vykazano,
                        NeplacenaAbsence = x.NeplacenaAbsence,
                        Evidovano = x.DenniDochazkaPrace,
                        Prestavka = x.DenniDochazkaPrestavka,
                        Absence = x.DenniVykazanaAbsence,
                        CelodenniAbsence = x.CelodenniAbsence?.Nazev,
                        JeKonec = x.Dochazka.Any(z => z.JeKonecSmeny),
                    })
                    .ToArray();
            }
        }
    }
}
