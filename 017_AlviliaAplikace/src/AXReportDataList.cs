/*
 * Wraps a report's row list so that data binding sees it as an IList with typed item properties.
 * The constructor keeps the list and, when the list has one, its ITypedList view. It also keeps
 * the first non-null item and an item type taken from that item or from the list's IEnumerable<T>
 * element type. GetItemProperties and GetListName use the wrapped ITypedList when it is present.
 * Otherwise they resolve a type from the last list accessor or from the stored item type, and
 * cache its descriptors in a static dictionary that all instances share. The IList members forward
 * to the wrapped list.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Uchovává data sestav a zprostředkovává jejich typovou vazbu.
	/// </summary>
	public sealed class AXReportDataList : IList, ITypedList
	{
		/// <summary>
		/// Never null, because a null constructor argument is replaced by an empty ArrayList, so
		/// the forwarding IList members never dereference null.
		/// </summary>
		readonly IList _data;
		readonly ITypedList _typedList;
		readonly Type _itemType;
		/// <summary>
		/// Captured once in the constructor and not refreshed when items are added later, so a list
		/// that was empty at construction keeps this null.
		/// </summary>
		readonly object _prvniPolozka;
		PropertyDescriptorCollection _instanceProperties;
		/// <summary>
		/// Static, so it is shared by all instances and threads and keyed only by type; the
		/// descriptors for a type are computed once for the life of the process.
		/// </summary>
		static readonly ConcurrentDictionary<Type, PropertyDescriptorCollection> PropertiesByType = new ConcurrentDictionary<Type, PropertyDescriptorCollection>();
		/// <summary>
		/// Per-instance cache of the wrapped ITypedList's answers, keyed by the accessor path
		/// string built by GetAccessorsKey.
		/// </summary>
		readonly ConcurrentDictionary<string, PropertyDescriptorCollection> _typedProperties = new ConcurrentDictionary<string, PropertyDescriptorCollection>();

		public AXReportDataList(IList data)
		{
			_data = data ?? new System.Collections.ArrayList();
			_typedList = data as ITypedList;
			_prvniPolozka = ResolveFirstItem(_data);
			// The runtime type of the first non-null item is preferred, so a subclass of the
			// declared T is seen. Only an empty or all-null list falls back to the declared
			// element type, and a List<object> then gives null.
			_itemType = _prvniPolozka?.GetType() ?? GetEnumerableItemType(_data.GetType());
		}

		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			if (_typedList != null)
			{
				string key = GetAccessorsKey(listAccessors);
				// A null answer from the wrapped list is replaced by an empty read-only collection
				// before it is cached.
				return _typedProperties.GetOrAdd(key, _ => _typedList.GetItemProperties(listAccessors)
					?? new PropertyDescriptorCollection(Array.Empty<PropertyDescriptor>(), true));
			}

			//DevExpress musí u agregace dostat vlastnosti skutečné položky, nikoli obecný objekt.
			if (listAccessors == null || listAccessors.Length == 0)
			{
				// This applies only at the root level and only when the first item describes
				// itself. Properties then come from that instance, filtered to browsable ones, so
				// properties the instance adds itself are visible; they are cached in
				// _instanceProperties on the first call.
				if (_prvniPolozka is ICustomTypeDescriptor)
				{
					return _instanceProperties ?? (_instanceProperties = TypeDescriptor.GetProperties(_prvniPolozka,
						new Attribute[] { BrowsableAttribute.Yes }));
				}
			}

			// A nested accessor path uses the element type of the last accessor's property. A root
			// request, or a property type that yields null (a string or a non-generic collection),
			// falls back to the stored item type.
			Type itemType = ResolveAccessorItemType(listAccessors) ?? _itemType;
			if (itemType != null)
				return PropertiesByType.GetOrAdd(itemType, TypeDescriptor.GetProperties);

			// An empty read-only collection is returned when no type could be resolved, for
			// example for an empty non-generic list.
			return new PropertyDescriptorCollection(Array.Empty<PropertyDescriptor>(), true);
		}

		public string GetListName(PropertyDescriptor[] listAccessors)
		{
			//Jména se musí řídit aktuálním odkazem na kolekci a ne nazvoslovím položek.
			if (_typedList != null)
				return _typedList.GetListName(listAccessors);

			// Resolves the type the same way as GetItemProperties and returns its short name, or
			// an empty string when no type was found.
			Type type = ResolveAccessorItemType(listAccessors) ?? _itemType;
			return type?.Name ?? string.Empty;
		}

		static string GetAccessorsKey(PropertyDescriptor[] listAccessors)
		{
			if (listAccessors == null || listAccessors.Length == 0)
				return string.Empty;
			// Example: accessor Orders on Ns.Customer followed by Lines on Ns.Order gives
			// "Ns.Customer.Orders|Ns.Order.Lines". A null ComponentType leaves just ".Name" for
			// that part.
			return string.Join("|", listAccessors.Select(x => x.ComponentType?.FullName + "." + x.Name));
		}

		/// <summary>
		/// Returns null for an empty list or one that holds only nulls.
		/// </summary>
		static object ResolveFirstItem(IList data)
		{
			foreach (object item in data)
			{
				if (item != null)
					return item;
			}
			return null;
		}

		static Type ResolveAccessorItemType(PropertyDescriptor[] listAccessors)
		{
			if (listAccessors == null || listAccessors.Length == 0)
				return null;
			// Only the last accessor matters, because it names the collection whose items are
			// being described.
			return GetEnumerableItemType(listAccessors[listAccessors.Length - 1].PropertyType);
		}

		static Type GetEnumerableItemType(Type type)
		{
			//String je Enumerable, ale její znaky nejsou body agregace.
			if (type == null || type == typeof(string))
				return null;
			// An array answers directly with its element type, so int[] gives int.
			if (type.IsArray)
				return type.GetElementType();
			// The type counts itself if it is IEnumerable<T>. Otherwise the first implemented
			// IEnumerable<> interface is taken, so a type implementing several gets whichever one
			// GetInterfaces lists first.
			Type enumerableType = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IEnumerable<>)
				? type : type.GetInterfaces().FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IEnumerable<>));
			Type itemType = enumerableType?.GetGenericArguments()[0];
			// IEnumerable<object> carries no useful item type, so it is treated as none and
			// callers fall back.
			return itemType == typeof(object) ? null : itemType;
		}

		#region IList
		public int Add(object value) => _data.Add(value);
		public void Clear() => _data.Clear();
		public bool Contains(object value) => _data.Contains(value);
		public int IndexOf(object value) => _data.IndexOf(value);
		public void Insert(int index, object value) => _data.Insert(index, value);
		public void Remove(object value) => _data.Remove(value);
		public void RemoveAt(int index) => _data.RemoveAt(index);
		public void CopyTo(Array array, int index) => _data.CopyTo(array, index);
		public IEnumerator GetEnumerator() => _data.GetEnumerator();
		public object this[int index] { get => _data[index]; set => _data[index] = value; }
		public int Count => _data.Count;
		public bool IsReadOnly => _data.IsReadOnly;
		public bool IsFixedSize => _data.IsFixedSize;
		public bool IsSynchronized => _data.IsSynchronized;
		public object SyncRoot => _data.SyncRoot;
		#endregion
	}
}
