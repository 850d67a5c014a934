/*
 * Two-way synchronisation between Aktivita records in an XPO data space and Outlook calendar
 * appointments, built on the OutlookSynchronizace base. DejKlasikObjekty supplies the candidate
 * records. RozhodniSmerSynchronizace picks a direction for each record and appointment pair by
 * comparing change times, and SyncObjektu copies the fields that way. The appointment's EntryID,
 * returned by DejSyncID, is kept in a SynchronizaceID attached to the record's GUID for the
 * current Schema, and this links the record to its appointment between runs. Recurring
 * appointments are left untouched in both directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;
using Alvilia.Aplikace;
using Microsoft.Office.Interop.Outlook;

namespace Alvilia.Win.MSOfficeSynchronizace
{
    public class OutlookCalendarSynchronizace : OutlookSynchronizace<Aktivita, Microsoft.Office.Interop.Outlook.AppointmentItem>
    {
        public OutlookCalendarSynchronizace(OutlookSchemaSynchronizace schema)
            : base(schema)
        {
        }

        /// <summary>
        /// EntryID is the value stored in SynchronizaceID.SyncID. A newly created appointment gets
        /// one only when it is saved.
        /// </summary>
        public override string DejSyncID(AppointmentItem objektu)
        {
            return objektu.EntryID;
        }

        public override IEnumerable<Aktivita> DejKlasikObjekty(DateTime zmenenyPoDatu, IList bezJizSynchronovanych = null)
        {
            // Only three activity kinds are fetched: the data-info keys of Udalost, Schuzka and
            // TelefonniHovor are looked up and matched against GUID.DataInfo.Oid.
            int[] datainfoyType = new[]{SupervisorKlasikCore.DejKlicDataInfa(typeof(Udalost)),
                SupervisorKlasikCore.DejKlicDataInfa(typeof(Schuzka)),
                SupervisorKlasikCore.DejKlicDataInfa(typeof(TelefonniHovor))};

            // All conditions are ANDed: the record changed strictly after zmenenyPoDatu, and at
            // least one Uzivatele entry is the logged-in user with SynchronizovatOutlook set.
            return new XPCollection<Aktivita>(DataSpace,
                new InOperator("GUID.DataInfo.Oid", (IList)datainfoyType)
                & new BinaryOperator("GUID.DatumPoslZmeny", zmenenyPoDatu, BinaryOperatorType.Greater)
                & new ContainsOperator("Uzivatele",
                new BinaryOperator("Uzivatel.Oid", Uzivatel.OidPrihlasenehoUzivatele)
                & new BinaryOperator("SynchronizovatOutlook", true)));
        }

        public override void SyncObjektu(Aktivita klasikObjekt, AppointmentItem syncObjekt, SmerSynchronizaceEnum smer)
        {
            // smer is tested as a flag, so a value carrying both flags runs this block and then
            // the next one. This block copies the appointment into the record and skips recurring
            // appointments.
            if ((smer & SmerSynchronizaceEnum.from_torravio) == SmerSynchronizaceEnum.from_torravio && !syncObjekt.IsRecurring)
            {
                // A missing record is created as a new Udalost and linked at once to the
                // appointment's EntryID under this Schema. An existing record with Synchronizovat
                // off ends the whole method, so neither direction runs for it.
                if (klasikObjekt == null)
                {
                    klasikObjekt = new Udalost(DataSpace);
                    SynchronizaceID sid = new SynchronizaceID(DataSpace);
                    sid.Schema = Schema;
                    sid.SyncID = DejSyncID(syncObjekt);
                    klasikObjekt.GUID.Synchronizace.Add(sid);
                }
                else if (!klasikObjekt.Synchronizovat)
                    return;

                // Without write right the record's fields stay as they are, but the method still
                // goes on to the second block.
                if (klasikObjekt.HasUserRight(RightEnum.Write))
                {
                    // The plain Outlook Body is converted to HTML for Telo. The reverse direction
                    // writes Text into Body instead.
                    klasikObjekt.Telo = AXExtensions.ConvertString2HTMLString(syncObjekt.Body, System.Text.Encoding.UTF8);
                    klasikObjekt.Priorita = DejPrioritu(syncObjekt.Importance);
                    klasikObjekt.DatumOd = syncObjekt.Start;
                    klasikObjekt.DatumDo = syncObjekt.End;
                    klasikObjekt.Datum = syncObjekt.CreationTime;
                    klasikObjekt.Nazev = syncObjekt.Subject;

                    // Set explicitly so that a newly created record passes the Synchronizovat
                    // check in the second block.
                    klasikObjekt.Synchronizovat = true;

                    // DatumPoslSync is stamped only when the copy actually changed the record.
                    if (klasikObjekt.IsChanged)
                    {
                        var syncid = klasikObjekt.GUID.Synchronizace.FirstOrDefault(x => x.Schema == Schema);
                        if (syncid != null)
                        {
                            syncid.DatumPoslSync = DateTime.Now;
                        }
                    }
                }
            }

            if ((smer & SmerSynchronizaceEnum.to_torravio) == SmerSynchronizaceEnum.to_torravio && klasikObjekt.Synchronizovat)
            {
                // When there is no appointment yet, one is created in the first sync folder. With
                // no sync folders, nothing is written.
                if (syncObjekt == null && SyncFolders.Count > 0)
                {
                    syncObjekt = (AppointmentItem)SyncFolders[0].Items.Add();
                }

                if (syncObjekt != null && !syncObjekt.IsRecurring)
                {
                    syncObjekt.Body = klasikObjekt.Text;
                    // Priority values other than these three leave Importance unchanged.
                    switch (klasikObjekt.Priorita)
                    {
                        case (Aktivita.PrioritaEnum.Vysoká):
                            syncObjekt.Importance = OlImportance.olImportanceHigh;
                            break;
                        case (Aktivita.PrioritaEnum.Normální):
                            syncObjekt.Importance = OlImportance.olImportanceNormal;
                            break;
                        case (Aktivita.PrioritaEnum.Nizká):
                            syncObjekt.Importance = OlImportance.olImportanceLow;
                            break;
                    }
                    syncObjekt.Start = klasikObjekt.DatumOd;
                    syncObjekt.End = klasikObjekt.DatumDo;
                    syncObjekt.Subject = klasikObjekt.Nazev;
                    syncObjekt.AllDayEvent = klasikObjekt.Celodenni;
                    // Only Soukromá maps to private. Every other Bezpecnost value becomes normal.
                    syncObjekt.Sensitivity = klasikObjekt.Bezpecnost == Aktivita.PravaKAktiviteEnum.Soukromá ? OlSensitivity.olPrivate : OlSensitivity.olNormal;
                    // Save runs before DejSyncID so that a newly created appointment already has
                    // its EntryID.
                    syncObjekt.Save();
                    
                    // The record's SynchronizaceID for this Schema is reused, or created if
                    // missing, and then given the current EntryID and sync time.
                    var syncid = klasikObjekt.GUID.Synchronizace.FirstOrDefault(x => x.Schema == Schema);
                    if (syncid == null)
                    {
                        syncid = new SynchronizaceID(DataSpace);
                        syncid.Schema = Schema;
                        klasikObjekt.GUID.Synchronizace.Add(syncid);
                    }

                    if (syncid != null)
                    {
                        syncid.SyncID = DejSyncID(syncObjekt);
                        syncid.DatumPoslSync = DateTime.Now;
                    }
                }
            }
        }

        public override SmerSynchronizaceEnum RozhodniSmerSynchronizace(Aktivita klasikObjekt, AppointmentItem syncObjekt)
        {
            // A missing appointment means writing out to Outlook. A missing record means reading
            // in from Outlook.
            if (syncObjekt == null)
                return SmerSynchronizaceEnum.to_torravio;

            if (klasikObjekt == null)
                return SmerSynchronizaceEnum.from_torravio;

            // Ties go to to_torravio. If the record changed at 10:05 and the appointment was
            // modified at 10:05 or earlier, the record overwrites the appointment. If the
            // appointment was modified at 10:06, the appointment wins.
            if (klasikObjekt.GetAXGUID().DatumPoslZmeny >= syncObjekt.LastModificationTime)
            {
                return SmerSynchronizaceEnum.to_torravio;
            }
            else
            {
                return SmerSynchronizaceEnum.from_torravio;
            }
        }

        public override OutlookSchemaSynchronizace.TypOutlookPolozkyEnum TypOutlookPolozky
        {
            get
            {
                return OutlookSchemaSynchronizace.TypOutlookPolozkyEnum.Calendar;
            }
        }
    }
}
