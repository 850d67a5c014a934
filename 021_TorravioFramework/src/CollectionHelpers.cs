using System.Linq.Expressions;
using DevExpress.Xpo;

namespace Torravio.Framework;

/// <summary>
/// Gives a data object its collections of another element type (<see cref="AXDataObject.GetTypedCollection{T,S}"/>):
/// one collection per member, holding the source collection's elements of the asked type, made once until
/// the object reloads.
/// </summary>
public class CollectionCastHelper
{
    private readonly Dictionary<string, object> collections = new Dictionary<string, object>();

    public XPCollection<T> CastCollection<S, T>(string propertyName, XPCollection<S> sourceCollection)
    {
        if (!collections.TryGetValue(propertyName, out var result) || result is not XPCollection<T>)
        {
            result = new XPCollection<T>(sourceCollection.Session, sourceCollection.OfType<T>());
            collections[propertyName] = result;
        }
        return (XPCollection<T>)result;
    }

    public void Reload()
    {
        collections.Clear();
    }
}

/// <summary>
/// Gives a data object filtered views of its collections (<see cref="AXDataObject.GetFilteredCollection{T}"/>):
/// the source collection's elements that match the predicate; an object added to the view is first set up
/// by the given action (so it matches) and added to the source too.
/// </summary>
public class CollectionFilterHelper
{
    private readonly Dictionary<string, object> collections = new Dictionary<string, object>();

    public AXDataObject TheObject { get; set; }

    public XPCollection<T> FilterCollection<T>(string propertyName, XPCollection<T> sourceCollection, Expression<Func<T, bool>> predicate, Action<T> setNew)
    {
        if (collections.TryGetValue(propertyName, out var existing) && existing is XPCollection<T> cached)
            return cached;

        var match = predicate.Compile();
        var result = new XPCollection<T>(sourceCollection.Session, sourceCollection.Where(match));
        result.CollectionChanged += (sender, e) =>
        {
            if (e.CollectionChangedType == XPCollectionChangedType.BeforeAdd && e.ChangedObject is T added)
            {
                setNew?.Invoke(added);
                if (!sourceCollection.Contains(added))
                    sourceCollection.Add(added);
            }
            else if (e.CollectionChangedType == XPCollectionChangedType.AfterRemove && e.ChangedObject is T removed)
            {
                sourceCollection.Remove(removed);
            }
        };
        collections[propertyName] = result;
        return result;
    }

    public void Reload()
    {
        collections.Clear();
    }
}
