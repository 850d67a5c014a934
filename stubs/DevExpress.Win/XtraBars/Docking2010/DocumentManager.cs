// Stand-in for DevExpress.XtraBars.Docking2010 (DevExpress isn't served): the document manager puts its
// view into its container control; buttons of view headers are WindowsUIButtons.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraEditors.ButtonPanel;

namespace DevExpress.XtraBars.Docking2010
{
    public enum ButtonStyle { PushButton, CheckButton }

    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs(BaseView view) => View = view;
        public BaseView View { get; }
    }

    public delegate void ViewEventHandler(object sender, ViewEventArgs e);

    public class ButtonEventArgs : EventArgs
    {
        public ButtonEventArgs(IBaseButton button) => Button = button;
        public IBaseButton Button { get; }
    }

    public delegate void ButtonEventHandler(object sender, ButtonEventArgs e);

    /// <summary>A window that hosts documents torn off a document manager.</summary>
    public interface IDocumentsHostWindow
    {
        DocumentManager DocumentManager { get; }
        bool DestroyOnRemovingChildren { get; }
        void Show();
        void Hide();
        void Close();
        event CancelEventHandler Closing;
        event EventHandler Closed;
    }

    public class WindowsUIButtonImageOptions : ImageOptions
    {
    }

    public class WindowsUIButton : IBaseButton, IButtonProperties
    {
        public WindowsUIButton() { }

        /// <summary>
        /// This stub ignores useCaption, width, superTip, useImage, groupIndex and isSeparator.
        /// DevExpress keeps them as the button's properties.
        /// </summary>
        public WindowsUIButton(string caption, bool useCaption, WindowsUIButtonImageOptions imageOptions, ButtonStyle style, string toolTip,
            int width, bool enabled, SuperToolTip superTip, bool visible, bool isChecked, bool useImage, object tag, int groupIndex, bool isSeparator)
        {
            Caption = caption; ImageOptions = imageOptions ?? new WindowsUIButtonImageOptions(); Style = style; ToolTip = toolTip;
            Enabled = enabled; Visible = visible; Checked = isChecked; Tag = tag;
        }

        public string Caption { get; set; }
        public ButtonStyle Style { get; set; }
        public string ToolTip { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool Checked { get; set; }
        public object Tag { get; set; }
        public ImageOptions ImageOptions { get; private set; } = new WindowsUIButtonImageOptions();
        public Image Image { get => ImageOptions.Image; set => ImageOptions.Image = value; }
        public IButtonProperties Properties => this;
    }

    public class BaseViewCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views) { foreach (var v in views) Add(v); }
    }

    public class DocumentManager : Component, ISupportInitialize
    {
        private BaseView view;
        private Control containerControl, clientControl;

        public DocumentManager() { }

        public DocumentManager(IContainer container) => container?.Add(this);

        /// <summary>The form or control the view fills.</summary>
        public Control ContainerControl
        {
            get => containerControl;
            set { containerControl = value; Attach(); }
        }

        /// <summary>A control inside the container that the view fills instead.</summary>
        public Control ClientControl
        {
            get => clientControl;
            set { clientControl = value; Attach(); }
        }

        /// <summary>
        /// MenuManager, ShowThumbnailsInTaskBar and MdiParent are only stored here, and nothing in
        /// this stub reads them. DevExpress uses them, for example to show document thumbnails in
        /// the taskbar when ShowThumbnailsInTaskBar is enabled.
        /// </summary>
        public Utils.Menu.IDXMenuManager MenuManager { get; set; }

        public DefaultBoolean ShowThumbnailsInTaskBar { get; set; }

        public Form MdiParent { get; set; }

        public BaseViewCollection ViewCollection { get; } = new BaseViewCollection();

        public BaseView View
        {
            get => view;
            set
            {
                if (view == value) return;
                ViewChanging?.Invoke(this, new ViewEventArgs(value));
                view?.Detach();
                view = value;
                if (view != null) view.Manager = this;
                Attach();
            }
        }

        public event DocumentEventHandler DocumentActivate;

        public event ViewEventHandler ViewChanging;

        internal void RaiseDocumentActivate(BaseDocument document) => DocumentActivate?.Invoke(this, new DocumentEventArgs(document));

        private void Attach()
        {
            Control host = clientControl ?? containerControl;
            if (view != null && host != null)
                view.AttachTo(host);
        }

        public void BeginInit() { }

        public void EndInit() => Attach();
    }
}

namespace DevExpress.XtraBars.Docking2010.Customization
{
    public enum TransitionAnimation { None, Push, Cover, Fade, SegmentedFade, RandomSegmentedFade, HorizontalSlide, VerticalSlide, Dissolve }
}
