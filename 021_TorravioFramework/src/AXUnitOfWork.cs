using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Torravio.Framework
{
    public class AXUnitOfWork : UnitOfWork, IAXDataSpaceProvider
    {
        public AXUnitOfWork() : base() { Init(); }

        //
        // Summary:
        //     Initializes a new instance of the AXUnitOfWork class and specifies a container
        //     for its components.
        //
        // Parameters:
        //   container:
        //     An System.ComponentModel.IContainer that represents the container for the System.ComponentModel.Component.
        public AXUnitOfWork(IContainer container) : base(container) { Init(); }

        //
        // Summary:
        //     Initializes a new instance of the AXUnitOfWork class using the default object
        //     layer built according to the values of the specified dictionary.
        //
        // Parameters:
        //   dictionary:
        //     An XPO metadata dictionary that stores information about persistent objects.
        public AXUnitOfWork(XPDictionary dictionary) : base(dictionary) { Init(); }

        //
        // Summary:
        //     Initializes a new instance of the AXUnitOfWork class that uses the specified
        //     data layer.
        //
        // Parameters:
        //   layer:
        //     An DevExpress.Xpo.IDataLayer that implements the data layer.
        //
        //   disposeOnDisconnect:
        //     A params array of System.IDisposable descendants. These objects will be disposed
        //     on disconnect.
        public AXUnitOfWork(IDataLayer layer, params IDisposable[] disposeOnDisconnect) : base(layer, disposeOnDisconnect) { Init(); }

        //
        // Summary:
        //     Initializes a new instance of the AXUnitOfWork class using the specified object
        //     layer.
        //
        // Parameters:
        //   layer:
        //     An object layer.
        //
        //   disposeOnDisconnect:
        //     A params array of System.IDisposable descendants. These objects will be disposed
        //     on disconnect.
        public AXUnitOfWork(IObjectLayer layer, params IDisposable[] disposeOnDisconnect) : base(layer, disposeOnDisconnect) { Init(); }


        private void Init()
        {

        }
        public AXSpace Space { get; set; }

        /// <summary>
        /// On an update of an AXDataObject, the column list shrinks to the changed persistent
        /// members plus the key, ObjectType, GCRecord and OptimisticLockField. Inserts and other
        /// object types keep the base list unchanged.
        /// </summary>
        protected override MemberInfoCollection GetPropertiesListForUpdateInsert(object theObject, bool isUpdate, bool addDelayedReference)
        {
            MemberInfoCollection mc1 = base.GetPropertiesListForUpdateInsert(theObject, isUpdate, addDelayedReference);

            if (isUpdate && theObject is AXDataObject)
            {
                var obj = (AXDataObject)theObject;
                List<XPMemberInfo> changedMembers = new List<XPMemberInfo>();
                foreach (var val in obj.Values)
                {
                    // Null entries and unchanged values are skipped. Names with no member or a
                    // non-persistent member have no column, so they are ignored.
                    if (val != null && val.IsChanged)
                    {
                        var info = obj.ClassInfo.FindMember(val.PropertyName);
                        if (info != null && info.IsPersistent)
                            changedMembers.Add(info);
                    }
                }
                // Iterates over a copy, because removing from mc1 while enumerating it directly
                // would throw.
                foreach (XPMemberInfo mi in mc1.ToList())
                {
                    // Members are matched by Name, not by reference. The type, deletion and lock
                    // fields stay even when unchanged. If nothing changed, only the key and these
                    // fields remain.
                    if (changedMembers.Count(x => x.Name == mi.Name) == 0 && !mi.Name.IsAnyOf("ObjectType", "GCRecord", "OptimisticLockField") && !mi.IsKey)
                        mc1.Remove(mi);
                }

                // Changed members the base list lacks are appended. The name check prevents a
                // duplicate column.
                foreach (XPMemberInfo info in changedMembers)
                {
                    if (mc1.Count(x => x.Name == info.Name) == 0)
                        mc1.Add(info);
                }
                return mc1;
            }

            return mc1;
        }
    }
}
