/*
 * Shows an object graph in a virtual-mode tree list, starting from the object assigned to Form.
 * Setting Form wraps it in a ComponentObject and makes that the DataSource, so the wrapper is the
 * root. The virtual-tree handlers then supply children on demand. The wrapper yields its
 * component, a serializable collection yields its own items, and any other object yields the
 * values of its properties typed as IAXSerializable, except AXForm-typed ones. The single column
 * shows each node object itself.
 */
using System.Collections.Generic;
using System.Reflection;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.Data;
using DevExpress.Xpo;
using System.ComponentModel;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Collections;

namespace Torravio.Win.Controls
{
    public class AXSiteBrowserTreeList : AXTransparentTreeList
    {
        IAXSerializable _Form;

        public AXSiteBrowserTreeList()
        {

            // One column drawn with HTML support and sorted ascending by display text.
            DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn1.Caption = "treeListColumn1";
            treeListColumn1.Name = "treeListColumn1";
            treeListColumn1.Visible = true;
            treeListColumn1.VisibleIndex = 0;
            treeListColumn1.SortMode = DevExpress.XtraGrid.ColumnSortMode.DisplayText;
            treeListColumn1.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            treeListColumn1.ColumnEdit = new RepositoryItemTextEdit() { AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True };
            this.OptionsSelection.MultiSelect = true; 
            this.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {treeListColumn1});
            // The virtual-tree handlers are attached only at runtime, so the designer never walks
            // the object graph.
            if (!IsDesignMode)
            {

                    this.VirtualTreeGetChildNodes += new DevExpress.XtraTreeList.VirtualTreeGetChildNodesEventHandler(this.treeList1_VirtualTreeGetChildNodes);
                    this.VirtualTreeGetCellValue += new DevExpress.XtraTreeList.VirtualTreeGetCellValueEventHandler(this.treeList1_VirtualTreeGetCellValue);


            }

        }
        /// <summary>
        /// Reports false when the focused node has no data record, for example when nothing is
        /// focused.
        /// </summary>
        public bool IsFocusedNodeISerColl()
        {
            var node = GetDataRecordByNode(FocusedNode);
            if (node == null)
            {
                return false;
            }
            else
            {
                return typeof(IAXSerializialbleCollection).IsAssignableFrom(node.GetType());
            }
        }
        void treeList1_VirtualTreeGetCellValue(object sender, DevExpress.XtraTreeList.VirtualTreeGetCellValueInfo e)
        {
            if (e.Column.Name == "treeListColumn1")
            {
                // The cell value is the node object itself; for the root, ComponentObject's
                // ToString supplies the component's text.
                e.CellData = e.Node;
            }
        }

        void treeList1_VirtualTreeGetChildNodes(object sender, DevExpress.XtraTreeList.VirtualTreeGetChildNodesInfo e)
        {
            object node = e.Node;

            if (e.Node is ComponentObject)
            {
                // The root wrapper always has exactly one child: the assigned component.
                e.Children = new ArrayList() { ((ComponentObject)e.Node).Component };
            }
            else if (node is IAXSerializialbleCollection)
            {
                e.Children = (IList)node;
            }
            else if (node != null)
            {
                foreach (PropertyInfo pi in node.GetType().GetProperties())
                {
                    var tmpAttr = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<AXSerializableAttribute>(pi);
                    // AXForm-typed properties are skipped, so a property pointing to another form
                    // is not expanded as a child.
                    if (typeof(IAXSerializable).IsAssignableFrom(pi.PropertyType) && !typeof(Framework.AXForm).IsAssignableFrom(pi.PropertyType))
                    {
                        // The property value is added even when it is null. Children stays null
                        // when no property qualifies, which makes the node a leaf.
                        object tmp = pi.GetValue(node, null);
                        if (e.Children == null)
                        {
                            e.Children = new System.Collections.ObjectModel.Collection<object>();
                        }
                        e.Children.Add(tmp);
                    }
                }
            }
        }
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public IAXSerializable Form
        {
            get
            {
                return _Form;
            }
            set
            {
                _Form = value;
                if (!IsDesignMode)
                {
                    // The wrapper gives the tree a single root node above the assigned object.
                    DataSource = new ComponentObject() { Component = value };
                }
                // After loading, the first node is focused and expanded so the assigned object's
                // children show at once.
                if (this.Nodes.FirstNode != null)
                {
                    MoveFirst();
                    this.Nodes.FirstNode.Expanded = true;
                }

            }
        }

        /// <summary>
        /// Root wrapper whose display text delegates to the wrapped component.
        /// </summary>
        class ComponentObject
        {
            public IAXSerializable Component;
            public override string ToString()
            {
                return Component.ToString();
            }
        }

    }
}
