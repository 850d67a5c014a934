// Stand-in for FormsPinView.Core's PinView: a plain Xamarin.Forms view, only the members the project calls.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FormsPinView.Core
{
    /// <summary>
    /// PIN entry: each digit typed is offered to <see cref="Validator"/> with all digits so far;
    /// when it accepts them, <see cref="Success"/> is raised and the digits are cleared.
    /// </summary>
    public class PinView : ContentView
    {
        public static readonly BindableProperty ValidatorProperty =
            BindableProperty.Create(nameof(Validator), typeof(Func<IList<char>, bool>), typeof(PinView));

        public Func<IList<char>, bool> Validator
        {
            get => (Func<IList<char>, bool>)GetValue(ValidatorProperty);
            set => SetValue(ValidatorProperty, value);
        }

        public event EventHandler Success;

        readonly List<char> digits = new List<char>();
        readonly Label shown = new Label { HorizontalTextAlignment = TextAlignment.Center, FontSize = 24 };

        public PinView()
        {
            var keys = new Grid();
            for (int i = 0; i < 10; i++)
            {
                var c = (char)('0' + (i + 1) % 10);
                var b = new Button { Text = c.ToString() };
                b.Clicked += (s, e) => Press(c);
                keys.Children.Add(b, i == 9 ? 1 : i % 3, i == 9 ? 3 : i / 3);
            }
            var back = new Button { Text = "<" };
            back.Clicked += (s, e) => { if (digits.Count > 0) digits.RemoveAt(digits.Count - 1); Show(); };
            keys.Children.Add(back, 2, 3);
            Content = new StackLayout { Children = { shown, keys } };
        }

        /// <summary>Takes one digit of a key press.</summary>
        void Press(char digit)
        {
            if (!IsEnabled) return;
            digits.Add(digit);
            Show();
            if (Validator?.Invoke(digits.AsReadOnly()) == true)
            {
                digits.Clear();
                Show();
                Success?.Invoke(this, EventArgs.Empty);
            }
        }

        void Show() => shown.Text = new string('*', digits.Count);
    }
}
