/*
 * Shows shift progress as a horizontal gauge with two bar scales: the first shows reported hours
 * with a marker at the daily fund, and the second shows hours worked. All data comes from an
 * IPrubehSmenyProvider. The control subscribes to the provider's change event in OnLoad and
 * redraws in UpdateControl. Bar colours are set only when each scale's animation completes, by
 * reading the provider again. The provider must be assigned before the control loads, because no
 * subscription is made later. Dispose detaches both the provider handler and the animation
 * handlers.
 */
using DevExpress.XtraGauges.Core.Base;
using DevExpress.XtraGauges.Core.Drawing;
using DevExpress.XtraGauges.Win.Gauges.Linear;
using System.Linq;

namespace Alvilia.Win;

public class PrubehSmenyGaugeControl : DevExpress.XtraEditors.XtraUserControl
{
    public PrubehSmenyGaugeControl()
    {
        this.InitializeComponent();

        linearScaleComponent1.EnableAnimation = true;
        linearScaleComponent2.EnableAnimation = true;
        linearScaleComponent1.AnimationCompleted += this.LinearScaleComponent1_AnimationCompleted;
        linearScaleComponent2.AnimationCompleted += this.LinearScaleComponent2_AnimationCompleted;
    }
    /// <summary>
    /// Skin-coloured brushes reused for every recolouring and disposed and cleared in Dispose.
    /// </summary>
    SolidBrushObject green = new SolidBrushObject(DevExpress.LookAndFeel.DXSkinColors.FillColors.Success);
    SolidBrushObject red = new SolidBrushObject(DevExpress.LookAndFeel.DXSkinColors.FillColors.Danger);
    private void LinearScaleComponent2_AnimationCompleted(object? sender, EventArgs e)
    {
        if (PrubehDataProvider == null)
            return;

        var prubehSmenyData = PrubehDataProvider.GetPrubehDochazkyData();
        if (!prubehSmenyData.HasValue)
            return;

        // The worked-hours bar turns red when worked time is below reported time, and green
        // otherwise.
        linearScaleRangeBarComponent2.AppearanceRangeBar.ContentBrush = prubehSmenyData.Value.prace < prubehSmenyData.Value.vykazano ?
            red :
            green;
    }

    private void LinearScaleComponent1_AnimationCompleted(object? sender, EventArgs e)
    {
        if (PrubehDataProvider == null)
            return;

        var prubehSmenyData = PrubehDataProvider.GetPrubehDochazkyData();
        if (!prubehSmenyData.HasValue)
            return;

        // The reported-hours bar turns red while reported hours fall short of the daily fund, for
        // example 6.5 against 8.
        linearScaleRangeBarComponent1.AppearanceRangeBar.ContentBrush = prubehSmenyData.Value.vykazano.TotalHours <  prubehSmenyData.Value.fond ?
            red :
            green;
    }

    public IPrubehSmenyProvider? PrubehDataProvider { get; set; }
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        if (this.PrubehDataProvider == null)
            return;

