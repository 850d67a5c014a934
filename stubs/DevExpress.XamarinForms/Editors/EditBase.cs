// Stand-in for the editors of DevExpress.XamarinForms.Editors: plain Xamarin.Forms views (a caption over
// the input, with start, clear and end icons as buttons beside it), only the members the project calls.
using System;
using System.ComponentModel;
using DevExpress.XamarinForms.Core.Internal;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors
{
    public enum BoxMode { Outlined, Filled, Plain }
    public enum IconVisibility { Auto, Always, Never, WhileEditing }

    /// <summary>Frame shared by the editors: caption, icons, colours; the input itself comes from the derived editor.</summary>
    public abstract class EditBase : ContentView
    {
        static BindableProperty P<T>(string name, T value = default, BindingMode mode = BindingMode.OneWay) =>
            Bind.Create<EditBase, T>(name, value, mode, (b, o, n) => ((EditBase)b).UpdateFrame());

        public static readonly BindableProperty LabelTextProperty = P<string>(nameof(LabelText));
        public static readonly BindableProperty IsLabelFloatingProperty = P(nameof(IsLabelFloating), true);
        public static readonly BindableProperty IsReadOnlyProperty = P(nameof(IsReadOnly), false);
        public static readonly BindableProperty BoxModeProperty = P(nameof(BoxMode), BoxMode.Outlined);
        public static readonly BindableProperty BoxPaddingProperty = P(nameof(BoxPadding), new Thickness(0));
        public static readonly BindableProperty TextFontSizeProperty = P(nameof(TextFontSize), 14d);
        public static readonly BindableProperty TextHorizontalAlignmentProperty = P(nameof(TextHorizontalAlignment), TextAlignment.Start);
        public static readonly BindableProperty BorderColorProperty = P(nameof(BorderColor), Color.Gray);
        public static readonly BindableProperty FocusedBorderColorProperty = P(nameof(FocusedBorderColor), Color.Accent);
        public static readonly BindableProperty LabelColorProperty = P(nameof(LabelColor), Color.Gray);
        public static readonly BindableProperty FocusedLabelColorProperty = P(nameof(FocusedLabelColor), Color.Accent);
        public static readonly BindableProperty StartIconProperty = P<ImageSource>(nameof(StartIcon));
        public static readonly BindableProperty EndIconProperty = P<ImageSource>(nameof(EndIcon));
        public static readonly BindableProperty IsEndIconVisibleProperty = P(nameof(IsEndIconVisible), true);
        public static readonly BindableProperty IsStartIconVisibleProperty = P(nameof(IsStartIconVisible), true);
        /// <summary>
        /// There is no error state or error icon in this stub, so IsErrorIconVisible changes
        /// nothing on screen, unlike DevExpress, which can show an error icon in the box.
        /// </summary>
        public static readonly BindableProperty IsErrorIconVisibleProperty = P(nameof(IsErrorIconVisible), false);
        public static readonly BindableProperty ClearIconVisibilityProperty = P(nameof(ClearIconVisibility), IconVisibility.Auto);

        public string LabelText { get => (string)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }
        public bool IsLabelFloating { get => (bool)GetValue(IsLabelFloatingProperty); set => SetValue(IsLabelFloatingProperty, value); }
        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
        public BoxMode BoxMode { get => (BoxMode)GetValue(BoxModeProperty); set => SetValue(BoxModeProperty, value); }
        public Thickness BoxPadding { get => (Thickness)GetValue(BoxPaddingProperty); set => SetValue(BoxPaddingProperty, value); }
        [Xamarin.Forms.TypeConverter(typeof(FontSizeConverter))]
        public double TextFontSize { get => (double)GetValue(TextFontSizeProperty); set => SetValue(TextFontSizeProperty, value); }
        public TextAlignment TextHorizontalAlignment { get => (TextAlignment)GetValue(TextHorizontalAlignmentProperty); set => SetValue(TextHorizontalAlignmentProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color FocusedBorderColor { get => (Color)GetValue(FocusedBorderColorProperty); set => SetValue(FocusedBorderColorProperty, value); }
        public Color LabelColor { get => (Color)GetValue(LabelColorProperty); set => SetValue(LabelColorProperty, value); }
        public Color FocusedLabelColor { get => (Color)GetValue(FocusedLabelColorProperty); set => SetValue(FocusedLabelColorProperty, value); }
        public ImageSource StartIcon { get => (ImageSource)GetValue(StartIconProperty); set => SetValue(StartIconProperty, value); }
        public ImageSource EndIcon { get => (ImageSource)GetValue(EndIconProperty); set => SetValue(EndIconProperty, value); }
        public bool IsEndIconVisible { get => (bool)GetValue(IsEndIconVisibleProperty); set => SetValue(IsEndIconVisibleProperty, value); }
        public bool IsStartIconVisible { get => (bool)GetValue(IsStartIconVisibleProperty); set => SetValue(IsStartIconVisibleProperty, value); }
        public bool IsErrorIconVisible { get => (bool)GetValue(IsErrorIconVisibleProperty); set => SetValue(IsErrorIconVisibleProperty, value); }
        public IconVisibility ClearIconVisibility { get => (IconVisibility)GetValue(ClearIconVisibilityProperty); set => SetValue(ClearIconVisibilityProperty, value); }

        public event EventHandler StartIconClicked;
        public event EventHandler EndIconClicked;
        /// <summary>Raised before the text is cleared; a handler that sets Handled keeps the text.</summary>
        public event EventHandler<HandledEventArgs> ClearIconClicked;

        readonly Label caption = new Label();
        readonly ImageButton startIcon = new ImageButton { BackgroundColor = Color.Transparent };
        readonly Button clearIcon = new Button { Text = "×", BackgroundColor = Color.Transparent };
        readonly ImageButton endIcon = new ImageButton { BackgroundColor = Color.Transparent };
        readonly Grid box = new Grid { ColumnSpacing = 0 };
        readonly Frame frame = new Frame { HasShadow = false, Padding = 0 };

        protected EditBase()
        {
            box.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            box.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            box.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            box.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            box.Children.Add(startIcon, 0, 0);
            box.Children.Add(clearIcon, 2, 0);
            box.Children.Add(endIcon, 3, 0);
            startIcon.Clicked += (s, e) => StartIconClicked?.Invoke(this, EventArgs.Empty);
            endIcon.Clicked += (s, e) => EndIconClicked?.Invoke(this, EventArgs.Empty);
            clearIcon.Clicked += (s, e) =>
            {
                var args = new HandledEventArgs();
                ClearIconClicked?.Invoke(this, args);
                if (!args.Handled) ClearValue();
            };
            frame.Content = box;
            Content = new StackLayout { Spacing = 0, Children = { caption, frame } };
        }

        /// <summary>Puts the editor's input view into the box.</summary>
        protected void SetInput(View input)
        {
            input.Focused += (s, e) => { OnFocusChanged(true); };
            input.Unfocused += (s, e) => { OnFocusChanged(false); };
            box.Children.Add(input, 1, 0);
            UpdateFrame();
        }

        /// <summary>Empties the editor's value, as its clear icon does.</summary>
        protected abstract void ClearValue();

        protected abstract bool HasValue { get; }

        bool focused;

        void OnFocusChanged(bool value)
        {
            focused = value;
            UpdateFrame();
        }

        protected void UpdateFrame()
        {
            if (frame == null) return;
            caption.Text = LabelText;
            // The caption always sits above the box when LabelText is set, and IsLabelFloating is
            // kept but ignored, unlike DevExpress, where a floating label lies inside the box
            // until the editor has focus or a value.
            caption.IsVisible = !string.IsNullOrEmpty(LabelText);
            caption.TextColor = focused ? FocusedLabelColor : LabelColor;
            // Filled is drawn like Outlined, as a coloured frame border, and only Plain hides it,
            // whereas DevExpress draws Filled as a filled box with a bottom line.
            frame.BorderColor = BoxMode == BoxMode.Plain ? Color.Transparent : focused ? FocusedBorderColor : BorderColor;
            box.Padding = BoxPadding;
            startIcon.Source = StartIcon;
            startIcon.IsVisible = StartIcon != null && IsStartIconVisible;
            endIcon.Source = EndIcon;
            endIcon.IsVisible = EndIcon != null && IsEndIconVisible;
            clearIcon.IsVisible = !IsReadOnly && HasValue
                && (ClearIconVisibility == IconVisibility.Always
                    || (ClearIconVisibility != IconVisibility.Never && focused));
        }
    }

    /// <summary>Editors that hold text.</summary>
    public abstract class TextEditBase : EditBase
    {
        public static readonly BindableProperty TextProperty = Bind.Create<TextEditBase, string>(nameof(Text), null, BindingMode.TwoWay,
            (b, o, n) => ((TextEditBase)b).OnTextChanged((string)o, (string)n));
        public static readonly BindableProperty KeyboardProperty = Bind.Create<TextEditBase, Keyboard>(nameof(Keyboard), Keyboard.Default);
        public static readonly BindableProperty ReturnTypeProperty = Bind.Create<TextEditBase, ReturnType>(nameof(ReturnType), ReturnType.Default);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        [Xamarin.Forms.TypeConverter(typeof(KeyboardTypeConverter))]
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public ReturnType ReturnType { get => (ReturnType)GetValue(ReturnTypeProperty); set => SetValue(ReturnTypeProperty, value); }

        public event EventHandler Completed;
        public event EventHandler<TextChangedEventArgs> TextChanged;

        protected void RaiseCompleted() => Completed?.Invoke(this, EventArgs.Empty);

        void OnTextChanged(string oldValue, string newValue)
        {
            UpdateFrame();
            TextChanged?.Invoke(this, new TextChangedEventArgs(oldValue, newValue));
        }

        protected override void ClearValue() => Text = null;
        protected override bool HasValue => !string.IsNullOrEmpty(Text);
    }

    public class TextEdit : TextEditBase
    {
        public TextEdit()
        {
            var entry = new Entry();
            entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            entry.SetBinding(Entry.KeyboardProperty, new Binding(nameof(Keyboard), source: this));
            entry.SetBinding(Entry.ReturnTypeProperty, new Binding(nameof(ReturnType), source: this));
            entry.SetBinding(Entry.FontSizeProperty, new Binding(nameof(TextFontSize), source: this));
            entry.SetBinding(Entry.HorizontalTextAlignmentProperty, new Binding(nameof(TextHorizontalAlignment), source: this));
            entry.SetBinding(InputView.IsReadOnlyProperty, new Binding(nameof(IsReadOnly), source: this));
            entry.Completed += (s, e) => RaiseCompleted();
            SetInput(entry);
        }
    }

    public class MultilineEdit : TextEditBase
    {
        public MultilineEdit()
        {
            var editor = new Editor { AutoSize = EditorAutoSizeOption.TextChanges };
            editor.SetBinding(Editor.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            editor.SetBinding(Editor.KeyboardProperty, new Binding(nameof(Keyboard), source: this));
            editor.SetBinding(Editor.FontSizeProperty, new Binding(nameof(TextFontSize), source: this));
            editor.SetBinding(InputView.IsReadOnlyProperty, new Binding(nameof(IsReadOnly), source: this));
            editor.Completed += (s, e) => RaiseCompleted();
            SetInput(editor);
        }
    }
}
