using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Karta obchodní zakázky.
    /// </summary>
    public class KartaZakazkyForm : FormZakazka<ObchodniZakazka>
    {
        #region Konstruktory
        /// <summary>
        /// Vytvoří novou instanci. Tento konstruktor je povinný, 
        /// jelikož je používán pro načítání z formulářové sestavy
        /// a dynamickými tisky.
        /// </summary>
        /// <param name="task">Úloha vyvolávající  formulář formuláře</param>
        public KartaZakazkyForm(AXFormTask task = null)
            : base(task)
        {

        }
        #endregion

    }
}
