/*
 * Shows DodaciList records as a list page: the base page calls CreateViewmodel, which builds a
 * DodaciListyViewModel and projects each record into a flat DodaciListWrapper.
 */
using System.ComponentModel;
using Torravio.Mobile.Components;
using Torravio.Mobile.ViewModels;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
	[DesignTimeVisible(false)]
	public partial class dodaciListyPage : ListPage
	{
	    public dodaciListyPage()
	    {
	        InitializeComponent ();
	    }

	    protected override void CreateViewmodel(string filtertext)
	    {
	        
		    // Wrapper Castka takes CastkaBezDPH while CastkasDPH takes Castka; the second lambda
		    // selects each record's Oid.
		    CreateViewmodel<DodaciList, DodaciListyViewModel >()
			    .CreateItems(x => new DodaciListWrapper()
			    {
				    Oid = x.Oid,
				    Mena = x.Mena.Kod,
				    Text = x.ThisString,
				    Subjekt = x.PravniSubjektJmeno,
				    Adresa = x.ProvozovnaAdresa.ThisString,
				    Date = x.Datum,
				    Castka = x.CastkaBezDPH,
				    CastkasDPH = x.Castka
			    }, x => x.Oid);

	    }
	}
}
