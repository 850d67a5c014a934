using Torravio.Framework;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Core.Kalkulace;

namespace Alvilia.Aplikace
{

    public class CiselnikStromovychMenu : Uloha
    {
        #region Protected Methods

        /// <summary>
        /// Opens the generic list form for Menu records, passing null to its constructor.
        /// </summary>
        protected override object GetFormInternal() =>
            new Forms.FormCiselnik<Menu>(null);

        #endregion
    }
}
