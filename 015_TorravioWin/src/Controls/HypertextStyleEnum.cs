namespace Torravio.Win.Controls
{
    /// <summary>
    /// When a grid column's values show as links (AXGridView.GetHypertextStyle): never, only while the
    /// modifier key is held (editable views), or always (read-only views).
    /// </summary>
    public enum HypertextStyleEnum
    {
        Nothing,
        WithControl,
        Always,
    }
}
