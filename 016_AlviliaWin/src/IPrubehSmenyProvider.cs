using System;

namespace Alvilia.Win
{
    /// <summary>Gives the shift-progress gauge its figures (fund, reported and worked time) and tells it when they change.</summary>
    public interface IPrubehSmenyProvider
    {
        event EventHandler PrubehDochazkyDataChanged;

        (double fond, TimeSpan vykazano, TimeSpan prace)? GetPrubehDochazkyData();
    }
}
