/*
 * Registers the asset inventory report as a task captioned "Soupis majetku", and GetFormInternal
 * creates a new FormSestavaSoupisMajetku each time it is called.
 */
using Torravio.Framework.Application;
using Torravio.Model;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Core;
using Torravio.Framework.Core;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaSoupisMajetku : Uloha
    {
        #region Constructors

        public SestavaSoupisMajetku()
        {
            Caption = "Soupis majetku";
        }

        #endregion

        #region Methods

        protected override object GetFormInternal()
        {
            return new FormSestavaSoupisMajetku();
        }

        #endregion
    }
}
