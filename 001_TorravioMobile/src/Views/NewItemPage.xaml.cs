/*
 * A modal page that, on save, broadcasts its Item via MessagingCenter under "AddItem" and closes
 * itself, while cancel only closes it. Focusing the editor or pressing the button navigates the
 * shell to the "adresar" route.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [DesignTimeVisible(false)]
    public partial class NewItemPage : ContentPage
    {
        public Item Item { get; set; }

        public NewItemPage()
        {
            InitializeComponent();

            Shell.SetSearchHandler(this, new SearchHandler());
        }

        async void Save_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "AddItem", Item);
            // Send runs before the pop, so subscribers get the item while this page is still on
            // the modal stack.
            await Navigation.PopModalAsync();
        }

        async void Cancel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        async void Editor_Focused(object sender, FocusEventArgs e)
        {
            await Shell.Current.GoToAsync("adresar");
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync("adresar");
        }
    }
}
