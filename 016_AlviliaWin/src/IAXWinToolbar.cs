namespace Alvilia.Win
{
    /// <summary>A toolbar that shows a form's toolbar menu (a bar, a ribbon page).</summary>
    public interface IAXWinToolbar
    {
    }

    /// <summary>A bar item that shows an item of a form's menu.</summary>
    public interface IAXBarItem
    {
    }
}
