/*
 * Builds the on-screen layout for one activity entry: a padded vertical stack showing a bold start
 * time, the user, and the entry text in small type, each bound to a property under Item of the
 * binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Torravio.Mobile.Services;

namespace Torravio.Mobile.Views
{
    public partial class firmaPage : DetailPage
    {
        private sealed class EntryItemTemplate
        {
            /// <summary>
            /// Every call builds a new set of controls, so separate entries never share labels.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var layout = new StackLayout
                {
                    Margin = new Thickness(10)
                };

                var startLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold
                };
                // The pattern gives the weekday name, month.year and 24-hour time.
                startLabel.SetBinding(Label.TextProperty, new Binding("Item.Zacatek", stringFormat: "{0:dddd MM.yyyy HH:mm}"));
                layout.Children.Add(startLabel);

                var userLabel = new Label();
                userLabel.SetBinding(Label.TextProperty, new Binding("Item.Uzivatel"));
                layout.Children.Add(userLabel);

                var textLabel = new Label
                {
                    FontSize = 10d
                };
                textLabel.SetBinding(Label.TextProperty, new Binding("Item.Text"));
                layout.Children.Add(textLabel);

                return layout;
            }
        }
    }
}
