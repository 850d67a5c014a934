using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Win
{
    /// <summary>The attendance board's people, read by the business layer's attendance logic.</summary>
    public static class BLDochazkaNastenka
    {
        /// <summary>
        /// Every employee with a person, with the state of their latest attendance record of the
        /// last two days: present after an arrival, ended after the end of the shift, otherwise away
        /// for the record's reason.
        /// </summary>
        public static ObservableCollection<UzivatelDochazkyNast> NactiChapne(this BLDochazka bl)
        {
            using (var s = SupervisorCore.GetTSSession("dochazka"))
            {
                var od = DateTime.Today.AddDays(-2);
                var ted = DateTime.Now;
                var posledni = s.Query<ZaznamDochazky>()
                    .Where(x => x.Cas >= od && x.Cas <= ted && x.Smena != null && x.Smena.Subjekt != null)
                    .ToArray()
                    .GroupBy(x => x.Smena.Subjekt.Oid)
                    .ToDictionary(g => g.Key, g => g.OrderByDescending(x => x.Cas).First());
                return new ObservableCollection<UzivatelDochazkyNast>(s.Query<Zamestnanec>()
                    .Where(x => x.Osoba != null)
                    .ToArray()
                    .Select(z =>
                    {
                        posledni.TryGetValue(z.Osoba.Oid, out var zaznam);
                        bool pritomen = zaznam != null && !zaznam.JeOdchod && !zaznam.JeKonecSmeny;
                        return new UzivatelDochazkyNast
                        {
                            Oid = z.Osoba.Oid,
                            Jmeno = z.Osoba.CeleJmeno,
                            Stredisko = z.Stredisko?.Nazev,
                            Pritomen = pritomen,
                            JevPraci = pritomen,
                            JeKonec = zaznam?.JeKonecSmeny ?? false,
                            Cas = zaznam?.Cas ?? DateTime.MinValue,
                            Typ = zaznam == null ? null : zaznam.TypPrichodOdchod?.Nazev ?? zaznam.Popis,
                            Poznamka = zaznam?.PopisPoznamky,
                            PredpokladNavratu = zaznam?.PredpokladanyCasUkonceni,
                        };
                    }));
            }
        }
    }
}