        this.PrubehDataProvider.PrubehDochazkyDataChanged += this.PrubehDataProvider_PrubehDochazkyDataChanged;
        this.UpdateControl();
    }

    private void PrubehDataProvider_PrubehDochazkyDataChanged(object? sender, EventArgs e)
    {
        this.UpdateControl();
    }

    private void UpdateControl()
    {
        if (this.PrubehDataProvider == null)
            return;

        var prubehSmenyData = this.PrubehDataProvider.GetPrubehDochazkyData();
        if (!prubehSmenyData.HasValue)
            return;

        // The scale maximum is the largest of 12, the fund, reported hours and worked hours, so no
        // bar overflows. Fund 8, reported 9.5 and worked 13.2 give 13.2, while values all below 12
        // keep a 12-hour scale.
        var numbers = new[]
            {
                12,
                prubehSmenyData.Value.fond,
                prubehSmenyData.Value.vykazano.TotalHours,
                prubehSmenyData.Value.prace.TotalHours
            };

        var maxNum = numbers.Max();

        // These tick counts replace the designer's values on every update.
        this.linearScaleComponent1.MajorTickCount = 4;
        this.linearScaleComponent2.MajorTickCount = 4;
        this.linearScaleComponent1.MinorTickCount = 12;
        this.linearScaleComponent2.MinorTickCount = 12;
        this.linearScaleComponent1.MaxValue = Convert.ToSingle(maxNum);
        this.linearScaleComponent2.MaxValue = Convert.ToSingle(maxNum);
        this.linearScaleMarkerComponent1.Value = Convert.ToSingle(prubehSmenyData.Value.fond);
        // Setting the values starts the animations whose completion handlers choose the bar
        // colours.
        this.linearScaleComponent1.Value = Convert.ToSingle(prubehSmenyData.Value.vykazano.TotalHours);
        this.linearScaleComponent2.Value = Convert.ToSingle(prubehSmenyData.Value.prace.TotalHours);
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Unsubscribing stops the provider from holding and calling into a disposed control.
            if (this.PrubehDataProvider != null)
                this.PrubehDataProvider.PrubehDochazkyDataChanged -= this.PrubehDataProvider_PrubehDochazkyDataChanged;

            linearScaleComponent1.AnimationCompleted -= this.LinearScaleComponent1_AnimationCompleted;
            linearScaleComponent2.AnimationCompleted -= this.LinearScaleComponent2_AnimationCompleted;
            this.green?.Dispose();
            this.red?.Dispose();
            this.components?.Dispose();
            this.green = null;
            this.red = null;
        }

        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.gaugeControl1 = new DevExpress.XtraGauges.Win.GaugeControl();
            this.linearGauge12 = new DevExpress.XtraGauges.Win.Gauges.Linear.LinearGauge();
            this.linearScaleMarkerComponent1 = new DevExpress.XtraGauges.Win.Gauges.Linear.LinearScaleMarkerComponent();
            this.linearScaleComponent1 = new DevExpress.XtraGauges.Win.Gauges.Linear.LinearScaleComponent();
            this.linearScaleRangeBarComponent1 = new DevExpress.XtraGauges.Win.Gauges.Linear.LinearScaleRangeBarComponent();
            this.linearScaleRangeBarComponent2 = new DevExpress.XtraGauges.Win.Gauges.Linear.LinearScaleRangeBarComponent();
            this.linearScaleComponent2 = new DevExpress.XtraGauges.Win.Gauges.Linear.LinearScaleComponent();
            ((System.ComponentModel.ISupportInitialize)(this.linearGauge12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.linearScaleMarkerComponent1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.linearScaleComponent1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.linearScaleRangeBarComponent1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.linearScaleRangeBarComponent2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.linearScaleComponent2)).BeginInit();
            this.SuspendLayout();
            // 
            // gaugeControl1
            // 
            this.gaugeControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gaugeControl1.Gauges.AddRange(new DevExpress.XtraGauges.Base.IGauge[] {
            this.linearGauge12});
            this.gaugeControl1.Location = new System.Drawing.Point(0, 0);
            this.gaugeControl1.Name = "gaugeControl1";
            this.gaugeControl1.Size = new System.Drawing.Size(510, 143);
            this.gaugeControl1.TabIndex = 0;
            // 
            // linearGauge12
            // 
            this.linearGauge12.AutoSize = DevExpress.Utils.DefaultBoolean.True;
            this.linearGauge12.Bounds = new System.Drawing.Rectangle(6, 6, 498, 131);
            this.linearGauge12.Markers.AddRange(new DevExpress.XtraGauges.Win.Gauges.Linear.LinearScaleMarkerComponent[] {
            this.linearScaleMarkerComponent1});
            this.linearGauge12.Name = "linearGauge12";
            this.linearGauge12.Orientation = DevExpress.XtraGauges.Core.Model.ScaleOrientation.Horizontal;
            this.linearGauge12.ProportionalStretch = false;
            this.linearGauge12.RangeBars.AddRange(new DevExpress.XtraGauges.Win.Gauges.Linear.LinearScaleRangeBarComponent[] {
            this.linearScaleRangeBarComponent1,
            this.linearScaleRangeBarComponent2});
            this.linearGauge12.Scales.AddRange(new DevExpress.XtraGauges.Win.Gauges.Linear.LinearScaleComponent[] {
            this.linearScaleComponent1,
            this.linearScaleComponent2});
            // 
            // linearScaleMarkerComponent1
            // 
            this.linearScaleMarkerComponent1.LinearScale = this.linearScaleComponent1;
            this.linearScaleMarkerComponent1.Name = "linearGauge12_Marker1";
            this.linearScaleMarkerComponent1.ShapeOffset = -6F;
            this.linearScaleMarkerComponent1.ShapeType = DevExpress.XtraGauges.Core.Model.MarkerPointerShapeType.Style1;
            this.linearScaleMarkerComponent1.Value = 8F;
            this.linearScaleMarkerComponent1.ZOrder = -150;
            // 
            // linearScaleComponent1
            // 
            this.linearScaleComponent1.AppearanceMajorTickmark.BorderBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:White");
            this.linearScaleComponent1.AppearanceMajorTickmark.ContentBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:White");
            this.linearScaleComponent1.AppearanceMinorTickmark.BorderBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:White");
            this.linearScaleComponent1.AppearanceMinorTickmark.ContentBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:White");
            this.linearScaleComponent1.AppearanceScale.Brush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:#999999");
            this.linearScaleComponent1.AppearanceScale.Width = 4F;
            this.linearScaleComponent1.AppearanceTickmarkText.TextBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:#999999");
            this.linearScaleComponent1.EndPoint = new DevExpress.XtraGauges.Core.Base.PointF2D(62.5F, 20F);
            this.linearScaleComponent1.MajorTickCount = 12;
            this.linearScaleComponent1.MajorTickmark.FormatString = "{0:F0}";
            this.linearScaleComponent1.MajorTickmark.ShapeOffset = -7F;
            this.linearScaleComponent1.MajorTickmark.ShapeScale = new DevExpress.XtraGauges.Core.Base.FactorF2D(1.1F, 1F);
            this.linearScaleComponent1.MajorTickmark.ShapeType = DevExpress.XtraGauges.Core.Model.TickmarkShapeType.Style2;
            this.linearScaleComponent1.MajorTickmark.TextOffset = -20F;
            this.linearScaleComponent1.MajorTickmark.TextOrientation = DevExpress.XtraGauges.Core.Model.LabelOrientation.Horizontal;
            this.linearScaleComponent1.MaxValue = 12F;
            this.linearScaleComponent1.MinorTickCount = 12;
            this.linearScaleComponent1.MinorTickmark.ShapeOffset = -14F;
            this.linearScaleComponent1.MinorTickmark.ShapeType = DevExpress.XtraGauges.Core.Model.TickmarkShapeType.Style2;
            this.linearScaleComponent1.MinorTickmark.ShowTick = false;
            this.linearScaleComponent1.Name = "scale2";
            this.linearScaleComponent1.StartPoint = new DevExpress.XtraGauges.Core.Base.PointF2D(62.5F, 230F);
            this.linearScaleComponent1.Value = 8F;
            // 
            // linearScaleRangeBarComponent1
            // 
            this.linearScaleRangeBarComponent1.AppearanceRangeBar.ContentBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:#E73141");
            this.linearScaleRangeBarComponent1.EndOffset = 8F;
            this.linearScaleRangeBarComponent1.LinearScale = this.linearScaleComponent1;
            this.linearScaleRangeBarComponent1.Name = "linearGauge2_RangeBar1";
            this.linearScaleRangeBarComponent1.StartOffset = 4F;
            this.linearScaleRangeBarComponent1.ZOrder = -100;
            // 
            // linearScaleRangeBarComponent2
            // 
            this.linearScaleRangeBarComponent2.AppearanceRangeBar.BackgroundBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:#00C000");
            this.linearScaleRangeBarComponent2.AppearanceRangeBar.ContentBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:#C0C000");
            this.linearScaleRangeBarComponent2.EndOffset = 14F;
            this.linearScaleRangeBarComponent2.LinearScale = this.linearScaleComponent2;
            this.linearScaleRangeBarComponent2.Name = "linearGauge12_RangeBar2";
            this.linearScaleRangeBarComponent2.StartOffset = 10F;
            this.linearScaleRangeBarComponent2.ZOrder = -100;
            // 
            // linearScaleComponent2
            // 
            this.linearScaleComponent2.AppearanceMajorTickmark.BorderBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:White");
            this.linearScaleComponent2.AppearanceMajorTickmark.ContentBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:White");
            this.linearScaleComponent2.AppearanceMinorTickmark.BorderBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:White");
            this.linearScaleComponent2.AppearanceMinorTickmark.ContentBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:White");
            this.linearScaleComponent2.AppearanceScale.Brush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:#999999");
            this.linearScaleComponent2.AppearanceScale.Width = 4F;
            this.linearScaleComponent2.AppearanceTickmarkText.TextBrush = new DevExpress.XtraGauges.Core.Drawing.SolidBrushObject("Color:#999999");
            this.linearScaleComponent2.EndPoint = new DevExpress.XtraGauges.Core.Base.PointF2D(62.5F, 20F);
            this.linearScaleComponent2.MajorTickCount = 12;
            this.linearScaleComponent2.MajorTickmark.FormatString = "{0:F0}";
            this.linearScaleComponent2.MajorTickmark.ShapeOffset = -7F;
            this.linearScaleComponent2.MajorTickmark.ShapeScale = new DevExpress.XtraGauges.Core.Base.FactorF2D(1.1F, 1F);
            this.linearScaleComponent2.MajorTickmark.ShapeType = DevExpress.XtraGauges.Core.Model.TickmarkShapeType.Style2;
            this.linearScaleComponent2.MajorTickmark.TextOffset = -20F;
            this.linearScaleComponent2.MajorTickmark.TextOrientation = DevExpress.XtraGauges.Core.Model.LabelOrientation.Horizontal;
            this.linearScaleComponent2.MaxValue = 12F;
            this.linearScaleComponent2.MinorTickCount = 6;
            this.linearScaleComponent2.MinorTickmark.ShapeOffset = -14F;
            this.linearScaleComponent2.MinorTickmark.ShapeType = DevExpress.XtraGauges.Core.Model.TickmarkShapeType.Style2;
            this.linearScaleComponent2.MinorTickmark.ShowTick = false;
            this.linearScaleComponent2.Name = "linearScaleComponent1Copy0";
            this.linearScaleComponent2.StartPoint = new DevExpress.XtraGauges.Core.Base.PointF2D(62.5F, 230F);
            this.linearScaleComponent2.Value = 4.9F;
            // 
            // PrubehSmenyGaugeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.gaugeControl1);
            this.Name = "PrubehSmenyGaugeControl";
            this.Size = new System.Drawing.Size(510, 143);
            ((System.ComponentModel.ISupportInitialize)(this.linearGauge12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.linearScaleMarkerComponent1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.linearScaleComponent1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.linearScaleRangeBarComponent1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.linearScaleRangeBarComponent2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.linearScaleComponent2)).EndInit();
            this.ResumeLayout(false);

    }

    #endregion

    private System.ComponentModel.IContainer? components = null;
    private DevExpress.XtraGauges.Win.GaugeControl gaugeControl1;
    private DevExpress.XtraGauges.Win.Gauges.Linear.LinearGauge linearGauge12;
    private LinearScaleMarkerComponent linearScaleMarkerComponent1;
    private LinearScaleComponent linearScaleComponent1;
    private LinearScaleRangeBarComponent linearScaleRangeBarComponent1;
    private LinearScaleRangeBarComponent linearScaleRangeBarComponent2;
    private LinearScaleComponent linearScaleComponent2;
}
