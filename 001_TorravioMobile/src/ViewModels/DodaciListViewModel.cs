/*
 * Edit view model for delivery notes; it passes the packing flag unchanged to the shared
 * warehouse-document base.
 */
using Alvilia.Aplikace;
using Xamarin.Essentials;
using Xamarin.Forms;
using Alvilia.Komunikace;
using DevExpress.Xpo;

namespace Torravio.Mobile.ViewModels
{
    public class DodaciListViewModel : SkladovyDokladViewModel<DodaciList>
    {
        public DodaciListViewModel(bool nabalit) : base(nabalit)
        {
        }
    }
}
