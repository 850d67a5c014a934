/*
 * Tracks the objects a space loads and changes, and writes them to the database in one explicit
 * transaction. Load and change notifications (OnObjectLoaded, OnObjectChanged) fill tracked sets
 * of loaded, to-save, to-delete, to-validate and to-workflow objects. Save or SaveAsync then
 * reaches SaveInternal, which validates, may start workflows, prepares and commits the sets, and
 * reports through OnSaved to a per-call callback, the stored savedCallback and the Saved event.
 * Rules, rights and metadata per type come from SupervisorCore and are cached in hash tables. The
 * data layer and Session are built lazily on first read, and after Dispose the session is released
 * only once every AsyncOperation from BeginAsyncOperation has been disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;

using Torravio.Model;

namespace Torravio.Framework
{
    /// <summary>
    /// Deriving from Component lets the overridden Dispose(bool) run through the standard component
    /// disposal path.
    /// </summary>
    public class AXSpace : System.ComponentModel.Component
    {
        /// <summary>
        /// Holds the last validation or saving error. SaveInternal resets it to null at the start
        /// of each attempt, and OnSaved copies it into every SavedArgs it raises.
        /// </summary>
        public Exception Exception { get; set; }

        private bool _ReadOnly;

        public bool ReadOnly
        {
            get => _ReadOnly;
            // Setting the same value again returns early, so the fake-object clean-up runs only
            // when the flag actually switches. Switching it on deletes and drops every loaded
            // object flagged Fake; switching it off only stores the flag.
            set
            {
                if (_ReadOnly == value)
                    return;

                _ReadOnly = value;

                if (value)
                    DestroyFakeObjects();
            }
        }

        /// <summary>
        /// Cap on SaveInternal attempts within one save; when savingsAttemptsCounter reaches it,
        /// the save ends with MaxSavingsAttemptsTriedException.
        /// </summary>
        private int _MaxSavingsAttempts = 5;
        private bool _NotifyCalculatedFields = true;
        private bool _PerformValidations = true;

        /// <summary>
        /// Per-type caches. rulesscache and rightsscache may hold null values, so lookups use
        /// ContainsKey to tell a cached null from a type not yet asked for; metadatacache never
        /// stores null.
        /// </summary>
        private readonly Hashtable rulesscache = new(), rightsscache = new(), metadatacache = new();
        /// <summary>
        /// Every IAXObject seen by OnObjectLoaded, each at most once; SaveInternal resets these
        /// after a commit and removes the deleted ones.
        /// </summary>
        private readonly SledovaneObjekty LoadedObjects = new();
        /// <summary>
        /// Objects queued for the rules' Validate; ValidateObjects drains it in
        /// ValidationGroupIndex order, and a failure leaves the remaining ones queued.
        /// </summary>
        private readonly SledovaneObjekty ObjectsToValidate = new();
        /// <summary>
        /// Filled during validation with objects whose workflows must run; SaveInternal clears it
        /// at the start of each attempt.
        /// </summary>
        private readonly SledovaneObjekty ObjectsToWorkflow = new();
        /// <summary>
        /// Changed objects awaiting commit; an object leaves this set when a Deleted change moves
        /// it to ObjectsToDelete.
        /// </summary>
        private readonly SledovaneObjekty ObjectsToSave = new();
        /// <summary>
        /// Objects to be deleted at commit; inside SaveInternal membership here decides between
        /// Delete and Save for each object.
        /// </summary>
        private readonly SledovaneObjekty ObjectsToDelete = new();

        /// <summary>
        /// savingsAttemptsCounter counts SaveInternal attempts of the current save and returns to 0
        /// on success, on final failure and in OnSaved. workflowsRunning rises through
        /// StartWorkflow and falls through FinishWorkflow, which resumes the save when it reaches
        /// 0.
        /// </summary>
        private int savingsAttemptsCounter, workflowsRunning;
        /// <summary>
        /// Number of AsyncOperation instances not yet disposed; it is read and written only under
        /// asyncOperationsLock.
        /// </summary>
        private int activeAsyncOperations;
        private readonly object asyncOperationsLock = new();
        /// <summary>
        /// Cancelled by Dispose; each AsyncOperation links its token to this one, so disposing the
        /// space cancels pending loads.
        /// </summary>
        private readonly CancellationTokenSource lifetimeCancellation = new();
        /// <summary>
        /// Set by Dispose so the last EndAsyncOperation disposes the session; sessionDisposed makes
        /// sure it is disposed once.
        /// </summary>
        private bool disposeSessionWhenAsyncOperationsComplete;
        private bool sessionDisposed;

        private bool _Editable;

        /// <summary>
        /// The virtual OnAddingObjectToSave decides; with the base rule an object already queued is
        /// not added a second time.
        /// </summary>
        public void AddObjectToSave(IAXObject data)
        {
            if (OnAddingObjectToSave(data))
                ObjectsToSave.Add(data);
        }

        /// <summary>
        /// Override point for filtering objects that enter the save set; returning false skips the
        /// add.
        /// </summary>
        public virtual bool OnAddingObjectToSave(IAXObject data)
        {
            return !ObjectsToSave.Contains(data);
        }

        public bool Editable
        {
            get => _Editable;
            // Switching to true runs BecomeEditable, which re-announces every editable loaded
            // object to its rules; switching to false only stores the flag.
            set
            {
                if (_Editable == value)
                    return;

                _Editable = value;

                if (value)
                    BecomeEditable();
            }
        }

        internal int MaxNumberOfRecordsSendToDatabase = 200;

        /// <summary>
        /// Read by IsTypeToValidate only when ValidateAllTypes is false; the base returns an empty
        /// array, so with that flag off no type is validated unless an override lists it.
        /// </summary>
        public virtual Type[] GetTypesToValidate()
        {
            return new Type[] { };
        }

        private bool validateAllTypes = true;

        public bool ValidateAllTypes
        {
            get => validateAllTypes;
            set => validateAllTypes = value;
        }

        /// <summary>
        /// Passed to SupervisorCore.GetConnectionProvider when DataLayer first creates the
        /// connection provider.
        /// </summary>
        public AutoCreateOption CreateOption { get; protected set; } = AutoCreateOption.SchemaAlreadyExists;

        /// <summary>
        /// Hook; returning true keeps objects of the type out of ObjectsToSave through
        /// IsObjectToSave.
        /// </summary>
        public virtual bool ExcludeTypeFromSaving(Type type)
        {
            return false;
        }

        /// <summary>
        /// Example: with ValidateAllTypes false and GetTypesToValidate returning only type A, A
        /// gives true and any other type false.
        /// </summary>
        public bool IsTypeToValidate(Type type)
        {
            return validateAllTypes || GetTypesToValidate().Any(x => x == type);
        }

        /// <summary>
        /// Null gives false; both the object's own IsObjectToValidate and its runtime type must
        /// agree.
        /// </summary>
        public bool IsObjectToValidate(IAXObject data)
        {
            return data != null && data.IsObjectToValidate() && IsTypeToValidate(data.GetType());
        }

        /// <summary>
        /// A change of a calculated property on an AXDataObject never makes the object savable.
        /// Without a property name, only null objects and types excluded by ExcludeTypeFromSaving
        /// are rejected.
        /// </summary>
        public bool IsObjectToSave(IAXObject data, string propertyName = null)
        {
            if (propertyName != null)
            {
                if (data is AXDataObject dao && dao.IsCalculatedProperty(propertyName))
                    return false;
            }

            return data != null && !ExcludeTypeFromSaving(data.GetType());
        }

        protected AXSpace()
        {

        }

        /// <summary>
        /// Assigning the session directly skips the lazy creation in the Session getter, so
        /// AfterSessionSet and pool registration do not run for it.
        /// </summary>
        protected AXSpace(Session session)
        {
            Session = session;
        }

        /// <summary>
        /// CacheMode decides DataLayer's CacheEnabled; only All, or its alias Cached, turns caching
        /// on.
        /// </summary>
        protected AXSpace(CacheModeEnum cachemode = CacheModeEnum.All)
        {
            CacheMode = cachemode;
        }

        public event EventHandler BeforeReload;
        public event EventHandler Reloaded;
        public event SavedHandler Saved;
        /// <summary>
        /// Raised by SaveInternal when an attempt fails while the session is still connected;
        /// handlers may set TryToSaveAgain and NextSavingSpleepInterval to ask for a retry.
        /// </summary>
        public event SavingExceptionHandler SavingExceptionOccured;

        /// <summary>
        /// Loops over a ToList snapshot, so changes made to LoadedObjects by handlers reached
        /// through OnObjectChanged do not break the loop. Each editable object is sent as an
        /// Updated change with BecomeEditable set, which OnObjectChanged passes to the type's
        /// rules.
        /// </summary>
        public void BecomeEditable()
        {
            foreach (var obj in LoadedObjects.ToList())
            {
                if (IsObjectEditable(obj))
                    OnObjectChanged(obj, new IAXObjectChangedEventArgs((IAXBindableObject)obj, IAXObjectChangedReasonEnum.Updated) { BecomeEditable = true });
            }
        }

        /// <summary>
        /// Retry delay in milliseconds, used when a save fails and the exception handler gave no
        /// interval of its own.
        /// </summary>
        public int BetweenSavingsInterval { get; set; }

        /// <summary>
        /// Only pending saves block a reload; objects queued for deletion do not count.
        /// </summary>
        public bool CanBeReloaded => ObjectsToSave.Count == 0;

        /// <summary>
        /// Nesting counter: each suspend needs a matching resume before tracking starts again.
        /// </summary>
        public void SuspendTrackingChanges()
        {
            _IsTrackingChanges++;
        }

        /// <summary>
        /// force sets the counter straight to 0; an ordinary resume at 0 is ignored, so the counter
        /// never goes negative.
        /// </summary>
        public void ResumeTrackingChanges(bool force = false)
        {
            if (force)
            {
                _IsTrackingChanges = 0;
                return;
            }

            if (_IsTrackingChanges > 0)
                _IsTrackingChanges--;
        }

        private int _IsTrackingChanges;

        /// <summary>
        /// OnObjectChanged and OnObjectLoaded do nothing while this is false.
        /// </summary>
        public bool IsTrackingChanges => _IsTrackingChanges == 0;

        /// <summary>
        /// Reading Session may create the session and data layer; null comes back when the data
        /// layer is not an AXDatalayer.
        /// </summary>
        public IDataStore ConnectionProvider
        {
            get
            {
                if (Session.DataLayer is AXDatalayer)
                    return ((AXDatalayer)Session.DataLayer).ConnectionProvider;

                return null;
            }
        }

        /// <summary>
        /// Changed objects pending save, plus pending deletes that already exist in the database;
        /// Union counts an instance found in both once. Example: 3 changed to save and 2 to delete,
        /// one of them new, give 3 + 1 = 4.
        /// </summary>
        public int ChangedObjectsCount => ObjectsToSave.Where(x => x.IsChanged).Union(ObjectsToDelete.Where(x => !x.IsNew)).Count();

        public bool ChangedObjectsExist => ChangedObjectsCount > 0;

        public bool IsSaving { get; set; }

        public int MaxSavingsAttempts
        {
            get => _MaxSavingsAttempts;
            set => _MaxSavingsAttempts = value;
        }

        public bool NotifyCalculatedFields
        {
            get => _NotifyCalculatedFields;
            set => _NotifyCalculatedFields = value;
        }

        /// <summary>
        /// With a UnitOfWork session the session's own pending lists are counted; otherwise the
        /// tracked sets are, and there new objects queued for deletion count too, unlike
        /// ChangedObjectsCount.
        /// </summary>
        public int NumberOfObjectsToCommit
        {
            get
            {
                if (Session is UnitOfWork)
                    return Session.GetObjectsToDelete().Count + Session.GetObjectsToSave().Count;

                return ObjectsToSave.Count(x => x.IsChanged) + ObjectsToDelete.Count;
            }
        }

        public bool PerformValidations
        {
            get => _PerformValidations;
            set => _PerformValidations = value;
        }

        private Session session { get; set; }

        public int? CommandTimeout { get; set; }

        protected string ConnectionPool { get; set; }

        /// <summary>
        /// Set by SaveAsync(callback), invoked once by OnSaved and then cleared.
        /// </summary>
        private SavedHandler savedCallback;

        /// <summary>
        /// Built once by DataLayer and reused.
        /// </summary>
        private IDataStore cp;
        private AXDatalayer sdl;
        protected XPDictionary Dictionary;

        public AXDatalayer DataLayer
        {
            // Builds the data layer on first read from Dictionary and a connection provider. If
            // either is null the result stays null and the next read tries again.
            get
            {
                if (sdl == null)
                {
                    Dictionary ??= GetDictionary();
                    if (Dictionary != null)
                    {
                        if (cp == null)
                            cp = SupervisorCore.GetConnectionProvider(CreateOption, CommandTimeout, UseTheConnection);

                        if (cp != null)
                        {
                            sdl = new AXDatalayer(Dictionary, cp)
                            {
                                CacheEnabled = CacheMode == CacheModeEnum.All
                            };
                        }
                    }
                }

                return sdl;
            }
        }

        public Session Session
        {
            // Creates an AXSession with a weak identity map and no locking, and links it back to
            // this space. AfterSessionSet runs after the session is assigned, and with space
            // pooling on the session is added to the bag. Returns null while DataLayer is null.
            get
            {
                if (session == null && DataLayer != null)
                {
                    session = new AXSession(DataLayer, DataLayer)
                    {
                        IdentityMapBehavior = IdentityMapBehavior.Weak,
                        LockingOption = LockingOption.None,
                        Space = this
                    };

                    AfterSessionSet();

                    if (SupervisorCore.IsSpacePoolingEnabled)
                        SupervisorCore.AddSessionToBag(Session, nameof(Session));
                }

                return session;
            }
            set => session = value;
        }

        public bool WorkFlowRunning { get; set; }

        /// <summary>
        /// Hook for the XPO dictionary used by DataLayer; the base returns the shared
        /// SupervisorCore one.
        /// </summary>
        public virtual XPDictionary GetDictionary()
        {
            return SupervisorCore.SessionDictionary;
        }

        public virtual void AfterSessionSet()
        {

        }

        /// <summary>
        /// Resets workflowsRunning to 0 and then starts the workflow definitions of each object;
        /// afterwards the counter grows only through StartWorkflow.
        /// </summary>
        private void RunWorkflows(List<AXDataObject> workflows, SavedHandler callback = null)
        {
            workflowsRunning = 0;
            if (workflows.Count > 0)
            {
                foreach (AXDataObject item in workflows)
                    RunWorkflows(item, callback);
            }
        }

        protected virtual void BeforeValidation()
        {

        }

        /// <summary>
        /// Repeatedly takes the queued object with the lowest ValidationGroupIndex and removes it
        /// once handled. It is validated by its type's rules only if changed or forced; the first
        /// failure sets AXValidationException and returns at once, leaving the rest queued. Objects
        /// that pass and have workflows are added to ObjectsToWorkflow. Afterwards each distinct
        /// rules object runs its group-level Validate; a failure there sets an AXSpaceException but
        /// the loop goes on, so the last failure is the one kept.
        /// </summary>
        private void ValidateObjects()
        {
            BeforeValidation();

            var groups = new List<AXDataRule>();
            while (ObjectsToValidate.Count > 0)
            {
                // Sorting again on every pass means objects added to the queue during validation
                // are still taken in group order.
                var ordered = ObjectsToValidate.OrderBy(x => x.ValidationGroupIndex);

                if (ordered.FirstOrDefault() is IAXObject data)
                {
                    var validdata = data;
                    var scope = GetIAXObjectRules(validdata.GetType());

                    if (scope != null)
                    {
                        if (!groups.Contains(scope))
                            groups.Add(scope);

                        if (validdata.IsChanged || validdata.IsForcedValidation)
                        {
                            if (!scope.Validate(validdata))
                            {
                                Exception = new AXValidationException(validdata.Values.State.Error);
                                return;
                            }

                            if (validdata is AXDataObject && HasObjectWorkflows((AXDataObject)validdata) && !ObjectsToWorkflow.Contains(validdata))
                                ObjectsToWorkflow.Add(validdata);
                        }
                    }

                    ObjectsToValidate.Remove(validdata);
                }
            }

            foreach (var scope in groups)
            {
                if (!scope.Validate())
                    Exception = new AXSpaceException("Chyba validaci", null, LogSeverityEnum.Normal);
            }
        }

        /// <summary>
        /// Groups the saved objects by runtime type and hands each type's rules its own objects
        /// together with the whole list.
        /// </summary>
        public virtual void AfterSaved(List<IAXObject> objects)
        {
            foreach (var t in from x in objects group x by x.GetType() into g select g)
            {
                var scope = GetIAXObjectRules(t.Key);

                scope?.AfterObjectsSaved(from x in t select x, objects);
            }
        }

        /// <summary>
        /// Collects the distinct AXDataObjects in ObjectsToWorkflow that still report workflows.
        /// True means workflows were started; SaveInternal pauses only if workflowsRunning is also
        /// above 0 afterwards.
        /// </summary>
        private bool WorkflowObjects(SavedHandler callback = null)
        {
            var workflows = new List<AXDataObject>();
            foreach (var item in ObjectsToWorkflow)
            {
                if (item is AXDataObject dataObject && HasObjectWorkflows(dataObject) && !workflows.Contains(dataObject))
                    workflows.Add(dataObject);
            }

            if (workflows.Count > 0)
            {
                RunWorkflows(workflows, callback);
                return true;
            }

            return false;
        }

        public bool IsDisposed { get; set; }

        /// <summary>
        /// The disposed check and the increment share the lock, so Dispose cannot release the
        /// session between them. The caller must dispose the returned operation; otherwise the
        /// session is never released after Dispose. If construction throws, the count is lowered
        /// again.
        /// </summary>
        public AsyncOperation BeginAsyncOperation(CancellationToken cancellationToken = default)
        {
            lock (asyncOperationsLock)
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(GetType().FullName);

                activeAsyncOperations++;
            }

            try
            {
                return new AsyncOperation(this, cancellationToken);
            }
            catch
            {
                EndAsyncOperation();
                throw;
            }
        }

        /// <summary>
        /// A call at count 0 is ignored. When the last operation ends after Dispose, the session is
        /// disposed outside the lock.
        /// </summary>
        private void EndAsyncOperation()
        {
            Session sessionToDispose = null;
            bool shouldDisposeSession = false;

            lock (asyncOperationsLock)
            {
                if (activeAsyncOperations == 0)
                    return;

                activeAsyncOperations--;

                if (activeAsyncOperations == 0 && disposeSessionWhenAsyncOperationsComplete && !sessionDisposed)
                {
                    sessionDisposed = true;
                    sessionToDispose = session;
                    shouldDisposeSession = true;
                }
            }

            if (shouldDisposeSession)
                DisposeSession(sessionToDispose);
        }

        /// <summary>
        /// The token source is disposed in finally, so it is released even when disposing the
        /// session throws; a null argument disposes only the token source.
        /// </summary>
        private void DisposeSession(Session sessionToDispose)
        {
            try
            {
                sessionToDispose?.Dispose();
            }
            finally
            {
                lifetimeCancellation.Dispose();
            }
        }

        /// <summary>
        /// Marks the space disposed, cancels the lifetime token so linked operation tokens cancel,
        /// clears the pending sets through Cancel, and empties the caches. The session is disposed
        /// now if no async operation is active, otherwise by the last EndAsyncOperation. Exceptions
        /// in these steps are swallowed, and base.Dispose runs in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                try
                {
                    IsDisposed = true;
                    lifetimeCancellation.Cancel();
                    Cancel();
                    rulesscache.Clear();
                    rightsscache.Clear();
                    metadatacache.Clear();
                    Dictionary = null;

                    Session sessionToDispose = null;
                    lock (asyncOperationsLock)
                    {
                        disposeSessionWhenAsyncOperationsComplete = true;
                        if (activeAsyncOperations == 0 && !sessionDisposed)
                        {
                            sessionDisposed = true;
                            sessionToDispose = session;
                        }
                    }
                    DisposeSession(sessionToDispose);
                }
                catch
                {
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// When the count reaches 0 the save resumes through SaveInternal without validation and
        /// without starting workflows again, passing the given callback on.
        /// </summary>
        public void FinishWorkflow(SavedHandler callback = null)
        {
            workflowsRunning--;
            if (workflowsRunning == 0)
                SaveInternal(false, false, callback);
        }

        /// <summary>
        /// Přepíše se v API
        /// </summary>
        protected virtual bool HasObjectWorkflows(AXDataObject dataObject)
        {
            return false;
        }

        protected virtual void OnBeforeReload(object sender, EventArgs e)
        {
            BeforeReload?.Invoke(sender, e);
        }

        protected virtual void OnReloaded(object sender, EventArgs e)
        {
            Reloaded?.Invoke(sender, e);
        }

        /// <summary>
        /// Resets the attempt counter, then notifies in order: the per-call callback, the stored
        /// savedCallback (cleared afterwards) and the Saved event, each with the same result and
        /// Exception. IsSaving turns false only after these handlers ran, so they still see it as
        /// true. The result is returned unchanged.
        /// </summary>
        public virtual bool OnSaved(bool result, SavedHandler usersavedcallback = null)
        {
            savingsAttemptsCounter = 0;

            usersavedcallback?.Invoke(this, new SavedArgs() { Saved = result, Exception = Exception });

            savedCallback?.Invoke(this, new SavedArgs() { Saved = result, Exception = Exception });

            savedCallback = null;

            Saved?.Invoke(this, new SavedArgs() { Saved = result, Exception = Exception });

            IsSaving = false;

            return result;
        }

        public void StartWorkflow()
        {
            workflowsRunning++;
        }

        /// <summary>
        /// Static, so the mapping from object type oid to Type is shared by all spaces.
        /// </summary>
        static readonly Dictionary<int, Type> DataTypes = new();

        /// <summary>
        /// The first lookup of an oid loads its XPObjectType through the session and caches the
        /// system type for every later call.
        /// </summary>
        public Type GetTypeFormObjectTypeOid(int oid)
        {
            if (DataTypes.TryGetValue(oid, out Type type))
                return type;

            type = Session.GetObjectByKey<XPObjectType>(oid).SystemType;

            DataTypes.Add(oid, type);
            return type;
        }

        /// <summary>
        /// Equivalent to one non-forced ResumeTrackingChanges.
        /// </summary>
        public void BeginTrackingChanges()
        {
            ResumeTrackingChanges();
        }

        /// <summary>
        /// Clears the pending save, delete, validate and workflow sets and raises Canceled; object
        /// values are not reverted here. strong also drops the session identity map and forgets all
        /// loaded objects.
        /// </summary>
        public virtual void Cancel(bool strong = false)
        {
            if (strong)
            {
                Session.DropIdentityMap();
                LoadedObjects.Clear();
            }

            ObjectsToSave.Clear();
            ObjectsToDelete.Clear();
            ObjectsToValidate.Clear();
            ObjectsToWorkflow.Clear();

            Canceled?.Invoke(this, new EventArgs());
        }

        public event EventHandler Canceled;

        /// <summary>
        /// New objects are deleted and dropped from tracking; any object whose IsDeleted is then
        /// true is not reloaded. An error on one object is shown and the loop goes on with the
        /// next.
        /// </summary>
        public void Reload(params IAXObject[] objects)
        {
            foreach (AXDataObject item in objects.Where(x => x is AXDataObject))
            {
                try
                {
                    if (item.IsNew)
                    {
                        item.Delete();
                        DropObject(item);
                    }
                    if (item.IsDeleted)
                        continue;

                    item.ReloadEx();
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(ex);
                }
            }
        }

        /// <summary>
        /// The type needs a constructor taking a Session, or Activator throws; reading Session may
        /// create it.
        /// </summary>
        public T CreateObject<T>() where T : AXDataObject
        {
            return (T)Activator.CreateInstance(typeof(T), Session);
        }

        public AXDataObject CreateObject(Type classType)
        {
            return (AXDataObject)Activator.CreateInstance(classType, Session);
        }

        public AXDataObject CreateObject(XPClassInfo classInfo)
        {
            return CreateObject(classInfo.ClassType);
        }

        /// <summary>
        /// Queues the object only if it reports IsObjectToValidate; IsForcedValidation is not set
        /// here.
        /// </summary>
        public void ForceObjectValidation(IAXObject data)
        {
            AddObjectToValidate(data);
        }

        /// <summary>
        /// Removes the object from every pending set but keeps it in LoadedObjects, unlike
        /// RemoveObject.
        /// </summary>
        public void DoNotValidateObject(IAXObject data)
        {
            if (ObjectsToValidate.Contains(data))
                ObjectsToValidate.Remove(data);

            if (ObjectsToSave.Contains(data))
                ObjectsToSave.Remove(data);

            if (ObjectsToWorkflow.Contains(data))
                ObjectsToWorkflow.Remove(data);

            if (ObjectsToDelete.Contains(data))
                ObjectsToDelete.Remove(data);
        }

        void AddObjectToValidate(IAXObject data)
        {
            if (data.IsObjectToValidate() && !ObjectsToValidate.Contains(data))
                ObjectsToValidate.Add(data);
        }

        /// <summary>
        /// Still goes through OnAddingObjectToSave, so an override can refuse it.
        /// </summary>
        public void ForceObjectSaving(IAXObject data)
        {
            if (!ObjectsToSave.Contains(data))
                AddObjectToSave(data);
        }

        /// <summary>
        /// The argument is not used; the platform's assembly list comes back for any object.
        /// </summary>
        public IList<Assembly> GetAssemblies(object obj)
        {
            return SupervisorCore.PlatformSuperVisor.GetAssemblies();
        }

        public AXDataRule GetBRForObject(object obj)
        {
            return GetIAXObjectRules(obj.GetType());
        }

        /// <summary>
        /// Recognises duplicate-key, reference-constraint and truncation message texts and returns
        /// a new exception with the original as inner exception; any other exception is returned
        /// unchanged.
        /// </summary>
        public virtual Exception GetException(Exception e)
        {
            if (e.Message.Contains("Cannot insert duplicate key row in object"))
                return new Exception("Data již v systému existují. Byla by porušena požadována jednoznačnost.", e);

            if (e.Message.Contains("The DELETE statement conflicted with the REFERENCE constraint"))
                return new Exception("Některá data nelze vymazat. Již byly použité jinde v systému a byla by porušena integrita dat.", e);

            if (e.Message.Contains("String or binary data would be truncated"))
                return new Exception("Některý text překročil maximální povolenou délku.", e);

            return e;
        }

        /// <summary>
        /// Only types deriving from AXDataObject, not AXDataObject itself, get metadata. A null
        /// result is not cached, so it is asked for again on the next call.
        /// </summary>
        public AXMetadata GetIAXObjectMetaData(Type type)
        {
            if (type is not null && type.IsSubclassOf(typeof(AXDataObject)))
            {
                var result = metadatacache[type];
                if (result == null)
                {
                    result = SupervisorCore.GetMetadata(type, this);
                    if (result == null)
                        return null;

                    metadatacache.Add(type, result);
                }
                return (AXMetadata)result;
            }
            return null;
        }

        /// <summary>
        /// A null from the proxy is replaced by DefaultDataRights. If that is null too, null is
        /// cached, and later calls return null without asking the proxy again.
        /// </summary>
        public AXDataRight GetIAXObjectRights(Type type)
        {
            if (type is null)
                return null;

            var result = rightsscache[type];
            if (result is AXDataRight)
                return (AXDataRight)result;

            if (!rightsscache.ContainsKey(type))
            {
                var sornindefault = SupervisorCore.Proxy.GetRights(type, this);

                if (sornindefault == null)
                    sornindefault = DefaultDataRights(type);

                rightsscache.Add(type, sornindefault);
                return sornindefault;
            }
            return null;
        }

        /// <summary>
        /// Hook for rights of types the proxy does not cover; the base gives none, which
        /// GetMemberValue and SetMemberValue treat as full access.
        /// </summary>
        protected virtual AXDataRight DefaultDataRights(Type dataType)
        {
            return null;
        }

        /// <summary>
        /// A null rule set is cached as well, so a type without rules is asked for only once.
        /// </summary>
        public AXDataRule GetIAXObjectRules(Type type)
        {
            if (type is null)
                return null;

            var result = rulesscache[type];
            if (result is AXDataRule)
                return (AXDataRule)result;

            if (!rulesscache.ContainsKey(type))
            {
                var brule = SupervisorCore.Proxy.GetDataRules(type, this);

                // Checked again because the proxy call may already have added this type;
                // Hashtable.Add would throw on the duplicate key.
                if (!rulesscache.ContainsKey(type))
                    rulesscache.Add(type, brule);

                return brule;
            }
            return null;
        }

        /// <summary>
        /// Returns the live set, not a copy; changes to it affect tracking.
        /// </summary>
        public SledovaneObjekty GetLoadedObjects()
        {
            return LoadedObjects;
        }

        /// <summary>
        /// Returns a snapshot list filtered by type.
        /// </summary>
        public IEnumerable<T> GetLoadedObjects<T>()
        {
            return LoadedObjects.Where(x => x is T).Cast<T>().ToList();
        }

        /// <summary>
        /// Returns null while a workflow is running, when read rights are denied, or when reading
        /// throws (the error is shown). Missing rights mean the value is read.
        /// </summary>
        public object GetMemberValue(IAXValueProvider data, string propertyName)
        {
            try
            {
                if (!WorkFlowRunning)
                {
                    AXDataRight idatarights = null;
                    if (data is IAXDataDescription)
                        idatarights = GetIAXObjectRights(((IAXDataDescription)data).DataType);

                    if (idatarights == null || (bool)idatarights.HasDataRight(RightEnum.Read, propertyName, data))
                        return data.GetValue(propertyName);
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex, LogSeverityEnum.Critical, data);
            }

            return null;
        }

        /// <summary>
        /// Looks only at objects already loaded in this space, never the database; default(T) when
        /// none match.
        /// </summary>
        public T GetObjectByCriteria<T>(Func<T, bool> criteria)
        {
            var t = LoadedObjects.ToList().FirstOrDefault(x => x is T && criteria.Invoke((T)x));
            if (t != null)
                return (T)t;

            return default(T);
        }

        public AXDataObject GetObjectByGuid(Guid guid)
        {
            return GetObjectByGuid<AXDataObject>(guid);
        }

        /// <summary>
        /// Works only for T assignable to AXDataObject; objects without a GlobalKey never match.
        /// </summary>
        public T GetObjectByGuid<T>(Guid guid)
        {
            if (typeof(AXDataObject).IsAssignableFrom(typeof(T)))
            {
                var t = LoadedObjects.ToList().FirstOrDefault(x => x is T && ((AXDataObject)x).GlobalKey.HasValue && ((AXDataObject)x).GlobalKey.Value == guid);
                if (t != null)
                    return (T)t;
            }

            return default(T);
        }

        /// <summary>
        /// Read counts per "ClassFullName.Property", filled by LogGetterMethod.
        /// </summary>
        Dictionary<string, int> GottenMembers = new();

        internal void LogGetterMethod(AXDataObject data, string propertyName)
        {
            var identifier = $"{data.ClassInfo.FullName}.{propertyName}";

            if (GottenMembers.ContainsKey(identifier))
                GottenMembers[identifier]++;
            else
                GottenMembers.Add(identifier, 1);
        }

        /// <summary>
        /// Seeded with null, so the text starts with a newline. Example: {"A.X": 2, "B.Y": 1} gives
        /// newline + "A.X - 2" + newline + "B.Y - 1"; with no entries the result is null.
        /// </summary>
        public string GetterLog => GottenMembers.OrderBy(x => x.Key).Aggregate((string)null, (x, y) => x + Environment.NewLine + y.Key + " - " + y.Value);

        /// <summary>
        /// Entries in the form "TypeName;member;1", added by LogGetter.
        /// </summary>
        public List<string> getters = new();

        /// <summary>
        /// Changed objects pending save plus all pending deletes, one entry per instance. When run
        /// by a programmer, two separate instances of the same existing row (same DataType and Key)
        /// throw; otherwise the list is returned as is.
        /// </summary>
        public virtual IEnumerable<IAXObject> GetObjectsToCommit()
        {
            var o = GetObjectsToSave().Cast<IAXObject>().Union(ObjectsToDelete).ToList();

            var dupliacted = o.Where(x => !x.IsNew).GroupBy(x => new { x.DataType, x.Key }).Where(x => x.Count() > 1).ToList();
            if (SupervisorCore.IsRunByProgrammer && dupliacted.Any())
                throw new Exception("Více instancí řádku v databázi k uložení");

            return o;
        }

        public IEnumerable<T> GetObjectsToCommit<T>()
        {
            return GetObjectsToCommit().Where(x => x is T).Cast<T>();
        }

        /// <summary>
        /// Snapshot copies; GetObjectsToSave keeps only objects with IsChanged.
        /// </summary>
        public ICollection GetObjectsToDelete()
        {
            return ObjectsToDelete.ToList();
        }

        public ICollection GetObjectsToSave()
        {
            return ObjectsToSave.Where(x => x.IsChanged).ToList();
        }

        /// <summary>
        /// Not filtered by IsChanged and evaluated lazily over the live set.
        /// </summary>
        public IEnumerable<T> GetObjectsToSave<T>() where T : AXDataObject
        {
            return ObjectsToSave.Where(x => x is T).Cast<T>();
        }

        /// <summary>
        /// Restricting criteria for loading the type, taken from its rights; null when there are no
        /// rights.
        /// </summary>
        public virtual CriteriaOperator GetTypeCriteria(Type type)
        {
            var rght = GetIAXObjectRights(type);
            if (rght is not null)
                return rght.GetTypeCriteria();

            return null;
        }

        bool savingasync = true;

        /// <summary>
        /// Adds "TypeName;member;1" once; a repeat of the same type and member is ignored.
        /// </summary>
        public void LogGetter(AXDataObject data, string member)
        {
            string lo = string.Format(@"{0};{1};1", data.GetType().Name, member);

            if (!getters.Any() || !getters.Contains(lo))
                getters.Add(lo);
        }

        /// <summary>
        /// Lists only objects still queued, such as those left after ValidateObjects stopped at a
        /// failure; null when none is invalid.
        /// </summary>
        public string GetValidationErrors()
        {
            string s = null;
            foreach (var item in ObjectsToValidate)
            {
                if (!item.Values.State.IsValid)
                    s += $"{item} - {item.Values.State.Error}{Environment.NewLine}";
            }

            return s;
        }

        /// <summary>
        /// Maps the workflow names from the type's rules through the static WorkflowStore;
        /// unregistered names are skipped, and each call creates new instances through
        /// parameterless constructors.
        /// </summary>
        public IList<IAXWorkflow> GetWorkflowDefinitions(AXDataObject data)
        {
            var r = new List<IAXWorkflow>();

            var brr = GetIAXObjectRules(data.GetType());
            if (brr != null)
            {
                foreach (var item in brr.GetWorkflowDefinitions(data))
                {
                    if (WorkflowStore.TryGetValue(item, out Type type))
                    {
                        if (Activator.CreateInstance(type) is IAXWorkflow workflowinstance)
                            r.Add(workflowinstance);
                    }
                }
            }

            return r;
        }

        public XPClassInfo GetXPClassInfo(Type type)
        {
            return Session?.GetClassInfo(type);
        }

        /// <summary>
        /// True only for generic types whose generic definition derives from AXDataRule.
        /// </summary>
        public bool IsBRType(Type type)
        {
            return type.IsGenericType && typeof(AXDataRule).IsAssignableFrom(type.GetGenericTypeDefinition());
        }

        /// <summary>
        /// Reports a pending deletion in this space, not the database state.
        /// </summary>
        public bool IsDeleted(IAXObject data)
        {
            return ObjectsToDelete.Contains(data);
        }

        /// <summary>
        /// Ignored while tracking is suspended, and while an AXSession is deleting or inside the
        /// explicit save transaction, so writing the data does not queue it again. Reasons other
        /// than PropertyChanged go to the type's rules, and Deleted also moves the object into the
        /// delete set. PropertyChanged queues saving and validation, then notifies dependent
        /// calculated properties.
        /// </summary>
        public virtual void OnObjectChanged(object changedObject, IAXObjectChangedEventArgs e)
        {
            if (IsTrackingChanges)
            {
                // Reads as: not an AXSession, or neither deleting nor in an explicit transaction;
                // sessions of other types always pass.
                if (!(Session is AXSession axs) || !axs.IsDeleting && !axs.InExplicitTransaction)
                {
                    if (e.Data is IAXObject)
                    {
                        var iaxo = (IAXObject)e.Data;
                        if (e.Reason != IAXObjectChangedReasonEnum.PropertyChanged)
                        {
                            var scope = GetIAXObjectRules(iaxo.GetType());
                            e.Rules = scope;
                            scope?.OnChanged(e);

                            // The object leaves the save and validation sets and enters the delete
                            // set once; ObjectsToWorkflow is not touched.
                            if (e.Reason == IAXObjectChangedReasonEnum.Deleted)
                            {
                                if (ObjectsToSave.Contains(iaxo))
                                    ObjectsToSave.Remove(iaxo);

                                if (ObjectsToValidate.Contains(iaxo))
                                    ObjectsToValidate.Remove(iaxo);

                                if (!ObjectsToDelete.Contains(iaxo))
                                    ObjectsToDelete.Add(iaxo);
                            }
                        }
                        else if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
                        {
                            if (IsObjectToValidate(iaxo))
                            {
                                var scope = GetIAXObjectRules(iaxo.GetType());
                                e.Rules = scope;
                                scope?.OnChanged(e);
                            }

                            // Validation is queued for any savable property change, but saving
                            // only when the changed value is persistent.
                            if (!iaxo.IsDeleted && IsObjectToSave(iaxo, e.PropertyName))
                            {
                                if (e.ValueInfo.IsPersistent && !ObjectsToSave.Contains(iaxo))
                                    AddObjectToSave(iaxo);

                                AddObjectToValidate(iaxo);
                            }

                            // Runs only for AXPersistentBase objects with NotifyCalculatedFields
                            // on, and needs a property name.
                            if (iaxo is AXPersistentBase && NotifyCalculatedFields)
                            {
                                if (e.PropertyName != null)
                                {
                                    var idao = (AXDataObject)iaxo;
                                    var classParam = Session.GetClassInfo(e.Data);

                                    foreach (var calculatedPropertyName in idao.GetPropertiesToBeCalculated(e.PropertyName))
                                        idao.TriggerPropertyChanged(calculatedPropertyName);

                                    // AffectedFields tuples hold the source property, the property
                                    // to notify and a flag for the same object. With the flag off,
                                    // both the newly referenced and the previously referenced
                                    // object are notified; changing a reference from A to B
                                    // notifies B and A. Only the first matching tuple is used.
                                    if (idao.AffectedFields.Any(x => x.Item1 == e.PropertyName))
                                    {
                                        var affected = idao.AffectedFields.First(x => x.Item1 == e.PropertyName);

                                        if (affected.Item3)
                                            idao.TriggerPropertyChanged(affected.Item2);
                                        else
                                        {
                                            var id = e.NewValue as AXDataObject;
                                            id?.TriggerPropertyChanged(affected.Item2);

                                            id = e.OldValue as AXDataObject;
                                            id?.TriggerPropertyChanged(affected.Item2);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Items that are not IAXObject are skipped.
        /// </summary>
        public void RemoveObjects(IEnumerable data)
        {
            foreach (object obj in data)
            {
                if (obj is IAXObject)
                    RemoveObject((IAXObject)obj);
            }
        }

        /// <summary>
        /// Stops tracking the object completely, LoadedObjects included, without deleting or
        /// reloading it (compare DropObject).
        /// </summary>
        public void RemoveObject(IAXObject data)
        {
            if (LoadedObjects.Contains(data))
                LoadedObjects.Remove(data);

            if (ObjectsToSave.Contains(data))
                ObjectsToSave.Remove(data);

            if (ObjectsToDelete.Contains(data))
                ObjectsToDelete.Remove(data);

            if (ObjectsToValidate.Contains(data))
                ObjectsToValidate.Remove(data);

            if (ObjectsToWorkflow.Contains(data))
                ObjectsToWorkflow.Remove(data);
        }

        public bool TrackObjectLoading = true;

        /// <summary>
        /// Skipped while tracking is off or inside the explicit save transaction. The object is
        /// added to LoadedObjects once and sent as a Loaded change, with BecomeEditable from
        /// IsObjectEditable. Errors are logged and not thrown, so loading goes on.
        /// </summary>
        public void OnObjectLoaded(ObjectManipulationEventArgs e)
        {
            if (IsTrackingChanges && TrackObjectLoading)
            {
                if ((Session as AXSession)?.InExplicitTransaction != true)
                {
                    try
                    {
                        if (e.Object is IAXObject)
                        {
                            var o = (IAXObject)e.Object;

                            if (!LoadedObjects.Contains(o))
                                LoadedObjects.Add(o);
                        }

                        if (e.Object is IAXBindableObject)
                        {
                            OnObjectChanged(e.Object, new IAXObjectChangedEventArgs((IAXBindableObject)e.Object, IAXObjectChangedReasonEnum.Loaded) { BecomeEditable = IsObjectEditable(e.Object as IAXObject) });
                        }
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.LogException(ex, LogSeverityEnum.High);
                    }
                }
            }
        }

        /// <summary>
        /// Needs the space Editable and the object one to validate.
        /// </summary>
        public virtual bool IsObjectEditable(IAXObject data)
        {
            return Editable && IsObjectToValidate(data);
        }

        /// <summary>
        /// These session helpers return null when Session is null; GetObjectByKey and the Delete
        /// overloads do not check.
        /// </summary>
        public XPQuery<T> Query<T>()
        {
            return Session?.Query<T>();
        }

        public XPClassInfo GetClassInfo<T>()
        {
            return Session?.GetClassInfo<T>();
        }

        public XPClassInfo GetClassInfo(Type type)
        {
            return Session?.GetClassInfo(type);
        }

        public T GetObjectByKey<T>(object key)
        {
            return Session.GetObjectByKey<T>(key);
        }

        public void Delete(object obj)
        {
            Session.Delete(obj);
        }

        public void Delete(ICollection objects)
        {
            Session.Delete(objects);
        }

        /// <summary>
        /// Runs the full save with validation and workflows.
        /// </summary>
        public bool CommitChanges()
        {
            return Save(true);
        }

        public void RollbackTransaction()
        {
            Session.RollbackTransaction();
        }

        public void BeginTransaction()
        {
            Session.BeginTransaction();
        }

        public void CommitTransaction()
        {
            Session.CommitTransaction();
        }

        /// <summary>
        /// Forgets every tracked object and pending change, drops the session's changes, rolls back
        /// an open transaction and drops the identity map, so later reads load fresh data.
        /// ObjectsToWorkflow is not cleared here. BeforeReload and Reloaded surround the work, and
        /// the result is always true.
        /// </summary>
        public virtual bool Reload()
        {
            OnBeforeReload(this, new EventArgs());

            LoadedObjects.Clear();
            ObjectsToSave.Clear();
            ObjectsToDelete.Clear();
            ObjectsToValidate.Clear();

            if (Session.TrackingChanges)
                Session.DropChanges();

            if (Session.InTransaction)
                Session.RollbackTransaction();

            Session.DropIdentityMap();

            OnReloaded(this, new EventArgs());

            return true;
        }

        /// <summary>
        /// New objects not yet deleted are deleted first, and the delete runs before the removals,
        /// so an entry it adds to a tracked set is removed by the steps below. ObjectsToWorkflow is
        /// left as is. Existing objects are then reloaded from the database unless reload is false.
        /// </summary>
        public void DropObject(IAXObject data, bool reload = true)
        {
            if (data is null)
                return;

            if (data.IsNew && !data.IsDeleted)
                data.Delete();

            if (LoadedObjects.Contains(data))
                LoadedObjects.Remove(data);

            if (ObjectsToSave.Contains(data))
                ObjectsToSave.Remove(data);

            if (ObjectsToDelete.Contains(data))
                ObjectsToDelete.Remove(data);

            if (ObjectsToValidate.Contains(data))
                ObjectsToValidate.Remove(data);

            if (reload && !data.IsNew && !data.IsDeleted)
                data.Reload();
        }

        public void DropObjects(IEnumerable data, bool reload = true)
        {
            foreach (object obj in data)
            {
                if (obj is IAXObject)
                    DropObject((IAXObject)obj, reload);
            }
        }

        /// <summary>
        /// Static registry from name to workflow type, shared by all spaces; the first type
        /// registered under a name wins and later ones are ignored.
        /// </summary>
        public static Dictionary<string, Type> WorkflowStore = new();

        /// <summary>
        /// Registers under the short type name, so of two types with the same Name in different
        /// namespaces only the first is kept.
        /// </summary>
        public static void RegisterWorkflow(Type type)
        {
            RegisterWorkflow(type.Name, type);
        }

        public static void RegisterWorkflow(string name, Type type)
        {
            if (WorkflowStore.ContainsKey(name))
                return;

            WorkflowStore.Add(name, type);
        }

        public static void RegisterWorkflow<T>() where T : IAXWorkflow
        {
            RegisterWorkflow(typeof(T));
        }

        /// <summary>
        /// Hook for starting one workflow on an object; the base does nothing.
        /// </summary>
        public virtual void RunWorkflow(AXDataObject data, IAXWorkflow a, SavedHandler callback = null)
        {

        }

        public void RunWorkflows(AXDataObject data, SavedHandler callback = null)
        {
            foreach (var item in GetWorkflowDefinitions(data))
                RunWorkflow(data, item, callback);
        }

        /// <summary>
        /// Sets IsSaving first. When writable, workflow false saves directly with validation and no
        /// workflows, and true waits for workflows through SaveWithWorkflow. In read-only mode,
        /// pending changes give a failed save with an Exception; with nothing pending, success is
        /// reported and nothing is written.
        /// </summary>
        public virtual bool Save(bool workflow = true)
        {
            IsSaving = true;
            if (!ReadOnly)
            {
                if (!workflow)
                    return SaveInternal(PerformValidations, false);

                return SaveWithWorkflow();
            }
            else
            {
                if (NumberOfObjectsToCommit > 0)
                {
                    Exception = new Exception("Nelze zapisovat do databáze v režimu pouze ke čtení.");
                    return OnSaved(false);
                }
            }

            return OnSaved(true);
        }

        bool savedasync = false;

        /// <summary>
        /// Turns the callback-based save into a blocking call. If the save ends without workflows,
        /// the callback runs inside SaveInternal and there is no wait. Otherwise the thread checks
        /// before each sleep: 5 × 100 ms, 5 × 200 ms, 5 × 500 ms, then 1 to 5 s, about 19 s in all.
        /// Still saving after that sets an Exception and returns false.
        /// </summary>
        private bool SaveWithWorkflow()
        {
            savingasync = true;
            savedasync = false;
            SaveInternal(PerformValidations, true, (_, e) =>
            {
                savingasync = false;
                savedasync = e.Saved;
            });

            if (savingasync)
            {
                for (int i = 0; i < 20; i++)
                {
                    if (!savingasync)
                        break;

                    if (i < 5)
                        Thread.Sleep(100);
                    else if (i < 10)
                        Thread.Sleep(200);
                    else if (i < 15)
                        Thread.Sleep(500);
                    else
                        Thread.Sleep((i - 14) * 1000);
                }
            }

            if (savingasync)
                Exception = new Exception("Automatické procesy nedoběhly v časovém intervalu.");

            return savedasync;
        }

        /// <summary>
        /// The callback is stored in savedCallback and fires once through OnSaved, then it is
        /// cleared. In read-only mode with nothing to commit, OnSaved is not called, so neither the
        /// callback nor Saved fires and IsSaving stays true.
        /// </summary>
        /// <summary>Saves off the caller's thread; the result is Save's.</summary>
        public Task<bool> SaveAsync(bool workflow = true) => Task.Run(() => Save(workflow));

        /// <summary>
        /// The callback is not passed to SaveInternal, so on the normal path it is reached only
        /// through savedCallback.
        /// </summary>
        public virtual void SaveAsync(SavedHandler callback, bool runworkflows = true)
        {
            IsSaving = true;
            savedCallback = callback;
            if (!ReadOnly)
                SaveInternal(PerformValidations, runworkflows);
            else if (NumberOfObjectsToCommit > 0)
            {
                Exception = new Exception("Nelze zapisovat do databáze v režimu pouze ke čtení.");
                OnSaved(false);
            }
        }

        /// <summary>
        /// Runs in its own nested transaction after every group has been written and before the
        /// explicit commit; an exception from it rolls the whole save back.
        /// </summary>
        protected virtual void OnCommitingExplicitTransaction(IEnumerable<IAXObject> newObjects, IEnumerable<IAXObject> deletedObjects, IEnumerable<IAXObject> allObjects)
        {

        }

        /// <summary>
        /// When true, AfterSaved is not called after a successful commit.
        /// </summary>
        public bool SuspendAfterSaved { get; set; }

        /// <summary>
        /// Stages: attempt limit, validation, possible pause for workflows, preparation of objects,
        /// then deletes and saves in one explicit transaction, clearing of the tracked sets and
        /// reporting through OnSaved. A failure rolls back and either retries by calling itself or
        /// reports the mapped exception.
        /// </summary>
        public bool SaveInternal(bool performValidation, bool performWorkflows, SavedHandler callback = null)
        {
            string savingGroupName = null;

            SavingGroupOrderEnum savingGroupOrder = SavingGroupOrderEnum.Default;

            List<IAXObject> objects = null;

            try
            {
                // With MaxSavingsAttempts 5, calls one to five run (the counter rises from 0 to 5)
                // and the sixth fails here, so at most five attempts are made.
                if (savingsAttemptsCounter == MaxSavingsAttempts)
                {
                    savingsAttemptsCounter = 0;
                    Exception = new MaxSavingsAttemptsTriedException(Exception);
                    SupervisorCore.LogException(Exception, LogSeverityEnum.High);
                    return OnSaved(false, callback);
                }

                savingsAttemptsCounter++;

                // Cleared so validation refills it only with objects validated in this attempt.
                ObjectsToWorkflow.Clear();

                Exception = null;

                // A validation failure ends the save through OnSaved, which also resets the
                // attempt counter.
                if (performValidation)
                {
                    ValidateObjects();

                    if (Exception != null)
                        return OnSaved(false, callback);
                }

                // Returns without OnSaved while workflows run; IsSaving stays true until
                // FinishWorkflow resumes the save. If workflows started but none raised the
                // counter, saving goes on at once.
                if (performWorkflows && WorkflowObjects(callback) && workflowsRunning > 0)
                {
                    Exception = new Exception("workflow running");
                    return false;
                }

                // Objects flagged ToBeDeleted are deleted before the preparation loop.
                foreach (var item in ObjectsToSave.ToList())
                {
                    if (item.ToBeDeleted)
                        item.Delete();
                }

                // Repeats until ChangedObjectsCount stops changing, since OnSaving may change
                // further objects. Example: count 3, a pass changes a fourth object, count 4
                // differs so another pass runs; if it stays 4 the loop ends. With nothing changed
                // the loop does not run. New fake objects are deleted instead of prepared, and the
                // set is copied so it may change during a pass.
                var changes = 0;

                while (ChangedObjectsCount != changes)
                {
                    changes = ChangedObjectsCount;

                    foreach (IXPObject item in new ArrayList(ObjectsToSave))
                    {
                        if (item is IAXObject && ((IAXObject)item).Fake)
                        {
                            if (((IAXObject)item).IsNew)
                                ((IAXObject)item).Delete();
                        }
                        else
                            item.OnSaving();
                    }
                }

                // Throwing here lands in the outer catch like any other failed attempt.
                if (Session.InTransaction || Session.IsObjectsLoading || Session.IsObjectsSaving || Session.Connection.State == System.Data.ConnectionState.Executing)
                    throw new Exception("Cannot commit changes when something else is being done in the connection ...");

                ((ObjectSet)Session.GetObjectsToSave()).Clear();
                ((ObjectSet)Session.GetObjectsToDelete()).Clear();

                // The session's own pending lists were just cleared so only the objects chosen
                // below are written. Once the explicit transaction begins, InExplicitTransaction
                // makes OnObjectChanged and OnObjectLoaded ignore the notifications the commit
                // raises.
                BeforeExplicitTransaction();
                Session.ExplicitBeginTransaction();
                ((AXSession)Session).InExplicitTransaction = true;

                var dd = GetObjectsToCommit();

                // The key is constant, so all objects form one group with an empty name and
                // Default order, or no group when nothing is pending; the name and order are kept
                // for SavingExceptionArgs.
                var g = dd.GroupBy(x => new { name = "", order = SavingGroupOrderEnum.Default, transaction = LockingOption.None }).OrderBy(g => (int)g.Key.order).ToList();

                var objectsToSave = new List<IAXObject>();

                var objectsToDelete = new List<IAXObject>();

                try
                {
                    // Each group runs in a nested transaction: objects queued for deletion are
                    // deleted, the others saved, and new ones collected for the commit hook. Any
                    // exception rolls back the nested transaction and is rethrown to the outer
                    // catch.
                    foreach (var item in g)
                    {
                        Session.BeginTransaction();
                        Session.LockingOption = LockingOption.None;

                        savingGroupName = item.Key.name;
                        savingGroupOrder = item.Key.order;
                        objects = item.ToList();

                        foreach (var obj in objects)
                        {
                            if (ObjectsToDelete.Contains(obj))
                            {
                                objectsToDelete.Add(obj);
                                obj.Delete();
                            }
                            else
                            {
                                if (obj.IsNew)
                                    objectsToSave.Add(obj);

                                obj.Save();
                            }
                        }

                        Session.CommitTransaction();
                    }

                    Session.BeginTransaction();
                    OnCommitingExplicitTransaction(objectsToSave, objectsToDelete, dd);
                    Session.CommitTransaction();
                }
                catch (Exception)
                {
                    Session.RollbackTransaction();
                    throw;
                }

                // After the commit every loaded AXDataObject is reset without reload.
                Session.ExplicitCommitTransaction();

                foreach (var o in LoadedObjects.ToList())
                    (o as AXDataObject)?.Reset(false);

                // Captured before the sets are cleared, for AfterSaved; deleted objects also leave
                // LoadedObjects.
                var changedObjects = ObjectsToSave.Union(ObjectsToDelete).ToList();
                ObjectsToSave.Clear();
                foreach (var item in ObjectsToDelete)
                    LoadedObjects.Remove(item);

                ObjectsToDelete.Clear();
                ObjectsToValidate.Clear();
                ObjectsToWorkflow.Clear();
                savingsAttemptsCounter = 0;
                ((AXSession)Session).InExplicitTransaction = false;
                Session.LockingOption = LockingOption.None;

                // Only objects still IsValid are passed to AfterSaved.
                if (!SuspendAfterSaved)
                    AfterSaved(changedObjects.Where(x => x.IsValid).ToList());

                return OnSaved(true, callback);
            }
            catch (Exception e)
            {
                // The explicit transaction is rolled back and its flag cleared, so tracking works
                // again.
                Exception = e;
                Session.ExplicitRollbackTransaction();
                ((AXSession)Session).InExplicitTransaction = false;
                Session.LockingOption = LockingOption.None;

                var ev = new SavingExceptionArgs { Exception = e, SavingGroupName = savingGroupName, SavingGroupOrder = savingGroupOrder, Objects = objects };

                // A lost connection forces a retry with a replacement exception and skips the
                // handlers; otherwise the handlers decide whether to retry.
                if (!Session.IsConnected) //pokud naskočí tento exception tak už asi není důvod se do databáze dobývat
                {
                    ev.Exception = new Exception("Databáze nedostupná");
                    ev.TryToSaveAgain = true;
                } //test pokud je problém s připojením k databázi

                else if (SavingExceptionOccured != null)
                    SavingExceptionOccured.Invoke(this, ev);


                ((ObjectSet)Session.GetObjectsToSave()).Clear();
                ((ObjectSet)Session.GetObjectsToDelete()).Clear();

                if (ev.TryToSaveAgain)
                {
                    // Delay defaults to attempt number × 250 ms, and a handler's interval, or else
                    // BetweenSavingsInterval, replaces it. Example: a failure when the counter is
                    // 3 waits 750 ms. From the second attempt on, the wait window shows the number
                    // of the next attempt, counter + 1.
                    var nextsavingsleep = savingsAttemptsCounter * 250;
                    if (ev.NextSavingSpleepInterval > 0)
                        nextsavingsleep = ev.NextSavingSpleepInterval;
                    else if (BetweenSavingsInterval > 0)
                        nextsavingsleep = BetweenSavingsInterval;

                    if (savingsAttemptsCounter > 1)
                        SupervisorCore.ShowWaitWindow(string.Format("Probíha {0}. pokus o zápis dat do databáze ...", savingsAttemptsCounter + 1));

                    if (nextsavingsleep > 0)
                        Thread.Sleep(nextsavingsleep);

                    // The retry passes the caller's callback on, so it is invoked when a later
                    // attempt ends the save. Callbacks set through SaveAsync still fire through
                    // savedCallback.
                    return SaveInternal(performValidation, performWorkflows, callback);
                }
                else
                {
                    // Final failure: the exception is mapped through GetException before OnSaved
                    // reports it.
                    Exception = GetException(ev.Exception);
                    savingsAttemptsCounter = 0;
                    ObjectsToWorkflow.Clear();
                    return OnSaved(false, callback);
                }
            }
        }

        /// <summary>
        /// Walks an object graph recursively. Every object not yet visited that is not new must be
        /// found in the session identity map by its key, or an exception is thrown. Loaded
        /// association collections are followed, and so are references that are not delayed or are
        /// already loaded. checkedobjects stops cycles.
        /// </summary>
        private void checkIntegrity(AXPersistentBase[] objects, List<AXPersistentBase> checkedobjects = null)
        {
            checkedobjects = checkedobjects ?? new List<AXPersistentBase>();

            foreach (var item in objects)
            {
                if (!checkedobjects.Contains(item))
                {
                    var k = item.ClassInfo.KeyProperty.GetValue(item);
                    if (!item.IsNew)
                    {
                        var obj = SessionIdentityMap.GetLoadedObjectByKey(this, item.ClassInfo, k);
                        if (obj == null)
                            throw new Exception("Identity map is broken");
                    }

                    checkedobjects.Add(item);

                    foreach (var m in item.ClassInfo.ObjectProperties)
                    {
                        if (m.IsAssociationList)
                        {
                            var col = m.GetValue(item) as XPBaseCollection;
                            if (col != null && col.IsLoaded)
                            {
                                checkIntegrity(col.OfType<AXPersistentBase>().ToArray(), checkedobjects);
                                continue;
                            }
                        }

                        var dp = ((IXPCustomPropertyStore)item).GetCustomPropertyValue(m) as XPDelayedProperty;
                        if (dp == null || dp.IsLoaded)
                        {
                            if (m.GetValue(item) is AXPersistentBase apb)
                                checkIntegrity(new AXPersistentBase[] { apb }, checkedobjects);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hook that runs just before the explicit transaction begins.
        /// </summary>
        public virtual void BeforeExplicitTransaction()
        {

        }

        /// <summary>
        /// Sets the tracking counter to 0 so the deletions are tracked, then restores the previous
        /// value.
        /// </summary>
        void DestroyFakeObjects()
        {
            var itc = _IsTrackingChanges;
            _IsTrackingChanges = 0;

            foreach (var item in LoadedObjects.ToList())
            {
                if (item.Fake)
                {
                    item.Delete();
                    DropObject(item);
                }
            }

            _IsTrackingChanges = itc;
        }

        private DataLoadingStrategy _LoadingStrategy;

        public DataLoadingStrategy LoadingStrategy
        {
            // Built from Dictionary as it is at first read; Dictionary is filled when DataLayer is
            // first built, and Dispose sets it to null.
            get
            {
                if (_LoadingStrategy == null)
                    _LoadingStrategy = new DataLoadingStrategy(Dictionary);

                return _LoadingStrategy;
            }
            set => _LoadingStrategy = value;
        }

        public CacheModeEnum CacheMode { get; set; }

        /// <summary>
        /// Passed to SupervisorCore.GetConnectionProvider with CreateOption and CommandTimeout.
        /// </summary>
        public bool UseTheConnection { get; set; }

        public bool InReportDesigner { get; set; }

        /// <summary>
        /// AXDataObjects need the Create right when new and persistent, otherwise Write; missing
        /// rights allow the change. A dotted path such as "Address.City" reads "Address" through
        /// GetMemberValue, with its read check, and sets "City" on the result if it is bindable. A
        /// blank name is ignored after the rights check. Other objects are set directly, and errors
        /// are shown rather than thrown.
        /// </summary>
        public void SetMemberValue(IAXBindableObject data, string propertyName, object value)
        {
            try
            {
                if (data is AXDataObject)
                {
                    var idatarights = GetIAXObjectRights(data.GetType());
                    RightEnum op = RightEnum.Write;

                    if (data is IAXPersistentObject && ((IAXPersistentObject)data).IsNew)
                        op = RightEnum.Create;

                    if (idatarights is null || (bool)idatarights.HasDataRight(op, propertyName, data))
                    {
                        if (string.IsNullOrWhiteSpace(propertyName))
                            return;

                        object d;
                        if (propertyName.Contains("."))
                            d = GetMemberValue(data, propertyName[..propertyName.LastIndexOf(".")]);
                        else
                        {
                            data.SetValue(propertyName, value);
                            return;
                        }

                        if (d is not null and IAXBindableObject)
                            ((IAXBindableObject)d).SetValue(propertyName[(propertyName.LastIndexOf(".") + 1)..], value);
                    }
                }
                else
                    data.SetValue(propertyName, value);

            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex, LogSeverityEnum.Critical, data);
            }
        }

        public override string ToString()
        {
            // Reading Session here may create the session.
            if (Session != null)
                return Session.ToString();

            return base.ToString();
        }

        /// <summary>
        /// Hook for adjusting class info; the base does nothing.
        /// </summary>
        public virtual void UpdateClassInfo(XPClassInfo info)
        {

        }

        /// <summary>
        /// Spustí předhlazení objektů v databázi
        /// </summary>
        public virtual Task Prefetch()
        {
            // The base returns a completed task, so there is nothing to prefetch.
            return Task.Delay(0);
        }
        #region Converter

        /// <summary>
        /// A null space converts to a null Session; otherwise reading Session may create it.
        /// </summary>
        public static implicit operator Session(AXSpace ds)
        {
            if (ds == null)
                return null;

            return ds.Session;
        }
        #endregion

        /// <summary>
        /// Holds one count in the owner's active-operation counter until disposed; its token
        /// cancels when the owner is disposed or the caller's token cancels.
        /// </summary>
        public sealed class AsyncOperation : IDisposable
        {
            private AXSpace owner;
            private readonly CancellationTokenSource cancellation;

            internal AsyncOperation(AXSpace owner, CancellationToken cancellationToken)
            {
                this.owner = owner;
                cancellation = CancellationTokenSource.CreateLinkedTokenSource(owner.lifetimeCancellation.Token, cancellationToken);
            }

            public CancellationToken CancellationToken => cancellation.Token;

            /// <summary>Loads the collection on a worker thread; the result is the loaded collection.</summary>
            public Task<ICollection> LoadCollectionAsync(XPBaseCollection collection, CancellationToken cancellationToken)
            {
                // Cancellation is checked only before Load starts; a running Load is not
                // interrupted.
                var token = CancellationTokenSource.CreateLinkedTokenSource(cancellation.Token, cancellationToken).Token;
                return Task.Run(() =>
                {
                    token.ThrowIfCancellationRequested();
                    collection.Load();
                    return (ICollection)collection;
                }, token);
            }

            /// <summary>Loads the rest of a collection that is loaded only in part; true when it loaded more.</summary>
            public Task<bool> FetchMoreIfLoadedAsync(XPBaseCollection collection, CancellationToken cancellationToken)
            {
                // Compares LoadedRecordsCount around Reload. Example: 50 records before and 120
                // after give true; the same count gives false.
                var token = CancellationTokenSource.CreateLinkedTokenSource(cancellation.Token, cancellationToken).Token;
                return Task.Run(() =>
                {
                    token.ThrowIfCancellationRequested();
                    int before = collection.LoadedRecordsCount;
                    collection.Reload();
                    return collection.LoadedRecordsCount > before;
                }, token);
            }

            public void Dispose()
            {
                // Interlocked.Exchange lets only the first Dispose release the count; later calls
                // return at once.
                var o = Interlocked.Exchange(ref owner, null);
                if (o == null)
                    return;

                cancellation.Dispose();
                o.EndAsyncOperation();
            }
        }

        /// <summary>
        /// Cached and NotCached share the values of All and None; DataLayer turns caching on only
        /// for All.
        /// </summary>
        public enum CacheModeEnum { All, None, Cached = All, NotCached = None, Forward, ReadOnlyAllCachedForUser }
    }

    /// <summary>
    /// Receives the outcome of a save from OnSaved.
    /// </summary>
    public delegate void SavedHandler(object sender, SavedArgs e);

    public class SavedArgs : EventArgs
    {
        public bool Saved { get; set; }

        public Exception Exception { get; set; }
    }

    public delegate void SavingExceptionHandler(object sender, SavingExceptionArgs e);

    /// <summary>
    /// Filled by SaveInternal for a failed attempt; TryToSaveAgain requests a retry, and
    /// NextSavingSpleepInterval, when above 0, sets its delay in milliseconds.
    /// </summary>
    public class SavingExceptionArgs : EventArgs
    {
        public Exception Exception { get; set; }

        public bool TryToSaveAgain { get; set; }

        public string SavingGroupName { get; set; }

        public SavingGroupOrderEnum SavingGroupOrder { get; set; }

        public int NextSavingSpleepInterval { get; set; }

        public List<IAXObject> Objects { get; set; }
    }
}
