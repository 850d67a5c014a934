/*
 * Base for synchronizing application activities (A) with Outlook items (O), supplying the Outlook
 * side of the generic Synchronizace pipeline. The constructor takes the user, the data space and
 * the schema from an OutlookSchemaSynchronizace. The schema's folder list is resolved into MAPI
 * folders through a namespace that logs on the first time it is read and is released again in
 * PoSynchronizaci. Outlook items are selected by modification time across the sync folders,
 * application objects by change date and per-user flags, and every pair is marked for
 * synchronization in both directions. The Outlook Application object is static, so instances of
 * the same A, O pair share it.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Alvilia.Aplikace.OutlookSchemaSynchronizace;

namespace Alvilia.Win.MSOfficeSynchronizace
{
    /// <summary>
    /// Synchronizes data between apllication and MS Outlook
    /// </summary>
    /// <typeparam name="A">Application object to synchronize with</typeparam>
    /// <typeparam name="O">Synchroniozation object type</typeparam>
    public abstract class OutlookSynchronizace<A, O> : Synchronizace<A, O>
        where A : Aktivita
    {
        /// <summary>
        /// The schema must not be null, because its user and data space are read before anything
        /// else.
        /// </summary>
        public OutlookSynchronizace(OutlookSchemaSynchronizace schema)
            : base(schema.Uzivatel)
        {
            DataSpace = schema.Space;
            this._Schema = schema;
        }

        /// <summary>
        /// Folder identifier
        /// </summary>
        public string FolderID;

        /// <summary>
        /// Type of synchronized outlook items
        /// </summary>
        public abstract TypOutlookPolozkyEnum TypOutlookPolozky { get; }

        /// <summary>
        /// Current outlook synchronization schema
        /// </summary>
        public OutlookSchemaSynchronizace OutlookSchema
        {
            get { return (OutlookSchemaSynchronizace)this.Schema; }
        }

        /// <summary>
        /// Returns synchronized objects error descrioption
        /// </summary>
        protected override Exception DejPopisChyby(Exception ex)
        {
            // The original exception becomes the InnerException, and the message names both
            // objects of the pair being processed; the Oid is written as empty when no Klasik
            // object is set.
            return new Exception(
                string.Format("Došlo k chybě synchronizace.\r\nKlasik objekt {0} [{1}]\r\nObjekt synchronizace {2}.", SynchronizovanyObjektKlasiku, SynchronizovanyObjektKlasiku?.Oid, SynchronizovanyCiziObjekt), ex);
        }

        /// <summary>
        /// Current outlook synchronization schema
        /// </summary>
        private SchemaSynchronizace _Schema;
        public override SchemaSynchronizace Schema
        {
            get
            {
                // The cached schema may belong to a different XPO session than the current data
                // space. In that case it is loaded again by Oid into DataSpace.Session, so later
                // reads and changes stay in one session.
                if (_Schema != null && _Schema.Session != DataSpace.Session)
                {
                    _Schema = DataSpace.Session.GetObjectByKey<SchemaSynchronizace>(_Schema.Oid);
                }

                return _Schema;
            }
        }

        public override SchemaSynchronizace.TypSynchronizaceEnum TypSynchronizace
        {
            get { return SchemaSynchronizace.TypSynchronizaceEnum.MSOfficeOutlook; }
        }

        /// <summary>
        /// Outlook profile
        /// </summary>
        public object Profile
        {
            // With no schema the profile name "Outlook" is used. A schema with a null Profil sends
            // Logon to its dialog branch.
            get { return OutlookSchema != null ? OutlookSchema.Profil : "Outlook"; }
        }

        /// <summary>
        /// Outlook pass
        /// </summary>
        public string Password
        {
            get { return OutlookSchema != null ? OutlookSchema.Heslo : ""; }
        }

        /// <summary>
        /// Returns outlook aplication ID
        /// </summary>
        public string AppID
        {
            // Reading this property can start Outlook through OutlookApp.
            get { return OutlookSynchronizace<A, O>.OutlookApp != null ? OutlookSynchronizace<A, O>.OutlookApp.ProductCode : null; }
        }

        /// <summary>
        /// Returns outlook aplication name
        /// </summary>
        public string AppName
        {
            get { return "Microsoft Outlook"; }
        }

        /// <summary>
        /// Returns outlook version
        /// </summary>
        public string AppVersion
        {
            get { return OutlookSynchronizace<A, O>.OutlookApp != null ? OutlookSynchronizace<A, O>.OutlookApp.Version : null; }
        }

        /// <summary>
        /// Returns dictionary of available folders
        /// </summary>
        public Dictionary<string, string> Folders
        {
            get
            {
                Dictionary<string, string> folders = new Dictionary<string, string>();

                // Only the namespace's top-level folders (the store roots) are listed, keyed by
                // EntryID. A repeated EntryID keeps its first name.
                foreach (MAPIFolder fold in oNS.Folders)
                {
                    if (!folders.ContainsKey(fold.EntryID))
                    {
                        folders.Add(fold.EntryID, fold.Name);
                    }
                }
                
                return folders;
            }
        }

        /// <summary>
        /// Vraci seznam implicitnich slozek pro synchronizaci
        /// </summary>
        /// <returns></returns>
        public List<MAPIFolder> GetDefaultFolders()
        {
            List<MAPIFolder> folders = new List<MAPIFolder>();

            // Mail uses two folders, Inbox and Sent Items. Calendar, tasks, contacts and notes use
            // one folder each, and any other type returns an empty list.
            switch (TypOutlookPolozky)
            {
                case TypOutlookPolozkyEnum.ProEmail:
                    folders.Add(oNS.GetDefaultFolder(OlDefaultFolders.olFolderInbox));
                    folders.Add(oNS.GetDefaultFolder(OlDefaultFolders.olFolderSentMail));
                    break;
                case TypOutlookPolozkyEnum.ProKalendar:
                    folders.Add(oNS.GetDefaultFolder(OlDefaultFolders.olFolderCalendar));
                    break;
                case TypOutlookPolozkyEnum.ProUkoly:
                    folders.Add(oNS.GetDefaultFolder(OlDefaultFolders.olFolderTasks));
                    break;
                case TypOutlookPolozkyEnum.ProKontakty:
                    folders.Add(oNS.GetDefaultFolder(OlDefaultFolders.olFolderContacts));
                    break;
                case TypOutlookPolozkyEnum.ProPoznamky:
                    folders.Add(oNS.GetDefaultFolder(OlDefaultFolders.olFolderNotes));
                    break;
            }

            return folders;
        }

        /// <summary>
        /// Folders for configured synchronization
        /// </summary>
        public List<MAPIFolder> SyncFolders
        {
            // The list is rebuilt from the schema string and Outlook on every read.
            get
            {
                List<MAPIFolder> folders = new List<MAPIFolder>();

                if (OutlookSchema != null)
                {
                    try
                    {
                        string string_combain = OutlookSchema.SlozkySynchronizace;

                        if (string_combain != null)
                        {
                            // SlozkySynchronizace holds comma-separated "EntryID#StoreID" pairs,
                            // the same form OutlookHelper.GetFolders produces. For example,
                            // "E1#S1, E2#S2" gives two GetFolderFromID calls, ("E1","S1") and
                            // ("E2","S2"), with the spaces trimmed away.
                            foreach (string combain in string_combain.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                string[] folder_store = combain.Split('#');
                                folders.Add(oNS.GetFolderFromID(folder_store[0].Trim(), folder_store[1].Trim()));
                            }
                        }
                    }
                    catch (Exception ex1)
                    {
                        // A malformed entry or a folder that cannot be found is shown to the user.
                        // The folders resolved before it are still returned.
                        SupervisorCore.ShowException(ex1);
                    }
                }

                return folders;
            }
        }


        /// <summary>
        /// OutlookApp 
        /// </summary>
        public static Application OutlookApp
        {
            // Static fields of a generic class exist once per constructed type, so each A, O
            // combination creates and keeps its own Application.
            get
            {
                if (outlookApp == null)
                {
                    // With throwOnError true, an unregistered ProgID throws here instead of
                    // reaching the null branch.
                    if (Type.GetTypeFromProgID("Outlook.Application", throwOnError: true) == null)
                    {
                        return null;
                    }
                    else
                    {
                        outlookApp = new ApplicationClass();
                    }
                }

                return outlookApp;
            }
        }
        private static Microsoft.Office.Interop.Outlook.Application outlookApp;

        /// <summary>
        /// Outlook Namespace
        /// </summary>
        public NameSpace oNS
        {
            get
            {
                if (_ONS == null)
                {
                    // _ONS is assigned before Logon runs, so Logon's own read of oNS returns this
                    // namespace instead of entering this branch again.
                    _ONS = OutlookSynchronizace<A, O>.OutlookApp?.GetNamespace("mapi");
                    Logon();
                }

                return _ONS;
            }
            set
            {
                _ONS = value;
            }
        }
        private NameSpace _ONS;

        /// <summary>
        /// Default Outlook Namespace
        /// </summary>
        public static NameSpace oNSDefault
        {
            get
            {
                if (_ONSDefault == null)
                {
                    _ONSDefault = OutlookSynchronizace<A, O>.OutlookApp.GetNamespace("mapi");
                }

                return _ONSDefault;
            }
            // Setting this also clears the cached application, so the next read of OutlookApp
            // creates a new ApplicationClass.
            set
            {
                _ONSDefault = value;
                OutlookSynchronizace<A, O>.outlookApp = null;
            }
        }
        private static NameSpace _ONSDefault;

        /// <summary>
        /// Do logon to outlook.
        /// </summary>
        public void Logon()
        {
            // Outlook's NameSpace.Logon takes profile, password, show-dialog and new-session
            // arguments. A known profile logs on silently without a new session; a null profile
            // passes Missing values and lets Outlook show its profile dialog in a new session.
            if (Profile != null)
            {
                this.oNS.Logon(Profile, Password, false, false);
            }
            else
            {
                this.oNS.Logon(System.Reflection.Missing.Value, System.Reflection.Missing.Value, true, true);
            }
        }

        /// <summary>
        /// Do logoff from outlook.
        /// </summary>
        public void Logoff()
        {
            // Clearing both caches means the next read of oNS creates a new Application, gets a
            // fresh namespace and logs on again.
            oNS.Logoff();
            oNS = null;
            OutlookSynchronizace<A, O>.outlookApp = null;
        }

        /// <summary>
        /// Returns objects to synchronize
        /// </summary>
        /// <param name="zmenenyPoDatu">Objects should be modified from</param>
        public override IEnumerable<O> DejSyncObjekty(DateTime zmenenyPoDatu)
        {
            List<O> identifikatory = new List<O>();

            foreach (var folder in SyncFolders)
            {
                // The guard keeps AddDays(-7) from going below DateTime.MinValue, which would
                // throw an ArgumentOutOfRangeException. Items changed up to seven days before the
                // requested date are also picked up.
                if (zmenenyPoDatu >= DateTime.MinValue.AddDays(7))
                {
                    zmenenyPoDatu = zmenenyPoDatu.AddDays(-7);
                }

                // The date goes into Outlook's Restrict filter in the "g" format, short date plus
                // short time in the current culture, for example "[LastModificationTime] >
                // '1/2/2020 3:04 PM'" under en-US.
                string restriction = string.Format("[LastModificationTime] > '{0:g}'", zmenenyPoDatu);
                foreach (var outlookItem in folder.Items.Restrict(restriction))
                {
                    // A folder can hold items of other kinds; only items of type O are collected,
                    // and the rest are skipped.
                    if (outlookItem is O)
                    {
                        identifikatory.Add((O)outlookItem);
                    }
                }
            }

            return identifikatory;
        }

        /// <summary>
        /// Do after sync action.
        /// </summary>
        /// <param name="odData"></param>
        /// <param name="veSmeru"></param>
        public override void PoSynchronizaci(DateTime odData, SmerSynchronizaceEnum veSmeru)
        {
            // Logging off comes before the base post-processing, so the next run starts with a
            // fresh Outlook session.
            Logoff();
            base.PoSynchronizaci(odData, veSmeru);
        }

        /// <summary>
        /// Returns Priority from OutlookImportance
        /// </summary>
        /// <param name="priority">Is default for MailSynchronization</param>
        /// <returns>Priority</returns>
        public Aktivita.PrioritaEnum DejPrioritu(OlImportance priority)
        {
            switch (priority)
            {
                case OlImportance.olImportanceLow:
                    return Aktivita.PrioritaEnum.Nizká;
                case OlImportance.olImportanceNormal:
                    // Normal importance and any unknown value both map to Normální.
                    return Aktivita.PrioritaEnum.Normální;
                case OlImportance.olImportanceHigh:
                    return Aktivita.PrioritaEnum.Vysoká;
                default:
                    return Aktivita.PrioritaEnum.Normální;
            }
        }

        /// <summary>
        /// Vrací objekt pro synchronizaci
        /// </summary>
        /// <param name="proSyncID">Cizí identifikátor</param>
        /// <returns></returns>
        public override O DejSyncObjekt(string proSyncID)
        {
            object ob = null;
            try
            {
                // The lookup always uses the store of the first configured folder. With no folders
                // configured, nothing is looked up and the result is default(O).
                if (SyncFolders.Count > 0)
                {
                    ob = this.oNS.GetItemFromID(proSyncID, SyncFolders[0].StoreID);
                }
            }
            catch (Exception)
            {
            }
            // A lookup that throws, or an item of another type, also gives default(O).
            if (ob is O) return (O)ob;

            return default(O);
        }

        /// <summary>
        /// Určuje, jaká akce má být provedena pro daný pár synchronizovaných objektů. Není potřeba ošetřit null objekty. Null akci lze vrátit a předejít tak automatické synchronizaci daného páru objektů.
        /// </summary>
        /// <param name="klasikObjekt">Instance objektu Klasik</param>
        /// <param name="syncObjekt">Instance cizího objektu určeného k synchronizaci</param>
        /// <returns>Provedená akce</returns>
        public override SmerSynchronizaceEnum RozhodniSmerSynchronizace(A klasikObjekt, O syncObjekt)
        {
            // Every pair gets both_ways and never null, so no pair is left out of automatic
            // synchronization.
            return SmerSynchronizaceEnum.both_ways;
        }

        /// <summary>
        /// Vraci klasik objekty configurovane pro synchronizaci
        /// </summary>
        /// <param name="zmenenyPoDatu">Pouze objekty zmenené v daném rozsahu hledání</param>
        /// <returns></returns>
        public override IEnumerable<A> DejKlasikObjekty(DateTime zmenenyPoDatu, IList bezJizSynchronovanych = null)
        {
            if (Schema != null)
            {
                // Selects objects changed after the date whose Uzivatele collection has an entry
                // for the logged-in user with SynchronizovatOutlook set.
                var kr_zmena = new BinaryOperator("GUID.DatumPoslZmeny", zmenenyPoDatu, BinaryOperatorType.Greater);
                var kr_us = new ContainsOperator("Uzivatele", new BinaryOperator("Uzivatel.Oid", Uzivatel.OidPrihlasenehoUzivatele) & new BinaryOperator("SynchronizovatOutlook", true));
                // Without an exclusion list this stays null, and the & combination below then uses
                // only the other two conditions.
                var kr_bezJizSync = bezJizSynchronovanych != null ? new NotOperator(new InOperator("Oid", bezJizSynchronovanych)) : null;

                return new XPCollection<A>(DataSpace, kr_zmena & kr_us & kr_bezJizSync);
            }

            // Without a schema there are no application objects to synchronize, and an empty list
            // is returned.
            return new List<A>();
        }
    }
}
