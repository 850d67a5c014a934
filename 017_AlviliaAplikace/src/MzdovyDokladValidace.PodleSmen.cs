/*
 * Builds the day-by-day groups of a payroll document from an employee's shifts for the document's
 * month. It first checks that the document is editable and that the employee has monthly data, and
 * it looks up forms by code. It then fills an array with one entry per calendar day in passes:
 * shifts, then ZamestnanecNemocenska records, then StatniSvatek dates, then ZamestnanecDovolena
 * records. Later passes override or skip earlier codes, so their order decides each day's result.
 * Last, it adds one SkupinaMzdovehoDokladu per day, whose form follows the day's final code.
 * Changed events on doklad.Skupiny stay suspended while the groups are added.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.ComponentModel;
using System.Linq;

namespace Alvilia.Aplikace {
    public partial class MzdovyDokladValidace : DokladValidace<MzdovyDoklad> {
        /// <summary>
        /// Failures are reported through chyba, and the method returns before changing anything. On
        /// success chyba is left untouched.
        /// </summary>
        public virtual void NactiZakladniMzduPodleSmen(MzdovyDoklad doklad, Zamestnanec zamestnanec, ref string chyba) {
            if (doklad.DatovyProstor.ReadOnly) {
                chyba = "Doklad není ve stavu editace";
                return;
            }

            // Loads the employee again in the document's own session, so the objects assigned
            // below share one session.
            var zam = doklad.Session.GetObjectByKey<Zamestnanec>(zamestnanec.Oid);
            if (zam.AktualniMesicniUdaje == null) {
                chyba = "Chybí mzdové údaje zaměstnance";
                return;
            }

            // Both early returns happen before this call, so SuspendChangedEvents is always paired
            // with the ResumeChangedEvents at the end.
            doklad.Skupiny.SuspendChangedEvents();

            doklad.Zamestnanec = zam;
            var formulare = new UniqueCaseInsensitiveIndex<MzdovyFormular>(
                doklad.Session,
                x => x.Kod); // index formulářů

            // Each form prefers its first code and falls back to the second. A form stays null if
            // neither code exists, and its days then get a null Formular.
            var formHpp = formulare.Find("H_S") ?? formulare.Find("H");
            var formDpp = formulare.Find("D_S") ?? formulare.Find("D");
            var formNem = formulare.Find("N");
            var formDpc = formulare.Find("M_S") ?? formulare.Find("M");
            var formSvatek = formulare.Find("S");
            var formPrace = formulare.Find("PK") ?? formulare.Find("KD");
            var formDohoda = formulare.Find("DO");

            MzdovyFormular hlavniFormular = null;
            // Main form rule: a VydelecnaCinnost with code "DPP" takes formDohoda. Otherwise a
            // MesicniMzda above zero takes formDpc, and anything else takes formHpp. For example,
            // a code other than "DPP" with MesicniMzda 0 gives formHpp.
            if (zam.VydelecnaCinnost.Kod == "DPP") {
                hlavniFormular = formDohoda;
            } else if (zam.AktualniMesicniUdaje.MesicniMzda > 0) {
                hlavniFormular = formDpc;
            } else {
                hlavniFormular = formHpp;
            }

            // datumOd is the first day of the month and datumDo is the last. A 30-day month gives
            // dny 30 entries.
            var datumOd = new DateTime(doklad.Rok, doklad.Mesic, 1);
            var datumDo = datumOd.AddMonths(1).AddDays(-1);
            SkupinaMzdovehoDokladu skupina = null;

            // pomocné pole pro snažší sestavení mzdové sichtovnice
            var dny = new DenSichtovnice[(datumDo - datumOd).Days + 1];
            for (int i = 0; i < dny.Length; i++) {
                dny[i] = new DenSichtovnice();
                dny[i].Datum = datumOd.AddDays(i);
            }

            // projedu smeny a dám je pro výpočet do pole
            foreach (var smena in zam.Osoba.Smeny.Where(x => x.ZakladniDobaOd >= datumOd && x.ZakladniDobaOd < datumDo.AddDays(1)).OrderBy(x => x.ZakladniDobaOd)) {
                // Shifts are filtered on start time with an upper bound of datumDo plus one day,
                // so a shift that starts late on the last day still counts. They are sorted by
                // start, so when two shifts fall on one day, the later one sets the code and
                // Smena.
                var datum = smena.ZakladniDobaOd.Date;
                var den = dny.First(x => x.Datum == datum);
                if (den != null) {
                    if (smena.DruhSmeny?.JePracovni == true)
                        den.Kod = "H";
                    else
                        den.Kod = "V";
                    den.Smena = smena;
                } else {
                    throw new Exception("Neočekávaná chyba");
                }
            }

            // nemoci
            foreach (var nem in doklad.Session.Query<ZamestnanecNemocenska>()
                .Where(x => x.Datum <= datumDo && (x.DatumDo >= datumOd || x.DatumDo == null) && x.Zamestnanec.Oid == zamestnanec.Oid)) {
                // The range is clipped to the month. An open DatumDo counts as lasting to month
                // end.
                var from = nem.Datum;
                if (from < datumOd)
                    from = datumOd;
                var to = nem.DatumDo ?? datumDo;
                if (to > datumDo)
                    to = datumDo;

                from = from.Date;
                to = to.Date;
                for (var datum = from; datum <= to; datum = datum.AddDays(1)) {
                    var den = dny.First(x => x.Datum.Date == datum);
                    if (den != null) {
                        den.Kod = "N";
                        den.Nemocenska = nem;
                    } else {
                        throw new Exception("Neočekávaná chyba");
                    }
                }
            }

            // svátke
            var svatky = doklad.Session.Query<StatniSvatek>()
                .Where(x => x.Datum >= datumOd && x.Datum <= datumDo)
                .Select(x => x.Datum).ToArray();
            // Only days marked "H" become "S". Days marked "V", "N" or left empty keep their code.
            foreach (var dateSvatek in svatky) {
                var den = dny.First(x => x.Datum == dateSvatek);
                if (den != null) {
                    if (den.Kod == "H")
                        den.Kod = "S";
                } else {
                    throw new Exception("Neočekávaná chyba");
                }
            }

            // dovolené
            foreach (var dov in doklad.Session.Query<ZamestnanecDovolena>()
                .Where(x => x.DatumOd <= datumDo && x.DatumDo >= datumOd && x.Zamestnanec.Oid == zamestnanec.Oid)
                .OrderBy(x => x.DatumOd)) {
                var from = dov.DatumOd.Date;
                if (from < datumOd)
                    from = datumOd;
                var to = dov.DatumDo.Date;
                if (to > datumDo)
                    to = datumDo;

                for (var datum = from; datum <= to; datum = datum.AddDays(1)) {
                    var den = dny.First(x => x.Datum == datum);
                    if (den != null) {
                        // Only empty days or "H" days become "D". Days already set to "N", "S" or
                        // "V" by earlier passes keep their code and get no Dovolena.
                        if (string.IsNullOrWhiteSpace(den.Kod) || den.Kod == "H") {
                            den.Kod = "D";
                            den.Dovolena = dov;
                        }
                    } else {
                        throw new Exception("Neočekávaná chyba");
                    }
                }
            }

            // a teď zápis do dokladu
            foreach (var den in dny) {
                // One group is added per calendar day, including days with no shift, which keep an
                // empty code and get no form.
                skupina = new SkupinaMzdovehoDokladu(doklad.Session);
                doklad.Skupiny.Add(skupina);
                skupina.Zamestnanec = zam;
                skupina.DatumOD = den.Datum;
                skupina.DatumDO = den.Datum;
                skupina.Smena = den.Smena;

                if (den.Kod == "H") {
                    skupina.Formular = hlavniFormular;
                    if (den.Smena?.DruhSmeny is DruhSmeny smena) {

                        decimal hodinyNocni = 0;

                        // The weekday selects which shift length goes to row 4. Saturday uses the
                        // whole Delka, Friday uses DelkaPoPulnoci and Sunday uses
                        // DelkaPredPulnoci. Any other weekday leaves zero, and row 4 is not
                        // touched.
                        if (den.Datum.DayOfWeek == DayOfWeek.Saturday)
                            hodinyNocni = smena.Delka;
                        if (den.Datum.DayOfWeek == DayOfWeek.Friday)
                            hodinyNocni = smena.DelkaPoPulnoci;
                        if (den.Datum.DayOfWeek == DayOfWeek.Sunday)
                            hodinyNocni = smena.DelkaPredPulnoci;

                        if (hodinyNocni > 0) {
                            var rad = skupina.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 4);
                            if (rad != null) {
                                rad.Hodiny = hodinyNocni;
                            }
                        }

                        // no pokud má noční směnu, asi má být odpracována
                        // podle nastavení ve směně
                        if (smena.DelkaNocni > 0) {
                            // Row 2 gets DelkaNocni on any weekday if the group has a row numbered
                            // 2.
                            var rad = skupina.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 2);
                            if (rad != null) {
                                rad.Hodiny = smena.DelkaNocni;
                            }
                        }
                    }
                }

                // Each day has a single code, so at most one of these branches runs.
                if (den.Kod == "D") {
                    skupina.Formular = formDpp;
                    skupina.Dovolena = den.Dovolena;
                }
                if (den.Kod == "N") {
                    skupina.Formular = formNem;
                    skupina.Nemocenska = den.Nemocenska;
                }
                if (den.Kod == "S") {
                    skupina.Formular = formSvatek;
                }
                if (den.Kod == "V") {
                    skupina.Formular = formPrace;
                }
            }

            // Hides the wait form before resuming the collection's changed events.
            SupervisorCore.HideWaitForm();
            doklad.Skupiny.ResumeChangedEvents();
        }
    }
}
