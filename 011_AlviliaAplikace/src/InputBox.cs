/*
 * Modal text prompt built in code: a label, a textbox prefilled with defaultValue, and OK and
 * Cancel buttons on a fixed dialog centred on screen. Returns the text on OK or Enter, and null on
 * Cancel, Esc or closing the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public static class InputBox
{
    public static string Show(string title, string promptText, string defaultValue = "")
    {
        Form form = new Form();
        Label label = new Label();
        TextBox textBox = new TextBox();
        Button buttonOk = new Button();
        Button buttonCancel = new Button();

        form.Text = title;
        label.Text = promptText;
        textBox.Text = defaultValue;

        buttonOk.Text = "OK";
        buttonCancel.Text = "Cancel";
        buttonOk.DialogResult = DialogResult.OK;
        buttonCancel.DialogResult = DialogResult.Cancel;

        // Layout – full sentence width, TextBox stretched
        label.SetBounds(9, 20, 372, 13);
        textBox.SetBounds(12, 36, 372, 20);
        buttonOk.SetBounds(228, 72, 75, 23);
        buttonCancel.SetBounds(309, 72, 75, 23);

        label.AutoSize = true;
        textBox.Anchor |= AnchorStyles.Right;
        buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

        form.ClientSize = new Size(396, 107);
        form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
        // Width is set after the controls are added so that the AutoSize label is measured first.
        // Width is the larger of 300 and the label's right edge plus 10. For example, a label
        // ending at 200 gives 300, and the right-anchored textbox and buttons shift left by 96.
        form.ClientSize = new Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);

        form.FormBorderStyle = FormBorderStyle.FixedDialog;
        form.StartPosition = FormStartPosition.CenterScreen;
        form.MinimizeBox = false;
        form.MaximizeBox = false;
        form.AcceptButton = buttonOk;
        form.CancelButton = buttonCancel;

        if (form.ShowDialog() == DialogResult.OK)
            return textBox.Text;
        else
            return null;
    }
}
