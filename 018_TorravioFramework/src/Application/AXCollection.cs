/*
 * Loads an XPO collection for the form in the background and applies the result on the thread that
 * owns the form. LoadAsync takes a new version number, cancels any earlier load, and starts
 * LoadCollectionAsync on the form's data space. DispatchLoadedCompletion then runs
 * CompleteLoadedOnOwningThread through the form's ISynchronizeInvoke, through the captured
 * SynchronizationContext, or inline. A result is applied only if its version is still the latest
 * and the form allows data loading; otherwise it waits in loadeddata until OnFormLoadinEnabled. A
 * BeforeReload on the data space raises the version and clears all pending state, so loads started
 * earlier are dropped.
 */
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Torravio.Framework.Application
{
    public partial class AXCollection : AXListDataSource
    {
        /// <summary>
        /// Callback of the latest LoadAsync, invoked after data has been applied or by
        /// memberloaded; cleared by a reload.
        /// </summary>
        private EventHandler asynccallback;
        /// <summary>
        /// True from LoadAsync until the data is applied or a reload clears it; together with a
        /// pending loadeddata it makes OnFormLoadinEnabled deliver the waiting result.
        /// </summary>
        private bool loadingasync = false;

        /// <summary>
        /// Collection of the latest load; the public FetchMoreIfLoaded pages through it.
        /// </summary>
        private XPBaseCollection loadingcoll;
        /// <summary>
        /// Raised by every LoadAsync that gets a collection and by every reload; a completion
        /// carrying an older number is discarded. Example: load 1 starts, load 2 starts and the
        /// counter is 2, so load 1 finishing with 1 is ignored.
        /// </summary>
        private int asyncLoadVersion;
        /// <summary>
        /// Version of the result held in loadeddata, used by the parameterless loaded2.
        /// </summary>
        private int loadedDataVersion;
        /// <summary>
        /// Data space whose BeforeReload is subscribed, kept so the handler can be removed later.
        /// </summary>
        private AXSpace reloadDataSpace;
        /// <summary>
        /// Token source of the running load; it is swapped atomically so that starting or
        /// cancelling a load always finds the current one.
        /// </summary>
        private CancellationTokenSource asyncLoadCancellation;
        /// <summary>
        /// Finished collection waiting to be applied; null once it has been applied or dropped.
        /// </summary>
        private object loadeddata;

        /// <summary>
        /// List of properties that should be prefetched
        /// </summary>
        public List<string> Props2Prefetch { get; set; } = new List<string>();
        public AXCollection(AXForm form , string name = null) : base(form, name)
        {
            _IsLoaded = true;
        }

        /// <summary>
        /// Asynchronni nacitani neni povoleno u Collection
        /// Musi se pouzit obdoba XPDataView
        /// </summary>

        protected override bool EnableServerModeInternal { get { return false; } }

        /// <summary>
        /// Metoda data nacte asynchronne
        /// </summary>
        protected override void LoadAsync(object data, EventHandler callback)
        {
            // Subscribes before the load starts, so a reload during the load already invalidates
            // it.
            EnsureReloadSubscription();
            loadingasync = true;
            asynccallback = callback;
            // Data that is not an XPBaseCollection only sets the flag and the callback; no load
            // starts.
            if (data is XPBaseCollection)
            {
                
                SupervisorCore.ShowTime("data loading");
                loadingcoll = (XPBaseCollection)data;
                // Version and state are copied into locals, so the background task works with
                // these values and not with fields that a later call may replace.
                int loadVersion = System.Threading.Interlocked.Increment(ref asyncLoadVersion);
                CancellationTokenSource cancellation = StartAsyncLoad();
                XPBaseCollection loadCollection = loadingcoll;
                AXSpace loadDataSpace = this.DataSpace;
                ISynchronizeInvoke synchronizingObject = Form?.SynchronizingObject;
                // Captured on the calling thread as the fallback route back to it.
                SynchronizationContext synchronizationContext = SynchronizationContext.Current;

                loadingcoll.LoadingEnabled = true;

                // The background load starts only when AXDatalayer.UseAPICached is false; the task
                // is not awaited, and LoadCollectionAsync handles its own failures.
                if (!AXDatalayer.UseAPICached)
                {
                    loadingcoll.LoadingEnabled = true;
                    _ = LoadCollectionAsync(loadVersion, loadCollection, cancellation, loadDataSpace, synchronizingObject, synchronizationContext);
                }
            }
        }
        /// <summary>
        /// The new source replaces the old one before the old one is cancelled, so the earlier
        /// load's cancellation filters see a requested cancellation.
        /// </summary>
        private CancellationTokenSource StartAsyncLoad()
        {
            CancellationTokenSource cancellation = new CancellationTokenSource();
            CancellationTokenSource previous = Interlocked.Exchange(ref asyncLoadCancellation, cancellation);
            previous?.Cancel();
            return cancellation;
        }

        protected override void OnFormLoadinEnabled()
        {
            // A load finished while data loading was disabled; its waiting result is applied now.
            if (loadingasync && loadeddata != null)
            {
                loaded2();
            }
            else
            {
                base.OnFormLoadinEnabled();
            }
        }




        /// <summary>
        /// Owns the operation until success, when DispatchLoadedCompletion takes it over; on
        /// cancellation or failure it is disposed here, and failures are logged. The outer catch
        /// covers a cancellation raised by BeginAsyncOperation itself.
        /// </summary>
        private async Task LoadCollectionAsync(int loadVersion, XPBaseCollection loadCollection, CancellationTokenSource cancellation, AXSpace loadDataSpace, ISynchronizeInvoke synchronizingObject, SynchronizationContext synchronizationContext)
        {
            try
            {
                AXSpace.AsyncOperation operation = loadDataSpace.BeginAsyncOperation(cancellation.Token);
                try
                {
                    // ConfigureAwait(false) lets the rest run on a pool thread, which is why the
                    // completion is marshalled back afterwards.
                    ICollection data = await operation.LoadCollectionAsync(loadCollection, cancellation.Token).ConfigureAwait(false);
                    DispatchLoadedCompletion(data, loadVersion, loadCollection, operation, synchronizingObject, synchronizationContext);
                }
                catch (OperationCanceledException) when (cancellation.IsCancellationRequested)
                {
                    operation.Dispose();
                }
                catch (Exception e)
                {
                    operation.Dispose();
                    SupervisorCore.LogException(e);
                }
            }
            catch (OperationCanceledException) when (cancellation.IsCancellationRequested)
            {
            }
        }

        private void DispatchLoadedCompletion(ICollection data, int loadVersion, XPBaseCollection loadCollection, AXSpace.AsyncOperation operation, ISynchronizeInvoke synchronizingObject, SynchronizationContext synchronizationContext)
        {
            Action completion = () => CompleteLoadedOnOwningThread(data, loadVersion, loadCollection, operation);

            // Prefers the form's current invoker and falls back to the one captured when the load
            // started.
            ISynchronizeInvoke invoker = Form?.SynchronizingObject ?? synchronizingObject;
            if (invoker != null)
            {
                try
                {
                    invoker.BeginInvoke(completion, null);
                    return;
                }
                catch (ObjectDisposedException) when (Form == null || Form.IsDisposed)
                {
                    operation.Dispose();
                    return;
                }
                catch (InvalidOperationException) when (Form == null || Form.IsDisposed)
                {
                    operation.Dispose();
                    return;
                }
                catch (Exception e)
                {
                    SupervisorCore.LogException(e);
                }
            }

            if (synchronizationContext != null)
            {
                synchronizationContext.Post(_ => completion(), null);
            }
            else
            {
                // Runs on the current pool thread when there is no way back to the owning thread.
                completion();
            }
        }
        
        /// <summary>
        /// Uses the collection of the latest load, and no cancellation.
        /// </summary>
        public Task FetchMoreIfLoaded(object data)
        {
            return FetchMoreIfLoaded(data, loadingcoll, CancellationToken.None);
        }
        private async Task FetchMoreIfLoaded(object data, XPBaseCollection loadCollection, CancellationToken cancellationToken)
        {
            // Keeps fetching until every record is loaded. Example: RecordsCount 500 with
            // LoadedRecordsCount 100 fetches again and again until both are equal, and each round
            // with loaded records reassigns Data and raises the data-changed notification.
            while (!cancellationToken.IsCancellationRequested &&
                   loadCollection != null &&
                   loadCollection.LoadingEnabled &&
                   loadCollection.LoadedRecordsCount != loadCollection.RecordsCount)
            {
                // Uses the current DataSpace, not one captured at the call.
                AXSpace.AsyncOperation operation = DataSpace.BeginAsyncOperation();
                try
                {
                    _ = await operation.FetchMoreIfLoadedAsync(loadCollection, cancellationToken);
                    if (loadCollection.LoadedRecordsCount > 0)
                    {
                        Data = data;
                        TriggerDataChanged();
                    }
                }
                finally
                {
                    operation.Dispose();
                }
            }
        }

        /// <summary>
        /// Detects disposal by reading Session; ObjectDisposedException means disposed, and null
        /// counts as not disposed.
        /// </summary>
        private static bool IsDisposed(PersistentBase persistent)
        {
            if (persistent == null)
                return false;
            try
            {
                _ = persistent.Session;
                return false;
            }
            catch (ObjectDisposedException)
            {
                return true;
            }
        }

        private void memberloaded(ICollection[] result, Exception ex)
        {
            // AfterLoadedAsync and the callback run only when the counter reaches exactly zero;
            // for example, a counter of 2 needs two calls.
            memberloadingcounter--;
            if (memberloadingcounter == 0)
            {
                AfterLoadedAsync();

                if (this.asynccallback != null)
                {
                    this.asynccallback.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Runs on the owning thread once a load finished: the operation ends, and the loaded data of the
        /// current load is kept and applied (a superseded load's data is dropped).
        /// </summary>
        private void CompleteLoadedOnOwningThread(ICollection data, int loadVersion, XPBaseCollection loadCollection, AXSpace.AsyncOperation operation)
        {
            // The operation ends here whether or not its result is used.
            operation.Dispose();
            if (loadVersion != Volatile.Read(ref asyncLoadVersion))
                return;
            // Keeps the collection object that was loaded, not the returned ICollection.
            loadeddata = loadCollection;
            loadedDataVersion = loadVersion;
            loaded2(loadVersion);
        }

        private int memberloadingcounter = 0;
        private void loaded2(bool notify = true) 
        {
            loaded2(loadedDataVersion, notify);
        }

        private void loaded2(int loadVersion, bool notify = true)
        {
            // Checked again, because a reload or a newer load may have raised the version since
            // the result was stored.
            if (loadVersion != Volatile.Read(ref asyncLoadVersion))
                return;

            // While loading is disabled, loadeddata and loadingasync stay set, so
            // OnFormLoadinEnabled can apply the result later; a disposed form never gets it.
            if (this.Form.DataLoadingEnabled && loadeddata != null && !Form.IsDisposed)
            {
                SupervisorCore.ShowTime("data loaded");
                loadingasync = false;
                this.Data = loadeddata;

                TriggerDataChanged();


                // Cleared so that OnFormLoadinEnabled cannot apply the same result twice.
                loadeddata = null;
                if (notify)
                {
                    AfterLoadedAsync();

                    // The callback is read into a local and the version is checked again, because
                    // AfterLoadedAsync may start a newer load or a reload that replaces the
                    // callback.
                    EventHandler callback = asynccallback;
                    if (loadVersion == Volatile.Read(ref asyncLoadVersion) && callback != null)
                    {
                        callback(this, new EventArgs());
                    }
                    
                    SupervisorCore.ShowTime("data set");
                }
            }
        }

        private void EnsureReloadSubscription()
        {
            AXSpace currentSpace = Form?.DataSpace;
            // Resubscribes only when the form's data space has changed, and removes the old
            // handler first so it is never attached twice.
            if (ReferenceEquals(reloadDataSpace, currentSpace))
                return;

            if (reloadDataSpace != null)
                reloadDataSpace.BeforeReload -= DataSpace_BeforeReload;

            reloadDataSpace = currentSpace;

            if (reloadDataSpace != null)
                reloadDataSpace.BeforeReload += DataSpace_BeforeReload;
        }

        private void DataSpace_BeforeReload(object sender, EventArgs e)
        {
            // The version is raised before cancelling, so a completion already on its way back
            // finds itself stale.
            Interlocked.Increment(ref asyncLoadVersion);
            CancelAsyncLoad();
            loadingasync = false;
            loadingcoll = null;
            loadeddata = null;
            asynccallback = null;
        }

        protected override void Dispose(bool disposing)
        {
            // Cancels any running load and detaches from the data space before the base disposes.
            CancelAsyncLoad();
            if (reloadDataSpace != null)
            {
                reloadDataSpace.BeforeReload -= DataSpace_BeforeReload;
                reloadDataSpace = null;
            }
            base.Dispose(disposing);
        }

        private void CancelAsyncLoad()
        {
            // Exchanging with null makes a second cancellation find nothing to cancel.
            CancellationTokenSource cancellation = Interlocked.Exchange(ref asyncLoadCancellation, null);
            if (cancellation == null)
                return;

            cancellation.Cancel();
        }

        public override object CreateDataList(bool forceDataLoading)
        {
            // Server mode builds a server collection source instead of a plain collection.
            if (SupervisorCore.IsServerMode && EnableServerMode)
            {
                XPServerCollectionSource coll2 = new XPServerCollectionSource(Form.DataSpace, DataSpace.Session.GetClassInfo(ClassInfo.ClassType), GetCriteria());
                TrackCreatedCollection(coll2);
                coll2.AllowEdit = true;                                               
                return coll2;

            }
            else
            {
                // The collection's class info comes from the session; later lines set its criteria
                // and loading.
                XPCollection coll = new XPCollection(Form.DataSpace, DataSpace.Session.GetClassInfo(ClassInfo.ClassType), false);
                TrackCreatedCollection(coll);
                //Specialni pripad, pokud se jedna o criteria v podobe Oid in (...), kdy je v kolekci pouze jeden zaznam, tak si ho explicitne pridam - jinak se do klientu nezahrne.
                var tmp = GetCriteria() as InOperator;
                // Example: [Oid] In (42) has one operand named Oid, so the object with key 42 is
                // added before the criteria are set; a list of two or more keys skips this.
                if (tmp != null && tmp.Operands.Count == 1 && tmp.LeftOperand.ToString() == "Oid")
                    coll.Add(DataSpace.Session.GetObjectByKey(this.ClassInfo, ((OperandValue)tmp.Operands[0]).Value));

                coll.Criteria = GetCriteria();
                // Loading follows this data source's own LoadingEnabled setting.
                coll.LoadingEnabled = LoadingEnabled; //posilalo se vse!!! 

                return coll;
            }
        }

    }
}
