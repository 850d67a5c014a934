/*
 * A button editor for unbound-column expressions over an XPO persistent type. A click opens the
 * DevExpress unbound expression editor, fed by XPClassInfoIDataPropertyInfoWrapper as the root
 * node. XPMemberInfoIDataPropertyInfoWrapper nodes describe each member. Members whose type is a
 * persistent object can be expanded into their own members. Each session is opened per click and
 * disposed when the dialog closes, and a confirmed expression replaces EditValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Torravio.Framework;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Design;
using DevExpress.XtraEditors.Controls;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo;
using DevExpress.Data;

namespace Torravio.Win.Controls
{
    public class AXExpressionEdit : ButtonEdit
    {
        Type _DataType;

        public AXExpressionEdit()
        {
            this.ButtonClick += new ButtonPressedEventHandler(AXExpressionEdit_ButtonClick);
        }
        /// <summary>
        /// Acts only when DataType is XPBaseObject or derives from it. A null DataType makes
        /// IsAssignableFrom return false, so the click is ignored. The session has to stay open
        /// while the dialog runs, because the wrappers resolve nested class info through it on
        /// demand.
        /// </summary>
        void AXExpressionEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if ((typeof(XPBaseObject)).IsAssignableFrom(this.DataType))
            {
                using (var session = SupervisorCore.GetSession())
                {
                    var wrapper = new XPClassInfoIDataPropertyInfoWrapper(session, session.GetClassInfo(this.DataType), this.Text);
                    using (UnboundColumnExpressionEditorForm f = new UnboundColumnExpressionEditorForm(wrapper, null))
                    {
                        if (f.ShowDialog() == DialogResult.OK)
                            this.EditValue = f.Expression;
                    }
                }
            }
        }

        public Type DataType
        {
            get
            {
                return _DataType;
            }
            set
            {
                _DataType = value;
            }
        }

    }

    /// <summary>
    /// The root node of the field tree. Only Columns and UnboundExpression carry data; the caption,
    /// name, field name, type and controller are all null.
    /// </summary>
    public sealed class XPClassInfoIDataPropertyInfoWrapper : IDataColumnInfo
    {
        private readonly XPClassInfo classInfo;
        Session _session;
        public XPClassInfoIDataPropertyInfoWrapper(Session session, XPClassInfo classInfo, string expression)
        {
            this.classInfo = classInfo;
            this.Expression = expression;
            _session = session;
        }

        /// <summary>
        /// The starting expression shown in the editor, taken from the edit box's text when the
        /// button is clicked.
        /// </summary>
        public string Expression;

        string IDataColumnInfo.Caption {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Lists the persistent properties first and the collection properties after them, one
        /// wrapper per member. A null class info yields an empty list, not null.
        /// </summary>
        System.Collections.Generic.List<IDataColumnInfo> IDataColumnInfo.Columns {
            get
            {
                List<IDataColumnInfo> list = new List<IDataColumnInfo>();
                if(classInfo == null) return list;
                foreach(var info in classInfo.PersistentProperties) {
                    list.Add(new XPMemberInfoIDataPropertyInfoWrapper(_session, info));
                }
                foreach(var info in classInfo.CollectionProperties) {
                    list.Add(new XPMemberInfoIDataPropertyInfoWrapper(_session, info));
                }
                return list;
            }
        }

        DataControllerBase IDataColumnInfo.Controller {
            get
            {
                return null;
            }
        }

        string IDataColumnInfo.FieldName {
            get
            {
                return null;
            }
        }

        Type IDataColumnInfo.FieldType {
            get
            {
                return null;
            }
        }

        string IDataColumnInfo.Name {
            get {
                return null;
            }
        }

        string  IDataColumnInfo.UnboundExpression {
            get {
                return this.Expression;
            }
        }
    }

    public sealed class XPMemberInfoIDataPropertyInfoWrapper : IDataColumnInfo
    {
        

        private readonly XPMemberInfo memberInfo;
        private XPClassInfo classInfo;
        Session _session;
        /// <summary>
        /// Class info is resolved only for members whose type strictly derives from XPBaseObject.
        /// Only those members get child columns. Children are built only when Columns is read, so a
        /// chain of self-references is expanded one level at a time, not all at once.
        /// </summary>
        public XPMemberInfoIDataPropertyInfoWrapper(Session session, XPMemberInfo memberInfo)
        {
            _session = session;
            this.memberInfo = memberInfo;
            if (memberInfo.MemberType.IsSubclassOf(typeof(XPBaseObject)))
            {
                this.classInfo = session.GetClassInfo(memberInfo.MemberType);
            }
        }

        /// <summary>
        /// Prefers the member's DisplayName and falls back to its Name when DisplayName is null or
        /// empty.
        /// </summary>
        public string Caption
        {
            get
            {
                if (!String.IsNullOrEmpty(this.memberInfo.DisplayName)) return this.memberInfo.DisplayName;
                return this.memberInfo.Name;
            }
        }

        /// <summary>
        /// Returns an empty list for members that are not persistent objects. Otherwise it lists
        /// the referenced class's persistent and then collection properties, in the same order as
        /// the root node.
        /// </summary>
        List<IDataColumnInfo> IDataColumnInfo.Columns
        {
            get
            {
                List<IDataColumnInfo> list = new List<IDataColumnInfo>();
                if (classInfo == null) return list;
                foreach (var info in classInfo.PersistentProperties)
                {
                    list.Add(new XPMemberInfoIDataPropertyInfoWrapper(_session, info));
                }
                foreach (var info in classInfo.CollectionProperties)
                {
                    list.Add(new XPMemberInfoIDataPropertyInfoWrapper(_session, info));
                }
                return list;
            }
        }

        public DataControllerBase Controller
        {
            get
            {
                return null;
            }
        }

        public string FieldName
        {
            get
            {
                return this.memberInfo.Name;
            }
        }

        public Type FieldType
        {
            get
            {
                return this.memberInfo.MemberType;
            }
        }

        public string Name
        {
            get
            {
                return this.memberInfo.Name;
            }
        }

        /// <summary>
        /// Gives the member's name as its expression, so choosing a field inserts that name.
        /// </summary>
        public string UnboundExpression
        {
            get
            {
                return this.memberInfo.Name;
            }
        }
    }
}
