// Stand-in for DevExpress.XtraBars.Docking2010.Views (DevExpress isn't served): a view fills its manager's
// container with a panel; documents get their controls from QueryControl, else by creating the type
// named in ControlTypeName.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Docking2010.Views
{
    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(BaseDocument document) => Document = document;
        public BaseDocument Document { get; }
    }

    public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);

    public class QueryControlEventArgs : DocumentEventArgs
    {
        public QueryControlEventArgs(BaseDocument document) : base(document) { }
        public Control Control { get; set; }
    }

    public delegate void QueryControlEventHandler(object sender, QueryControlEventArgs e);

    public class DeferredControlLoadEventArgs : DocumentEventArgs
    {
        public DeferredControlLoadEventArgs(BaseDocument document) : base(document) { }
        public Control Control => Document.Control;
    }

    public delegate void DeferredControlLoadEventHandler(object sender, DeferredControlLoadEventArgs e);

    public class ControlReleasingEventArgs : DocumentEventArgs
    {
        public ControlReleasingEventArgs(BaseDocument document) : base(document) { }
        public bool KeepControl { get; set; }
        public bool DisposeControl { get; set; }
        public bool Cancel { get; set; }
    }

    public delegate void ControlReleasingEventHandler(object sender, ControlReleasingEventArgs e);

    public class BaseDocument : Component, ISupportInitialize
    {
        public BaseDocument() { }

        public BaseDocument(IContainer container) => container?.Add(this);

        public string Caption { get; set; }

        public string ControlName { get; set; }

        public string ControlTypeName { get; set; }

        public object Tag { get; set; }

        public Utils.ImageOptions ImageOptions { get; } = new Utils.ImageOptions();

        /// <summary>The document's control, made when the document is first shown.</summary>
        public Control Control { get; internal set; }

        public BaseView View { get; internal set; }

        public bool IsVisible => Control != null && Control.Visible;

        public void BeginInit() { }

        public void EndInit() { }
    }

    public class BaseDocumentCollection : Collection<BaseDocument>
    {
        private readonly BaseView view;

        internal BaseDocumentCollection(BaseView view) => this.view = view;

        public void AddRange(BaseDocument[] documents) { foreach (var d in documents) Add(d); }

        protected override void InsertItem(int index, BaseDocument item)
        {
            item.View = view;
            base.InsertItem(index, item);
            view.OnDocumentAdded(item);
        }
    }

    public abstract class BaseView : Component, ISupportInitialize
    {
        protected BaseView()
        {
            Documents = new BaseDocumentCollection(this);
        }

        protected BaseView(IContainer container) : this() => container?.Add(this);

        public DocumentManager Manager { get; internal set; }

        public BaseDocumentCollection Documents { get; }

        public string Caption { get; set; }

        public BaseDocument ActiveDocument { get; protected set; }

        /// <summary>The panel the view shows in its manager's container.</summary>
        protected Panel Host { get; } = new Panel { Dock = DockStyle.Fill };

        public event QueryControlEventHandler QueryControl;
        public event ControlReleasingEventHandler ControlReleasing;
        public event DeferredControlLoadEventHandler ControlReleased;
        public event DocumentEventHandler DocumentAdded;
        public event DocumentEventHandler DocumentActivated;
        public event DocumentEventHandler DocumentDeactivated;
        /// <summary>
        /// This stub never raises DocumentClosed. DevExpress raises it after a document of the view
        /// is closed.
        /// </summary>
        public event DocumentEventHandler DocumentClosed;

        internal virtual void OnDocumentAdded(BaseDocument document) => DocumentAdded?.Invoke(this, new DocumentEventArgs(document));

        internal void AttachTo(Control host)
        {
            if (Host.Parent != host)
            {
                host.Controls.Add(Host);
                Host.BringToFront();
            }
            OnAttached();
        }

        internal void Detach() => Host.Parent?.Controls.Remove(Host);

        protected virtual void OnAttached() { }

        /// <summary>Gives the document its control: QueryControl first, else the type named by ControlTypeName.</summary>
        protected internal Control EnsureControl(BaseDocument document)
        {
            if (document == null || document.Control != null && !document.Control.IsDisposed)
                return document?.Control;
            var e = new QueryControlEventArgs(document);
            QueryControl?.Invoke(this, e);
            Control control = e.Control;
            if (control == null && !string.IsNullOrEmpty(document.ControlTypeName))
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(document.ControlTypeName, false)).FirstOrDefault(t => t != null);
                if (type != null)
                    control = (Control)Activator.CreateInstance(type);
            }
            if (control != null)
            {
                control.Name = document.ControlName ?? control.Name;
                control.Dock = DockStyle.Fill;
            }
            document.Control = control;
            return control;
        }

        /// <summary>Lets go of the document's control; disposes it when a ControlReleasing handler asks.</summary>
        public void ReleaseDeferredLoadControl(BaseDocument document)
        {
            if (document?.Control == null)
                return;
            var e = new ControlReleasingEventArgs(document);
            ControlReleasing?.Invoke(this, e);
            if (e.Cancel || e.KeepControl)
                return;
            Control control = document.Control;
            control.Parent?.Controls.Remove(control);
            document.Control = null;
            if (e.DisposeControl)
                control.Dispose();
            ControlReleased?.Invoke(this, new DeferredControlLoadEventArgs(document));
        }

        protected void RaiseDocumentActivated(BaseDocument document)
        {
            DocumentActivated?.Invoke(this, new DocumentEventArgs(document));
            Manager?.RaiseDocumentActivate(document);
        }

        protected void RaiseDocumentDeactivated(BaseDocument document) => DocumentDeactivated?.Invoke(this, new DocumentEventArgs(document));

        public void BeginInit() { }

        public void EndInit() { }
    }
}

