/*
 * Tree list that browses members of an XPO class and yields a dotted member path for the focused
 * node. It runs in virtual mode. The data source is a tuple of the class and a null member, and
 * every generated node is a tuple of a class and one of its members. Children are built on demand
 * from members marked with AXBindableAttribute, descending into AXDataObject-typed members and
 * XPBaseCollection element types. Setting Component supplies the Session and the ClassInfo, and
 * both must be set for children to appear.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace Alvilia.WinForms.Pokusy
{
    public class XPClassInfoBrowserTreeList : TreeList
    {
        public XPClassInfoBrowserTreeList()
        {
            // A single column sorted ascending with headers hidden; VirtualTreeGetCellValue
            // matches its Name to fill cells.
            this.Columns.AddRange(new TreeListColumn[]
            {
                new TreeListColumn()
                {
                    Caption = "treeListColumn1",
                    Name = "treeListColumn1",
                    Visible = true,
                    VisibleIndex = 0,
                    SortOrder = SortOrder.Ascending
                }
            });
            this.OptionsView.ShowColumns = false;
            this.OptionsView.ShowIndicator = false;
            this.VirtualTreeGetChildNodes += new VirtualTreeGetChildNodesEventHandler(this.treeList1_VirtualTreeGetChildNodes);
            this.VirtualTreeGetCellValue += new VirtualTreeGetCellValueEventHandler(this.treeList1_VirtualTreeGetCellValue);
            this.FocusedNodeChanged += new FocusedNodeChangedEventHandler(this.XPClassInfoBrowserTreeList_FocusedNodeChanged);
            this.OptionsBehavior.Editable = false;
            this.OptionsBehavior.KeepSelectedOnClick = true;
            this.GiveFeedback += XPClassInfoBrowserTreeList_GiveFeedback;
        }

        /// <summary>
        /// Turns off default cursors during drag feedback.
        /// </summary>
        private void XPClassInfoBrowserTreeList_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            e.UseDefaultCursors = false;
        }


        public string SelectedFieldName
        {
            get
            {
                return this._SelectedFieldName;
            }
            set
            {
                this._SelectedFieldName = value;
            }
        }

        /// <summary>
        /// Builds the path by recursing up to a node with no parent. For example, a node for member
        /// Name under a top-level node for member Customer gives "Customer.Name". Returns null for
        /// a null node or for a record that is not a member tuple.
        /// </summary>
        private string GetFieldName(TreeListNode node)
        {
            if (node != null)
            {
                object value = this.GetDataRecordByNode(node);
                if (value is Tuple<XPClassInfo, XPMemberInfo>)
                {
                    Tuple<XPClassInfo, XPMemberInfo> tuple = (Tuple<XPClassInfo, XPMemberInfo>)value;
                    if (node.ParentNode == null)
                    {
                        return tuple.Item2.Name;
                    }
                    return string.Format("{0}.{1}", GetFieldName(node.ParentNode), tuple.Item2.Name);
                }
            }
            return null;
        }
        string _SelectedFieldName;

        private void XPClassInfoBrowserTreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            this.SelectedFieldName = GetFieldName(this.FocusedNode);

        }

        /// <summary>
        /// A member node shows the member's DisplayName. A tuple without a member, the root class
        /// tuple, shows the class FullName.
        /// </summary>
        private void treeList1_VirtualTreeGetCellValue(object sender, VirtualTreeGetCellValueInfo e)
        {
            if (e.Column.Name == "treeListColumn1")
            {
                if (e.Node is Tuple<XPClassInfo, XPMemberInfo>)
                {
                    Tuple<XPClassInfo, XPMemberInfo> classInfoMemberInfo = (Tuple<XPClassInfo, XPMemberInfo>)e.Node;
                    if (classInfoMemberInfo.Item2 != null)
                    {
                        e.CellData = classInfoMemberInfo.Item2.DisplayName;
                    }
                    else
                    {
                        e.CellData = classInfoMemberInfo.Item1.FullName;
                    }
                }
            }
        }

        /// <summary>
        /// For the root tuple (null member), the class itself is expanded. For a member node, an
        /// AXDataObject-typed member expands to that type's class, and an XPBaseCollection member
        /// expands to the last of its generic arguments that is an XPLiteObject type. A member
        /// named This is never expanded. The Children collection is created only when the first
        /// qualifying member is found.
        /// </summary>
        private void treeList1_VirtualTreeGetChildNodes(object sender, VirtualTreeGetChildNodesInfo e)
        {
            if (this.ClassInfo != null && this.Session != null)
            {
                object node = e.Node;
                XPClassInfo classInfo = null;
                if (node is Tuple<XPClassInfo, XPMemberInfo>)
                {
                    Tuple<XPClassInfo, XPMemberInfo> classInfoMemberInfo = (Tuple<XPClassInfo, XPMemberInfo>)node;
                    if (classInfoMemberInfo.Item2 != null)
                    {
                        if (classInfoMemberInfo.Item2.Name != "This")
                        {
                            XPMemberInfo memberInfo = classInfoMemberInfo.Item2;
                            if (typeof(AXDataObject).IsAssignableFrom(memberInfo.MemberType))
                            {
                                classInfo = this.Session.GetClassInfo(memberInfo.MemberType);
                            }
                            if (typeof(XPBaseCollection).IsAssignableFrom(memberInfo.MemberType))
                            {
                                Type[] genericArgs = memberInfo.MemberType.GetGenericArguments();
                                foreach (Type type in genericArgs)
                                {
                                    if (typeof(XPLiteObject).IsAssignableFrom(type))
                                    {
                                        classInfo = this.Session.GetClassInfo(type);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        classInfo = classInfoMemberInfo.Item1;
                    }
                }
                if (classInfo != null)
                {
                    foreach (XPMemberInfo member in classInfo.Members)
                    {
                        if (IsAXMember(member))
                        {
                            if (e.Children == null)
                            {
                                e.Children = new Collection<Tuple<XPClassInfo, XPMemberInfo>>();
                            }
                            Tuple<XPClassInfo, XPMemberInfo> classInfoMemberInfo = new Tuple<XPClassInfo, XPMemberInfo>(classInfo, member);
                            e.Children.Add(classInfoMemberInfo);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Setting a new class rebuilds the tree from a fresh root tuple, and null clears the data
        /// source. Setting the same value returns early and does not reset the tree.
        /// </summary>
        public XPClassInfo ClassInfo
        {
            get { return this._ClassInfo; }
            set
            {
                if (_ClassInfo == value)
                {
                    return;
                }
                this._ClassInfo = value;
                if (value != null)
                {
                    this.DataSource = new Tuple<XPClassInfo, XPMemberInfo>(value, null);
                }
                else
                {
                    this.DataSource = null;
                }
            }
        }
        XPClassInfo _ClassInfo;


        /// <summary>
        /// Only members carrying AXBindableAttribute are listed as nodes.
        /// </summary>
        private bool IsAXMember(XPMemberInfo member)
        {
            return member.FindAttributeInfo(typeof(AXBindableAttribute)) != null;
        }

        public Session Session
        {
            get { return this._Session; }
            set { this._Session = value; }
        }
        Session _Session;

        /// <summary>
        /// Takes the Session from the source's DataSpace and, when a DataType is known, resolves
        /// its class; that resets the tree through ClassInfo. A null value leaves Session and
        /// ClassInfo as they were.
        /// </summary>
        public IAXDataSource Component
        {
            get
            { return this._Component; }
            set
            {
                this._Component = value;
                if (value != null)
                {
                    this.Session = value.DataSpace.Session;
                    if (this.Session != null && value.DataType != null)
                        this.ClassInfo = Session.GetClassInfo(value.DataType);
                }
            }
        }

        IAXDataSource _Component;
    }
}
