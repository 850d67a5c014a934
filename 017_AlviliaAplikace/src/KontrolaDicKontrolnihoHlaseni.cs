/*
 * Checks the VAT identification numbers in the rows of a VAT control statement.
 * DejZaznamyProKontrolu turns the rows of sections A1, A2, A4 and B1, B2 into records, each
 * holding a number with a country prefix. ZkontrolujZaznamyAsync groups the records by normalized
 * number, so each distinct number is checked once. Numbers that fail local validation are rejected
 * straight away, and the rest are queried in parallel up to a set limit. Each result is then
 * mapped back to every record that shares the number, giving counts and a list of problems.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Doplňková kontrola DIČ v hlášení KH DPH.
    /// </summary>
    public static class KontrolaDicKontrolnihoHlaseni
    {
        /// <summary>
        /// Default cap on concurrent registry queries, used by ZkontrolujDicAsync.
        /// </summary>
        private const int VychoziMaximalniPocetSouběžnychDotazu = 4;

        /// <summary>
        /// The method is not async, so a null statement throws directly to the caller rather than
        /// inside the returned task.
        /// </summary>
        public static Task<VysledekKontrolyDicKontrolnihoHlaseni> ZkontrolujDicAsync(
            this KontrolniHlaseniDPH hlaseni,
            CancellationToken cancellationToken = default)
        {
            if (hlaseni == null)
                throw new ArgumentNullException(nameof(hlaseni));

            return ZkontrolujZaznamyAsync(
                DejZaznamyProKontrolu(hlaseni),
                OverDicVRegistruAsync,
                VychoziMaximalniPocetSouběžnychDotazu,
                cancellationToken);
        }

        /// <summary>
        /// Records keep section order A1, A2, A4, B1, B2. A1, B1 and B2 always get the "CZ" prefix,
        /// while A2 and A4 use the row's own country code. A4 rows flagged JeA5 and B2 rows flagged
        /// JeB3 are skipped. A row without an identifier yields an empty Dic.
        /// </summary>
        public static System.Collections.Generic.IReadOnlyList<ZaznamKontrolyDicKontrolnihoHlaseni> DejZaznamyProKontrolu(
            KontrolniHlaseniDPH hlaseni)
        {
            if (hlaseni == null)
                throw new ArgumentNullException(nameof(hlaseni));

            var zaznamy = new System.Collections.Generic.List<ZaznamKontrolyDicKontrolnihoHlaseni>();

            zaznamy.AddRange(hlaseni.VetyA1.Select(x => VytvorZaznam(
                "A1",
                x.CisloRadku,
                x.Doklad,
                x.EvidencniCisloDD,
                SestavDicProKontrolu("CZ", x.VatID))));

            zaznamy.AddRange(hlaseni.VetyA2.Select(x => VytvorZaznam(
                "A2",
                x.CisloRadku,
                x.Doklad,
                x.EvidencniCisloDD,
                SestavDicProKontrolu(x.KodStatu, x.VatID))));

            zaznamy.AddRange(hlaseni.VetyA4
                .Where(x => !x.JeA5)
                .Select(x => VytvorZaznam(
                    "A4",
                    x.CisloRadku,
                    x.Doklad,
                    x.EvidencniCisloDD,
                    SestavDicProKontrolu(x.KodStatu, x.VatID))));

            zaznamy.AddRange(hlaseni.VetyB1.Select(x => VytvorZaznam(
                "B1",
                x.CisloRadku,
                x.Doklad,
                x.EvidencniCisloDD,
                SestavDicProKontrolu("CZ", x.Dic))));

            zaznamy.AddRange(hlaseni.VetyB2
                .Where(x => !x.JeB3)
                .Select(x => VytvorZaznam(
                    "B2",
                    x.CisloRadku,
                    x.Doklad,
                    x.EvidencniCisloDD,
                    SestavDicProKontrolu("CZ", x.VatID))));

            return zaznamy;
        }

        /// <summary>
        /// The verifier is passed in, so lookups can be swapped. Each distinct normalized number
        /// gets exactly one entry in vysledkyPodleDic, from either local validation or the
        /// verifier. The status counts are therefore per number, while Problemy is per record.
        /// </summary>
        public static async Task<VysledekKontrolyDicKontrolnihoHlaseni> ZkontrolujZaznamyAsync(
            System.Collections.Generic.IEnumerable<ZaznamKontrolyDicKontrolnihoHlaseni> zaznamy,
            Func<string, CancellationToken, Task<OvereniDicKontrolnihoHlaseni>> overovac,
            int maximalniPocetSouběžnychDotazu = VychoziMaximalniPocetSouběžnychDotazu,
            CancellationToken cancellationToken = default)
        {
            if (zaznamy == null)
                throw new ArgumentNullException(nameof(zaznamy));

            if (overovac == null)
                throw new ArgumentNullException(nameof(overovac));

            if (maximalniPocetSouběžnychDotazu <= 0)
                throw new ArgumentOutOfRangeException(nameof(maximalniPocetSouběžnychDotazu));

            // Materialized once because the records are enumerated twice: once for grouping and
            // once for the final projection.
            var seznam = zaznamy.ToList();
            // Example: " cz123 " and "CZ123" both normalize to "CZ123" and fall into one group. A
            // null Dic becomes the empty key.
            var skupiny = seznam
                .GroupBy(x => NormalizujDic(x.Dic), StringComparer.OrdinalIgnoreCase)
                .ToList();

            var vysledkyPodleDic = new System.Collections.Generic.Dictionary<string, OvereniDicKontrolnihoHlaseni>(StringComparer.OrdinalIgnoreCase);
            var dicKPoslani = new System.Collections.Generic.List<IGrouping<string, ZaznamKontrolyDicKontrolnihoHlaseni>>();

            foreach (var skupina in skupiny)
            {
                // Numbers with a local validation error never reach the registry, and their result
                // is Neplatne with that error text.
                var chybaLokalni = Alvilia.Komunikace.IdentifikacniUdajeValidation.DejChybuDic(skupina.Key);
                if (chybaLokalni == null)
                    dicKPoslani.Add(skupina);
                else
                    vysledkyPodleDic[skupina.Key] = OvereniDicKontrolnihoHlaseni.Neplatne(chybaLokalni);
            }

            // Limits how many verifier calls run at the same time.
            var omezeniSouběhu = new SemaphoreSlim(maximalniPocetSouběžnychDotazu);

            try
            {
                // Select is lazy, so the tasks only start when Task.WhenAll enumerates them. Each
                // task waits for a semaphore slot first.
                var ulohy = dicKPoslani.Select(async skupina =>
                {
                    // If cancellation happens while waiting, WaitAsync throws before the try
                    // block. The finally then does not release a slot that was never taken.
                    await omezeniSouběhu.WaitAsync(cancellationToken);

                    try
                    {
                        OvereniDicKontrolnihoHlaseni vysledek;
                        try
                        {
                            // A null answer from the verifier is treated as unverified rather than
                            // as invalid.
                            vysledek = await overovac(skupina.Key, cancellationToken) ?? OvereniDicKontrolnihoHlaseni.Neovereno(
                                "Registr plátců DPH nevrátil výsledek. Zkuste kontrolu později.");
                        }
                        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
                        {
                            // Only cancellation requested through the caller's token propagates.
                            // Other OperationCanceledExceptions fall through to the general
                            // handler below.
                            throw;
                        }
                        catch (Exception ex)
                        {
                            // Any other failure is logged as a warning and becomes Neovereno, so
                            // one failing lookup does not abort the whole check.
                            SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
                            vysledek = OvereniDicKontrolnihoHlaseni.Neovereno(
                                "Registr plátců DPH neodpověděl správně. Zkuste kontrolu později.");
                        }

                        return new System.Collections.Generic.KeyValuePair<string, OvereniDicKontrolnihoHlaseni>(skupina.Key, vysledek);
                    }
                    finally
                    {
                        omezeniSouběhu.Release();
                    }
                });

                // If any task throws, here only because of cancellation, the exception propagates
                // out of the method after the finally block.
                foreach (var vysledek in await Task.WhenAll(ulohy))
                    vysledkyPodleDic[vysledek.Key] = vysledek.Value;
            }
            finally
            {
                omezeniSouběhu.Dispose();
            }

            // The lookup cannot miss, because every record's normalized number was a group key.
            // Records whose number is valid yield null and are filtered out.
            var problemy = seznam
                .Select(zaznam => VytvorProblem(zaznam, vysledkyPodleDic[NormalizujDic(zaznam.Dic)]))
                .Where(x => x != null)
                .ToList();

            // Example: three records sharing one valid number and one record with an invalid
            // number give PocetZaznamu 4, PocetUnikatnichDic 2, PocetDicBezProblemu 1,
            // PocetProblematickychDic 1 and one problem.
            return new VysledekKontrolyDicKontrolnihoHlaseni
            {
                PocetZaznamu = seznam.Count,
                PocetUnikatnichDic = skupiny.Count,
                PocetDicBezProblemu = vysledkyPodleDic.Count(x => x.Value.Stav == StavKontrolyDicKontrolnihoHlaseni.Platne),
                PocetProblematickychDic = vysledkyPodleDic.Count(x => x.Value.Stav == StavKontrolyDicKontrolnihoHlaseni.Neplatne ||
                    x.Value.Stav == StavKontrolyDicKontrolnihoHlaseni.Upozorneni),
                PocetNeoverenychDic = vysledkyPodleDic.Count(x => x.Value.Stav == StavKontrolyDicKontrolnihoHlaseni.Neovereno),
                Problemy = problemy
            };
        }

        /// <summary>
        /// The first two characters are taken as the country code and the rest as the number. A
        /// string shorter than two characters makes Substring throw. Under ZkontrolujZaznamyAsync
        /// that exception is logged and the number ends up Neovereno.
        /// </summary>
        private static async Task<OvereniDicKontrolnihoHlaseni> OverDicVRegistruAsync(string dic, CancellationToken cancellationToken)
        {
            var kodZeme = dic.Substring(0, 2);
            var identifikacniCislo = dic.Substring(2);

            if (string.Equals(kodZeme, "CZ", StringComparison.OrdinalIgnoreCase))
            {
                var overeni = await Alvilia.Komunikace.Core.OvereniPlatceDPH.OverPlatceDPH(identifikacniCislo);

                // ANO maps to a warning, NE maps to valid, and any other value is treated as not
                // found.
                switch (overeni.nespolehlivyPlatce)
                {
                    case Alvilia.Komunikace.Core.OvereniPlatceDPH.NespolehlivyPlatceType.ANO:
                        return OvereniDicKontrolnihoHlaseni.Upozorneni("DIČ je registrované, plátce je však veden jako nespolehlivý.");
                    case Alvilia.Komunikace.Core.OvereniPlatceDPH.NespolehlivyPlatceType.NE:
                        return OvereniDicKontrolnihoHlaseni.Platne();
                    default:
                        return OvereniDicKontrolnihoHlaseni.Neplatne("DIČ nebylo nalezeno v registru plátců DPH.");
                }
            }

            var vatQuery = new Alvilia.Komunikace.VATQuery();
            // Numbers outside CZ go through VATQuery. A null result or a Valid value other than
            // true is reported as invalid.
            var result = await vatQuery.CheckVATNumberAsync(kodZeme, identifikacniCislo, cancellationToken);

            return result?.Valid == true
                ? OvereniDicKontrolnihoHlaseni.Platne()
                : OvereniDicKontrolnihoHlaseni.Neplatne("DIČ není platné nebo není registrované v systému VIES.");
        }

        private static ZaznamKontrolyDicKontrolnihoHlaseni VytvorZaznam(
            string sekce,
            int cisloRadku,
            Doklad doklad,
            string evidencniCisloDokladu,
            string dic)
        {
            // Only identifying data of the document is copied: its text, Oid and runtime type. A
            // null document leaves all three null.
            return new ZaznamKontrolyDicKontrolnihoHlaseni
            {
                Sekce = sekce,
                CisloRadku = cisloRadku,
                DokladThisString = doklad?.ThisString,
                DokladOid = doklad?.Oid,
                TypDokladu = doklad?.GetType(),
                EvidencniCisloDokladu = evidencniCisloDokladu,
                Dic = dic
            };
        }

        private static ProblemKontrolyDicKontrolnihoHlaseni VytvorProblem(
            ZaznamKontrolyDicKontrolnihoHlaseni zaznam,
            OvereniDicKontrolnihoHlaseni overeni)
        {
            // Returning null for valid entries lets the caller drop them with a Where.
            if (overeni.Stav == StavKontrolyDicKontrolnihoHlaseni.Platne)
                return null;

            return new ProblemKontrolyDicKontrolnihoHlaseni
            {
                Stav = DejPopisStavu(overeni.Stav),
                Sekce = zaznam.Sekce,
                CisloRadku = zaznam.CisloRadku,
                DokladThisString = zaznam.DokladThisString,
                DokladOid = zaznam.DokladOid,
                TypDokladu = zaznam.TypDokladu,
                EvidencniCisloDokladu = zaznam.EvidencniCisloDokladu,
                Dic = zaznam.Dic,
                Duvod = overeni.Duvod,
                TypProblemu = overeni.Stav
            };
        }

        /// <summary>
        /// The default branch covers Platne and any other value.
        /// </summary>
        private static string DejPopisStavu(StavKontrolyDicKontrolnihoHlaseni stav)
        {
            switch (stav)
            {
                case StavKontrolyDicKontrolnihoHlaseni.Neplatne:
                    return "Neplatné";
                case StavKontrolyDicKontrolnihoHlaseni.Upozorneni:
                    return "Upozornění";
                case StavKontrolyDicKontrolnihoHlaseni.Neovereno:
                    return "Neověřeno";
                default:
                    return "V pořádku";
            }
        }

        /// <summary>
        /// Trims and upper-cases the number, and maps null to an empty string so grouping keys and
        /// dictionary keys are never null.
        /// </summary>
        private static string NormalizujDic(string dic)
        {
            return dic?.Trim().ToUpperInvariant() ?? string.Empty;
        }

        /// <summary>
        /// Examples: ("CZ", " 12345678 ") gives "CZ12345678", ("DE", "DE123") keeps "DE123", and a
        /// blank identifier gives an empty string.
        /// </summary>
        public static string SestavDicProKontrolu(string kodZeme, string identifikacniCislo)
        {
            if (string.IsNullOrWhiteSpace(identifikacniCislo))
                return string.Empty;

            var ic = identifikacniCislo.Trim();

            // Pokud v identifikačním čísle už je kód země, nepřidávej ho znovu.
            if (ic.Length >= 2 && char.IsLetter(ic[0]) && char.IsLetter(ic[1]))
                return ic;

            // A null country code leaves just the trimmed number, for example (null, "123") gives
            // "123".
            return (kodZeme?.Trim() ?? string.Empty) + ic;
        }
    }
}
