// Stand-in for the expression editor dialogs of DevExpress.XtraEditors.Design (DevExpress isn't served): a
// window with the expression as text and the context's columns, which a double click puts into the text as
// [FieldName]. OK keeps the text as Expression and writes it back to the context's writable Expression or
// UnboundExpression member.
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Data;

namespace DevExpress.XtraEditors.Design
{
    public class ExpressionEditorForm : XtraForm
    {
        private readonly TextBox text = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
        private readonly ListBox columns = new ListBox { Dock = DockStyle.Right, Width = 200 };
        private readonly object context;

        public ExpressionEditorForm(object contextInstance, IDesignerHost designerHost)
        {
            context = contextInstance;
            Text = "Výraz";
            Size = new Size(600, 360);
            StartPosition = FormStartPosition.CenterParent;
            var info = contextInstance as IDataColumnInfo;
            text.Text = info?.UnboundExpression ?? "";
            if (info?.Columns != null)
                foreach (IDataColumnInfo column in info.Columns)
                    columns.Items.Add(column.FieldName ?? column.Name);
            columns.DoubleClick += (s, e) => { if (columns.SelectedItem != null) text.SelectedText = "[" + columns.SelectedItem + "]"; };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Storno", DialogResult = DialogResult.Cancel };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(text);
            Controls.Add(columns);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            Expression = text.Text;
        }

        /// <summary>The expression: the one given, or the one confirmed with OK.</summary>
        public string Expression { get; private set; }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (DialogResult != DialogResult.OK)
                return;
            Expression = text.Text;
            WriteBack(context, Expression);
        }

        private static void WriteBack(object target, string expression)
        {
            if (target == null)
                return;
            foreach (string name in new[] { "Expression", "UnboundExpression" })
            {
                PropertyInfo p = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (p != null && p.CanWrite && p.PropertyType == typeof(string))
                {
                    p.SetValue(target, expression);
                    return;
                }
                FieldInfo f = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
                if (f != null && f.FieldType == typeof(string) && !f.IsInitOnly)
                {
                    f.SetValue(target, expression);
                    return;
                }
            }
        }
    }

    /// <summary>Edits the expression of an unbound column.</summary>
    public class UnboundColumnExpressionEditorForm : ExpressionEditorForm
    {
        public UnboundColumnExpressionEditorForm(object contextInstance, IDesignerHost designerHost) : base(contextInstance, designerHost) { }
    }

    /// <summary>Edits the condition of a format rule.</summary>
    public class ConditionExpressionEditorForm : ExpressionEditorForm
    {
        public ConditionExpressionEditorForm(object contextInstance, IDesignerHost designerHost) : base(contextInstance, designerHost) { }
    }
}
