/*
 * Lets a grid cell editor open the DevExpress condition expression editor for a persistent class.
 * AXColumnInfo builds the tree of fields the editor offers from the framework metadata, one node
 * per member. The tree can be walked down through each member's own metadata. The edited text
 * comes from the provider's active editor, and a confirmed expression is written back as the
 * focused cell value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Design;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo;
using Torravio.Framework;
using DevExpress.Data;

namespace Torravio.Win.Controls
{
    public class AXExpressionEditRepository : RepositoryItemButtonEdit
    {
        public AXExpressionEditRepository()
        {
            this.ButtonClick += new ButtonPressedEventHandler(AXExpressionEdit_ButtonClick);
        }

        /// <summary>
        /// Does nothing until both ClassInfo and Provider are assigned. The dialog starts from the
        /// text in the active editor, and the result is written back only when the user confirms
        /// with OK.
        /// </summary>
        void AXExpressionEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (this.ClassInfo != null)
            {
                if (Provider != null)
                {
                    var data = new AXColumnInfo(SupervisorCore.GetMetadata(ClassInfo.ClassType))
                    {
                        UnboundExpression = Provider.ActiveEditor.Text
                    };
                    using (ConditionExpressionEditorForm f = new ConditionExpressionEditorForm(data, null))
                    {
                        if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            ((AXGridView)(object)Provider).SetFocusedValue(f.Expression);
                    }
                }
            }
        }

        public IAXActiveEditorProvider Provider;

        public XPClassInfo ClassInfo
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Adapts framework metadata to IDataColumnInfo so the expression editor can list fields. Each
    /// node takes its name, caption and field name from the member's Name.
    /// </summary>
    public class AXColumnInfo : IDataColumnInfo
    {
        AXMetadata Metadata;
        /// <summary>
        /// init runs last and assigns Metadata again from ThisMemberInfo.GetMemberMetadata(). The
        /// field therefore ends up holding that result, not the argument passed in.
        /// </summary>
        public AXColumnInfo(AXMetadata metadata)
        {
            Metadata = metadata;
            init(metadata.ThisMemberInfo);
            
        }

        public AXColumnInfo(AXMemberInfo info)
        {
            init(info);
        }

        private void init(AXMemberInfo info)
        {
            Name = info.Name;
            Caption = info.Name;
            FieldName = info.Name;
            FieldType = info.MemberType;
            Metadata = info.GetMemberMetadata();
        }
        

        /// <summary>
        /// Builds a new list on every read. It holds only persistent or persistent-alias members,
        /// each wrapped in a child AXColumnInfo whose own Columns can be expanded in turn. It
        /// returns null, not an empty list, when the node has no metadata.
        /// </summary>
        public List<IDataColumnInfo> Columns
        {

            get
            {
                if (Metadata == null) return null;
                return Metadata.Members.Values
                    .Where(x => x.IsPersistent || x.IsPersistentAlias)
                    .Select(x => new AXColumnInfo(x)).OfType<IDataColumnInfo>()
                    .ToList();
            }
        }


        public string UnboundExpression { get; set; }

        public string Caption
        {
            get; private

                set;
        }

        public string FieldName
        {
            get; private set;
        }

        public string Name
        {
            get; private set;
        }

        public Type FieldType
        {
            get; private  set;
        }

        public DataControllerBase Controller { get; }
    }
}
