/*
 * Shows a single image in a dialog sized to fit that image on the current screen. The slider runs
 * in virtual mode: GetImage supplies its picture from Data, and CanGetNextPrevImage reports that
 * no other images exist, so navigation never moves away from it. OnLoad asks the slider to fetch
 * the image again once the form loads.
 */
using Torravio.Framework;

using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
    public partial class ImageDetailForm : DevExpress.XtraEditors.XtraForm
    {
        public ImageDetailForm(AXImage image)
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            imageSlider1.VirtualMode = true;
            imageSlider1.CanGetNextPrevImage += ImageSlider1_CanGetNextPrevImage;
            imageSlider1.GetImage += ImageSlider1_GetImage;
            imageSlider1.Enabled = true;
            imageSlider1.LayoutMode = ImageLayoutMode.Default;

            Data = image;

            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ShowIcon = false;

            //Nastaveni velikosti
            Screen s;
            // Falls back to the screen under the mouse pointer when no owner is set.
            if (Owner != null)
                s = Screen.FromControl(Owner);
            else
                s = Screen.FromPoint(Cursor.Position);
            // Without data or an image, a 600 x 600 default is used.
            Size imageSize = Data?.GetImage()?.Size ?? new Size(600, 600);

            // Each side is clamped to the working area and the window is then centred. For
            // example, a 2000 x 500 image on a 1920 x 1040 area gives 1920 x 500, placed 270
            // pixels below the area's top.
            int width = Math.Min(imageSize.Width, s.WorkingArea.Width);
            int height = Math.Min(imageSize.Height, s.WorkingArea.Height);
            Size = new Size(width, height);
            Location = new Point(s.WorkingArea.Left + (s.WorkingArea.Width - width) / 2, s.WorkingArea.Top + (s.WorkingArea.Height - height) / 2);
        }

        private void ImageSlider1_GetImage(object sender, GetImageEventArgs e)
        {
            e.Image = Data?.GetImage();
        }

        private void ImageSlider1_CanGetNextPrevImage(object sender, CanGetNextPrevImageEventArgs e)
        {
            e.CanGetImage = false;
        }

        public AXImage Data { get; set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            imageSlider1.UpdateImage();
        }

        private void imageSlider1_Click(object sender, EventArgs e)
        {

        }

        private void ImageDetailForm_Load(object sender, EventArgs e)
        {

        }
    }
}
