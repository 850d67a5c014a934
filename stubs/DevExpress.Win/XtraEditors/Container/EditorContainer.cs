// Stand-in for DevExpress.XtraEditors.Container.EditorContainer (DevExpress isn't served): a control that
// keeps the repository items its cells edit with (the grid derives from it).
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Container
{
    public class EditorContainer : UserControl
    {
        public Repository.RepositoryItemCollection RepositoryItems { get; } = new Repository.RepositoryItemCollection();

        public new int DeviceDpi => ScreenDpi.Value;
    }
}
