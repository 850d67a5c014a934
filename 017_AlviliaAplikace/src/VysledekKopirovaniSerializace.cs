/*
 * Records how one serialization fared when serializations are copied to a target database, and
 * turns a set of these records into a Czech text summary. The constructor is internal. The
 * Vytvoreno, Aktualizovano and Preskoceno factories describe a target Serializace through
 * DejDlouhyPopis, while the public Chyba factory takes a description, a database name and an
 * exception. CilovaDatabaze can still be set internally, but every other property is fixed once
 * the object is built. VytvorSouhrn counts results per state and lists details only for skipped
 * and failed ones.
 */
using Torravio.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Vysledek zpracovani serializace v ramci kopirovani serializaci na cilove databaze.
    /// </summary>
    public sealed class VysledekKopirovaniSerializace
    {
        /// <summary>
        /// Only stav, popisSerializace and zprava are required; cilovaSerializace and vyjimka
        /// default to null.
        /// </summary>
        internal VysledekKopirovaniSerializace(
            StavKopirovaniSerializaceEnum stav,
            string popisSerializace,
            string zprava,
            Serializace cilovaSerializace = null,
            Exception vyjimka = null)
        {
            Stav = stav;
            PopisSerializace = popisSerializace;
            Zprava = zprava;
            CilovaSerializace = cilovaSerializace;
            Vyjimka = vyjimka;
        }

        /// <summary>
        /// Vysledny stav zpracovani serializace.
        /// </summary>
        public StavKopirovaniSerializaceEnum Stav { get; }

        /// <summary>
        /// Popis zpracovane serializace.
        /// </summary>
        public string PopisSerializace { get; }

        /// <summary>
        /// Textova zprava k vysledku zpracovani.
        /// </summary>
        public string Zprava { get; }

        /// <summary>
        /// Nazev cilove databaze, do ktere se kopirovani provadelo.
        /// </summary>
        public string CilovaDatabaze { get; internal set; }

        /// <summary>
        /// Vznikla vyjimka behem analyzy serializace, pokud nastala.
        /// </summary>
        public Exception Vyjimka { get; }

        /// <summary>
        /// Cilova serializace, nad ktera byly vyzadany akce po analyze kopirovani.
        /// </summary>
        internal Serializace CilovaSerializace { get; }

        /// <summary>
        /// A null cilovaSerializace gives a null PopisSerializace, which the summary prints as
        /// "serializace". These factories, unlike Chyba, leave CilovaDatabaze null.
        /// </summary>
        internal static VysledekKopirovaniSerializace Vytvoreno(Serializace cilovaSerializace, string zprava)
        {
            return new VysledekKopirovaniSerializace(
                StavKopirovaniSerializaceEnum.Vytvoreno,
                cilovaSerializace?.DejDlouhyPopis(),
                zprava,
                cilovaSerializace);
        }

        internal static VysledekKopirovaniSerializace Aktualizovano(Serializace cilovaSerializace, string zprava)
        {
            return new VysledekKopirovaniSerializace(
                StavKopirovaniSerializaceEnum.Aktualizovano,
                cilovaSerializace?.DejDlouhyPopis(),
                zprava,
                cilovaSerializace);
        }

        internal static VysledekKopirovaniSerializace Preskoceno(Serializace cilovaSerializace, string zprava)
        {
            return new VysledekKopirovaniSerializace(
                StavKopirovaniSerializaceEnum.Preskoceno,
                cilovaSerializace?.DejDlouhyPopis(),
                zprava,
                cilovaSerializace);
        }

        /// <summary>
        /// Vytvori vysledek kopirovani s chybou serializace.
        /// </summary>
        /// <param name="popisSerializace">Popis serializace.</param>
        /// <param name="cilovaDatabaze">Nazev cilove databaze.</param>
        /// <param name="vyjimka">Vyjimka.</param>
        /// <returns>Vysledek kopirovani s chybou.</returns>
        public static VysledekKopirovaniSerializace Chyba(string popisSerializace, string cilovaDatabaze, Exception vyjimka)
        {
            // When vyjimka is null, the message falls back to a fixed text. CilovaDatabaze is
            // filled in the object initializer because the constructor does not take it.
            return new VysledekKopirovaniSerializace(
                StavKopirovaniSerializaceEnum.Chyba,
                popisSerializace,
                vyjimka?.Message ?? "Neznámá chyba při kopírování serializace.",
                vyjimka: vyjimka)
            {
                CilovaDatabaze = cilovaDatabaze
            };
        }

        public static string VytvorSouhrn(string cilovaDatabaze, IEnumerable<VysledekKopirovaniSerializace> vysledky)
        {
            // Materialized once because the results are enumerated five times below. A null input
            // behaves like an empty one, giving zero in every count and no details section.
            var vysledkyProSouhrn = vysledky?.ToList() ?? [];

            var text = new StringBuilder();
            text.AppendLine($"Cílová databáze: {cilovaDatabaze}");
            text.AppendLine();
            text.AppendLine($"Vytvořeno: {vysledkyProSouhrn.Count(x => x.Stav == StavKopirovaniSerializaceEnum.Vytvoreno)}");
            text.AppendLine($"Aktualizováno: {vysledkyProSouhrn.Count(x => x.Stav == StavKopirovaniSerializaceEnum.Aktualizovano)}");
            text.AppendLine($"Přeskočeno: {vysledkyProSouhrn.Count(x => x.Stav == StavKopirovaniSerializaceEnum.Preskoceno)}");
            text.AppendLine($"Chyby: {vysledkyProSouhrn.Count(x => x.Stav == StavKopirovaniSerializaceEnum.Chyba)}");

            // Details keep their input order. Example: three created, one skipped and one failed
            // give counts 3, 0, 1 and 1, followed by two detail lines.
            var detaily = vysledkyProSouhrn
                .Where(x => x.Stav == StavKopirovaniSerializaceEnum.Preskoceno || x.Stav == StavKopirovaniSerializaceEnum.Chyba)
                .ToList();
            if (detaily.Count > 0)
            {
                text.AppendLine();
                text.AppendLine("Podrobnosti:");
                foreach (var vysledek in detaily)
                {
                    text.AppendLine($"- {DejNazevStavu(vysledek.Stav)}: {vysledek.PopisSerializace ?? "serializace"} — {vysledek.Zprava}");
                }
            }

            // TrimEnd drops the line break left by the last AppendLine.
            return text.ToString().TrimEnd();
        }

        private static string DejNazevStavu(StavKopirovaniSerializaceEnum stav)
        {
            // A state outside the four known values falls back to the enum member's own name.
            return stav switch
            {
                StavKopirovaniSerializaceEnum.Vytvoreno => "Vytvořeno",
                StavKopirovaniSerializaceEnum.Aktualizovano => "Aktualizováno",
                StavKopirovaniSerializaceEnum.Preskoceno => "Přeskočeno",
                StavKopirovaniSerializaceEnum.Chyba => "Chyba",
                _ => stav.ToString()
            };
        }
    }
}
