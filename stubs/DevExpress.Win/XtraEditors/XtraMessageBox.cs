// Stand-in for DevExpress.XtraEditors.XtraMessageBox and XtraInputBox (DevExpress isn't served): the
// message box is the WinForms MessageBox; the input box is a small form with the prompt, an editor (a
// TextEdit unless the code gives one) and OK/Cancel, giving back the editor's value or the default on
// cancel as null.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text) => MessageBox.Show(text);

        public static DialogResult Show(string text, string caption) => MessageBox.Show(text, caption);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(text, caption, buttons);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) =>
            MessageBox.Show(text, caption, buttons, icon, defaultButton);

        public static DialogResult Show(IWin32Window owner, string text) => MessageBox.Show(owner, text);

        public static DialogResult Show(IWin32Window owner, string text, string caption) => MessageBox.Show(owner, text, caption);

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(owner, text, caption, buttons);

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) =>
            MessageBox.Show(owner, text, caption, buttons, icon);

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) =>
            MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
    }

    public enum MessageBeepSound { None, Default, Information, Warning, Error, Question }

    public class XtraInputBoxArgs
    {
        public XtraInputBoxArgs() { }

        /// <summary>
        /// This stub drops the look and feel, the button set, the HTML text setting and the beep
        /// sound, while DevExpress keeps them for the dialog it shows.
        /// </summary>
        public XtraInputBoxArgs(UserLookAndFeel lookAndFeel, IWin32Window owner, string prompt, string caption, object defaultResponse,
            DialogResult[] buttons, int defaultButtonIndex, DefaultBoolean allowHtmlText, MessageBeepSound beepSound)
        {
            Owner = owner; Prompt = prompt; Caption = caption; DefaultResponse = defaultResponse;
            DefaultButtonIndex = defaultButtonIndex;
        }

        public IWin32Window Owner { get; set; }
        public string Prompt { get; set; }
        public string Caption { get; set; }
        public object DefaultResponse { get; set; }
        public BaseEdit Editor { get; set; }
        public int DefaultButtonIndex { get; set; }
    }

    public static class XtraInputBox
    {
        public static string Show(string prompt, string title, string defaultResponse) =>
            Show(new XtraInputBoxArgs { Prompt = prompt, Caption = title, DefaultResponse = defaultResponse }) as string;

        public static T Show<T>(string prompt, string title, T defaultResponse) =>
            Show<T>(new XtraInputBoxArgs { Prompt = prompt, Caption = title, DefaultResponse = defaultResponse });

        public static T Show<T>(XtraInputBoxArgs args)
        {
            object value = Show(args);
            if (value == null || value is T)
                return value == null ? default : (T)value;
            try { return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T)); }
            catch (FormatException) { return default; }
            catch (InvalidCastException) { return default; }
        }

        /// <summary>Asks for a value; null when cancelled.</summary>
        public static object Show(XtraInputBoxArgs args)
        {
            BaseEdit editor = args.Editor ?? new TextEdit();
            editor.EditValue = args.DefaultResponse;
            using (var form = new XtraForm
            {
                Text = args.Caption ?? "", FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, ClientSize = new Size(360, 110 + Math.Max(0, editor.MinimumSize.Height - 20))
            })
            {
                var label = new Label { Text = args.Prompt ?? "", Dock = DockStyle.Top, Height = 30, Padding = new Padding(8, 8, 8, 0) };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                var cancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel };
                var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK };
                buttons.Controls.Add(cancel);
                buttons.Controls.Add(ok);
                var host = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8, 4, 8, 4) };
                editor.Dock = DockStyle.Fill;
                host.Controls.Add(editor);
                form.Controls.Add(host);
                form.Controls.Add(buttons);
                form.Controls.Add(label);
                form.AcceptButton = editor is MemoEdit ? null : ok;
                form.CancelButton = cancel;
                if (form.ShowDialog(args.Owner) != DialogResult.OK)
                    return null;
                return editor.EditValue;
            }
        }
    }
}
