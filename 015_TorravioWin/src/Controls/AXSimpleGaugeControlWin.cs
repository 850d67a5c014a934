/*
 * Hosts a DevExpress circular gauge and binds it to a framework AXSimpleGaugeControl. Assigning
 * AXComponent moves the event subscriptions to the new component, then applies its range and its
 * current value. ObjectChanged re-applies the range and caption colour, and DataChanged pushes a
 * numeric Data value onto the needle's scale. A right-click menu item or a double-click opens the
 * DevExpress style manager on the gauge. Dispose clears AXComponent so that the component's events
 * stop calling into a disposed control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Torravio.Framework;
using DevExpress.XtraGauges.Win.Gauges.Circular;
using DevExpress.XtraGauges.Core.Base;
using DevExpress.XtraGauges.Core.Model;
using DevExpress.XtraGauges.Win.Gauges.Linear;
using DevExpress.XtraGauges.Win;
using DevExpress.XtraGauges.Base;
using DevExpress.XtraGauges.Core.Drawing;

namespace Torravio.Win.Controls
{
    public class AXSimpleGaugeControlWin : DevExpress.XtraEditors.XtraUserControl
    {
        public AXSimpleGaugeControlWin()
        {
            InitializeComponent();
            gaugeControl1.MouseDown += new MouseEventHandler(gaugeControl1_MouseDown);
            gaugeControl1.DoubleClick += new EventHandler(gaugeControl1_DoubleClick);
            // Lets the host's background show around the gauge.
            gaugeControl1.BackColor = Color.Transparent;
        }

        void gaugeControl1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A new popup with a single item is built on every right click; choosing the item
                // opens the same style manager as a double-click.
                var popup = new DevExpress.XtraBars.PopupMenu();
                var stylebutton = new DevExpress.XtraBars.BarButtonItem();
                stylebutton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(stylebutton_ItemClick);
                popup.AddItem(stylebutton);
                popup.ShowPopup(gaugeControl1.PointToScreen(e.Location));

            }
        }

        void stylebutton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DevExpress.XtraGauges.Core.StyleManager.Show(gaugeControl1);
        }

        void gaugeControl1_DoubleClick(object sender, EventArgs e)
        {
            DevExpress.XtraGauges.Core.StyleManager.Show(gaugeControl1);
        }
        Torravio.Framework.Application.AXSimpleGaugeControl _AXGaugeControl;
        public Torravio.Framework.Application.AXSimpleGaugeControl AXComponent
        {
            get
            {
                return _AXGaugeControl;
            }
            set
            {
                // Re-assigning the same instance does nothing, which avoids subscribing the
                // handlers twice.
                if (_AXGaugeControl != value)
                {
                    if (_AXGaugeControl != null)
                    {
                        // Detaches from the old component before switching, so the old component
                        // stops driving this control.
                        _AXGaugeControl.ObjectChanged -= new Framework.IAXObjectChangedHandler(value_ObjectChanged);
                        _AXGaugeControl.DataChanged -= new EventHandler(value_DataChanged);
                    }
                    _AXGaugeControl = value;
                    if (value != null)
                    {
                        value.ObjectChanged += new Framework.IAXObjectChangedHandler(value_ObjectChanged);
                        value.DataChanged += new EventHandler(value_DataChanged);
                    }

                    // The range is set first so that the value in SetValue lands on a scale with
                    // the new minimum and maximum.
                    UpdateControl();
                    SetValue();
                }
            }
        }

        void value_DataPropertyChanged(object sender, Framework.IAXObjectChangedEventArgs e)
        {
            UpdateControl();
        }

        void value_DataChanged(object sender, EventArgs e)
        {
            SetValue();
        }

        /// <summary>
        /// Does nothing after disposal or when there is no data. Only numeric Data is applied: an
        /// int 42 becomes 42f on Scales[0] of every linear or circular gauge, while a string "42"
        /// is ignored.
        /// </summary>
        private void SetValue()
        {
            if (!IsDisposed && AXComponent != null && AXComponent.Data != null)
            {
                if (AXComponent.Data.GetType().IsNumeric())
                {
                    foreach (var item in gaugeControl1.Gauges)
                    {
                        if (item is LinearGauge)
                        {
                            ((LinearGauge)item).Scales[0].Value = Convert.ToSingle(AXComponent.Data);
                        }
                        if (item is CircularGauge)
                        {
                            ((CircularGauge)item).Scales[0].Value = Convert.ToSingle(AXComponent.Data);
                        }
                    }
                }
            }
        }


        void value_ObjectChanged(object sender, Framework.IAXObjectChangedEventArgs e)
        {

            UpdateControl();
        }

        /// <summary>
        /// Copies Minimum and Maximum, cast to float, onto each gauge's first scale. The caption
        /// colour is applied only to circular gauges and only when it is not Color.Empty; otherwise
        /// the previous tick text brush stays.
        /// </summary>
        private void UpdateControl()
        {


            if (_AXGaugeControl != null)
            {
                foreach (var item in gaugeControl1.Gauges)
                {
                    if (item is LinearGauge)
                    {
                        ((LinearGauge)item).Scales[0].MinValue = (float)_AXGaugeControl.Minimum;
                        ((LinearGauge)item).Scales[0].MaxValue = (float)_AXGaugeControl.Maximum;
                    }
                    if (item is CircularGauge)
                    {
                        ((CircularGauge)item).Scales[0].MinValue = (float)_AXGaugeControl.Minimum;
                        ((CircularGauge)item).Scales[0].MaxValue = (float)_AXGaugeControl.Maximum;
                        if (_AXGaugeControl.CaptionColor != Color.Empty)
                        {
                            ((CircularGauge)item).Scales[0].AppearanceTickmarkText.TextBrush = new SolidBrushObject(_AXGaugeControl.CaptionColor);
                        }
                    }

                }


            }
        }

        /// <summary>
        /// Setting AXComponent to null runs the setter's unsubscribe path; its trailing
        /// UpdateControl and SetValue calls then do nothing because the component is null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (AXComponent != null))
            {
                AXComponent = null;
            }
            if (components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        private DevExpress.XtraGauges.Win.GaugeControl gaugeControl1;
        private DevExpress.XtraGauges.Win.Gauges.Circular.CircularGauge circularGauge1;
        private DevExpress.XtraGauges.Win.Gauges.Circular.ArcScaleBackgroundLayerComponent arcScaleBackgroundLayerComponent1;
        private DevExpress.XtraGauges.Win.Gauges.Circular.ArcScaleComponent arcScaleComponent1;
        private DevExpress.XtraGauges.Win.Gauges.Circular.ArcScaleNeedleComponent arcScaleNeedleComponent1;

        /// <summary>
        /// Builds one circular gauge with one arc scale from 0 to 100 that starts at value 50. The
        /// scale has green, yellow and red bands covering 0–33, 33–66 and 66–100, and a needle. Its
        /// angles run from -240 to 60, a 300-degree sweep. UpdateControl later overwrites the
        /// range.
        /// </summary>
        private void InitializeComponent()
        {
            var rangedef00 = new DevExpress.XtraGauges.Core.Model.ArcScaleRange();
            var rangedef10 = new DevExpress.XtraGauges.Core.Model.ArcScaleRange();
            var rangedef20 = new DevExpress.XtraGauges.Core.Model.ArcScaleRange();

            this.gaugeControl1 = new DevExpress.XtraGauges.Win.GaugeControl();
            this.circularGauge1 = new DevExpress.XtraGauges.Win.Gauges.Circular.CircularGauge();
            this.arcScaleBackgroundLayerComponent1 = new DevExpress.XtraGauges.Win.Gauges.Circular.ArcScaleBackgroundLayerComponent();
            this.arcScaleComponent1 = new DevExpress.XtraGauges.Win.Gauges.Circular.ArcScaleComponent();
            this.arcScaleNeedleComponent1 = new DevExpress.XtraGauges.Win.Gauges.Circular.ArcScaleNeedleComponent();

            ((System.ComponentModel.ISupportInitialize)(this.circularGauge1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.arcScaleBackgroundLayerComponent1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.arcScaleComponent1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.arcScaleNeedleComponent1)).BeginInit();

            this.SuspendLayout();


            this.gaugeControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.gaugeControl1.Dock = DockStyle.Fill;
            this.gaugeControl1.Gauges.AddRange(new DevExpress.XtraGauges.Base.IGauge[] {
                this.circularGauge1
            });


            this.gaugeControl1.Location = new System.Drawing.Point(0, 0);
            this.gaugeControl1.Name = "gaugeControl1";
            this.gaugeControl1.Size = new System.Drawing.Size(296, 125);
            this.gaugeControl1.TabIndex = 0;

            this.circularGauge1.AutoSize = DevExpress.Utils.DefaultBoolean.False;
            this.circularGauge1.BackgroundLayers.AddRange(new DevExpress.XtraGauges.Win.Gauges.Circular.ArcScaleBackgroundLayerComponent[] {
                this.arcScaleBackgroundLayerComponent1
            });
            this.circularGauge1.Bounds = new System.Drawing.Rectangle(6, 6, 284, 113);
            this.circularGauge1.Name = "circularGauge1";
            this.circularGauge1.Needles.AddRange(new DevExpress.XtraGauges.Win.Gauges.Circular.ArcScaleNeedleComponent[] {
                this.arcScaleNeedleComponent1
            });
            this.circularGauge1.Scales.AddRange(new DevExpress.XtraGauges.Win.Gauges.Circular.ArcScaleComponent[] {
                this.arcScaleComponent1});

            this.arcScaleBackgroundLayerComponent1.ArcScale = this.arcScaleComponent1;
            this.arcScaleBackgroundLayerComponent1.Name = "bg";
            this.arcScaleBackgroundLayerComponent1.ShapeType = (DevExpress.XtraGauges.Core.Model.BackgroundLayerShapeType)56;
            this.arcScaleBackgroundLayerComponent1.Size = new System.Drawing.SizeF(200F, 200F);
            this.arcScaleBackgroundLayerComponent1.ZOrder = 1000;

            this.arcScaleComponent1.AppearanceTickmarkText.Font = new System.Drawing.Font("Tahoma", 10F);
            this.arcScaleComponent1.Center = new DevExpress.XtraGauges.Core.Base.PointF2D(125F, 125F);
            this.arcScaleComponent1.EndAngle = 60F;
            this.arcScaleComponent1.MajorTickmark.AllowTickOverlap = true;
            this.arcScaleComponent1.MajorTickmark.FormatString = "{0:F0}";
            this.arcScaleComponent1.MajorTickmark.ShapeOffset = -2F;
            this.arcScaleComponent1.MajorTickmark.ShapeType = (DevExpress.XtraGauges.Core.Model.TickmarkShapeType)89;
            this.arcScaleComponent1.MajorTickmark.TextOffset = 18F;
            this.arcScaleComponent1.MajorTickmark.TextOrientation = (DevExpress.XtraGauges.Core.Model.LabelOrientation)3;
            this.arcScaleComponent1.MaxValue = 100F;
            this.arcScaleComponent1.MinorTickCount = 4;
            this.arcScaleComponent1.MinorTickmark.ShapeOffset = 4F;
            this.arcScaleComponent1.MinorTickmark.ShapeType = (DevExpress.XtraGauges.Core.Model.TickmarkShapeType)89;
            this.arcScaleComponent1.MinorTickmark.ShowTick = false;
            this.arcScaleComponent1.Name = "scale1";

            rangedef00.AppearanceRange.ContentBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:#9BBB59");
            rangedef00.EndThickness = 22F;
            rangedef00.EndValue = 33F;
            rangedef00.Name = "Range0";
            rangedef00.ShapeOffset = -4F;
            rangedef00.StartThickness = 22F;
            rangedef10.AppearanceRange.ContentBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:#F4F56B");
            rangedef10.EndThickness = 22F;
            rangedef10.EndValue = 66F;
            rangedef10.Name = "Range1";
            rangedef10.ShapeOffset = -4F;
            rangedef10.StartThickness = 22F;
            rangedef10.StartValue = 33F;

            rangedef20.AppearanceRange.ContentBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:#E73141");
            rangedef20.EndThickness = 22F;
            rangedef20.EndValue = 100F;
            rangedef20.Name = "Range2";
            rangedef20.ShapeOffset = -4F;
            rangedef20.StartThickness = 22F;
            rangedef20.StartValue = 66F;


            this.arcScaleComponent1.Ranges.AddRange(new DevExpress.XtraGauges.Core.Model.IRange[] {
                rangedef00,
                rangedef10,
                rangedef20});
            this.arcScaleComponent1.StartAngle = -240F;
            this.arcScaleComponent1.Value = 50F;

            this.arcScaleNeedleComponent1.ArcScale = this.arcScaleComponent1;
            this.arcScaleNeedleComponent1.EndOffset = 8F;
            this.arcScaleNeedleComponent1.Name = "needle";
            this.arcScaleNeedleComponent1.ShapeType = (DevExpress.XtraGauges.Core.Model.NeedleShapeType)27;
            this.arcScaleNeedleComponent1.StartOffset = -6F;
            this.arcScaleNeedleComponent1.ZOrder = -50;

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.gaugeControl1);
            this.DoubleBuffered = true;
            this.Name = "AXSimpleGaugeControlWin";
            this.Size = new System.Drawing.Size(296, 125);

            ((System.ComponentModel.ISupportInitialize)(this.circularGauge1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.arcScaleBackgroundLayerComponent1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.arcScaleComponent1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.arcScaleNeedleComponent1)).EndInit();

            this.ResumeLayout(false);

        }
    }
}
