/*
 * Rebuilds the order collections behind the map and tile lists from the current view's filter. On
 * first run it fills the route lookup with routes dated today or later and selects the earliest
 * one as VybranyRozvoz. Loading stops when no route is selected. Orders that match the view
 * criteria are converted into map items. Those on the selected route go to ObjednavkyNalozene,
 * ordered by Poradi, and the rest go to ObjednavkyKPreprave, while every item is also kept in
 * Objednavky. Sorting, map layers, zoom and weight totals are refreshed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Torravio.Framework;
using Torravio.Win;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Map;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
    using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Tile;
using DevExpress.XtraMap;
using Alvilia.Aplikace;

namespace Alvilia.Win
{
	public partial class ObjednavkyOnMap : DevExpress.XtraEditors.XtraUserControl, IAXCustomGrid
	{

		private void OnDataChanged()
		{
			

			AXView axDataView = View.Data as AXView;
			// Without an AXView there are no criteria to filter orders by, so nothing is reloaded.
			if(axDataView == null)
			{
				return;
			}
			// The lookup source is built only once, so later calls keep the user's route choice.
			// Nosnost is set to 2000 for every entry.
			if(lookUpEdit1.Properties.DataSource == null)
			{
				var roz = View.DataSpace.Query<Rozvoz>()
				.Where(x => x.Datum >= DateTime.Today)
				.OrderBy(x => x.Datum)
				.Select(x => new Rozpis
				{
					Oid = x.Oid,
					Datum = x.Datum,
					Text = x.ThisString,
					Nosnost = 2000,
					Latitude = x.Start.Latitude,
					Longitude = x.Start.Longitude,
					CasTrasyCelkem = x.TrasaCas,
					DelkaTrasyCelkem = x.TrasaKm
				}).ToArray();
				lookUpEdit1.Properties.DataSource = roz;
				// With no current routes EditValue becomes null, the int pattern fails and
				// VybranyRozvoz is not assigned here.
				lookUpEdit1.EditValue = roz.FirstOrDefault()?.Oid;
				if(lookUpEdit1.EditValue is int oid)
				{
					VybranyRozvoz = (lookUpEdit1.Properties.DataSource as IEnumerable<Rozpis>)?.FirstOrDefault(x => x.Oid == oid);
				}
			}

			// Oids of the Vlastní_rozvoz delivery methods, used below to flag orders carried by
			// own transport.
			var typDopravaVlastni = View.DataSpace.Query<ZpusobDodani>().Where(x => x.Typ == TypDodaniEnum.Vlastní_rozvoz).Select(x => x.Oid).ToArray();
			if (VybranyRozvoz == null) { return; }
			// Addresses with zero or negative latitude are skipped, then the view's criteria are
			// appended.
			IQueryable<ObjednavkaDosla> data = View.DataSpace.Query<ObjednavkaDosla>().Where(x => x.ProvozovnaAdresa.Latitude > 0).AddWherePart(axDataView.GetCriteria(null, false, null));
			var data2 = data.Select(
				x => new
				{
					Oid = x.Oid,
					Latitude = x.ProvozovnaAdresa.Latitude,
					Longitude = x.ProvozovnaAdresa.Longitude,
					zpusobDodani = x.ZpusobDodani.Oid,
					Datum = x.Datum,
					HS_Obj = x.HS_Obj,
					Vaha = x.Vaha,
					DatumDo = x.DatumDo,
					ThisString = x.ThisString,
					ProvozovnaKontaktniTelefon = x.ProvozovnaKontaktniTelefon,
					ProvozovnaKontaktniOsoba = x.ProvozovnaKontaktniOsoba,
					Obec = x.ProvozovnaAdresa.Obec,
					PravniSubjektJmeno = x.PravniSubjektJmeno,
					Prioritni = x.Prioritni,
					ProvozovnaAdresa = x.ProvozovnaAdresa,
					PovolenoVyskladnit = x.PovolenoVyskladnit,
					maxvaha = x.PozadavkyNaProdukt.Max(y => y.Produkt.VahaKg),
					rozvozOid = x.Rozvoz.Oid,
					rozvozThisString = x.Rozvoz.ThisString,
					poradi = x.RozvozPoradi,
					casvykladky = x.RozvozPredpokladanyCasVykladky
				}).ToArray();
			// The clears and adds sit between Begin and EndDataUpdate, so the tile views refresh
			// once instead of on each change.
			tileView1.BeginDataUpdate();
			tileView2.BeginDataUpdate();
			ObjednavkyKPreprave.Clear();
			ObjednavkyNalozene.Clear();
			Objednavky.Clear();
			List<ObjednavkaNaMape> naloze = new List<ObjednavkaNaMape>();
			foreach (var order in data2)
			{
				int ordersize = 50;
				var ob = new ObjednavkaNaMape()
				{
					Location = new GeoPoint(order.Latitude, order.Longitude),
					Size = ordersize
				};
				ob.Vaha = order.maxvaha;
				ob.Poradi = order.poradi ?? 0;
				ob.Datum = order.Datum;
				ob.CisloEshop = order.HS_Obj;
				ob.Termin = order.DatumDo;
				ob.Longitude = order.Longitude;
				ob.Latitude = order.Latitude;
				ob.Oid = order.Oid;
				ob.ThisString = order.ThisString;
				ob.Telefon = order.ProvozovnaKontaktniTelefon;
				// If route 7 is selected, an order with rozvozOid 7 is loaded and every other
				// order waits for transport.
				ob.Nalozena = order.rozvozOid == VybranyRozvoz?.Oid;
				ob.RozvozOid = order.rozvozOid;
				ob.RozvozThisString = order.rozvozThisString;
				ob.Subjekt = order.PravniSubjektJmeno;
				ob.PovolenoVyskladnit = order.PovolenoVyskladnit;
				ob.Vaha = order.maxvaha;
				ob.VahaCelkem = order.Vaha;
				ob.Expresni = order.Prioritni;
				ob.VlastniPreprava = typDopravaVlastni?.Contains(order.zpusobDodani) == true;
				// The title shows the stop number, for example 3 shows as "3", and is null when
				// the order has no position.
				ob.TitleOptions.Pattern = order.poradi?.ToString("n0");
				ob.TitleOptions.Visibility = VisibilityMode.Visible;
				ob.Fill = DejBarvu(ob, VybranyRozvoz?.Oid);
				ob.ProvozovnaAdresa = order.ProvozovnaAdresa.Obec + ", " + order.ProvozovnaAdresa.Ulice;
				ob.SelectedOnMap = true;
				ob.PredpokladanyCasVykladky = order.casvykladky;
				if (ob.Nalozena)
				{
					naloze.Add(ob);
				}
				else
				{
					ObjednavkyKPreprave.Add(ob);
				}

				Objednavky.Add(ob);
			}
			// Loaded orders without a position default to Poradi 0, so they sort first.
			foreach (ObjednavkaNaMape ob in naloze.OrderBy(o => o.Poradi))
			{
				ObjednavkyNalozene.Add(ob);
			}
			tileView1.EndDataUpdate();
			tileView2.EndDataUpdate();
			SortOrders();
			UpdateLayers();
			

			// The licence owner's country code "SK" zooms to Slovakia, and any other code zooms to
			// Czechia.
			if (SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Zeme.Kod == "SK")
			{
				ZoomToSlovakia();
			}
			else 
			{
				ZoomToCzechia();
			}
			UpdateVaha();


		}
	}


}
