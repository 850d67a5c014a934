// Stand-in for DevExpress.XtraEditors.Repository.RepositoryItemCollection (DevExpress isn't served): the
// repository items an editor container keeps.
using System.Collections.ObjectModel;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemCollection : Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items)
        {
            foreach (var item in items) Add(item);
        }
    }
}
