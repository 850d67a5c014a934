/*
 * Code-behind for a compiled-XAML content page that exposes an observable list and loads its
 * markup when built with a request wrapper.
 */
using Alvilia.Aplikace;
using System.Collections.ObjectModel;
using Torravio.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class vyberLokaceView : ContentPage
    {
        /// <summary>
        /// Starts empty rather than null, and raises change notifications so bound views update as
        /// items are added or removed.
        /// </summary>
        public ObservableCollection<NabaleniPozadavkuNaProdukt> Lokace { get; set; }
            = new ObservableCollection<NabaleniPozadavkuNaProdukt>();
        public vyberLokaceView(PozadavekNaProduktWrapper pozadavek)
        {
            InitializeComponent();
           
        }


    }
}
