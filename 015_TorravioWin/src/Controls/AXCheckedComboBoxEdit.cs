/*
 * Puts a checked combo box on top of AXRepositoryItemCheckedComboBoxEdit and serves as that item's
 * active editor provider. Assigning AXComponent hands the component to the repository item as its
 * lookup provider. It also subscribes to the component's data-change events, which rebuild the
 * list and redisplay the text. On validation the checked items are written back through the
 * repository item before base validation runs. The current data object is the component's data
 * source data when there is a source, otherwise the component's own data.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
    class AXCheckedComboBoxEdit : CheckedComboBoxEdit, Torravio.Win.Interfaces.IAXReadOnly, IAXActiveEditorProvider
    {
        static AXCheckedComboBoxEdit()
        {
            AXRepositoryItemCheckedComboBoxEdit.Register();            
        }
        public AXCheckedComboBoxEdit()
            : base()
        {
            
        }

        public override string EditorTypeName
        {
            get
            {
                return AXRepositoryItemCheckedComboBoxEdit.CustomEditName;
            }
        }

        /// <summary>
        /// Each read points the repository item's EditorProvider back at this editor, so the item's
        /// lookups, text updates and commits act on this control and its current data object.
        /// </summary>
        new public AXRepositoryItemCheckedComboBoxEdit Properties
        {
            get
            {
                AXRepositoryItemCheckedComboBoxEdit PropertiesObj = base.Properties as AXRepositoryItemCheckedComboBoxEdit;
                PropertiesObj.EditorProvider = this;
                return PropertiesObj;
            }
        }

        private AXCheckedLookUpControl _AXComponent;

        /// <summary>
        /// Setting the lookup provider makes the repository item rebuild its list when the provider
        /// changes. The DataSource event is subscribed only if the component already has a data
        /// source when it is assigned.
        /// </summary>
        public AXCheckedLookUpControl AXComponent
        {
            get
            {
                return _AXComponent;
            }
            set
            {
                _AXComponent = value;
                this.Properties.LookupInfoProvider = AXComponent;

                if (_AXComponent != null)
                {
                    _AXComponent.DataChanged += _AXComponent_DataChanged;
                    if (_AXComponent.DataSource != null)
                    {
                        _AXComponent.DataSource.DataChanged += DataSource_DataChanged;
                    }
                }
            }
        }

        /// <summary>
        /// A change in the data source rebuilds the list; UpdateControl also refreshes the
        /// displayed text when both providers are set.
        /// </summary>
        void DataSource_DataChanged(object sender, EventArgs e)
        {
            this.Properties.UpdateControl();
        }

        /// <summary>
        /// Rebuilds the items, then redisplays the bound value as text.
        /// </summary>
        void _AXComponent_DataChanged(object sender, EventArgs e)
        {
            this.Properties.UpdateControl();
            this.Properties.SetDataSource();
        }

        /// <summary>
        /// Commits the checked items to the current data object before base validation runs, so
        /// leaving the control stores the selection even without pressing OK.
        /// </summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            Properties.OnOKButtonClick();
            base.OnValidating(e);
        }

        public BaseEdit ActiveEditor
        {
            get { return this; }
        }

        /// <summary>
        /// Null when no component is attached.
        /// </summary>
        public object GetCurrentDataObject()
        {
            if (AXComponent != null)
            {
                if (AXComponent.DataSource != null)
                {
                    return AXComponent.DataSource.Data;
                }
                else
                {
                    return AXComponent.Data;
                }
            }

            return null;
        }

        /// <summary>
        /// Always throws; through this control the current data object can only be read.
        /// </summary>
        public void SetCurrentDataObject(object value)
        {
            throw new NotSupportedException();
        }

        bool Torravio.Win.Interfaces.IAXReadOnly.ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
            }
        }
    }
}
