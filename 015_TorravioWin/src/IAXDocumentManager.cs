using Torravio.Framework;

namespace Torravio.Win
{
    /// <summary>A window that keeps several framework forms as documents. Written from its implementors and callers.</summary>
    public interface IAXDocumentManager
    {
        void AddForm(AXForm form);

        void RemoveForm(AXForm form);
    }
}
