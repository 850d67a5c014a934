/*
 * Base user control for views driven by an AXDataComponent that is an AXControl. Assigning
 * AXComponent moves the ObjectChanged and DataChanged subscriptions to the new component and calls
 * the BeforeComponentSet and AfterComponentSet hooks. DataChanged and AfterShown both lead to the
 * virtual SetData, which subclasses override to render the data. ReadOnly changes reach subclasses
 * through OnReadOnlyChanged. BeginDataUpdate and EndDataUpdate suspend and resume layout, so they
 * must be called in pairs.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Controls;
using Torravio.Win.Interfaces;
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace Torravio.Win
{
    public partial class AXControlControl : XtraUserControl, IAXControl, IAXReadOnly
    {
        bool _ReadOnly;
        public AXControlControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Suspends layout until a matching EndDataUpdate resumes it.
        /// </summary>
        public void BeginDataUpdate()
        {
            this.SuspendLayout();
        }
         public void EndDataUpdate()
        {
            this.ResumeLayout();

        }
        /// <summary>
        /// OnReadOnlyChanged runs only when the value actually changes.
        /// </summary>
        public bool ReadOnly
        {
            get { return this._ReadOnly; }
            set
            {
                if (_ReadOnly == value)
                    return;
                _ReadOnly = value;
                OnReadOnlyChanged(value);
            }
        }
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
        }
        public AXLayoutItemControl LayoutItem { get; set; }
        protected virtual void OnReadOnlyChanged(bool value)
        {

        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public AXDataComponent AXComponent
        {
            get { return this._AXComponent; }
            // Only AXControl components get hooks and subscriptions; other AXDataComponent values
            // are stored without them. The old component is unhooked before the field changes.
            // SetData runs at once if the new component already holds data.
            set
            {
                if (_AXComponent == value)
                    return;
                if (_AXComponent is AXControl)
                {
                    BeforeComponentSet((AXControl)_AXComponent);
                    ((AXComponent)_AXComponent).ObjectChanged -= _AXComponent_ObjectChanged;
                    _AXComponent.DataChanged -= _AXComponent_DataChanged;
                }
                this._AXComponent = value;
                if (_AXComponent is AXControl)
                {
                    AfterComponentSet((AXControl)value);
                    ((AXComponent)_AXComponent).ObjectChanged += _AXComponent_ObjectChanged;
                    _AXComponent.DataChanged += _AXComponent_DataChanged;
                    if (_AXComponent.Data != null)
                        SetData();
                }
            }
        }

       

        private void _AXComponent_DataChanged(object? sender, EventArgs e)
        {            
            SetData();
        }
        /// <summary>
        /// Called on each DataChanged, when a component that holds data is assigned, and from
        /// AfterShown; the base implementation does nothing.
        /// </summary>
        protected virtual void SetData()
        {

        }

        /// <summary>
        /// Null when no component is set or when it is not an AXControl.
        /// </summary>
        public AXControl Control { 
            get {
                if (AXComponent is AXControl)
                    return (AXControl)AXComponent;
                return null;
            } 
        }
        private void _AXComponent_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (sender is AXControl)
            {
                this.OnComponentChanged((AXControl)sender, e);
            }
        }

        protected virtual void OnComponentChanged(AXControl sender, IAXObjectChangedEventArgs e)
        {
        }

        protected virtual void BeforeComponentSet(AXControl oldComponent)
        {
        }

        protected virtual void AfterComponentSet(AXControl newcomponent)
        {
        }

        /// <summary>
        /// AXComponent must be set before this runs, because its Data is read without a null check.
        /// </summary>
        public virtual void AfterShown()
        {
            this.IsShown = true;
            if (AXComponent.Data != null)
                SetData();
        }

        public bool IsShown { get; set; }

        AXDataComponent _AXComponent;

        /// <summary>
        /// Assigning null through the AXComponent setter runs BeforeComponentSet and removes this
        /// control's handlers from the component. LayoutItem is disposed along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                AXComponent = null;
                if (_AXComponent != null)
                {
                    _AXComponent.Dispose();
                    _AXComponent = null;
                }
                if (LayoutItem != null)
                {
                    LayoutItem.Dispose();
                    LayoutItem = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
