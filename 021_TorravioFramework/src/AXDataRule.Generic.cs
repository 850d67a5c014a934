using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Torravio.Framework
{
	/// <summary>
	/// The rules of one data type T: the proxy collects a derived class by its AXProxyAttribute and the
	/// calls of the data layer reach the typed members for objects of T (others are left to the base).
	/// Written from its callers (the *Validace classes).
	/// </summary>
	public class AXDataRule<T> : AXDataRule where T : class
	{
		public AXDataRule(AXSpace dataSpace) : base(dataSpace)
		{
		}

		public override void OnChanged(IAXObjectChangedEventArgs e)
		{
			base.OnChanged(e);
			if (e.Data is T data)
				OnChanged(data, e);
		}

		/// <summary>
		/// Called for a change of an object of T; override it to validate and compute the object.
		/// </summary>
		public virtual void OnChanged(T data, IAXObjectChangedEventArgs e)
		{
		}

		public override void AfterObjectsSaved(IEnumerable<IAXObject> data, IEnumerable<IAXObject> allObjectsInTransaction)
		{
			base.AfterObjectsSaved(data, allObjectsInTransaction);
			AfterSaved(data.OfType<T>().ToList(), allObjectsInTransaction);
		}

		/// <summary>
		/// Called after the saved objects of T have been stored; by default once for each of them.
		/// </summary>
		public virtual void AfterSaved(IEnumerable<T> data, IEnumerable<IAXObject> allObjectsInTransaction)
		{
			foreach (var item in data)
				AfterSaved(item, allObjectsInTransaction);
		}

		public virtual void AfterSaved(T data, IEnumerable<IAXObject> allObjectsInTransaction)
		{
		}

		public override void Prefetch(AXDataObject data)
		{
			base.Prefetch(data);
			if (data is T typed)
				OnPrefetch(typed);
		}

		public override Task PrefetchAsync(AXDataObject data)
		{
			return data is T typed ? OnPrefetchAsync(typed) : base.PrefetchAsync(data);
		}

		public virtual void OnPrefetch(T data)
		{
		}

		public virtual Task OnPrefetchAsync(T data)
		{
			return Task.Delay(0);
		}
	}
}
