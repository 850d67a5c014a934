/*
 * Computes one employee's monthly ELDP record data from wage components and handles DZMH status
 * queries for the JMHZ form. VypocitejMesicniEldpUdaje clips the month to the employment period
 * and sums the assessment base and day counts through SectiDnyDleKodu and
 * SectiDnyPenezitePomociPredPorodem. It then builds one or two records through VytvorEldpZaznam
 * and mirrors the first record into header fields. A group of predicates classifies wage
 * components by code or numeric code range, and two mapping helpers convert risk categorisation
 * and the employer discount reason. The two button handlers put year and month into the shared
 * fields rok and mesic, which VygenerujDzmhXml reads; they then either send the query through VREP
 * and parse the reply with NactiDzmhOdpoved, or send it as a data-box attachment.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        /// <summary>
        /// Builds the month's ELDP data for one employee: a list of records in Eldp plus header
        /// fields copied from the first record. Returns an empty DTO for a null employee or when
        /// employment does not overlap the month. When the activity kind is blank it defaults to
        /// "1".
        /// </summary>
        private MesicniEldpUdajeDto VypocitejMesicniEldpUdaje(Zamestnanec zamestnanec, List<MzdovaSlozka> mzdoveSlozkyZaMesic, List<ZamestnanecNemocenska> ppmDavkyZaMesic, DateTime prvniDenMesice, DateTime posledniDenMesice, String druhCinnosti)
        {
            var udaje = new MesicniEldpUdajeDto();

            if (zamestnanec == null)
            {
                return udaje;
            }

            // Clips the period to employment: the start is the later of the hire date and the
            // first day, and the end is the earlier of the termination date and the last day. For
            // example, hire on the 10th and termination on the 20th of a 31-day month give the
            // 10th to the 20th, which VytvorEldpZaznam counts as 11 days.
            var mesicOd = zamestnanec.DatumNastupu.Date > prvniDenMesice
                ? zamestnanec.DatumNastupu.Date
                : prvniDenMesice;
            var mesicDo = posledniDenMesice;

            if (zamestnanec.DatumUkonceni.HasValue)
            {
                var ukonceni = zamestnanec.DatumUkonceni.GetValueOrDefault();
                if (ukonceni.Date < mesicDo)
                {
                    mesicDo = ukonceni.Date;
                }
            }

            // A hire after the month end, or a termination before the month start, puts the start
            // past the end; no record is produced and the header fields keep their defaults.
            if (mesicOd > mesicDo)
            {
                return udaje;
            }

            // A null component list is treated as empty, so every sum below yields 0.
            var slozky = mzdoveSlozkyZaMesic ?? new List<MzdovaSlozka>();
            // The assessment base is the sum of Castka over components whose wage kind code is 701
            // or 705; components without a wage kind are skipped.
            var vymerovaciZaklad = slozky
                .Where(x => x.DruhMzdy != null && (x.DruhMzdy.Kod == "701" || x.DruhMzdy.Kod == "705"))
                .Sum(x => x.Castka);

            // Each count sums Dny over components with the listed codes and rounds to whole days;
            // one code can feed several categories, so the categories overlap.
            var pocetDnuDocasneNeschopnosti = SectiDnyDleKodu(slozky, "400", "401", "410", "411", "412", "413", "414", "415");
            // Code 421 days are not taken as they stand but are limited to benefit days before the
            // birth date, as computed by SectiDnyPenezitePomociPredPorodem.
            var pocetDnuPenezitychPomociPredPorodem = SectiDnyPenezitePomociPredPorodem(slozky, ppmDavkyZaMesic, prvniDenMesice, posledniDenMesice);
            var pocetDnuOsetrovaniClenaRodiny = SectiDnyDleKodu(slozky, "420", "423");
            var pocetDnuOtcovska = SectiDnyDleKodu(slozky, "422");
            var pocetDnuOmluvenaNepritomnost = SectiDnyDleKodu(slozky, "905", "925");
            var pocetDnuProPracovniNeschopnost = SectiDnyDleKodu(slozky, "400", "401", "410", "411", "412", "413", "414", "415");
            var pocetDnuVyplacenychDavek = SectiDnyDleKodu(slozky, "401", "411", "413", "415", "420", "421", "422", "423");
            // Total excluded days are the Dny of every component flagged VyloucenaDoba except code
            // 421, rounded, plus the limited pre-birth count, so code 421 contributes only its
            // limited value. Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
            var pocetVylouchenychDnu = Convert.ToInt32(Math.Round(slozky
                .Where(x => x.DruhMzdy != null && x.DruhMzdy.VyloucenaDoba && x.DruhMzdy.Kod != "421")
                .Sum(x => x.Dny), 0)) + pocetDnuPenezitychPomociPredPorodem;
            // The trimmed, upper-cased activity kind becomes the prefix of the record code, which
            // is followed by "++" or "D+".
            var druhCinnostiEldp = String.IsNullOrWhiteSpace(druhCinnosti)
                ? "1"
                : druhCinnosti.Trim().ToUpperInvariant();

            // A pension start date is used only when the pension kind has code "1", the date is
            // set, and it is no later than the period end; otherwise odeDne stays null.
            DateTime? odeDne = null;
            if (zamestnanec.DuchodDruh != null &&
                zamestnanec.DuchodDruh.Kod == "1" &&
                zamestnanec.DuchodOdeDne.HasValue)
            {
                var datumOdeDne = zamestnanec.DuchodOdeDne.GetValueOrDefault();
                if (datumOdeDne.Date <= mesicDo)
                {
                    odeDne = datumOdeDne.Date;
                }
            }

            // Zero counts become null, so empty categories are left out of the detail.
            var vylouceneDnyBezPriznaku = new EldpVylouceneDnyBezPriznakuDto
            {
                DocasNeschopnost = pocetDnuDocasneNeschopnosti > 0 ? pocetDnuDocasneNeschopnosti : (int?)null,
                PenezitaPomocMaterstvi = pocetDnuPenezitychPomociPredPorodem > 0 ? pocetDnuPenezitychPomociPredPorodem : (int?)null,
                OsetrovaniClenaRodiny = pocetDnuOsetrovaniClenaRodiny > 0 ? pocetDnuOsetrovaniClenaRodiny : (int?)null,
                Otcovska = pocetDnuOtcovska > 0 ? pocetDnuOtcovska : (int?)null,
                OmluvenaNepritomnost = pocetDnuOmluvenaNepritomnost > 0 ? pocetDnuOmluvenaNepritomnost : (int?)null,
                PracovniNeschopnost = pocetDnuProPracovniNeschopnost > 0 ? pocetDnuProPracovniNeschopnost : (int?)null,
                VyplaceniDavek = pocetDnuVyplacenychDavek > 0 ? pocetDnuVyplacenychDavek : (int?)null
            };

            // When the pension starts after the period start, the month is split into a "++"
            // record up to the day before the pension date and a "D+" record from that date to the
            // end. For example, a period from the 1st to the 31st with a pension from the 15th
            // gives the 1st–14th (14 days) and the 15th–31st (17 days). The whole base goes to the
            // second record and the first gets 0; both get null when the base is 0. Neither split
            // record carries excluded days, so both get an empty detail.
            if (odeDne.HasValue && odeDne.Value > mesicOd)
            {
                var ukonceniEldp = odeDne.Value.AddDays(-1);
                var vymerovaciZakladPrvniPlatnosti = vymerovaciZaklad != 0 ? (decimal?)decimal.Zero : null;
                var vymerovaciZakladDruhaPlatnosti = vymerovaciZaklad != 0 ? (decimal?)vymerovaciZaklad : null;

                udaje.Eldp.Add(VytvorEldpZaznam(
                    $"{druhCinnostiEldp}++",
                    mesicOd,
                    ukonceniEldp,
                    vymerovaciZakladPrvniPlatnosti,
                    null));
                udaje.Eldp.Add(VytvorEldpZaznam(
                    $"{druhCinnostiEldp}D+",
                    odeDne.Value,
                    mesicDo,
                    vymerovaciZakladDruhaPlatnosti,
                    null));
            }
            else
            {
                // Otherwise one record covers the whole period. It is "D+" when the pension
                // started on or before the period start, and it carries the base, the excluded
                // total and the per-category detail.
                var kodEldp = odeDne.HasValue ? $"{druhCinnostiEldp}D+" : $"{druhCinnostiEldp}++";
                udaje.Eldp.Add(VytvorEldpZaznam(
                    kodEldp,
                    mesicOd,
                    mesicDo,
                    vymerovaciZaklad,
                    pocetVylouchenychDnu,
                    vylouceneDnyBezPriznaku));
            }

            // Header fields mirror the first record, which in the split case is the "++" part
            // before the pension date.
            var prvniLicniPrjPolozka = udaje.Eldp.FirstOrDefault();
            if (prvniLicniPrjPolozka != null)
            {
                udaje.Kod = prvniLicniPrjPolozka.Kod;
                udaje.PlatnostOd = prvniLicniPrjPolozka.PlatnostOd;
                udaje.PlatnostDo = prvniLicniPrjPolozka.PlatnostDo;
                udaje.PocetDnu = prvniLicniPrjPolozka.PocetDnu;
                udaje.VymerovaciZaklad = prvniLicniPrjPolozka.VymerovaciZaklad;
                udaje.VylouceneDny = prvniLicniPrjPolozka.VylouceneDny;
                udaje.VylouceneDnyDetail = prvniLicniPrjPolozka.VylouceneDnyDetail;
                udaje.OdecitaneDny = prvniLicniPrjPolozka.OdecitaneDny;
            }

            return udaje;
        }

        /// <summary>
        /// Creates one record. PocetDnu counts both end dates inclusively, so the 1st to the 14th
        /// gives 14. The detail is copied, so the record never shares the caller's instance, and it
        /// gets an empty detail when none is passed.
        /// </summary>
        private EldpBezPriznakuDto VytvorEldpZaznam(
            String kod,
            DateTime platnostOd,
            DateTime platnostDo,
            decimal? vymerovaciZaklad,
            int? vylouceneDny,
            EldpVylouceneDnyBezPriznakuDto vylouceneDnyDetail = null,
            int? odecitaneDny = null)
        {
            return new EldpBezPriznakuDto
            {
                Kod = kod,
                PlatnostOd = platnostOd,
                PlatnostDo = platnostDo,
                PocetDnu = (platnostDo.AddDays(1) - platnostOd).Days,
                VymerovaciZaklad = vymerovaciZaklad,
                VylouceneDny = vylouceneDny,
                VylouceneDnyDetail = ZkopirujVylouceneDnyDetail(vylouceneDnyDetail),
                OdecitaneDny = odecitaneDny
            };
        }

        /// <summary>
        /// Copies field by field; a null source gives an all-null detail object rather than null,
        /// so readers need no null check.
        /// </summary>
        private EldpVylouceneDnyBezPriznakuDto ZkopirujVylouceneDnyDetail(EldpVylouceneDnyBezPriznakuDto detail)
        {
            if (detail == null)
            {
                return new EldpVylouceneDnyBezPriznakuDto();
            }

            return new EldpVylouceneDnyBezPriznakuDto
            {
                DocasNeschopnost = detail.DocasNeschopnost,
                PenezitaPomocMaterstvi = detail.PenezitaPomocMaterstvi,
                OsetrovaniClenaRodiny = detail.OsetrovaniClenaRodiny,
                Otcovska = detail.Otcovska,
                VyloucenePar16 = detail.VyloucenePar16,
                VyloucenePar18 = detail.VyloucenePar18,
                OmluvenaNepritomnost = detail.OmluvenaNepritomnost,
                PracovniNeschopnost = detail.PracovniNeschopnost,
                VyplaceniDavek = detail.VyplaceniDavek
            };
        }

        /// <summary>
        /// Returns 0 for a null list or no codes. Codes match as exact strings, and the summed Dny
        /// is rounded to a whole number with halves to even.
        /// </summary>
        private int SectiDnyDleKodu(
            IEnumerable<MzdovaSlozka> slozky,
            params String[] kody)
        {
            if (slozky == null || kody == null || kody.Length == 0)
            {
                return 0;
            }

            var soucet = slozky
                .Where(x => x.DruhMzdy != null && kody.Contains(x.DruhMzdy.Kod))
                .Sum(x => x.Dny);

            return Convert.ToInt32(Math.Round(soucet, 0));
        }

        /// <summary>
        /// Limits the paid code 421 days to distinct days of the month that a birth-type benefit
        /// covers before the birth date. With no paid days the result is 0; with paid days but no
        /// matching benefit, the paid count is returned unchanged.
        /// </summary>
        private int SectiDnyPenezitePomociPredPorodem(
            IEnumerable<MzdovaSlozka> slozky,
            IEnumerable<ZamestnanecNemocenska> ppmDavky,
            DateTime prvniDenMesice,
            DateTime posledniDenMesice)
        {
            var pocetUhrazenychDnu = SectiDnyDleKodu(slozky, "421");
            if (pocetUhrazenychDnu <= 0)
            {
                return 0;
            }

            // A benefit matches when it starts by the month end and either has no end or ends on
            // or after the month start.
            var ppmDavkyAktualni = (ppmDavky ?? Enumerable.Empty<ZamestnanecNemocenska>())
                .Where(x => x != null &&
                            x.DruhDavky == DruhNemocenskeDavkyEnum.Porodne &&
                            x.Datum.Date <= posledniDenMesice.Date &&
                            (!x.DatumDo.HasValue || x.DatumDo.Value.Date >= prvniDenMesice.Date))
                .ToList();
            if (!ppmDavkyAktualni.Any())
            {
                return pocetUhrazenychDnu;
            }

            // The set counts each day once, so overlapping benefits do not count the same day
            // twice.
            var dnyProVyplaty = new HashSet<DateTime>();
            foreach (var davka in ppmDavkyAktualni)
            {
                // Each benefit is clipped to the month, and its end then moves to the day before
                // the birth date if that is earlier. For example, a benefit open from the 10th
                // with birth on the 20th covers the 10th–19th, 10 days; with 20 paid days the
                // result is min(20, 10) = 10. A birth date on or before the clipped start leaves
                // the loop with no days.
                var platnostOd = davka.Datum.Date > prvniDenMesice.Date
                    ? davka.Datum.Date
                    : prvniDenMesice.Date;
                var platnostDo = davka.DatumDo.HasValue && davka.DatumDo.Value.Date < posledniDenMesice.Date
                    ? davka.DatumDo.Value.Date
                    : posledniDenMesice.Date;

                if (davka.DatumPoroduPPM.HasValue)
                {
                    var datumPoroduPPM = davka.DatumPoroduPPM.Value.Date;
                    var datumPredPorodem = datumPoroduPPM.AddDays(-1);
                    if (datumPredPorodem < platnostDo)
                    {
                        platnostDo = datumPredPorodem;
                    }
                }

                for (var datum = platnostOd; datum <= platnostDo; datum = datum.AddDays(1))
                {
                    dnyProVyplaty.Add(datum);
                }
            }

            // The result never exceeds the paid days.
            return Math.Min(pocetUhrazenychDnu, dnyProVyplaty.Count);
        }

        /// <summary>
        /// True for any non-worked component: the compensated range, the uncompensated range
        /// 901–915, or the unexcused-absence codes 901 and 927.
        /// </summary>
        private Boolean JeNeodpracovanaCelkem(MzdovaSlozka slozka)
        {
            if (slozka?.DruhMzdy == null)
            {
                return false;
            }

            return JeNeodpracovanaSNahradou(slozka) ||
                   JeNeodpracovanaBezNahrady(slozka) ||
                   JeNeomluvenaAbsence(slozka);
        }

        /// <summary>
        /// Covers codes 180–199 read as numbers, except code 182 and codes 190 and 191.
        /// </summary>
        private Boolean JeNeodpracovanaSNahradou(MzdovaSlozka slozka)
        {
            if (slozka?.DruhMzdy == null)
            {
                return false;
            }

            return JeDruhMzdyVRozsahu(slozka, 180, 199)
                   && !JeVyporadaniDovolene(slozka)
                   && !JeOdskodneniPracovnihoUrazu(slozka);
        }

        /// <summary>
        /// Unlike JeNeodpracovanaSNahradou, this covers the full range 180–199, including 182, 190
        /// and 191.
        /// </summary>
        private Boolean JeNahradaMzdyZuctovana(MzdovaSlozka slozka)
        {
            if (slozka?.DruhMzdy == null)
            {
                return false;
            }

            return JeDruhMzdyVRozsahu(slozka, 180, 199);
        }

        private Boolean JeOdskodneniPracovnihoUrazu(MzdovaSlozka slozka)
        {
            return slozka?.DruhMzdy != null && (slozka.DruhMzdy.Kod == "190" || slozka.DruhMzdy.Kod == "191");
        }

        /// <summary>
        /// Keeps compensated non-worked time that is not leave, not codes 195–197 and not codes 183
        /// or 184.
        /// </summary>
        private Boolean JePrekazkaNaStraneZamestnance(MzdovaSlozka slozka)
        {
            if (slozka?.DruhMzdy == null)
            {
                return false;
            }

            return JeNeodpracovanaSNahradou(slozka) &&
                   !JeDovolena(slozka) &&
                   !JeDocasnaNeschopnostSNahradou(slozka) &&
                   !JeSvatky(slozka) &&
                   !JeNeomluvenaAbsence(slozka);
        }

        private Boolean JeVyporadaniDovolene(MzdovaSlozka slozka)
        {
            return slozka?.DruhMzdy?.Kod == "182";
        }

        /// <summary>
        /// Code 182 is rejected first, so it is never leave even if its wage kind has
        /// CerpaniDovolene set. Otherwise codes 180 and 181 count, and so does any wage kind whose
        /// CerpaniDovolene is not Neni.
        /// </summary>
        private Boolean JeDovolena(MzdovaSlozka slozka)
        {
            if (slozka?.DruhMzdy == null || JeVyporadaniDovolene(slozka))
            {
                return false;
            }

            return slozka.DruhMzdy.Kod == "180" ||
                   slozka.DruhMzdy.Kod == "181" ||
                   slozka.DruhMzdy.CerpaniDovolene != DruhMzdyDovolenaEnum.Neni;
        }

        private Boolean JeDocasnaNeschopnostSNahradou(MzdovaSlozka slozka)
        {
            if (slozka?.DruhMzdy == null)
            {
                return false;
            }

            return slozka.DruhMzdy.Kod == "195" ||
                   slozka.DruhMzdy.Kod == "196" ||
                   slozka.DruhMzdy.Kod == "197";
        }

        private Boolean JeDocasnaNeschopnostBezNahrady(MzdovaSlozka slozka)
        {
            if (slozka?.DruhMzdy == null)
            {
                return false;
            }

            return slozka.DruhMzdy.Kod == "910";
        }

        private Boolean JeNeodpracovanaBezNahrady(MzdovaSlozka slozka)
        {
            return JeDruhMzdyVRozsahu(slozka, 901, 915);
        }

        /// <summary>
        /// Both bounds are inclusive, and the code is compared as an integer: "185" lies in
        /// 180–199, while a non-numeric code such as "18A" gives false.
        /// </summary>
        private Boolean JeDruhMzdyVRozsahu(MzdovaSlozka slozka, int od, int doVcetne)
        {
            if (slozka?.DruhMzdy == null)
            {
                return false;
            }

            if (!int.TryParse(slozka.DruhMzdy.Kod, out var kod))
            {
                return false;
            }

            return kod >= od && kod <= doVcetne;
        }

        private Boolean JeOcr(MzdovaSlozka slozka)
        {
            return slozka?.DruhMzdy != null && slozka.DruhMzdy.Kod == "911";
        }

        private Boolean JeOcrNeboPece(MzdovaSlozka slozka)
        {
            return slozka?.DruhMzdy != null && (slozka.DruhMzdy.Kod == "911" || slozka.DruhMzdy.Kod == "912");
        }

        private Boolean JeSvatky(MzdovaSlozka slozka)
        {
            return slozka?.DruhMzdy != null && (slozka.DruhMzdy.Kod == "183" || slozka.DruhMzdy.Kod == "184");
        }

        private Boolean JeNeomluvenaAbsence(MzdovaSlozka slozka)
        {
            return slozka?.DruhMzdy != null && (slozka.DruhMzdy.Kod == "901" || slozka.DruhMzdy.Kod == "927");
        }

        /// <summary>
        /// Returns null for a blank reason; otherwise it takes the first character after trimming,
        /// so Substring always has at least one character.
        /// </summary>
        private string DejDuvodUplatneniSlevyZamestnavatele(string duvodSlevy)
        {
            if (String.IsNullOrWhiteSpace(duvodSlevy))
            {
                return null;
            }

            // JMHZ 26.1 ocekava do hlavicky v meldp prvni znak duvodu uplatneni slevy zamestnavatele.
            return duvodSlevy.Trim().Substring(0, 1);
        }

        /// <summary>
        /// Maps three categorisation values to JMHZ codes, and every other value gives null.
        /// PrevedKategorizaciRizikaTextProJmhz covers the same three cases, so both switches must
        /// change together.
        /// </summary>
        private String PrevedKategorizaciRizikaProJmhz(KategorizaceRizikaEnum kategorizaceRizika)
        {
            switch (kategorizaceRizika)
            {
                case KategorizaceRizikaEnum.IIA:
                    return "1";
                case KategorizaceRizikaEnum.LekarZdravotnickehoZarizeni:
                    return "6";
                case KategorizaceRizikaEnum.Práce_člena_jednotky_HZS_podniku:
                    return "7";
                default:
                    return null;
            }
        }

        private String PrevedKategorizaciRizikaTextProJmhz(KategorizaceRizikaEnum kategorizaceRizika)
        {
            switch (kategorizaceRizika)
            {
                case KategorizaceRizikaEnum.IIA:
                    return "Práce zařazená do kategorie 4";
                case KategorizaceRizikaEnum.LekarZdravotnickehoZarizeni:
                    return "Práce zdravotnického záchranáře";
                case KategorizaceRizikaEnum.Práce_člena_jednotky_HZS_podniku:
                    return "Práce člena jednotky HZS podniku";
                default:
                    return null;
            }
        }

        /// <summary>
        /// The year and month come from the print values when positive, otherwise from the form
        /// fields; a failed parse leaves 0. They are stored in rok and mesic, which
        /// VygenerujDzmhXml reads, so they must be set before the XML is generated.
        /// </summary>
        private async void DotazNaVysledekPresVREP_Clicked(object sender, EventArgs e)
        {
            if (RokTisku > 0)
            {
                rok = RokTisku;
            }
            else
            {
                int.TryParse(Rok.Data?.ToString(), out rok);
            }
            if (MesicTisku > 0)
            {
                mesic = MesicTisku;
            }
            else
            {
                int.TryParse(Mesic.Data?.ToString(), out mesic);
            }
            // This check runs before the try block, so no wait window is open on this return.
            if (String.IsNullOrWhiteSpace(Hlavicka?.VariabilniSymbol))
            {
                SupervisorCore.ShowDialogMessage("Není vyplněn variabilní symbol zaměstnavatele.", "", AXDialogButtons.OK, AXDialogIcons.Warning);
                return;
            }

            try
            {
                SupervisorCore.ShowWaitWindow("Získávám výsledek JMHZ z VREPu", String.Empty);

                var xmlDokument = VygenerujDzmhXml();
                // Sends the generated document as an XmlDocument and waits for the reply, using
                // the given attempt count and delay; a null reply is reported as not ready yet,
                // not as an error.
                var odpovedDzmh = await BLKomunikaceMzdy.OdesliVrepPodaniANactiOdpoved(
                    BLKomunikaceMzdy.ToXmlDocument(xmlDokument),
                    $"DZMH {mesic}-{rok}",
                    pocetPokusu: 12,
                    cekaniMs: 5000);

                // Returning here still runs the finally block, which closes the wait window.
                if (odpovedDzmh == null)
                {
                    SupervisorCore.ShowDialogMessage(
                        "Odpověď na DZMH zatím není připravena. Zkuste dotaz za chvíli zopakovat.",
                        "",
                        AXDialogButtons.OK,
                        AXDialogIcons.Information);
                    return;
                }

                // The parsed reply is turned into the report text by SestavTextDzmhOdpovedi.
                var dzmhOdpoved = NactiDzmhOdpoved(odpovedDzmh);
                ShowValidationReport("DZMH - výsledek dotazu", SestavTextDzmhOdpovedi(dzmhOdpoved));
            }
            catch (Exception ex)
            {
                // Any exception from generating, sending or parsing is shown as a warning with its
                // message.
                SupervisorCore.ShowDialogMessage(
                    "Nepodařilo se získat výsledek JMHZ." + Environment.NewLine + ex.Message,
                    "",
                    AXDialogButtons.OK,
                    AXDialogIcons.Warning);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Resolves year, month and variable symbol as the VREP handler does, then sends the DZMH
        /// XML as an attachment to the data box set on the ZakonnaSrazkaZeMzdy record whose Kod
        /// equals JmhzXmlPrilohaPrefix. It reports only whether the message was sent and reads no
        /// reply.
        /// </summary>
        private async void DotazNaVysledekPresDS_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (RokTisku > 0)
                {
                    rok = RokTisku;
                }
                else
                {
                    int.TryParse(Rok.Data?.ToString(), out rok);
                }
                if (MesicTisku > 0)
                {
                    mesic = MesicTisku;
                }
                else
                {
                    int.TryParse(Mesic.Data?.ToString(), out mesic);
                }

                if (String.IsNullOrWhiteSpace(Hlavicka?.VariabilniSymbol))
                {
                    SupervisorCore.ShowDialogMessage("Není vyplněn variabilní symbol zaměstnavatele.", "", AXDialogButtons.OK, AXDialogIcons.Warning);
                    return;
                }

                var xmlDokument = VygenerujDzmhXml();
                // Takes the data-box ID from the first matching record; a missing record or a
                // blank ID stops with a warning.
                var datovaSchrankaPrijemce = DatovyProstor.Session.Query<ZakonnaSrazkaZeMzdy>()
                    .Where(x => x.Kod == JmhzXmlPrilohaPrefix)
                    .Select(x => x.IDDatoveSchranky)
                    .FirstOrDefault();
                if (String.IsNullOrWhiteSpace(datovaSchrankaPrijemce))
                {
                    SupervisorCore.ShowDialogMessage("Datová schránka pro posílání JMHZ/DZMH není nastavena", "", AXDialogButtons.OK, AXDialogIcons.Warning);
                    return;
                }

                SupervisorCore.ShowWaitWindow("Odesílám dotaz na stav JMHZ přes datovou schránku", String.Empty);

                // The document is written to memory, and its bytes become the only attachment.
                byte[] xmlBytes;
                using (var ms = new MemoryStream())
                {
                    xmlDokument.Save(ms);
                    xmlBytes = ms.ToByteArray();
                }

                // The month is zero-padded in the file name, so month 3 becomes "03" and month 11
                // stays "11", while the message subject uses the unpadded month.
                var nazevSouboru = "DZMH" + rok.ToString() + (mesic < 10 ? "0" + mesic.ToString() : mesic.ToString()) + ".xml";
                var prilohyData = new List<byte[]> { xmlBytes };
                var prilohyNazvy = new List<string> { nazevSouboru };

                var uspech = await BLKomunikaceMzdy.PosliDatovouZpravu(
                    datovaSchrankaPrijemce,
                    "DZMH " + mesic.ToString() + "/" + rok.ToString(),
                    prilohyNazvy,
                    prilohyData);

                // The outcome comes only from the boolean result of the send.
                if (uspech)
                {
                    SupervisorCore.ShowDialogMessage("Dotaz DZMH byl odeslán přes datovou schránku.", "", AXDialogButtons.OK, AXDialogIcons.Information);
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("Dotaz DZMH nebyl odeslán přes datovou schránku.", "", AXDialogButtons.OK, AXDialogIcons.Information);
                }
            }
            catch (Exception ex)
            {
                // Unlike the VREP handler, exceptions go to ShowException; the finally block also
                // runs on the early returns made before the wait window opens.
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Builds the query: a DZMH root in DzmhNamespace with a verze attribute, a vendor element,
        /// the employer's variable symbol, and the month and year from the shared fields. It reads
        /// Hlavicka directly, so both callers check the variable symbol first.
        /// </summary>
        private System.Xml.Linq.XDocument VygenerujDzmhXml()
        {
            var root = new System.Xml.Linq.XElement(
                DzmhNamespace + "DZMH",
                new System.Xml.Linq.XAttribute("verze", "2025.0"),
                new System.Xml.Linq.XElement(
                    DzmhNamespace + "VENDOR",
                    new System.Xml.Linq.XAttribute("productName", "Torravio ERP"),
                    new System.Xml.Linq.XAttribute("productVersion", "JMHZ-DZMH")),
                new System.Xml.Linq.XElement(DzmhNamespace + "variabilniSymbol", Hlavicka.VariabilniSymbol),
                new System.Xml.Linq.XElement(DzmhNamespace + "mesic", mesic),
                new System.Xml.Linq.XElement(DzmhNamespace + "rok", rok));

            return new System.Xml.Linq.XDocument(new System.Xml.Linq.XDeclaration("1.0", "utf-8", null), root);
        }

        /// <summary>
        /// Reads a DZMH reply. A GovTalkMessage root is handed to NactiDzmhOdpovedZGovTalkObalky;
        /// otherwise the elements are read directly under the root, missing elements give null
        /// strings through ?., and numbers and dates pass through ParseInt and ParseDateTime.
        /// </summary>
        private DzmhOdpovedDto NactiDzmhOdpoved(System.Xml.XmlDocument odpovedXml)
        {
            // The XmlDocument is re-parsed from OuterXml so it can be read with LINQ to XML.
            var xml = System.Xml.Linq.XDocument.Parse(odpovedXml.OuterXml);
            var root = xml.Root;
            if (root?.Name.LocalName == "GovTalkMessage")
            {
                return NactiDzmhOdpovedZGovTalkObalky(xml);
            }

            var odpoved = new DzmhOdpovedDto
            {
                VariabilniSymbol = root?.Element(DzmhNamespace + "variabilniSymbol")?.Value,
                IdPodani = root?.Element(DzmhNamespace + "idPodani")?.Value,
                Mesic = ParseInt(root?.Element(DzmhNamespace + "mesic")?.Value),
                Rok = ParseInt(root?.Element(DzmhNamespace + "rok")?.Value)
            };

            // The status block is optional; if it is absent, the status fields are left unset.
            var stav = root?.Element(DzmhNamespace + "stavMH");
            if (stav != null)
            {
                odpoved.StavKod = ParseInt(stav.Element(DzmhNamespace + "kod")?.Value);
                odpoved.StavNazev = stav.Element(DzmhNamespace + "nazev")?.Value;
                odpoved.DatumZpracovani = ParseDateTime(stav.Element(DzmhNamespace + "datumZpracovani")?.Value);
            }

            var protokoly = root?.Element(DzmhNamespace + "protokoly");
            if (protokoly != null)
            {
                // Each protokol element becomes one protocol in document order, together with its
                // chyba entries; a protocol without chybySeznam gets no errors.
                foreach (var protokolElement in protokoly.Elements(DzmhNamespace + "protokol"))
                {
                    var protokol = new DzmhProtokolDto
                    {
                        DatumProtokolu = ParseDateTime(protokolElement.Element(DzmhNamespace + "datumProtokolu")?.Value),
                        DatumPodani = ParseDateTime(protokolElement.Element(DzmhNamespace + "datumPodani")?.Value),
                        IdKonkretnihoPodani = protokolElement.Element(DzmhNamespace + "idKonkretnihoPodani")?.Value,
                        Kod = ParseInt(protokolElement.Element(DzmhNamespace + "kod")?.Value),
                        Nazev = protokolElement.Element(DzmhNamespace + "nazev")?.Value
                    };

                    var chybySeznam = protokolElement.Element(DzmhNamespace + "chybySeznam");
                    if (chybySeznam != null)
                    {
                        foreach (var chybaElement in chybySeznam.Elements(DzmhNamespace + "chyba"))
                        {
                            protokol.Chyby.Add(new DzmhChybaDto
                            {
                                Id = chybaElement.Element(DzmhNamespace + "id")?.Value,
                                TypChyby = chybaElement.Element(DzmhNamespace + "typChyby")?.Value,
                                CastPodani = chybaElement.Element(DzmhNamespace + "castPodani")?.Value,
                                IdFormulare = chybaElement.Element(DzmhNamespace + "idFormulare")?.Value,
                                Kod = ParseInt(chybaElement.Element(DzmhNamespace + "kod")?.Value),
                                Popis = chybaElement.Element(DzmhNamespace + "popis")?.Value
                            });
                        }
                    }

                    odpoved.Protokoly.Add(protokol);
                }
            }

            return odpoved;
        }
    }
}
