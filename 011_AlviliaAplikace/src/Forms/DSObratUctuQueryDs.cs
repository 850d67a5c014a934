using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Dotazový zdroj dat nad obraty účtů (DS_ObratUctu) pro analýzu účetních obratů.
    /// </summary>
    public class DSObratUctuQueryDs : AXQuerableDataSource<DS_ObratUctu>
    {
        public DSObratUctuQueryDs(AXForm form, string name = null)
            : base(form, name)
        {
        }
    }
}
