/*
 * Extends Firma with three jobs: loading company details from the ARES register by ICO, checking
 * VAT payer status through VIES or register data, and refreshing a credit-check grade.
 * ZaznamenejOvereniPlatceDPH writes verification results into PlatceDPH, PotvrzenyPlatceDPH,
 * DicPosledniKontrolyDPH and DatumOvereniDPH. DejAktualniOvereniPlatceDPH reads those same fields
 * back. The Zkus variants wrap their counterparts, log any exception and return false instead of
 * throwing.
 */
using Torravio.Framework;
using Torravio.Model;
using Alvilia.Komunikace;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Alvilia.Komunikace.Core.OvereniPlatceDPH;

namespace Alvilia.Aplikace;

public static class BLAdresarCore
{
    public static async Task NactiZAresuPodleIca(this Firma firma, bool sk)
    {
        var res = await ARES.DejFirmyZAresuPodleIca(firma.Ico, sk);

        // When the reply has no ICO, the company is left untouched, including the NenactenaZAresu
        // flag.
        if (res != null && res.Ico != null)
        {
            firma.Nazev = res.Nazev;
            firma.Ico = res.Ico;
            firma.Dic = res.Dic;

            if (firma.VychoziVazba != null && res.Adresa != null)
            {
                if (firma.VychoziVazba.Sidlo == null)
                    firma.VychoziVazba.CreateIfNull(nameof(VazbaOsoby.Sidlo));

                // CreateIfNull is not relied on to succeed, so the seat is checked again before
                // the address is copied.
                if (firma.VychoziVazba.Sidlo != null)
                    firma.VychoziVazba.Sidlo.NactiAdresuAres(res.Adresa);
            }
            firma.NenactenaZAresu = false;
            firma.DatumNacteniZAresu = DateTime.Now;
        }
    }

    public static async Task<bool> ZkusNacistZAresuPodleIca(this Firma firma, bool sk)
    {
        try
        {
            firma.NenactenaZAresu = true;
            await firma.NactiZAresuPodleIca(sk);
            // NactiZAresuPodleIca clears the flag only when the register returns a company, so
            // the flag tells whether anything was loaded.
            return !firma.NenactenaZAresu;
        }
        catch (Exception ex)
        {
            // A failure leaves the flag set, which marks the company as not loaded.
            firma.NenactenaZAresu = true;
            SupervisorCore.LogException(ex);
            return false;
        }
    }

    public static async Task OverPlatceDPHAsync(this Firma firma, bool opakovani = false)
    {
        // opakovani is passed as vynutitOvereni, so a repeat ignores the stored result and queries
        // VIES again.
        var vysledek = await firma.OverPlatceDPHViesAsync(opakovani);
        if (!vysledek.Valid)
            throw new AXValidationException($"DIČ {firma.Dic} není platné nebo není registrované v systému VIES.");
    }

