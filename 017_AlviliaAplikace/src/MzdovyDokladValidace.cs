/*
 * Validates payroll documents through the OnChanged hook. When a new document loads, it fills in
 * the period and date from the current payroll closing; when a document becomes editable, it picks
 * the wage parameters. On save it runs a chain of checks that either inform the user through
 * dialogs or ask whether to continue, and an answer of No writes a message into e.Error. The
 * checks cover working days, a 300-hour yearly total for wage kind "100", a 24-hour monthly
 * threshold, a 138-hour limit, the vacation balance of employees leaving that month, and the split
 * of non-cash benefits into exempt and over-limit lines. Changing the employee on a new document
 * warns about an existing document in the same month.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using static Alvilia.Aplikace.SupervisorKlasikCore;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Validační třída
    /// </summary>
    [AXProxy(typeof(MzdovyDoklad))]
    public partial class MzdovyDokladValidace : DokladValidace<MzdovyDoklad>
    {
        /// <summary>
        /// True only while ZpracujNepenezniBenefit rewrites benefit lines. While it is set, the
        /// Save branch skips benefit processing, so line edits made during a split cannot start
        /// another split.
        /// </summary>
        private bool probihaRozdeleniNepenBenefitu = false;
        /// <summary>
        /// When true, the warning about an existing document for the same employee and month is not
        /// shown after the employee changes.
        /// </summary>
        public bool nehlasitDuplicitniDoklad = false;
        public List<ZamestnanecDovolena> NacteneDovolene = new List<ZamestnanecDovolena>();
        /// <summary>
        /// Extends the base list of validated properties with the Zamestnanec property.
        /// </summary>
        public override Collection<String> PropertiesToValidate
        {
            get
            {
                Collection<String> properties = base.PropertiesToValidate;
                properties.Add("Zamestnanec");
                return properties;
            }
        }
        public MzdovyDokladValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }
        public override void OnChanged(MzdovyDoklad data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            //Datum
            if (e.Reason == IAXObjectChangedReasonEnum.Loading)
            {
                SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezdReset();
                UzaverkaMezd uzaverka = UzaverkaMezd.AktualniUzaverka;
                if (data.IsNew)
                {
                    if (uzaverka != null)
                    {
                        data.Rok = uzaverka.Rok;
                        data.Mesic = uzaverka.Mesic;
                        // The date is the last day of the closing month. For example, Rok 2024 and
                        // Mesic 2 give 1.2.2024, plus one month is 1.3.2024, minus one day is
                        // 29.2.2024.
                        data.Datum = new DateTime(data.Rok, data.Mesic, 1).AddMonths(1).AddDays(-1);
                    }
                }
                else
                {
                    // Only documents that already exist recompute their summary on load; new ones
                    // have no lines yet to sum.
                    data.AktualizujSumarDM();
                }
            }
            if (e.BecomeEditable)
            {
                // Takes the latest parameter row of the same year whose month is not after the
                // document month. With rows for months 1 and 7, month 9 picks 7 and month 5 picks
                // 1. If no row qualifies, the result is null. ZpracujNepenezniBenefity repeats
                // this lookup when MzdoveParametry is null.
                data.MzdoveParametry = data.Session.Query<MzdoveParametry>().Where(x => x.Rok == data.Rok && x.Mesic <= data.Mesic).OrderByDescending(x => x.Mesic).FirstOrDefault();
            } 



            //Ukládání
            if (e.Reason == IAXObjectChangedReasonEnum.Save)
            {
                // Each check below that fails, or that the user declines, overwrites e.Error. When
                // several fail, only the last message remains, and the benefit step runs last.
                e.Error = "";
                // Nesouhlasí vykázané pracovní dny
                if (!data.JeZuctovan && data.ZamestnanecMesic != null && data.DnyPracovni > 0 && data.DnyPracovni != data.ZamestnanecMesic.PracovniDny && data.Zamestnanec.VydelecnaCinnost.Kod == "PRP" && !data.OtevrenJenKZuctovani)
                {
                    // The question is asked only for an unsettled document not opened just for
                    // settlement, with a month record, positive working days that differ from
                    // ZamestnanecMesic.PracovniDny, and an employment activity code of "PRP".
                    // Answering No fails the save.
                    if (SupervisorCore.ShowDialogMessage("Nesouhlasí vykázané pracovní dny. Přesto uložit doklad?", "", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.None) == SupervisorCore.AXDialogResultEnum.No)
                    {
                        e.Error = "Nesouhlasí vykázané pracovní dny.";
                    }
                }

                // limit pro DPP 300 hodin
                if (!data.JeZuctovan && !data.OtevrenJenKZuctovani && data.Zamestnanec != null)
                {
                    // Adds up the year's hours of wage kind "100" from the employee's other
                    // documents; this document is excluded by Oid so its stored lines are not
                    // counted twice. The loop below then adds the current in-memory lines.
                    decimal pocetHodin = data.Session.Query<MzdovaSlozka>().Where(slozka => slozka.SkupinaDokladu.Doklad.Rok == data.Rok && slozka.SkupinaDokladu.Zamestnanec.Oid == data.Zamestnanec.Oid && slozka.DruhMzdy.Kod == "100" && slozka.SkupinaDokladu.Doklad.Oid != data.Oid).Sum(x => x.Hodiny);
                    foreach (SkupinaMzdovehoDokladu skupina in data.Skupiny)
                    {
                        foreach (MzdovaSlozka m in skupina.Radky.Where(x => x.DruhMzdy?.Kod == "100"))
                        {
                            pocetHodin += m.Hodiny;
                        }
                    }
                    // The limit is strict: exactly 300 hours passes without a dialog, while 300.5
                    // asks.
                    if (pocetHodin > 300)
                    {
                        if (SupervisorCore.ShowDialogMessage($"Překočen maximální počet hodin na DPP.{Environment.NewLine}Od 1.1. vykázáno {pocetHodin:f0} hodin.{Environment.NewLine}Přesto uložit doklad?", "", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.None) == SupervisorCore.AXDialogResultEnum.No)
                        {
                            e.Error = "Překročen maximální počet hodin DPP.";
                        }
                    }

                    // příspěvek zaměstnavatele na stáří
                    decimal pocetHodin2 = data.Session.Query<MzdovaSlozka>().Where(slozka => slozka.SkupinaDokladu.Doklad.Rok == data.Rok && slozka.SkupinaDokladu.Doklad.Mesic == data.Mesic && slozka.SkupinaDokladu.Zamestnanec.Oid == data.Zamestnanec.Oid && slozka.PraceVRizikovychProfesich == true && slozka.SkupinaDokladu.Doklad.Oid != data.Oid).Sum(x => x.Hodiny);
                    // Same pattern as the yearly total, but for the same month only and for lines
                    // flagged PraceVRizikovychProfesich: stored hours from other documents plus
                    // this document's current lines.
                    foreach (SkupinaMzdovehoDokladu skupina in data.Skupiny)
                    {
                        foreach (MzdovaSlozka m in skupina.Radky.Where(x => x.PraceVRizikovychProfesich))
                        {
                            pocetHodin2 += m.Hodiny;
                        }
                    }

                    // At 24 hours or more it only shows an information dialog; this check never
                    // sets e.Error.
                    if (pocetHodin2 >= 24)
                    {
                        SupervisorCore.ShowDialogMessage($"Zaměstnanec splnil podmínku pro povinný příspěvek zaměstnavatele na stáří.{Environment.NewLine}Vykázáno {pocetHodin2:f0} hodin.{Environment.NewLine}", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                    }

                    // limit pro slevu na SP
                    if (data.Zamestnanec != null && data.Zamestnanec.AktualniMesicniUdaje.SlevaSP5procent && data.Rok >= 2024)
                    {
                        // Counts hours of wage kinds "122" and "120" in this document only,
                        // without other documents. It runs only when the employee's current
                        // monthly data has SlevaSP5procent and the year is 2024 or later.
                        decimal odpracovaneHodinyZeslevy = 0;
                        foreach (var skupina in data.Skupiny)
                        {
                            foreach (var radek in skupina.Radky)
                            {
                                if (radek.DruhMzdy != null)
                                {
                                    if ((radek.DruhMzdy.Kod == "122" || radek.DruhMzdy.Kod == "120"))
                                    {
                                        odpracovaneHodinyZeslevy += radek.Hodiny;
                                    }
                                }
                            }
                        }

                        // For example, 140 hours asks the user, while 138 passes silently.
                        if (odpracovaneHodinyZeslevy > 138)
                        {
                            if (SupervisorCore.ShowDialogMessage(
                                $"Zaměstnanec {data.Zamestnanec.ThisString} překročil limit 138 hodin pro slevu na SP. " +
                                $"Odpracováno hodin: {odpracovaneHodinyZeslevy:F2}.{Environment.NewLine}" +
                                $"Přesto uložit doklad?",
                                "Limit pro slevu na SP překročen",
                                SupervisorCore.AXDialogButtons.YesNo,
                                SupervisorCore.AXDialogIcons.Warning) == SupervisorCore.AXDialogResultEnum.No)
                            {
                                // Pokud uživatel zvolí "Ne", nastaví se chyba a ukládání se zastaví
                                e.Error = "Limit pro slevu na SP překročen.";
                            }
                        }
                    }

                    // Kontrola čerpání dovolené u ukončených zaměstnanců
                    if (data.Zamestnanec != null && !data.JeZuctovan && !data.OtevrenJenKZuctovani)
                    {
                        // The vacation check runs only when the termination date falls in both the
                        // document's year and its month.
                        if (data.Zamestnanec.DatumUkonceni.HasValue)
                        {
                            if (data.Zamestnanec.DatumUkonceni.Value.Year == data.Rok)
                            {
                                if (data.Zamestnanec.DatumUkonceni.Value.Month == data.Mesic)
                                {
                                    // A positive result means hours still to be taken, zero means
                                    // all were used, and a negative result means leave was
                                    // overdrawn. These are messages only and never block saving.
                                    decimal result = OtestujZustatekDovolene(data);
                                    if (result > 0) { SupervisorCore.ShowDialogMessage($"Zaměstnanci chybí vyčerpat {result:F2} hodin dovolené.", "", SupervisorCore.AXDialogButtons.OK, null); }
                                    if (result == 0) { SupervisorCore.ShowDialogMessage($"Zaměstnanec má vyčerpanou celou dovolenou.", "", SupervisorCore.AXDialogButtons.OK, null); }
                                    if (result < 0) { SupervisorCore.ShowDialogMessage($"Zaměstnanec přečerpal dovolenou o {result:F2} hodin.", "", SupervisorCore.AXDialogButtons.OK, null); }
                                }
                            }
                        }
                    }

                    // Skipped while a split is in progress; otherwise a failure message replaces
                    // any earlier e.Error.
                    if (!probihaRozdeleniNepenBenefitu)
                    {
                        string chybaBenefity = null;
                        if (!ZpracujNepenezniBenefity(data, out chybaBenefity))
                        {
                            e.Error = chybaBenefity;
                        }
                    }
                }
            }

            //Upozornění - možná dupllicila
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && e.PropertyName == "Zamestnanec"
                && data.Zamestnanec != null && data.IsNew && !nehlasitDuplicitniDoklad)
            {
                //Kontrola duplicg
                MzdovyDoklad duplicita = data.Session.Query<MzdovyDoklad>().Where(x => x.Zamestnanec == data.Zamestnanec && x.Rok == data.Rok && x.Mesic == data.Mesic)
                    .FirstOrDefault<MzdovyDoklad>();
                // Only warns; creating the document continues either way.
                if (duplicita != null)
                {
                    SupervisorCore.ShowDialogMessage($"Pro zamestnance {data.Zamestnanec.ThisString} již v měsící {data.Mesic}/{data.Rok} existuje mzdový doklad {duplicita.ThisString}", "Možná duplicita",
                        SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
                }
            }
        }
        /// <summary>
        /// Uses the document's own parameters, falling back to the same lookup as when the document
        /// becomes editable. Without parameters it returns true and does no benefit handling. It
        /// then processes the leisure pair "213"/"214" and the health pair "215"/"216" in that
        /// order. The first failure stops processing and returns its message, so health benefits
        /// are left untouched when leisure fails.
        /// </summary>
        private bool ZpracujNepenezniBenefity(MzdovyDoklad doklad, out string chyba)
        {
            chyba = null;
            MzdoveParametry parametry = doklad.MzdoveParametry ?? doklad.Session.Query<MzdoveParametry>()
                .Where(x => x.Rok == doklad.Rok && x.Mesic <= doklad.Mesic)
                .OrderByDescending(x => x.Mesic)
                .FirstOrDefault();
            if (parametry == null)
            {
                return true;
            }

            if (!ZpracujNepenezniBenefit(doklad, "213", "214", "volnočasových", parametry.LimitVolnocasoveBenefity, out chyba))
            {
                return false;
            }
            if (!ZpracujNepenezniBenefit(doklad, "215", "216", "zdravotních", parametry.LimitZdravotniBenefity, out chyba))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Splits one benefit category across an exempt wage kind and an over-limit wage kind
        /// against a yearly limit. Groups with neither code are ignored. If no group has either
        /// code, it returns true even when no limit is set.
        /// </summary>
        private bool ZpracujNepenezniBenefit(MzdovyDoklad doklad, string kodOsvobozeny, string kodNadLimit, string nazevKategorie, decimal limit, out string chyba)
        {
            chyba = null;
            List<SkupinaMzdovehoDokladu> skupiny = doklad.Skupiny
                .Where(x => x.Radky.Any(r => r.DruhMzdy != null && (r.DruhMzdy.Kod == kodOsvobozeny || r.DruhMzdy.Kod == kodNadLimit)))
                .ToList();
            if (skupiny.Count == 0)
            {
                return true;
            }

            // A limit is required only once the document actually contains benefit lines; a zero
            // or negative limit then fails the save.
            if (limit <= 0)
            {
                chyba = $"V parametrech mezd pro rok {doklad.Rok} není nastaven roční limit {nazevKategorie} benefitů.";
                return false;
            }

            // Counts only earlier months of the same year (Mesic < doklad.Mesic). Other documents
            // in the same month, and later months, are not included.
            List<MzdovaSlozka> existujici = doklad.Session.Query<MzdovaSlozka>()
                .Where(x => x.SkupinaDokladu.Doklad.Rok == doklad.Rok && x.SkupinaDokladu.Doklad.Mesic < doklad.Mesic && x.SkupinaDokladu.Zamestnanec.Oid == doklad.Zamestnanec.Oid && x.DruhMzdy != null && (x.DruhMzdy.Kod == kodOsvobozeny || x.DruhMzdy.Kod == kodNadLimit))
                .ToList();

            // predchoziCerpani is used only in the message; the remaining limit is reduced by
            // earlier exempt amounts alone.
            decimal predchoziCerpani = existujici.Sum(x => x.Castka);
            decimal predchoziOsvobozeno = existujici.Where(x => x.DruhMzdy.Kod == kodOsvobozeny).Sum(x => x.Castka);
            decimal dokladCelkem = skupiny.SelectMany(x => x.Radky).Where(x => x.DruhMzdy != null && (x.DruhMzdy.Kod == kodOsvobozeny || x.DruhMzdy.Kod == kodNadLimit)).Sum(x => x.Castka);
            decimal dokladNadLimit2 = skupiny.SelectMany(x => x.Radky).Where(x => x.DruhMzdy?.Kod == kodNadLimit).Sum(x => x.Castka);

            // Example: with a limit of 20000 and 15000 exempt earlier, 5000 remains. A document
            // total of 8000 then gives 3000 over the limit. With 25000 exempt earlier, nothing
            // remains and all 8000 is over the limit.
            decimal zbyvajiciLimit = Math.Max(limit - predchoziOsvobozeno, 0);
            decimal dokladNadLimit = Math.Max(dokladCelkem - zbyvajiciLimit, 0);

            // The user is asked only when the computed over-limit amount differs from what the
            // over-limit lines already hold. If they already carry exactly that amount, no
            // question is asked, but the lines are still redistributed below. Answering No fails
            // the save.
            if (dokladNadLimit > 0 && dokladNadLimit2 != dokladNadLimit)
            {
                string dofotr = $"Zaměstnanec překročil roční limit {nazevKategorie} benefitů.{Environment.NewLine}{Environment.NewLine}" +
                            $"Čerpání v předchozích měsících: {predchoziCerpani:N2} Kč{Environment.NewLine}" +
                            $"Částka v aktuálním dokladu: {dokladCelkem:N2} Kč{Environment.NewLine}" +
                            $"Roční limit: {limit:N2} Kč{Environment.NewLine}" +
                            $"Částka nad limit: {dokladNadLimit:N2} Kč{Environment.NewLine}{Environment.NewLine}" +
                            $"Rozdělit částku na osvobozenou a nadlimitní část?";
                if (SupervisorCore.ShowDialogMessage(dofotr, "Překročen limit nepeněžních benefitů", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Warning) == SupervisorCore.AXDialogResultEnum.No)
                {
                    chyba = $"Překročen roční limit {nazevKategorie} benefitů.";
                    return false;
                }
            }

            // Both wage kinds are looked up by code. If either is missing, the method fails before
            // any line is changed.
            DruhMzdy druhOsvobozeny = doklad.Session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == kodOsvobozeny);
            DruhMzdy druhNadLimit = doklad.Session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == kodNadLimit);
            if (druhOsvobozeny == null || druhNadLimit == null)
            {
                chyba = $"Nenalezen druh mzdy {kodOsvobozeny} nebo {kodNadLimit} pro nepeněžní benefity.";
                return false;
            }

            // The flag and SuspendValidations are set before any line is edited. The finally block
            // restores both even if an edit throws.
            probihaRozdeleniNepenBenefitu = true;
            SuspendValidations();
            try
            {
                // The remaining limit is used up group by group in list order. With 5000 remaining
                // and groups of 3000 and 4000, the first gets 3000 exempt and 0 over the limit,
                // and the second gets 2000 exempt and 2000 over.
                decimal zbyvajiciLimit2 = zbyvajiciLimit;
                foreach (SkupinaMzdovehoDokladu skupina in skupiny)
                {
                    List<MzdovaSlozka> radkyOsvobozene = skupina.Radky.Where(x => x.DruhMzdy?.Kod == kodOsvobozeny).ToList();
                    List<MzdovaSlozka> radkyNadLimit = skupina.Radky.Where(x => x.DruhMzdy?.Kod == kodNadLimit).ToList();

                    decimal castkaSkupiny = radkyOsvobozene.Sum(x => x.Castka) + radkyNadLimit.Sum(x => x.Castka);
                    // A negative group total counts as zero exempt, and the whole amount goes to
                    // the over-limit line. For example, -500 gives osvobozeno 0 and nadLimit -500.
                    decimal osvobozeno = Math.Min(Math.Max(castkaSkupiny, 0), zbyvajiciLimit2);
                    decimal nadLimit = castkaSkupiny - osvobozeno;
                    zbyvajiciLimit2 = Math.Max(zbyvajiciLimit2 - osvobozeno, 0);

                    // The template supplies cost centre, activity, order, machine and note for any
                    // line that has to be created. The first exempt line is preferred.
                    MzdovaSlozka templateLine = radkyOsvobozene.FirstOrDefault() ?? radkyNadLimit.FirstOrDefault();
                    MzdovaSlozka osvobozenaRadka = radkyOsvobozene.FirstOrDefault();
                    // A new exempt line is created only for a nonzero amount. It is inserted at
                    // index 0 so that Skip(1) below never zeroes it.
                    if (osvobozenaRadka == null && osvobozeno != 0)
                    {
                        osvobozenaRadka = VytvorRadekBenefitu(skupina, templateLine, druhOsvobozeny);
                        radkyOsvobozene.Insert(0, osvobozenaRadka);
                    }
                    if (osvobozenaRadka != null)
                    {
                        osvobozenaRadka.Castka = osvobozeno;
                    }
                    // Extra exempt lines are kept with an amount of zero, whereas extra over-limit
                    // lines are deleted below.
                    foreach (MzdovaSlozka radek in radkyOsvobozene.Skip(1))
                    {
                        radek.Castka = 0;
                    }

                    MzdovaSlozka nadLimitRadek = radkyNadLimit.FirstOrDefault();
                    if (nadLimitRadek == null && nadLimit != 0)
                    {
                        nadLimitRadek = VytvorRadekBenefitu(skupina, templateLine, druhNadLimit);
                        radkyNadLimit.Insert(0, nadLimitRadek);
                    }
                    if (nadLimitRadek != null)
                    {
                        nadLimitRadek.Castka = nadLimit;
                    }
                    foreach (MzdovaSlozka radek in radkyNadLimit.Skip(1))
                    {
                        radek.Delete();
                    }
                }
            }
            finally
            {
                ResumeValidations();
                probihaRozdeleniNepenBenefitu = false;
            }


            return true;
        }
        /// <summary>
        /// Creates a line in the group's session and binds it to the group. If the group has a
        /// form, the line also gets the form row with the same wage kind code. Analytic fields are
        /// copied from the template, or left null when there is none.
        /// </summary>
        private static MzdovaSlozka VytvorRadekBenefitu(SkupinaMzdovehoDokladu skupina, MzdovaSlozka vzor, DruhMzdy druhMzdy)
        {
            var radek = new MzdovaSlozka(skupina.Session)
            {
                SkupinaDokladu = skupina,
                RadekFormulare = skupina.Formular?.Radky.FirstOrDefault(x => x.DruhMzdy?.Kod == druhMzdy.Kod),
                DruhMzdy = druhMzdy,
                Stredisko = vzor?.Stredisko,
                Cinnost = vzor?.Cinnost,
                Zakazka = vzor?.Zakazka,
                Stroj = vzor?.Stroj,
                Poznamka = vzor?.Poznamka
            };
            return radek;
        }



        /// <summary>
        /// Computes the vacation balance in hours at the end of the document's month, using a
        /// separate DatovyProstor that is disposed afterwards. It gathers this month's lines from
        /// the employee's other documents, excluding series "UZ" and this document by Oid, then
        /// adds this document's current lines.
        /// </summary>
        private decimal OtestujZustatekDovolene(MzdovyDoklad doklad)
        {
            decimal zustatek = 0;
            using (var dataSpace = new DatovyProstor())
            {
                int rok = doklad.Rok;
                int mesic = doklad.Mesic;
                Zamestnanec zamestnanec = doklad.Zamestnanec;

                var mzdoveSlozkyVMesici = dataSpace.Query<MzdovaSlozka>().Where(slozka => slozka.SkupinaDokladu.Doklad.Rok == rok
                && slozka.SkupinaDokladu.Doklad.Mesic == mesic
                && slozka.SkupinaDokladu.Zamestnanec.Oid == zamestnanec.Oid
                && slozka.SkupinaDokladu.Doklad.Rada.Rada != "UZ"
                && slozka.SkupinaDokladu.Doklad.Oid != doklad.Oid).ToList();

                foreach (var skupina in doklad.Skupiny)
                {
                    foreach (var radek in skupina.Radky)
                    {
                        mzdoveSlozkyVMesici.Add(radek);
                    }
                }

                // Hours of this month's lines whose wage kind has a nonzero CerpaniDovolene.
                decimal cerpaniDovoleneVMesici = mzdoveSlozkyVMesici.Sum(x => x.DruhMzdy != null && x.DruhMzdy.CerpaniDovolene != 0 ? x.Hodiny : 0);

                // Načtení aktuálních statistik z uloženého dokladu
                BLMzdy.MesicniUdaj mesicniUdaj = new BLMzdy.MesicniUdaj
                {
                    odpracovaneHodiny = mzdoveSlozkyVMesici.Sum(x => x.DruhMzdy?.Kod == "122" || x.DruhMzdy?.Kod == "120" || x.DruhMzdy?.Skupina == SkupinaDruhuMezdEnum.NáhradyMzdy ? x.Hodiny : 0),
                    neomluveneHodiny = mzdoveSlozkyVMesici.Sum(x => x.DruhMzdy?.Kod == "901" ? x.Hodiny : 0),
                    dnyNeschopnosti = mzdoveSlozkyVMesici.Sum(x => x.DruhMzdy?.Kod == "195" ? x.Dny : 0)
                };


                // DejDovolenou is called with mesic - 1 and the monthly statistics built above.
                // The balance then subtracts this month's leave and unexcused hours. Example: 160
                // + 8 - 0 - 120 - 40 - 0 = 8, which is reported as 8.00 hours still to take.
                var q = BLMzdy.DejDovolenou(zamestnanec, rok, mesic - 1, null, null, null, mesicniUdaj);
                zustatek = q.DovolenaKeDni + q.PrevodDovolene - q.KraceniZaNemoc - q.CerpaniDovolene - cerpaniDovoleneVMesici - mesicniUdaj.neomluveneHodiny;
            }
            return zustatek;
        }
    }
    
}
