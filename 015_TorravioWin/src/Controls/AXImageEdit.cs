/*
 * Shows the images of a bound data object in a DevExpress image slider that runs in virtual mode,
 * so each image is loaded on demand through the GetImage and CanGetNextPrevImage events.
 * GetImageFromData turns a previous, next or start request into an index and asks the bound
 * AXDataObject for that image's thumbnail. It moves ImageIndex only when an image is found. A
 * right-click menu adds, replaces or deletes images or takes one with the camera, and a
 * double-click opens the current image in a detail form. Changes reported by the bound component
 * or its data source call UpdateImage, and navigation is offered only after AfterShown sets
 * IsShown.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Interfaces;
using DevExpress.Utils;
using DevExpress.XtraBars;
using System.ComponentModel;

namespace Torravio.Win.Controls {
    public class AXImageEdit : DevExpress.XtraEditors.Controls.ImageSlider, IAXControl, IAXReadOnly {
        PopupMenu menu;
        AXDataComponent _AXComponent;
        bool _ReadOnly;

        /// <summary>
        /// In virtual mode the slider keeps no image list of its own, so every image comes from the
        /// two handlers attached here. The current index starts at -1, so no image counts as shown
        /// yet.
        /// </summary>
        public AXImageEdit() {
            CurrentImageIndex = -1;
            LayoutMode = DevExpress.Utils.Drawing.ImageLayoutMode.ZoomInside;
            UseDisabledStatePainter = true;
            VirtualMode = true;
            CanGetNextPrevImage += AXImageEdit_CanGetNextPrevImage;
            GetImage += AXImageEdit_GetImage;
        }

        /// <summary>
        /// Pair with EndDataUpdate; layout stays suspended until the matching call.
        /// </summary>
        public void BeginDataUpdate() => base.SuspendLayout();

        public void EndDataUpdate() => base.ResumeLayout();

        /// <summary>
        /// Position of the shown image within Data, kept apart from the slider's CurrentImageIndex;
        /// -1 means no image is selected.
        /// </summary>
        public int ImageIndex { get; set; } = -1;

        /// <summary>
        /// The menu is built once on first use and then reused. The form holding the control must
        /// be a RibbonForm, because its ribbon manager owns the menu; otherwise the cast fails.
        /// </summary>
        public PopupMenu PopupMenu {
            get {
                if (menu == null) {
                    var manager = ((DevExpress.XtraBars.Ribbon.RibbonForm)FindForm()).Ribbon.Manager;
                    menu = new PopupMenu(manager);
                    var bi = new DevExpress.XtraBars.BarButtonItem() { Caption = "Přidat obrázek", Glyph = Supervisor.GetSmallImage("Add") };
                    bi.ItemClick += Bi_ItemClick;
                    menu.AddItem(bi);
                    var prepsat = new DevExpress.XtraBars.BarButtonItem() { Caption = "Přepsat obrázek", Glyph = Supervisor.GetSmallImage("Open") };
                    prepsat.ItemClick += Prepsat_ItemClick;
                    menu.AddItem(prepsat).BeginGroup = true;
                    var vymazat = new DevExpress.XtraBars.BarButtonItem() { Caption = "Vymazat obrázek", Glyph = Supervisor.GetSmallImage("Remove") };
                    vymazat.ItemClick += Vymazat_ItemClick;
                    menu.AddItem(vymazat);
                    var kamera = new DevExpress.XtraBars.BarButtonItem() { Caption = "Použít kameru počítače", Glyph = Supervisor.GetSmallImage("Eye") };
                    kamera.ItemClick += Kamera_ItemClick;
                    menu.AddItem(kamera).BeginGroup = true;
                }
                // The second and third items (Prepsat and Vymazat handlers) act on ImageIndex, so
                // they are enabled only while an image is selected; this is checked again on every
                // read.
                foreach (var m in menu.ItemLinks.Cast<BarItemLink>().Skip(1).Take(2)) {
                    ((DevExpress.XtraBars.BarButtonItemLink)m).Item.Enabled = ImageIndex >= 0;
                }
                return menu;
            }
        }

        private void Kamera_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            var td = new DevExpress.XtraEditors.Camera.TakePictureDialog();
            if (td.ShowDialog() == DialogResult.OK) {
                if (td.Image != null) {
                    // Adding keeps ImageIndex as it is, so the slider stays on the current image.
                    Data?.AddImage(td.Image);
                    UpdateImage();
                }
            }

        }

        private void Vymazat_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            Data?.DeleteImage(ImageIndex);
            // After a delete the old index may point past the end, so the view is reset to the
            // start.
            RefreshImageFromData();
        }

        /// <summary>
        /// Re-reads the bound value, then clears both indexes so the next GetImage request starts
        /// again at index 0.
        /// </summary>
        private void RefreshImageFromData() {
            AXComponent?.GetDataValue();
            ImageIndex = -1;
            CurrentImageIndex = -1;
            UpdateImage();
        }

        private void Prepsat_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            var ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = "Image Files(*.BMP; *.JPG; *.GIF, *.PNG)| *.BMP; *.JPG; *.GIF; *.PNG";
            if (ofd.ShowDialog() == DialogResult.OK) {
                // Replaces only the image at the current position; ImageIndex is left unchanged.
                Data?.ReplaceImage(ImageIndex, ofd.FileName);
                UpdateImage();
            }
        }
        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Right) {
                // In read-only mode a right click does nothing, so the menu cannot change the
                // data.
                if (!ReadOnly)
                    PopupMenu.ShowPopup(PointToScreen(e.Location));
            }
            if (e.Button == MouseButtons.Left && e.Clicks == 2) {
                // Only a double-click on the image itself opens the detail form; clicks elsewhere
                // on the slider are ignored.
                if (CalcHitInfo(e.Location).HitTest == DevExpress.XtraEditors.Controls.ImageSliderHitTest.Image) {
                    new ImageDetailForm(Data?.GetImage(ImageIndex)).ShowDialog(FindForm());
                }
            }
        }

        private void Bi_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            var ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = "Image Files(*.BMP; *.JPG; *.JPEG, *.GIF, *.PNG, *.WEBP)| *.BMP; *.JPG; *.JPEG; *.GIF; *.PNG; *.WEBP|All files (*.*)|*.*";
            ofd.Multiselect = true;
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                foreach (var f in ofd.FileNames) {
                    // Files are added one by one in the order the dialog returns them; if Data is
                    // null, none are added.
                    Data?.AddImage(f);

                }
                RefreshImageFromData();
            }
        }

        private void AXImageEdit_ContextButtonClick(object sender, ContextItemClickEventArgs e) {
            if (e.Item is ContextButton) {
                var cb = (ContextButton)e.Item;
                bool pridat = cb.ToolTip == "Přidat obrázek";
                if (ImageIndex >= 0) {
                    if (cb.ToolTip == "Přepsat obrázek") {
                        var ofd = new System.Windows.Forms.OpenFileDialog();
                        if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                            Data?.ReplaceImage(ImageIndex, ofd.FileName);
                        }
                    }
                    if (cb.ToolTip == "Vymazat obrázek") {
                        var ofd = new System.Windows.Forms.OpenFileDialog();
                        if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                            Data?.DeleteImage(ImageIndex);
                            UpdateImage();
                        }
                    }
                }
            }
            if (sender is RatingContextButton) {
                var rb = (RatingContextButton)sender;
            }
        }

        private void AXImageEdit_GetImage(object sender, DevExpress.XtraEditors.Controls.GetImageEventArgs e) {
            // A normal navigation request moves one step back or forward, or to index 0 on
            // start-up.
            if (!e.CurrentImageUpdated) {
                e.Image = GetImageFromData(e.IsPrev, e.IsStartUp, false);


            }
            else {
                // After an update, an ImageIndex above 0 redraws that same image. At 0 or -1 the
                // first image is loaded again, which also sets ImageIndex to 0 when one exists.
                e.Image = ImageIndex > 0 ? Data?.GetImage(ImageIndex)?.GetThumbnail() : GetImageFromData(false, true, false);
            }
        }
        private void AXImageEdit_CanGetNextPrevImage(object sender, DevExpress.XtraEditors.Controls.CanGetNextPrevImageEventArgs e) {
            // Before AfterShown the event argument is left unchanged. The probe passes onlycheck,
            // so looking at a neighbour does not move ImageIndex.
            if (IsShown)
                e.CanGetImage = GetImageFromData(!e.IsNext, false, true) != null;
        }

        /// <summary>
        /// Null when there is no component, no data source, or data that is not an AXDataObject;
        /// every caller uses null-conditional access, so the actions then do nothing.
        /// </summary>
        public AXDataObject Data { get => AXComponent?.DataSource?.Data as AXDataObject; }

        protected override void OnCanGetNextPrevImage(DevExpress.XtraEditors.Controls.CanGetNextPrevImageEventArgs e) {
            base.OnCanGetNextPrevImage(e);
        }

        /// <summary>
        /// prev and startup choose the target index: with ImageIndex 2, a previous request gives 1,
        /// a next request gives 3, and startup always gives 0. With onlycheck the image is returned
        /// without moving ImageIndex.
        /// </summary>
        public Image GetImageFromData(bool prev, bool startup, bool onlycheck) {
            var acd = AXComponent as AXDataTypeImageDataField;
            var ix = startup ? 0 : (prev ? ImageIndex - 1 : ImageIndex + 1);
            if (acd != null) {
                // A field of Image or byte[] type that is not an image gallery holds a single
                // picture. Only index 0 can yield an image, and any other index returns null,
                // which ends navigation.
                if (typeof(Image).IsAssignableFrom(acd.DataType) || acd.DataType == typeof(byte[])) {
                    if (Data?.IsImageGalleryField(acd.FieldName) != true) {
                        if (ix != 0) return null;
                        // The field's own image comes first; the data object's image at index 0 is
                        // the fallback.
                        var i = ((AXDataTypeImageDataField)AXComponent).GetImage(null) ?? Data?.GetImage(ix)?.GetThumbnail();
                        if (i != null && !onlycheck) ImageIndex = ix;
                        return i;
                    }
                }
            }

            var img = Data?.GetImage(ix)?.GetThumbnail();
            // For a gallery field with nothing stored at index 0, the field's own image is shown
            // as the first entry.
            if (img == null && ix == 0) {
                if (AXComponent is AXDataTypeImageDataField imageField && (Data?.IsImageGalleryField(imageField.FieldName) ?? false)) {
                    img = imageField.GetImage(null);
                }
            }
            if (img != null && !onlycheck) ImageIndex = ix;
            return img;
        }

        protected override void OnDoubleClick(EventArgs e) {
            base.OnDoubleClick(e);
        }

        protected override void OnGetImage(DevExpress.XtraEditors.Controls.GetImageEventArgs e) {
            base.OnGetImage(e);
        }

        public AXLayoutItemControl LayoutItem { get; set; } = null;
        private void AXFixedDataTypeImageEdit_Validated(object sender, EventArgs e) {
            SetImageToData();
        }

        private void SetImageToData() {
        }

        /// <summary>
        /// Call this once the control is on screen; until then IsShown stays false and
        /// CanGetNextPrevImage offers no navigation.
        /// </summary>
        public virtual void AfterShown() {
            IsShown = true;
            UpdateImage();
        }
        public bool IsShown { get; set; }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (menu != null) {
                    menu.Dispose();
                    menu = null;
                }
            }
            // Assigning null goes through the AXComponent setter, which detaches the handlers from
            // the component and its data source.
            AXComponent = null;
            base.Dispose(disposing);
        }


        public AXDataComponent AXComponent {
            get => _AXComponent;
            set {
                // Assigning the same instance returns early, so the handlers are never attached
                // twice.
                if (_AXComponent == value)
                    return;
                // Handlers come off the old component before the field is overwritten, while the
                // old reference is still available.
                if (_AXComponent != null) {
                    _AXComponent.ObjectChanged -= value_PropertyChanged;
                    if (_AXComponent.DataSource != null)
                        _AXComponent.DataSource.DataChanged -= value_DataChanged;
                }
                _AXComponent = value;
                if (_AXComponent != null) {
                    SetImage();
                    _AXComponent.ObjectChanged += value_PropertyChanged;
                    if (_AXComponent.DataSource != null)
                        _AXComponent.DataSource.DataChanged += value_DataChanged;
                }
            }
        }

        public bool ReadOnly {
            get => _ReadOnly;
            set {
                _ReadOnly = value;
                // The control stays enabled in read-only mode, so the slider can still be browsed
                // and double-clicked; ReadOnly only blocks the context menu.
                Enabled = true;
            }
        }


        private void value_DataChanged(object sender, EventArgs e) {
            UpdateImage();
        }

        private void value_PropertyChanged(object sender, Framework.IAXObjectChangedEventArgs e) {
            // Only a reset, or a change of the Image or DataMemberInfo property, reloads the
            // image.
            if (e.IsResetOrPropertyName("Image", "DataMemberInfo")) {
                UpdateImage();
            }
        }

        private void SetImage() {
        }
    }
}
