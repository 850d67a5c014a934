/*
 * Keeps work-time reports, attendance records and shifts in step with each other and with approved
 * vacations, for shifts stored through XPO sessions. Approved vacations come from date-overlap
 * queries that treat a missing state as approved. They are written into shifts as vacation work
 * reports through GenerujVykazAbsence, and removed again unless another approved vacation still
 * covers the day. Attendance records of a shift are re-chained in time order, and their durations
 * are summed into the shift's daily work, absence and break totals, with a minimum break enforced.
 * Shift schedules can also be generated for a date range, adding holiday obstacles and vacations
 * along the way.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    public class BLDochazka
    {
        /// <summary>
        /// Code of the vacation work item. DejPraciDovolene looks it up, and the full-day absence
        /// check compares a shift's absence code with it.
        /// </summary>
        public const string KodPraceDovolena = "DOV";

        public const string HlaseniSchvaleneDovolene = "Den kryje schválená dovolená. Nejdřív ji v kalendáři dovolených přepněte do stavu Plán, pak ji lze zrušit.";

        /// <summary>
        /// Creates, updates or deletes the single report of the given work item on a shift. With
        /// vymazat it only deletes an existing report and revalidates the shift. Otherwise the
        /// report's duration is the sum of DobaSmeny of the shift's attendance records whose type
        /// maps to this work item. If there are none, it is the shift's daily fund, or half of it
        /// when pulden is set: a fund of 8 gives 8 h, or 4 h for a half day.
        /// </summary>
        public virtual void GenerujVykazAbsence(PracovniSmena smena, PolozkaPrace prace, bool vymazat, bool pulden = false)
        {
            PohybPrace vykaz = null;
            // The filtered collection is disposed once its first match has been read. Any further
            // matching reports are left untouched.
            using (XPCollection<PohybPrace> collection = new XPCollection<PohybPrace>(smena.PohybyPrace,
                CriteriaOperator.Parse("Prace.Oid=? and Smena.Oid=?", prace.Oid, smena.Oid)))
            {
                if (collection.Count > 0)
                {
                    vykaz = collection[0];
                }
            }
            if (vymazat)
            {
                if (vykaz != null)
                {
                    vykaz.Delete();
                    smena.ForceObjectValidation();
                }
            }
            else
            {
                // A report found in the shift but already marked deleted is not revived; a new one
                // is created in the shift's session instead.
                if (vykaz == null || vykaz.IsDeleted)
                {
                    vykaz = new PohybPrace(smena.Session);
                }
                vykaz.Smena = smena;
                vykaz.Prace = prace;
                // Both report dates come from the date part of the shift's planned end, so a shift
                // running past midnight is reported on the following day.
                vykaz.Datum = vykaz.DatumDo = vykaz.Smena.ZakladniDobaDo.Date;
                TimeSpan absenceDoba = TimeSpan.Zero;
                foreach (ZaznamDochazky zaznam in vykaz.Smena.Dochazka)
                {
                    if (zaznam.TypDochazky != null && zaznam.TypDochazky.Prace == prace)
                    {
                        absenceDoba += zaznam.DobaSmeny;
                    }
                }
                if (absenceDoba == TimeSpan.Zero && prace != null)
                {
                    vykaz.Doba = TimeSpan.FromHours(smena.DenniFond / (pulden ? 2 : 1));
                }
                else
                {
                    vykaz.Doba = absenceDoba;
                }
            }
        }

        /// <summary>
        /// Returns the first work item with the vacation code, or null when the session has none.
        /// Callers turn that null into an error or a no-op.
        /// </summary>
        public virtual PolozkaPrace DejPraciDovolene(Session session)
        {
            return session.Query<PolozkaPrace>().FirstOrDefault(x => x.Kod == KodPraceDovolena);
        }

        /// <summary>
        /// A null state counts as approved, which matches the queries below that accept Stav ==
        /// null. A null vacation is never approved.
        /// </summary>
        public static bool JeSchvalenaDovolena(SubjektDovolena dovolena)
        {
            if (dovolena != null)
            {
                if (dovolena.Stav.HasValue)
                    return dovolena.Stav == StavDovoleneEnum.Schvalen;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resolves the employee to its person subject. A null employee yields an empty array
        /// through the subject overload.
        /// </summary>
        public static SubjektDovolena[] NactiSchvaleneDovolene(Zamestnanec zamestnanec, DateTime odeDne, DateTime poDen)
        {
            return NactiSchvaleneDovolene(zamestnanec?.Osoba, odeDne, poDen);
        }

        /// <summary>
        /// Returns approved or stateless vacations of the subject that overlap the closed day
        /// range. Overlap means the vacation starts on or before the last day and ends on or after
        /// the first day. For a range of the 10th to the 12th, a vacation from the 12th to the 15th
        /// is included. Times of day are ignored on both sides.
        /// </summary>
        public static SubjektDovolena[] NactiSchvaleneDovolene(Subjekt subjekt, DateTime odeDne, DateTime poDen)
        {
            if (subjekt == null)
                return Array.Empty<SubjektDovolena>();
            DateTime datumOd = odeDne.Date;
            DateTime datumDo = poDen.Date;
            return subjekt.Session.Query<SubjektDovolena>()
                .Where(x => x.Subjekt != null && x.Subjekt.Oid == subjekt.Oid
                    && x.DatumOd.Date <= datumDo && x.DatumDo.Date >= datumOd
                    && (x.Stav == null || x.Stav == StavDovoleneEnum.Schvalen))
                .ToArray();
        }

        /// <summary>
        /// Událost vyvolaná při změně schválených dovolených.
        /// </summary>
        public static event Action ZmenaDovolenych;

        /// <summary>
        /// Raises the static event when handlers are attached. Handlers stay attached for the
        /// process lifetime unless they unsubscribe.
        /// </summary>
        public static void OznamZmenuDovolenych()
        {
            ZmenaDovolenych?.Invoke();
        }

        /// <summary>
        /// Zda den kryje schválená dovolená subjektu.
        /// </summary>
        public static bool JeDenKrytSchvalenouDovolenou(Subjekt subjekt, DateTime den)
        {
            return NactiSchvaleneDovolene(subjekt, den, den).Length > 0;
        }

        /// <summary>
        /// Varianta bez instance Subjektu, jen se session a oid subjektu.
        /// Kritéria jsou stejná jako v JeDenKrytSchvalenouDovolenou pro instanci subjektu.
        /// </summary>
        public static bool JeDenKrytSchvalenouDovolenou(Session session, int subjektOid, DateTime den)
        {
            // A missing session or a non-positive oid means no coverage, without querying. Any()
            // stops at the first matching vacation instead of loading an array.
            if (session == null || subjektOid <= 0)
                return false;
            DateTime datum = den.Date;
            return session.Query<SubjektDovolena>()
                .Any(x => x.Subjekt != null && x.Subjekt.Oid == subjektOid
                    && x.DatumOd.Date <= datum && x.DatumDo.Date >= datum
                    && (x.Stav == null || x.Stav == StavDovoleneEnum.Schvalen));
        }

        /// <summary>
        /// True only when the shift's full-day absence uses the vacation code and an approved
        /// vacation of the same subject covers the day the shift starts.
        /// </summary>
        public static bool JeCelodenniAbsenceSchvalenaDovolena(PracovniSmena smena)
        {
            if (smena?.Subjekt == null)
                return false;
            if (smena.CelodenniAbsence?.Kod != KodPraceDovolena)
                return false;
            return JeDenKrytSchvalenouDovolenou(smena.Subjekt, smena.ZakladniDobaOd.Date);
        }

        /// <summary>
        /// Writes vacation reports into every shift of the vacation's subject that starts within
        /// the vacation and has a positive daily fund. A vacation that is not approved, or has no
        /// subject, needs no work and returns true. Returns false with a message only when such
        /// shifts exist but the vacation work item is missing.
        /// </summary>
        public virtual bool DoplnDovolenouDoSmen(SubjektDovolena dovolena, out string chyba)
        {
            chyba = null;
            if (!JeSchvalenaDovolena(dovolena) || dovolena.Subjekt == null)
                return true;
            DateTime datumOd = dovolena.DatumOd.Date;
            // An end date before the start is treated as a single-day vacation on the start date.
            DateTime datumDo = dovolena.DatumDo.Date < datumOd ? datumOd : dovolena.DatumDo.Date;
            int subjektOid = dovolena.Subjekt.Oid;
            PracovniSmena[] smeny = dovolena.Session.Query<PracovniSmena>()
                .Where(x => x.Subjekt != null
                    && x.Subjekt.Oid == subjektOid
                    && x.ZakladniDobaOd.Date >= datumOd
                    && x.ZakladniDobaOd.Date <= datumDo)
                .ToArray()
                .Where(x => x.DenniFond > 0)
                .ToArray();
            // No matching shifts returns before the work-item lookup, so a missing work item is
            // not an error here.
            if (smeny.Length == 0)
                return true;
            PolozkaPrace prace = DejPraciDovolene(dovolena.Session);
            if (prace == null)
            {
                chyba = "Nenalezena prace s kodem DOV.";
                return false;
            }
            foreach (PracovniSmena smena in smeny)
            {
                DoplnDovolenouDoSmeny(smena, dovolena, prace);
            }
            return true;
        }

        /// <summary>
        /// Deletes the vacation report from the subject's shifts within the vacation's days,
        /// whatever the vacation's state. Days still covered by another approved or stateless
        /// vacation of the same subject keep their report. It always returns true; an unset start
        /// date, a missing subject or a missing work item means there is nothing to remove.
        /// </summary>
        public virtual bool OdeberDovolenouZeSmen(SubjektDovolena dovolena, out string chyba)
        {
            chyba = null;
            if (dovolena?.Subjekt == null || dovolena.DatumOd == DateTime.MinValue)
                return true;
            DateTime datumOd = dovolena.DatumOd.Date;
            DateTime datumDo = dovolena.DatumDo.Date < datumOd ? datumOd : dovolena.DatumDo.Date;
            int subjektOid = dovolena.Subjekt.Oid;
            PracovniSmena[] smeny = dovolena.Session.Query<PracovniSmena>()
                .Where(x => x.Subjekt != null
                    && x.Subjekt.Oid == subjektOid
                    && x.ZakladniDobaOd.Date >= datumOd
                    && x.ZakladniDobaOd.Date <= datumDo)
                .ToArray();
            if (smeny.Length == 0)
                return true;
            PolozkaPrace prace = DejPraciDovolene(dovolena.Session);
            if (prace == null)
                return true;
            int dovolenaOid = dovolena.Oid;
            // Loads only the date ranges of the other overlapping vacations, so the per-day check
            // below runs in memory without further queries.
            var ostatniDovolene = dovolena.Session.Query<SubjektDovolena>()
                .Where(x => x.Subjekt != null
                    && x.Subjekt.Oid == subjektOid
                    && x.Oid != dovolenaOid
                    && x.DatumOd.Date <= datumDo
                    && x.DatumDo.Date >= datumOd
                    && (x.Stav == null || x.Stav == StavDovoleneEnum.Schvalen))
                .Select(x => new { od = x.DatumOd, doDate = x.DatumDo })
                .ToArray();
            foreach (PracovniSmena smena in smeny)
            {
                DateTime den = smena.ZakladniDobaOd.Date;
                if (ostatniDovolene.Any(x => x.od.Date <= den && x.doDate.Date >= den))
                    continue;
                // Deleting through GenerujVykazAbsence also revalidates the shift. The flags and
                // the second validation afterwards make the shift recalculate its reported work.
                GenerujVykazAbsence(smena, prace, true);
                smena.PrepocistVykazanouPraci = true;
                smena.ValidationGroupIndex = 1;
                smena.ForceObjectValidation();
            }
            return true;
        }

        /// <summary>
        /// Doplní do směny absenci dovolené, pokud den směny kryje některá ze schválených dovolených.
        /// </summary>
        public virtual bool DoplnSchvalenouDovolenouDoSmeny(PracovniSmena smena, PolozkaPrace praceDovolena,
            SubjektDovolena[] schvaleneDovolene, out string chyba)
        {
            // Returns true without change for a missing shift, a non-positive daily fund or a day
            // with no covering approved vacation. The approval check is repeated because the
            // caller's array may contain vacations in any state.
            chyba = null;
            if (smena == null || smena.DenniFond <= 0)
                return true;
            DateTime den = smena.ZakladniDobaOd.Date;
            SubjektDovolena dovolena = schvaleneDovolene?.FirstOrDefault(x =>
                JeSchvalenaDovolena(x) && x.DatumOd.Date <= den && x.DatumDo.Date >= den);
            if (dovolena == null)
                return true;
            if (praceDovolena == null)
            {
                chyba = "Nenalezena prace s kodem DOV.";
                return false;
            }
            DoplnDovolenouDoSmeny(smena, dovolena, praceDovolena);
            return true;
        }

        /// <summary>
        /// A half-day flag is passed only for a half-day vacation that starts and ends on the same
        /// date; a multi-day vacation gets the full daily fund on each day. The shift is then
        /// marked for recalculation and revalidated.
        /// </summary>
        private void DoplnDovolenouDoSmeny(PracovniSmena smena, SubjektDovolena dovolena, PolozkaPrace praceDovolena)
        {
            bool celodenni = dovolena.PulDen && dovolena.DatumOd.Date == dovolena.DatumDo.Date;
            GenerujVykazAbsence(smena, praceDovolena, false, celodenni);
            smena.PrepocistVykazanouPraci = true;
            smena.ValidationGroupIndex = 1;
            smena.ForceObjectValidation();
        }

        #region Vytvoření záznamů docházky ze směn

        /// <summary>
        /// Code of the attendance type assigned to arrival records when attendance is regenerated.
        /// </summary>
        public static string KodTypDochazky { get => "SM"; }

        /// <summary>
        /// Returns the first attendance type with that code, or null. GenerujDochazkuSmeny then
        /// assigns null to arrivals.
        /// </summary>
        public static TypPrichodOdchod DejTypSmeny(Session session)
        {
            using (XPCollection<TypPrichodOdchod> collection = new XPCollection<TypPrichodOdchod>(session, TypPrichodOdchod.Fields.Kod == KodTypDochazky))
            {
                if (collection.Count > 0)
                {
                    return collection[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Regenerates attendance for every shift starting on or after a fixed start date in one
        /// new data space, then saves once. A failed save shows the data space's exception instead
        /// of throwing.
        /// </summary>
        public static void PrepoctiDochazkuSmen()
        {
            using (var session = new DatovyProstor<PracovniSmena>((string)null, true))
            {
                BLDochazka logika = new BLDochazka();
                foreach (var smena in session.Session.Query<PracovniSmena>().Where(s => s.ZakladniDobaOd >= new DateTime(2013, 1, 1)))
                {
                    logika.GenerujDochazkuSmeny(smena);
                }
                if (!session.Save(true))
                {
                    SupervisorCore.ShowException(session.Exception);
                }
            }
        }

        /// <summary>
        /// Generování výkazu práce na základě záznamů docházky.
        /// </summary>
        public virtual void AktualizujVykazSmeny(PracovniSmena smena)
        {
            // Each qualifying record regenerates the report of its own work item from all matching
            // records of the shift. Because the record itself contributes at least a minute, the
            // result is the summed duration and not the fund-based default.
            foreach (ZaznamDochazky zaznam in smena.Dochazka)
            {
                // výkaz se generuje pouze v případě, že doba docházky je minimálně 1 minuta
                // aby se zbytečně nevznikaly výkazy s nulovou absencí v případě uzavření směny posledním záznamem absence
                if (zaznam.TypDochazky != null && zaznam.TypDochazky.Prace != null && zaznam.DobaSmeny >= new TimeSpan(0, 1, 0))
                {
                    GenerujVykazAbsence(smena, zaznam.TypDochazky.Prace, false, zaznam.DobaSmeny.TotalHours / 2 < smena.DenniFond / 2);
                }
            }
        }

        /// <summary>
        /// Generování záznamů docházky na základě směny (plánovaná doba).
        /// </summary>
        public virtual void GenerujDochazkuSmeny(PracovniSmena smena, TypPrichodOdchod typDochazkySmena = null, bool pridejukonceni = false)
        {
            // Callers regenerating many shifts pass the type in, so the lookup happens only once.
            if (typDochazkySmena == null)
            {
                typDochazkySmena = DejTypSmeny(smena.Session);
            }
            // vymazat záznamy generované programem, aby se znova přegenerovaly
            smena.Dochazka.Sorting.Add(new SortProperty(ZaznamDochazky.Fields.Cas, DevExpress.Xpo.DB.SortingDirection.Ascending));
            // Walks backwards so deleting program-generated records does not shift the indexes
            // still to be visited. Manual records lose their links so the chain can be rebuilt in
            // time order.
            for (int i = smena.Dochazka.Count - 1; i >= 0; i--)
            {
                if (smena.Dochazka[i].TypZapisu == ZaznamDochazky.TypZapisuDochazkyEnum.GenerovanýProgramem)
                {
                    smena.Dochazka[i].Delete();
                }
                else
                {
                    smena.Dochazka[i].Nasledujici = null;
                    smena.Dochazka[i].Predchazejici = null;
                }
            }
            ZaznamDochazky posledni = null;
            TimeSpan dilcidelka = TimeSpan.Zero;
            TimeSpan absence = TimeSpan.Zero;
            TimeSpan prestavka = TimeSpan.Zero;
            ZaznamDochazky zaznamKonceSmeny = null;
            if (pridejukonceni)
            {
                // An end record is added only for today's shift whose last record is not an end of
                // shift and lies in the past. It reuses the last record's type, so time counts up
                // to now.
                if (smena.ZakladniDobaOd.Date == DateTime.Today && smena.Dochazka.Count > 0 && !(smena.Dochazka[smena.Dochazka.Count - 1].JeKonecSmeny) && smena.Dochazka[smena.Dochazka.Count - 1].Cas < DateTime.Now)
                {
                    ZaznamDochazky zaznam = new ZaznamDochazky(smena.Session);
                    zaznam.Smena = smena;
                    zaznam.Kdo = smena.Subjekt.Uzivatel;
                    zaznam.TypDochazky = smena.Dochazka[smena.Dochazka.Count - 1].TypDochazky;
                    zaznam.CasSystem = DateTime.Now;
                    zaznam.Cas = DateTime.Now;
                    zaznam.TypZapisu = ZaznamDochazky.TypZapisuDochazkyEnum.GenerovanýProgramem;
                    zaznam.Kdo = smena.Subjekt.Uzivatel;
                    zaznam.Poznamka = "Aut. generováno pro aktuální stav směny";
                    zaznamKonceSmeny = zaznam;
                }
            }
            int i1 = 0;
            // For each record, the previous one gets its duration: from its time to CasDo, clipped
            // to a window on the shift's day. The link to the following record is already in place
            // when CasDo is read. The last record's duration is not computed by this loop.
            foreach (ZaznamDochazky zaznam in smena.Dochazka)
            {
                i1++;
                // Only the last record in the sorted collection may remain marked as the end of
                // the shift.
                if (i1 != smena.Dochazka.Count)
                {
                    zaznam.JeKonecSmeny = false;
                }
                if (posledni != null)
                {
                    posledni.Nasledujici = zaznam;
                    zaznam.Predchazejici = posledni;
                    zaznam.JeZacatekSmeny = false;
                }
                if (zaznam.JePrichod)
                {
                    zaznam.TypDochazky = typDochazkySmena;
                }
                if (zaznam.JeKonecSmeny)
                {
                    zaznam.TypDochazky = null;
                }
                if (posledni != null && posledni.TypDochazky != null)
                {
                    DateTime datumOd = posledni.Cas;
                    DateTime datumDo = posledni.CasDo;
                    if (posledni.Smena != null)
                    {
                        DateTime smenaOd = posledni.Smena.ZakladniDobaOd.Date;
                        DateTime smenaDo = posledni.Smena.ZakladniDobaOd.Date.AddDays(1);
                        // With this project flag the window starts at 8:00 for absences and at
                        // 5:30 for other kinds. It ends at 14:00 for breaks when OmezitObed is
                        // set, otherwise at midnight. Without the flag the window is the whole
                        // calendar day.
                        if (SupervisorKlasikCore.Projekt2010)
                        {
                            if (posledni.TypDochazky.DruhDoby == DruhPracovniDobyEnum.Absence)
                            {
                                smenaOd = posledni.Smena.ZakladniDobaOd.Date.AddHours(8);
                            }
                            else
                            {
                                smenaOd = posledni.Smena.ZakladniDobaOd.Date.AddHours(5.5);
                            }
                            if (posledni.TypDochazky.DruhDoby == DruhPracovniDobyEnum.Přestavka && OmezitObed)
                            {
                                smenaDo = posledni.Smena.ZakladniDobaOd.Date.AddHours(14);
                            }
                            else
                            {
                                smenaDo = posledni.Smena.ZakladniDobaOd.Date.AddHours(24);
                            }
                        }
                        if (datumOd <= smenaOd)
                        {
                            datumOd = smenaOd;
                        }
                        if (datumDo >= smenaDo)
                        {
                            datumDo = smenaDo;
                        }
                    }
                    TimeSpan rozdil;
                    // A record ending before its clipped start, for example an absence before
                    // 8:00, contributes zero rather than a negative time.
                    if (datumDo > datumOd)
                    {
                        rozdil = datumDo - datumOd;
                    }
                    else
                    {
                        rozdil = TimeSpan.Zero;
                    }
                    posledni.DobaSmeny = rozdil;
                    posledni.Nasledujici = zaznam;
                    if (posledni.TypDochazky.DruhDoby == DruhPracovniDobyEnum.OdpracovanáDoba)
                    {
                        dilcidelka += rozdil;
                    }
                    if (posledni.TypDochazky.DruhDoby == DruhPracovniDobyEnum.Absence)
                    {
                        absence += rozdil;
                    }
                    if (posledni.TypDochazky.DruhDoby == DruhPracovniDobyEnum.Přestavka)
                    {
                        prestavka += rozdil;
                    }
                }
                posledni = zaznam;
            }
            smena.DenniDochazkaPrace = dilcidelka;
            smena.DenniDochazkaAbsence = absence;
            smena.DenniDochazkaPrestavka = prestavka;
            // Minimum break rule: above the limit, missing break time up to 30 minutes moves from
            // work to break. Limit 6 h, work 6:20, no break: only 20 minutes move, giving 6:00
            // work and 0:20 break. Work 7:00 with a 10-minute break: 20 minutes move, giving 6:40
            // and 0:30.
            double limitsměny = SupervisorKlasikCore.Projekt2010 ? 5.5 : 6;
            if (dilcidelka > TimeSpan.FromHours(limitsměny) && prestavka < TimeSpan.FromMinutes(30))
            {
                TimeSpan doplnitpristavka;
                if (dilcidelka > TimeSpan.FromHours(limitsměny + 0.5))
                {
                    doplnitpristavka = TimeSpan.FromMinutes(30) - prestavka;
                }
                else
                {
                    doplnitpristavka = dilcidelka - TimeSpan.FromHours(limitsměny) - prestavka;
                    if (doplnitpristavka < TimeSpan.Zero)
                    {
                        doplnitpristavka = TimeSpan.Zero;
                    }
                }
                smena.DenniDochazkaPrace -= doplnitpristavka;
                smena.DenniDochazkaPrestavka += doplnitpristavka;
            }
            // Work and absence are truncated to whole minutes after the break adjustment; the
            // break total is left as computed.
            smena.DenniDochazkaPrace = TimeSpan.FromMinutes((int)smena.DenniDochazkaPrace.TotalMinutes);
            smena.DenniDochazkaAbsence = TimeSpan.FromMinutes((int)smena.DenniDochazkaAbsence.TotalMinutes);
            if (zaznamKonceSmeny != null)
            {
                zaznamKonceSmeny.Fake = true;
            }
        }

        /// <summary>
        /// Ensures one shift per day from odeDne to poDen, both inclusive; Monday to Friday gives
        /// five iterations. Because exit stays true, weekend days are processed too. They get a
        /// whole-day span with zero fund, while weekdays get 8:00–16:30 and the subject's daily
        /// fund. An existing shift for the day is reused and overwritten.
        /// </summary>
        public virtual void GenerujRozpisSmen(Subjekt subjekt, DateTime odeDne, DateTime poDen,
            bool generovatprekazkusvatek = false, XPCollection<StatniSvatek> svatky = null, PolozkaPrace prekazkasvatek = null)
        {
            DateTime proDen;
            Zamestnanec zamestnanec = subjekt?.Zamestnanec;
            // Approved vacations are loaded once for the whole range, and the vacation work item
            // is looked up only when some exist.
            SubjektDovolena[] schvaleneDovolene = NactiSchvaleneDovolene(subjekt, odeDne, poDen);
            PolozkaPrace praceDovolena = schvaleneDovolene.Length > 0 ? DejPraciDovolene(subjekt.Session) : null;
            bool exit = true;
            PracovniSmena smena = null;
            int days = (poDen - odeDne).Days + 1;
            for (int i = 0; i < days; i++)
            {
                proDen = odeDne.AddDays(i).Date;
                if (proDen.DayOfWeek != DayOfWeek.Saturday && proDen.DayOfWeek != DayOfWeek.Sunday || exit)
                {
                    smena = null;
                    foreach (var sm in subjekt.Smeny.Where(x => x.ZakladniDobaOd.Date == proDen.Date))
                    {
                        smena = sm;
                        break;
                    }
                    if (smena == null)
                    {
                        smena = new PracovniSmena(subjekt.Session);
                        smena.Subjekt = subjekt;
                    }
                    if (proDen.DayOfWeek == DayOfWeek.Saturday || proDen.DayOfWeek == DayOfWeek.Sunday)
                    {
                        smena.ZakladniDobaOd = proDen.Date;
                        smena.ZakladniDobaDo = proDen.Date.AddDays(1).AddMinutes(-1);
                        smena.DenniFond = 0;
                    }
                    else
                    {
                        smena.ZakladniDobaOd = proDen.Date.AddHours(8);
                        smena.ZakladniDobaDo = proDen.Date.AddHours(16).AddMinutes(30);
                        smena.DenniFond = subjekt.DenniFond;
                    }
                }
                // Holiday obstacles are added only on weekdays and need svatky and prekazkasvatek
                // when the flag is set. The holiday filter is cleared after each day so the
                // collection is left unfiltered.
                if ((proDen.DayOfWeek != DayOfWeek.Saturday && proDen.DayOfWeek != DayOfWeek.Sunday) && generovatprekazkusvatek && smena != null)
                {
                    svatky.Filter = new BinaryOperator("Datum", proDen);
                    if (svatky.Count > 0)
                    {
                        GenerujVykazAbsence(smena, prekazkasvatek, false);
                    }
                    svatky.Filter = null;
                }
                if (smena != null && schvaleneDovolene.Length > 0)
                {
                    string chybaDovolene;
                    // The error text is ignored, so a missing vacation work item leaves the shift
                    // without a vacation report and does not stop the generation.
                    DoplnSchvalenouDovolenouDoSmeny(smena, praceDovolena, schvaleneDovolene, out chybaDovolene);
                }
            }
            if (zamestnanec != null)
            {
                // Clears any filter left on the shift collection of the employee's person.
                zamestnanec.Osoba.Smeny.Filter = null;
            }
        }

        /// <summary>
        /// Generování docházky za dané období.
        /// </summary>
        public virtual void GenerujDochazkuSmen(Subjekt subjekt, DateTime odeDne, DateTime poDen)
        {
            // Regenerates attendance only for shifts that start on or after odeDne and end on or
            // before poDen, comparing dates only. A shift ending after poDen is skipped. The shift
            // attendance type is read once and shared.
            if (subjekt.Smeny != null)
            {
                using (XPCollection<TypPrichodOdchod> kolekce = new XPCollection<TypPrichodOdchod>(subjekt.Session, TypPrichodOdchod.Fields.Kod == "SM"))
                {
                    TypPrichodOdchod typdochazkysmeny = null;
                    if (kolekce.Count > 0)
                    {
                        typdochazkysmeny = kolekce[0];
                    }
                    foreach (PracovniSmena smena in subjekt.Smeny)
                    {
                        if (smena.ZakladniDobaOd.Date >= odeDne.Date)
                        {
                            if (smena.ZakladniDobaDo.Date <= poDen.Date)
                            {
                                GenerujDochazkuSmeny(smena, typdochazkysmeny);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Present means the latest arrival or departure within the two days before the given time,
        /// by default now, is an arrival. No such record within that window means not present.
        /// </summary>
        public static bool JePritomen(Subjekt zamestnanec, DateTime? proCas = null)
        {
            DateTime cas = proCas ?? DateTime.Now;
            ZaznamDochazky ubehlyZaznam = new XPQuery<ZaznamDochazky>(zamestnanec.Session)
                .Where(zaznam => zaznam.Smena.Subjekt == zamestnanec && zaznam.Cas <= cas && zaznam.Cas >= cas.AddDays(-2)
                             && (zaznam.JePrichod || zaznam.JeOdchod))
                .OrderByDescending(zaznam => zaznam.Cas)
                .FirstOrDefault();
            if (ubehlyZaznam == null || ubehlyZaznam.JeOdchod)
                return false;
            return true;
        }

        /// <summary>
        /// Used only under the project flag in GenerujDochazkuSmeny, where it ends the break window
        /// at 14:00 instead of midnight. Defaults to true.
        /// </summary>
        public Boolean OmezitObed = true;

        /// <summary>
        /// Subjekty zaměstnanců docházkové nástěnky podle oid (neznámá oid se vynechají).
        /// </summary>
        public static Task<Subjekt[]> NactiZamestnanceAsync(Session session, int[] subjektOids)
        {
            // Oids with no matching subject are simply absent from the result, and the query runs
            // asynchronously.
            return session.Query<Subjekt>().Where(x => subjektOids.Contains(x.Oid)).ToArrayAsync();
        }

        /// <summary>
        /// Přehled celodenních absencí zaměstnanců v měsíci data: pro každý subjekt text jako
        /// "DOV 3., 4., NEM 12." (kód činnosti a dny). Subjekt bez absence má prázdný text.
        /// </summary>
        public static System.Collections.Generic.Dictionary<int, string> NactiPrehledAbsenceZamestnancu2(Session session, Subjekt[] zamestnanci, DateTime mesic)
        {
            // The month runs from the first day of mesic's month up to, but not including, the
            // first day of the next month.
            DateTime od = new DateTime(mesic.Year, mesic.Month, 1);
            DateTime doExcl = od.AddMonths(1);
            int[] oids = zamestnanci.Select(x => x.Oid).ToArray();
            var absence = session.Query<PracovniSmena>()
                .Where(x => x.Subjekt != null && oids.Contains(x.Subjekt.Oid)
                    && x.ZakladniDobaOd >= od && x.ZakladniDobaOd < doExcl)
                .ToArray()
                .Where(x => x.CelodenniAbsence != null)
                .Select(x => new { Subjekt = x.Subjekt.Oid, x.CelodenniAbsence.Kod, x.ZakladniDobaOd })
                .ToArray();
            // Distinct prevents a duplicate oid from making ToDictionary throw. For each subject,
            // days are grouped by absence code and listed once each in ascending order. A subject
            // without absences maps to an empty string.
            return oids.Distinct().ToDictionary(oid => oid, oid => string.Join(", ", absence
                .Where(x => x.Subjekt == oid)
                .GroupBy(x => x.Kod)
                .Select(g => g.Key + " " + string.Join(", ", g.Select(x => x.ZakladniDobaOd.Day).Distinct().OrderBy(d => d).Select(d => d + ".")))));
        }
    }
}
