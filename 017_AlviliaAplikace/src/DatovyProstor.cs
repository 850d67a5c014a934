/*
 * Provides an XPO-based session that adds application rules for loading, validating, deleting and
 * saving data. A constructor sets the logic name, connection pool, cache mode and a determining
 * data type. GetDictionary and AfterSessionSet then use that type's metadata and validation logics
 * to build the list of types to validate, following fixed-link members recursively and excluding
 * their tables from the data layer. Before a commit, deletions cascade to dependent objects and
 * change-journal records are created, and the commit order puts deletions last, sorted by a
 * priority. After saving, caches are invalidated and attendance changes are broadcast. Commit,
 * cancel and reload unlock loaded documents, and dispose and strong cancel write the loading
 * strategy back.
 */
using Torravio.Framework;
using Torravio.Model;
using Torravio.WMS;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Komunikace;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace
{
    using Torravio.Framework;
    using Torravio.Shared;
    using DevExpress.Xpo.DB.Exceptions;
    using SkiaSharp;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// Keeps two parallel lists, TypyKValicaci (types) and TypyKValidaciInfos (class infos), which
    /// GetDictionary, AfterSessionSet and PridejPevneVazby fill. Those same lists decide both
    /// validation and which tables the data layer leaves out.
    /// </summary>
    public class DatovyProstor : AXSpace
    {
        public bool RefreshGUID { get; set; } = true;

        public Dictionary<DruhSazbyDPHEnum, Double> SazbyDPH { get; set; } = new Dictionary<DruhSazbyDPHEnum, Double>();

        public DatovyProstor()
        {
        }

        public DatovyProstor(Session session) : base(session)
        {

        }

        /// <summary>
        /// When true, BeforeValidation requests the stock card for every stocked, non-non-stock
        /// product movement being saved, so that PrepoctiSkladoveKarty also recounts those cards.
        /// </summary>
        public bool NeaktualizujPrubezneNapoctoveKarty { get; set; } = false;

        internal DavkovaCacheParovaniSalda DavkovaCacheParovaniSalda { get; set; }
        internal DavkovaCacheCiselnikuDokladu DavkovaCacheCiselnikuDokladu { get; set; }
        internal DavkovaCacheImportuFakturDoslych DavkovaCacheImportuFakturDoslych { get; set; }
        internal ProtokolDotazuDokladu ProtokolDotazuDokladu { get; set; }

        /// <summary>
        /// Runs the numbering diagnostics with beforeSql false first. BeforeExplicitTransaction
        /// repeats them with beforeSql true after the base preparation.
        /// </summary>
        protected override void BeforeValidation()
        {
            CislovaniDokladuDiagnostika.BeforeSave(this, false);
            base.BeforeValidation();
            // The reservation logic may be null, so both the card lookups and the recount are
            // skipped in that case.
            var blr = BLRezervace.DejBLRezervaci(this);
            // Movements made with the running card updates off (NeaktualizujPrubezneNapoctoveKarty) have their cards recounted here.
            if (NeaktualizujPrubezneNapoctoveKarty)
                foreach (var pohyb in GetObjectsToSave<PohybProduktu>().Where(x => x.Produkt?.JeSkladovaPolozka == true && !x.NeskladovyPohyb))
                    blr?.DejSkladovouKartu(pohyb.Produkt, pohyb.Sklad);
            // The recount runs whether or not the flag above is set.
            blr?.PrepoctiSkladoveKarty();
        }
        private TypPraceSDatyEnum _StavEditace;

        /// <summary>
        /// Static, so this list and the session below are shared by every instance of the space.
        /// </summary>
        public static List<StrategieNacitaniDat> _Strategie;
        public static Session StrategieSession;

        /// <summary>
        /// In API mode, calculated-field notifications are turned off in every constructor. This
        /// one also sets the schema option, which defaults to SchemaAlreadyExists.
        /// </summary>
        public DatovyProstor(Type typdat, DevExpress.Xpo.DB.AutoCreateOption createOption = DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists)
        {
            if (API.InAPI)
                NotifyCalculatedFields = false;
            this.CreateOption = createOption;
            UrcujiciTypDatLogiky = typdat;
        }

        public DatovyProstor(Type typdat, String logika)
        {
            if (API.InAPI)
                NotifyCalculatedFields = false;

            UrcujiciTypDatLogiky = typdat;
            Logika = logika;
        }
        public DatovyProstor(string logika, string connectionPool)
        {
            ConnectionPool = connectionPool;

            if (API.InAPI)
                NotifyCalculatedFields = false;
            Logika = logika;
        }
        /// <summary>
        /// The connection pool is named after the logic only when asked. Otherwise ConnectionPool
        /// keeps its default.
        /// </summary>
        public DatovyProstor(string logika, bool pouzitPoolSeJmenemLogiky = false)
        {
            if (pouzitPoolSeJmenemLogiky)
                ConnectionPool = logika;
            if (API.InAPI)
                NotifyCalculatedFields = false;
            Logika = logika;
        }


        public DatovyProstor(Type typdat, String logika, string connectionPool)
        {
            ConnectionPool = connectionPool;
            if (API.InAPI)
                NotifyCalculatedFields = false;
            Logika = logika;
            UrcujiciTypDatLogiky = typdat;
        }

        /// <summary>
        /// The cache mode goes both to the base constructor and to the CacheMode property.
        /// </summary>
        public DatovyProstor(Type typdat, String logika, CacheModeEnum cachedata, string connectionPool = null) : base(cachedata)
        {
            CacheMode = cachedata;
            ConnectionPool = connectionPool;
            if (API.InAPI)
                NotifyCalculatedFields = false;
            Logika = logika;
            UrcujiciTypDatLogiky = typdat;
        }

        /// <summary>
        /// A table is cacheable only when the session runs in Cached mode, the environment caches
        /// that table name, and the class is not among the validated types. Validated types are
        /// also the ones added to the data layer's TypesExcluded.
        /// </summary>
        public Boolean LzeZacachovatTabulku(DevExpress.Xpo.Metadata.XPClassInfo ci)
        {
            return CacheMode == CacheModeEnum.Cached && SupervisorCore.CurrentEnviroment.IsDatatypeCached(ci.TableName) && !TypyKValidaciInfos.Contains(ci);
        }

        /// <summary>
        /// Reads the metadata of the determining type for this session. When it exists, it copies
        /// the loading strategy, turns off validation of all types, and appends the metadata's
        /// validated types to both lists. If either the metadata or its dictionary is missing, the
        /// base dictionary is used.
        /// </summary>
        public override DevExpress.Xpo.Metadata.XPDictionary GetDictionary()
        {
            AXDictionaryMetadata metadata = (SupervisorCore.GetMetadata(UrcujiciTypDatLogiky) as Metadata)?.GetDictionary(this);
            if (metadata != null)
            {
                base.LoadingStrategy = metadata.LoadingStrategy;


                base.ValidateAllTypes = false;
                TypyKValicaci.AddRange(metadata.TypyKValicaci);
                TypyKValidaciInfos.AddRange(metadata.TypyKValidaciInfos);


                return metadata.Dictionary != null ? metadata.Dictionary : base.GetDictionary();
            }
            return base.GetDictionary();

        }

        /// <summary>
        /// ID záznamů, které se budou prefetchovat. Datové vrstvě se nepředávají, pouze pro Api.
        /// </summary>
        public IList KeysToPrefetch { get; set; }

        /// <summary>
        /// Does nothing unless a determining type is set and KeysToPrefetch has at least one key.
        /// Each key is fetched through the API one at a time, and any non-null result is added to
        /// the data layer's select results.
        /// </summary>
        public override async Task Prefetch()
        {

            if (UrcujiciTypDatLogiky != null && KeysToPrefetch?.Count > 0)
            {
                var dl = DataLayer;
                if (dl != null)
                    foreach (var id in KeysToPrefetch)
                    {
                        var res = await API.PrefetchData(UrcujiciTypDatLogiky, id);
                        if (res != null)
                            dl.AddSelectResults(res);
                    }
            }
        }

        /// <summary>
        /// After the base setup, adds the fixed-link closure of every validation logic of the
        /// determining type. It then makes sure the table of each validated class is in the
        /// AXDatalayer exclusion list, skipping names already present.
        /// </summary>
        public override void AfterSessionSet()
        {
            base.AfterSessionSet();

            if (UrcujiciTypDatLogiky != null)
            {
                foreach (var item in (GetIAXObjectRules(UrcujiciTypDatLogiky) as IAXValidace)?.DejValidacniLogiky() ?? new Type[0])
                {
                    if (!TypyKValicaci.Contains(item))
                    {
                        PridejPevneVazby(TypyKValicaci, Dictionary.GetClassInfo(item));
                    }
                }
            }

            foreach (DevExpress.Xpo.Metadata.XPClassInfo item in TypyKValidaciInfos)
                if (Session?.DataLayer is AXDatalayer dl && !dl.TypesExcluded.Any(x => x == item.TableName))
                {
                    dl.TypesExcluded.Add(item.TableName);
                }
        }

        /// <summary>
        /// Falls back to the determining type, and does nothing when both are null. The dictionary
        /// is built on first need, then the type itself and each of its validation logics are added
        /// with their fixed-link closure.
        /// </summary>
        public void PridejValidacniLogiku(Type protyp = null)
        {
            if (protyp == null)
                protyp = UrcujiciTypDatLogiky;

            if (protyp != null)
            {
                if (Dictionary == null)
                    Dictionary = GetDictionary();

                PridejPevneVazby(TypyKValicaci, Dictionary.GetClassInfo(protyp));

                foreach (var item in (GetIAXObjectRules(protyp) as IAXValidace)?.DejValidacniLogiky() ?? new Type[0])
                {
                    PridejPevneVazby(TypyKValicaci, Dictionary.GetClassInfo(item));
                }
            }
        }

        /// <summary>
        /// Depth-first walk over fixed links. The Contains check at the start stops cycles. For
        /// example, if type A has a fixed-link collection of B and B references A back, A is added,
        /// recursion adds B, and B's link to A returns at that check.
        /// </summary>
        private void PridejPevneVazby(List<Type> doTypu, DevExpress.Xpo.Metadata.XPClassInfo proTyp)
        {
            if (proTyp == null)
                return;

            if (doTypu.Contains(proTyp.ClassType))
            {
                return;
            }

            doTypu.Add(proTyp.ClassType);

            if (!TypyKValidaciInfos.Contains(proTyp))
                TypyKValidaciInfos.Add(proTyp);

            // Exclusion only happens when the session's data layer is an AXDatalayer. Otherwise
            // only the two lists are updated.
            if (Session?.DataLayer is AXDatalayer dl && !dl.TypesExcluded.Any(x => x == proTyp.TableName))
            {
                dl.TypesExcluded.Add(proTyp.TableName);
            }

            foreach (DevExpress.Xpo.Metadata.XPMemberInfo propInfo in proTyp.Members)
            {
                // Only members marked PevnaVazba or VynutitSpusteniLogiky are followed. For
                // collections the element type is used, and for references it is the referenced
                // AXDataObject class. Other members are ignored.
                if (propInfo.HasAttribute(typeof(PevnaVazbaAttribute)) || propInfo.HasAttribute(typeof(VynutitSpusteniLogikyAttribute)))
                {
                    DevExpress.Xpo.Metadata.XPClassInfo pozTyp = null;
                    if (propInfo.IsCollection)
                    {
                        pozTyp = propInfo.CollectionElementType;
                    }
                    else if ((typeof(AXDataObject).IsAssignableFrom(propInfo.MemberType)))
                    {
                        var j = Dictionary.GetClassInfo(propInfo.MemberType);
                        pozTyp = j;
                    }
                    if (pozTyp != null)
                    {
                        PridejPevneVazby(doTypu, pozTyp);
                    }
                }
            }
        }

        protected override AXDataRight DefaultDataRights(Type dataType)
        {
            return (new PravaKDatum(this) { DataType = dataType });
        }

        /// <summary>
        /// On disposing, objects gathered by AfterSaved over the session's life go to the static
        /// after-save handler before the list is cleared. The loading strategy is then written.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                AfterSavedStatic(changedObjects);
                changedObjects.Clear();
                ZapisStrategii();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A document whose GUID has any active process counts as having workflows even when no
        /// workflow definitions exist for it.
        /// </summary>
        protected override bool HasObjectWorkflows(AXDataObject dataObject)
        {
            if (dataObject is DatovyObjekt)
            {
                var o = (DatovyObjekt)dataObject;

                if (o is Doklad && o.GUID != null)
                {
                    if (o.GUID.Procesy.Any(x => x.Aktivni))
                        return true;
                }
            }

            return GetWorkflowDefinitions(dataObject).Count > 0;
        }


        /// <summary>
        /// Decides whether an object gets a change-journal record. An object created and deleted in
        /// the same session, or whose parent object is deleted, gives false. Any changed persistent
        /// member not marked Nelogovat gives true. Otherwise the result is true only for new or
        /// deleted objects, so an existing object whose only change is a Nelogovat property gives
        /// false.
        /// </summary>
        public Boolean JeZmenaObjektu(DatovyObjekt data)
        {
            if ((data.IsDeleted && data.IsNew) || data.DejNadrizenyObjektCore().IsDeleted)
                return false;

            foreach (AXValueInfo item in data.Values.GetChangedValues())
            {
                DevExpress.Xpo.Metadata.XPMemberInfo mi = data.ClassInfo.FindMember(item.PropertyName);
                if ((mi != null && mi.IsPersistent && !mi.HasAttribute(typeof(NelogovatAttribute))))
                {
                    return true;
                }
            }

            return data.IsDeleted || data.IsNew;
        }

        /// <summary>
        /// The ZmenaObjektu records created in BeforeExplicitTransaction are saved here, inside the
        /// transaction. Then document locks are released in transaction mode.
        /// </summary>
        protected override void OnCommitingExplicitTransaction(IEnumerable<IAXObject> newObjects, IEnumerable<IAXObject> deletedObjects, IEnumerable<IAXObject> allObjects)
        {
            CislovaniDokladuDiagnostika.CommitHook(this, allObjects);

            foreach (var item in GetLoadedObjects<ZmenaObjektu>())
            {
                item.Save();
            }

            OdblokujDoklady(true);
        }


        /// <summary>
        /// Cascades deletions until nothing new appears. Each pass re-reads the objects to delete,
        /// because PripravZavislaMazani deletes more objects that need their own cascade. The set
        /// makes sure each object is cascaded once. For example, deleting a Subjekt marks its
        /// identity link and GUID, the next pass cascades those, and a pass that finds nothing new
        /// ends the loop.
        /// </summary>
        public override void BeforeExplicitTransaction()
        {
            // PAmetovat si, co se má smazat!
            HashSet<IAXObject> zpracoMazani = new HashSet<IAXObject>();
            bool newO;
            do
            {
                newO = false;
                foreach (var item in GetObjectsToDelete().OfType<IAXObject>().ToList())
                {
                    if (zpracoMazani.Add(item))
                    {
                        PripravZavislaMazani(item as AXDataObject);
                        newO = true;
                    }
                }
            } while (newO);

            // Loaded journal objects are dropped from the session first, then fresh records are
            // built from the current objects to commit.
            if (porizovatJournal)
            {
                DropObjects(GetLoadedObjects<ZmenaObjektu>(), false);
                DropObjects(GetLoadedObjects<PopisZmenyObjektu>(), false);

                foreach (var data in GetObjectsToCommit())
                {
                    if (data is DatovyObjekt b)
                    {
                        // A record is made only when the DataInfo of the parent object's type has
                        // ZaznamenavatZmeny set and JeZmenaObjektu reports a change.
                        if ((SupervisorKlasikCore.DejDataInfo(b.DejNadrizenyObjektCore()?.GetType())?.ZaznamenavatZmeny ?? false) && JeZmenaObjektu(b))
                        {
                            // Placing the journal record in the last saving group makes it save
                            // after the data it describes.
                            ZmenaObjektu zo = new ZmenaObjektu(this)
                            {
                                SavingGroupOrder = SavingGroupOrderEnum.NastavSavingGroupOrderLast
                            };

                            // Tells the record whether the object is among those being deleted.
                            zo.NactiZmeny(b, GetObjectsToDelete().OfType<IAXObject>().Contains(data));
                        }
                    }
                }
            }

            base.BeforeExplicitTransaction();

            CislovaniDokladuDiagnostika.BeforeSave(this, beforeSql: true);
        }

        /// <summary>
        /// A saved right invalidates its role's ACL cache entry, using key 0 when it has no role. A
        /// saved role invalidates its own entry.
        /// </summary>
        private static void ZneplatniPravaPoUlozeni(List<IAXObject> objects)
        {
            foreach (var pravo in objects.OfType<UzivatelskePravoKDatum>())
            {
                AclRoleCache.Zneplatni(pravo.Role?.Oid ?? 0);
            }
            foreach (var role in objects.OfType<Role>())
            {
                AclRoleCache.Zneplatni(role.Oid);
            }
        }

        /// <summary>
        /// Saving any one of the listed types clears the whole installation settings cache.
        /// </summary>
        private static void ZneplatniNastaveniInstalacePoUlozeni(List<IAXObject> objects)
        {
            if (objects.Any(o => o is UzaverkaZasob || o is UzaverkaMezd || o is UcetniRok ||
                            o is LicenceUzivatele || o is Sestaveni || o is Firma))
                NastaveniInstalaceCache.ZneplatniVse();
        }

        /// <summary>
        /// Only serialized NastaveniProgramu entries matter here. One tied to a user with Oid above
        /// 0 invalidates that user's settings, and any other clears them all.
        /// </summary>
        private static void ZneplatniNastaveniProgramuPoUlozeni(List<IAXObject> objects)
        {
            foreach (var s in objects.OfType<Serializace>())
            {
                if (s.Trida != "NastaveniProgramu") continue;
                var oidUzivatele = s.Uzivatel?.Oid ?? 0;
                if (oidUzivatele > 0)
                    NastaveniProgramuCache.ZneplatniUzivatele(oidUzivatele);
                else
                    NastaveniProgramuCache.ZneplatniVse();
            }
        }
        /// <summary>
        /// Adds the saved objects to changedObjects, which Dispose hands on later. It then collects
        /// shift Oids from saved attendance records, work movements and the shifts themselves.
        /// Zeros and duplicates are removed before the SignalR notice, so records on shifts 5 and 7
        /// plus a saved shift 5 send [5, 7]. A saved vacation triggers its own notice, and the
        /// caches are invalidated before the base handler runs.
        /// </summary>
        public override void AfterSaved(System.Collections.Generic.List<IAXObject> objects)
        {
            CislovaniDokladuDiagnostika.Committed(this);
            changedObjects.AddRange(objects);
            var v = new List<Int32>();

            if (objects.OfType<ZaznamDochazky>().Where(x => x.Smena != null).Any())
                v.AddRange(objects.OfType<ZaznamDochazky>().Where(x => x.Smena != null).Select(x => x.Smena.Oid));

            if (objects.OfType<PohybPrace>().Where(x => x.Smena != null).Any())
                v.AddRange(objects.OfType<PohybPrace>().Where(x => x.Smena != null).Select(x => x.Smena.Oid));

            if (objects.OfType<PracovniSmena>().Any())
                v.AddRange(objects.OfType<PracovniSmena>().Select(x => x.Oid));

            if (v.Where(x => x != 0).Any())
            {
                SignalRClient.OznamZmenuDochazky(v.Where(x => x != 0).Distinct().ToArray());
            }

            if (objects.OfType<SubjektDovolena>().Any())
            {
                BLDochazka.OznamZmenuDovolenych();
            }

            ZneplatniPravaPoUlozeni(objects);
            ZneplatniNastaveniInstalacePoUlozeni(objects);
            ZneplatniNastaveniProgramuPoUlozeni(objects);

            base.AfterSaved(objects);
        }

        /// <summary>
        /// Does nothing when no application helper implementation is registered.
        /// </summary>
        static void AfterSavedStatic(List<IAXObject> objects)
        {
            AplikaceHelperCore.Implementace?.PoUlozeniVDatovemProstoru(objects);
        }

        /// <summary>
        /// Locks are released outside a transaction before the base cancel. Only a strong cancel
        /// also writes the loading strategy.
        /// </summary>
        public override void Cancel(bool strong = false)
        {
            CislovaniDokladuDiagnostika.Control(this, "Cancel");
            OdblokujDoklady(false);
            base.Cancel(strong);
            if (strong)
                ZapisStrategii();
        }

        public override Boolean Reload()
        {
            CislovaniDokladuDiagnostika.Control(this, "Reload");
            OdblokujDoklady(false);
            return base.Reload();
        }

        /// <summary>
        /// Template documents are saved only when the determining type is itself a template type.
        /// With no determining type, IsAssignableFrom(null) returns false, so template types are
        /// excluded.
        /// </summary>
        public override bool ExcludeTypeFromSaving(Type type)
        {
            if (typeof(SablonaDokladu).IsAssignableFrom(type))
                return !typeof(SablonaDokladu).IsAssignableFrom(UrcujiciTypDatLogiky);

            return base.ExcludeTypeFromSaving(type);
        }

        public string Logika { get; set; }

        private readonly Dictionary<Type, DataInfo> DataInfos = new Dictionary<Type, DataInfo>();

        /// <summary>
        /// Caches a DataInfo per type for this session's lifetime. The first request asks the
        /// supervisor with this session, and a null result is cached too, because the key is still
        /// added.
        /// </summary>
        public DataInfo GetDataInfo(Type type)
        {
            DataInfo info;
            if (!DataInfos.TryGetValue(type, out info))
            {
                info = SupervisorKlasikCore.DejDataInfo(type, (Session)this);
                DataInfos.Add(type, info);
            }
            return info;
        }

        /// <summary>
        /// Writes the loading strategy back through the determining type's metadata. Any exception
        /// is only logged as a warning, so Dispose and Cancel carry on.
        /// </summary>
        public void ZapisStrategii()
        {
            try
            {
                if (UrcujiciTypDatLogiky != null)
                    (SupervisorCore.GetMetadata(UrcujiciTypDatLogiky) as Metadata)?.GetDictionary(this)?.ZapisStrategii(this);
            }
            catch (Exception exception)
            {
                SupervisorCore.LogException(exception, LogSeverityEnum.Warning);
            }
        }

        /// <summary>
        /// Built on the first DejSaldocache call and not refreshed afterwards by the code here.
        /// </summary>
        Dictionary<int, CastkyCacheItem> saldocache;

        /// <summary>
        /// The first call loads paid amounts for every loaded ledger item plus the requested one in
        /// a single pass. For example, 4500 Oids are queried in batches of 2000, 2000 and 500.
        /// Later calls read from the cache. An item the query did not return gets its amount from
        /// castkaF, which is stored and reused. A null item returns null.
        /// </summary>
        public CastkyCacheItem? DejSaldocache(PolozkaSaldokonta saldo, Func<PolozkaSaldokonta, decimal> castkaF)
        {
            if (saldo == null)
                return null;

            CastkyCacheItem polozkacache;

            if (saldocache == null)
            {
                List<int> saldootevrene = base.GetLoadedObjects<PolozkaSaldokonta>().Select(x => x.Oid).Distinct().ToList();

                if (!saldootevrene.Contains(saldo.Oid))
                    saldootevrene.Add(saldo.Oid);

                saldocache = new Dictionary<int, CastkyCacheItem>();

                foreach (var oidBatch in saldootevrene.EnumerateInBatches(2000))
                {
                    foreach (var item in Query<PolozkaSaldokonta>().Where(x => oidBatch.Contains(x.Oid)).Select(x => new CastkyCacheItem { castkauhrazeno = x.CastkaUhrazeno, oid = x.Oid }))
                    {
                        saldocache[item.oid] = item;
                    }
                }
            }

            if (saldocache.TryGetValue(saldo.Oid, out polozkacache))
            {
                return polozkacache;
            }
            else
            {
                var cij = new CastkyCacheItem
                {
                    oid = saldo.Oid,
                    castkauhrazeno = castkaF(saldo)
                };
                saldocache.Add(saldo.Oid, cij);
                return cij;
            }
        }



        /// <summary>
        /// Mělo by se používat pro situace, kdy je dokladů výrazně více.
        /// </summary>
        public IList<T> NactiDoklady<T>(Func<T, Boolean> f) where T : Doklad
        {
            // Every loaded document is locked for editing before the list is returned.
            var res = Query<T>().Where(x => f(x)).ToList();

            foreach (var item in res)
            {
                item.ZablokujKOprave();
            }

            return res;
        }

        public XPCollection<T> NactiDoklady<T>(CriteriaOperator op) where T : Doklad
        {
            // Enumerating the collection loads it, and each loaded document is locked as it is
            // visited.
            var res = new XPCollection<T>(Session, op);

            foreach (Doklad item in res)
            {
                item.ZablokujKOprave();
            }

            return res;
        }




        public XPCollection<T> NactiDoklady<T>(params object[] keys) where T : Doklad
        {
            // Builds an IN criterion on the key property of T from the given keys.
            var c = NactiDoklady<T>(new InOperator(Session.GetClassInfo<T>().KeyProperty.Name, keys));

            return c;
        }

        /// <summary>
        /// Releases locks on all loaded objects. vTransakci is true only when called during the
        /// commit.
        /// </summary>
        public void OdblokujDoklady(Boolean vTransakci = false)
        {
            BlokovaneCisloDokladu.OdblokujObjekty(GetLoadedObjects(), vTransakci);
            return;
        }

        public override bool OnAddingObjectToSave(IAXObject data)
        {
            // A product request without a document is never added to the objects to save.
            if (data is PozadavekNaProdukt pp && pp.Doklad == null)
            {
                return false;

            }

            return base.OnAddingObjectToSave(data);
        }


        public override void OnObjectChanged(object changedObject, IAXObjectChangedEventArgs e)
        {
            // A new Aktivita of a validated type gets its template values when it becomes
            // editable.
            if (e.BecomeEditable && changedObject is Aktivita && ((DatovyObjekt)changedObject).IsNew && IsTypeToValidate(changedObject.GetType()))
            {
                ((DatovyObjekt)changedObject).NastavObjektPodleSablony();
            }

            base.OnObjectChanged(changedObject, e);
        }



        public override Boolean OnSaved(Boolean result, SavedHandler usersavedcallback = null)
        {
            // The diagnostics result is captured before the base save handling so it can be
            // reported if that handling throws. The exception is then rethrown.
            var zkontrolovanaCisla = CislovaniDokladuDiagnostika.SaveResult(this, result);
            try
            {
                var outres = base.OnSaved(result, usersavedcallback);

                // Unsent documents are sent only after a successful save in a session that has a
                // determining type.
                if (outres && UrcujiciTypDatLogiky != null)
                {
                    AplikaceHelperCore.Implementace.OdesliNeodeslaneDokumenty();
                }

                return outres;
            }
            catch (Exception exception)
            {
                CislovaniDokladuDiagnostika.CallbackFailed(zkontrolovanaCisla, exception);
                throw;
            }
        }

        /// <summary>
        /// Matches SQL Server's English error texts and wraps them in user messages with details of
        /// the affected objects. The delete-conflict case sets its Severity to CoreClientExtension.
        /// Other errors go to the base handler.
        /// </summary>
        public override Exception GetException(Exception e)
        {
            if (e.Message.Contains("Cannot insert duplicate key row in object"))
            {
                return new AXSpaceException("Data již v systému existují. Byla by porušena jedinečnost, opravte údaje, které musí být jedinečné." + DatovyProstorExceptionParser.BuildDuplicateObjectDetails(this, e), e, LogSeverityEnum.Error);
            }
            else if (e.Message.Contains("The DELETE statement conflicted with the REFERENCE constraint"))
            {
                return new AXSpaceException("Některá data nelze vymazat. Již byly použité jinde v systému a byly by porušeny vazby na jiné objekty." + DatovyProstorExceptionParser.BuildDeleteObjectDetails(this, e), e, LogSeverityEnum.Error) { Severity = LogSeverityEnum.CoreClientExtension };
            }
            else if (e.Message.Contains("String or binary data would be truncated"))
            {
                return new AXSpaceException("Některý text překročil maximální povolenou délku, opravte jeho délku." + DatovyProstorExceptionParser.BuildTruncatedTextDetails(this, e), e, LogSeverityEnum.Error);
            }
            else
            {
                return base.GetException(e);
            }
        }

        public override CriteriaOperator GetTypeCriteria(Type type)
        {
            DataInfo di = SupervisorKlasikCore.DejDataInfo(type);
            if (di != null)
            {
                // The logged-in role's data filter is ANDed with the base criteria. Types without
                // DataInfo use the base criteria alone.
                return di.DejFiltrDatPrihlaseneRole() & base.GetTypeCriteria(type);
            }
            else
            {
                return base.GetTypeCriteria(type);
            }
        }

        public Boolean Ulozit()
        {
            return Save(true);
        }

        public void Prerusit(bool strong = false)
        {
            Cancel(strong);
        }

        /// <summary>
        /// Runs the workflow at once on the object, and the callback is not invoked here.
        /// </summary>
        public override void RunWorkflow(AXDataObject o, IAXWorkflow a, SavedHandler callback)
        {
            a.Run(o);
        }

        /// <summary>
        /// Objects not being deleted come first, deleted ones last, and each group is sorted by
        /// descending GetPrioritaMazani. For a deleted product with a price (610), a stock card
        /// (600) and its GUID (100), the order is price, stock card, GUID, then the product (0).
        /// </summary>
        public override IEnumerable<IAXObject> GetObjectsToCommit()
        {
            var objektyKeSmazani = new HashSet<IAXObject>(GetObjectsToDelete().OfType<IAXObject>());

            var res = base.GetObjectsToCommit().OrderBy(x => objektyKeSmazani.Contains(x) ? 1 : 0).ThenByDescending(GetPrioritaMazani).ToList();


            return res;
        }

        /// <summary>
        /// Deleting any DatovyObjekt also deletes its GUID. Subjects and products add their own
        /// dependents.
        /// </summary>
        private void PripravZavislaMazani(AXDataObject data)
        {
            if (data == null) return;


            if (data is DatovyObjekt dat)
            {
                PridejObjektKeSmazani(dat.GUID);
            }

            if (data is Subjekt subjekt)
            {
                PridejIdentityVazbySubjektuKeSmazani(subjekt);
            }

            if (data is Produkt produkt)
            {
                PridejSkladoveKartyProduktuKeSmazani(produkt);
            }
        }

        /// <summary>
        /// Deletes the identity link of the subject and, recursively, of each of its subordinate
        /// subjects. Collections are copied with ToList before the loops.
        /// </summary>
        private void PridejIdentityVazbySubjektuKeSmazani(Subjekt subjekt)
        {
            if (subjekt == null) return;

            PridejObjektKeSmazani(subjekt.VazbaIdentity);

            foreach (var vazba in subjekt.Podsubjekty.ToList())
            {
                if (vazba?.Podsubjekt != null)
                    PridejIdentityVazbySubjektuKeSmazani(vazba.Podsubjekt);
            }
        }

        /// <summary>
        /// Deletes the product's categories, parameter values, barcodes, codes, prices and stock
        /// cards. Group stock cards are not in a collection here, so they are found by a query on
        /// the product Oid.
        /// </summary>
        private void PridejSkladoveKartyProduktuKeSmazani(Produkt produkt)
        {
            if (produkt == null) return;

            foreach (var kategorie in produkt.Kategorie.ToList())
            {
                PridejObjektKeSmazani(kategorie);
            }

            foreach (var parametr in produkt.HodnotyParametru.ToList())
            {
                PridejObjektKeSmazani(parametr);
            }

            foreach (var caroveKody in produkt.CaroveKody.ToList())
            {
                PridejObjektKeSmazani(caroveKody);
            }

            foreach (var kod in produkt.Kody.ToList())
            {
                PridejObjektKeSmazani(kod);
            }

            foreach (var cena in produkt.Ceny.ToList())
            {
                PridejObjektKeSmazani(cena);
            }

            foreach (var skladovaKarta in produkt.SkladoveZustatky.ToList())
            {
                PridejObjektKeSmazani(skladovaKarta);
            }

            foreach (var skupina in Query<SkladovaKartaSkupiny>().Where(x => x.Polozka != null && x.Polozka.Oid == produkt.Oid).ToList())
            {
                PridejObjektKeSmazani(skupina);
            }
        }

        /// <summary>
        /// Null and already deleted objects are skipped, so repeated cascades do not delete twice.
        /// </summary>
        private void PridejObjektKeSmazani(AXDataObject data)
        {
            if (data == null || data.IsDeleted) return;

            data.Delete();
        }
        /// <summary>
        /// Higher values are committed earlier within their group. Product dependents (590 to 650)
        /// come before person links (150), then GUIDs (100), other types (50), and finally products
        /// and subjects (0).
        /// </summary>
        private int GetPrioritaMazani(IAXObject data)
        {
            if (data is VazbaProduktKategorie) return 650;
            if (data is HodnotaParametruProduktu) return 640;
            if (data is CarovyKodObjektu) return 630;
            if (data is KodProduktuProSubjekt) return 620;
            if (data is CenaProduktu) return 610;
            if (data is SkladovaKarta) return 600;
            if (data is SkladovaKartaSkupiny) return 590;
            if (data is VazbaOsoby) return 150;
            if (data is AXGUID) return 100;
            if (data is Produkt || data is Subjekt) return 0;
            return 50;
        }


        public override Type[] GetTypesToValidate()
        {
            return TypyKValicaci.ToArray();
        }

        /// <summary>
        /// A type with no rights object is allowed. Otherwise the ActionResult is converted to
        /// bool.
        /// </summary>
        public Boolean MaPravoKDatum<T>(RightEnum rightEnum)
        {
            ActionResult ar = GetIAXObjectRights(typeof(T))?.HasDataRight(rightEnum, null, this);
            return (ar == null ? true : (bool)ar);
        }

        private List<Torravio.Framework.IAXObject> changedObjects = new List<Torravio.Framework.IAXObject>();

        /// <summary>
        /// When true, BeforeExplicitTransaction builds change-journal records.
        /// </summary>
        private Boolean porizovatJournal = true;

        public Boolean PotlacitZaznamPosledniZmeny { get; set; }

        /// <summary>
        /// A change raises a NewObjectCreated change for every loaded object, so editing-state
        /// handling such as OnObjectChanged runs again. The list is copied first.
        /// </summary>
        public TypPraceSDatyEnum StavEditace
        {
            get { return _StavEditace; }
            set
            {
                if (_StavEditace != value)
                {
                    _StavEditace = value;
                    foreach (var item in GetLoadedObjects().ToList())
                    {
                        OnObjectChanged(item, new IAXObjectChangedEventArgs(item, IAXObjectChangedReasonEnum.NewObjectCreated));
                    }
                }
            }
        }

        private Type _UrcujiciTypDatLogiky;

        /// <summary>
        /// The setter is private, so only the constructors set the determining type.
        /// </summary>
        public Type UrcujiciTypDatLogiky
        {
            get { return _UrcujiciTypDatLogiky; }
            private set
            {
                if (_UrcujiciTypDatLogiky != value)
                {
                    _UrcujiciTypDatLogiky = value;
                }
            }
        }


        private List<Type> TypyKValicaci = new List<Type>();
        private List<DevExpress.Xpo.Metadata.XPClassInfo> TypyKValidaciInfos = new List<DevExpress.Xpo.Metadata.XPClassInfo>();
    }





}