    public static bool? DejAktualniOvereniPlatceDPH(this Firma? firma)
    {
        // A stored result counts only while the current DIČ equals the one last checked, after
        // trimming and ignoring case, so editing the DIČ discards it.
        if (firma == null ||
            !firma.PotvrzenyPlatceDPH.HasValue ||
            !firma.DatumOvereniDPH.HasValue ||
            string.IsNullOrWhiteSpace(firma.Dic) ||
            !string.Equals(firma.Dic.Trim(), firma.DicPosledniKontrolyDPH?.Trim(), StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }

        var platnostDni = SupervisorKlasikCore.Nastaveni.PlatnostOvereniDPHDni;
        var stari = DateTime.Now - firma.DatumOvereniDPH.Value;
        // With a 30-day validity, a check 29.5 days old is returned and one 30 days old gives
        // null; a non-positive setting or a check date in the future also gives null.
        if (platnostDni <= 0 || stari < TimeSpan.Zero || stari.TotalDays >= platnostDni)
            return null;

        return firma.PotvrzenyPlatceDPH;
    }

    public static bool JeAktualneOverenyPlatceDPH(this Firma? firma, string? dic)
    {
        return firma != null
            && firma.OverenyPlatceDPH == true
            && !string.IsNullOrWhiteSpace(dic)
            && string.Equals(firma.Dic.Trim(), dic.Trim(), StringComparison.OrdinalIgnoreCase);
    }

    public static async Task<VATCheckerResult> OverPlatceDPHViesAsync(
        this Firma firma,
        bool vynutitOvereni = false,
        IVATQuery? dotaz = null,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(firma);

        // A non-null message from DejChybuDic means the DIČ is malformed, and nothing is queried.
        var validace = IdentifikacniUdajeValidation.DejChybuDic(firma.Dic);
        if (validace != null)
            throw new AXValidationException(validace);

        cancellationToken.ThrowIfCancellationRequested();
        // For example, " cz12345678 " becomes "CZ12345678", which is sent as country "CZ" and
        // number "12345678".
        var overovaneDic = firma.Dic.Trim().ToUpperInvariant();
        var ulozeny = vynutitOvereni ? null : firma.OverenyPlatceDPH;
        if (!vynutitOvereni && ulozeny.HasValue)
        {
            // The stored answer only sets PlatceDPH and leaves the verification date and checked
            // DIČ as they were.
            firma.PlatceDPH = ulozeny.Value;
            return new VATCheckerResult
            {
                CountryCode = overovaneDic[..2],
                VatNumber = overovaneDic[2..],
                Valid = ulozeny.Value,
                Name = firma.Nazev
            };
        }

        // A caller-supplied IVATQuery replaces the default client.
        var klient = dotaz ?? new VATQuery();
        var vysledek = await klient.CheckVATNumberAsync(
            overovaneDic[..2],
            overovaneDic[2..],
            cancellationToken);
        if (vysledek == null)
            throw new InvalidOperationException("Služba VIES nevrátila výsledek ověření DIČ.");

        // Cancellation after the reply discards the reply without recording anything.
        cancellationToken.ThrowIfCancellationRequested();
        // The result is recorded against the DIČ that was queried, so the call throws if the
        // company's DIČ changed while waiting for VIES.
        ZaznamenejOvereniPlatceDPH(firma, vysledek.Valid, overovaneDic);
        return vysledek;
    }

    public static void ZaznamenejOvereniPlatceDPH(
        this Firma firma,
        bool platce,
        string? overovaneDic)
    {
        ArgumentNullException.ThrowIfNull(firma);
        var aktualniDic = firma.Dic?.Trim().ToUpperInvariant();
        // Both sides are trimmed and compared ignoring case, so a blank current DIČ always fails.
        if (string.IsNullOrWhiteSpace(aktualniDic) ||
            !string.Equals(aktualniDic, overovaneDic?.Trim(), StringComparison.OrdinalIgnoreCase))
        {
            throw new AXValidationException(
                "DIČ firmy se během ověřování změnilo. Proveďte kontrolu nového DIČ.");
        }

        firma.PlatceDPH = platce;
        firma.PotvrzenyPlatceDPH = platce;
        firma.DicPosledniKontrolyDPH = aktualniDic;
        firma.DatumOvereniDPH = DateTime.Now;
    }

    public static void ZaznamenejOvereniPlatceDPH(
        this Firma firma,
        InformaceOPlatciType informace)
    {
        ArgumentNullException.ThrowIfNull(firma);
        ArgumentNullException.ThrowIfNull(informace);

        // An unreliable payer still counts as a payer; only NENALEZEN records the company as a
        // non-payer.
        var vysledek = informace.nespolehlivyPlatce switch
        {
            NespolehlivyPlatceType.NE => Firma.VysledekKontrolyDPHEnum.Spolehlivý_plátce,
            NespolehlivyPlatceType.ANO => Firma.VysledekKontrolyDPHEnum.Nespolehlivý_plátce,
            NespolehlivyPlatceType.NENALEZEN => Firma.VysledekKontrolyDPHEnum.Platce_nenalezen,
            _ => throw new InvalidOperationException("Registr vrátil neznámý stav plátce DPH.")
        };

        // The company's own DIČ is passed here, so the change check only fails when the DIČ is
        // blank.
        firma.ZaznamenejOvereniPlatceDPH(
            vysledek != Firma.VysledekKontrolyDPHEnum.Platce_nenalezen,
            firma.Dic);
        firma.VysledekKontrolyDPH = vysledek;
        // PoslKontrolaDPH gets the same timestamp that was just written to DatumOvereniDPH.
        firma.PoslKontrolaDPH = firma.DatumOvereniDPH;
    }

    public static async Task<bool> ZkusOveritPlatceDPHAsync(this Firma firma, bool opakovani = false)
    {
        try
        {
            await firma.OverPlatceDPHAsync(opakovani);
            return true;
        }
        catch (Exception ex)
        {
            SupervisorCore.LogException(ex);
            return false;
        }
    }

    public static bool JeCreditCheckAktualni(this Firma firma, TimeSpan? platnost = null)
    {
        if (firma == null || firma.CreditCheckPosledniOvereni == null)
            return false;

        var platnostCasu = platnost ?? TimeSpan.FromHours(24);
        // With the 24-hour default, a check 23 hours old is current and one 25 hours old is not.
        return firma.CreditCheckPosledniOvereni.Value >= DateTime.Now.Subtract(platnostCasu);
    }

    public static async Task<int> AktualizujCreditCheckAsync(this Firma firma)
    {
        if (firma == null)
            throw new ArgumentNullException(nameof(firma));

        var ico = NormalizujIcoCreditCheck(firma.Ico);
        // With no usable ICO, the service is not called and the stored grade is returned
        // unchanged.
        if (ico == null)
            return firma.CreditCheck;

        var semafor = await CreditCheck.NactiSemafor(
            ico: ico,
            login: SupervisorKlasikCore.Nastaveni.CreditCheckLogin,
            password: SupervisorKlasikCore.Nastaveni.CreditCheckHeslo);

        var hodnota = semafor?.Cislo ?? 1;
        // A missing reply or a grade outside 1–3 falls back to 1; for example, 5 becomes 1.
        if (hodnota < 1 || hodnota > 3)
            hodnota = 1;

        firma.PotlacitNacteniGUID = true;
        firma.CreditCheck = hodnota;
        // JeCreditCheckAktualni compares against this timestamp.
        firma.CreditCheckPosledniOvereni = DateTime.Now;

        return hodnota;
    }

    private static string? NormalizujIcoCreditCheck(string? ico)
    {
        if (string.IsNullOrWhiteSpace(ico))
            return null;

        // Only digits are kept: "CZ 123 456" gives "123456", which is padded to "00123456".
        var cislice = new string(ico.Where(char.IsDigit).ToArray());
        if (string.IsNullOrWhiteSpace(cislice))
            return null;

        // Numbers longer than eight digits are passed on without truncation.
        if (cislice.Length > 8)
            return cislice;

        return cislice.PadLeft(8, '0');
    }
}
