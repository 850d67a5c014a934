/*
 * Adds five computed columns for employee records to the base list of persistent aliases, all tied
 * to the current payroll closing period. It opens a session, takes the year and month from the
 * first UzaverkaMezd row the query returns, and writes those numbers as literals into each
 * criteria expression and caption. The aliases therefore show the period as it stood when the list
 * was built.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Collections.Concurrent;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Zamestnanec))]
    public class ZamestnanecMetadata : Metadata<Zamestnanec>
    {
        public override List<PersistentAliasInfo> GetPersistentAliases()
        {
            var aliases = base.GetPersistentAliases();

            using Session session = SupervisorCore.GetSession();
            var ukm = session.Query<UzaverkaMezd>().FirstOrDefault();
            // With no closing row, year and month both fall back to 0, so every filter matches
            // Rok=0 and Mesic=0 and captions read, for example, "PD 0/0".
            var aktRok = ukm?.Rok ?? 0;
            var aktMesic = ukm?.Mesic ?? 0;

            // Sums the chosen SkupinaMzdovehoDokladu field over Mzdy entries whose document year
            // and month match; nameof keeps the property name in step with the class.
            aliases.Add(new PersistentAliasInfo()
            {
                Caption = $"PD {aktRok}/{aktMesic}",
                Name = "pd_aktmesic_old",
                Expression = $"Mzdy[Doklad.Rok={aktRok} and Doklad.Mesic={aktMesic}].Sum({nameof(SkupinaMzdovehoDokladu.DnyPracovni)})",
                DataType = typeof(double?),
            });
            aliases.Add(new PersistentAliasInfo()
            {
                Caption = $"KD {aktRok}/{aktMesic}",
                Name = "kd_aktmesic_old",
                Expression = $"Mzdy[Doklad.Rok={aktRok} and Doklad.Mesic={aktMesic}].Sum({nameof(SkupinaMzdovehoDokladu.DnyKalendarni)})",
                DataType = typeof(double?),
            });
            aliases.Add(new PersistentAliasInfo()
            {
                Caption = $"Hrubá mzda {aktRok}/{aktMesic}",
                Name = "hm_aktmesic_old",
                Expression = $"Mzdy[Doklad.Rok={aktRok} and Doklad.Mesic={aktMesic}].Sum({nameof(SkupinaMzdovehoDokladu.HrubaMzda)})",
                DataType = typeof(double?),
            });
            // Unlike the sums, this returns the single monthly record matching year and month.
            aliases.Add(new PersistentAliasInfo()
            {
                Caption = $"Mzdové údaje {aktRok}/{aktMesic}",
                Name = "zammes_aktmesic_old",
                Expression = $"MesicniUdaje[Rok={aktRok} and Mesic={aktMesic}].Single()",
                DataType = typeof(ZamestnanecMesic),
            });
            // The yearly record is filtered by year alone.
            aliases.Add(new PersistentAliasInfo()
            {
                Caption = $"Mzdové údaje {aktRok}",
                Name = "zammes_aktrok",
                Expression = $"RocniUdaje[Rok={aktRok}].Single()",
                DataType = typeof(ZamestnanecRok),
            });

            return aliases;
        }
    }
}
