using Torravio.Framework;
using System.Linq;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Pomocné funkce pro roční nárok dovolené zaměstnance.
    /// </summary>
    public static class NarokDovolene
    {
        /// <summary>
        /// Vrátí nárok dovolené v hodinách pro zaměstnance za zadaný rok.
        /// Nárok se počítá jako základní nárok dovolené + navýšení - snížení + převod z loňského roku.
        /// </summary>
        /// <param name="session">Otevřená relace.</param>
        /// <param name="subjektOid">Oid subjektu reprezentujícího osobu zaměstnance.</param>
        /// <param name="rok">Rok, pro který se nárok dovolené vrací.</param>
        /// <returns>Nárok dovolené v hodinách.</returns>
        public static decimal DejNarokHodin(Session session, int subjektOid, int rok)
        {
            // A missing session or a non-positive Oid yields zero entitlement instead of an
            // exception.
            if (session is null || subjektOid <= 0)
            {
                return 0m;
            }

            // Sums over every yearly record of the person, so several employments in the same year
            // add up. Example: base 160, increase 8, decrease 4, carry-over 12 gives 176 hours. No
            // record gives 0.
            return session.Query<ZamestnanecRok>()
                .Where(x => x.Zamestnanec.Osoba.Oid == subjektOid && x.Rok == rok)
                .Select(x => new
                {
                    x.DovolenaNarokHodinZaklad,
                    x.DovolenaNarokHodinNavyseni,
                    x.DovolenaNarokHodinSnizeni,
                    x.DovolenaPrevodHodin
                })
                .ToArray()
                .Sum(x => x.DovolenaNarokHodinZaklad
                    + x.DovolenaNarokHodinNavyseni
                    - x.DovolenaNarokHodinSnizeni
                    + x.DovolenaPrevodHodin);
        }

        /// <summary>
        /// Vrátí počet hodin dovolené zaměstnance vyčerpaných za zadaný rok.
        /// </summary>
        public static decimal DejCerpaniHodin(Session session, int subjektOid, int rok)
        {
            if (session is null || subjektOid <= 0)
            {
                return 0m;
            }

            // Sums drawn hours across all of the person's employments for the year; no record
            // gives 0.
            return session.Query<ZamestnanecRok>()
                .Where(x => x.Zamestnanec.Osoba.Oid == subjektOid && x.Rok == rok)
                .ToArray()
                .Sum(x => x.DovolenaCerpaniHodin);
        }

        /// <summary>
        /// Vrátí denní úvazek zaměstnance za zadaný rok na základě posledního zadaného úvazku.
        /// Pokud v zadaném roce úvazek zadán není, vrátí poslední zadaný úvazek z jiných let.
        /// </summary>
        public static decimal DejDenniUvazek(Session session, int subjektOid, int rok)
        {
            if (session is null || subjektOid <= 0)
            {
                return 0m;
            }

            // Takes the latest month of the year with a positive daily hours value; months with
            // zero are skipped. FirstOrDefault yields 0 when none exists.
            var uvazek = session.Query<ZamestnanecMesic>()
                .Where(x => x.Zamestnanec.Osoba.Oid == subjektOid
                    && x.Rok == rok
                    && x.DenniUvazek > 0m)
                .OrderByDescending(x => x.Mesic)
                .Select(x => x.DenniUvazek)
                .FirstOrDefault();

            if (uvazek <= 0m)
            {
                // Falls back to the latest positive value from any year, ordered by year, then
                // month. If the person has none at all, 0 is returned.
                uvazek = session.Query<ZamestnanecMesic>()
                    .Where(x => x.Zamestnanec.Osoba.Oid == subjektOid
                        && x.DenniUvazek > 0m)
                    .OrderByDescending(x => x.Rok)
                    .ThenByDescending(x => x.Mesic)
                    .Select(x => x.DenniUvazek)
                    .FirstOrDefault();
            }

            return uvazek;
        }

        /// <summary>
        /// Vrátí zaměstnance podle Oid subjektu reprezentujícího osobu.
        /// </summary>
        public static Zamestnanec? DejZamestnance(Session session, int subjektOid)
        {
            if (session is null || subjektOid <= 0)
            {
                return null;
            }

            // When the person has several employees, the one with the highest Oid is returned.
            return session.Query<Zamestnanec>()
                .Where(x => x.Osoba != null && x.Osoba.Oid == subjektOid)
                .OrderByDescending(x => x.Oid)
                .FirstOrDefault();
        }
    }
}
