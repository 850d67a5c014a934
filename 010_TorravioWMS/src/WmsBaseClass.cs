/*
 * Base for the WMS data objects: it raises PropertyChanged for bound views, holds the object store
 * that related objects are resolved from by key, and keeps a LastUpdated time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Torravio.WMS
{
    public class WmsBaseClass : INotifyPropertyChanged
    {
        public IWmsObjectStore? ObjectStore { get; set; }

        public event PropertyChangedEventHandler? PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Looks up the object of type T with the given id in ObjectStore. With no store attached
        /// it throws KeyNotFoundException, so a store must be set before any property that calls
        /// this is read.
        /// </summary>
        protected T? getvalue<T>(int? id, [CallerMemberName] string? propertyName = null) where T : IwmsBaseClass
        {
            if (ObjectStore != null)
            {
                var result = ObjectStore.GetObjectByKey<T>(id);
                
                return result;
            }
            else
                throw new KeyNotFoundException();
        }
        
        public DateTime LastUpdated { get; set; }
    }
}
