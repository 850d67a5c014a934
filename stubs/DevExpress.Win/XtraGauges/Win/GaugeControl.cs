// Stand-in for DevExpress.XtraGauges.Win (DevExpress isn't served): a gauge control and its gauges. The
// control writes each scale's value against its range as text instead of drawing dials.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGauges.Base;
using DevExpress.XtraGauges.Core.Base;
using DevExpress.XtraGauges.Core.Drawing;
using DevExpress.XtraGauges.Core.Model;

namespace DevExpress.XtraGauges.Win
{
    public class GaugeControl : Control, ISupportInitialize
    {
        public GaugeControl()
        {
            DoubleBuffered = true;
            Gauges = new GaugeCollection(this);
        }

        public GaugeCollection Gauges { get; }

        public XtraEditors.Controls.BorderStyles BorderStyle { get; set; }

        public void BeginInit() { }

        public void EndInit() => Invalidate();

        /// <summary>
        /// Unlike the DevExpress control, which draws dials, needles and digital panels, this stub
        /// paints one text line per scale (or a digital gauge's Text) down the control, one font
        /// height apart; a scale named Speed at 42 with the default format and MaxValue 100 shows
        /// "Speed: 42 / 100", and MinValue, ranges, needles and appearances are not shown.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var lines = Gauges.OfType<Gauges.GaugeBase>().SelectMany(g => g.ScaleTexts()).ToList();
            float y = 2;
            foreach (var line in lines)
            {
                e.Graphics.DrawString(line, Font, SystemBrushes.ControlText, 2, y);
                y += Font.Height;
            }
        }
    }

    public class GaugeCollection : List<IGauge>
    {
        private readonly GaugeControl owner;
        internal GaugeCollection(GaugeControl owner) { this.owner = owner; }

        /// <summary>
        /// In this stub only AddRange links a gauge to this control; a gauge added with Add or
        /// Insert gets no owner, so later changes to its scale values don't repaint the control,
        /// while DevExpress attaches a gauge however it is added.
        /// </summary>
        public new void AddRange(IEnumerable<IGauge> gauges)
        {
            foreach (var g in gauges) { base.Add(g); if (g is Gauges.GaugeBase gb) gb.Control = owner; }
            owner.Invalidate();
        }
    }
}

namespace DevExpress.XtraGauges.Win.Gauges
{
    public abstract class GaugeBase : IGauge, ISupportInitialize
    {
        public string Name { get; set; }
        public DevExpress.Utils.DefaultBoolean AutoSize { get; set; }
        public Rectangle Bounds { get; set; }
        internal GaugeControl Control { get; set; }
        internal abstract IEnumerable<string> ScaleTexts();
        public void BeginInit() { }
        public void EndInit() { }
    }

    public abstract class ScaleComponentBase : Component, ISupportInitialize
    {
        private float value;

        public string Name { get; set; }
        public float MinValue { get; set; }
        public float MaxValue { get; set; } = 100;
        public int MajorTickCount { get; set; } = 11;
        public int MinorTickCount { get; set; } = 4;
        public MajorTickmark MajorTickmark { get; } = new MajorTickmark();
        public MinorTickmark MinorTickmark { get; } = new MinorTickmark();
        public BaseShapeAppearance AppearanceMajorTickmark { get; } = new BaseShapeAppearance();
        public BaseShapeAppearance AppearanceMinorTickmark { get; } = new BaseShapeAppearance();
        public ScaleAppearance AppearanceScale { get; } = new ScaleAppearance();
        public TextSpotAppearance AppearanceTickmarkText { get; } = new TextSpotAppearance();
        public bool EnableAnimation { get; set; }
        public List<IRange> Ranges { get; } = new List<IRange>();
        internal GaugeBase Gauge { get; set; }

