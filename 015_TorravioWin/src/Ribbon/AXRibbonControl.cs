/*
 * Extends the ribbon control so users can drag page tabs to reorder them, with an animated marker
 * showing where the page will land. A left press on a reorderable tab arms a drag. Moving past the
 * system drag size starts it, and each move hit-tests a target page and places the marker. On
 * mouse up the state is reset and the move is queued through BeginInvoke. The reorder fields are
 * shared by the mouse, paint and timer handlers and are cleared only through ResetPageReorder. The
 * control also exposes a page-button click event and a DPI-scaled caption height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.Handler;
using DevExpress.XtraBars.Ribbon.ViewInfo;
using DevExpress.Utils.Drawing;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using Torravio.Framework;

namespace Torravio.Win.Ribbon
{
    public class AXRibbonControl : RibbonControl
    {
        /// <summary>
        /// Page pressed at mouse down. It is non-null only while a reorder is armed or running.
        /// </summary>
        private RibbonPage reorderedPage;
        /// <summary>
        /// Page the dragged page would be moved to; null while the pointer is over no valid target.
        /// </summary>
        private RibbonPage reorderTargetPage;
        private Point reorderStartPoint;
        /// <summary>
        /// Stays false until the pointer leaves the drag rectangle around reorderStartPoint, so a
        /// plain click on a tab never reorders.
        /// </summary>
        private bool isReorderingPage;
        private System.Windows.Forms.Timer reorderIndicatorTimer;
        /// <summary>
        /// Drawn marker position; the timer eases it toward reorderIndicatorTargetX on each tick.
        /// </summary>
        private float reorderIndicatorX;
        private float reorderIndicatorTargetX;
        private int reorderIndicatorY;
        private bool reorderIndicatorVisible;
        /// <summary>
        /// Set on every press and cleared on mouse up; losing capture does not clear it.
        /// </summary>
        public bool mousedown;

        public AXRibbonControl()
            : base()
        {
        }

        protected override RibbonViewInfo CreateViewInfo()
        {
            return new AXRibbonViewInfo(this);
        }

        /// <summary>
        /// True only for the Office2019 style on the main form; MyRibbonPanelViewInfo shifts the
        /// page content below the caption when this holds.
        /// </summary>
        public bool TabsInCaption
        {
            get
            {
                return RibbonStyle == RibbonControlStyle.Office2019 && IsMainForm;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Hit info is computed before base.OnMouseDown runs.
            RibbonHitInfo hInfo = CalcHitInfo(e.Location);
            base.OnMouseDown(e);
            mousedown = true;
            if (AllowPageReorder && e.Button == MouseButtons.Left && hInfo != null && hInfo.HitTest == RibbonHitTest.Page && hInfo.Page != null)
            {
                var ribbonHitInfo = hInfo as AXRibbonHitInfo;
                // A press on a page button does not arm a drag; a hit info of another type counts
                // as not on a button.
                if (ribbonHitInfo == null || !ribbonHitInfo.InPageButton)
                {
                    if (CanReorderPage(hInfo.Page))
                    {
                        reorderedPage = hInfo.Page;
                        reorderStartPoint = e.Location;
                        // The drag is only armed here; it starts in OnMouseMove once the pointer
                        // moves far enough.
                        isReorderingPage = false;
                    }
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (reorderedPage == null || e.Button != MouseButtons.Left)
                return;

            if (!isReorderingPage)
            {
                // Rectangle centred on the press point. Example: a 4x4 drag size and a press at
                // (100,10) give X 98 to 101, so the drag starts when the pointer reaches x 102.
                Rectangle dragRect = new Rectangle(
                    reorderStartPoint.X - SystemInformation.DragSize.Width / 2,
                    reorderStartPoint.Y - SystemInformation.DragSize.Height / 2,
                    SystemInformation.DragSize.Width,
                    SystemInformation.DragSize.Height);
                if (dragRect.Contains(e.Location))
                    return;

                isReorderingPage = true;
            }

            RibbonHitInfo hitInfo = CalcHitInfo(e.Location);
            RibbonPage targetPage = hitInfo?.Page;
            // Hovering over nothing, the dragged page itself or an excluded page clears the
            // target, so a release there moves nothing.
            if (targetPage == null || targetPage == reorderedPage || !CanReorderPage(targetPage))
            {
                reorderTargetPage = null;
                Cursor = Cursors.Default;
                HideReorderIndicator();
                return;
            }

            reorderTargetPage = targetPage;
            Cursor = Cursors.SizeWE;
            ShowReorderIndicator(GetReorderIndicatorTarget(reorderedPage, targetPage, e.Location));
        }

        private Point GetReorderIndicatorTarget(RibbonPage source, RibbonPage target, Point fallback)
        {
            AXRibbonViewInfo viewInfo = ViewInfo as AXRibbonViewInfo;
            if (viewInfo == null || !viewInfo.TryGetPageHeaderBounds(target, out Rectangle headerBounds))
                return fallback;

            int sourceIndex = Pages.IndexOf(source);
            int targetIndex = Pages.IndexOf(target);
            if (sourceIndex < 0 || targetIndex < 0)
                return fallback;

            // Marks the edge where MovePage will insert. Example: with source 3 and target 1 the
            // page lands before the target, so the left edge is used; with source 1 and target 3
            // it lands after, so the right edge is used.
            int x = targetIndex < sourceIndex ? headerBounds.Left : headerBounds.Right;
            return new Point(x, headerBounds.Top + headerBounds.Height / 2);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!reorderIndicatorVisible)
                return;

            // The marker is a vertical line with a triangle at each end, spanning 14 px above and
            // below the Y value and clamped to stay inside the control.
            int x = Convert.ToInt32(reorderIndicatorX);
            int top = Math.Max(2, reorderIndicatorY - 14);
            int bottom = Math.Min(Height - 3, reorderIndicatorY + 14);

            SmoothingMode oldSmoothing = e.Graphics.SmoothingMode;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen pen = new Pen(Color.FromArgb(230, 0, 120, 215), 3))
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(230, 0, 120, 215)))
            {
                e.Graphics.DrawLine(pen, x, top + 5, x, bottom - 5);
                e.Graphics.FillPolygon(brush, new[]
                {
                    new Point(x - 5, top),
                    new Point(x + 5, top),
                    new Point(x, top + 6)
                });
                e.Graphics.FillPolygon(brush, new[]
                {
                    new Point(x - 5, bottom),
                    new Point(x + 5, bottom),
                    new Point(x, bottom - 6)
                });
            }
            e.Graphics.SmoothingMode = oldSmoothing;
        }

        #region Public Event

        /// <summary>
        /// Key under which handlers are stored in the Events list.
        /// </summary>
        static readonly object fPageButtonClick = new object();
        public event EventHandler<PageButtonClickEventArgs> PageButtonClick
        {
            add { Events.AddHandler(fPageButtonClick, value); }
            remove { Events.RemoveHandler(fPageButtonClick, value); }
        }
        #endregion Public Event

        public int MinWidth
        {
            // Reads MinWidth from a new view info that CreateViewInfo builds on each read.
            get { return ((AXRibbonViewInfo)CreateViewInfo()).MinWidth; }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Source and target are captured first because ResetPageReorder clears these fields.
            RibbonPage source = reorderedPage;
            RibbonPage target = reorderTargetPage;
            bool shouldMove = isReorderingPage && source != null && target != null;

            base.OnMouseUp(e);
            mousedown = false;
            ResetPageReorder();

            // The move runs later from the message queue. It is skipped when the control is
            // disposed or has no handle, because BeginInvoke needs a handle.
            if (shouldMove && !IsDisposed && IsHandleCreated)
                BeginInvoke((Action)(() => MovePage(source, target)));
        }

        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            base.OnMouseCaptureChanged(e);
            // Capture lost with no button pressed cancels the drag; if a button is still down, the
            // state is kept.
            if (MouseButtons == MouseButtons.None)
                ResetPageReorder();
        }

        private void ResetPageReorder()
        {
            reorderedPage = null;
            reorderTargetPage = null;
            isReorderingPage = false;
            Cursor = Cursors.Default;
            HideReorderIndicator();
        }

        /// <summary>
        /// Y is set directly; X eases toward the target unless the marker was hidden, in which case
        /// it appears at the target at once.
        /// </summary>
        private void ShowReorderIndicator(Point target)
        {
            reorderIndicatorY = target.Y;
            reorderIndicatorTargetX = target.X;
            if (!reorderIndicatorVisible)
            {
                reorderIndicatorX = target.X;
                reorderIndicatorVisible = true;
            }

            EnsureReorderIndicatorTimer();
            if (!reorderIndicatorTimer.Enabled)
                reorderIndicatorTimer.Start();
            Invalidate();
        }

        private void EnsureReorderIndicatorTimer()
        {
            if (reorderIndicatorTimer != null)
                return;

            // A 16 ms interval gives about 60 steps per second.
            reorderIndicatorTimer = new System.Windows.Forms.Timer { Interval = 16 };
            reorderIndicatorTimer.Tick += ReorderIndicatorTimer_Tick;
        }

        private void ReorderIndicatorTimer_Tick(object sender, EventArgs e)
        {
            // Each tick covers 35% of the remaining distance, for example 100 toward 200 gives
            // 135, then 157.75. Within 0.5 px the position snaps to the target and the timer
            // stops.
            float delta = reorderIndicatorTargetX - reorderIndicatorX;
            if (Math.Abs(delta) < 0.5f)
            {
                reorderIndicatorX = reorderIndicatorTargetX;
                reorderIndicatorTimer.Stop();
            }
            else
                reorderIndicatorX += delta * 0.35f;

            Invalidate();
        }

        private void HideReorderIndicator()
        {
            if (!reorderIndicatorVisible)
                return;

            reorderIndicatorVisible = false;
            reorderIndicatorTimer?.Stop();
            Invalidate();
        }

        private void MovePage(RibbonPage source, RibbonPage target)
        {
            // The pages may have changed between mouse up and this deferred call, so both pages
            // are checked again.
            if (IsDisposed || source == null || target == null || !Pages.Contains(source) || !Pages.Contains(target))
                return;

            int targetIndex = Pages.IndexOf(target);
            RibbonPage selectedPage = SelectedPage;
            BeginUpdate();
            try
            {
                // Selection moves to the target first, so the page removed from Pages is never the
                // selected one. It is restored after the insert.
                if (selectedPage == source)
                    SelectedPage = target;

                Pages.Remove(source);
                // Math.Min keeps the index in range. If the target was last, Count drops by one
                // after the removal, so the source is appended.
                Pages.Insert(Math.Min(targetIndex, Pages.Count), source);
                SelectedPage = selectedPage;
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// False by default, which means a press never arms a drag.
        /// </summary>
        public bool AllowPageReorder { get; set; }
        public Predicate<RibbonPage> PageCanBeReordered { get; set; }

        private bool CanReorderPage(RibbonPage page)
        {
            // Without a predicate, every page can be reordered.
            return PageCanBeReordered?.Invoke(page) ?? true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && reorderIndicatorTimer != null)
            {
                reorderIndicatorTimer.Tick -= ReorderIndicatorTimer_Tick;
                reorderIndicatorTimer.Dispose();
                reorderIndicatorTimer = null;
            }
            base.Dispose(disposing);
        }

        protected override BaseHandler CreateHandler()
        {
            return new AXRibbonHandler(this);
        }

        public void RaisePageButtonClick(RibbonPage page)
        {
            // Calls the handlers registered under fPageButtonClick and does nothing when there are
            // none.
            EventHandler<PageButtonClickEventArgs> handler = (EventHandler<PageButtonClickEventArgs>)(Events[fPageButtonClick]);
            if (handler != null)
                handler(this, new PageButtonClickEventArgs(page));
        }

        public bool IsMainForm { get; set; }
        public bool IsDialogForm { get; set; }
        public Image FormImage { get; set; }

        public int GetCaptionHeight()
        {
            // Scales TextCaptionHeight + 15 from 96 DPI. Example: 20 at 144 DPI gives 35 × 1.5 =
            // 52.5, which Convert.ToInt32 rounds to even, giving 52.
            return Convert.ToInt32(Convert.ToDouble(DeviceDpi) / 96.0 * (Supervisor.TextCaptionHeight + 15));
        }

    }
}
