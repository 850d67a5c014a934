/*
 * Closes a Zakazka from the touch terminal form, guarded by the ukladam flag so that a second call
 * while one is still awaiting returns at once. A first call stamps the end date, resolves the
 * optional payment code, saves through UlozitZL and prints copies. When the code is known, it also
 * invoices and sends the invoice to the terminal through PosliDoTerminalu. If that send fails,
 * faktura stays set, so the next call only retries the send. The finally block hides the wait
 * window and clears the flag on every exit from the try.
 */
namespace Alvilia.ZalriVel.DotykovyTerminal
{
    using global::DevExpress.XtraEditors;
    using Torravio.Framework;
    using Alvilia.ZalriVel.DotykovyTerminal.Properties;
    using Alvilia.Aplikace;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public partial class Form1 : XtraForm
    {
        private async System.Threading.Tasks.Task UlozitZLOld(string zpusobuhrady = null)
        {
            if (ukladam)
                return;
            ukladam = true;
            try
            {
                try
                {
                    // An end date together with an existing faktura means an earlier call invoiced
                    // but its terminal send failed. In that case only the send is retried, without
                    // saving or invoicing again. On another failure the form is left as it is.
                    if (Zakazka.DatumUkonceni != null && faktura != null)
                    {
                        if (await PosliDoTerminalu(faktura))
                        {
                            VycistiZL();
                            NavigateHome();
                        }
                        return;
                    }
                    ukladam = true;
                    SupervisorCore.ShowWaitWindow("Ukládám zakázkový list");
                    bool hotovostniPlatba = false;
                    // The end date is set before UlozitZL, so the save includes it.
                    Zakazka.DatumUkonceni = DateTime.Now;
                    Zakazka.ZobrazovatNaRucce = false;
                    int zpusob;
                    if (zpusobuhrady != null)
                    {
                        // The map from Kod to Oid is built once and reused by later calls. Add
                        // throws on a duplicate Kod, and that exception reaches the catch below.
                        if (ZpusobyUhradyKlice == null)
                        {
                            ZpusobyUhradyKlice = new Dictionary<string, int>();
                            foreach (var akce in DatovyProstorZL.Query<ZpusobUhrady>().Select(x => new { oid = x.Oid, kod = x.Kod }))
                            {
                                ZpusobyUhradyKlice.Add(akce.kod, akce.oid);
                            }
                        }
                        // The flag becomes true for any code found in the map, including KAR, not
                        // only for cash.
                        if (ZpusobyUhradyKlice.TryGetValue(zpusobuhrady, out zpusob))
                        {
                            hotovostniPlatba = true;
                        }
                    }
                    // If the save fails, the method returns without clearing the form, and the
                    // finally block still resets the wait window and the flag.
                    if (UlozitZL())
                    {
                        var settings = Settings.Default;
                        int pocetVytisknutiFaktury = settings.PocetVytiskuDodakuPriPrevodem;
                        if (hotovostniPlatba)
                        {
                            pocetVytisknutiFaktury = settings.PocetVytiskuDodakuPriVyberuPenez;
                        }
                        // Copies are capped at four. For example, a setting of 6 prints 4, while 0
                        // or a negative value prints nothing.
                        pocetVytisknutiFaktury = Math.Min(pocetVytisknutiFaktury, 4);
                        if (pocetVytisknutiFaktury > 0)
                        {
                            Zakazka.SkutecnostProdukty.Reload();
                            Zakazka.Vytisknout(pocetVytisknutiFaktury, null);
                        }

                        if (hotovostniPlatba)
                        {
                            pocetVytisknutiFaktury = settings.PocetVytiskuFakturPriHotove;
                            // KAR takes its copy count from the card setting; every other known
                            // code uses the cash setting.
                            if (zpusobuhrady == "KAR")
                            {
                                pocetVytisknutiFaktury = settings.PocetVytiskuFakturPriKartou;
                                SupervisorCore.ShowWaitWindow("Fakturuji s formou úhrady KARTOU...");
                            }
                            else
                            {
                                SupervisorCore.ShowWaitWindow("Fakturuji s formou úhrady HOTOVĚ...");
                            }
                            pocetVytisknutiFaktury = Math.Min(pocetVytisknutiFaktury, 4);
                            faktura = ServisniZakazkaSolrozoValidace.Fakturovat(Zakazka, pocetVytisknutiFaktury, zpusobuhrady);
                            // A null invoice falls through to the same clear-and-go-home ending as
                            // the path with no payment code.
                            if (faktura != null)
                            {
                                if (await PosliDoTerminalu(faktura))
                                {
                                    VycistiZL();
                                    NavigateHome();
                                    SupervisorCore.HideWaitForm();
                                    ukladam = false;
                                }
                                else
                                {
                                    // The form is not cleared and faktura is kept, so the next
                                    // call takes the retry branch at the top.
                                    SupervisorCore.HideWaitForm();
                                }
                                return;
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                    // This is reached after a successful save when no payment code matched or
                    // invoicing returned null.
                    VycistiZL();
                    NavigateHome();
                    SupervisorCore.HideWaitForm();
                    ukladam = false;
                }
                catch (Exception ex)
                {
                    OnException(ex);
                }
            }
            finally
            {
                SupervisorCore.HideWaitForm();
                ukladam = false;
            }
        }
    }
}
