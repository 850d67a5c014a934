namespace Torravio.Win.Interfaces
{
    /// <summary>
    /// An editor whose read-only state the layout sets from the field's right and the site's mode
    /// (AXLayoutItemControl.UpdateReadOnly). Written from its implementors and callers.
    /// </summary>
    public interface IAXReadOnly
    {
        bool ReadOnly { get; set; }
    }
}
