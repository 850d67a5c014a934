// Stand-in for DevExpress.XtraEditors.Controls.ExceptionMode and InvalidValueException (DevExpress isn't
// served): what a view does with a value or row that failed validation.
using System;

namespace DevExpress.XtraEditors.Controls
{
    public enum ExceptionMode { DisplayError, ThrowException, NoAction, Ignore }

    public delegate void InvalidValueExceptionEventHandler(object sender, InvalidValueExceptionEventArgs e);

    public class InvalidValueExceptionEventArgs : EventArgs
    {
        public InvalidValueExceptionEventArgs(string errorText, object value)
        {
            ErrorText = errorText;
            Value = value;
        }

        public string ErrorText { get; set; }
        public object Value { get; }
        public string WindowCaption { get; set; } = "";
        public ExceptionMode ExceptionMode { get; set; } = ExceptionMode.DisplayError;
    }
}
