/*
 * Validates vacation records at two levels: calendar entries (SubjektDovolena) and the payroll
 * vacation records (ZamestnanecDovolena) they create. When a calendar entry is committed, the
 * checks run in a fixed order, and the first failure sets e.Error and stops the rest. The checks
 * cover missing or reversed dates, overlaps, closed payroll periods and approver rights, followed
 * by a remaining-entitlement warning. After that, an approved entry is mirrored into a payroll
 * record and added to shifts, and a non-approved one has both removed. Deleting an entry detaches
 * automatic emails, deletes the payroll record and clears shifts. The second class blocks payroll
 * edits inside closed periods and supplies the closing-date helpers that the first class also
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
   [AXProxy(typeof(SubjektDovolena))]
   public class ValidaceSubjektDovolena : Validace<SubjektDovolena>
   {
      public ValidaceSubjektDovolena(AXSpace dataSpace)
         : base(dataSpace)
      {
      }


      public override IEnumerable<Type> DejValidacniLogiky()
      {
         return new[] { typeof(PracovniSmena) };
      }


      /// <summary>
      /// Each event reason is handled independently, so a single call may set defaults and also
      /// stamp the decision when a new editable record changes its Stav.
      /// </summary>
      public override void OnChanged(SubjektDovolena data, IAXObjectChangedEventArgs e)
      {
         base.OnChanged(data, e);

         // Defaults are applied only when a new record first becomes editable, so existing records
         // keep their stored values.
         if (data.IsNew && e.BecomeEditable)
            NastavVychoziHodnoty(data);

         if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && e.PropertyName == nameof(SubjektDovolena.Stav))
            NastavRozhodnuti(data);

         // The date checks run first, so the overlap, closing and entitlement steps below always
         // receive a start and an end that are set and in order.
         if (e.Reason == IAXObjectChangedReasonEnum.CommittingDataToParentDataSpace)
         {
            if (data.DatumOd == DateTime.MinValue || data.DatumDo == DateTime.MinValue)
            {
               e.Error = "Nelze zadat dovolenou bez datumu.";
               return;
            }

            // Only the date parts are compared, so a one-day vacation with equal dates passes.
            if (data.DatumDo.Date < data.DatumOd.Date)
            {
               e.Error = "Datum do nesmi byt pred datem od.";
               return;
            }

            string chyba = NajdiKoliziDovolene(data);
            if (chyba != null)
            {
               e.Error = chyba;
               return;
            }

            if (JePoUzaverceMezd(data))
            {
               e.Error = ValidaceZamestnanecDovolena.DejHlaseniUzaverkyMezd();
               return;
            }

            // A null Stav or Plan needs no approver; any other state requires the logged-in user
            // to pass JeSchvalovatel.
            if (data.Stav.HasValue && data.Stav != StavDovoleneEnum.Plan && !JeSchvalovatel(data))
            {
               e.Error = "Dovolenou muze schvalit jen nadrizeny, mzdy nebo administrator.";
               return;
            }

            // This step only shows a dialog and never sets e.Error, so a low balance warns the
            // user but does not block the commit.
            ZkontrolujZustatekDovolene(data);

            // Captured before synchronization, because SynchronizujMzdovouDovolenou may clear the
            // link when the entry is no longer approved.
            bool bylaMzdovaSeSmenami = data.ZamestnanecDovolena != null;

            if (!SynchronizujMzdovouDovolenou(data, out string chybaMzdy))
            {
               e.Error = chybaMzdy;
               return;
            }

            // Approved entries are written into shifts; otherwise shifts are cleared only if a
            // payroll record existed, which is taken as the sign that the entry had been in
            // shifts.
            if (BLDochazka.JeSchvalenaDovolena(data))
            {
               if (!new BLDochazka().DoplnDovolenouDoSmen(data, out string chybaSmen))
                  e.Error = chybaSmen;
            }
            else if (bylaMzdovaSeSmenami)
            {
               if (!new BLDochazka().OdeberDovolenouZeSmen(data, out string chybaSmen))
                  e.Error = chybaSmen;
            }
         }

         if (e.Reason == IAXObjectChangedReasonEnum.AfterDeleted)
         {
            OdpojAutomatickeEmaily(data);

            // Evaluated before SmazMzdovouDovolenou clears the payroll link, which would otherwise
            // hide that the entry was in shifts.
            bool bylaMzdovaSeSmenami = BLDochazka.JeSchvalenaDovolena(data) || data.ZamestnanecDovolena != null;

            // If the payroll record falls in a closed period, the deletion reports that error and
            // leaves the shifts untouched.
            if (!SmazMzdovouDovolenou(data, out string chyba))
            {
               e.Error = chyba;
               return;
            }

            if (bylaMzdovaSeSmenami)
            {
               if (!new BLDochazka().OdeberDovolenouZeSmen(data, out string chybaSmen))
                  e.Error = chybaSmen;
            }
         }
      }


      /// <summary>
      /// Clears the automatic-email reference on every Aktivita whose stored GUID matches this
      /// record. New records, records without GUID generation and an empty GUID are skipped,
      /// because such records cannot be referenced yet.
      /// </summary>
      private static void OdpojAutomatickeEmaily(SubjektDovolena data)
      {
         if (data == null || data.IsNew || !data.GenerujeGUID)
            return;

         Guid guid = data.GUID?.GUID ?? Guid.Empty;
         if (guid == Guid.Empty)
            return;

         // The results are materialized with ToList before the loop assigns null to the queried
         // property.
         foreach (Aktivita aktivita in data.Session.Query<Aktivita>().Where(x => x.DataAutomatickehoEmailu.GUID == guid).ToList())
            aktivita.DataAutomatickehoEmailu = null;
      }


      /// <summary>
      /// Fills Stav with Plan, DatumZadosti with today and Subjekt with the logged-in user's
      /// subject, but only where these are still empty.
      /// </summary>
      private static void NastavVychoziHodnoty(SubjektDovolena data)
      {
         if (!data.Stav.HasValue)
            data.Stav = StavDovoleneEnum.Plan;

         if (data.DatumZadosti == DateTime.MinValue)
            data.DatumZadosti = DateTime.Today;

         if (data.Subjekt != null)
            return;

         // An Oid of 0 means no subject was found; the employee's person is then tried, and if
         // that also gives 0, Subjekt stays null.
         int subjektOid = Uzivatel.PrihlasenehyUzivatel?.Subjekt?.Oid ?? 0;
         if (subjektOid <= 0)
            subjektOid = Uzivatel.PrihlasenehyUzivatel?.Zamestnanec?.Osoba?.Oid ?? 0;

         if (subjektOid > 0)
            data.Subjekt = data.Session.GetObjectByKey<Subjekt>(subjektOid);
      }


      /// <summary>
      /// Schvalen and Neschvaleno record who decided and when; returning to Plan erases the
      /// decision; any other state leaves it unchanged.
      /// </summary>
      private static void NastavRozhodnuti(SubjektDovolena data)
      {
         if (data.Stav == StavDovoleneEnum.Schvalen || data.Stav == StavDovoleneEnum.Neschvaleno)
         {
            data.RozhodnutiDatum = DateTime.Now;
            data.RozhodnutiUzivatel = Uzivatel.DejPrihlasenehoUzivatele(data.Session);
         }
         else if (data.Stav == StavDovoleneEnum.Plan)
         {
            data.RozhodnutiDatum = null;
            data.RozhodnutiUzivatel = null;
         }
      }


      /// <summary>
      /// Returns a message for the first other calendar entry of the same subject whose dates
      /// overlap this one inclusively, or null. For example, an existing 10–12 and a new 12–15
      /// collide on day 12. Entries in every state count, Neschvaleno included.
      /// </summary>
      private static string NajdiKoliziDovolene(SubjektDovolena data)
      {
         int osobaOid = data.Subjekt?.Oid ?? 0;
         if (osobaOid <= 0)
            return null;

         DateTime datumOd = data.DatumOd.Date;
         // A reversed range is narrowed to the single start day, so the query never receives an
         // empty interval.
         DateTime datumDo = data.DatumDo.Date < datumOd ? datumOd : data.DatumDo.Date;
         // A new record has no Oid yet, so 0 is used and no stored record is excluded.
         int dataOid = data.IsNew ? 0 : data.Oid;

         var vseKalendari = data.Session.Query<SubjektDovolena>()
                                   .Where(x => x.Subjekt != null &&
                                               x.Subjekt.Oid == osobaOid &&
                                               x.Oid != dataOid &&
                                               x.DatumOd.Date <= datumDo &&
                                               x.DatumDo.Date >= datumOd)
                                   .Select(x => new
                                   {
                                      x.DatumOd,
                                      x.DatumDo,
                                      x.Stav
                                   })
                                   .FirstOrDefault();

         if (vseKalendari == null)
            return null;

         return string.Format("Na obdobi {0:d} - {1:d} uz je v kalendari dovolenych zaznam {2:d} - {3:d} ({4}).\nPrekryv dovolenych neni mozny - upravte termin nebo puvodni zaznam.",
                              datumOd,
                              datumDo,
                              vseKalendari.DatumOd.Date,
                              vseKalendari.DatumDo.Date,
                              DejTextStavu(vseKalendari.Stav));
      }


      /// <summary>
      /// A null state is reported as approved.
      /// </summary>
      private static string DejTextStavu(StavDovoleneEnum? stav)
      {
         return (stav ?? StavDovoleneEnum.Schvalen) switch
         {
            StavDovoleneEnum.Plan => "plan",
            StavDovoleneEnum.Neschvaleno => "neschvaleno",
            _ => "schvaleno"
         };
      }


      /// <summary>
      /// Adds up the working days of this entry and of the subject's other non-rejected entries
      /// that start after today in the year of DatumOd. It converts the total to hours using a
      /// daily workload and compares it with entitlement minus payroll drawing. A shortfall
      /// triggers a dialog and nothing else.
      /// </summary>
      private static void ZkontrolujZustatekDovolene(SubjektDovolena data)
      {
         if (data == null ||
             data.DatumOd == DateTime.MinValue ||
             data.DatumDo == DateTime.MinValue ||
             data.DatumDo.Date < data.DatumOd.Date)
         {
            return;
         }

         decimal dnyPlanovane = 0;

         int osobaOid = data.Subjekt?.Oid ?? 0;
         if (osobaOid <= 0)
            return;

         int rok = data.DatumOd != DateTime.MinValue ? data.DatumOd.Year : DateTime.Today.Year;
         int dataOid = data.IsNew ? 0 : data.Oid;
         var zacatekRoku = new DateTime(rok, 1, 1);
         // The year runs from 1 January through 31 December, both inclusive.
         var konecRoku = zacatekRoku.AddYears(1).AddDays(-1);

         using (var dataSpace = new DatovyProstor<SubjektDovolena>(null, true))
         {
            // Entries starting today or earlier are left out of this sum, and so are rejected
            // ones; a null state counts.
            var kalendariDovolenych = dataSpace.Query<SubjektDovolena>()
                                               .Where(zd => zd.DatumOd > DateTime.Today &&
                                                            zd.DatumOd <= konecRoku &&
                                                            zd.DatumDo >= zacatekRoku &&
                                                            zd.Subjekt != null &&
                                                            zd.Subjekt.Oid == osobaOid &&
                                                            zd.Oid != dataOid &&
                                                            (zd.Stav == null || zd.Stav != StavDovoleneEnum.Neschvaleno));

             var dovoleneZRoku = kalendariDovolenych.Select(zd => new { datumOd = zd.DatumOd, datumDo = zd.DatumDo, pulDen = zd.PulDen }).ToList();

             var pracovniDny = new PracovniDnyDovolene(data.Session, new[] { osobaOid }, zacatekRoku, konecRoku);

             foreach (var dovolena in dovoleneZRoku)
             {
                 // Other entries are clipped to the year, so a vacation from 28 December to 3
                 // January contributes only 28–31 December.
                 var datumOd = dovolena.datumOd.Date < zacatekRoku ? zacatekRoku : dovolena.datumOd.Date;
                 var datumDo = dovolena.datumDo.Date > konecRoku ? konecRoku : dovolena.datumDo.Date;

                 // The half-day flag is kept only when the entry ends inside the year, so an entry
                 // cut at year end is counted as whole days.
                 var pulDen = dovolena.pulDen && dovolena.datumDo.Date <= konecRoku;
                 dnyPlanovane += pracovniDny.SumaDnu(osobaOid, datumOd, datumDo, pulDen);
             }

             // The current entry is added unclipped, even if it extends past 31 December.
             dnyPlanovane += pracovniDny.SumaDnu(osobaOid, data.DatumOd, data.DatumDo, data.PulDen);
         }

         Zamestnanec zamestnanec = DejZamestnance(data);
         // Only activity code PRP takes the workload from the current monthly data. The fallbacks
         // are the entitlement lookup, then the configured base value, then 8, so 3 planned days
         // become 24 hours.
         decimal denniUvazek = zamestnanec?.VydelecnaCinnost?.Kod == "PRP"
                                  ? zamestnanec?.AktualniMesicniUdaje?.DenniUvazek ?? 0
                                  : 0;

         if (denniUvazek <= 0)
            denniUvazek = NarokDovolene.DejDenniUvazek(data.Session, osobaOid, rok);

         if (denniUvazek <= 0)
         {
            decimal zakladDenUvazku = SupervisorKlasikCore.Nastaveni?.ZakladniDenniUvazek ?? 0;
            denniUvazek = zakladDenUvazku > 0 ? zakladDenUvazku : 8;
         }

         dnyPlanovane *= denniUvazek;

         decimal narok = NarokDovolene.DejNarokHodin(data.Session, osobaOid, rok);
         decimal cerpano = NarokDovolene.DejCerpaniHodin(data.Session, osobaOid, rok);
         decimal zustatek = narok - cerpano;

         // When there is no entitlement (narok of 0), the warning is skipped entirely.
         if (narok > 0 && zustatek < dnyPlanovane)
         {
            SupervisorCore.ShowDialogMessage(string.Format("Zamestnanec nema dostatek dovolene pro rok {0}.\nNarok vcetne prevodu {1:F2} - cerpani dle mezd {2:F2} = zustatek {3:F2} hodin.\nPlanovano celkem (vcetne teto dovolene): {4:F2} hodin.",
                                                            rok,
                                                            narok,
                                                            cerpano,
                                                            zustatek,
                                                            dnyPlanovane));
         }
      }


      /// <summary>
      /// Prefers the subject's direct employee link, and otherwise looks the employee up by the
      /// subject's Oid (0 when there is no subject).
      /// </summary>
      private static Zamestnanec DejZamestnance(SubjektDovolena data)
      {
         return data?.Subjekt?.Zamestnanec ?? NarokDovolene.DejZamestnance(data?.Session, data?.Subjekt?.Oid ?? 0);
      }


      /// <summary>
      /// An approved entry with a known employee gets a payroll record. The linked one is reused
      /// first, then an identical existing one, and only then a new one. Otherwise any linked
      /// payroll record is deleted, and that deletion can fail in a closed period.
      /// </summary>
      private static bool SynchronizujMzdovouDovolenou(SubjektDovolena data, out string chyba)
      {
         chyba = null;

         Zamestnanec zamestnanec = DejZamestnance(data);
         if (!BLDochazka.JeSchvalenaDovolena(data) || zamestnanec == null)
            return SmazMzdovouDovolenou(data, out chyba);

         // Reusing a record with the same employee, dates and half-day avoids creating a duplicate
         // payroll vacation.
         ZamestnanecDovolena zd = data.ZamestnanecDovolena ?? NajdiExistujiciMzdovouDovolenou(data, zamestnanec) ?? new ZamestnanecDovolena(data.Session);

         zd.Zamestnanec = zamestnanec;
         zd.DatumOd = data.DatumOd.Date;
         zd.DatumDo = data.DatumDo.Date;
         zd.PulDen = data.PulDen;
         data.ZamestnanecDovolena = zd;

         return true;
      }


      private static ZamestnanecDovolena NajdiExistujiciMzdovouDovolenou(SubjektDovolena data, Zamestnanec zamestnanec)
      {
         DateTime datumOd = data.DatumOd.Date;
         DateTime datumDo = data.DatumDo.Date;

         return data.Session.Query<ZamestnanecDovolena>()
                           .FirstOrDefault(x => x.Zamestnanec != null &&
                                                x.Zamestnanec.Oid == zamestnanec.Oid &&
                                                x.DatumOd.Date == datumOd &&
                                                x.DatumDo.Date == datumDo &&
                                                x.PulDen == data.PulDen);
      }


      /// <summary>
      /// Returns true when there is nothing to delete. When the record lies in a closed payroll
      /// period, it returns false with a message and keeps the record.
      /// </summary>
      private static bool SmazMzdovouDovolenou(SubjektDovolena data, out string chyba)
      {
         chyba = null;

         ZamestnanecDovolena zd = data.ZamestnanecDovolena;
         if (zd == null)
            return true;

         if (ValidaceZamestnanecDovolena.JePoUzaverceMezd(zd))
         {
            chyba = ValidaceZamestnanecDovolena.DejHlaseniUzaverkyMezd();
            return false;
         }

         // The link is cleared before the delete, so the calendar entry does not keep pointing at
         // a deleted object.
         data.ZamestnanecDovolena = null;
         zd.Delete();

         return true;
      }


      /// <summary>
      /// Reports a closed period only for subjects that have an employee. The entry is closed when
      /// its start is on or before the last closed day, or when its previously saved start was.
      /// </summary>
      internal static bool JePoUzaverceMezd(SubjektDovolena data)
      {
         if (data == null || data.DatumOd == DateTime.MinValue || DejZamestnance(data) == null)
            return false;

         DateTime? posledniUzavrenyDen = ValidaceZamestnanecDovolena.DejPosledniUzavrenyDenMezd();
         return posledniUzavrenyDen.HasValue && (data.DatumOd.Date <= posledniUzavrenyDen.Value.Date || ValidaceZamestnanecDovolena.BylZacatekUzavren(data, posledniUzavrenyDen.Value));
      }


      /// <summary>
      /// Administrators and users with payroll rights always qualify. Anyone else must be an
      /// employee who heads the cost centre of the vacation's employee.
      /// </summary>
      internal static bool JeSchvalovatel(SubjektDovolena data)
      {
         if ((Role.RolePrihlasenehouzivatele?.JeAdministrator ?? false) ||
             (Role.RolePrihlasenehouzivatele?.PravoMzdy ?? false))
         {
            return true;
         }

         Zamestnanec prihlaseny = Uzivatel.PrihlasenehyUzivatel?.Zamestnanec;
         Zamestnanec zamestnanec = DejZamestnance(data);

         if (prihlaseny == null || zamestnanec == null)
            return false;

         return zamestnanec.Stredisko?.Vedouci?.Oid == prihlaseny.Oid;
      }


      /// <summary>
      /// Returns the five calendar-entry properties validated for this type: Subjekt, DatumOd,
      /// PulDen, DatumDo and Stav.
      /// </summary>
      public override Collection<string> PropertiesToValidate
      {
         get { return new Collection<string> { nameof(SubjektDovolena.Subjekt), nameof(SubjektDovolena.DatumOd), nameof(SubjektDovolena.PulDen), nameof(SubjektDovolena.DatumDo), nameof(SubjektDovolena.Stav) }; }
      }
   }


   /// <summary>
   /// Guards payroll vacation records and provides the payroll-closing helpers that the calendar
   /// validator also calls.
   /// </summary>
   [AXProxy(typeof(ZamestnanecDovolena))]
   public class ValidaceZamestnanecDovolena : Validace<ZamestnanecDovolena>
   {
      public ValidaceZamestnanecDovolena(AXSpace dataSpace)
         : base(dataSpace)
      {
      }


      public override void OnChanged(ZamestnanecDovolena data, IAXObjectChangedEventArgs e)
      {
         base.OnChanged(data, e);

         if (e.Reason == IAXObjectChangedReasonEnum.CommittingDataToParentDataSpace)
         {
            if (data.DatumOd == DateTime.MinValue || data.DatumDo == DateTime.MinValue)
            {
               e.Error = "Nelze zadat dovolenou bez datumu.";
               return;
            }

            // In a closed period, a new record is blocked, and so is a change to the employee,
            // either date or the half-day flag; edits to other fields still pass.
            if (JePoUzaverceMezd(data) && (data.IsNew || JsouZmeneneMzdoveUdaje(data)))
            {
               e.Error = DejHlaseniUzaverkyMezd();
               return;
            }
         }
      }


      internal static bool JePoUzaverceMezd(ZamestnanecDovolena data)
      {
         if (data == null || data.DatumOd == DateTime.MinValue)
            return false;

         DateTime? posledniUzavrenyDen = DejPosledniUzavrenyDenMezd();
         return posledniUzavrenyDen.HasValue && (data.DatumOd.Date <= posledniUzavrenyDen.Value.Date || BylZacatekUzavren(data, posledniUzavrenyDen.Value));
      }


      // A saved record whose original start lies in a closed period stays closed, whatever the new start.
      internal static bool BylZacatekUzavren(DatovyObjekt data, DateTime posledniUzavrenyDen)
      {
         // The member is looked up by name on the object's own class info, so this also works for
         // SubjektDovolena, which has a DatumOd member of its own.
         var clenDatumOd = data.ClassInfo.GetMember(nameof(ZamestnanecDovolena.DatumOd));
         return !data.IsNew && clenDatumOd.GetModified(data) && clenDatumOd.GetOldValue(data) is DateTime puvodniOd &&
                puvodniOd != DateTime.MinValue && puvodniOd.Date <= posledniUzavrenyDen.Date;
      }


      private static bool JsouZmeneneMzdoveUdaje(ZamestnanecDovolena data)
      {
         return data.ClassInfo.GetMember(nameof(ZamestnanecDovolena.Zamestnanec)).GetModified(data) ||
                data.ClassInfo.GetMember(nameof(ZamestnanecDovolena.DatumOd)).GetModified(data) ||
                data.ClassInfo.GetMember(nameof(ZamestnanecDovolena.PulDen)).GetModified(data) ||
                data.ClassInfo.GetMember(nameof(ZamestnanecDovolena.DatumDo)).GetModified(data);
      }


      /// <summary>
      /// The message includes the last closed day when one can be determined, and a generic text
      /// otherwise.
      /// </summary>
      internal static string DejHlaseniUzaverkyMezd()
      {
         DateTime? posledniUzavrenyDen = DejPosledniUzavrenyDenMezd();
         if (!posledniUzavrenyDen.HasValue)
            return "Dovolenou nelze menit po uzaverce mezd.";

         return string.Format("Dovolenou do {0:d} nelze menit po uzaverce mezd.", posledniUzavrenyDen.Value);
      }


      /// <summary>
      /// Returns the last day of the newest closed payroll month, or null when there is no closing
      /// or its year or month is invalid.
      /// </summary>
      internal static DateTime? DejPosledniUzavrenyDenMezd()
      {
         UzaverkaMezd uzaverka = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd;
         if (uzaverka == null || uzaverka.Rok <= 0 || uzaverka.Mesic < 1 || uzaverka.Mesic > 12)
            return null;

         int rok = uzaverka.Rok;
         // A month not yet marked closed means the previous month is the last closed one. For
         // example, open month 3 gives the last day of month 2, and open month 1 gives 31 December
         // of the prior year.
         int mesic = uzaverka.Uzavreno ? uzaverka.Mesic : uzaverka.Mesic - 1;
         if (mesic == 0)
         {
            mesic = 12;
            rok--;
         }

         if (rok <= 0)
            return null;

         return new DateTime(rok, mesic, DateTime.DaysInMonth(rok, mesic));
      }


      /// <summary>
      /// Returns the four payroll properties validated for this type: Zamestnanec, DatumOd, PulDen
      /// and DatumDo; there is no state on this type.
      /// </summary>
      public override Collection<string> PropertiesToValidate
      {
         get { return new Collection<string> { nameof(ZamestnanecDovolena.Zamestnanec), nameof(ZamestnanecDovolena.DatumOd), nameof(ZamestnanecDovolena.PulDen), nameof(ZamestnanecDovolena.DatumDo) }; }
      }
   }
}
