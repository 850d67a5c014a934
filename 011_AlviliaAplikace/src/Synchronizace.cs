/*
 * Synchronizes application objects of type K with records of a foreign source of type S, through a
 * generic base class and a concrete subclass that reads table rows over OLE DB. A SynchronizaceID
 * link row pairs a foreign ID string with an object's GUID under one schema, so DejKlasikObjekt
 * and DejSyncObjekt can resolve either side from the other. A full run goes PredSynchronizaci, an
 * optional receive phase over foreign objects, an optional send phase over local objects, stamping
 * the schema's last sync time, then PoSynchronizaci. Subclasses supply the lookups, the direction
 * decision and the per-object copy. A static flag blocks overlapping runs, and the pair being
 * processed is kept in fields for error reporting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    /** Obecná základní třída pro synchronizace
     * */
    public abstract class Synchronizace<K, S> where K : DatovyObjekt
    {
        /// <summary>
        /// Static on a generic class, so one flag exists per closed K,S pair: a run for one pair
        /// does not block a run for another. Both Synchronizuj overloads refuse with a dialog while
        /// it is set.
        /// </summary>
        public static bool IsBeinSynchronized = false;

        /// <summary>
        /// Filled on the first read of Metadata from SupervisorCore.GetMetadata for K, then reused.
        /// </summary>
        AXMetadata _Metadata = null;
        /// <summary>
        /// When set, both loops poll IsCancelAsynOperationPending after each object and abort with
        /// OperationCanceledException; the catch block cancels the async operation only when this
        /// is set.
        /// </summary>
        public IAXaSyncProgressListener AsyncListener;

        public AXMetadata Metadata
        {
            get
            {
                if (_Metadata == null) _Metadata = SupervisorCore.GetMetadata(typeof(K));
                return _Metadata;
            }
        }

        /// <summary>
        /// Returns null when the member's metadata is not a Metadata&lt;T&gt;, because of the as
        /// cast.
        /// </summary>
        public Metadata<T> GetMemberMetadata<T>(string propertyName) where T : DatovyObjekt
        {
            return Metadata.GetMemberMetadata(propertyName) as Metadata<T>;
        }

        public Synchronizace(Uzivatel uzivatel = null)
        {
            this.Uzivatel = uzivatel;
        }
        
        /// <summary>
        /// Created lazily as a DatovyProstor&lt;K&gt; on first read; all queries, object creation
        /// and saves in this class go through this space.
        /// </summary>
        public virtual AXSpace DataSpace {
            get {
                if (_DataSpace == null) _DataSpace = new DatovyProstor<K>();
                return _DataSpace;
            }
            set { _DataSpace = value; }
        }
        
        private AXSpace _DataSpace = null;
        public Uzivatel Uzivatel;
        
        /** Generická proměnná sloužící k ukládání synchronizovaného objektu */
        protected S SynchronizovanyCiziObjekt;

        /** Generická proměnná sloužící k ukládání synchronizovaného klasik objektu */
        protected K SynchronizovanyObjektKlasiku;

        public abstract SchemaSynchronizace.TypSynchronizaceEnum TypSynchronizace { get; }

        /// <summary>
        /// Identifies this synchronization in SynchronizaceID links and carries the last sync date,
        /// the start limit and the default direction; when it is null the parameterless
        /// Synchronizuj does nothing.
        /// </summary>
        public abstract SchemaSynchronizace Schema { get; }

        /** Abstraktní metoda, která má za úkol synchronizovat objekt z-do čísiné databáze */
        public abstract void SyncObjektu(K klasikObjekt, S syncObjekt, SmerSynchronizaceEnum smer);

        /** Abstraktní metoda, která má za úkol vrátit na základě synchronizačního objektu jeho synchronizační id */
        public abstract string DejSyncID(S objektu);

        /** Abstraktní metoda, která má za úkol vrátit synchronizační objekt podle dodaného identifikátoru */
        public abstract S DejSyncObjekt(string proSyncID);

        /** Abstraktní metoda, která má za úkol rozhodnout směr synchronizace objektu */
        public abstract SmerSynchronizaceEnum RozhodniSmerSynchronizace(K klasikObjekt, S syncObjekt);

        /** Abstraktní metoda, která má za úkol vrátit synchronizační objekty, které byly změněny od daného data */
        public abstract IEnumerable<S> DejSyncObjekty(DateTime zmenenyPoDatu);

        /** Metoda se provádí před synchronizací. Je vhodná k provádění přípravných akcí k synchronizaci. Nutné invokovat base.PredSynchronizaci() na začátku. */
        public virtual void PredSynchronizaci(DateTime odData, SmerSynchronizaceEnum veSmeru) 
        {
        }

        /** Metoda se provádí po synchronizaci. Je vhodná k provádění úklidových akcí po synchronizaci. Nutné invokovat base.PoSynchronizaci() na konci. */
        public virtual void PoSynchronizaci(DateTime odData, SmerSynchronizaceEnum veSmeru) 
        {
        }

        /** Metoda ke synchronizaci konkrétního objektu */
        public void Synchronizuj(K objekt)
        {
            if (IsBeinSynchronized)
            {
                ShowDialogMessage("Nelze synchronizovat z důvodu probíhajíci jiné synchronizace.\r\n" + "Zkuste to znovu za chvíli");
                return;
            }

            // Set before the try and cleared after the catch, so a failure inside still releases
            // it.
            IsBeinSynchronized = true;
            try
            {
                K klasikObjekt = objekt;
                // Resolves through the K overload, which follows the object's link for this
                // Schema; default(S) when no link exists.
                S syncObjekt = DejSyncObjekt(klasikObjekt);
                // Kept in fields so overrides such as DejDataChyby can see the pair being
                // processed.
                SynchronizovanyCiziObjekt = syncObjekt;
                SynchronizovanyObjektKlasiku = klasikObjekt;
                SmerSynchronizaceEnum smer = RozhodniSmerSynchronizace(klasikObjekt, syncObjekt);
                SyncObjektu(klasikObjekt, syncObjekt, smer);
                // A failed save is shown; other exceptions are only logged, and the flag and
                // fields are reset below in both cases.
                if (!DataSpace.Save()) ShowException(DataSpace.Exception);
            } catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Important);
            }
            
            IsBeinSynchronized = false;
            SynchronizovanyCiziObjekt = default(S);
            SynchronizovanyObjektKlasiku = default(K);
        }

        /** Metoda ke synchronizaci celého objektu */
        public void Synchronizuj()
        {
            if (Schema == null) return;
            // Without a previous sync date DateTime.MinValue is used, so a first run on a new
            // schema transfers everything in the schema's default direction.
            Synchronizuj(Schema.DatumPoslSync ?? DateTime.MinValue, Schema.SmerSynchronizace);
        }

        /// <summary>
        /// Receives the foreign set before the loop; the same enumerable is then enumerated again
        /// for Count and for the foreach.
        /// </summary>
        public virtual void PoNacteniCizichObjektu(IEnumerable<S> ciziObjekty)
        {
        }

        public virtual void PoNacteniKlasikObjektu(IEnumerable<K> klasikObjekty)
        {
        }

        /// <summary>
        /// Any exception skips the remaining steps, is shown through DejPopisChyby and
        /// DejDataChyby, and the data space is disposed whether the run succeeds or fails.
        /// </summary>
        public virtual void Synchronizuj(DateTime odData, SmerSynchronizaceEnum veSmeru)
        {
            if (IsBeinSynchronized)
            {
                ShowDialogMessage("Nelze synchronizovat z důvodu jiné probíhajíci synchronizace.\r\n" + "Zkuste to znovu za chvíli");
                return;
            }

            // When Schema.SynchronizovatOd is null, the lifted comparison in the correction below
            // is false and odData is kept as passed.
            IsBeinSynchronized = true;

            // Opravná rutina pro případ nastavení nesrozumitelné hodnoty odData=0
            if (odData < Schema.SynchronizovatOd) odData = Schema.SynchronizovatOd ?? DateTime.MinValue;

            try
            {
                string progress = $"ukládám {this.Metadata.DisplayName} ...";
                PredSynchronizaci(odData, veSmeru);
                // Filled only in the receive phase; when veSmeru lacks from_torravio it stays
                // empty and the send phase excludes nothing.
                List<int> oidsToSearch = new List<int>();

                // The direction is tested as bit flags; a value holding both directions runs the
                // receive phase first, then the send phase.
                if ((veSmeru & SmerSynchronizaceEnum.from_torravio) == SmerSynchronizaceEnum.from_torravio)
                {
                    string progressText = $"stahuji {this.Metadata.DisplayName} ...";
                    Supervisor.AsyncOperation.ShowAsyncOperationProgress(progressText);
                    // Asks for foreign objects changed after odData; whether the date is honoured
                    // is up to the subclass.
                    IEnumerable<S> ciziObjekty = DejSyncObjekty(odData);
                    PoNacteniCizichObjektu(ciziObjekty);
                    int celkem = ciziObjekty.Count();
                    int pocitadlo = 0;
                    int pocitadloDavky = 0;
                    foreach (S syncObjekt in ciziObjekty)
                    {
                        SynchronizovanyCiziObjekt = syncObjekt;
                        pocitadlo++;
                        pocitadloDavky++;
                        // Null when the foreign ID has no link for this Schema yet; SyncObjektu
                        // then receives a null local object.
                        K klasikObjekt = DejKlasikObjekt(syncObjekt);
                        if (klasikObjekt != null) klasikObjekt.PotlacitZaznamPosledniZmeny = true;
                        SynchronizovanyObjektKlasiku = klasikObjekt;
                        SmerSynchronizaceEnum smer = RozhodniSmerSynchronizace(klasikObjekt, syncObjekt);
                        // Only a decision of exactly from_torravio copies inward; any other value,
                        // including a combined flag, skips the object in this phase.
                        if (SmerSynchronizaceEnum.from_torravio == smer)
                        {
                            // Only objects that already have an Oid are collected here; the list
                            // is passed to the send phase as the set of Oids to leave out.
                            if ((klasikObjekt != null) && (klasikObjekt.Oid != 0)) oidsToSearch.Add(klasikObjekt.Oid);
                            SyncObjektu(klasikObjekt, syncObjekt, SmerSynchronizaceEnum.from_torravio);
                        }

                        Supervisor.AsyncOperation.ReportAsyncOperationProgress(progressText, pocitadlo, celkem);

                        // Saves in batches: the pending count is read after each object, so a
                        // batch is written as soon as it passes 2000, and the last item always
                        // forces a save.
                        if ((DataSpace.NumberOfObjectsToCommit > 2000) || (pocitadlo == celkem))
                        {
                            if (!DataSpace.Save()) throw DataSpace.Exception;
                            pocitadloDavky = 0;
                        }

                        // Checked after the batch save, so cancelling leaves batches already saved
                        // in place.
                        if ((AsyncListener != null) && AsyncListener.IsCancelAsynOperationPending)
                        {
                            throw new OperationCanceledException();
                        }

                    }
                    Supervisor.AsyncOperation.HideAsyncOperationDescription(progressText);
                }

                if ((veSmeru & SmerSynchronizaceEnum.to_torravio) == SmerSynchronizaceEnum.to_torravio)
                {
                    string progressText = $"odesílám {this.Metadata.DisplayName}...";
                    Supervisor.AsyncOperation.ShowAsyncOperationProgress(progressText);

                    // Starts at -1, so the first progress report reads 0 of celkem; with 3 objects
                    // the reports are 0, 1 and 2.
                    int pocitadlo = -1;
                    // When odData is DateTime.MinValue, DejKlasikObjekty returns every K and
                    // ignores the exclusion list.
                    IEnumerable<K> klasikObjekty = DejKlasikObjekty(odData, oidsToSearch);
                    PoNacteniKlasikObjektu(klasikObjekty);
                    int celkem = klasikObjekty.Count();
                    foreach (K klasikObjekt in klasikObjekty)
                    {
                        pocitadlo++;
                        if (klasikObjekt != null) klasikObjekt.PotlacitZaznamPosledniZmeny = true;
                        // Null when the local object has no link for this Schema.
                        S syncObjekt = DejSyncObjekt(klasikObjekt);
                        SynchronizovanyCiziObjekt = syncObjekt;
                        SynchronizovanyObjektKlasiku = klasikObjekt;

                        SmerSynchronizaceEnum smer = RozhodniSmerSynchronizace(klasikObjekt, syncObjekt);
                        // Copies only when every flag of the decided direction is in veSmeru; e.g.
                        // a decision of to_torravio passes when veSmeru holds both flags, but
                        // from_torravio passes only if veSmeru includes it.
                        if ((veSmeru & smer) == smer)
                        {
                            SyncObjektu(klasikObjekt, syncObjekt, smer);
                        }
                        // Unlike the receive phase, this saves after every object.
                        if (!DataSpace.Save()) throw DataSpace.Exception;


                        if ((AsyncListener != null) && AsyncListener.IsCancelAsynOperationPending)
                        {
                            throw new OperationCanceledException();
                        }
                        Supervisor.AsyncOperation.ReportAsyncOperationProgress(progressText, pocitadlo, celkem);
                    }
                    Supervisor.AsyncOperation.HideAsyncOperationDescription(progressText);
                }

                // Stamped with server time only after both phases succeed, so the next
                // parameterless run starts here; a failed run keeps the previous date.
                Schema.DatumPoslSync = SupervisorCore.GetServerTime();
                if (!DataSpace.Save()) throw DataSpace.Exception;
                DataSpace.Reload();
                // Cleared before PoSynchronizaci, so that hook runs with the flag already
                // released.
                IsBeinSynchronized = false;
                PoSynchronizaci(odData, veSmeru);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(DejPopisChyby(ex), LogSeverityEnum.Critical, DejDataChyby(ex));
                if (AsyncListener != null)
                    Supervisor.AsyncOperation.CancelAsyncOperation(true);
                IsBeinSynchronized = false;
            }
            finally
            {
                DataSpace.Dispose();
            }
        }

        /// <summary>
        /// Lets a subclass replace the exception shown to the user; the default shows it unchanged.
        /// </summary>
        protected virtual Exception DejPopisChyby(Exception ex)
        {
            return ex;
        }

        /// <summary>
        /// The default attaches the last foreign object assigned to SynchronizovanyCiziObjekt,
        /// which is the one being processed when a loop fails.
        /// </summary>
        protected virtual object DejDataChyby(Exception ex)
        {
            return SynchronizovanyCiziObjekt;
        }

        /** Metoda pomocí které na základě dodaného id synchronizačního prvku vrací klasik objekt */
        public K DejKlasikObjekt(S proSyncObjekt)
        {
            // Maps the foreign object to its ID through the subclass, then the ID to a link.
            return DejKlasikObjekt(DejSyncID(proSyncObjekt));
        }

        /** Metoda pomocí které na základě dodaného id synchronizačního prvku vrací klasik objekt */
        public virtual K DejKlasikObjekt(string proSyncID)
        {
            if (proSyncID != null)
            {
                // Matches both the ID and this Schema, so the same ID under another schema is not
                // found.
                SynchronizaceID syncID = DataSpace.Query<SynchronizaceID>().FirstOrDefault(x => (x.SyncID == proSyncID) && (x.Schema == Schema));
                // Yields null when the link is missing, has no GUID, or its object is not a K.
                if ((syncID != null) && (syncID.AXGUID != null)) return syncID.AXGUID.DejDatovyObjekt() as K;
            }
            return default(K);
        }

        /** Metoda pomocí které na základě dodaného klasik objektu se pokusí zjistit jeho sync id a tím pak na základě dodané schéma zjistit sync objekt */
        public virtual S DejSyncObjekt(K proKlasikObjekt)
        {
            // Takes the first link on the object's GUID that belongs to this Schema, then lets the
            // subclass load the foreign object by that ID.
            SynchronizaceID synchronizaceId = proKlasikObjekt.GetAXGUID().Synchronizace.FirstOrDefault(x => x.Schema == Schema);
            if (synchronizaceId != null) return DejSyncObjekt(synchronizaceId.SyncID);
            return default(S);
        }

        /** Metoda sloužící k získaní klasik objektů, které jsou novější než je dané datum */
        public virtual IEnumerable<K> DejKlasikObjekty(DateTime zmenenyPoDatu, IList bezJizSynchronovanych = null)
        {
            CriteriaOperator notInCriteria = null;
            // DateTime.MinValue means a full run: every K is returned and bezJizSynchronovanych is
            // not applied.
            if (zmenenyPoDatu == DateTime.MinValue)
                return DataSpace.Query<K>();

            if (bezJizSynchronovanych != null) notInCriteria = new NotOperator(new InOperator("Oid", bezJizSynchronovanych));
            
            // Otherwise only objects whose GUID.DatumPoslZmeny is strictly later than the date
            // match, so a change stamped exactly at that time is not picked up.
            BinaryOperator criteria = new BinaryOperator("GUID.DatumPoslZmeny", zmenenyPoDatu, BinaryOperatorType.Greater);
            return new XPCollection<K>(DataSpace, criteria & notInCriteria);
        }
    }


    /// <summary>
    /// Reads rows of TabulkaWinKlasik through the VFPOLEDB provider and copies them into K objects;
    /// it only receives, since RozhodniSmerSynchronizace always returns from_torravio.
    /// </summary>
    public class SynchronizaceWinKlasik<K> : Synchronizace<K, DataRow> where K : DatovyObjekt
    {
        SchemaSynchronizace _Schema;

        /// <summary>
        /// Columns whose values together form the sync ID of a row; at least one is needed.
        /// </summary>
        public string[] SloupceKlice;
        public string TabulkaWinKlasik;
        /// <summary>
        /// Maps a K property name (key) to a source column name (value); SyncObjektu copies each
        /// pair.
        /// </summary>
        public Dictionary<string, string> Relace = new Dictionary<string, string>();

        public SynchronizaceWinKlasik() : base()
        {

        }

        AXSpace dataspace;
        /// <summary>
        /// On the first read, wraps base.DataSpace and gives it a Session of a new DatovyProstor
        /// built from the base space; later reads return the same instance.
        /// </summary>
        public override AXSpace DataSpace
        {
            get
            {
                if (dataspace == null)
                {
                    dataspace = base.DataSpace;
                    dataspace.Session = new DatovyProstor(base.DataSpace);
                }
                return dataspace;   
            }
            set
            {
                base.DataSpace = value;
            }
        }

        public override SchemaSynchronizace.TypSynchronizaceEnum TypSynchronizace
        {
            get { return SchemaSynchronizace.TypSynchronizaceEnum.SinkronizaceSDatabazi; }
        }

        SchemaSynchronizace schema
        {
            get { return _Schema; }
            set { _Schema = value; }
        }

        /// <summary>
        /// When no schema row exists for TabulkaWinKlasik, one named "table ---&gt; display name"
        /// is created and committed in a separate DatovyProstor, then read back through DataSpace
        /// and cached in _Schema.
        /// </summary>
        public override SchemaSynchronizace Schema
        {
            get
            {
                if (schema == null)
                {
                    IQueryable<SchemaSynchronizaceWinKlasik> schemas = DataSpace.Query<SchemaSynchronizaceWinKlasik>();
                    if (schemas.Count(x => x.Tabulka == TabulkaWinKlasik) == 0)
                    {
                        using (var newDataSpace = new DatovyProstor())
                        {
                            var schemaWk = new SchemaSynchronizaceWinKlasik(newDataSpace);
                            {
                                schemaWk.Tabulka = TabulkaWinKlasik;
                                schemaWk.Nazev = $"{TabulkaWinKlasik} ---> {Metadata.DisplayName}";
                                schemaWk.Save();
                                newDataSpace.CommitChanges();
                            }
                        }
                    }
                    schema = DataSpace.Query<SchemaSynchronizaceWinKlasik>().FirstOrDefault(x => x.Tabulka == TabulkaWinKlasik);
                }
                return schema;
            }
        }

        /// <summary>
        /// Returns the cell when it already is a T; when both types are numeric it converts, e.g. a
        /// decimal 12 read as int gives 12; anything else, such as DBNull, yields default(T).
        /// </summary>
        protected T GetRowValue<T>(DataRow row, string column)
        {
            object value = row[column];
            if (value is T) return (T)value;
            if (value.GetType().IsNumeric() && typeof(T).IsNumeric()) return (T)Convert.ChangeType(value, typeof(T));
            return default(T);
        }

        /// <summary>
        /// Acts only for from_torravio. A row without a local object gets a new K plus a
        /// SynchronizaceID tying it to this Schema and the row's ID, so later runs find it through
        /// DejKlasikObjekt.
        /// </summary>
        public override void SyncObjektu(K klasikObjekt, DataRow syncObjekt, SmerSynchronizaceEnum smer)
        {
            if (smer == SmerSynchronizaceEnum.from_torravio)
            {
                if (klasikObjekt == null)
                {
                    klasikObjekt = (K)DataSpace.CreateObject<K>();
                    klasikObjekt.GetAXGUID().Synchronizace.Add(
                        new SynchronizaceID(DataSpace)
                        {
                            Schema = Schema,
                            SyncID = DejSyncID(syncObjekt)
                        }
                    );  
                } 

                foreach (KeyValuePair<string, string> relaceMezi in Relace)
                {
                    object valueWinKlasik = syncObjekt[relaceMezi.Value];
                    // Each value passes through ConvertToKlasikValue before SetValue.
                    klasikObjekt.SetValue(relaceMezi.Key, ConvertToKlasikValue(valueWinKlasik));
                }

                SynchronizaceID synchronizaceID = klasikObjekt.GetAXGUID().Synchronizace.FirstOrDefault(x => x.Schema == Schema);
                // Marks the link with local time; the schema-wide date is set separately with
                // server time at the end of a run.
                if (synchronizaceID != null) synchronizaceID.DatumPoslSync = DateTime.Now;
            }
        }
        
        public virtual object ConvertToSyncValue(object klasikValue)
        {
            return klasikValue;
        }

        /// <summary>
        /// Trims strings and turns dates in or before year 1900 into DateTime.MinValue, e.g. any
        /// date in year 1899; other values pass unchanged.
        /// </summary>
        public virtual object ConvertToKlasikValue(object syncValue)
        {
            if (syncValue is string) syncValue = TrimIfNotNull((string)syncValue);
            if (syncValue is DateTime)
            {
                if (((DateTime)syncValue).Year <= 1900) syncValue = DateTime.MinValue;
            }
            return syncValue;
        }

        /// <summary>
        /// Joins the key column values with commas, e.g. key columns holding 12 and "A" give
        /// "12,A". An empty SloupceKlice makes Aggregate throw InvalidOperationException.
        /// </summary>
        public override string DejSyncID(DataRow objektu)
        {
            List<string> values = new List<string>();
            for (int i = 0; i < SloupceKlice.Length; i++)
            {
                values.Add(objektu[SloupceKlice[i]].ToString());
            }
            return values.Aggregate((a, b) => $"{a},{b}");
        }

        public override DataRow DejSyncObjekt(string proSyncID)
        {
            return null;
        }

        public override SmerSynchronizaceEnum RozhodniSmerSynchronizace(K klasikObjekt, DataRow syncObjekt)
        {
            return SmerSynchronizaceEnum.from_torravio;
        }

        UniqueIndex<string, ElektronickaAdresa> _Adresy = null;

        protected Dictionary<string, ElektronickaAdresa> Adresy 
        {
            get {
                // Built once over the objects in DataSpace, keyed by Email.
                if (_Adresy == null) _Adresy = new UniqueIndex<string, ElektronickaAdresa>(DataSpace, x => x.Email);
                return _Adresy;
            }
        } 

        /// <summary>
        /// Returns false only when the email already belongs to a different subject; unknown emails
        /// and the subject's own address return true.
        /// </summary>
        public bool ZkontrolujEmail(string email, Subjekt naSubjekt)
        {
            ElektronickaAdresa existujicaAdresa;
            if (Adresy.TryGetValue(email, out existujicaAdresa)) 
            {
                if (existujicaAdresa.NaKoho != naSubjekt) return false;
            }
            return true;
        }
        
        
        /// <summary>
        /// Reuses the first contact of type T on the subject's default link that has the given
        /// system category and a sync ID for this Schema; otherwise it creates a T with that
        /// category, owner and a link whose SyncID is key.ToString(). Contacts without a link for
        /// this Schema are never reused.
        /// </summary>
        protected T GetKontakt<T>(Subjekt klasikObjekt, object key, SystemoveKategorieKontaktuEnum kategorie) where T : KontakBase
        {
            // Zkusí najít existující kontakt daného typu a dané kategorie
            KontakBase existujicKontakt = klasikObjekt.VychoziVazba.Kontakty.FirstOrDefault(x =>
                x is T &&
                (x.Kategorie.Count(y => y.SystemovaKategorie == kategorie) > 0) &&
                (x.DejSynchronizacniID(Schema) != null));

            // pokud kontakt není existující
            if (existujicKontakt == null)
            {
                // vyrobí se kontakt v datovém prostoru a přiřadí se mu kategorie, subjekt a synchronizační id
                T novyKontakt = DataSpace.CreateObject<T>();
                KategorieKontaktu kategorieKontaktu = DataSpace.Query<KategorieKontaktu>().FirstOrDefault(x => (x.SystemovaKategorie == kategorie));
                novyKontakt.Kategorie.Add(kategorieKontaktu);
                novyKontakt.NaKoho = klasikObjekt;
                novyKontakt.GetAXGUID().Synchronizace.Add(new SynchronizaceID(DataSpace) { Schema = Schema, SyncID = key.ToString() });
                existujicKontakt = novyKontakt;
            }
            return existujicKontakt as T;
        }

        /// <summary>
        /// Metoda slouží k získání aktivity navázané na daný objekt z DB klasik, případně k jejímu vytvoření se synchronizačním klíčem
        /// </summary>
        protected T GetAktivitu<T>(DatovyObjekt klasikObjekt, object key) where T : Aktivita
        {
            // Searches the object's GUID for an activity link of type T with a sync ID for this
            // Schema; otherwise it creates the activity and a VazbaAktivityNaGUID in the object's
            // Session, attaching the sync ID to the link's GUID, not to the activity.
            AXGUID axguid = klasikObjekt.GetAXGUID();

            VazbaAktivityNaGUID aktivitaVazba = axguid.Aktivity.FirstOrDefault(x => (x.Aktivita is T) && (x.DejSynchronizacniID(Schema) != null));

            if (aktivitaVazba == null)
            {
                T novaAktivita = DataSpace.CreateObject<T>();
                aktivitaVazba = new VazbaAktivityNaGUID(klasikObjekt.Session) { Aktivita = novaAktivita, GUID = axguid };
                axguid.Aktivity.Add(aktivitaVazba);
                aktivitaVazba.GetAXGUID().Synchronizace.Add(new SynchronizaceID(DataSpace) { Schema = Schema, SyncID = key.ToString() });
            }
            return aktivitaVazba.Aktivita as T;
        }

        /// <summary>
        /// Ignores the date and reads all rows not marked deleted, so every run processes the whole
        /// table.
        /// </summary>
        public override IEnumerable<DataRow> DejSyncObjekty(DateTime zmenenyPoDatu)
        {
            return DejWinklasikTabulku("NOT DELETED()");
        }

        protected virtual string DejWhereCast()
        {
            return null;
        }        

        /// <summary>
        /// Joins whereCast and DejWhereCast with AND, e.g. "NOT DELETED()" and "X=1" give "WHERE
        /// NOT DELETED() AND X=1"; with neither there is no WHERE clause. The whole result fills a
        /// DataTable before the connection closes, so the returned rows stay usable afterwards.
        /// </summary>
        protected IEnumerable<DataRow> DejWinklasikTabulku(string whereCast = null)
        {
            using (OleDbConnection connectionWK = new OleDbConnection())
            {
                // The data source is the configured data path, trimmed.
                string connectionTokenWK = string.Format("Provider=VFPOLEDB.1;Data Source={0}", SupervisorKlasikCore.Nastaveni.WinklasikDataPath.Trim());
                connectionWK.ConnectionString = connectionTokenWK;
                connectionWK.Open();
                var doplnek = DejWhereCast();
                if (doplnek != null)
                {
                    whereCast = (whereCast == null) ? doplnek : whereCast + " AND " + doplnek;
                }
                using (OleDbCommand commandWK = new OleDbCommand($"SELECT * FROM {TabulkaWinKlasik} {(whereCast == null ? null : "WHERE " + whereCast)}", connectionWK))
                using (OleDbDataAdapter strBldAdapter = new OleDbDataAdapter(commandWK))
                {
                    DataTable tabulka = new DataTable();
                    strBldAdapter.Fill(tabulka);
                    return tabulka.Rows.Cast<DataRow>();
                }
            }
        }

        public string TrimIfNotNull(string text)
        {
            if (text == null) return text;
            return text.Trim();
        }

        /// <summary>
        /// For DateTime, years up to 1900 become default(DateTime); values not of type T, such as
        /// DBNull, give default(T).
        /// </summary>
        protected T OpravFoxproHodnotu<T>(object data)
        {
            if (typeof(T) == typeof(DateTime) && data is DateTime)
            {
                if (((DateTime)data).Year <= 1900)
                    data = default(T);
            }

            if (data is T) return (T)data;
            return default(T);
        }
    }

    /// <summary>
    /// Builds one VolnyText per argument in argument order; no arguments give an empty list.
    /// </summary>
    public class Texty : List<VolnyText>
    {
        public Texty(params string[] texty)
        {
            foreach (string text in texty)
            {
                Add(new VolnyText(text));
            }
        }
    }


    public class BLUcetnictviOld
    {
    }
}
