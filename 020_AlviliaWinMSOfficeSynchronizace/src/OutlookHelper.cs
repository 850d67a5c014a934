using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.Linq;
using static Alvilia.Aplikace.OutlookSchemaSynchronizace;

namespace Alvilia.Win.MSOfficeSynchronizace
{
    /// <summary>
    /// Zajištuje synchronizaci programu s MS Outlookem.
    /// </summary>
    public static class OutlookHelper
    {
        /// <summary>
        /// Zjistí, zda je k dispozici komponenta Outlooku MS Office pro synchronizaci dat.
        /// </summary>
        public static bool JeOutlookNainstalovan
        {
            // Passing throwOnError false makes a missing registration yield null instead of an
            // exception, so callers can use this as a plain check. A runtime with no COM registry to
            // look in (Mono: "Unmanaged activation is not supported") answers by starting Outlook
            // itself, which then reports whether its class is registered.
            get
            {
                try { return Type.GetTypeFromProgID("Outlook.Application", throwOnError: false) != null; }
                catch (NotImplementedException) { return true; }
            }
        }

        /// <summary>
        /// Zavolá dialog pro přeposlání e-mailové zprávy
        /// </summary>
        /// <param name="email"></param>
        public static void PreposlatPostu(EmailovaZprava email)
        {
            // Without the client installed the call does nothing and no dialog appears.
            if (JeOutlookNainstalovan)
            {
                OutlookMailSynchronizace.Preposlat(email);
            }
        }

        /// <summary>
        /// Zavolá dialog pro odpovědět na e-mailovou zprávu
        /// </summary>
        /// <param name="email"></param>
        public static void OdpovedetNaPostu(EmailovaZprava email)
        {
            // Without the client installed the call does nothing and no dialog appears.
            if (JeOutlookNainstalovan)
            {
                OutlookMailSynchronizace.Odpovedet(email);
            }
        }

        /// <summary>
        /// Zjistí schéma pro synchronizaci kalendáře uživatele
        /// </summary>
        /// <param name="session"></param>
        public static OutlookSchemaSynchronizace DejSchemaKalendarePrihlasenehoUzivatele(Session session = null)
        {
            // Returns null before any session or database work when the client is absent.
            if (!JeOutlookNainstalovan)
            {
                return null;
            }

            // Callers may pass their own session, as the sync methods do, so the returned schema
            // belongs to that session.
            session = session ?? SupervisorCore.GetSession();
            // The cheap existence check comes first so that no client instance is started for
            // users with no calendar schema.
            if (session.Query<OutlookSchemaSynchronizace>().Any(x => x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele && x.TypOutlookSynchronizace == TypOutlookPolozkyEnum.ProKalendar))
            {
                var outlook = new Microsoft.Office.Interop.Outlook.ApplicationClass();
                if (outlook != null)
                {
                    // A user can own schemas for several installations; only the one whose
                    // IDAplikace equals the running client's ProductCode is returned, otherwise
                    // null.
                    return session.Query<OutlookSchemaSynchronizace>().FirstOrDefault(x => 
                        x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele &&
                        x.TypOutlookSynchronizace == TypOutlookPolozkyEnum.ProKalendar &&
                        x.IDAplikace == outlook.ProductCode);
                }
            }

            return null;
        }

        /// <summary>
        /// Zjistí schéma pro synchronizaci pošty uživatele
        /// </summary>
        /// <param name="session"></param>
        public static OutlookSchemaSynchronizace DejSchemaPostyPrihlasenehoUzivatele(Session session = null)
        {
            // Returns null before any session or database work when the client is absent.
            if (!JeOutlookNainstalovan)
            {
                return null;
            }

            session = session ?? SupervisorCore.GetSession();
            // The count check comes first so that no client instance is started for users with no
            // mail schema.
            if (session.Query<OutlookSchemaSynchronizace>().Count(x => x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele && x.TypOutlookSynchronizace == TypOutlookPolozkyEnum.ProEmail) > 0)
            {
                var outlook = new Microsoft.Office.Interop.Outlook.ApplicationClass();
                if (outlook != null)
                {
                    // Only the mail schema bound to this installation's ProductCode is returned;
                    // schemas made on another machine's client give null.
                    return session.Query<OutlookSchemaSynchronizace>().FirstOrDefault(x =>
                        x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele &&
                        x.TypOutlookSynchronizace == TypOutlookPolozkyEnum.ProEmail &&
                        x.IDAplikace == outlook.ProductCode);
                }
            }

            return null;
        }

