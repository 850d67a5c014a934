/*
 * Page that builds a view model over Prijemka objects and hands CreateItems a row projection plus
 * a second selector returning Oid.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Alvilia.Aplikace;
using Torravio.Mobile.ViewModels;

namespace Torravio.Mobile.Views
{
    [DesignTimeVisible(false)]
    public partial class prijemkyPage : ListPage
    {
        public prijemkyPage()
        {
            InitializeComponent();

            var viewmodel = CreateViewmodel<Prijemka, PrijemkyViewModel>();
            // Sklad is read through c.Sklad.ThisString, so a Prijemka with a null Sklad throws
            // when this projection runs.
            viewmodel.CreateItems(c => new
            {
                c.Oid,
                c.ThisString,
                Subjekt = c.PravniSubjektJmeno,
                c.Datum,
                c.Popis,
                Sklad = c.Sklad.ThisString
            }, c => c.Oid);
        }

        void FloatingActionButtonImage_ItemTapped(object sender, EventArgs e)
        {

        }
    }
}
