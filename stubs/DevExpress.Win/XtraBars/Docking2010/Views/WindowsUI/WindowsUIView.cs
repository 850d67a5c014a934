// Stand-in for DevExpress.XtraBars.Docking2010.Views.WindowsUI (DevExpress isn't served): a full-window
// navigation view. Its panel shows a header (back button, caption, the container's buttons, the view's
// actions) over the active content container: a tile container as large buttons by group, a page as its
// document's control, a page group as document buttons over the active document's control. A flyout shows
// as a modal dialog with its document and its message-box buttons. Clicking a tile raises its Click and
// goes to its ActivationTarget; Back goes to the previous container.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ButtonPanel;

namespace DevExpress.XtraBars.Docking2010.Views.WindowsUI
{
    public interface IContentContainer
    {
        string Caption { get; set; }
        string Name { get; set; }
        IContentContainer Parent { get; set; }
        ContentContainerInfo Info { get; }
    }

    public class ContentContainerInfo
    {
        public ContentContainerHeaderInfo HeaderInfo { get; } = new ContentContainerHeaderInfo();
    }

    public class ContentContainerHeaderInfo
    {
        public ButtonInfo ButtonInfo { get; } = new ButtonInfo { Button = new WindowsUIButton { Caption = "<" } };
    }

    public class ContentContainerProperties
    {
        public int IndentBetweenGroups { get; set; }
        public int IndentBetweenItems { get; set; }
        public VertAlignment VerticalContentAlignment { get; set; }
        /// <summary>The size of a tile container's tiles, in pixels (0: the tiles' own sizes).</summary>
        public int ItemSize { get; set; }
        public int ColumnCount { get; set; }
        public int RowCount { get; set; }
        public HorzAlignment HorizontalContentAlignment { get; set; }
        public DefaultBoolean ShowGroupText { get; set; }
        public Orientation Orientation { get; set; }
        public int LargeItemWidth { get; set; }
        public System.Windows.Forms.Padding Margin { get; set; }
        public DefaultBoolean ShowCaption { get; set; }
        public DefaultBoolean ShowPageHeaders { get; set; }
        public DefaultBoolean DestroyOnRemovingChildren { get; set; }
        public Customization.TransitionAnimation SwitchDocumentAnimationMode { get; set; }
        public bool AllowDrag { get; set; }
        public bool AllowDragTilesBetweenGroups { get; set; }
        public TileItemCheckMode ItemCheckMode { get; set; }
        public DefaultBoolean AllowGlyphSkinning { get; set; }
        public DefaultBoolean AllowHtmlDraw { get; set; }
        public DefaultBoolean AllowCheck { get; set; }
        public TextShowMode TextShowMode { get; set; }
    }

    public enum TextShowMode { Default, Always, Hover }

    public class ButtonCollection : Collection<IBaseButton>
    {
        public void AddRange(IBaseButton[] buttons) { foreach (var b in buttons) Add(b); }
    }

    public abstract class BaseContentContainer : Component, IContentContainer, ISupportInitialize
    {
        protected BaseContentContainer() { }

        protected BaseContentContainer(IContainer container) => container?.Add(this);

        public string Caption { get; set; }
        public string Name { get; set; }
        public IContentContainer Parent { get; set; }
        public object Tag { get; set; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public ButtonCollection Buttons { get; } = new ButtonCollection();
        public ContentContainerProperties Properties { get; } = new ContentContainerProperties();
        public ContentContainerInfo Info { get; } = new ContentContainerInfo();

        public event ButtonEventHandler ButtonClick;

        internal void RaiseButtonClick(IBaseButton button) => ButtonClick?.Invoke(this, new ButtonEventArgs(button));

