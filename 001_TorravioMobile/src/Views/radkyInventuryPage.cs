using Alvilia.Aplikace;

namespace Torravio.Mobile.Views
{
    /// <summary>
    /// The lines of the user's stock-taking (the shell's "radkyINV" route).
    /// </summary>
    public class radkyInventuryPage : ListPage
    {
        protected override void CreateViewmodel(string filtertext)
        {
            CreateViewmodel<RadekInventuryZasobUzivatele>(filtertext).CreateItems(x => new { x.Oid, Text = x.ThisString }, x => x.Oid);
        }
    }
}