namespace DevExpress.XtraBars.Docking2010.Views.NoDocuments
{
    /// <summary>A view that shows no documents.</summary>
    public class NoDocumentsView : BaseView
    {
        public NoDocumentsView() { }
        public NoDocumentsView(IContainer container) : base(container) { }
    }
}

namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
    public class DocumentGroupProperties
    {
        /// <summary>
        /// TabbedView in this stub never reads ShowTabHeader, so the WinForms TabControl always
        /// shows its tab headers. DevExpress hides the headers when this is false.
        /// </summary>
        public bool ShowTabHeader { get; set; } = true;
    }

    /// <summary>A view showing its documents' controls as tab pages.</summary>
    public class TabbedView : BaseView
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };

        public TabbedView()
        {
            Host.Controls.Add(tabs);
        }

        public TabbedView(IContainer container) : this() => container?.Add(this);

        public DocumentGroupProperties DocumentGroupProperties { get; } = new DocumentGroupProperties();

        internal override void OnDocumentAdded(BaseDocument document)
        {
            var page = new TabPage(document.Caption ?? "");
            Control control = EnsureControl(document);
            if (control != null)
                page.Controls.Add(control);
            tabs.TabPages.Add(page);
            base.OnDocumentAdded(document);
        }
    }
}

namespace DevExpress.XtraBars.Docking2010.Views.Widget
{
    public class Document : BaseDocument
    {
        public Document() { }
        public Document(IContainer container) : base(container) { }
    }

    public class StackGroup : Component, ISupportInitialize
    {
        public StackGroup() { }
        public StackGroup(IContainer container) => container?.Add(this);

        public DocumentCollection Items { get; } = new DocumentCollection();

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class DocumentCollection : Collection<Document>
    {
        public void AddRange(Document[] documents) { foreach (var d in documents) Add(d); }
    }

    public class StackGroupCollection : Collection<StackGroup>
    {
        public void AddRange(StackGroup[] groups) { foreach (var g in groups) Add(g); }
    }

    /// <summary>A view showing its stack groups side by side, each stacking its documents' controls.</summary>
    public class WidgetView : BaseView
    {
        public WidgetView() { }
        public WidgetView(IContainer container) : base(container) { }

        public StackGroupCollection StackGroups { get; } = new StackGroupCollection();

        protected override void OnAttached()
        {
            Host.Controls.Clear();
            var columns = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = Math.Max(1, StackGroups.Count) };
            for (int i = 0; i < StackGroups.Count; i++)
            {
                columns.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / StackGroups.Count));
                var stack = new TableLayoutPanel { Dock = DockStyle.Fill, RowCount = Math.Max(1, StackGroups[i].Items.Count) };
                foreach (Document document in StackGroups[i].Items)
                {
                    stack.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / StackGroups[i].Items.Count));
                    Control control = EnsureControl(document);
                    if (control != null) stack.Controls.Add(control);
                }
                columns.Controls.Add(stack, i, 0);
            }
            Host.Controls.Add(columns);
        }
    }
}
