/*
 * Page that lists items in a multi-column view, enables the action button once an item is tapped,
 * closes itself as a modal on a tap gesture, and lets a slider set the column count.
 */
using System;

using Torravio.Mobile.ViewModels;

using Xamarin.Forms;

namespace Torravio.Mobile.Views
{
    public partial class VypisPage : DetailPage
    {
        public VypisPage()
        {
            InitializeComponent();

            etiketList.ItemTapped += EtiketList_ItemTapped;
            popDoklad.Tapped += PopDoklad_Tapped;
            slider.ValueChanged += Slider_ValueChanged;
        }

        async void PopDoklad_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        void EtiketList_ItemTapped(object sender, DevExpress.XamarinForms.CollectionView.ItemTapEventArgs e)
        {
            ActualItem = e.Item;
            buttonProvest.IsEnabled = true;
        }

        void Slider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // The cast truncates before multiplying: a value of 1 gives 10 columns of width 80,
            // while 2 gives 11 columns and 3 gives 21.
            if (e.NewValue <= 1)
            {
                etiketList.ColumnCount = (int)e.NewValue * 10;
                etiketList.ColumnWidth = 80;
            }
            else
            {
                etiketList.ColumnCount = (int)e.NewValue * 10 - 9;
                etiketList.ColumnWidth = -1;
            }
        }
    }
}
