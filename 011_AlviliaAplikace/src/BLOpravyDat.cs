/*
 * Repairs imported ledger (PolozkaSaldokonta) and receipt data in a series of independent
 * routines, each of which opens its own DatovyProstor, queries the objects to fix and changes them
 * one object at a time. After each object's changes the routine calls ds.Save(). On failure it
 * logs ds.Exception and, in most routines, appends the validation errors to a string and calls
 * Prerusit(false) before going on, so one bad record does not stop the run. The string-returning
 * routines hand those errors to a caller. The parameterless wrappers show them, or "OK", in a
 * dialog.
 */
using System;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
using System.IO;

namespace Alvilia.Aplikace
{
    public partial class BLOpravyDat
    {
        /// <summary>
        /// For every Prijemka with at least one PohybyProduktu line carrying a Pozadavek, looks up
        /// the Prijemka's Oid in a semicolon-separated CSV file read from a fixed local path and,
        /// when exactly one row matches, moves its lines to the Sklad named in that row. If any
        /// line was moved, it also fills empty Lokace values before saving that Prijemka.
        /// </summary>
        [GodFunction]
        public static void AutomatOpravaPrijemBrirovan()
        {
            using (DatovyProstor ds = new DatovyProstor<Prijemka>())
            {
                var prijemky = ds.Query<Prijemka>().Where(x => x.PohybyProduktu.Any(y => y.Pozadavek != null));
                // Each CSV line becomes a key (its first field) and a value (its last field); for
                // "123;x;7" that is key "123", value "7", and a line with no semicolon gives the
                // whole line as both. ToLookup keeps duplicate keys, so a receipt can match
                // several rows.
                var xprijemky = File.ReadAllLines(@"c:\zrus\doklady.csv").Select(x => x.Split(';')).ToLookup(x => x.First(), x => x.LastOrDefault());
                var sklady = ds.Query<Sklad>().ToDictionary(x => x.Oid);

                foreach (var prijemka in prijemky)
                {
                    try
                    {
                        // The lookup indexer returns an empty sequence for an Oid absent from the
                        // file, so such receipts give Count 0 and are skipped without an
                        // exception. Receipts with two or more rows are skipped as well.
                        var odi = xprijemky[prijemka.Oid.ToString()];
                        if (odi.Count() == 1)
                        {
                            // Convert.ToInt32 throws FormatException on a non-numeric last field;
                            // the catch handles that like any other failure for this receipt.
                            int odSkladId = Convert.ToInt32(odi.First());
                            var nastaveno = false;
                            foreach (var ppr in prijemka.PohybyProduktu)
                            {
                                // Lines without a Sklad are left alone; only lines whose Sklad
                                // differs from the CSV value are reassigned, and nastaveno records
                                // that at least one was.
                                if (ppr.Sklad != null && ppr.Sklad.Oid != odSkladId)
                                {
                                    nastaveno = true;
                                    ppr.Sklad = sklady[odSkladId];
                                }
                            }
                            if (nastaveno)
                            {
                                // This pass walks every line of the receipt, not only the
                                // reassigned ones. A line gets its producer's VychoziLokace only
                                // when its Sklad has MaLokace, its Produkt is a stock item and it
                                // has no Lokace yet. A null Vyrobce here throws and lands in the
                                // catch.
                                foreach (var ppr in prijemka.PohybyProduktu)
                                {
                                    if (ppr.Sklad?.MaLokace == true)
                                    {
                                        if (ppr.Produkt?.JeSkladovaPolozka == true)
                                        {
                                            if (ppr.Lokace == null)
                                            {
                                                ppr.Lokace = ppr.Produkt.Vyrobce.VychoziLokace;
                                            }
                                        }
                                    }
                                }
                                // One save per receipt, so a failure affects only the lines of
                                // this Prijemka.
                                if (!ds.Save())
                                {
                                    if (ds.Exception != null)
                                    {
                                        SupervisorCore.LogException(ds.Exception);
                                    }
                                    ds.Prerusit(false);
                                }
                            }
                            else
                            {
                                ds.Prerusit(false);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.LogException(ex);
                        ds.Prerusit(false);
                    }
                }
            }
        }

        [GodFunction]
        public static void OpravZakladniCiselniky(Session ds)
        {
        }

        /// <summary>
        /// Finds PolozkaSaldokonta items created before a fixed cutoff date that have no
        /// UcetniObraty, and deletes their Doklad and all their Pohyby. The item itself is not
        /// deleted by this code.
        /// </summary>
        [GodFunction]
        public static void VymazSaldaPoImportu()
        {
            using (DatovyProstor ds = new DatovyProstor())
            {
                var saldaPohl = ds.Query<PolozkaSaldokonta>()
                    .Where(x => x.DatumVzniku < new DateTime(2012, 01, 01));

                foreach (var salda in saldaPohl)
                {
                    if (salda.UcetniObraty.Count == 0)
                    {
                        if (salda.Doklad != null)
                            salda.Doklad.Delete();
                        // ToList takes a snapshot first, so the loop does not enumerate the Pohyby
                        // collection while Delete may change it.
                        foreach (var pohyb in salda.Pohyby.ToList())
                            pohyb.Delete();
                        // Saved once per ledger item; a failed save is logged, and the loop moves
                        // on to the next item.
                        if (!ds.Save())
                        {
                            if (ds.Exception != null)
                            {
                                SupervisorCore.LogException(ds.Exception);
                            }
                            ds.GetValidationErrors();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Two passes over issued (ZalohaVystavena) and received (ZalohaDosla) advances. Each
        /// advance lacking a PolozkaSalda gets a new one built from the document's own fields. Then
        /// every non-zero UcetniObraty of that ledger item is turned into a PohybSaldokonta, and
        /// the advance is saved.
        /// </summary>
        [GodFunction]
        public static void OpravaZalohPoImportu()
        {
            using (DatovyProstor ds = new DatovyProstor())
            {
                string chyby = "";
                foreach (var polozka in ds.Query<ZalohaVystavena>())
                {
                    if (polozka.PolozkaSalda == null)
                    {
                        PolozkaSaldokonta ss = new PolozkaSaldokonta(ds);
                        polozka.PolozkaSalda = ss;
                        ss.Doklad = polozka;
                        // The item code is a prefix, the series' accounting year and the document
                        // number; for Rok 7 and Cislo 45 it reads "R7-45".
                        ss.Polozka = string.Format("R{0}-{1}", polozka.Rada.UcetniRok.Rok, polozka.Cislo);
                        ss.VariabilniSymbol = polozka.Cislo.ToString();
                        ss.Subjekt = polozka.Subjekt;
                        ss.NazevSubjektu = polozka.PravniSubjektJmeno;
                        // The prescribed amount is the gross total, e.g. 1000 base plus 210 VAT
                        // gives 1210.
                        ss.CastkaPredpis = polozka.CastkaBezDPH + polozka.CastkaDPH;
                        ss.Mena = polozka.Mena;
                        ss.KurzMeny = polozka.KurzMeny;
                        ss.ZpusobUhrady = polozka.ZpusobUhrady;
                        ss.Text = polozka.Popis;
                        ss.Druh = DruhPolozkySaldaEnum.Prijatá_záloha;
                    }
                    // Zero turnovers are filtered out. Movements are added without looking at the
                    // Pohyby the item already has.
                    foreach (var uo in polozka.PolozkaSalda.UcetniObraty.Where(x => x.Castka != 0M))
                    {
                        // For an issued advance, a Dal turnover becomes a Záloha movement on the
                        // Oni side, and any other side becomes a Dodáno movement on the My side.
                        if (uo.Strana == StranaObratuUctuEnum.Dal)
                        {
                            PohybSaldokonta ps = new PohybSaldokonta(ds);
                            ps.Druh = DruhPohybuSaldaOperativniEnum.Záloha;
                            ps.Strana = StranaPohybuSaldokonta.Oni;
                            polozka.PolozkaSalda.Pohyby.Add(ps);
                            // Objekt links the movement to the GUID of the turnover's Doklad, or
                            // stays null when the turnover has no document.
                            ps.Objekt = uo.Doklad == null ? null : uo.Doklad.GUID;
                            ps.Save();
                            ps.Castka = uo.Castka;
                            ps.Datum = uo.Datum;
                        }
                        else
                        {
                            PohybSaldokonta ps = new PohybSaldokonta(ds);
                            ps.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
                            ps.Strana = StranaPohybuSaldokonta.My;
                            polozka.PolozkaSalda.Pohyby.Add(ps);
                            ps.Objekt = uo.Doklad == null ? null : uo.Doklad.GUID;
                            ps.Save();
                            ps.Castka = uo.Castka;
                            ps.Datum = uo.Datum;
                        }
                    }
                    // One save per advance; a failure is logged, its validation errors are
                    // appended to chyby, and Prerusit(false) is called before the next advance.
                    if (!ds.Save())
                    {
                        if (ds.Exception != null)
                        {
                            SupervisorCore.LogException(ds.Exception);
                        }
                        chyby += ds.GetValidationErrors();
                        ds.Prerusit(false);
                    }
                }
                // Mirror of the first pass for received advances: the "O" prefix, Druh
                // Poskytnuta_záloha, MD as the triggering side, and the My/Oni sides swapped.
                foreach (var polozka in ds.Query<ZalohaDosla>())
                {
                    if (polozka.PolozkaSalda == null)
                    {
                        PolozkaSaldokonta ss = new PolozkaSaldokonta(ds);
                        polozka.PolozkaSalda = ss;
                        ss.Doklad = polozka;
                        ss.Polozka = string.Format("O{0}-{1}", polozka.Rada.UcetniRok.Rok, polozka.Cislo);
                        ss.VariabilniSymbol = polozka.Cislo.ToString();
                        ss.Subjekt = polozka.Subjekt;
                        ss.NazevSubjektu = polozka.PravniSubjektJmeno;
                        ss.CastkaPredpis = polozka.CastkaBezDPH + polozka.CastkaDPH;
                        ss.Mena = polozka.Mena;
                        ss.KurzMeny = polozka.KurzMeny;
                        ss.ZpusobUhrady = polozka.ZpusobUhrady;
                        ss.Text = polozka.Popis;
                        ss.Druh = DruhPolozkySaldaEnum.Poskytnuta_záloha;
                    }
                    foreach (var uo in polozka.PolozkaSalda.UcetniObraty.Where(x => x.Castka != 0M))
                    {
                        // For a received advance, an MD turnover becomes Záloha on the My side,
                        // and anything else becomes Dodáno on the Oni side.
                        if (uo.Strana == StranaObratuUctuEnum.MD)
                        {
                            PohybSaldokonta ps = new PohybSaldokonta(ds);
                            ps.Druh = DruhPohybuSaldaOperativniEnum.Záloha;
                            ps.Strana = StranaPohybuSaldokonta.My;
                            polozka.PolozkaSalda.Pohyby.Add(ps);
                            ps.Objekt = uo.Doklad == null ? null : uo.Doklad.GUID;
                            ps.Save();
                            ps.Castka = uo.Castka;
                            ps.Datum = uo.Datum;
                        }
                        else
                        {
                            PohybSaldokonta ps = new PohybSaldokonta(ds);
                            ps.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
                            ps.Strana = StranaPohybuSaldokonta.Oni;
                            polozka.PolozkaSalda.Pohyby.Add(ps);
                            ps.Objekt = uo.Doklad == null ? null : uo.Doklad.GUID;
                            ps.Save();
                            ps.Castka = uo.Castka;
                            ps.Datum = uo.Datum;
                        }
                    }
                    if (!ds.Save())
                    {
                        if (ds.Exception != null)
                        {
                            SupervisorCore.LogException(ds.Exception);
                        }
                        chyby += ds.GetValidationErrors();
                        ds.Prerusit(false);
                    }
                }
            }
        }

        /// <summary>
        /// Same booking as the first pass of OpravaSaldaPoImportu, except that the filter also
        /// takes items whose Polozka starts with "P11" or "Z11" even when ZuctovanoDal is zero. The
        /// collected errors, or "OK", are shown in a dialog at the end.
        /// </summary>
        [GodFunction]
        public static void OpravaSaldaFendevan()
        {
            using (DatovyProstor ds = new DatovyProstor())
            {
                var chyby = "";
                var saldaFakturyPohl = ds.Query<PolozkaSaldokonta>()
                    .Where(x => (x.JePohledavka || x.JeZavazek) && x.Vyrovnana && !x.JeUhrazena &&
                    // protože pohledávka a závazek (a potažmo i příslušný pohyb) se vytvoří vždy
                    (x.ZuctovanoDal != 0 || x.Polozka.StartsWith("P11") || x.Polozka.StartsWith("Z11"))
                    );
                // ToList fixes the set of items before the first save inside the loop runs.
                foreach (PolozkaSaldokonta polozka in saldaFakturyPohl.ToList())
                {
                    int i = 0;
                    if(polozka.Polozka == "Z12-127416")
                    {
                        i++;
                    }
                    // The amount still unpaid on the item is what gets added to the Záloha
                    // movement.
                    decimal castka = polozka.CastkaZbyvaUhradit;
                    StranaPohybuSaldokonta strana = StranaPohybuSaldokonta.My;
                    // The side follows the item kind. A receivable uses Oni unless it is a
                    // Poskytnuta_záloha (then My), and a payable uses My unless it is a
                    // Prijatá_záloha (then Oni).
                    if (polozka.JePohledavka)
                    {
                        if (polozka.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha)
                        {
                            strana = StranaPohybuSaldokonta.My;
                        }
                        else
                        {
                            strana = StranaPohybuSaldokonta.Oni;
                        }
                    }
                    else
                    {
                        if (polozka.Druh == DruhPolozkySaldaEnum.Prijatá_záloha)
                        {
                            strana = StranaPohybuSaldokonta.Oni;
                        }
                        else
                        {
                            strana = StranaPohybuSaldokonta.My;
                        }
                    }
                    // The first existing Záloha movement on that side is reused; only when none
                    // exists is a new one created, dated with the item's DatumZapisu. With 300
                    // unpaid and an existing Záloha movement of 700, that movement becomes 1000.
                    var pohyb = polozka.Pohyby.Where(x => x.Druh == DruhPohybuSaldaOperativniEnum.Záloha && x.Strana == strana).FirstOrDefault();
                    if (pohyb == null)
                    {
                        pohyb = new PohybSaldokonta(ds);
                        pohyb.PolozkaSalda = polozka;
                        pohyb.Druh = DruhPohybuSaldaOperativniEnum.Záloha;
                        pohyb.Strana = strana;
                        pohyb.Datum = polozka.DatumZapisu;
                    }
                    pohyb.Castka += castka;
                    if (!ds.Save())
                    {
                        if (ds.Exception != null)
                        {
                            SupervisorCore.LogException(ds.Exception);
                        }
                        chyby += ds.GetValidationErrors();
                        ds.Prerusit(false);
                    }
                }
                // A single dialog reports everything that failed across all items, or "OK" when
                // nothing did.
                if (!string.IsNullOrEmpty(chyby))
                {
                    SupervisorCore.ShowDialogMessage(chyby, "", SupervisorCore.AXDialogButtons.OK);
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("OK", "", SupervisorCore.AXDialogButtons.OK);
                }
            }
        }

        /// <summary>
        /// Runs OpravaSaldaPoImportu and shows its collected validation errors, or "OK" when it
        /// returned an empty string.
        /// </summary>
        [GodFunction]
        public static void OpravSaldoPoImportu()
        {
            var chyba = OpravaSaldaPoImportu();
            if (!string.IsNullOrEmpty(chyba))
            {
                SupervisorCore.ShowDialogMessage(chyba, "", SupervisorCore.AXDialogButtons.OK);
            }
            else
            {
                SupervisorCore.ShowDialogMessage("OK", "", SupervisorCore.AXDialogButtons.OK);
            }
        }

        /// <summary>
        /// Two passes over receivables and payables that the ledger marks as Vyrovnana with a
        /// non-zero ZuctovanoDal. The first adds the unpaid remainder to a Záloha movement. The
        /// second adds the undelivered remainder to a Dodáno movement. Returns all collected
        /// validation errors concatenated; an empty string means every save succeeded.
        /// </summary>
        public static string OpravaSaldaPoImportu()
        {
            var chyby = "";
            using (DatovyProstor ds = new DatovyProstor<PolozkaSaldokonta>())
            {
                var saldaFakturyPohl = ds.Query<PolozkaSaldokonta>()
                    .Where(x => (x.JePohledavka || x.JeZavazek) && x.Vyrovnana && !x.JeUhrazena && x.ZuctovanoDal != 0);

                foreach (PolozkaSaldokonta polozka in saldaFakturyPohl.ToList())
                {
                    // Same side choice and reuse-or-create rule as in OpravaSaldaFendevan, with
                    // CastkaZbyvaUhradit added to the found or new Záloha movement.
                    decimal castka = polozka.CastkaZbyvaUhradit;
                    StranaPohybuSaldokonta strana = StranaPohybuSaldokonta.My;
                    if (polozka.JePohledavka)
                    {
                        if (polozka.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha)
                        {
                            strana = StranaPohybuSaldokonta.My;
                        }
                        else
                        {
                            strana = StranaPohybuSaldokonta.Oni;
                        }
                    }
                    else
                    {
                        if (polozka.Druh == DruhPolozkySaldaEnum.Prijatá_záloha)
                        {
                            strana = StranaPohybuSaldokonta.Oni;
                        }
                        else
                        {
                            strana = StranaPohybuSaldokonta.My;
                        }
                    }
                    var pohyb = polozka.Pohyby.Where(x => x.Druh == DruhPohybuSaldaOperativniEnum.Záloha && x.Strana == strana).FirstOrDefault();
                    if (pohyb == null)
                    {
                        pohyb = new PohybSaldokonta(ds);
                        pohyb.PolozkaSalda = polozka;
                        pohyb.Druh = DruhPohybuSaldaOperativniEnum.Záloha;
                        pohyb.Strana = strana;
                        pohyb.Datum = polozka.DatumZapisu;
                    }
                    pohyb.Castka += castka;
                    // Saved per item; failures add to chyby and the loop goes on.
                    if (!ds.Save())
                    {
                        if (ds.Exception != null)
                        {
                            SupervisorCore.LogException(ds.Exception);
                        }
                        chyby += ds.GetValidationErrors();
                        ds.Prerusit(false);
                    }
                }

                // This query runs only at ToList below, after the first pass has saved its
                // movements. It selects items not yet JeDodana, whether or not they are paid.
                var saldaFakturyDodavatele = ds.Query<PolozkaSaldokonta>()
                    .Where(x => (x.JePohledavka || x.JeZavazek) && x.Vyrovnana && x.ZuctovanoDal != 0 && !x.JeDodana);

                foreach (PolozkaSaldokonta polozka in saldaFakturyDodavatele.ToList())
                {
                    decimal castka = polozka.CastkaZbyvaDodat;
                    // The sides are the exact opposite of the first pass for each kind. A
                    // receivable uses My unless it is a Poskytnuta_záloha (then Oni), and a
                    // payable uses Oni unless it is a Prijatá_záloha (then My).
                    StranaPohybuSaldokonta strana = StranaPohybuSaldokonta.Oni;
                    if (polozka.JePohledavka)
                    {
                        if (polozka.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha)
                        {
                            strana = StranaPohybuSaldokonta.Oni;
                        }
                        else
                        {
                            strana = StranaPohybuSaldokonta.My;
                        }
                    }
                    else
                    {
                        if (polozka.Druh == DruhPolozkySaldaEnum.Prijatá_záloha)
                        {
                            strana = StranaPohybuSaldokonta.My;
                        }
                        else
                        {
                            strana = StranaPohybuSaldokonta.Oni;
                        }
                    }
                    // Reuses the first Dodáno movement on that side, or creates one dated
                    // DatumZapisu, and adds CastkaZbyvaDodat to it. For example, 200 still to
                    // deliver on a new movement gives a movement of 200.
                    var pohyb = polozka.Pohyby.Where(x => x.Druh == DruhPohybuSaldaOperativniEnum.Dodáno && x.Strana == strana).FirstOrDefault();
                    if (pohyb == null)
                    {
                        pohyb = new PohybSaldokonta(ds);
                        pohyb.PolozkaSalda = polozka;
                        pohyb.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
                        pohyb.Strana = strana;
                        pohyb.Datum = polozka.DatumZapisu;
                    }
                    pohyb.Castka += castka;
                    if (!ds.Save())
                    {
                        if (ds.Exception != null)
                        {
                            SupervisorCore.LogException(ds.Exception);
                        }
                        chyby += ds.GetValidationErrors();
                        ds.Prerusit(false);
                    }
                }
                // Returned inside the using block, so the data space is disposed after the error
                // string has been built.
                return chyby;
            }

        }

        /// <summary>
        /// Books the unpaid remainder of imported other receivables and payables that the ledger has
        /// already settled as a payment movement, so that they show as paid as well. Returns the
        /// collected validation errors; an empty string means success.
        /// </summary>
        public static string OpravaJinePohledavkyPoImportu()
        {
            var chyby = "";
            using (DatovyProstor ds = new DatovyProstor<PolozkaSaldokonta>())
            {
                // Only Jiná_pohledávka and Jiný_závazek items that are Vyrovnana but not yet
                // JeUhrazena are taken.
                var jinaSalda = ds.Query<PolozkaSaldokonta>()
                    .Where(x => (x.Druh == DruhPolozkySaldaEnum.Jiná_pohledávka || x.Druh == DruhPolozkySaldaEnum.Jiný_závazek) && x.Vyrovnana && !x.JeUhrazena);

                foreach (PolozkaSaldokonta polozka in jinaSalda.ToList())
                {
                    // They pay a receivable and we pay a payable, the same sides as a bank payment.
                    PohybSaldokonta pohyb = new PohybSaldokonta(ds);
                    pohyb.PolozkaSalda = polozka;
                    pohyb.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
                    pohyb.Strana = polozka.JePohledavka ? StranaPohybuSaldokonta.Oni : StranaPohybuSaldokonta.My;
                    pohyb.Datum = polozka.DatumZapisu;
                    // A new Uhrazeno movement is created for every such item, not merged into an
                    // existing one, and carries the whole remaining amount; an item with 500 left
                    // to pay gets a 500 movement.
                    pohyb.Castka = polozka.CastkaZbyvaUhradit;
                    // Saved per item; a failure is logged, its validation errors are appended, and
                    // Prerusit(false) is called before the next item.
                    if (!ds.Save())
                    {
                        if (ds.Exception != null)
                        {
                            SupervisorCore.LogException(ds.Exception);
                        }
                        chyby += ds.GetValidationErrors();
                        ds.Prerusit(false);
                    }
                }
                return chyby;
            }
        }

        /// <summary>
        /// Runs OpravaJinePohledavkyPoImportu and shows its collected validation errors, or "OK"
        /// when the returned string is empty.
        /// </summary>
        [GodFunction]
        public static void OpravJinePohledavkyPoImportu()
        {
            var chyba = OpravaJinePohledavkyPoImportu();
            if (!string.IsNullOrEmpty(chyba))
            {
                SupervisorCore.ShowDialogMessage(chyba, "", SupervisorCore.AXDialogButtons.OK);
            }
            else
            {
                SupervisorCore.ShowDialogMessage("OK", "", SupervisorCore.AXDialogButtons.OK);
            }
        }
    }
}
