/*
 * Chooses, from PREZEC employee rows, the Predpokladany_nastup row for a variable symbol whose
 * form ID has not been closed by a sent Nenastoupil submission. The public overload flattens each
 * persistent row and its owning submission into a PREZECPodaniReference. The internal overload
 * runs the selection on those plain values, and the chosen reference's Radek is handed back.
 * JePlatneIdFormulare is the Guid check that both the closing set and the candidates pass through.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public static class PREZECPravidla
    {
        public static PREZECHlaseniZamestnanec NajdiPredregistraciProNenastoupeni(IEnumerable<PREZECHlaseniZamestnanec> podani,
            string variabilniSymbol)
        {
            if (podani == null)
            {
                // Null input yields null rather than an exception. An empty sequence also ends in
                // null through FirstOrDefault.
                return null;
            }

            return NajdiPredregistraciProNenastoupeni(
                    podani
                    .Where(x => x?.Hlaseni != null)
                    .Select(x => 
                    {
                        PREZECPodaniReference referenceNaPodani = new PREZECPodaniReference()
                        {
                            Radek = x,
                            TypAkce = x.Hlaseni.TypAkce,
                            Stav = x.Hlaseni.Stav,
                            VariabilniSymbol = x.Hlaseni.VariabilniSymbol,
                            IdFormulare = x.IdFormulare,
                            Datum =
                                x.Hlaseni.DatumOdeslani
                                ?? x.Hlaseni.DatumVygenerovani
                                ?? x.Hlaseni.DatumVyplneni
                                ?? DateTime.MinValue,
                            Poradi = x.Oid
                        };
                        return referenceNaPodani;
                    }),
                variabilniSymbol)?.Radek;
        }

        internal static PREZECPodaniReference NajdiPredregistraciProNenastoupeni(IEnumerable<PREZECPodaniReference> podani,
            string variabilniSymbol)
        {
            if (podani == null)
            {
                return null;
            }

            // A null symbol stays null, so it matches only candidates whose symbol is also null.
            // An empty or blank symbol matches blank candidate symbols but not null ones.
            string hledanyVariabilniSymbol = variabilniSymbol?.Trim();
            List<PREZECPodaniReference> podaniPrehled = podani
                .Where(x => x != null)
                .ToList();

            // Only Nenastoupil submissions in state Odeslano close a form ID; unsent ones do not.
            // IDs are trimmed and compared ignoring case, so upper- and lower-case spellings of
            // one ID count as one.
            HashSet<string> ukoncenaIdFormulare = new HashSet<string>(
                podaniPrehled
                    .Where(x => x.TypAkce == PREZECTypAkceEnum.Nenastoupil &&
                                x.Stav == PREZECStavHlaseniEnum.Odeslano &&
                                PREZECPravidla.JePlatneIdFormulare(x.IdFormulare))
                    .Select(x => x.IdFormulare.Trim()),
                StringComparer.OrdinalIgnoreCase);

            return podaniPrehled
                .Where(x => x.TypAkce == PREZECTypAkceEnum.Predpokladany_nastup)
                .Where(x => string.Equals(x.VariabilniSymbol?.Trim(), hledanyVariabilniSymbol, StringComparison.Ordinal))
                .Where(x => PREZECPravidla.JePlatneIdFormulare(x.IdFormulare))
                .Where(x => !ukoncenaIdFormulare.Contains(x.IdFormulare.Trim()))
                .OrderByDescending(x => x.Stav == PREZECStavHlaseniEnum.Odeslano)
                .ThenByDescending(x => x.Datum)
                .ThenByDescending(x => x.Poradi)
                .FirstOrDefault();
        }

        public static bool JePlatneIdFormulare(string idFormulare)
        {
            // Surrounding whitespace is ignored, and null fails the parse and returns false.
            return Guid.TryParse(idFormulare?.Trim(), out Guid _);
        }
    }

    /// <summary>
    /// A flat snapshot of one row plus its submission's fields, so the selection needs no
    /// persistent objects. Radek carries the source row back to the caller.
    /// </summary>
    internal sealed class PREZECPodaniReference
    {
        internal PREZECHlaseniZamestnanec Radek { get; set; }

        internal PREZECTypAkceEnum TypAkce { get; set; }

        internal PREZECStavHlaseniEnum Stav { get; set; }

        internal string VariabilniSymbol { get; set; }

        internal string IdFormulare { get; set; }

        internal DateTime Datum { get; set; }

        internal int Poradi { get; set; }
    }
}
