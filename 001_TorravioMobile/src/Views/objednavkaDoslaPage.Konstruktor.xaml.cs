/*
 * Constructor of a Xamarin.Forms Shell page; Shell copies the "nabalit" route query value into
 * Nabalit.
 */
using Torravio.Framework.Core;

using Alvilia.Komunikace.Core;
using System.ComponentModel;
using Xamarin.Forms;

namespace Torravio.Mobile.Views
{
    [DesignTimeVisible(false)]
    [QueryProperty("Nabalit", "nabalit")]
    public partial class objednavkaDoslaPage : DetailPage
    {
        public objednavkaDoslaPage()
        {
            // Builds the page's XAML-declared controls, so they exist before anything uses them.
            InitializeComponent();
        }
    }
}