        public float Value
        {
            get => value;
            // This stub stores the value at once, repaints and raises AnimationCompleted on every
            // set, even with EnableAnimation off, whereas DevExpress moves the pointer to the new
            // value over time when animation is on.
            set
            {
                this.value = value;
                Gauge?.Control?.Invalidate();
                AnimationCompleted?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler AnimationCompleted;

        internal string Text => (Name ?? "") + ": " + string.Format(MajorTickmark.FormatString ?? "{0}", Value) + " / " + MaxValue;

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraGauges.Win.Gauges.Linear
{
    using DevExpress.XtraGauges.Core.Base;
    using DevExpress.XtraGauges.Core.Drawing;
    using DevExpress.XtraGauges.Core.Model;

    public class LinearScaleComponent : ScaleComponentBase
    {
        public PointF2D StartPoint { get; set; }
        public PointF2D EndPoint { get; set; }
    }

    public class LinearScaleRangeBarComponent : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public LinearScaleComponent LinearScale { get; set; }
        public float StartOffset { get; set; }
        public float EndOffset { get; set; }
        public int ZOrder { get; set; }
        public RangeBarAppearance AppearanceRangeBar { get; } = new RangeBarAppearance();
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class LinearScaleMarkerComponent : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public LinearScaleComponent LinearScale { get; set; }
        public float Value { get; set; }
        public float ShapeOffset { get; set; }
        public MarkerPointerShapeType ShapeType { get; set; }
        public int ZOrder { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class LinearGauge : GaugeBase
    {
        public ScaleOrientation Orientation { get; set; }
        public bool ProportionalStretch { get; set; }
        public ScaleCollection<LinearScaleComponent> Scales { get; }
        public List<LinearScaleRangeBarComponent> RangeBars { get; } = new List<LinearScaleRangeBarComponent>();
        public List<LinearScaleMarkerComponent> Markers { get; } = new List<LinearScaleMarkerComponent>();

        public LinearGauge() { Scales = new ScaleCollection<LinearScaleComponent>(this); }

        internal override IEnumerable<string> ScaleTexts() => Scales.Select(s => s.Text);
    }

    public class ScaleCollection<T> : List<T> where T : ScaleComponentBase
    {
        private readonly GaugeBase gauge;
        internal ScaleCollection(GaugeBase gauge) { this.gauge = gauge; }
        public new void AddRange(IEnumerable<T> scales)
        {
            foreach (var s in scales) { s.Gauge = gauge; base.Add(s); }
        }
    }
}

namespace DevExpress.XtraGauges.Win.Gauges.Circular
{
    using DevExpress.XtraGauges.Core.Base;
    using DevExpress.XtraGauges.Core.Model;
    using DevExpress.XtraGauges.Win.Gauges.Linear;

    public class ArcScaleComponent : ScaleComponentBase
    {
        public PointF2D Center { get; set; }
        public float StartAngle { get; set; } = -240;
        public float EndAngle { get; set; } = 60;
        public float RadiusX { get; set; }
    }

    public class ArcScaleNeedleComponent : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public ArcScaleComponent ArcScale { get; set; }
        public float StartOffset { get; set; }
        public float EndOffset { get; set; }
        public NeedleShapeType ShapeType { get; set; }
        public int ZOrder { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class ArcScaleBackgroundLayerComponent : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public ArcScaleComponent ArcScale { get; set; }
        public BackgroundLayerShapeType ShapeType { get; set; }
        public System.Drawing.SizeF Size { get; set; }
        public int ZOrder { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class CircularGauge : GaugeBase
    {
        public CircularGauge() { Scales = new ScaleCollection<ArcScaleComponent>(this); }
        public ScaleCollection<ArcScaleComponent> Scales { get; }
        public List<ArcScaleNeedleComponent> Needles { get; } = new List<ArcScaleNeedleComponent>();
        public List<ArcScaleBackgroundLayerComponent> BackgroundLayers { get; } = new List<ArcScaleBackgroundLayerComponent>();
        internal override IEnumerable<string> ScaleTexts() => Scales.Select(s => s.Text);
    }
}

namespace DevExpress.XtraGauges.Win.Gauges.Digital
{
    public class DigitalBackgroundLayerComponent : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public int ZOrder { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class DigitalGauge : GaugeBase
    {
        public string Text { get; set; } = "";
        public System.Collections.Generic.List<DigitalBackgroundLayerComponent> BackgroundLayers { get; } = new System.Collections.Generic.List<DigitalBackgroundLayerComponent>();
        internal override System.Collections.Generic.IEnumerable<string> ScaleTexts() => new[] { Text };
    }
}
