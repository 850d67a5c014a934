// Stand-in for DevExpress.XtraEditors.BreadCrumbEdit (DevExpress isn't served): a button edit whose text is the
// selected node's path (captions from the root, joined by the separator); nodes form a tree, the selection keeps a
// back/forward history. The drop-down of child nodes isn't drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class BreadCrumbNode
    {
        public BreadCrumbNode() { ChildNodes = CreateChildNodesCollection(); }

        public BreadCrumbNode(string caption) : this() => Caption = caption;

        public string Caption { get; set; }

        public object Value { get; set; }

        public object Tag { get; set; }

        public bool ShowCaption { get; set; } = true;

        public BreadCrumbNode ParentNode { get; internal set; }

        public BreadCrumbNodeCollection ChildNodes { get; }

        internal RepositoryItemBreadCrumbEdit Properties { get; set; }

        /// <summary>The captions from the root to this node, joined by the editor's separator.</summary>
        public string Path
        {
            get
            {
                var separator = Properties?.PathSeparator ?? "\\";
                var parts = new List<string>();
                for (var n = this; n != null; n = n.ParentNode) parts.Insert(0, n.Caption);
                return string.Join(separator, parts);
            }
        }

        protected virtual BreadCrumbNodeCollection CreateChildNodesCollection() => new BreadCrumbNodeCollection(this, null);

        internal IEnumerable<BreadCrumbNode> SelfAndDescendants() => new[] { this }.Concat(ChildNodes.SelectMany(c => c.SelfAndDescendants()));
    }

    public class BreadCrumbNodeCollection : Collection<BreadCrumbNode>
    {
        private readonly BreadCrumbNode owner;
        private readonly RepositoryItemBreadCrumbEdit properties;

        public BreadCrumbNodeCollection(BreadCrumbNode owner) : this(owner, null) { }

        internal BreadCrumbNodeCollection(BreadCrumbNode owner, RepositoryItemBreadCrumbEdit properties)
        {
            this.owner = owner;
            this.properties = properties;
        }

        protected override void InsertItem(int index, BreadCrumbNode item)
        {
            base.InsertItem(index, item);
            item.ParentNode = owner;
            var p = owner?.Properties ?? properties;
            foreach (var n in item.SelfAndDescendants()) n.Properties = p;
        }
    }

    public class BreadCrumbPathChangedEventArgs : EventArgs
    {
        public BreadCrumbPathChangedEventArgs(string path) => Path = path;

        public string Path { get; }
    }

    public delegate void BreadCrumbPathChangedEventHandler(object sender, BreadCrumbPathChangedEventArgs e);

    public class BreadCrumbNodeClickEventArgs : EventArgs
    {
        public BreadCrumbNodeClickEventArgs(BreadCrumbNode node) => Node = node;

        public BreadCrumbNode Node { get; }
    }

    public delegate void BreadCrumbNodeClickEventHandler(object sender, BreadCrumbNodeClickEventArgs e);

    public class BreadCrumbEdit : ButtonEdit
    {
        private BreadCrumbNode selected;
        private readonly List<BreadCrumbNode> history = new List<BreadCrumbNode>();
        private int position = -1;

        public new RepositoryItemBreadCrumbEdit Properties => (RepositoryItemBreadCrumbEdit)base.Properties;

        public override string EditorTypeName => "BreadCrumbEdit";

        /// <summary>The node shown; choosing one shows its path, records it in the history and raises PathChanged.</summary>
        public BreadCrumbNode SelectedNode
        {
            get => selected;
            set
            {
                if (selected == value) return;
                Select(value);
                if (position < history.Count - 1) history.RemoveRange(position + 1, history.Count - position - 1);
                history.Add(value);
                position = history.Count - 1;
            }
        }

        private void Select(BreadCrumbNode node)
        {
            selected = node;
            Text = node?.Path ?? "";
            Properties.RaisePathChanged(this, Text);
        }

        public void GoUp()
        {
            if (selected?.ParentNode != null) SelectedNode = selected.ParentNode;
        }

        public void GoBack()
        {
            if (position > 0) Select(history[--position]);
        }

        public void GoForward()
        {
            if (position < history.Count - 1) Select(history[++position]);
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemBreadCrumbEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemBreadCrumbEdit() => Nodes = new BreadCrumbNodeCollection(null, this);

        public BreadCrumbNodeCollection Nodes { get; }

        public string PathSeparator { get; set; } = "\\";

        public object Images { get; set; }

        public int RootImageIndex { get; set; } = -1;

        /// <summary>
        /// Never raised in this stub, unlike DevExpress, which raises NodeClick when the user
        /// clicks a node in the editor.
        /// </summary>
        public event BreadCrumbNodeClickEventHandler NodeClick;

        public event BreadCrumbPathChangedEventHandler PathChanged;

        /// <summary>Every node of the tree, parents before their children.</summary>
        public IEnumerable<BreadCrumbNode> GetAllNodes() => Nodes.SelectMany(n => n.SelfAndDescendants()).ToList();

        internal void RaisePathChanged(object sender, string path) => PathChanged?.Invoke(sender, new BreadCrumbPathChangedEventArgs(path));

    }
}
