/*
 * Provides a grid-cell button editor whose button opens the filter form, with this repository item
 * as the form's source object. The criteria live as text in the active editor. Reading them parses
 * that text, and writing stores the serialized criteria as the editor's edit value. The data type
 * and session the filter form works with come through ActiveEditorProvider, and only when that
 * provider is an AXGridView; otherwise both are null.
 */
using Torravio.Framework.Application;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Xpo;
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torravio.Framework;

namespace Torravio.Win.Controls
{
    class AXRepositoryFilterEditor : RepositoryItemButtonEdit, IAXCriteriaProvider, IAXCriteriaSessionProvider
    {
        /// <summary>
        /// Has to be set by the owner; while it is null, reading criteria gives null and writing is
        /// ignored.
        /// </summary>
        public IAXActiveEditorProvider ActiveEditorProvider;

        public AXRepositoryFilterEditor()
        {
            ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(AXRepositoryFilterEditor_ButtonClick);
        }

        void AXRepositoryFilterEditor_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // The using block disposes the form once the modal dialog closes.
            using (Torravio.Win.Forms.AXFilterForm f = new Torravio.Win.Forms.AXFilterForm())
            {
                f.SourceObject = this;
                f.ShowDialog();
            }
        }

        public DevExpress.Data.Filtering.CriteriaOperator GetCriteria()
        {
            return null;
        }

        #region IAXCriteriaProvider Members

        DevExpress.Data.Filtering.CriteriaOperator IAXCriteriaProvider.UserCriteria
        {
            get
            {
                if (ActiveEditorProvider != null && ActiveEditorProvider.ActiveEditor != null)
                {
                    return DevExpress.Data.Filtering.CriteriaOperator.Parse(ActiveEditorProvider.ActiveEditor.Text);
                }
                return null;
            }
            set
            {
                // A null value is skipped, so assigning null leaves the previous filter text in
                // the editor.
                if ((!object.Equals(value, null)) && ActiveEditorProvider != null && ActiveEditorProvider.ActiveEditor != null)
                {
                    ActiveEditorProvider.ActiveEditor.EditValue = DevExpress.Data.Filtering.CriteriaOperator.ToString(value);
                }
            }
        }


        public DevExpress.Data.Filtering.CriteriaOperator Criteria
        {
            get
            {
                return ((IAXCriteriaProvider)this).UserCriteria;
            }
            set
            {
                ((IAXCriteriaProvider)this).UserCriteria = value;
            }
        }

        /// <summary>
        /// Walks from the grid's focused column to its criteria column definition, then reads the
        /// field named by ClassInfoProviderFieldName from the current row object. For a column
        /// naming field X, the result is whatever System.Type is stored in X. Any missing step, or
        /// a value that is not a Type, gives null.
        /// </summary>
        public System.Type DataType
        {
            get 
            {
                AXGridView AXGridView = ActiveEditorProvider as AXGridView;
                
                if (AXGridView != null)
                {
                    AXGridColumn AXGridColumn = AXGridView.FocusedColumn as AXGridColumn;
                    if (AXGridColumn != null)
                    {
                        AXCriteriaColumn AXCriteriaColumn = AXGridColumn.AXColumn as AXCriteriaColumn;
                        if (AXCriteriaColumn != null)
                        {
                            AXDataObject AXDataObject = ActiveEditorProvider.GetCurrentDataObject() as AXDataObject;
                            if (AXDataObject != null)
                            {
                                System.Type ClassInfoProvider = AXDataObject.GetValue(AXCriteriaColumn.ClassInfoProviderFieldName) as System.Type;
                                if (ClassInfoProvider != null)
                                {
                                    return ClassInfoProvider;
                                }
                            }
                        }
                    }
                }
                return null; 
            }
        }

        /// <summary>
        /// The session comes from the data space of the viewer's form; any null link in that chain
        /// gives null.
        /// </summary>
        public Session CriteriaSession
        {
            get
            {
                AXGridView AXGridView = ActiveEditorProvider as AXGridView;
                if (AXGridView != null)
                {
                    return ((AXColumnsView)AXGridView.AXView)?.Viewer?.Form?.DataSpace?.Session;
                }
                
                return null;
            }
        }

        #endregion
    }
}
