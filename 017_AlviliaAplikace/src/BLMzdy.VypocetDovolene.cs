/*
 * Works out an employee's leave entitlement for one year, up to an end day, and returns it in a
 * DovolenaZamestnance along with carried-over hours, hours already drawn and the reduction for
 * sickness. Some cases return at once: hand-entered yearly figures, no start date, no activity
 * type, or a start after the year. A year that payroll has not yet closed is estimated from the
 * yearly weeks of leave and the weekly hours. Otherwise one MesicniUdaj slot is built per month up
 * to the end month, filled from wage items and monthly records and levelled across months. It then
 * goes to Vypocet or VypocetDPPDPC, chosen by activity code.
 */
using DevExpress.Xpo;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Text.Encodings.Web;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace {
    public partial class BLMzdy {
        /// <summary>
        /// Mesic is the month up to which drawn leave and monthly records are counted. MzdoveSlozky
        /// and CerpaniDovolenych let a caller pass in month rows and drawn-leave rows it already
        /// has; when they are null, both are queried through Zamc.Session. NovyDenniUvazek,
        /// NovyTydenniUvazek and MesicNovehoTydennihoUvazku switch the projected months to new
        /// hours from a given month on.
        /// </summary>
        public static DovolenaZamestnance DejDovolenou(Zamestnanec Zamc, int Rok, int Mesic, DateTime? KeDni = null, List<TridaVyberuZeMzdovychSlozek> MzdoveSlozky = null, List<TridaProCerpaniDovolene> CerpaniDovolenych = null, MesicniUdaj MesicOdchodu = null, decimal NovyDenniUvazek = 0, decimal NovyTydenniUvazek = 0, int MesicNovehoTydennihoUvazku = 0) {
            // When the yearly record is marked as hand-entered, its stored hours are returned as
            // they are and nothing is computed. ZamOid and DenniUvazek keep their defaults here,
            // and KeDni falls back to 31 December of Rok.
            var ZamestnanciRocniUdaj = Zamc.RocniUdaje.Where(x => x.Zamestnanec == Zamc && x.Rok == Rok).FirstOrDefault();
            if (ZamestnanciRocniUdaj != null && ZamestnanciRocniUdaj.DovolenaNarokRucniZadani) {
                return new DovolenaZamestnance() {
                    CerpaniDovolene = ZamestnanciRocniUdaj.DovolenaCerpaniHodin,
                    PrevodDovolene = ZamestnanciRocniUdaj.DovolenaPrevodHodin,
                    KraceniZaNemoc = ZamestnanciRocniUdaj.DovolenaNarokHodinSnizeni,
                    DovolenaKeDni = ZamestnanciRocniUdaj.DovolenaNarokHodin,
                    KeDni = KeDni.HasValue ? KeDni.Value : new DateTime(Rok, 12, 31)
                };
            }
            // A start date of DateTime.MinValue means none is recorded, so the entitlement is
            // zero. DenniUvazek comes from the last monthly record in collection order, whatever
            // its year.
            if (Zamc.DatumNastupu == DateTime.MinValue) return new DovolenaZamestnance() { ZamOid = Zamc.OsobniCislo, DovolenaKeDni = 0, DenniUvazek = Zamc.MesicniUdaje.LastOrDefault() == null ? 0 : Zamc.MesicniUdaje.LastOrDefault().DenniUvazek, KraceniZaNemoc = 0, PrevodDovolene = 0, CerpaniDovolene = 0, KeDni = new DateTime(Rok, 12, 31) };
            // This exit also covers the later reads of VydelecnaCinnost.Kod, which assume an
            // activity type is present.
            if (Zamc.VydelecnaCinnost == null) return new DovolenaZamestnance() { ZamOid = Zamc.OsobniCislo, DovolenaKeDni = 0, DenniUvazek = Zamc.MesicniUdaje.LastOrDefault() == null ? 0 : Zamc.MesicniUdaje.LastOrDefault().DenniUvazek, KraceniZaNemoc = 0, PrevodDovolene = 0, CerpaniDovolene = 0, KeDni = new DateTime(Rok, 12, 31) };
            // The closing year and month of the current payroll decide, further down, whether this
            // year is estimated or computed from wage items.
            int rokUzaverky = UzaverkaMezd.AktualniUzaverka.Rok;
            int mesicUzaverky = UzaverkaMezd.AktualniUzaverka.Mesic;
            UcetniRok Rok2 = UcetniRok.AktualniRok;
            DovolenaZamestnance Navrat = new DovolenaZamestnance();
            DatovyProstor MesicniUdaje = new DatovyProstor("MzdovaSlozka", false);
            // DovNaRok and DovKesici end up as the month and day on which the counted period ends.
            // MesicZacatku and DenVypovedi hold the month and day on which it starts. An end of
            // 0/0 means no end date has been found yet.
            int DovNaRok = 0;
            int DovKesici = 0;
            int MesicZacatku = 0;
            int DenVypovedi = 0;
            decimal DovolenaNarok = 0;
            int RokPoslednihoUvazku = 0;
            int MesicPoslednihoUvazku = 0;

            // MujZamc is the in-memory working object that the rest of the method fills and then
            // hands to the calculation routines.
            var MujZamc = new MujZamestnanec();
            MujZamc.Jmeno = Zamc.Osoba.Jmeno;
            MujZamc.Prijmeni = Zamc.Osoba.Prijmeni;
            MujZamc.Cislo = Zamc.OsobniCislo;
            // The start year and month are used further down to work out the start month again
            // from the exact start date.
            RokPoslednihoUvazku = Zamc.DatumNastupu.Year;
            MesicPoslednihoUvazku = Zamc.DatumNastupu.Month;
            // When the employee starts after Rok, there is no entitlement. Only the daily hours
            // from the first monthly record of Rok are reported, or 0 if there is none.
            if (Zamc.DatumNastupu.Year > Rok) {
                var denniTydenniUvazek = Zamc.MesicniUdaje.Where(x => x.Rok == Rok).FirstOrDefault()?.TydenniUvazek;
                var denniDenniUvazek = Zamc.MesicniUdaje.Where(x => x.Rok == Rok).FirstOrDefault()?.DenniUvazek;
                var denniPrevodHodin = Zamc.RocniUdaje.Where(x => x.Rok == Rok).FirstOrDefault()?.DovolenaPrevodHodin;
                Navrat.ZamOid = Zamc.OsobniCislo;
                Navrat.DovolenaKeDni = 0;
                Navrat.DenniUvazek = denniDenniUvazek ?? 0;
                Navrat.KraceniZaNemoc = 0;
                Navrat.PrevodDovolene = 0;
                Navrat.CerpaniDovolene = 0;
                if (KeDni.HasValue)
                    Navrat.KeDni = KeDni.Value;
                else
                    Navrat.KeDni = new DateTime(Rok, 12, 31);
                return Navrat;
            }
            // The period starts on the start date when it falls in Rok, otherwise on 1 January.
            // For example, a start on 15 March of Rok gives 3/15.
            if (Zamc.DatumNastupu.Year == Rok) {
                MesicZacatku = Zamc.DatumNastupu.Month;
                DenVypovedi = Zamc.DatumNastupu.Day;
            } else {
                MesicZacatku = 1;
                DenVypovedi = 1;
            }
            // The three end dates are checked in this order, and each one overwrites the last only
            // when it falls in Rok. The last one that applies wins even if it is later: a fixed
            // term ending 30 June and a notice to 30 September give 9/30.
            if (Zamc.DobaUrcitaDo != null) {
                if (Zamc.DobaUrcitaDo.Value.Year == Rok) {
                    DovNaRok = Zamc.DobaUrcitaDo.Value.Month;
                    DovKesici = Zamc.DobaUrcitaDo.Value.Day;
                }
            }
            if (Zamc.VypovedKeDni != null) {
                if (Zamc.VypovedKeDni.Value.Year == Rok) {
                    DovNaRok = Zamc.VypovedKeDni.Value.Month;
                    DovKesici = Zamc.VypovedKeDni.Value.Day;
                }
            }
            if (Zamc.DatumUkonceni != null) {
                if (Zamc.DatumUkonceni.Value.Year == Rok) {
                    DovNaRok = Zamc.DatumUkonceni.Value.Month;
                    DovKesici = Zamc.DatumUkonceni.Value.Day;
                }
            }
            // KeDni caps the end. It is used when no end date was found; otherwise the earlier of
            // the two is kept. Only KeDni's month and day are used, placed in Rok. For example, an
            // end of 8/31 with KeDni on 20 May gives 5/20.
            if (KeDni != null) {
                if ((DovNaRok == 0 && DovKesici == 0)) {
                    DovNaRok = KeDni.Value.Month;
                    DovKesici = KeDni.Value.Day;
                } else {
                    if (new DateTime(Rok, DovNaRok, DovKesici) > new DateTime(Rok, KeDni.Value.Month, KeDni.Value.Day)) {
                        DovNaRok = KeDni.Value.Month;
                        DovKesici = KeDni.Value.Day;
                    }
                }
            } else {
                // With no end date and no KeDni, the period runs to 31 December.
                if (DovNaRok == 0 && DovKesici == 0) {
                    DovNaRok = 12;
                    DovKesici = 31;
                }
            }


            // A year after the closing year, or a start month after the closing month within the
            // closing year, has no wage data yet, so the entitlement is estimated. It is taken
            // from the yearly weeks of leave and the weekly hours of the latest month. The
            // carried-over hours come from the yearly record, with no reduction and no drawn
            // leave.
            if (Rok > rokUzaverky || (Rok == rokUzaverky && MesicZacatku > mesicUzaverky)) {
                var DovolenaTydny = Zamc.RocniUdaje.Where(x => x.Rok == Rok).FirstOrDefault()?.DovolenaTydny;
                var DovolenaTydenniUvazek = Zamc.MesicniUdaje.Where(x => x.Rok == Rok).OrderBy(x => x.Mesic).LastOrDefault()?.TydenniUvazek;
                var DovolenaDenniUvazek = Zamc.MesicniUdaje.Where(x => x.Rok == Rok).OrderBy(x => x.Mesic).LastOrDefault()?.DenniUvazek;
                var naplnKV = Zamc.RocniUdaje.Where(x => x.Rok == Rok).LastOrDefault()?.DovolenaPrevodHodin;

                int par = 0;
                // A lifted comparison with null is false, so a missing yearly record or monthly
                // record gives 0 here rather than an exception.
                if (DovolenaTydenniUvazek > 0 && DovolenaTydny > 0)
                    par = DejNarokNaDovolenou(new DateTime(Rok, MesicZacatku, DenVypovedi), new DateTime(Rok, DovNaRok, DovKesici), (int)DovolenaTydny.Value, DovolenaTydenniUvazek.Value);
                else
                    par = 0;

                Navrat.ZamOid = Zamc.OsobniCislo;
                Navrat.DovolenaKeDni = par;
                Navrat.DenniUvazek = DovolenaDenniUvazek == null ? 0 : DovolenaDenniUvazek.Value;
                Navrat.KraceniZaNemoc = 0;
                Navrat.PrevodDovolene = naplnKV == null ? 0 : naplnKV.Value;
                Navrat.CerpaniDovolene = 0;
                // KeDni reports the computed end of the period, not the argument passed in.
                Navrat.KeDni = new DateTime(Rok, DovNaRok, DovKesici);
                return Navrat;
            }


            // One empty slot is made per month up to the end month, at index month − 1. Months
            // after DovNaRok have no slot, which is why later writes check the month against
            // DovNaRok or against the slot count.
            for (var i = 0; i < DovNaRok; i++) {
                var MjSchranka = new MesicniUdaj();
                MujZamc.MesicniUdaje.Add(MjSchranka);
            }

            // MesNar is Mesic held within the period. For example, start 3, Mesic 1 and end 12
            // give 3; Mesic 10 with end 8 gives 8.
            int MesNar;
            if (MesicZacatku > Mesic)
                MesNar = MesicZacatku;
            else if (Mesic <= DovNaRok)
                MesNar = Mesic;
            else
                MesNar = DovNaRok;

            IQueryable<TridaVyberuZeMzdovychSlozek> Dny = null;
            // The query takes the year's wage items whose wage type counts working or calendar
            // days and groups them by employee number and month. It sums days and hours, adds the
            // hours of codes 901 and 912 into their own totals, and takes the largest day count of
            // code 924.
            if (MzdoveSlozky == null)
                Dny =
                    from ms in new XPQuery<MzdovaSlozka>(Zamc.Session)
                    where ms.SkupinaDokladu.Zamestnanec == Zamc
                    && ms.SkupinaDokladu.Doklad.Rok == Rok
                    && (ms.DruhMzdy.PracovniDny == true || ms.DruhMzdy.KalendarniDny == true)
                    group ms by new { ms.SkupinaDokladu.Zamestnanec.OsobniCislo, ms.SkupinaDokladu.Doklad.Mesic } into zs
                    select new TridaVyberuZeMzdovychSlozek() {
                        ZamOid = zs.Key.OsobniCislo,
                        Mesic = zs.Key.Mesic,
                        ZamestnanecJmeno = zs.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Jmeno),
                        ZamestnanecPrijmeni = zs.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Prijmeni),
                        OdpracovaneDny = zs.Sum(x => x.Dny),
                        OdpracovaneHodiny = zs.Sum(x => x.Hodiny),
                        NeomluvenaAbsence = zs.Sum(x => x.DruhMzdy.Kod == "901" ? x.Hodiny : 0),
                        HodinyNaMaterske = zs.Sum(x => x.DruhMzdy.Kod == "912" ? x.Hodiny : 0),
                        DnyNaRodicovske = zs.Max(x => x.DruhMzdy.Kod == "924" ? x.Dny : 0)
                    };
            else
                Dny = MzdoveSlozky.AsQueryable();

            // Only the first non-empty group is read further down, whatever its ZamOid, so rows
            // passed in for several employees are not told apart.
            var DenyList = Dny.ToList().GroupBy(x => x.ZamOid).ToList();
            // The year's monthly records, months 1 to 12, are copied into plain MesicniUdaj
            // objects and grouped by employee number. Later lookups take the first record in each
            // group's order.
            var MesicniUdajeRPLM = Zamc.MesicniUdaje.Where(x => x.Rok == Rok && x.Mesic <= 12).Select(mu => new MesicniUdaj() { ZamCislo = mu.Zamestnanec.OsobniCislo, mesic = mu.Mesic, pracovniDny = mu.PracovniDny, pracovniHodiny = mu.PracovniHodiny, denniUvazek = mu.DenniUvazek, tydenniUvazek = mu.TydenniUvazek }).ToList().GroupBy(x => x.ZamCislo).ToList();
            ZamestnanecRok ZamestnanecRok = Zamc.RocniUdaje.Where(x => x.Rok == Rok).FirstOrDefault();



            // RocniUdajKzobrazovani collects the yearly leave figures. Without a yearly record it
            // keeps its initial values, so the weeks of leave and the carried-over hours are not
            // loaded.
            RocniUdaj RocniUdajKzobrazovani = new RocniUdaj();
            if (ZamestnanecRok != null) {
                RocniUdajKzobrazovani.ZamCislo = ZamestnanecRok.Zamestnanec.OsobniCislo;
                RocniUdajKzobrazovani.dovolenaPrevodHodin = ZamestnanecRok.DovolenaPrevodHodin;
                RocniUdajKzobrazovani.dovolenaNarokHodin = ZamestnanecRok.DovolenaNarokHodin;
                RocniUdajKzobrazovani.dovolenaNarokDny = ZamestnanecRok.DovolenaNarokDny;
                RocniUdajKzobrazovani.dovolenaNarokTydny = ZamestnanecRok.DovolenaTydny;
            }
            IQueryable<TridaProCerpaniDovolene> CerpaniDovolenych_ = null;
            // Drawn leave is every wage item in Rok up to Mesic whose wage type is not marked
            // Není_dovolená, summed into days and hours per employee.
            if (CerpaniDovolenych == null) {
                CerpaniDovolenych_ =
                    from ms in new XPQuery<MzdovaSlozka>(Zamc.Session)
                    where ms.SkupinaDokladu.Zamestnanec == Zamc
                    && ms.DruhMzdy.CerpaniDovolene != CerpaniDovoleneEnum.Není_dovolená
                    && ms.SkupinaDokladu.Doklad.Rok == Rok
                    && ms.SkupinaDokladu.Doklad.Mesic <= Mesic
                    group ms by new { ms.SkupinaDokladu.Zamestnanec.OsobniCislo } into zs
                    select new TridaProCerpaniDovolene() {
                        ZamCislo = zs.Key.OsobniCislo,
                        CerpaneDny = zs.Sum(x => x.Dny),
                        CerpaneHodiny = zs.Sum(x => x.Hodiny)
                    };
            } else CerpaniDovolenych_ = CerpaniDovolenych.AsQueryable();

            var DovolenaCerpaniEdit = CerpaniDovolenych_.ToList();
            // Only this employee's row is used. An empty list, or no matching row, leaves the
            // drawn leave at 0 or at its initial value.
            if (DovolenaCerpaniEdit.Any()) {
                var zamcl = DovolenaCerpaniEdit.Where(x => x.ZamCislo == Zamc.OsobniCislo).FirstOrDefault();
                RocniUdajKzobrazovani.dovolenaCerpaniDny = zamcl != null ? zamcl.CerpaneDny : 0;
                RocniUdajKzobrazovani.dovolenaCerpaniHodin = zamcl != null ? zamcl.CerpaneHodiny : 0;
            }

            // The sickness records cover the ones that touch Rok: started in Rok, started earlier
            // and still open with no DatumPrubeh, or started earlier and ending in Rok. Records
            // with benefit type 3 are left out. The query only runs at the ToList further down,
            // and only for PRP.
            var StaraMaterska =
                             from ms in new XPQuery<ZamestnanecNemocenska>(Zamc.Session)
                             where ms.Zamestnanec == Zamc &&
                             (
                                ms.Datum.Year == Rok ||
                                (ms.DatumDo == null && ms.Datum.Year < Rok && ms.DatumPrubeh == null) ||
                                (ms.Datum.Year < Rok && ms.DatumDo.Value.Year == Rok)
                             ) && (int)ms.DruhDavky != 3
                             select ms;


            // With no yearly record dovolenaNarokTydny stays 0, so the weeks of leave are 0.
            MujZamc.PocetTydnuDovolene = (int)RocniUdajKzobrazovani.dovolenaNarokTydny;
            var Nalezeno = DenyList.Where(x => x.Count() > 0).FirstOrDefault();
            if (Nalezeno != null) {
                foreach (var ms in Nalezeno.ToList()) {
                    // In the start month of the start year, the days are counted with PD_Svátky
                    // from the start date to the month's end and multiplied by the first monthly
                    // record's daily hours. The next block overwrites the worked days and hours
                    // for any month within the period, so mostly pracovniHodiny survives from
                    // here.
                    if (MesicPoslednihoUvazku == ms.Mesic && RokPoslednihoUvazku == Rok) {
                        decimal DnyVMesici = DejDnyVObdobi(Zamc.DatumNastupu, new DateTime(RokPoslednihoUvazku, MesicPoslednihoUvazku, DateTime.DaysInMonth(RokPoslednihoUvazku, MesicPoslednihoUvazku)), KtereDnyEnum.PD_Svátky);
                        decimal denniUvazekvmesici = MesicniUdajeRPLM.Where(x => x.Key == ms.ZamOid).FirstOrDefault().Select(x => x.denniUvazek).FirstOrDefault();
                        decimal HodinyVMesici = DnyVMesici * denniUvazekvmesici;
                        MujZamc.MesicniUdaje[ms.Mesic - 1].odpracovaneDny = DnyVMesici;
                        MujZamc.MesicniUdaje[ms.Mesic - 1].odpracovaneHodiny = HodinyVMesici;
                        MujZamc.MesicniUdaje[ms.Mesic - 1].pracovniHodiny = HodinyVMesici;
                        MujZamc.MesicniUdaje[ms.Mesic - 1].ZamCislo = ms.ZamOid;
                        if (HodinyVMesici > 0)
                            MujZamc.MesicniUdaje[ms.Mesic - 1].mesic = ms.Mesic;
                    }

                    // Months after the end of the period are skipped, which also keeps the index
                    // within the slots. A slot gets its mesic only when it has hours, and later
                    // steps treat mesic > 0 as a filled month.
                    if (ms.Mesic <= DovNaRok) {
                        MujZamc.MesicniUdaje[ms.Mesic - 1].odpracovaneDny = ms.OdpracovaneDny;
                        MujZamc.MesicniUdaje[ms.Mesic - 1].odpracovaneHodiny = ms.OdpracovaneHodiny;
                        MujZamc.MesicniUdaje[ms.Mesic - 1].ZamCislo = ms.ZamOid;
                        MujZamc.MesicniUdaje[ms.Mesic - 1].neomluveneHodiny = ms.NeomluvenaAbsence;
                        MujZamc.MesicniUdaje[ms.Mesic - 1].hodinyNaMaterske = ms.HodinyNaMaterske;
                        MujZamc.MesicniUdaje[ms.Mesic - 1].dnyNaRodicovske = ms.DnyNaRodicovske;
                        if (ms.OdpracovaneHodiny > 0)
                            MujZamc.MesicniUdaje[ms.Mesic - 1].mesic = ms.Mesic;
                    }
                }
            }
            if (Zamc.VydelecnaCinnost.Kod == "PRP") {
                var DenyListMU = MesicniUdajeRPLM.Where(mu => mu.FirstOrDefault().mesic <= MesNar).FirstOrDefault();

                // When the month in MesNar has no worked hours yet, it is filled as if worked. The
                // days run from the start date, if the employee started that month, or else from
                // the 1st, to the month's end. Hours are days × weekly hours / 5: for example, 20
                // days at 40 hours a week give 160.
                if (MesNar <= DovNaRok && MujZamc.MesicniUdaje[MesNar - 1].odpracovaneHodiny == 0) {
                    decimal DenniUvazekVMesici = DenyListMU == null ? 0 : DenyListMU.Select(x => x.denniUvazek).FirstOrDefault();

                    DateTime hlp, hlp2;
                    DateTime datDo;
                    hlp = new DateTime(Rok, MesNar, DateTime.DaysInMonth(Rok, MesNar));
                    hlp2 = new DateTime(Rok, DovNaRok, DateTime.DaysInMonth(Rok, DovNaRok));
                    if (Zamc.DatumNastupu.Year == Rok && Zamc.DatumNastupu.Month == MesNar) {
                        datDo = Zamc.DatumNastupu;
                    } else
                        datDo = new DateTime(Rok, MesNar, 1);

                    decimal tps;
                    // The weekly hours come from the first monthly record of this employee, or 0
                    // if there is none.
                    var mrplm = MesicniUdajeRPLM.Where(x => x.Key == Zamc.OsobniCislo).FirstOrDefault();
                    if (mrplm == null)
                        tps = 0;
                    else
                        tps = mrplm.Select(x => x.tydenniUvazek).FirstOrDefault();

                    MujZamc.MesicniUdaje[MesNar - 1].odpracovaneDny = DejDnyVObdobi(datDo, hlp2 < hlp ? hlp2 : hlp, KtereDnyEnum.PD_Svátky);
                    MujZamc.MesicniUdaje[MesNar - 1].odpracovaneHodiny = MujZamc.MesicniUdaje[MesNar - 1].odpracovaneDny * (tps / 5);
                    MujZamc.MesicniUdaje[MesNar - 1].mesic = MesNar;
                }

                // The monthly records up to Mesic are flattened and taken in month order, so each
                // slot gets its weekly hours and planned hours from its own record.
                var ListDejCiSi = MesicniUdajeRPLM.SelectMany(mu => mu).Where(mu => mu.mesic <= Mesic);

                IOrderedEnumerable<MesicniUdaj> DoplnujChybejiciTydenniUvazky = null;
                if (ListDejCiSi != null) {
                    DoplnujChybejiciTydenniUvazky =
                        ListDejCiSi.Where(mu => mu.mesic > 0).OrderBy(x => x.mesic);
                }

                if (DoplnujChybejiciTydenniUvazky != null) {
                    foreach (var mu in DoplnujChybejiciTydenniUvazky) {
                        if (mu.mesic >= MesicZacatku) {
                            if (mu.mesic <= MujZamc.MesicniUdaje.Count) {
                                MujZamc.MesicniUdaje[mu.mesic - 1].tydenniUvazek = mu.tydenniUvazek;
                                // For the requested month in the start year, the planned hours are
                                // counted again from the start date. For example, 12 days at 40
                                // hours a week give 12 × 40 / 5 = 96.
                                if (mu.mesic == Mesic && RokPoslednihoUvazku == Rok) {
                                    decimal DnyVMesici = DejDnyVObdobi(Zamc.DatumNastupu, new DateTime(RokPoslednihoUvazku, MesicPoslednihoUvazku, DateTime.DaysInMonth(RokPoslednihoUvazku, MesicPoslednihoUvazku)), KtereDnyEnum.PD_Svátky);
                                    MujZamc.MesicniUdaje[mu.mesic - 1].pracovniHodiny = (DnyVMesici * mu.tydenniUvazek) / 5;
                                    MujZamc.MesicniUdaje[mu.mesic - 1].ZamCislo = mu.ZamCislo;
                                } else {
                                    MujZamc.MesicniUdaje[mu.mesic - 1].pracovniHodiny = mu.pracovniHodiny;
                                    MujZamc.MesicniUdaje[mu.mesic - 1].ZamCislo = mu.ZamCislo;
                                }
                            }
                        } else {
                            MujZamc.MesicniUdaje[MesicZacatku - 1].mesic = MesicZacatku - 1;
                            MujZamc.MesicniUdaje[MesicZacatku - 1].denniUvazek = mu.denniUvazek;
                            MujZamc.MesicniUdaje[MesicZacatku - 1].tydenniUvazek = mu.tydenniUvazek;
                            MujZamc.MesicniUdaje[MesicZacatku - 1].odpracovaneDny = DejDnyVObdobi(Zamc.DatumNastupu, new DateTime(Zamc.DatumNastupu.Year, Zamc.DatumNastupu.Month, DateTime.DaysInMonth(Zamc.DatumNastupu.Year, Zamc.DatumNastupu.Month)), KtereDnyEnum.PD_Svátky);
                            MujZamc.MesicniUdaje[MesicZacatku - 1].odpracovaneHodiny = MujZamc.MesicniUdaje[MesicZacatku - 1].odpracovaneDny * mu.denniUvazek;
                            MujZamc.MesicniUdaje[MesicZacatku - 1].pracovniDny = DejDnyVObdobi(Zamc.DatumNastupu, new DateTime(Zamc.DatumNastupu.Year, Zamc.DatumNastupu.Month, DateTime.DaysInMonth(Zamc.DatumNastupu.Year, Zamc.DatumNastupu.Month)), KtereDnyEnum.PD_Svátky);
                            MujZamc.MesicniUdaje[MesicZacatku - 1].pracovniHodiny = MujZamc.MesicniUdaje[MesicZacatku - 1].pracovniDny * mu.denniUvazek;
                        }
                    }
                }
            }

            // Months after MesNar, up to the end of the period, are projected using the hours of
            // the last filled slot. The days run from the 1st to the month's end, or to the end
            // day in the last month.
            if (Zamc.VydelecnaCinnost.Kod == "PRP" && MesicZacatku > 0) {
                decimal ZaDatumPlatnostiDenniUvazek = 0, ZaDatumPlatnostiTydenniUvazek = 0;
                var DoplnZDatumPlatnostiDenniUvazek = MujZamc.MesicniUdaje.Where(x => x.mesic > 0).Select(x => x).ToList().LastOrDefault();
                if (DoplnZDatumPlatnostiDenniUvazek != null)
                    ZaDatumPlatnostiDenniUvazek = DoplnZDatumPlatnostiDenniUvazek.denniUvazek;
                var DoplnZDatumPlatnostiTydenniUvazek = MujZamc.MesicniUdaje.Where(x => x.mesic > 0).Select(x => x).ToList().LastOrDefault();
                if (DoplnZDatumPlatnostiTydenniUvazek != null)
                    ZaDatumPlatnostiTydenniUvazek = DoplnZDatumPlatnostiTydenniUvazek.tydenniUvazek;
                for (var k = MesNar + 1; k <= DovNaRok; k++) {

                    // From month MesicNovehoTydennihoUvazku − 1 onward, the new hours replace the
                    // old ones and stay in place. For example, 7 switches from month 6.
                    if (MesicNovehoTydennihoUvazku > 0)
                        if (k >= MesicNovehoTydennihoUvazku - 1) {
                            ZaDatumPlatnostiTydenniUvazek = NovyTydenniUvazek;
                            ZaDatumPlatnostiDenniUvazek = NovyDenniUvazek;
                        }
                    MujZamc.MesicniUdaje[k - 1].pracovniDny = DejDnyVObdobi(new DateTime(Rok, k, 1), new DateTime(Rok, k, k == DovNaRok ? DovKesici : DateTime.DaysInMonth(Rok, k)), KtereDnyEnum.PD_Svátky);
                    // Planned hours use the daily hours and worked hours use weekly hours / 5. For
                    // example, 21 days at 8 hours a day and 40 a week give 168 for both.
                    MujZamc.MesicniUdaje[k - 1].pracovniHodiny = MujZamc.MesicniUdaje[k - 1].pracovniDny * ZaDatumPlatnostiDenniUvazek;
                    MujZamc.MesicniUdaje[k - 1].mesic = k;
                    MujZamc.MesicniUdaje[k - 1].odpracovaneDny = DejDnyVObdobi(new DateTime(Rok, k, 1), new DateTime(Rok, k, k == DovNaRok ? DovKesici : DateTime.DaysInMonth(Rok, k)), KtereDnyEnum.PD_Svátky);
                    MujZamc.MesicniUdaje[k - 1].odpracovaneHodiny = MujZamc.MesicniUdaje[k - 1].odpracovaneDny * (ZaDatumPlatnostiTydenniUvazek / 5);
                    MujZamc.MesicniUdaje[k - 1].tydenniUvazek = ZaDatumPlatnostiTydenniUvazek;
                    MujZamc.MesicniUdaje[k - 1].denniUvazek = ZaDatumPlatnostiDenniUvazek;
                }
            }
            // The average weekly hours are weighted by the days in each span. For example, 100
            // days at 40 and 50 days at 20 give (4000 + 1000) / 150 = 33.33. If the spans hold no
            // days, the decimal division throws DivideByZeroException.
            var ListDejCiSi2 = DejObdobiTydennichUvazku(MujZamc, new DateTime(Rok, MesicZacatku, DenVypovedi), new DateTime(Rok, DovNaRok, DovKesici));
            decimal soucettydu = 0, pocettydu = 0;
            foreach (var udaj in ListDejCiSi2) {
                soucettydu += (udaj.PocetDniObdobi * udaj.TydenniUvazekObdobi);
                pocettydu += udaj.PocetDniObdobi;
            }
            MujZamc.PrumernaDelkaTydenniPracovniDoby = Math.Round(soucettydu / pocettydu, 2);

            // The carried-over and drawn hours are stored twice. The result reads PrevodHodin and
            // CerpanaDovolena further down.
            MujZamc.RocniUdaje.dovolenaPrevodHodin = RocniUdajKzobrazovani.dovolenaPrevodHodin;
            MujZamc.RocniUdaje.dovolenaCerpaniHodin = RocniUdajKzobrazovani.dovolenaCerpaniHodin;
            MujZamc.RocniUdaje.dovolenaCerpaniDny = RocniUdajKzobrazovani.dovolenaCerpaniDny;

            MujZamc.PrevodHodin = RocniUdajKzobrazovani.dovolenaPrevodHodin;
            MujZamc.CerpanaDovolena = RocniUdajKzobrazovani.dovolenaCerpaniHodin;
            if (Zamc.VydelecnaCinnost.Kod == "PRP") {
                // The query is already limited to this employee, so at most one group exists. Each
                // of its sickness records is applied to MujZamc by UrciDnyVNeschopnosti before the
                // months are levelled.
                var staraMaterska = StaraMaterska.ToList().GroupBy(x => x.Zamestnanec.OsobniCislo).FirstOrDefault();

                if (staraMaterska != null) {
                    foreach (var vn in staraMaterska.ToList()) {
                        UrciDnyVNeschopnosti(vn, MujZamc, Rok);
                    }
                }
                // carka carries hours between months that have planned hours. Surplus hours are
                // capped and carried forward, a short month takes from the carry, and a shortfall
                // in any slot but the last is carried as a negative number. For example, at 160
                // planned: Jan 170 → 160, carry 10; Feb 150 → 160, carry 0; Mar 140 → 160, carry
                // −20; Apr 180 → 160, carry 0.
                decimal carka = 0;
                foreach (var mudaj in MujZamc.MesicniUdaje) {
                    //10.7 resení prevodu hodin přes celej rok
                    if (mudaj.pracovniHodiny > 0) {
                        if ((mudaj.odpracovaneHodiny != mudaj.pracovniHodiny)) {
                            if (mudaj.pracovniHodiny > 0 && mudaj.odpracovaneHodiny > mudaj.pracovniHodiny) {
                                //Přesmyčka hodin
                                carka += mudaj.odpracovaneHodiny - mudaj.pracovniHodiny;
                                mudaj.odpracovaneHodiny = mudaj.pracovniHodiny;
                            }
                            if (mudaj.pracovniHodiny > 0 && mudaj.odpracovaneHodiny < mudaj.pracovniHodiny) {
                                if (carka > 0) {
                                    mudaj.odpracovaneHodiny += carka;
                                    if ((mudaj.odpracovaneHodiny != mudaj.pracovniHodiny)) {
                                        if ((mudaj.odpracovaneHodiny > mudaj.pracovniHodiny)) {
                                            carka = mudaj.odpracovaneHodiny - mudaj.pracovniHodiny;
                                            mudaj.odpracovaneHodiny = mudaj.pracovniHodiny;
                                        } else if (mudaj != MujZamc.MesicniUdaje.LastOrDefault()) {
                                            carka = mudaj.odpracovaneHodiny - mudaj.pracovniHodiny;
                                            mudaj.odpracovaneHodiny = mudaj.pracovniHodiny;
                                        }

                                    } else
                                        carka = 0;
                                } else if (mudaj != MujZamc.MesicniUdaje.LastOrDefault()) {
                                    carka = mudaj.odpracovaneHodiny - mudaj.pracovniHodiny;
                                    mudaj.odpracovaneHodiny = mudaj.pracovniHodiny;
                                }
                            }
                        }
                    }
                }
                // The sickness reduction is computed from the months after levelling.
                MujZamc.KraceniDovoleneZaNemoc = DejKraceniDovoleneZaNemoc(MujZamc);
            }
            // PRP goes through Vypocet; DPP and DPČ go through VypocetDPPDPC. For any other code,
            // neither runs, so NarokNaDovolenou and KraceniDovoleneZaNemoc keep MujZamc's initial
            // values.
            if (Zamc.VydelecnaCinnost.Kod == "PRP") {
                Vypocet(MujZamc);
            } else if (Zamc.VydelecnaCinnost.Kod == "DPP" || Zamc.VydelecnaCinnost.Kod == "DPČ") {
                var DennikRady =
                    from ms in new XPQuery<MzdovaSlozka>(Zamc.Session)
                    where ms.SkupinaDokladu.Zamestnanec == Zamc
                    && ms.SkupinaDokladu.Doklad.Rok == Rok
                    && ms.DruhMzdy.PracovniDny == true
                    group ms by new { ms.SkupinaDokladu.Zamestnanec.OsobniCislo } into zs
                    select new {
                        // Over the year's wage items that count working days, the drawn hours are
                        // every hour not marked Není_dovolená. The paid-out hours are those marked
                        // Proplacená_dovolená.
                        CerpaneHodiny = zs.Sum(x => x.DruhMzdy.CerpaniDovolene != CerpaniDovoleneEnum.Není_dovolená ? x.Hodiny : 0),
                        ProplaceneHodiny = zs.Sum(x => x.DruhMzdy.CerpaniDovolene == CerpaniDovoleneEnum.Proplacená_dovolená ? x.Hodiny : 0),
                    };
                
                var DejDni = DennikRady.ToList().FirstOrDefault();
                decimal pocetCerpanychHodin = DejDni != null ? DejDni.CerpaneHodiny : 0;
                decimal pocetProplacenychHodin = DejDni != null ? DejDni.ProplaceneHodiny : 0;
                DateTime? datpredDovolenou, datpredDovolenou1;
                datpredDovolenou = new DateTime(Rok, 12, 31);
                datpredDovolenou1 = new DateTime(Rok, 1, 1);
                if (Zamc.DatumNastupu.Year == Rok)
                    datpredDovolenou1 = Zamc.DatumNastupu;

                // The period runs from 1 January, or from the start date within Rok, to 31
                // December or to DatumUkonceni, whatever year DatumUkonceni falls in.
                if (Zamc.DatumUkonceni != null)
                    if (Zamc.DatumUkonceni != DateTime.MinValue)
                        datpredDovolenou = Zamc.DatumUkonceni;
                // The span is counted in whole days. For example, a start on 10 December gives 21
                // days, which is under 28, so the entitlement is 0.
                if ((datpredDovolenou - datpredDovolenou1).Value.Days >= 28) {
                    VypocetDPPDPC(MujZamc, pocetProplacenychHodin, pocetCerpanychHodin);
                } else
                    MujZamc.NarokNaDovolenou = 0;
            }
            DovolenaNarok = MujZamc.NarokNaDovolenou;

            Navrat.ZamOid = Zamc.OsobniCislo;
            Navrat.DovolenaKeDni = DovolenaNarok;
            // The daily hours come from the last monthly record in collection order, not just from
            // Rok. KeDni is the computed end of the period.
            Navrat.DenniUvazek = Zamc.MesicniUdaje.LastOrDefault() == null ? 0 : Zamc.MesicniUdaje.LastOrDefault().DenniUvazek;
            Navrat.KraceniZaNemoc = MujZamc.KraceniDovoleneZaNemoc;
            Navrat.PrevodDovolene = MujZamc.PrevodHodin;
            Navrat.CerpaniDovolene = MujZamc.CerpanaDovolena;
            Navrat.KeDni = new DateTime(Rok, DovNaRok, DovKesici);
            return Navrat;
        }

    }

}
