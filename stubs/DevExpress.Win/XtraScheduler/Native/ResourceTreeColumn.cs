// Stand-in for DevExpress.XtraScheduler.Native.ResourceTreeColumn and ResourceTreeData (DevExpress isn't served): a column
// of a resources tree, and the row it shows for a resource.
namespace DevExpress.XtraScheduler.Native
{
    public class ResourceTreeColumn : XtraTreeList.Columns.TreeListColumn
    {
    }

    /// <summary>A row of the resources tree: the resource, with its id and parent's id as the tree's keys.</summary>
    public class ResourceTreeData
    {
        public ResourceTreeData(Resource resource) { Resource = resource; }

        public Resource Resource { get; }

        public object Id => Resource.Id;

        public object ParentId => Resource.ParentId;

        public string Caption => Resource.Caption;
    }
}
