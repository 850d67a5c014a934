// Stand-in for the swipe items and event arguments of DevExpress.XamarinForms.DataGrid: only the members the project calls.
using System;
using DevExpress.XamarinForms.Core.Internal;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataGrid
{
    public class DataGridGestureEventArgs : EventArgs
    {
        public DataGridGestureEventArgs(object item, int rowHandle, string fieldName)
        {
            Item = item;
            RowHandle = rowHandle;
            FieldName = fieldName;
        }

        public object Item { get; }
        public int RowHandle { get; }
        public string FieldName { get; }
        public bool Handled { get; set; }
    }

    public class SwipeItemTapEventArgs : EventArgs
    {
        public SwipeItemTapEventArgs(object item, int rowHandle)
        {
            Item = item;
            RowHandle = rowHandle;
        }

        public object Item { get; }
        public int RowHandle { get; }
        public bool Handled { get; set; }
    }

    /// <summary>An action offered on a row (shown as the row's context action).</summary>
    public class SwipeItem : Element
    {
        public static readonly BindableProperty CaptionProperty = Bind.Create<SwipeItem, string>(nameof(Caption));
        public static readonly BindableProperty BackgroundColorProperty = Bind.Create<SwipeItem, Color>(nameof(BackgroundColor), Color.Default);
        public static readonly BindableProperty FontColorProperty = Bind.Create<SwipeItem, Color>(nameof(FontColor), Color.Default);
        public static readonly BindableProperty ImageProperty = Bind.Create<SwipeItem, ImageSource>(nameof(Image));

        public string Caption { get => (string)GetValue(CaptionProperty); set => SetValue(CaptionProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public Color FontColor { get => (Color)GetValue(FontColorProperty); set => SetValue(FontColorProperty, value); }
        public ImageSource Image { get => (ImageSource)GetValue(ImageProperty); set => SetValue(ImageProperty, value); }

        public event EventHandler<SwipeItemTapEventArgs> Tap;

        internal void RaiseTap(SwipeItemTapEventArgs args) => Tap?.Invoke(this, args);
    }
}
