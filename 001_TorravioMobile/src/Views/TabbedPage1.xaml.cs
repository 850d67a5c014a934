/*
 * Code-behind for a tabbed page whose XAML is compiled ahead and loaded when the page is
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TabbedPage1 : TabbedPage
	{
		public TabbedPage1 ()
		{
			InitializeComponent ();
		}
	}
}
