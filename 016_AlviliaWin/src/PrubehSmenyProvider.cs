/*
 * Adapts a delegate to IPrubehSmenyProvider: data comes from Func, and callers raise the change
 * event through TriggerPrubehDochazkyDataChanged.
 */
namespace Alvilia.Win;

public class PrubehSmenyProvider : IPrubehSmenyProvider
{
    public event EventHandler? PrubehDochazkyDataChanged;

    public void TriggerPrubehDochazkyDataChanged()
    {
        this.PrubehDochazkyDataChanged?.Invoke(this, new EventArgs());
    }

    public Func<(double fond, TimeSpan vykazano, TimeSpan prace)?> Func { get; set; }

    public (double fond, TimeSpan vykazano, TimeSpan prace)? GetPrubehDochazkyData()
    {
        // Func must be set first, because invoking a null delegate throws NullReferenceException.
        return this.Func.Invoke();
    }
}
