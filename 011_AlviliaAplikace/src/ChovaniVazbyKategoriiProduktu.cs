/*
 * Behaviour classes are bound by AXProxy to data types and customise that data's lookups, loading
 * defaults and action menus. Most DejMenuAkci overrides take the base menu and append a button
 * whose Clicked handler reads the form's focused object or a value stored on the item. The
 * configurator behaviour previews a configurator by deep-copying it into a separate data space.
 * During one outermost copy, the shared polozky field maps original items to their copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(VazbaProduktKategorie))]
	public class ChovaniVazbyKategorieProduktu : ChovaniDatVAplikaci
	{
		public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
		{
			// Only the Kategorie lookup is changed: categories are sorted ascending by
			// DlouhyPopis, reached through the GUID path, and other members keep their settings.
			if (jakoClen == nameof(VazbaProduktKategorie.Kategorie))
				info.Razeni = [new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>($"GUID.{nameof(KategorieProduktu.DlouhyPopis)}", AXLookupInfoBase.LookupInfoSortingTypeEnum.Ascending)];
		}
	}

	[AXProxy(typeof(CenikNaObdobi))]
	public partial class ChovaniCeniku : ChovaniDatVAplikaci
	{
		public override void NastavStrategiiNacitaniDat(DataLoadingStrategy strategie)
		{
			base.NastavStrategiiNacitaniDat(strategie);
			// This runs after the base call, so the LookupData strategy for CenaProduktu is the
			// last setting applied.
			strategie.SetDefaultStrategy<CenaProduktu>(DataLoadingStrategy.TypeOfDataEnum.LookupData);
		}

		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
			var menu = base.DejMenuAkci(proPrvek);

			// The label-print button is offered only on FormData forms whose data type is
			// CenikNaObdobi, and a null element skips it.
			if (proPrvek?.Form is FormData form && form.DataType == typeof(CenikNaObdobi))
			{
				var mnu = new AXMenuButton(proPrvek.Form)
				{
					Caption = @"Tisk štítků",
					ImageName = @"Print",
					ForControl = proPrvek
				};
				mnu.Clicked += Tlacitko_Clicked;
				mnu.Enabled = true;
				menu.Add(mnu);
			}

			return menu;
		}

		/// <summary>
		/// Opens label printing for the products priced in the focused price list period, with that price list.
		/// </summary>
		private void Tlacitko_Clicked(object sender, EventArgs e)
		{
			// The form is reached through the sender, and the print form is shown even when no
			// price list period is focused, in which case it opens without preset products or
			// price list.
			FormData form = (sender as AXMenuButton)?.Form as FormData;
			FormTiskStitkuPrijemky fts = new FormTiskStitkuPrijemky();
			fts.Run();
			if (form?.FocusedDataObject?.GetDataObject(form.DataSpace.Session) is CenikNaObdobi cenik)
			{
				// Null products are dropped and duplicates are merged, so three prices covering
				// products A, A and B pass the two products A and B.
				fts.NastavData(cenik.CenyProduktu.Select(x => x.Produkt).Where(x => x != null).Distinct().ToList());
				fts.updatecenik(cenik.Cenik?.Kod);
			}
			fts.Show();
		}
	}

	[AXProxy(typeof(Konfigurator))]
	public class ChovaniKonfiguratoru : ChovaniDatVAplikaci
	{
		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
			var menu = base.DejMenuAkci(proPrvek);
			if (proPrvek is AXColumnsView sloupce)
			{
				// Tag captures the focused object when the menu is built, so Cmi_Clicked previews
				// that object even if focus moves before the click.
				var mnu = new AXMenuItem(proPrvek.Form)
				{
					Caption = @"Náhled konfigurace",
					ImageName = @"Preview",
					Tag = (proPrvek.Form as FormKarta)?.FocusedDataObject,
					ShowMode = AXMenuItem.MenuShowModeEnum.Grid
				};
				mnu.Clicked += Cmi_Clicked;
				mnu.Enabled = true;
				menu.Add(mnu);
			}
			return menu;
		}

		private void Cmi_Clicked(object sender, EventArgs e)
		{
			// Nothing happens unless the captured object is a Produkt that has a configurator and
			// the item belongs to a form.
			var x = (sender as AXMenuItem)?.Tag as Produkt;
			var konfig = x?.Konfigurator;
			var f = (sender as AXMenuItem)?.Form;
			if (konfig is not null && f is not null)
			{
				f.RequestValidation();
				// The preview uses its own data space, which is disposed when the method ends,
				// with change tracking suspended.
				using var ds = new DatovyProstor();
				ds.SuspendTrackingChanges();
				if (ChovaniAplikace.DejFormDetailu((AXMenuItem)sender, typeof(Konfigurace)) is FormKarta frm)
				{
					frm.DataSpace = ds;
					frm.IsNested = true;

					// The configurator is copied into ds, so the temporary configuration points at
					// copies rather than at the originals in the product's session.
					var kopieKonfig = DejKoppiKonfiguratoru(konfig, ds);
					var konfigTemp = new Konfigurace(ds) { Konfigurator = kopieKonfig, Produkt = ds.GetObjectByKey<Produkt>(x.Oid) };
					frm.OpravitNested(konfigTemp);
					frm.ShowDialog();
					// The temporary configuration is deleted once the modal dialog closes.
					konfigTemp.Delete();
				}
			}
		}

		/// <summary>
		/// This is non-null only while a copy is in progress and maps each original item to its
		/// copy, so an item reached twice is copied once.
		/// </summary>
		private Dictionary<PolozkaKonfiguratoru, PolozkaKonfiguratoru> polozky;

		private Konfigurator DejKoppiKonfiguratoru(Konfigurator? x, Session s)
		{
			// Only the outermost call creates and later clears the map, because recursive calls
			// made through DejPolozku must share it.
			var jedenkrat = polozky is null;

			if (jedenkrat)
			{
				polozky = [];
			}

			if (x is null || s is null)
			{
				return null;
			}
			var k = new Konfigurator(s)
			{
				Kod = x.Kod,
				Nazev = x.Nazev,
				Typ = x.Typ
			};

			foreach (var p in x.Polozky)
			{
				var po = DejPolozku(p, s);
				if (po.VnorenyKonfigurator is not null)
				{
					// The nested configurator's copy gets the new copy as its parent.
					po.VnorenyKonfigurator.Rodic = k;
				}
				_ = k.Polozky.Add(po);
			}
			if (jedenkrat)
			{
				polozky = null;
			}
			return k;
		}
		private PolozkaKonfiguratoru DejPolozku(PolozkaKonfiguratoru pk, Session s)
		{
			// Suppose item B is conditional on A and B comes first. Copying B copies and caches A,
			// and when the loop later reaches A it gets that same copy back.
			if (polozky is not null && polozky.TryGetValue(pk, out var zkopirovanaPolozka)) return zkopirovanaPolozka;

			var novaPolozka = new PolozkaKonfiguratoru(s);
			// Default sorting by CisloRadku is paused while the copy is filled in and resumed just
			// before it is returned.
			_ = DatovyObjekt.ZastavVychoziRazeni<PolozkaKonfiguratoru>(novaPolozka.Session, nameof(PolozkaKonfiguratoru.CisloRadku));
			novaPolozka.Vychozi = pk.Vychozi;
			novaPolozka.Povinny = pk.Povinny;
			if (pk.Produkt is not null)
			{
				// The product is looked up by Oid in the target session, so the copy refers to an
				// object of its own session.
				novaPolozka.Produkt = s.GetObjectByKey<Produkt>(pk.Produkt.Oid);
			}
			novaPolozka.Nazev = pk.Nazev;
			novaPolozka.Cena = pk.Cena;
			novaPolozka.Typ = pk.Typ;
			novaPolozka.CisloRadku = pk.CisloRadku;
			if (pk.PodminenaPolozka is not null)
			{
				novaPolozka.PodminenaPolozka = DejPolozku(pk.PodminenaPolozka, s);
			}
			// A null nested configurator stays null, because DejKoppiKonfiguratoru returns null
			// for null input.
			novaPolozka.VnorenyKonfigurator = DejKoppiKonfiguratoru(pk.VnorenyKonfigurator, s);

			polozky?.Add(pk, novaPolozka);
			_ = DatovyObjekt.SpustVychoziRazeni<PolozkaKonfiguratoru>(novaPolozka.Session, nameof(PolozkaKonfiguratoru.CisloRadku));
			return novaPolozka;
		}
	}

	[AXProxy(typeof(ParametrProduktu))]
	public class ChovaniParametru : ChovaniDatVAplikaci
	{
		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
			var menu = base.DejMenuAkci(proPrvek);
			PridejSlouceniDoMenu(menu, proPrvek);
			return menu;
		}
	}

	[AXProxy(typeof(HodnotaParametruProduktu))]
	public class ChovaniHodnotaParametruProduktu : ChovaniDatVAplikaci
	{
		public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
		{
			// Selectable values are restricted to those whose Parametr has the same Oid as the
			// edited value's parameter, and the base settings are applied afterwards.
			if (jakoClen == nameof(HodnotaParametruProduktu.HodnotaVybrana) && data is HodnotaParametruProduktu param && param.Parametr is not null)
			{
				info.Criteria = new DevExpress.Data.Filtering.BinaryOperator($"{nameof(HodnotaParametruProduktu.Parametr)}.{nameof(ParametrProduktu.Oid)}", param.Parametr.Oid);
			}
			base.NastavHledacek(info, zPrvku, jakoClen, data);
		}

		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
			var menu= base.DejMenuAkci(proPrvek);

			// This button is added whatever element the menu is built for.
			var mnu = new AXMenuButton(proPrvek.Form)
					{
						Caption = "Doplň automatické parametry",
						ImageName = @"Replace",
						ImageVisibility = AXControl.AXImageVisibilityEnum.WhenEnabled,
					};
			mnu.Clicked += PridejParametry_Clicked;
			mnu.Enabled = true;
			menu.Add(mnu);

			return menu;
		}

		private void PridejParametry_Clicked(object sender, EventArgs e)
		{
			if (sender is AXMenuItem items && items.Form is FormKarta form)
			{
				if (form.FocusedDataObject is Produkt prd)
				{
					var ses = prd.Session;

					// Parameters are taken in ascending AutomatickyParametruProduktuPoradi order,
					// those without an order are skipped, and a value is added only when the
					// product has none for that parameter.
					foreach (var parametr in ses.Query<ParametrProduktu>().Where(x => x.AutomatickyParametruProduktuPoradi != null).OrderBy(x => x.AutomatickyParametruProduktuPoradi))
					{
						var hodnotaParam = ses.GetObjectByKey<HodnotaParametruProduktu>(parametr.Oid);
						var containsKlic = prd.HodnotyParametru.FirstOrDefault(x => x.Parametr?.Oid == parametr.Oid);
						if (containsKlic is null)
						{
							prd.HodnotyParametru.Add(new HodnotaParametruProduktu(ses) { Parametr = parametr });
						}
					}
				}

				if (form.FocusedDataObject is Serie ser)
				{
					// For a Serie, the completion is left to ValidaceSerie.
					ValidaceSerie.DoplnParametrySerie(ser);
				}
			}
		}
	}

	[AXProxy(typeof(HodnotaParametruProduktu))]
	public class ChovaniParametruProduktu : ChovaniDatVAplikaci
	{
		/// <summary>
		/// The lookup is left unchanged, and base is not called.
		/// </summary>
		public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
		{

		}

		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
			var menu = base.DejMenuAkci(proPrvek);
			if (proPrvek.Form is FormKarta fr)
			{
				var obj = fr.FocusedDataObject;
				if (obj is Produkt)
				{
					var mnu = new AXMenuButton(proPrvek.Form)
					{
						Caption = @"Vygeneruj podle zatřízení do kategorii",
						ImageName = @"Wizard",
						Data = obj
					};
					mnu.Clicked += Button_Clicked;
					// The button is shown for a focused Produkt but is disabled on read-only
					// forms.
					mnu.Enabled = !fr.ReadOnly;
					menu.Add(mnu);
				}
			}
			return menu;
		}

		private void Button_Clicked(object sender, EventArgs e)
		{
			if (sender is AXMenuItem link)
			{
				// Data holds the Produkt that was focused when the menu was built.
				if(link.Data is Produkt prd)
				{
					prd.PridejParametryKategorie();
				}
			}
		}
	}
}
