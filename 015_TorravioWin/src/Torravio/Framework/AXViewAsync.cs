/*
 * Exposes an AXView to bound grids as a DevExpress asynchronous list and passes the view's change
 * notifications on to it. GetList lazily creates an AsyncListServerCore whose callbacks serve the
 * view as the list server and convert rows between worker and UI threads. View changes are
 * collected under refreshLock for one load generation, either as row indices or as a full reset.
 * They are applied later in one batch on the captured synchronization context. A batch is sent
 * only after a row callback has marked the receiver ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Data.Async.Helpers;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;

namespace Torravio.Framework;

public sealed class AXViewAsync : IListSource, IDisposable
{
	private readonly object refreshLock = new();
	/// <summary>
	/// Row indices changed in pendingGeneration and not yet sent; cleared when a reset supersedes
	/// them or a new generation starts.
	/// </summary>
	private readonly HashSet<int> pendingRows = new();

	private AsyncListServerCore? asyncListServerCore;
	private IList? asyncList;
	private readonly SynchronizationContext? synchronizationContext;
	private bool resetPending;
	private bool refreshPending;
	private bool refreshScheduled;
	/// <summary>
	/// Set by the row conversion callbacks and required before any refresh is posted. It is cleared
	/// by GetList and when the core reports that its receiver is not set.
	/// </summary>
	private bool receiverReady;
	/// <summary>
	/// Generation of the batch being collected; starts at -1 before any change is seen.
	/// </summary>
	private int pendingGeneration = -1;
	/// <summary>
	/// Read outside the lock from callbacks that may run on other threads.
	/// </summary>
	private volatile bool disposed;

	public EventHandler<EventArgs>? DataChanged;

	/// <summary>
	/// Captures the constructing thread's synchronization context and hands it to the view; batched
	/// refreshes are posted back to it.
	/// </summary>
	public AXViewAsync(AXView view)
	{
		View = view;
		synchronizationContext = SynchronizationContext.Current;
		view.SynchronizingContext = synchronizationContext;
		view.ListChanged += View_ListChanged;
		view.IncrementalSearchRowReady += View_IncrementalSearchRowReady;
	}

	public static implicit operator AXView(AXViewAsync d)
	{
		return d.View;
	}

	public AXView View { get; private set; }

	/// <summary>
	/// A second call returns at once. The view is unsubscribed before the core is torn down, and
	/// the wrapped AXView is disposed too, so it must not be used afterwards.
	/// </summary>
	public void Dispose()
	{
		if (disposed)
			return;
		disposed = true;
        View.ListChanged -= View_ListChanged;
        View.IncrementalSearchRowReady -= View_IncrementalSearchRowReady;
		if (asyncListServerCore != null)
		{
			asyncListServerCore.ListServerGet -= GetListServer;
			asyncListServerCore.ListServerFree -= FreeListServer;
			asyncListServerCore.GetTypeInfo -= GetTypeInfo;
			asyncListServerCore.GetPropertyDescriptors -= GetPropertyDescriptors;
			asyncListServerCore.GetWorkerThreadRowInfo -= GetWorkerThreadRowInfo;
			asyncListServerCore.GetUIThreadRow -= GetUIThreadRow;
			asyncListServerCore.Dispose();
			asyncListServerCore = null;
			asyncList = null;
		}
		View.Dispose();
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// A ready incremental-search row is reported as a single-row change of the current generation;
	/// negative indices are ignored.
	/// </summary>
	private void View_IncrementalSearchRowReady(int index)
	{
		if (index >= 0)
			View_ListChanged(View, new AXViewRowsChangedEventArgs(View.LoadGeneration, new[] { index }));
	}

	/// <summary>
	/// Drops notifications from a generation other than the current one, and a new generation
	/// discards the previous batch. Indexed changes add to pendingRows, while any other
	/// ListChangedEventArgs turns the batch into a reset. For example, rows 3 and 5 followed by a
	/// plain notification leave resetPending true and pendingRows empty.
	/// </summary>
	private void View_ListChanged(object? sender, ListChangedEventArgs e)
	{
		if (disposed)
			return;
		int generation = e is AXViewRowsChangedEventArgs rowsChanged
			? rowsChanged.Generation
			: View.LoadGeneration;
		if (generation != View.LoadGeneration)
			return;
		lock (refreshLock)
		{
			if (pendingGeneration != generation)
			{
				pendingRows.Clear();
				resetPending = false;
				pendingGeneration = generation;
			}
			if (e is AXViewRowsChangedEventArgs indexedChanges)
			{
				foreach (int index in indexedChanges.Indices)
					pendingRows.Add(index);
			}
			else
			{
				resetPending = true;
				pendingRows.Clear();
			}
			refreshPending = true;
		}
		SchedulePendingRefresh();
	}

	/// <summary>
	/// Posts at most one refresh at a time. Nothing is queued until the core exists, the receiver
	/// is ready and work is pending, and refreshScheduled blocks duplicates until
	/// TryRefreshAsyncSource clears it. Without a context, the refresh runs inline on the caller's
	/// thread.
	/// </summary>
	private void SchedulePendingRefresh()
	{
		if (disposed || asyncListServerCore == null)
			return;
		lock (refreshLock)
		{
			if (!receiverReady || !refreshPending || refreshScheduled)
				return;
			refreshScheduled = true;
		}
		if (synchronizationContext != null)
			synchronizationContext.Post(_ => TryRefreshAsyncSource(), null);
		else
			TryRefreshAsyncSource();
	}

	/// <summary>
	/// Takes the whole batch out under the lock and applies it outside the lock. A reset refreshes
	/// the whole list; otherwise each stored index is fetched again with GetRow. DataChanged then
	/// receives either a Reset or the generation with its indices.
	/// </summary>
	private void TryRefreshAsyncSource()
	{
		bool reset;
		int generation;
		int[] indices;
		lock (refreshLock)
		{
			refreshScheduled = false;
			if (disposed || !refreshPending || asyncListServerCore == null)
				return;
			refreshPending = false;
			reset = resetPending;
			resetPending = false;
			generation = pendingGeneration;
			indices = pendingRows.ToArray();
			pendingRows.Clear();
		}
		if (generation != View.LoadGeneration)
			return;
		try
		{
			if (reset)
				asyncListServerCore.Refresh();
			else
			{
				foreach (int index in indices)
				{
					// Indices outside 0 to Count-1 are skipped, for example 12 in a 10-row view.
					if (generation == View.LoadGeneration && index >= 0 && index < ((ICollection)View).Count)
						asyncListServerCore.GetRow(index);
				}
			}

			ListChangedEventArgs changed = reset
				? new ListChangedEventArgs(ListChangedType.Reset, -1)
				: new AXViewRowsChangedEventArgs(generation, indices);
			DataChanged?.Invoke(this, changed);
		}
		catch (ObjectDisposedException) when (disposed)
		{
		}
		catch (InvalidOperationException ex) when (ex.Message?.Contains("SetReceiver should be called", StringComparison.Ordinal) == true)
		{
			// If the core has no receiver yet, the batch is put back unless a newer generation has
			// started. OR-ing resetPending keeps a reset from being lost, and the batch waits for
			// the next MarkReceiverReady.
			lock (refreshLock)
			{
				receiverReady = false;
				if (generation == View.LoadGeneration && pendingGeneration == generation)
				{
					refreshPending = true;
					resetPending |= reset;
					foreach (int index in indices)
						pendingRows.Add(index);
				}
			}
		}
	}

	/// <summary>
	/// Called from the row callbacks; each call also schedules any batch that was waiting for the
	/// receiver.
	/// </summary>
	private void MarkReceiverReady()
	{
		lock (refreshLock)
			receiverReady = true;
		SchedulePendingRefresh();
	}

	/// <summary>
	/// Later calls return the same proxy. The first call resets receiverReady and refreshScheduled,
	/// so queued changes wait for the new core's first row callback. It uses the current context
	/// when none was captured at construction.
	/// </summary>
	public IList GetList()
	{
		if (disposed) throw new ObjectDisposedException(GetType().FullName);
		if (asyncList != null)
			return asyncList;
		lock (refreshLock)
		{
			receiverReady = false;
			refreshScheduled = false;
		}
		asyncListServerCore = new AsyncListServerCore(synchronizationContext ?? SynchronizationContext.Current!);
		asyncListServerCore.ListServerGet += GetListServer;
		asyncListServerCore.ListServerFree += FreeListServer;
		asyncListServerCore.GetTypeInfo += GetTypeInfo;
		asyncListServerCore.GetPropertyDescriptors += GetPropertyDescriptors;
		asyncListServerCore.GetWorkerThreadRowInfo += GetWorkerThreadRowInfo;
		asyncListServerCore.GetUIThreadRow += GetUIThreadRow;
		asyncList = new AsyncListServer2DatacontrollerProxy(asyncListServerCore);
		return asyncList;
	}

	private void GetUIThreadRow(object? sender, GetUIThreadRowEventArgs e)
	{
		e.UIThreadRow = ((TypeInfoBase)e.TypeInfo).GetUIThreadRow(e.RowInfo);
        MarkReceiverReady();

	}

	private void GetWorkerThreadRowInfo(object? sender, GetWorkerThreadRowInfoEventArgs e)
	{
		e.RowInfo = ((TypeInfoBase)e.TypeInfo).GetWorkerThreadRowInfo(e.WorkerThreadRow);
        MarkReceiverReady();
	}

	private void GetPropertyDescriptors(object? sender, GetPropertyDescriptorsEventArgs e)
	{
		e.PropertyDescriptors = ((TypeInfoBase)e.TypeInfo).UIDescriptors;
	}

	/// <summary>
	/// Builds thread-safe type info from the item properties of the list server source, which is
	/// the view.
	/// </summary>
	private void GetTypeInfo(object? sender, GetTypeInfoEventArgs e)
	{
		var descriptors = ListBindingHelper.GetListItemProperties(e.ListServerSource!);
		e.TypeInfo = new TypeInfoThreadSafe(descriptors);
	}

	private void FreeListServer(object? sender, ListServerGetOrFreeEventArgs e)
	{
	}

    /// <summary>
    /// The view itself is handed to the core as the list server.
    /// </summary>
    private void GetListServer(object? sender, ListServerGetOrFreeEventArgs e)
    {
        e.ListServerSource = View;
    }

	internal void Cancel()
	{
		View.CancelAllSelects();
	}

	public bool ContainsListCollection
	{
		get { return false; }
	}
}
