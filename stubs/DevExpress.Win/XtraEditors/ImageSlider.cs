// Stand-in for DevExpress.XtraEditors.Controls.ImageSlider and the camera dialog (DevExpress isn't served):
// a picture box with previous/next buttons at its sides. In virtual mode it asks its GetImage handlers for
// the image to show and its CanGetNextPrevImage handlers whether there is one before or after.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Drawing
{
    public enum ImageLayoutMode { Default, Stretch, ZoomInside, ZoomOutside, Squeeze, MiddleCenter, TopLeft }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ImageSliderHitTest { None, Image, LeftButton, RightButton }

    public class ImageSliderHitInfo
    {
        public ImageSliderHitInfo(ImageSliderHitTest hitTest) => HitTest = hitTest;

        public ImageSliderHitTest HitTest { get; }
    }

    public class GetImageEventArgs : EventArgs
    {
        public GetImageEventArgs(bool isPrev, bool isStartUp, bool currentImageUpdated)
        {
            IsPrev = isPrev; IsStartUp = isStartUp; CurrentImageUpdated = currentImageUpdated;
        }

        public Image Image { get; set; }
        public bool IsPrev { get; }
        public bool IsStartUp { get; }
        public bool CurrentImageUpdated { get; }
    }

    public delegate void GetImageEventHandler(object sender, GetImageEventArgs e);

    public class CanGetNextPrevImageEventArgs : EventArgs
    {
        public CanGetNextPrevImageEventArgs(bool isNext) => IsNext = isNext;

        public bool IsNext { get; }
        public bool CanGetImage { get; set; }
    }

    public delegate void CanGetNextPrevImageEventHandler(object sender, CanGetNextPrevImageEventArgs e);

    public class ImageSlider : Control, ISupportInitialize
    {
        private readonly PictureBox picture = new PictureBox { Dock = DockStyle.Fill };
        private readonly Button prev = new Button { Text = "<", Dock = DockStyle.Left, Width = 24, FlatStyle = FlatStyle.Flat, TabStop = false };
        private readonly Button next = new Button { Text = ">", Dock = DockStyle.Right, Width = 24, FlatStyle = FlatStyle.Flat, TabStop = false };
        private Utils.Drawing.ImageLayoutMode layoutMode;

        public ImageSlider()
        {
            Controls.Add(picture);
            Controls.Add(prev);
            Controls.Add(next);
            prev.Click += (s, e) => Slide(false);
            next.Click += (s, e) => Slide(true);
            picture.MouseDown += (s, e) => OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, e.X + picture.Left, e.Y + picture.Top, e.Delta));
            picture.Click += (s, e) => OnClick(e);
            picture.DoubleClick += (s, e) => OnDoubleClick(e);
            LayoutMode = Utils.Drawing.ImageLayoutMode.Default;
        }

        /// <summary>The index of the image shown; -1 before the first is fetched.</summary>
        public int CurrentImageIndex { get; set; } = -1;

        /// <summary>The image shown.</summary>
        public Image CurrentImage => picture.Image;

        public Utils.Drawing.ImageLayoutMode LayoutMode
        {
            get => layoutMode;
            set
            {
                layoutMode = value;
                // In this stub, ZoomInside, ZoomOutside, Squeeze and Default all fit the whole
                // picture inside the area. DevExpress's ZoomOutside instead fills the area and
                // crops what spills over.
                picture.SizeMode = value == Utils.Drawing.ImageLayoutMode.Stretch ? PictureBoxSizeMode.StretchImage
                    : value == Utils.Drawing.ImageLayoutMode.MiddleCenter ? PictureBoxSizeMode.CenterImage
                    : value == Utils.Drawing.ImageLayoutMode.TopLeft ? PictureBoxSizeMode.Normal : PictureBoxSizeMode.Zoom;
            }
        }

        public bool UseDisabledStatePainter { get; set; } = true;

        /// <summary>Images come one at a time from the GetImage handlers.</summary>
        public bool VirtualMode { get; set; }

        public event GetImageEventHandler GetImage;

        public event CanGetNextPrevImageEventHandler CanGetNextPrevImage;

        protected virtual void OnGetImage(GetImageEventArgs e) => GetImage?.Invoke(this, e);

        protected virtual void OnCanGetNextPrevImage(CanGetNextPrevImageEventArgs e) => CanGetNextPrevImage?.Invoke(this, e);

        /// <summary>Fetches the image to show again: the first one while none is shown, else the current one.</summary>
        public void UpdateImage()
        {
            // Without virtual mode this stub never shows an image, because it keeps no image
            // collection. DevExpress's slider shows the images of its Images collection in that
            // mode.
            if (!VirtualMode)
                return;
            bool startUp = CurrentImageIndex < 0;
            var e = new GetImageEventArgs(false, startUp, false);
            OnGetImage(e);
            picture.Image = e.Image;
            if (startUp && e.Image != null)
                CurrentImageIndex = 0;
            UpdateButtons();
        }

        private void Slide(bool forward)
        {
            var can = new CanGetNextPrevImageEventArgs(forward);
            OnCanGetNextPrevImage(can);
            if (!can.CanGetImage)
                return;
            var e = new GetImageEventArgs(!forward, false, false);
            OnGetImage(e);
            if (e.Image == null)
                return;
            picture.Image = e.Image;
            CurrentImageIndex += forward ? 1 : -1;
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            var canPrev = new CanGetNextPrevImageEventArgs(false);
            var canNext = new CanGetNextPrevImageEventArgs(true);
            OnCanGetNextPrevImage(canPrev);
            OnCanGetNextPrevImage(canNext);
            prev.Visible = canPrev.CanGetImage;
            next.Visible = canNext.CanGetImage;
        }

        /// <summary>What is at a point of the slider: a side button or the image.</summary>
        public ImageSliderHitInfo CalcHitInfo(Point point)
        {
            if (prev.Visible && prev.Bounds.Contains(point)) return new ImageSliderHitInfo(ImageSliderHitTest.LeftButton);
            if (next.Visible && next.Bounds.Contains(point)) return new ImageSliderHitInfo(ImageSliderHitTest.RightButton);
            return new ImageSliderHitInfo(picture.Image != null && picture.Bounds.Contains(point) ? ImageSliderHitTest.Image : ImageSliderHitTest.None);
        }

        public void BeginInit() { }

        public void EndInit() { }
    }
}

namespace DevExpress.XtraEditors.Camera
{
    /// <summary>Takes a picture with the computer's camera; there is no camera here, so it says so and gives none.</summary>
    public class TakePictureDialog : IDisposable
    {
        public Image Image { get; private set; }

        public DialogResult ShowDialog()
        {
            XtraMessageBox.Show("Nebyla nalezena žádná kamera.", "Kamera", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return DialogResult.Cancel;
        }

        public void Dispose() { }
    }
}
