/*
 * Searches the tasks known to SupervisorCore for the given text and binds the results to the
 * control's grid. Each hit becomes a VysledekHledaniSkrzSystemem that shares this control's data
 * space, which is created on first access and disposed together with the control.
 */
using System.Collections.Generic;
using DevExpress.XtraEditors;
using Torravio.Framework;
using Alvilia.Aplikace;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;

namespace Alvilia.Win
{
    public partial class HledaniSkrzSystememControl : XtraUserControl
    {
        /// <summary>
        /// Created lazily by DataSpace. Dispose releases it and sets it to null, so a later access
        /// creates a fresh instance.
        /// </summary>
        private AXSpace _DataSpace;

        public HledaniSkrzSystememControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Datový prostor
        /// </summary>
        public AXSpace DataSpace
        {
            get
            {
                if (_DataSpace == null)
                {
                    _DataSpace = new Alvilia.Aplikace.DatovyProstor();
                }
                return _DataSpace;
            }
        }

        #region Methods

        /// <summary>
        /// Vyhledá dle zadaného textu
        /// </summary>
        /// <param name="text">Text k vyhledání</param>
        public void Vyhledej(string text)
        {
            // A new list on each call replaces the previous results rather than adding to them.
            List<VysledekHledaniSkrzSystemem> vysledky = new List<VysledekHledaniSkrzSystemem>();

            //úlohy       
            var tasks = SupervisorCore.GetTasks(text);

            // The loop casts each returned element to AXFormTask, so an element of any other type
            // throws InvalidCastException.
            foreach (AXFormTask task in tasks)
            {
                // The task name becomes the key that the result later passes to
                // SupervisorCore.GetTaskByName.
                vysledky.Add(new VysledekHledaniSkrzSystemem
                {
                    DataSpace = DataSpace,
                    Typ = task.GetType(),
                    Klic = task.Name,
                    Nazev = task.Caption
                });
            }

            gridControl1.DataSource = vysledky;
        }

        #endregion


    }

    
}
