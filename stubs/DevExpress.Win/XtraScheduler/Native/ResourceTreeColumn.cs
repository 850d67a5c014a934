// Stand-in for DevExpress.XtraScheduler.Native.ResourceTreeColumn and ResourceTreeData (DevExpress isn't served): a column
// of a resources tree, and the row it shows for a resource.
using System;
using System.ComponentModel;
using System.Linq;

namespace DevExpress.XtraScheduler.Native
{
    public class ResourceTreeColumn : XtraTreeList.Columns.TreeListColumn
    {
    }

    /// <summary>
    /// A row of the resources tree: the resource, with its id and parent's id as the tree's keys; a column
    /// may also name a field of the row the resource was read from (its storage's data source).
    /// </summary>
    public class ResourceTreeData : ICustomTypeDescriptor
    {
        public ResourceTreeData(Resource resource) { Resource = resource; }

        public Resource Resource { get; }

        public object Id => Resource.Id;

        public object ParentId => Resource.ParentId;

        public string Caption => Resource.Caption;

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var own = TypeDescriptor.GetProperties(this, attributes, true).Cast<PropertyDescriptor>().ToList();
            var source = Resource.GetSourceObject(null);
            if (source != null)
                foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(source, attributes))
                    if (own.All(o => o.Name != p.Name))
                        own.Add(new SourceProperty(p));
            return new PropertyDescriptorCollection(own.ToArray());
        }

        public PropertyDescriptorCollection GetProperties() => GetProperties(null);
        public AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes(this, true);
        public string GetClassName() => TypeDescriptor.GetClassName(this, true);
        public string GetComponentName() => TypeDescriptor.GetComponentName(this, true);
        public TypeConverter GetConverter() => TypeDescriptor.GetConverter(this, true);
        public EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
        public PropertyDescriptor GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(this, true);
        public object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
        public EventDescriptorCollection GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
        public EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents(this, true);
        public object GetPropertyOwner(PropertyDescriptor pd) => pd is SourceProperty ? Resource.GetSourceObject(null) : this;

        /// <summary>A field of the resource's source row, read through the tree row.</summary>
        private sealed class SourceProperty : PropertyDescriptor
        {
            private readonly PropertyDescriptor inner;
            public SourceProperty(PropertyDescriptor inner) : base(inner) { this.inner = inner; }
            public override Type ComponentType => typeof(ResourceTreeData);
            public override bool IsReadOnly => true;
            public override Type PropertyType => inner.PropertyType;
            public override bool CanResetValue(object component) => false;
            public override object GetValue(object component) => inner.GetValue(((ResourceTreeData)component).Resource.GetSourceObject(null));
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { }
            public override bool ShouldSerializeValue(object component) => false;
        }
    }
}
