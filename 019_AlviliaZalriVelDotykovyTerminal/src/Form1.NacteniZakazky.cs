/*
 * Loads a service order into the terminal form and turns its template and service delivery note
 * into work rows. NactiZakazku makes a fresh data space in DatovyProstorZL, then either loads the
 * order by key or creates a new one from a named template, and rejects an order whose service
 * delivery note number is blocked. NactiDodak relies on the Zakazka and DatovyProstorZL that
 * NactiZakazku sets: it locks or creates the delivery note, fills missing dates and builds Prace
 * from template rows priced per price list plus leftover movements. PriZmeneZakazky and NactiDodak
 * both set SlevaNaPraci; PevnaSlevaNaPraci marks a customer-specific discount that delivery note
 * values do not replace.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Docking2010.Views.WindowsUI;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System.Drawing.Drawing2D;
using Torravio.Framework;
using Alvilia.ZalriVel;
using DevExpress.XtraBars.Docking2010;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public partial class Form1 : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Picks the work discount for the order's customer firm. A SlevaProSubjekt entry for the
        /// work discount group wins and is marked fixed. Otherwise the SlevaZL entry applies, or 0
        /// when there is none, and the first work-group movement on the loaded delivery note
        /// replaces it when present. Nothing changes while ukladam is set or the order has no
        /// customer.
        /// </summary>
        private void PriZmeneZakazky()
        {
            try
            {
                if (!ukladam && Zakazka != null && Zakazka.Odberatel != null)
                {
                    var sleva = (from x in DatovyProstorZL.Session.Query<SlevaProSubjekt>() where x.Subjekt.Oid == Zakazka.Odberatel.Firma.Oid && x.SkupinaSlevy.Kod == Pneumatiky.KodSkupinyPrace select new { sleva = x.Sleva }).FirstOrDefault();
                    if (sleva != null)
                    {
                        SlevaNaPraci = Convert.ToSingle(sleva.sleva);
                        PevnaSlevaNaPraci = true;
                    }
                    else
                    {
                        SlevaNaPraci = (from x in DatovyProstorZL.Session.Query<SlevaZL>() where x.Subjekt.Oid == Zakazka.Odberatel.Firma.Oid && x.Skupina.Kod == Pneumatiky.KodSkupinyPrace select new { sleva = x.Sleva }).FirstOrDefault()?.sleva ?? 0.0f;
                        PevnaSlevaNaPraci = false;
                        // DL muze obsahovat jinou slevu, protoze zakaznikovi byla davana individualne
                        SlevaNaPraci = DodaciList?.PohybyProduktu?.FirstOrDefault(x=>x.Produkt?.SkupinaSlevy?.Kod == Pneumatiky.KodSkupinyPrace)?.Sleva ?? SlevaNaPraci;
                    }
                }
            }
            catch (Exception ex) { OnException(ex); }
        }

        /// <summary>
        /// Filled by NactiDodak with template rows first, then delivery note movements that the
        /// template does not cover.
        /// </summary>
        public List<PraceNaZakazce> Prace { get; set; }
        /// <summary>
        /// Null when the docked document's control is not a ZakazkovyList.
        /// </summary>
        public ZakazkovyList ZL { get { return zakazkovyListDocument.Control as ZakazkovyList; } }
        public float SlevaNaPraci { get; set; }
        public bool PevnaSlevaNaPraci { get; set; }
        public decimal? CastkaPrace { get; set; }
        public decimal? CastkaPneu { get; set; }

        /// <summary>
        /// Lazily finds the first firm whose ICO starts with six zeros and caches its key and name.
        /// When no firm matches, the field stays null, so the query runs again on the next read.
        /// </summary>
        int DrobnyOdberatelOid
        {
            get
            {
                if (!drobnyOdberatelOid.HasValue)
                {
                    try
                    {
                        var sledovana = (from x in DatovyProstorZL.Query<Firma>() where x.Ico.StartsWith("000000") select new { oid = x.Oid, nazev = x.Nazev }).FirstOrDefault();
                        drobnyOdberatelOid = sledovana?.oid;
                        drobnyOdberatelNazev = sledovana?.nazev;
                    }
                    catch (Exception ex) { OnException(ex); }
                }
                // Callers treat 0 as no such firm.
                return drobnyOdberatelOid.HasValue ? drobnyOdberatelOid.Value : 0;
            }
        }

        /// <summary>
        /// Each call builds a new data space with ServisniZakazka validation attached, so every
        /// loaded order works in its own session.
        /// </summary>
        DatovyProstor DejDatovyProstor()
        {
            DatovyProstor tt = new DatovyProstor<DodaciList>("dotykacka");
            tt.PridejValidacniLogiku(typeof(ServisniZakazka));
            return tt;
        }

        /// <summary>
        /// Returns true only when an order ended up in Zakazka and its service delivery note number
        /// is not blocked. With sablona null the order is read by oid; otherwise a new order is
        /// created from the template of that name and oid is only used for the blocked-number
        /// check.
        /// </summary>
        public bool NactiZakazku(int oid, string sablona = null)
        {
            try
            {
                ZmenCaptionZakazky();
                // The previous order's data space is cleared before it is replaced.
                if (DatovyProstorZL != null)
                    VycistiZL();
                DatovyProstorZL = DejDatovyProstor();
                ServisniZakazka zak;
                if (sablona == null)
                    zak = (from x in DatovyProstorZL.Session.Query<ServisniZakazka>() where x.Oid == oid select x).FirstOrDefault();
                else
                {
                    // A new order takes a number from the default series for the current
                    // accounting year; a null result aborts the load.
                    zak = BlokovaneCisloDokladu.Poridit(Alvilia.Aplikace.RadaDokladu.DejVychoziRadu(typeof(ServisniZakazka), UcetniRok.AktualniRok, TypPraceSDatyEnum.Zalozeni, DatovyProstorZL), null) as ServisniZakazka;
                    if (zak == null)
                        return false;
                    // Only set when a firm with the zero-prefixed ICO exists.
                    if (DrobnyOdberatelOid != 0)
                        zak.Odberatel = (Subjekt)DatovyProstorZL.Session.GetObjectByKey<Firma>(DrobnyOdberatelOid);
                    zak.ZakazkovyList = (from x in DatovyProstorZL.Query<Alvilia.Aplikace.ZakazkovyList>() where x.Nazev == sablona select x).FirstOrDefault();
                    zak.NazevOdberatele = (zak.Odberatel as Firma)?.Nazev;
                    zak.SPZ = "bez SPZ";
                    zak.Priorita = 1;
                    zak.DatumZahajeniPlan = DateTime.Now;
                    zak.ZobrazovatNaRucce = true;
                }
                // Zakazka is assigned before the blocked-number check, so it still holds the order
                // when that check returns false.
                this.Zakazka = zak;
                if (oid > 0)
                {
                    // Only the first matching service delivery note is checked against the blocked
                    // document numbers, by series key and number.
                    var dlcislo = (from x in DatovyProstorZL.Session.Query<DodaciList>() where x.Zakazka.Oid == Zakazka.Oid && x.DopravniDispozice == "Servis" select new { cislo = x.Cislo, rada = x.Rada.Oid }).ToList();
                    if (dlcislo.Any())
                    {
                        if (DatovyProstorZL.Session.Query<BlokovaneCisloDokladu>().Where(x => x.Rada.Oid == dlcislo.First().rada && x.Cislo == dlcislo.First().cislo).Any())
                        {
                            ZakazkuNelzeOtevritDialog(false);
                            return false;
                        }
                    }
                }
                ZmenCaptionZakazky();
                return zak != null;
            }
            catch (Exception ex) { OnException(ex); }
            return false;
        }

        /// <summary>
        /// Shows the message to the user first, then logs it as an error.
        /// </summary>
        public void OnException(Exception ex)
        {
            XtraMessageBox.Show(ex.Message);
            SupervisorCore.LogException(ex, LogSeverityEnum.Error);
        }

        public void ZmenCaptionZakazky()
        {
            // Falls back to a fixed label when there is no order or its SPZ is null.
            zakazkacont.Caption = Zakazka?.SPZ ?? "neurčeno";
        }

        /// <summary>
        /// Returns true at once when the note is already in BlokovaneProdeje. Otherwise it loads
        /// the note and keeps it only if locking succeeds. A failed lock, or an exception such as a
        /// missing note, returns false.
        /// </summary>
        public bool ZablokujDodaciList(int doklad)
        {
            try
            {
                if (BlokovaneProdeje.Any(x => x.Oid == doklad))
                    return true;
                else
                {
                    DodaciList dl = DatovyProstorZL.Session.GetObjectByKey<DodaciList>(doklad);
                    if (dl.ZablokujKOprave())
                    {
                        BlokovaneProdeje.Add(dl);
                        return true;
                    }
                }
            }
            catch (Exception ex) { OnException(ex); }
            return false;
        }

        /// <summary>
        /// Returns false when another user holds the lock on the order's delivery note or when an
        /// exception occurs; exceptions are only logged here, not shown. With no order it returns
        /// false without touching Prace.
        /// </summary>
        public bool NactiDodak()
        {
            try
            {
                if (Zakazka != null)
                {
                    ServisniZakazka zak = Zakazka;
                    List<int> dls = (from x in DatovyProstorZL.Session.Query<DodaciList>() where x.Zakazka.Oid == Zakazka.Oid && x.DopravniDispozice == "Servis" select x.Oid).ToList();
                    DodaciList = dls.Any() ? DatovyProstorZL.Session.GetObjectByKey<DodaciList>(dls.First()) : null;
                    if (DodaciList != null && !DodaciList.ZablokujKOprave())
                    {
                        DodaciList = null;
                        XtraMessageBox.Show("Na zakázkovém listu pracuje jiný uživatel!");
                        return false;
                    }
                    DateTime today = DateTime.Now;
                    // Missing arrival and start dates get the current time. Only an already stored
                    // order is validated and saved at once.
                    if (!zak.DatumPrijezdu.HasValue || !zak.DatumZahajeni.HasValue)
                    {
                        if (!zak.DatumPrijezdu.HasValue)
                            zak.DatumPrijezdu = today;
                        if (!zak.DatumZahajeni.HasValue)
                            zak.DatumZahajeni = today;
                        if (!zak.IsNew)
                        {
                            zak.Validate();
                            zak.StrongSave();
                        }
                    }
                    if (DodaciList == null)
                    {
                        // Without a service delivery note, a new one is created in the terminal's
                        // series and linked to the order.
                        DodaciList = Doklad.Poridit<DodaciList>(DatovyProstorZL.Session, DotykackaWinSupervisor.KodRadyDL, 0);
                        if (DodaciList != null)
                        {
                            DodaciList.DopravniDispozice = "Servis";
                            DodaciList.Zakazka = zak;
                        }

                    }
                    if (DodaciList != null)
                    {
                        List<PraceNaZakazce> radky = new List<PraceNaZakazce>();
                        if (Zakazka?.ZakazkovyList != null)
                        {
                            int offset = 0;
                            // A package quantity comes from the set product's movement on the
                            // note, defaulting to 1; NastavBalicek multiplies set item quantities
                            // by it.
                            if (Zakazka.Balicek?.Sada != null)
                                PocetBalicku = DodaciList.PohybyProduktu.FirstOrDefault(x => x.Produkt?.Oid == Zakazka.Balicek.Sada.Oid)?.Mnozstvi ?? 1;
                            else
                                PocetBalicku = 1;
                            // Template rows without a product are skipped; the rest keep their
                            // Poradi order.
                            foreach (RadekZL zl in Zakazka.ZakazkovyList.Radky.Where(x => x.Produkt != null).OrderBy(x => x.Poradi))
                            {
                                // Left and right rows get one price per template price list; any
                                // other side gets a single price from CenikJine.
                                bool kusy = zl.Strana == PraceNaZakazceStranaEnum.Levy || zl.Strana == PraceNaZakazceStranaEnum.Pravy;
                                int pocetCeniku = kusy ? Zakazka.ZakazkovyList.Ceniky.Length : 1;
                                // Strana comes from the row's position, not from the template row:
                                // the first ten rows are Levy, later ones Pravy.
                                PraceNaZakazce pzak = new PraceNaZakazce() { Produkt = zl.Produkt, Nazev = zl.Produkt.Nazev, Jednotka = zl.Produkt.Jednotka.Kod, Mnozstvi = zl.Mnozstvi, Strana = offset < 10 ? PraceNaZakazceStranaEnum.Levy : PraceNaZakazceStranaEnum.Pravy };
                                Tuple<decimal, bool>[] cenyverejne = new Tuple<decimal, bool>[pocetCeniku];
                                // Starts as the package price list index, or -1 when the row is
                                // not part of the package.
                                int aktivni = this.NastavBalicek(pzak, zl);
                                var vybrane = Alvilia.Aplikace.ZakazkovyList.DejCenuPolozky(Zakazka.ZakazkovyList, zl.Produkt, Zakazka.Odberatel, Zakazka.ZakazkovyList.Ceniky.ToArray());
                                // Only the first five price lists are filled; any later slots in
                                // cenyverejne stay null.
                                for (int i = 0; i < 5; i++)
                                {
                                    if (i < pocetCeniku)
                                    {
                                        if (kusy)
                                        {
                                            // A movement is matched to a price list by its Text2
                                            // holding that list's code. Its quantity replaces the
                                            // template quantity, and since the loop runs on, the
                                            // last matching price list becomes active. Example:
                                            // three lists with a movement coded like Ceniky[1]
                                            // gives aktivni 1 and that movement's quantity.
                                            PohybProduktu pp = DodaciList.PohybyProduktu.FirstOrDefault(x => x.Produkt != null && x.Produkt.Oid == zl.Produkt.Oid && x.Text2 == Zakazka.ZakazkovyList.Ceniky[i].Kod);
                                            if (pp != null)
                                            {
                                                pzak.Mnozstvi = pp.Mnozstvi;
                                                aktivni = i;
                                            }
                                            cenyverejne[i] = vybrane[i];
                                        }
                                        else
                                        {
                                            // Priced from CenikJine for today; a movement already
                                            // on that price list sets the quantity and makes index
                                            // 0 active.
                                            cenyverejne[i] = new Tuple<decimal, bool>(Cenik.DejCenuPolozky(Zakazka.Session, zl.Produkt, Zakazka.ZakazkovyList.CenikJine, DateTime.Today), false);
                                            PohybProduktu pp = DodaciList.PohybyProduktu.FirstOrDefault(x => x.Produkt != null && x.Cenik != null && x.Produkt.Oid == zl.Produkt.Oid && x.Cenik.Oid == Zakazka.ZakazkovyList.CenikJine.Oid);
                                            if (pp?.Cenik != null)
                                            {
                                                pzak.Mnozstvi = pp.Mnozstvi;
                                                aktivni = i;
                                            }
                                        }
                                    }
                                }
                                pzak.NastavCeny(cenyverejne);
                                // Rows with no package and no matching movement keep no active
                                // price list.
                                if (aktivni >= 0)
                                    pzak.NastavCenik(aktivni);
                                radky.Add(pzak);
                                offset++;
                            }
                            // Movements whose product is not already among the rows become Jine
                            // rows priced at their CenaVynos. The package set product itself is
                            // left out.
                            foreach (var x in DodaciList.PohybyProduktu.Where(x => x.Produkt != null && !radky.Any(y => y.Produkt?.Oid == x.Produkt?.Oid)))
                            {
                                PraceNaZakazce pzak = new PraceNaZakazce() { Produkt = x.Produkt, Nazev = x.Produkt.Nazev, Jednotka = x.Produkt.Jednotka.Kod, Mnozstvi = x.Mnozstvi, Strana = PraceNaZakazceStranaEnum.Jine };
                                if (x.Produkt.Oid != Zakazka.Balicek?.Sada?.Oid)
                                {
                                    decimal nahr = x.CenaVynos;
                                    pzak.NastavCeny(new Tuple<decimal, bool>[] { new Tuple<decimal, bool>(nahr, false) });
                                    pzak.Cenik0 = true;
                                    pzak.JinaPrace = true;
                                    radky.Add(pzak);
                                }
                            }
                            // Unless the work discount is fixed, the discount on the first
                            // work-group movement replaces the one set earlier, which stays when there is none.
                            if (!PevnaSlevaNaPraci)
                                SlevaNaPraci = DodaciList.PohybyProduktu.FirstOrDefault(x => x.Produkt?.SkupinaSlevy?.Kod == Pneumatiky.KodSkupinyPrace)?.Sleva ?? SlevaNaPraci;

                        }
                        // Prace is replaced only when a delivery note exists; without a template
                        // it becomes an empty list.
                        this.Prace = radky;
                    }
                }
                return Zakazka != null;
            }
            catch (Exception e) { SupervisorCore.LogException(e, LogSeverityEnum.Error); } return false;
        }

        /// <summary>
        /// Returns the index of the package's price list among the template price lists and sets
        /// the row's package quantity. It returns -1 when there is no package or template, when the
        /// product is not in the set, when the package's price list is not among them, or on an
        /// exception.
        /// </summary>
        private int NastavBalicek(PraceNaZakazce p, RadekZL r)
        {
            try
            {
                if (p != null && r != null)
                {
                    if (Zakazka?.Balicek?.Sada != null)
                    {
                        if (Zakazka?.ZakazkovyList != null)
                        {
                            double pocet = PocetBalicku;
                            var polozka = Zakazka.Balicek.Sada.PolozkyVSade.FirstOrDefault(x => x.Polozka.Oid == r.Produkt.Oid);
                            if (polozka != null)
                            {
                                for (int i = 0; i < Zakazka.ZakazkovyList.Ceniky.Length; i++)
                                {
                                    if (Zakazka.Balicek?.Cenik?.Oid == Zakazka.ZakazkovyList.Ceniky[i].Oid)
                                    {
                                        p.Balicek = i;
                                        // Example: PocetBalicku 2 and a set item quantity of 4
                                        // give 8. A matching delivery note movement later replaces
                                        // this in NactiDodak.
                                        p.Mnozstvi = pocet * polozka.Mnozstvi;
                                        return i;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OnException(ex);
            }
            return -1;
        }

        /// <summary>
        /// Static, so shared by every Form1 instance.
        /// </summary>
        public static Stredisko Stredisko { get; set; }

        public static Sklad Sklad { get; set; }

        public static IEnumerable<Sklad> Sklady { get; set; }

        /// <summary>
        /// Keys of Sklady in their enumeration order; Sklady has to be set first, since Select
        /// throws on null.
        /// </summary>
        public static int[] KliceSkladu { get { return Sklady.Select(x => x.Oid).ToArray(); } }
    }
}
