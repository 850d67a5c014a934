/*
 * Decides and records whether a document's party is a VAT payer during import. The answer comes
 * from an online VAT number check or from the value stored on the party's company. Both paths pass
 * their result to ZaznamenejOvereniDPHProImport, which sets the verification state, the payer flag
 * and approval. VyzadujeKontroluDPHPoImportu then reads that state to flag documents needing
 * manual review.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Torravio.Framework;
using Alvilia.Komunikace;

namespace Alvilia.Aplikace
{
    public static class BLOvereniDPHImportu
    {
        public static async Task<bool?> ZkusOveritPlatceDPHProImportAsync(
            this Doklad doklad,
            IVATQuery dotaz = null,
            CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(doklad);
            cancellationToken.ThrowIfCancellationRequested();

            // The number is trimmed and upper-cased before validation and the lookup.
            var dic = doklad.DIC?.Trim().ToUpperInvariant();
            bool? valid = null;

            if (IdentifikacniUdajeValidation.DejChybuDic(dic) == null)
            {
                try
                {
                    // The first two characters go as the country prefix and the rest as the
                    // number, so CZ12345678 is sent as CZ and 12345678.
                    var result = await (dotaz ?? new VATQuery()).CheckVATNumberAsync(
                        dic[..2],
                        dic[2..],
                        cancellationToken).ConfigureAwait(false);
                    cancellationToken.ThrowIfCancellationRequested();
                    valid = result?.Valid;
                }
                catch (Exception ex) when (
                    ex is not OperationCanceledException ||
                    !cancellationToken.IsCancellationRequested)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Info);
                }
            }

            // If the document's number changed while the query ran, the result no longer applies
            // and is dropped.
            if (!string.Equals(dic, doklad.DIC?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                valid = null;
            }

            ZaznamenejOvereniDPHProImport(doklad, valid);
            return valid;
        }

        public static bool? NactiOvereniDPHZFirmyProImport(this Doklad doklad)
        {
            ArgumentNullException.ThrowIfNull(doklad);

            var firma = doklad.Subjekt as Firma ?? doklad.Subjekt?.Firma;
            // Yields null for an empty number or one that differs from the company's number
            // ignoring case and surrounding spaces. Otherwise it copies the company's stored flag.
            var vysledek = string.IsNullOrWhiteSpace(doklad.DIC)
                || !string.Equals(doklad.DIC.Trim(), firma?.Dic?.Trim(), StringComparison.OrdinalIgnoreCase)
                    ? null
                    : firma?.OverenyPlatceDPH;

            ZaznamenejOvereniDPHProImport(doklad, vysledek);
            return vysledek;
        }

        public static void ZaznamenejOvereniDPHProImport(this Doklad doklad, bool? vysledek)
        {
            ArgumentNullException.ThrowIfNull(doklad);

            doklad.StavOvereniPlatceDPH = vysledek switch
            {
                true => Doklad.StavOvereniPlatceDPHEnum.Plátce,
                false => Doklad.StavOvereniPlatceDPHEnum.Neplátce,
                _ => Doklad.StavOvereniPlatceDPHEnum.Neověřeno
            };

            // An unknown result leaves PlatceDPH as it was.
            if (vysledek.HasValue)
            {
                doklad.PlatceDPH = vysledek.Value;
            }

            // An unknown result on a document that has a number clears approval.
            if (vysledek is null && !string.IsNullOrWhiteSpace(doklad.DIC))
            {
                doklad.Schvaleno = false;
            }
        }

        public static bool VyzadujeKontroluDPHPoImportu(this Doklad doklad)
        {
            // A document with a number needs review when it is unverified. A non-payer needs
            // review only if its seat country is of type EU or its place of supply is EU or
            // Registrace_v_EU.
            return !string.IsNullOrWhiteSpace(doklad.DIC)
                && (doklad.StavOvereniPlatceDPH == Doklad.StavOvereniPlatceDPHEnum.Neověřeno
                    || doklad.StavOvereniPlatceDPH == Doklad.StavOvereniPlatceDPHEnum.Neplátce
                        && (doklad.SubjektSidlo?.Zeme?.Typ == MistoPlneniDPHEnum.EU
                            || doklad.MistoPlneni == MistoPlneniDPHEnum.EU
                            || doklad.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU));
        }
    }
}
