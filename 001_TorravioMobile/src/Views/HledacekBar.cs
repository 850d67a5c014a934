using Xamarin.Forms;

namespace Torravio.Mobile.Views
{
    /// <summary>
    /// The search bar of a list screen: shown while the list's model has its search visible, it edits
    /// the model's search filter and filters the list by the text when the search is confirmed.
    /// </summary>
    public class HledacekBar : SearchBar
    {
        public HledacekBar()
        {
            SetBinding(IsVisibleProperty, new Binding(nameof(IQuerableModel.SearchVisible)));
            SetBinding(TextProperty, new Binding(nameof(IQuerableModel.SearchFilter)));
            SearchButtonPressed += async (s, e) =>
            {
                if (BindingContext is IQuerableModel model)
                    await model.FilterData(Text);
            };
        }
    }
}