        /// <summary>The documents the container shows.</summary>
        internal abstract IEnumerable<BaseDocument> ContainedDocuments { get; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class Document : BaseDocument
    {
        public Document() { }
        public Document(IContainer container) : base(container) { }
    }

    public class DocumentCollection : Collection<Document>
    {
        public void AddRange(Document[] documents) { foreach (var d in documents) Add(d); }
    }

    public class Page : BaseContentContainer
    {
        public Page() { }
        public Page(IContainer container) : base(container) { }

        public Document Document { get; set; }

        internal override IEnumerable<BaseDocument> ContainedDocuments { get { if (Document != null) yield return Document; } }
    }

    public class PageGroup : BaseContentContainer
    {
        public PageGroup() { }
        public PageGroup(IContainer container) : base(container) { }

        public DocumentCollection Items { get; } = new DocumentCollection();

        internal Document Active { get; set; }

        public event DocumentHeaderClickEventHandler HeaderClick;

        internal void RaiseHeaderClick(Document d) => HeaderClick?.Invoke(this, new DocumentHeaderClickEventArgs(d));

        internal override IEnumerable<BaseDocument> ContainedDocuments => Items;
    }

    public class Flyout : BaseContentContainer
    {
        public Flyout() { }
        public Flyout(IContainer container) : base(container) { }

        public Document Document { get; set; }

        public MessageBoxButtons FlyoutButtons { get; set; } = MessageBoxButtons.OK;

        /// <summary>The message the flyout shows (over its caption) when it has no document.</summary>
        public FlyoutAction Action { get; set; }

        internal override IEnumerable<BaseDocument> ContainedDocuments { get { if (Document != null) yield return Document; } }
    }

    public class TileContainer : BaseContentContainer
    {
        private readonly Dictionary<BaseTile, int> ids = new Dictionary<BaseTile, int>();

        public TileContainer() { }
        public TileContainer(IContainer container) : base(container) { }

        public BaseTileCollection Items { get; } = new BaseTileCollection();

        /// <summary>The order of the tile among the container's tiles.</summary>
        public void SetID(BaseTile tile, int id) => ids[tile] = id;

        internal int GetID(BaseTile tile) => ids.TryGetValue(tile, out int id) ? id : int.MaxValue;

        internal override IEnumerable<BaseDocument> ContainedDocuments => Enumerable.Empty<BaseDocument>();
    }

    public class BaseTileCollection : Collection<BaseTile>
    {
        public void AddRange(BaseTile[] tiles) { foreach (var t in tiles) Add(t); }
    }

    public class TileProperties
    {
        public TileItemSize ItemSize { get; set; }
        public DefaultBoolean AllowGlyphSkinning { get; set; }
        public DefaultBoolean AllowHtmlDraw { get; set; }
        public bool AllowCheck { get; set; }
        public TileItemContentShowMode TextShowMode { get; set; }
    }

    public class BaseTile : Component, ISupportInitialize
    {
        public BaseTile() { }
        public BaseTile(IContainer container) => container?.Add(this);

        public string Name { get; set; }
        public string Caption { get; set; }
        public string Group { get; set; }
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
        public IContentContainer ActivationTarget { get; set; }
        public TileItemElementCollection Elements { get; } = new TileItemElementCollection();
        public TileItemAppearances Appearances { get; } = new TileItemAppearances();
        public TileProperties Properties { get; } = new TileProperties();
        public ImageOptions ImageOptions { get; } = new ImageOptions();

        public event TileClickEventHandler Click;

        internal bool RaiseClick()
        {
            var e = new TileClickEventArgs(this);
            Click?.Invoke(this, e);
            return e.Handled;
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class Tile : BaseTile
    {
        public Tile() { }
        public Tile(IContainer container) : base(container) { }

        public Document Document { get; set; }
    }

    public class ContentContainerCollection : Collection<IContentContainer>
    {
        public void AddRange(IContentContainer[] containers) { foreach (var c in containers) Add(c); }
    }

    public class FlyoutProperties
    {
        public AppearanceObject AppearanceButtons { get; } = new AppearanceObject();
        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class TileContainerProperties : ContentContainerProperties
    {
    }

    /// <summary>Moves the view home or back.</summary>
    public class WindowsUIViewController
    {
        private readonly WindowsUIView view;

        internal WindowsUIViewController(WindowsUIView view) => this.view = view;

        public void Home() => view.GoHome();

        public void Back() => view.GoBack();
    }

    public class WindowsUIView : BaseView
    {
        private readonly Panel header = new Panel { Dock = DockStyle.Top, Height = 48 };
        /// <summary>
        /// The back button here is a plain WinForms Button with an arrow as its text. DevExpress
        /// draws its own back button in the view's header.
        /// </summary>
        private readonly Button back = new Button { Text = "←", Dock = DockStyle.Left, Width = 48, FlatStyle = FlatStyle.Flat };
        private readonly Label caption = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Font = new Font(SystemFonts.DefaultFont.FontFamily, 14f) };
        private readonly FlowLayoutPanel headerButtons = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
        private readonly Panel content = new Panel { Dock = DockStyle.Fill };
        private readonly Stack<IContentContainer> history = new Stack<IContentContainer>();

        public WindowsUIView()
        {
            header.Controls.Add(caption);
            header.Controls.Add(headerButtons);
            header.Controls.Add(back);
            Host.Controls.Add(content);
            Host.Controls.Add(header);
            back.Click += (s, e) => OnBack();
            Controller = new WindowsUIViewController(this);
        }

        public WindowsUIView(IContainer container) : this() => container?.Add(this);

        public ContentContainerCollection ContentContainers { get; } = new ContentContainerCollection();

        public BaseTileCollection Tiles { get; } = new BaseTileCollection();

        public Collection<IContentContainerAction> ContentContainerActions { get; } = new Collection<IContentContainerAction>();

        public FlyoutProperties FlyoutProperties { get; } = new FlyoutProperties();

        public TileContainerProperties TileContainerProperties { get; } = new TileContainerProperties();

        public TileProperties TileProperties { get; } = new TileProperties();

        /// <summary>
        /// These five settings are only stored in this stub. It shows no transition animation,
        /// loading indicator, splash screen or snapping, and it does not move the window by its
        /// caption, whatever they are set to. DevExpress acts on each of them when it is enabled.
        /// </summary>
        public DefaultBoolean AllowCaptionDragMove { get; set; }
        public DefaultBoolean UseLoadingIndicator { get; set; }
        public DefaultBoolean UseSnappingEmulation { get; set; }
        public DefaultBoolean UseSplashScreen { get; set; }
        public DefaultBoolean UseTransitionAnimation { get; set; }

        public WindowsUIViewController Controller { get; }

        public IContentContainer ActiveContentContainer { get; private set; }

        public Flyout ActiveFlyoutContainer { get; private set; }

        public new BaseDocument ActiveDocument
        {
            get => base.ActiveDocument;
            private set => base.ActiveDocument = value;
        }

        public event ContentContainerEventHandler ContentContainerActivated;
        public event ContentContainerEventHandler ContentContainerDeactivated;
        /// <summary>
        /// This stub never raises NavigationBarsShowing, ContentContainerActionCustomization or
        /// CustomDrawBackButton. DevExpress raises them when its navigation bars are about to show,
        /// when a container's actions are being customized, and when the back button is drawn.
        /// </summary>
        public event NavigationBarsCancelEventHandler NavigationBarsShowing;
        public event BackButtonClickEventHandler BackButtonClick;
        public event ContentContainerActionCustomizationEventHandler ContentContainerActionCustomization;
        public event CustomDrawBackButtonEventHandler CustomDrawBackButton;
        public event NavigationEventHandler NavigatedTo;
        public event NavigationEventHandler NavigatedFrom;
        public event FlyoutResultEventHandler FlyoutHidden;

        protected override void OnAttached()
        {
            if (ActiveContentContainer == null)
                GoHome();
        }

        /// <summary>The container nothing else holds: the first one without a parent.</summary>
        private IContentContainer Home =>
            ContentContainers.FirstOrDefault(c => c.Parent == null && c is TileContainer) ?? ContentContainers.FirstOrDefault(c => c.Parent == null);

        internal void GoHome()
        {
            history.Clear();
            if (Home != null)
                Navigate(Home, null, NavigationMode.New, false);
        }

        internal void GoBack()
        {
            IContentContainer target = history.Count > 0 ? history.Pop() : ActiveContentContainer?.Parent;
            if (target != null)
                Navigate(target, null, NavigationMode.Back, false);
        }

        private void OnBack()
        {
            var e = new BackButtonClickEventArgs();
            BackButtonClick?.Invoke(this, e);
            if (!e.Handled)
                GoBack();
        }

        public void ActivateContainer(IContentContainer container)
        {
            if (container is Flyout flyout)
            {
                ShowFlyoutDialog(flyout);
                return;
            }
            if (container != null && container != ActiveContentContainer)
                Navigate(container, null, NavigationMode.New, true);
        }

        /// <summary>Makes the document's control and shows it if its container is the active one.</summary>
        public void ActivateDocument(BaseDocument document)
        {
            if (document == null)
                return;
            EnsureControl(document);
            var owner = ContentContainers.OfType<BaseContentContainer>().FirstOrDefault(c => c.ContainedDocuments.Contains(document));
            if (owner is PageGroup group && document is Document d)
                group.Active = d;
            if (owner == ActiveContentContainer && owner != null)
                ShowContent();
        }

        private void Navigate(IContentContainer target, BaseDocument document, NavigationMode mode, bool remember, object tag = null)
        {
            IContentContainer source = ActiveContentContainer;
            if (source != null)
            {
                NavigatedFrom?.Invoke(this, new NavigationEventArgs(source, target, ActiveDocument, mode));
                ContentContainerDeactivated?.Invoke(this, new ContentContainerEventArgs(source));
                if (remember)
                    history.Push(source);
            }
            ActiveContentContainer = target;
            ShowContent();
            ContentContainerActivated?.Invoke(this, new ContentContainerEventArgs(target));
            NavigatedTo?.Invoke(this, new NavigationEventArgs(source, target, ActiveDocument, mode == NavigationMode.Back ? NavigationMode.FromPreviousPage : mode) { Tag = tag });
        }

        /// <summary>Shows the active container in the content panel.</summary>
        private void ShowContent()
        {
            IContentContainer container = ActiveContentContainer;
            caption.Text = container?.Caption ?? Caption;
            back.Visible = container != null && container != Home;
            headerButtons.Controls.Clear();
            foreach (IBaseButton b in (container as BaseContentContainer)?.Buttons ?? new ButtonCollection())
            {
                IBaseButton button = b;
                var c = new Button { Text = b.Properties.Caption, Image = b.Properties.Image, AutoSize = true, Enabled = b.Properties.Enabled, Visible = b.Properties.Visible };
                c.Click += (s, e) =>
                {
                    if (button is WindowsUIButton w && w.Style == ButtonStyle.CheckButton)
                        w.Checked = !w.Checked;
                    ((BaseContentContainer)container).RaiseButtonClick(button);
                };
                headerButtons.Controls.Add(c);
            }
            // Every DelegateAction becomes a plain button in the header, whatever its Type, Edge
            // and Behavior. Its Enabled state is read only once, when the content is shown.
            // DevExpress places these actions on its navigation bars instead.
            foreach (DelegateAction action in ContentContainerActions.OfType<DelegateAction>())
            {
                DelegateAction a = action;
                var c = new Button { Text = a.Caption, AutoSize = true, Enabled = a.CanExecute() };
                c.Click += (s, e) => a.Execute();
                headerButtons.Controls.Add(c);
            }

            BaseDocument previous = ActiveDocument;
            foreach (Control c in content.Controls.Cast<Control>().ToArray())
                content.Controls.Remove(c);
            ActiveDocument = null;
            switch (container)
            {
                case TileContainer tiles:
                    content.Controls.Add(TilePanel(tiles));
                    break;
                case Page page:
                    ShowDocument(page.Document, content);
                    break;
                case PageGroup group:
                    // This stub shows a page group's document headers as toggle-style RadioButtons
                    // even when ShowPageHeaders is set to hide them, unlike DevExpress, which
                    // honors that setting.
                    Document active = group.Active ?? group.Items.FirstOrDefault();
                    var pages = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 40 };
                    foreach (Document d in group.Items)
                    {
                        Document doc = d;
                        var b = new RadioButton { Text = d.Caption, Appearance = Appearance.Button, AutoSize = true, Checked = d == active };
                        b.Click += (s, e) => { group.RaiseHeaderClick(doc); group.Active = doc; ShowContent(); };
                        pages.Controls.Add(b);
                    }
                    var body = new Panel { Dock = DockStyle.Fill };
                    content.Controls.Add(body);
                    content.Controls.Add(pages);
                    ShowDocument(active, body);
                    break;
            }
            if (previous != null && previous != ActiveDocument)
                RaiseDocumentDeactivated(previous);
            if (ActiveDocument != null && ActiveDocument != previous)
                RaiseDocumentActivated(ActiveDocument);
        }

        private void ShowDocument(BaseDocument document, Control parent)
        {
            Control control = EnsureControl(document);
            if (control == null)
                return;
            control.Dock = DockStyle.Fill;
            parent.Controls.Add(control);
            ActiveDocument = document;
        }

        private static readonly Dictionary<TileItemSize, Size> TileSizes = new Dictionary<TileItemSize, Size>
        {
            [TileItemSize.Small] = new Size(70, 70), [TileItemSize.Medium] = new Size(150, 150),
            [TileItemSize.Default] = new Size(150, 150), [TileItemSize.Wide] = new Size(310, 150), [TileItemSize.Large] = new Size(310, 310)
        };

        /// <summary>The size of a tile; a container's item size (pixels) stands for a medium tile's side.</summary>
        private static Size TileSize(TileItemSize size, int itemSize)
        {
            Size s = TileSizes[size];
            return itemSize > 0 ? new Size(s.Width * itemSize / 150, s.Height * itemSize / 150) : s;
        }

        /// <summary>The tiles as large buttons, group by group, in the order of their ids.</summary>
        private Control TilePanel(TileContainer container)
        {
            // DevExpress draws tile items itself and places each element by its own alignment.
            // This stub makes one WinForms Button per tile instead: the texts of its elements are
            // joined line by line, and the first element image found is used.
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, Padding = new System.Windows.Forms.Padding(20) };
            foreach (var group in container.Items.Where(t => t.Visible).OrderBy(container.GetID).GroupBy(t => t.Group ?? ""))
            {
                if (group.Key.Length > 0)
                    panel.Controls.Add(new Label { Text = group.Key, AutoSize = true, Font = new Font(SystemFonts.DefaultFont.FontFamily, 12f) });
                panel.SetFlowBreak(panel.Controls.Count > 0 ? panel.Controls[panel.Controls.Count - 1] : panel, group.Key.Length > 0);
                foreach (BaseTile tile in group)
                {
                    BaseTile t = tile;
                    string text = string.Join(Environment.NewLine, t.Elements.Select(e => e.Text).Where(s => !string.IsNullOrEmpty(s)));
                    var button = new Button
                    {
                        Text = string.IsNullOrEmpty(text) ? t.Caption ?? t.Name : text, Size = TileSize(t.Properties.ItemSize, container.Properties.ItemSize),
                        FlatStyle = FlatStyle.Flat, Margin = new System.Windows.Forms.Padding(Math.Max(3, container.Properties.IndentBetweenItems / 2)),
                        Image = t.Elements.Select(e => e.ImageOptions.Image).FirstOrDefault(i => i != null), TextImageRelation = TextImageRelation.ImageAboveText
                    };
                    if (t.Appearances.Normal.Options.UseBackColor) button.BackColor = t.Appearances.Normal.BackColor;
                    if (t.Appearances.Normal.Options.UseForeColor) button.ForeColor = t.Appearances.Normal.ForeColor;
                    button.Click += (s, e) => OnTileClick(t);
                    panel.Controls.Add(button);
                }
            }
            return panel;
        }

        private void OnTileClick(BaseTile tile)
        {
            if (tile.RaiseClick())
                return;
            if (tile.ActivationTarget is Flyout)
                ActivateContainer(tile.ActivationTarget);
            else if (tile.ActivationTarget != null && tile.ActivationTarget != ActiveContentContainer)
                Navigate(tile.ActivationTarget, null, NavigationMode.New, true, tile.Tag);
            if (tile is Tile t && t.Document != null)
                ActivateDocument(t.Document);
        }

        /// <summary>Shows the flyout as a modal dialog with its document and buttons; raises FlyoutHidden.</summary>
        public DialogResult ShowFlyoutDialog(Flyout flyout)
        {
            ActiveFlyoutContainer = flyout;
            DialogResult result;
            using (var form = new Form
            {
                Text = flyout.Action?.Caption ?? flyout.Caption ?? "", StartPosition = FormStartPosition.CenterParent, FormBorderStyle = FormBorderStyle.FixedDialog,
                MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, ClientSize = new Size(600, 160)
            })
            {
                var label = new Label { Text = flyout.Action?.Caption ?? flyout.Caption ?? "", Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(SystemFonts.DefaultFont.FontFamily, 14f) };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 56, FlowDirection = FlowDirection.RightToLeft };
                foreach (DialogResult r in Enumerable.Reverse(Results(flyout.FlyoutButtons)))
                {
                    // The button's text is the DialogResult's enum name, such as OK or Cancel, not
                    // a localized caption as in DevExpress's flyout buttons.
                    var b = new Button { Text = r.ToString(), DialogResult = r, Size = new Size(120, 44) };
                    if (FlyoutProperties.AppearanceButtons.Options.UseBackColor) b.BackColor = FlyoutProperties.AppearanceButtons.BackColor;
                    if (FlyoutProperties.AppearanceButtons.Options.UseForeColor) b.ForeColor = FlyoutProperties.AppearanceButtons.ForeColor;
                    buttons.Controls.Add(b);
                }
                Control control = EnsureControl(flyout.Document);
                if (control != null)
                {
                    form.ClientSize = new Size(Math.Max(600, control.Width), control.Height + 100);
                    control.Dock = DockStyle.Fill;
                    form.Controls.Add(control);
                }
                form.Controls.Add(buttons);
                form.Controls.Add(label);
                result = form.ShowDialog(Host.FindForm());
                control?.Parent?.Controls.Remove(control);
            }
            FlyoutHidden?.Invoke(this, new FlyoutResultEventArgs(result));
            ActiveFlyoutContainer = null;
            return result;
        }

        private static DialogResult[] Results(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Retry, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                default: return new[] { DialogResult.OK };
            }
        }
    }
}
