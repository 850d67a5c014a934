/*
 * Keeps a PorizeniPujcovna document's generated stock documents in line with its rows. On load it
 * sets a validation group index and picks a price list period. When FakturaDosla changes it copies
 * the invoice's subject, description and DUZP into the header. On CommitToUnit it walks every row
 * and, by the row's Druh, creates or updates up to four product movements: a purchase receipt, a
 * consumption issue, a rental receipt and a transfer issue. These sit on Prijemka or Vydejka
 * documents that it finds in SkladoveDoklady or creates and registers there; movements a row no
 * longer needs are set to quantity zero. It then deletes movements on the linked documents that no
 * row references, and recalculates stock cards through the first reservation it met.
 */
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Formulář VP - validace
    /// </summary>
    /// <seealso cref="Klasik.Aplikace.DokladValidace{Klasik.Aplikace.PorizeniPujcovna}" />
    [Torravio.Framework.AXProxyAttribute(new Type[] { typeof(PorizeniPujcovna) })]
    public class PorizeniPujcovnaValidace : DokladValidace<PorizeniPujcovna>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="dataSpace"></param>
        public PorizeniPujcovnaValidace(Torravio.Framework.AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Provadet validci auto. pri OnChange.
        /// </summary>
        public override IEnumerable<Type> DejValidacniLogiky()
        {
            // Prijemka and Vydejka are the document types OnChanged creates through
            // Doklad.Poridit; DodaciList is returned alongside them.
            return [typeof(DodaciList), typeof(Prijemka), typeof(Vydejka)];
        }

        /// <summary>
        /// Kod centrálního skladu zboží.
        /// </summary>
        private string kodCentralniSkladZbozi
        {
            get
            {
                // Read from the settings on every access rather than cached; OnChanged queries
                // Sklad by this code once per applicable block of every row.
                return SupervisorKlasikCore.Nastaveni.KodCentralniSkladZbozi;
            }
        }

        /// <summary>
        /// Kod centrálního skladu půjčovny.
        /// </summary>
        private string kodCentralniSkladPujcovny
        {
            get
            {
                // Read on every access like the goods warehouse code; the rental receipt block and
                // the rental transfer block both look up their source warehouse by it.
                return SupervisorKlasikCore.Nastaveni.KodCentralniSkladPujcovna;
            }
        }

        /// <summary>
        /// Kod ceníku produktů pro prodej v půjčovně.
        /// </summary>
        private string kodCenikPujcovnyProdej
        {
            get
            {
                // An empty or whitespace value makes the load handler skip the price list lookup,
                // leaving CenikKAktualizaci as it was.
                return SupervisorKlasikCore.Nastaveni.KodCenikPujcovnyProdej;
            }
        }

        /// <summary>
        /// Zpracování OnChanged.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="e">Argument.</param>
        public override void OnChanged(PorizeniPujcovna data, Torravio.Framework.IAXObjectChangedEventArgs e)
        {
            // The base handler runs first, before any of the reason-specific branches below.
            base.OnChanged(data, e);
            if (e.Reason == Torravio.Framework.IAXObjectChangedReasonEnum.ObjectLoad)
            {
                // Set on every load, whether or not a price list code is configured.
                data.ValidationGroupIndex = -100;
                if (!string.IsNullOrWhiteSpace(this.kodCenikPujcovnyProdej))
                {
                    // Takes the CenikNaObdobi with the latest PlatnyOd among those whose Cenik has
                    // the configured code; no date filter is applied, so a period starting after
                    // today still wins, and with no match the result is null.
                    data.CenikKAktualizaci = data.Session.Query<CenikNaObdobi>().Where(x => (x.Cenik != null) && (x.Cenik.Kod == this.kodCenikPujcovnyProdej)).OrderByDescending(x => x.PlatnyOd).FirstOrDefault();
                }
            }
            // Only an assignment of a non-null invoice to a live document triggers the copy;
            // clearing FakturaDosla leaves subject, description and date unchanged.
            if (e.Reason == Torravio.Framework.IAXObjectChangedReasonEnum.PropertyChanged && (!data.IsDeleted) && e.PropertyName=="FakturaDosla" && data.FakturaDosla != null)
            {
                data.Subjekt = data.FakturaDosla.Subjekt;
                data.Popis = data.FakturaDosla.Popis;
                // The header date follows the invoice's DUZP, which in turn drives the accounting
                // year and receipt dates chosen at commit.
                data.Datum = data.FakturaDosla.DUZP;
            }
            // The commit branch rebuilds stock movements from the rows; it runs in four blocks per
            // row, in a fixed order, and any block may return from OnChanged early.
            if (e.Reason == Torravio.Framework.IAXObjectChangedReasonEnum.CommitToUnit)
            {
                // The accounting year whose DatumOd..DatumDo range contains data.Datum, both ends
                // inclusive; rokOid is null when no year covers the date, and every series lookup
                // below filters on it.
                int? rokOid = data.Session.Query<UcetniRok>().Where(x => ((x.DatumOd <= data.Datum) && (x.DatumDo >= data.Datum))).FirstOrDefault()?.Oid;

                // Only the first non-null reservation of any touched document is kept;
                // PrepoctiSkladoveKarty is called on it once, after all rows and the cleanup.
                BLRezervace? rezervace = null;
                // For each row the purchase, consumption, rental receipt and transfer blocks
                // either update their movement or set an existing one to quantity zero when the
                // row's Druh does not need it.
                foreach (RadekPorizeniPujcovny radek in data.Radky)
                {
                    PohybProduktu? pl = radek.PohybNakup;
                    // The purchase block applies to both purchase kinds; the two transfer and
                    // rental blocks below decide separately what else the row produces.
                    if (radek.Druh == DruhPorizeniPujcovnyEnum.Nákup_na_prodejnu || radek.Druh == DruhPorizeniPujcovnyEnum.Nákup_na_půjčovnu)
                    {
                        DruhPohybuMaterialu? dpPrijem = data.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "10").FirstOrDefault();
                        if (dpPrijem == null)
                        {
                            e.Error = $"Nenalezen DP pro příjem zboží";
                        }
                        // The purchase movement is booked into the central goods warehouse named
                        // by the settings.
                        Sklad? skladZbozi = data.Session.Query<Sklad>().Where(x => x.Kod == this.kodCentralniSkladZbozi).FirstOrDefault();
                        if (skladZbozi == null)
                        {
                            e.Error = $"Nenalezen centrální sklad zboží";
                        }
                        // Both lookups run before this check, so when both fail the later message
                        // overwrites the earlier one.
                        if (e.Error != null)
                        {
                            // Returning leaves OnChanged entirely: later rows, the cleanup loop
                            // and the stock card recalculation are skipped, while rows already
                            // processed keep their changes.
                            return;
                        }
                        Doklad? doklPr = null;
                        // A row that already has a purchase movement keeps its document; otherwise
                        // the first Příjem_zboží link holding a Prijemka is reused, so all
                        // purchase rows share one receipt.
                        if (pl != null)
                        {
                            doklPr = pl.Doklad;
                        }
                        else
                        {
                            doklPr = data.SkladoveDoklady.Where(x => x.DruhDokladu == DruhDokladuPorizeniPujcovnyEnum.Příjem_zboží && x.Doklad is Prijemka).FirstOrDefault()?.Doklad;
                        }
                        Prijemka? pr = null;
                        // A linked document that is not a Prijemka leaves pr null, which leads to
                        // creating a new receipt.
                        if (doklPr is Prijemka me)
                        {
                            pr = me;
                        }
                        
                        if (pr == null)
                        {
                            string rada = "CEN";
                            DataInfo datainfoPR = SupervisorKlasikCore.DejDataInfo(typeof(Prijemka), data.Session);
                            // Looks up the Prijemka series with the code "CEN" in the year found
                            // above; with no such series pr stays null and the row gets an error
                            // below.
                            RadaDokladu? radaCEN = data.Session.Query<RadaDokladu>().Where(x => ((x.TypDokladu != null) && (x.TypDokladu == datainfoPR) && (x.UcetniRok.Oid == rokOid) && (x.Rada == rada))).FirstOrDefault();
                            if (radaCEN != null)
                            {
                                doklPr = Doklad.Poridit(radaCEN, null);
                                if (doklPr is Prijemka novaPrijemka)
                                {
                                    pr = novaPrijemka;
                                    pr.Datum = data.Datum;
                                    // Registering the new receipt in SkladoveDoklady lets the
                                    // lookup above find it for later purchase rows in the same
                                    // commit.
                                    data.SkladoveDoklady.Add(new DokladPorizeniPujcovny(data.Session) { DruhDokladu = DruhDokladuPorizeniPujcovnyEnum.Příjem_zboží, Doklad = pr });
                                }
                            }
                        }
                        if (pr != null)
                        {
                            // Header values are copied on every commit, so edits to the date,
                            // subject or invoice reach an existing receipt as well.
                            pr.Datum = data.Datum;
                            pr.Subjekt = data.Subjekt;
                            pr.FakturaDosla = data.FakturaDosla;

                            // A new movement is attached both to the receipt and to the row; DP is
                            // set only here, while Sklad and the quantities are refreshed on every
                            // commit.
                            if (pl == null)
                            {
                                pl = new PohybProduktu(data.Session);
                                pr.PohybyProduktu.Add(pl);
                                pl.DP = dpPrijem;
                                radek.PohybNakup = pl;
                            }
                            pl.Sklad = skladZbozi;
                            if (rezervace == null)
                            {
                                rezervace = pr.Rezervace;
                            }
                            pl.Strana = DruhPrijemVydejEnum.Příjem;
                            // Quantity, price and product mirror the row on each commit.
                            pl.Mnozstvi = radek.Mnozstvi;
                            pl.CenaVynos = radek.Cena;
                            pl.Produkt = radek.ProduktZbozi;
                        }
                        else
                        {
                            // This failure does not return; a later block that checks e.Error
                            // returns instead, and if none runs, the loop, cleanup and
                            // recalculation still go ahead with the error set.
                            e.Error = $"Nezdařilo se vytvoření příjemky pro příjem zboží {radek.ProduktZbozi?.ThisString ?? ""}";
                        }
                    }
                    else
                    {
                        if (pl != null)
                        {
                            // Zeroed rather than deleted: the row still references the movement,
                            // so the cleanup loop keeps it.
                            pl.Mnozstvi = 0;
                        }
                    }

                    PohybProduktu? ps = radek.PohybSpotreba;
                    // The consumption issue applies to purchases for the rental and to transfers
                    // to the rental, but not to plain rental receipts.
                    if (radek.Druh == DruhPorizeniPujcovnyEnum.Nákup_na_půjčovnu ||
                        radek.Druh == DruhPorizeniPujcovnyEnum.Převod_na_půjčovnu)
                    {
                        DruhPohybuMaterialu? dpSpotreba = data.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "65").FirstOrDefault();
                        if (dpSpotreba == null)
                        {
                            e.Error = $"Nenalezen DP pro převod na prodejnu";
                        }
                        // The issue takes goods out of the same central goods warehouse the
                        // purchase block receives into.
                        Sklad? skladZbozi = data.Session.Query<Sklad>().Where(x => x.Kod == this.kodCentralniSkladZbozi).FirstOrDefault();
                        if (skladZbozi == null)
                        {
                            e.Error = $"Nenalezen centrální sklad zboží";
                        }
                        if (radek.DatumPrijmuPujcovna == null)
                        {
                            e.Error = $"Nezadán datum příjmu na půjčovnu";
                        }
                        if (e.Error != null)
                        {
                            return;
                        }
                        // Rows of these kinds are expected to have a rental receipt date; a
                        // missing one is reported above.
                        DateTime datum = radek.DatumPrijmuPujcovna!.Value;
                        // When the row's rental receipt date has changed, the old movement is
                        // zeroed and a new one is made on an issue for the new date; once
                        // radek.PohybSpotreba is reassigned, the old one is unreferenced and the
                        // cleanup deletes it.
                        if ((ps != null) && (ps.Doklad.Datum != datum))
                        {
                            ps.Mnozstvi = 0;
                            ps = null;
                        }
                        Doklad? doklSp = null;
                        if (ps != null)
                        {
                            doklSp = ps.Doklad;
                        }
                        else
                        {
                            // Issues are matched by date, so rows sharing a DatumPrijmuPujcovna
                            // share one Vydejka and each distinct date gets its own.
                            doklSp = data.SkladoveDoklady.Where(x => x.DruhDokladu == DruhDokladuPorizeniPujcovnyEnum.Výdej_do_spotřeby && x.Doklad is Vydejka && (x.Doklad.Datum == datum)).FirstOrDefault()?.Doklad;

                        }
                        Vydejka? vd = null;
                        if (doklSp is Vydejka vydej)
                        {
                            vd = vydej;
                        }
                        if (vd == null)
                        {
                            string rada = "SPO";
                            DataInfo datainfoVY = SupervisorKlasikCore.DejDataInfo(typeof(Vydejka), data.Session);
                            // Uses the Vydejka series with the code "SPO" in the year found from
                            // data.Datum.
                            RadaDokladu? radaSPOTR = data.Session.Query<RadaDokladu>().Where(x => ((x.TypDokladu != null) && (x.TypDokladu == datainfoVY) && (x.UcetniRok.Oid == rokOid) && (x.Rada == rada))).FirstOrDefault();
                            if (radaSPOTR != null)
                            {
                                doklSp = Doklad.Poridit(radaSPOTR, null);
                                if (doklSp is Vydejka novaVydejka)
                                {
                                    vd = novaVydejka;
                                    // The issue is dated by the row's rental receipt date, not by
                                    // the header date.
                                    vd.Datum = datum;

                                    data.SkladoveDoklady.Add(new DokladPorizeniPujcovny(data.Session) { DruhDokladu = DruhDokladuPorizeniPujcovnyEnum.Výdej_do_spotřeby, Doklad = vd });
                                }
                            }
                        }
                        if (vd != null)
                        {
                            // DP and Sklad are fixed when the movement is created; an existing
                            // movement keeps its warehouse even if the configured code later
                            // changes.
                            if (ps == null)
                            {
                                ps = new PohybProduktu(data.Session);
                                vd.PohybyProduktu.Add(ps);
                                ps.DP = dpSpotreba;
                                ps.Sklad = skladZbozi;
                                radek.PohybSpotreba = ps;
                            }
                            if (rezervace == null)
                            {
                                rezervace = vd.Rezervace;
                            }
                            ps.Strana = DruhPrijemVydejEnum.Výdej;
                            ps.Mnozstvi = radek.Mnozstvi;
                            ps.CenaVynos = radek.Cena;
                            ps.Produkt = radek.ProduktZbozi;
                        }
                        else
                        {
                            // Like the purchase failure, this sets the error without returning.
                            e.Error = $"Nezdařilo se vytvoření VY - {radek.ProduktZbozi?.ThisString ?? ""}";
                        }
                    }
                    else
                    {
                        if (ps != null)
                        {
                            // The row no longer needs a consumption movement; it stays referenced
                            // with quantity zero.
                            ps.Mnozstvi = 0;
                        }
                    }


                    PohybProduktu? pu = radek.PohybZarazeni;
                    // The rental receipt applies to all three rental kinds, including
                    // Příjem_na_půjčovnu, which has no purchase or consumption movement.
                    if (radek.Druh == DruhPorizeniPujcovnyEnum.Nákup_na_půjčovnu ||
                        radek.Druh == DruhPorizeniPujcovnyEnum.Převod_na_půjčovnu ||
                        radek.Druh == DruhPorizeniPujcovnyEnum.Příjem_na_půjčovnu)
                    {
                        DruhPohybuMaterialu? dpPujcovna = data.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "25").FirstOrDefault();
                        if (dpPujcovna == null)
                        {
                            e.Error = $"Nenalezen DP pro příjem na půjčovnu";
                        }
                        Sklad? skladPujcovna = data.Session.Query<Sklad>().Where(x => x.Kod == this.kodCentralniSkladPujcovny).FirstOrDefault();
                        if (skladPujcovna == null)
                        {
                            e.Error = $"Nenalezen centrální sklad půjčovny";
                        }
                        if (radek.DatumPrijmuPujcovna == null)
                        {
                            e.Error = $"Nezadán datum příjmu na půjčovnu";
                        }
                        if (e.Error != null)
                        {
                            return;
                        }
                        DateTime datum = radek.DatumPrijmuPujcovna!.Value;
                        // A changed rental receipt date replaces the movement just as in the
                        // consumption block.
                        if ((pu != null) && (pu.Doklad.Datum != datum))
                        {
                            pu.Mnozstvi = 0;
                            pu = null;
                        }
                        Doklad? doklPU = null;
                        if (pu != null)
                        {
                            doklPU = pu.Doklad;
                        }
                        else
                        {
                            // Rental receipts are grouped by date under Příjem_půjčovny, so they
                            // never mix with the purchase receipt even though both are Prijemka
                            // documents.
                            doklPU = data.SkladoveDoklady.Where(x => x.DruhDokladu == DruhDokladuPorizeniPujcovnyEnum.Příjem_půjčovny && x.Doklad is Prijemka && (x.Doklad.Datum == datum)).FirstOrDefault()?.Doklad;
                        }
                        Prijemka? p = null;
                        if (doklPU is Prijemka)
                        {
                            p = (Prijemka)doklPU;
                        }
                        if (p == null)
                        {
                            string rada = "CEN";
                            DataInfo datainfoPR = SupervisorKlasikCore.DejDataInfo(typeof(Prijemka), data.Session);
                            // Uses the same "CEN" Prijemka series as the purchase receipt; only
                            // the DruhDokladu of the link record tells the two apart.
                            RadaDokladu? radaPRCEN = data.Session.Query<RadaDokladu>().Where(x => ((x.TypDokladu != null) && (x.TypDokladu == datainfoPR) && (x.UcetniRok.Oid == rokOid) && (x.Rada == rada))).FirstOrDefault();
                            if (radaPRCEN != null)
                            {
                                doklPU = Doklad.Poridit(radaPRCEN, null);
                                if (doklPU is Prijemka pr)
                                {
                                    p = pr;
                                    p.Datum = datum;
                                    data.SkladoveDoklady.Add(new DokladPorizeniPujcovny(data.Session) { DruhDokladu = DruhDokladuPorizeniPujcovnyEnum.Příjem_půjčovny, Doklad = p });
                                }
                            }
                        }
                        if (p != null)
                        {
                            if (pu == null)
                            {
                                pu = new PohybProduktu(data.Session);
                                p.PohybyProduktu.Add(pu);
                                pu.DP = dpPujcovna;
                                pu.Sklad = skladPujcovna;
                                radek.PohybZarazeni = pu;
                            }
                            if (rezervace == null)
                            {
                                rezervace = p.Rezervace;
                            }
                            pu.Strana = DruhPrijemVydejEnum.Příjem;
                            pu.Mnozstvi = radek.Mnozstvi;
                            pu.CenaVynos = radek.Cena;
                            // The receipt books the rental product and its series, not the goods
                            // product used by the purchase and consumption movements.
                            pu.Produkt = radek.ProduktPujcovna;

                            pu.Serie = radek.SeriePujcovna;
                        }
                        else
                        {
                            e.Error = $"Nezdařilo se vytvoření příjemky na půjčovnu {radek.ProduktZbozi?.ThisString ?? ""}";
                        }
                    }
                    else
                    {
                        // Zeroed and kept, as the row still references it.
                        if (pu != null)
                        {
                            pu.Mnozstvi = 0;
                        }
                    }

                    //Ostatní typy pohybů materiálu
                    if (radek.PohybPrevod?.VazbaNaPrimovyDokladString == null)
                    {
                        PohybProduktu? dl = radek.PohybPrevod;
                        // Records whether either transfer branch applied; if neither did, the
                        // leftover transfer movement is zeroed at the end.
                        bool byl=false;
                        if (radek.Druh == DruhPorizeniPujcovnyEnum.Nákup_na_prodejnu || radek.Druh == DruhPorizeniPujcovnyEnum.Převod_na_prodejnu)
                        {
                            // Without a target shop warehouse the row produces no shop transfer,
                            // and byl stays false.
                            if (radek.NaSkladProdejny != null)
                            {
                                byl = true;
                                // The same movement type code "80" serves both transfer
                                // directions.
                                DruhPohybuMaterialu? dpPrevod = data.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "80").FirstOrDefault();
                                if (dpPrevod == null)
                                {
                                    e.Error = $"Nenalezen DP pro převod na prodejnu";
                                }
                                Sklad? skladZbozi = data.Session.Query<Sklad>().Where(x => x.Kod == this.kodCentralniSkladZbozi).FirstOrDefault();
                                if (skladZbozi == null)
                                {
                                    e.Error = $"Nenalezen centrální sklad zboží";
                                }

                                if (radek.DatumPrevoduProdejna == null)
                                {
                                    e.Error = $"Nezadán datum převodu na prodejnu";
                                }
                                if (e.Error != null)
                                {
                                    return;
                                }
                                DateTime datum = radek.DatumPrevoduProdejna!.Value;

                                // An existing transfer is discarded when its source warehouse,
                                // target warehouse or document date no longer match; for example,
                                // changing NaSkladProdejny zeroes the old movement, a new one is
                                // made for the new shop, and the cleanup deletes the old one.
                                if ((dl != null) && ((dl.Sklad?.Oid != skladZbozi.Oid) || (dl.NaSklad?.Oid != radek.NaSkladProdejny.Oid) || (dl.Doklad.Datum != datum)))
                                {
                                    dl.Mnozstvi = 0;
                                    dl = null;
                                }
                                Doklad? doklDL = null;
                                if (dl != null)
                                {
                                    doklDL = dl.Doklad;
                                }
                                else
                                {
                                    // Transfer issues are keyed by target warehouse and date
                                    // through the Sklad stored on the link record, so each pair
                                    // gets its own Vydejka.
                                    doklDL = data.SkladoveDoklady.Where(x => x.DruhDokladu == DruhDokladuPorizeniPujcovnyEnum.Převod_na_prodejnu && x.Doklad is Vydejka && (x.Sklad == radek.NaSkladProdejny) && (x.Doklad.Datum == datum)).FirstOrDefault()?.Doklad;
                                }
                                Vydejka? v = null;
                                if (doklDL is Vydejka)
                                {
                                    v = (Vydejka)doklDL;
                                }
                                if (v == null)
                                {
                                    string rada = "CEN";
                                    DataInfo datainfoVY = SupervisorKlasikCore.DejDataInfo(typeof(Vydejka), data.Session);
                                    RadaDokladu? radaPVDTR = data.Session.Query<RadaDokladu>().Where(x => ((x.TypDokladu != null) && (x.TypDokladu == datainfoVY) && (x.UcetniRok.Oid == rokOid) && (x.Rada == rada))).FirstOrDefault();
                                    if (radaPVDTR != null)
                                    {
                                        doklDL = Doklad.Poridit(radaPVDTR, null);
                                        if (doklDL is Vydejka vy)
                                        {
                                            v = vy;
                                            v.Datum = datum;
                                            if (radek.DatumPrevoduProdejna != null)
                                            {
                                                v.Datum = radek.DatumPrevoduProdejna.Value;
                                            }
                                            // Storing the target warehouse on the link record is
                                            // what lets the lookup above match this document
                                            // later.
                                            data.SkladoveDoklady.Add(new DokladPorizeniPujcovny(data.Session) { DruhDokladu = DruhDokladuPorizeniPujcovnyEnum.Převod_na_prodejnu, Doklad = v, Sklad = radek.NaSkladProdejny });
                                        }
                                    }
                                }
                                if (v != null)
                                {
                                    // Overwritten on every commit, so when several rows share a
                                    // transfer document the last row's PopisPrevodka wins.
                                    v.Popis = radek.PopisPrevodka;
                                    if (dl == null)
                                    {
                                        dl = new PohybProduktu(data.Session);
                                        v.PohybyProduktu.Add(dl);
                                        dl.DP = dpPrevod;
                                        dl.Sklad = skladZbozi;
                                        radek.PohybPrevod = dl;
                                    }
                                    if (rezervace == null)
                                    {
                                        rezervace = v.Rezervace;
                                    }
                                    dl.Strana = DruhPrijemVydejEnum.Výdej;
                                    dl.Mnozstvi = radek.Mnozstvi;
                                    // The shop transfer sets no CenaVynos, unlike the rental
                                    // transfer below.
                                    dl.Produkt = radek.ProduktZbozi;
                                    dl.NaSklad = radek.NaSkladProdejny;
                                    dl.Poznamka = radek.Poznamka;
                                }
                                else
                                {
                                    e.Error = $"Nezdařilo se vytvoření DL pro převod na prodejnu {radek.ProduktZbozi?.ThisString ?? ""}";
                                }
                            }


                        }
                        // Re-read from the row; the shop and rental kind sets are disjoint, so at
                        // most one transfer branch runs per row and both use the single
                        // PohybPrevod slot.
                        dl = radek.PohybPrevod;
                        if(radek.Druh == DruhPorizeniPujcovnyEnum.Nákup_na_půjčovnu ||
                            radek.Druh == DruhPorizeniPujcovnyEnum.Převod_na_půjčovnu ||
                            radek.Druh == DruhPorizeniPujcovnyEnum.Příjem_na_půjčovnu)
                        {
                            // Without a target rental warehouse the row produces no rental
                            // transfer.
                            if (radek.NaSkladPujcovny != null)
                            {
                                byl = true;
                                DruhPohybuMaterialu? dpPrevod = data.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "80").FirstOrDefault();
                                if (dpPrevod == null)
                                {
                                    e.Error = $"Nenalezen DP pro převod na půjčovnu";
                                }
                                Sklad? skladPujcovna = data.Session.Query<Sklad>().Where(x => x.Kod == this.kodCentralniSkladPujcovny).FirstOrDefault();
                                if (skladPujcovna == null)
                                {
                                    e.Error = $"Nenalezen centrální sklad půjčovny";
                                }

                                if (radek.DatumPrevodPujcovna == null)
                                {
                                    e.Error = $"Nezadán datum převodu na půjčovnu";
                                }
                                if (e.Error != null)
                                {
                                    return;
                                }
                                DateTime datum = radek.DatumPrevodPujcovna!.Value;
                                // Here the expected source is the central rental warehouse, so a
                                // movement created by the shop branch under an earlier Druh fails
                                // the check and is replaced.
                                if ((dl != null) && ((dl.Sklad?.Oid != skladPujcovna.Oid) || (dl.NaSklad?.Oid != radek.NaSkladPujcovny.Oid) || (dl.Doklad.Datum != datum)))
                                {
                                    dl.Mnozstvi = 0;
                                    dl = null;
                                }
                                Doklad? doklDL = null;
                                if (dl != null)
                                {
                                    doklDL = dl.Doklad;
                                }
                                else
                                {
                                    // Grouped by target rental warehouse and date, as in the shop
                                    // branch but under Převod_na_půjčovnu.
                                    doklDL = data.SkladoveDoklady.Where(x => x.DruhDokladu == DruhDokladuPorizeniPujcovnyEnum.Převod_na_půjčovnu && x.Doklad is Vydejka && (x.Sklad == radek.NaSkladPujcovny) && (x.Doklad.Datum == datum)).FirstOrDefault()?.Doklad;
                                }
                                Vydejka? v = null;
                                if (doklDL is Vydejka)
                                {
                                    v = (Vydejka)doklDL;
                                }
                                if (v == null)
                                {
                                    string rada = "CEN";
                                    DataInfo datainfoVY = SupervisorKlasikCore.DejDataInfo(typeof(Vydejka), data.Session);
                                    RadaDokladu? radaPVDTR = data.Session.Query<RadaDokladu>().Where(x => ((x.TypDokladu != null) && (x.TypDokladu == datainfoVY) && (x.UcetniRok.Oid == rokOid) && (x.Rada == rada))).FirstOrDefault();
                                    if (radaPVDTR != null)
                                    {
                                        doklDL = Doklad.Poridit(radaPVDTR, null);
                                        if (doklDL is Vydejka vy)
                                        {
                                            v = vy;
                                            v.Datum = datum;
                                            data.SkladoveDoklady.Add(new DokladPorizeniPujcovny(data.Session) { DruhDokladu = DruhDokladuPorizeniPujcovnyEnum.Převod_na_půjčovnu, Doklad = v, Sklad = radek.NaSkladPujcovny });
                                        }
                                    }
                                }
                                if (v != null)
                                {
                                    // Shared transfer documents take the description of the last
                                    // row written.
                                    v.Popis = radek.PopisPrevodka;
                                    if (dl == null)
                                    {
                                        dl = new PohybProduktu(data.Session);
                                        v.PohybyProduktu.Add(dl);
                                        dl.DP = dpPrevod;
                                        dl.Sklad = skladPujcovna;
                                        radek.PohybPrevod = dl;
                                    }
                                    if (rezervace == null)
                                    {
                                        rezervace = v.Rezervace;
                                    }
                                    dl.Strana = DruhPrijemVydejEnum.Výdej;
                                    dl.Mnozstvi = radek.Mnozstvi;
                                    dl.CenaVynos = radek.Cena;
                                    // Like the rental receipt, the transfer carries the rental
                                    // product and series.
                                    dl.Produkt = radek.ProduktPujcovna;
                                    dl.Serie = radek.SeriePujcovna;
                                    dl.NaSklad = radek.NaSkladPujcovny;
                                    dl.Poznamka = radek.Poznamka;

                                    if (radek.SeriePujcovna?.Stroj != null)
                                    {
                                        // The machine behind the rental series gets the transfer
                                        // date as its DatumZarazeni on every commit.
                                        radek.SeriePujcovna.Stroj.DatumZarazeni = datum;
                                    }
                                }
                                else
                                {
                                    e.Error = $"Nezdařilo se vytvoření VY pro převod na půjčovnu {radek.ProduktZbozi?.ThisString ?? ""}";
                                }
                                
                            }
                        }
                        // Reached when no transfer branch ran because of the row kind or a missing
                        // target warehouse; the movement stays referenced with quantity zero.
                        if ((!byl) && (dl!=null))
                        {
                            dl.Mnozstvi = 0;
                        }
                    }

                }

                //Odstranit nepoužité pohyby
                foreach (DokladPorizeniPujcovny dokl in data.SkladoveDoklady)
                {
                    if (dokl.Doklad != null && dokl.Doklad.PohybyProduktu.Any())
                    {
                        // Iterates over a copy so deleting movements does not disturb the
                        // collection being read.
                        foreach (PohybProduktu pp in dokl.Doklad.PohybyProduktu.ToList())
                        {
                            bool byl = false;
                            foreach (RadekPorizeniPujcovny radek in data.Radky)
                            {
                                if (radek.PohybNakup == pp)
                                {
                                    byl = true;
                                }
                                else if (radek.PohybSpotreba == pp)
                                {
                                    byl = true;
                                }
                                else if (radek.PohybZarazeni == pp)
                                {
                                    byl = true;
                                }
                                else if (radek.PohybPrevod == pp)
                                {
                                    byl = true;
                                }
                                if (byl)
                                {
                                    // One matching slot is enough; the remaining rows are not
                                    // checked.
                                    break;
                                }
                            }
                            if (!byl)
                            {
                                // Movements that were only zeroed are still referenced and
                                // survive; only orphans are deleted here.
                                pp.Delete();
                            }
                        }
                    }
                }

                
                // Null when no row touched any document, for example when there are no rows, in
                // which case no recalculation happens.
                if (rezervace != null)
                {
                    rezervace.PrepoctiSkladoveKarty();
                }
            }
        }

        /// <summary>
        /// Předané vlastnosti k validaci.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // Extends the base list with the two header properties that feed the generated
                // documents: Datum chooses the accounting year and receipt dates, and FakturaDosla
                // is copied into the header and receipts.
                Collection<string> toValidate = base.PropertiesToValidate;
                toValidate.Add(nameof(PorizeniPujcovna.Datum));
                toValidate.Add(nameof(PorizeniPujcovna.FakturaDosla));
                return toValidate;
            }
        }
    }
}
