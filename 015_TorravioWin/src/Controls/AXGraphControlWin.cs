/*
 * A chart control bound to an AXSimpleGraphControl model. The chart layout is kept in step with
 * the model's Layout XML both ways. It is loaded into the chart on Reset or a Layout change, and
 * saved back into the model just before the model serializes. Chart data comes either from the
 * pivot of a viewer control found through the parent layout's form container, or from the model's
 * own list data when it has no Pivot. Disposing the control detaches the model, which removes the
 * event handlers.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Controls;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace Torravio.Win.Controls
{
    public partial class AXGraphControlWin : XtraUserControl
    {
        public AXGraphControlWin()
        {
            InitializeComponent();
            this.chartControl1.MouseDown += new MouseEventHandler(chartControl1_MouseDown);
            // The pivot source is found through the parent, so binding is tried again each time
            // the control is moved to another parent.
            this.ParentChanged += AXGraphControlWin_ParentChanged;

            this.Disposed += AXGraphControlWin_Disposed;
            this.chartControl1.AnimationStartMode = DevExpress.XtraCharts.ChartAnimationMode.OnLoadAndDataChanges;
        }

        /// <summary>
        /// Assigning null runs the AXComponent setter, which removes the three handlers. After that
        /// the model's events no longer reach this control.
        /// </summary>
        private void AXGraphControlWin_Disposed(object sender, EventArgs e)
        {
            if (AXComponent != null)
            {
                AXComponent = null;
            }
        }

        private void AXGraphControlWin_ParentChanged(object sender, EventArgs e)
        {
            UpdateControl();
        }

        /// <summary>
        /// A right click opens the DevExpress chart designer as a modal dialog. Errors it raises
        /// are shown to the user and do not propagate.
        /// </summary>
        void chartControl1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                try
                {
                    new DevExpress.XtraCharts.Designer.ChartDesigner(this.chartControl1).ShowDialog();
                }
                catch (Exception exception)
                {
                    SupervisorCore.ShowException(exception);
                }
            }
        }

        AXSimpleGraphControl _AXGaugeControl;

        /// <summary>
        /// Assigning the same instance again does nothing. The old model's handlers are removed
        /// before the field changes. A new model is subscribed, then a synthetic Reset loads its
        /// layout and tries pivot binding, and finally SetValue binds its list data. That order
        /// lets the saved layout be in place before data arrives.
        /// </summary>
        public AXSimpleGraphControl AXComponent
        {
            get
            {
                return _AXGaugeControl;
            }
            set
            {
                if (_AXGaugeControl == value)
                    return;
                if (_AXGaugeControl != null)
                {
                    _AXGaugeControl.BeforeSerialization -= value_BeforeSerialization;
                    _AXGaugeControl.ObjectChanged -= value_DataPropertyChanged;
                    _AXGaugeControl.DataChanged -=value_DataChanged;

                }
                _AXGaugeControl = value;

                if (_AXGaugeControl != null)
                {
                    _AXGaugeControl.BeforeSerialization += new EventHandler(value_BeforeSerialization);
                    _AXGaugeControl.ObjectChanged += value_DataPropertyChanged;
                    _AXGaugeControl.DataChanged += value_DataChanged;

                    value_DataPropertyChanged(this, new IAXObjectChangedEventArgs(value, IAXObjectChangedReasonEnum.Reset));
                    this.SetValue();
                }
            }
        }



        /// <summary>
        /// Keeps the model's Layout current so the serialized model carries the chart as it looks
        /// at that moment.
        /// </summary>
        void value_BeforeSerialization(object sender, EventArgs e)
        {
            AXComponent.Layout = this.XmlLayout;
        }
        /// <summary>
        /// A Reset matches both checks, so it loads the layout and binds the pivot. A Layout change
        /// or a Pivot change runs only its own branch.
        /// </summary>
        void value_DataPropertyChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.IsResetOrPropertyName(new string[] { "Layout" }))
            {
                this.XmlLayout = AXComponent.Layout;
            }

            if (e.IsResetOrPropertyName(new string[] { "Pivot" }))
            {
                UpdateControl();
            }
        }

        /// <summary>
        /// Returns a pane container only when the direct parent is a LayoutKlasik. Otherwise
        /// FormContainer is null and pivot binding is skipped.
        /// </summary>
        public IAXPaneContainer PaneContainer
        {
            get
            {
                if (this.Parent is LayoutKlasik)
                {
                    return ((LayoutKlasik)this.Parent).PaneContainer;
                }
                return null;
            }
        }

        public IAXFormContainer FormContainer
        {
            get
            {
                if (PaneContainer != null)
                    return PaneContainer.FormContainer;
                return null;
            }
        }

        /// <summary>
        /// Binds the chart to the pivot only when every link resolves: a model, a Pivot, a form
        /// container, a model control that is an AXViewerControlWin, and that viewer's non-null
        /// Pivot. If any link is missing, the chart's current DataSource is left unchanged.
        /// </summary>
        private void UpdateControl()
        {
            if (this.AXComponent != null)
            {
                if (AXComponent.Pivot != null && FormContainer != null)
                {

                    var viewerControl = FormContainer.GetModelControl(AXComponent.Pivot);
                    if (viewerControl is AXViewerControlWin)
                    {
                        var grid = (AXViewerControlWin)viewerControl;
                        if (grid.Pivot != null)
                        {
                            try
                            {
                                this.chartControl1.DataSource = grid.Pivot;

                            }
                            catch (Exception e)
                            {
                                SupervisorCore.ShowException(e);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// The getter saves the chart to a memory stream and rewinds it. MoveToContent skips to the
        /// root element, which is then loaded.
        /// </summary>
        public System.Xml.Linq.XElement XmlLayout
        {
            get
            {
                using (var m = new MemoryStream())
                {
                    this.chartControl1.ResumeLayout(true);
                    this.chartControl1.SaveToStream(m);
                    m.Seek(0, System.IO.SeekOrigin.Begin);
                    var rdr = XmlReader.Create(m);
                    rdr.MoveToContent();
                    return System.Xml.Linq.XElement.Load(rdr);

                }
            }
            // A null value is ignored and the current layout stays. A failed load is shown to the
            // user. ResumeLayout sits outside the try, so the chart's layout is resumed on success
            // and failure alike.
            set
            {
                if (value != null)
                {
                    this.chartControl1.SuspendLayout();
                    try
                    {
                        using (var m = new MemoryStream())
                        {
                            value.Save(m);
                            m.Seek(0, System.IO.SeekOrigin.Begin);
                            this.chartControl1.LoadFromStream(m);

                        }
                    }
                    catch (Exception e) { SupervisorCore.ShowException(e); }
                    this.chartControl1.ResumeLayout(false);
                }
            }
        }

        private void value_DataChanged(object sender, EventArgs e)
        {
            SetValue();
        }

        /// <summary>
        /// When the model has a Pivot, the data source is left to UpdateControl. Otherwise data
        /// implementing IList is bound and the chart refreshed, while any other value clears the
        /// source. For example, an array or List&lt;T&gt; is bound, but a plain IEnumerable such as
        /// a lazy query result leaves the chart empty.
        /// </summary>
        private void SetValue()
        {
            if (AXComponent.Pivot == null) //grid wwill handle
            {
                if (AXComponent != null && AXComponent.Data is System.Collections.IList)
                {
                    try
                    {
                        this.chartControl1.DataSource = this.AXComponent.Data;
                        this.chartControl1.Refresh();
                    }
                    catch (Exception e)
                    {
                        SupervisorCore.ShowException(e);
                    }
                }
                else
                {
                    this.chartControl1.DataSource = null;

                }
            }

        }
    }
}
