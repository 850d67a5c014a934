/*
 * Serves as the base for objects that wrap a DTO. getvalue reads through the wrapped DTO and swaps
 * any related data object for the shared instance held in ObjectSpace. setvalue writes into a
 * lazily created DTO and raises PropertyChanged only when the value really changes. CopyTo and
 * GetObject move objects into and out of that same ObjectSpace.
 */
using Torravio.Shared.Hubs;
using Torravio.Shared.WinERP;
using Torravio.WMS;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Torravio.Shared.Model
{
    public class AxDataObjectBase<DTO> : INotifyPropertyChanged, IAxObjectSpaceProvider, IAxDtoProvider where DTO : IAxDataObjectBase
    {
		public AxDataObjectBase() { }

		public T CopyTo<T, M>(T data, M model, int? id) where T : AxDataObjectBase<M> where M : IAxDataObjectBase
		{
			// A null model yields null data.
			if (model == null)
			{
				id = null;
				data = null;
			}
			else
            {
                // A model that already is a T is returned as is. Otherwise every writable public
                // property of M is copied by reflection into the supplied T, or into a newly
                // created one.
                if (model is T it)
                {
                    data = it;
                }
                else
                {
                    if (data == null)
                        data = Activator.CreateInstance<T>();

                    id = model.Oid;
                    PropertyInfo[] props2 = typeof(M).GetProperties().Where(x => x.CanWrite).ToArray();
                    for (int i = 0; i < props2.Length; i++)
                    {
                        PropertyInfo item2 = props2[i];
                        object value = item2.GetValue(model);
                        item2.SetValue(data, value);
                    }
                }
			}

            // The result is registered in ObjectSpace; if an object with the same oid is already
            // there, that existing one is kept.
            if (ObjectSpace != null)
            {
                if (data is IAxDataObject b)
                {
                    ObjectSpace.Add(b);
                }
            }

			return data;
		}

		/// <summary>
		/// Fills a null data only when ObjectSpace and key are both present. A miss creates a bare
		/// T carrying just the Oid, which is not added to ObjectSpace here.
		/// </summary>
		public T GetObject<T>(T data, int? key) where T : IAxDataObject
        {
            if (data == null && ObjectSpace != null && key != null)
            {
                data = ObjectSpace.Get<T>(key.Value);
                if (data == null)
                {
                    data = Activator.CreateInstance<T>();
                    data.Oid = key.Value;
                }
            }

            return data;
        }
        /// <summary>
        /// Returns null unless the instance also implements IAxDataObject.
        /// </summary>
        public override string ToString()
        {
			return (this as IAxDataObject)?.ThisString;
        }

        protected DTO _data { get; set; }
        public bool IsLoaded => _data != null;

        /// <summary>
        /// Returns default before any DTO exists. A related data object is replaced by
        /// ObjectSpace's instance, which is default when that oid is not registered.
        /// </summary>
        public T getvalue<T>(Func<DTO, T> getter)
        {
            if (_data == null)
                return default;

            var returnValue = getter(_data);
            // The lookup uses the oid of the returned object.
            if (returnValue is IAxDataObject related && ObjectSpace != null)
            {
                return ObjectSpace.Get<T>(related.Oid);
            }

            return returnValue;
        }

		public void setvalue<T, T2>(T value, T2 oldvalue, Action<DTO, T2> setter, [CallerMemberName] string propertyName = null)
		{
			if (_data == null)
				_data = Activator.CreateInstance<DTO>();

            if (this.ConvertObject<T, T2>(value, out T2 newValue))
            {
                // Skips the setter and the event when both values are null or equal. For example,
                // old null with new 5 goes ahead, while old 5 with new 5 returns early.
                if (oldvalue == null && newValue == null || (oldvalue != null && oldvalue.Equals(newValue)))
                {
                    return;
                }

                setter(_data, newValue);
                OnPropertyChanged(propertyName);
            }
		}

		public bool IsNew { get; set; }
		public AxObjectSpace? ObjectSpace { get; set; }

        public IAxDataObjectBase GetDto() { return _data; }

		public event PropertyChangedEventHandler? PropertyChanged;
		public void OnPropertyChanged([CallerMemberName] string? propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
