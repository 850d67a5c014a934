/*
 * Lists storage places (UlozneMisto) as rows of Oid, text, warehouse name and centre name, keyed
 * by Oid. When a "Lokace" member is being picked, Hledacek narrows the list: for a Doklad to its
 * warehouse's places, for an issue-side PohybProduktu to places still holding that product,
 * otherwise to the movement's warehouse.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Torravio.Mobile.ViewModels;
using Alvilia.Aplikace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using DevExpress.Xpo;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class lokacePage : ListPage
    {
        public lokacePage()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Hands the filter text to the ListPage constructor before the XAML loads.
        /// </summary>
        public lokacePage(string filtertext)
            : base(filtertext)
        {
            InitializeComponent();
        }

        protected override void CreateViewmodel(string filtertext)
        {
            this.CreateViewmodel<UlozneMisto>(filtertext).CreateItems(x => new
            {
                Oid = x.Oid,
                Text = x.ThisString,
                Sklad = x.Sklad.Nazev,
                Stredisko = x.Sklad.Stredisko.Nazev
            },
            x => x.Oid);

        }

        public async override Task Hledacek(DatovyObjekt prodata, string proClen)
        {
            if(prodata is Doklad dk && proClen == "Lokace")
            {
                if (dk.Sklad?.Oid is int skladoid)
                {
                    await SetWhereExpression<UlozneMisto>(x => x.Sklad.Oid == skladoid, true);
                }
            }

            if (prodata is PohybProduktu csp && proClen == "Lokace")
            {
                if (csp.Strana == DruhPrijemVydejEnum.Výdej && csp.Produkt?.Oid is int poid)
                {
                    // Collects the location Oids of stock-card rows for this product that have a
                    // location and a remaining quantity above zero.
                    var oids = await csp.Produkt.Session.Query<SkladovaKartaSerieLokace>().Where(x => x.Produkt.Oid == poid && x.Lokace!=null && x.ZustatekMnozstvi>0d)
                        .Select(x => x.Lokace.Oid).ToArrayAsync();
                    // With no such locations, no filter is set here and the list stays as it was.
                    if (oids.Any())
                    {
                        await SetWhereExpression<UlozneMisto>(x => oids.Contains(x.Oid), true);
                    }
                }
                else
                {
                    // Also reached on the issue side when the product or its Oid is null.
                    if (csp?.Sklad?.Oid is int skladoid)
                    {
                        await SetWhereExpression<UlozneMisto>(x => x.Sklad.Oid == skladoid, true);
                    }
                }
            }
            // Runs on every call, after any filter set above.
            await base.Hledacek(prodata,proClen);
        }
    }
}