        /// <summary>
        /// Vrátí identifikátor aplikace Outlook
        /// </summary>
        public static string DejIdAplikace()
        {
            // Returns null when the client is not registered, so callers must handle a null
            // identifier.
            if (!JeOutlookNainstalovan)
            {
                return null;
            }

            var outlook = new Microsoft.Office.Interop.Outlook.ApplicationClass();
            if (outlook != null)
            {
                // ProductCode is the same value the schema lookups compare against IDAplikace.
                return outlook.ProductCode;
            }
            return null;
        }

        /// <summary>
        /// Zavolá synchronizaci nezavislou na od Windows serveru
        /// </summary>
        public static void SynchronizujPostu()
        {
            // The data space is created before the install check, so it is disposed even on the
            // early return; validations are turned off for the sync.
            using (var ds = new DatovyProstor<EmailovaZprava>() { PerformValidations = false })
            {
                if (!JeOutlookNainstalovan)
                {
                    return;
                }

                // The data space is passed as the session, so the schema is loaded in the same
                // unit that the sync works in.
                var schema = DejSchemaPostyPrihlasenehoUzivatele(ds);
                if (schema != null)
                {
                    var oSync = new OutlookMailSynchronizace(schema);
                    oSync.Synchronizuj();
                }

            }
        }

        /// <summary>
        /// Zavolá synchronizaci nezavislou na od Windows serveru
        /// </summary>
        public static void SynchronizujKalendar()
        {
            // Same pattern as the mail sync: validations off, and the data space is disposed on
            // every path.
            using (var ds = new DatovyProstor<Aktivita>() { PerformValidations = false })
            {
                if (!JeOutlookNainstalovan)
                {
                    return;
                }

                // No schema for this user and client means no calendar sync happens.
                var schema = DejSchemaKalendarePrihlasenehoUzivatele(ds);
                if (schema != null)
                {
                    var oSync = new OutlookCalendarSynchronizace(schema);
                    oSync.Synchronizuj();
                }
            }
        }

        /// <summary>
        /// Rekurzivně naplní seznam složek, které odpovídají typu synchronizace
        /// </summary>
        /// <param name="mapifolder">Nadřazená složka</param>
        /// <param name="folders">Seznam nalezených složek</param>
        /// <param name="typ">Typ synchronizovaných položek</param>
        public static void GetFolders(MAPIFolder mapifolder, List<AXValue> folders, TypOutlookPolozkyEnum typ)
        {
            // Recursive walk: a folder whose default item type matches is added and not searched
            // further, so its subfolders are never listed.
            foreach (MAPIFolder folder in mapifolder.Folders)
            {
                if ((typ == TypOutlookPolozkyEnum.ProKalendar && folder.DefaultItemType == OlItemType.olAppointmentItem) ||
                    (typ == TypOutlookPolozkyEnum.ProEmail && folder.DefaultItemType == OlItemType.olMailItem) ||
                    (typ == TypOutlookPolozkyEnum.ProKontakty && folder.DefaultItemType == OlItemType.olContactItem) ||
                    (typ == TypOutlookPolozkyEnum.ProUkoly && folder.DefaultItemType == OlItemType.olTaskItem))
                {
                    // The key has the form "EntryID#StoreID"; SyncFolders later splits on "#" and
                    // folders on ",", so both IDs are needed to open the folder again.
                    folders.Add(new AXValue<string>(string.Format("{0}#{1}", folder.EntryID, folder.StoreID), string.Format("{0} - {1}", mapifolder.Name, folder.Name)));
                }
                else
                {
                    GetFolders(folder, folders, typ);
                }
            }
        }
    }
}
