using DevExpress.XtraEditors;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// Something that hosts in-place editors (a grid view, a lookup edit, the filter control): repository
    /// items ask it for the editor open now and for the data object being edited. Written from its
    /// implementors and callers.
    /// </summary>
    public interface IAXActiveEditorProvider
    {
        BaseEdit ActiveEditor { get; }

        object GetCurrentDataObject();
    }
}
