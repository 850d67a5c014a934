/*
 * View model for transfer documents that always starts without packing mode and shows only
 * movements on the issue side.
 */
using Torravio.Mobile.Views;
using Alvilia.Aplikace;
using System;
using DevExpress.Xpo;
using Alvilia.Komunikace;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Torravio.Mobile.ViewModels
{
    public class PrevodkaViewModel : SkladovyDokladViewModel<Prevodka>
    {
        protected override Func<PohybProduktu, bool> OmezeniRadku => x => x.Strana == DruhPrijemVydejEnum.Výdej;

        public PrevodkaViewModel()
            : base(false)
        {
        }
    }




}
