using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevExpress.Xpo.Metadata;

namespace Torravio.Framework.Application
{
    /// <summary>
    /// The drop-down of <see cref="PropertyNameEditor"/>: a tree of a class's members (a reference member opens
    /// into its class's members) from which the user picks a member path such as "Adresa.Obec".
    /// </summary>
    public class PropertyPicker : UserControl
    {
        private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private IWindowsFormsEditorService service;

        public PropertyPicker()
        {
            Controls.Add(tree);
            tree.BeforeExpand += (s, e) => FillChildren(e.Node);
            tree.NodeMouseDoubleClick += (s, e) => Pick(e.Node);
            tree.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) Pick(tree.SelectedNode); };
        }

        /// <summary>The picked member path; the current one while nothing was picked.</summary>
        public string SelectedItemPath { get; private set; }

        /// <summary>Shows the members of the class below the edited value and waits until the drop-down closes.</summary>
        public void Show(IWindowsFormsEditorService editorService, XPClassInfo classInfo, string currentPath, bool expandReferences)
        {
            service = editorService;
            rootClass = classInfo;
            SelectedItemPath = currentPath;
            tree.Nodes.Clear();
            AddMembers(tree.Nodes, classInfo, null, expandReferences);
            service.DropDownControl(this);
        }

        private void AddMembers(TreeNodeCollection nodes, XPClassInfo classInfo, string prefix, bool expandReferences)
        {
            foreach (var member in classInfo.Members.Where(m => m.IsPublic).OrderBy(m => m.Name))
            {
                var path = prefix == null ? member.Name : prefix + "." + member.Name;
                var node = new TreeNode(member.Name) { Tag = path };
                if (expandReferences && member.ReferenceType != null)
                {
                    node.Nodes.Add(new TreeNode());
                    node.Name = member.ReferenceType.FullName;
                }
                nodes.Add(node);
                if (path == SelectedItemPath) tree.SelectedNode = node;
            }
        }

        private void FillChildren(TreeNode node)
        {
            if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null) return;
            node.Nodes.Clear();
            var classInfo = rootClass?.Dictionary.Classes.Cast<XPClassInfo>().FirstOrDefault(c => c.FullName == node.Name);
            if (classInfo != null) AddMembers(node.Nodes, classInfo, (string)node.Tag, true);
        }

        private XPClassInfo rootClass;

        private void Pick(TreeNode node)
        {
            if (node?.Tag is string path)
            {
                SelectedItemPath = path;
                service?.CloseDropDown();
            }
        }
    }
}
