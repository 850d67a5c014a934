/*
 * Exposes the static OutlookHelper operations as instance methods through the IAXOutlookHelper
 * interface. GetFolders creates a mail synchronizer from the schema only to reach its MAPI
 * namespace, then collects folders of the schema's item type from every top-level store.
 * SynchronizujAktivitu sends a single activity to Outlook, but only when the logged-in user's
 * calendar schema allows the direction from the application.
 */
using Torravio.Framework;
using Alvilia.Aplikace;
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using static Alvilia.Aplikace.OutlookSchemaSynchronizace;

namespace Alvilia.Win.MSOfficeSynchronizace
{
    public class OutlookHelperInstance : IAXOutlookHelper
    {
        /// <summary>
        /// Retruns outlook folders by type 
        /// </summary>
        /// <param name="schema">Outlook schema</param>
        /// <returns>List of AXValue objects</returns>
        public List<AXValue> GetFolders(OutlookSchemaSynchronizace schema)
        {
            var folders = new List<AXValue>();

            // A null schema returns an empty list rather than throwing.
            if (schema != null)
            {
                // Without a registered Outlook, the list stays empty, so nothing here starts
                // Outlook.
                if (!OutlookHelper.JeOutlookNainstalovan)
                {
                    return folders;
                }

                var zdroj = new OutlookMailSynchronizace(schema);
                if (zdroj != null)
                {
                    // Each top-level namespace folder is a store root; the recursive helper adds
                    // matching subfolders as "EntryID#StoreID" values.
                    foreach (MAPIFolder mf in zdroj.oNS.Folders)
                    {
                        OutlookHelper.GetFolders(mf, folders, schema.TypOutlookSynchronizace);
                    }
                }
            }

            return folders;
        }

        /// <summary>
        /// Returns ApPID
        /// </summary>
        /// <returns>Product code or null</returns>
        public string DejIdAplikace()
        {
            return OutlookHelper.DejIdAplikace();
        }

        /// <summary>
        /// Synchronizes mail with outlook
        /// </summary>
        public void SynchronizujPostu()
        {
            OutlookHelper.SynchronizujPostu();
        }

        /// <summary>
        /// Synchronizes account appointments with outlook
        /// </summary>
        public void SynchronizujKalendar()
        {
            OutlookHelper.SynchronizujKalendar();
        }


        /// <summary>
        /// Synchronizes appointment if it is in sync schema
        /// </summary>
        /// <param name="a">Appointment</param>
        public void SynchronizujAktivitu(Aktivita a)
        {
            // The flag is checked first, so saving an activity while a calendar run is in progress
            // does not start a second, nested push.
            if (!OutlookCalendarSynchronizace.IsBeinSynchronized)
            {
                try
                {
                    var schema = OutlookHelper.DejSchemaKalendarePrihlasenehoUzivatele(a.Session);
                    // The direction is a flag set, so both_ways passes this test as long as it
                    // contains the from_torravio bit.
                    if (schema != null && (schema.SmerSynchronizace & SmerSynchronizaceEnum.from_torravio) == SmerSynchronizaceEnum.from_torravio)
                    {
                        var oCal = new OutlookCalendarSynchronizace(schema);
                        // The synchronizer then works in the activity's own data space instead of
                        // the schema's.
                        oCal.DataSpace = a.DatovyProstor;
                        if (a != null && !a.IsDeleted) oCal.Synchronizuj(a);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged with Zprava severity and not rethrown, so a failed push
                    // does not stop the caller's save.
                    SupervisorCore.LogException(ex, LogSeverityEnum.Zprava);
                }
            }
        }

    }
}
