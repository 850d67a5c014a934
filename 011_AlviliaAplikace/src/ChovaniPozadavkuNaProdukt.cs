/*
 * Supplies the application behaviour for PozadavekNaProdukt rows: loading available quantities for
 * semaphore columns, which document types can be reached or created, an extra named filter,
 * per-row context-menu actions and lookup criteria for the Serie, Produkt and SkupinaDPH members.
 * DejMenuAkci is the hub: it inspects the control, its form and the focused row, and adds buttons
 * whose Clicked handlers in this class act on that same row through the button's ForControl or
 * Tag. NactiKdispozici opens its own session, has RizenySkladState.vychystej2 compute quantities,
 * and writes the results back into the caller's dictionary by Oid.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Alvilia.Aplikace.BLRizenySklad;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Torravio.Framework.Core;
using System.Dynamic;
using System.Runtime.CompilerServices;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Registers this behaviour for PozadavekNaProdukt data.
    /// </summary>
    [AXProxy(typeof(PozadavekNaProdukt))]
    public class ChovaniPozadavkuNaProdukt : ChovaniDatVAplikaci
    {
		/// <summary>
		/// Supplies a custom loader only when the interaction was created from a FormKarta; every
		/// other context gets the base loader.
		/// </summary>
		protected internal override Func<Dictionary<int, object>, Task> DejSemaforData(IAXInteractive forControl, AXView view)
		{
			if (forControl.Form?.Interaction?.Creator?.Form is FormKarta)
			{
                // The loader fills the passed dictionary in place rather than returning new
                // values.
                return values => NactiKdispozici(values);
			}
			return base.DejSemaforData(forControl, view);
		}

		public async Task NactiKdispozici(Dictionary<int, object> pozadavkyValues)
		{
			// With the setting off, the caller's dictionary is left exactly as passed in.
			if (!SupervisorKlasikCore.Nastaveni.NacitatStavyRadkuOD)
				return;
			// Rows are reloaded in a separate session that is disposed afterwards, so the objects
			// used here are not the ones bound to the grid.
			using (Session session = SupervisorCore.GetSession())
			{
				try
				{
					SupervisorCore.ShowWaitWindow("Aktualizace stavů skladu");
					RizenySkladState state = new RizenySkladState();
					// Keeps only requested Oids that are open issue-side rows of stock products
					// with no DodanoRadek; other keys keep their incoming values.
					var kdispquery = session.Query<PozadavekNaProdukt>().Where(x => pozadavkyValues.Keys.Contains(x.Oid)).Where(x => x.Strana == DruhPrijemVydejEnum.Výdej && x.Produkt.JeSkladovaPolozka == true && x.Produkt != null && x.DodanoRadek == null && !x.Uzavreno);
					// When nothing matches, the method ends, and the finally block still hides the
					// wait window.
					if (kdispquery.Any())
					{
						// Each row gets a slot keyed by its negated hash code and starting at 0;
						// the loop below reads the result back under the same key. Example: a row
						// with Oid 15 and hash 123 is stored at -123, and the value found there
						// ends up in pozadavkyValues[15].
						Dictionary<int, double> kdisp = kdispquery.ToDictionary(x => -x.GetHashCode(), x => (double)0);
						// Values are copied back only when vychystej2 reports success; on false
						// the caller's dictionary is untouched.
						if (await state.vychystej2(kdisp, kdispquery.ToArray()))
						{
							// Enumerates the query a second time, relying on it yielding objects
							// with the same hash codes as the first pass.
							foreach (var x in kdispquery)
							{
								double v;
								if (kdisp.TryGetValue(-x.GetHashCode(), out v))
								{
									int key = x.Oid;
									// Only keys the caller asked for are overwritten; no new keys
									// are added.
									if (pozadavkyValues.ContainsKey(key))
									{
										pozadavkyValues[key] = v;
									}
								}
							}
						}
					}
				}
				catch(Exception ex)
				{
					// Exceptions are logged and swallowed, so the returned task completes normally
					// and the dictionary keeps whatever was written before the failure.
					SupervisorCore.LogException(ex);
				}
				finally
				{
					// Runs on every path, including the early exit and the error path.
					SupervisorCore.HideWaitForm();
				}
			}
		}

		/// <summary>
		/// For a focused-data provider the concrete document type comes from the focused row's
		/// Doklad Oid; a missing Oid (0) or no focused row falls back to Doklad. Non-providers
		/// defer to the base behaviour.
		/// </summary>
		public override Type DejTypDatDosazitelnych(IAXInteractive zPrvku)
        {
            if (zPrvku is Torravio.Framework.Application.IAXFocusedDataProvider data)
            {
                var dat = data.FocusedDataObject;
                if (dat != null)
                {
                    int oidDokladu = dat.GetValue("Doklad.DataInfo.Oid", 0, false);
					if (oidDokladu != 0)
					{
                        return SupervisorKlasikCore.DejTypDat(oidDokladu);
					}
                }


                return typeof(Doklad);
            }
            return base.DejTypDatDosazitelnych(zPrvku);
        }

        /// <summary>
        /// The same two order types are offered whatever element is asking.
        /// </summary>
        public override IList<Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            return new List<Type>() { typeof(ObjednavkaDosla), typeof(ObjednavkaVystavena) };
        }

        /// <summary>
        /// Opens a new ObjednavkaVystavena detail preloaded with the selected request rows.
        /// </summary>
        private void Objednat_Clicked(object sender, EventArgs e)
        {
	        if (sender is AXMenuItem menuButton)
	        {
		        if (menuButton.ForControl is Torravio.Framework.Application.IAXDataSelectionProvider forControl)
		        {
			        var data = forControl.SelectedDataObjects.Select(x => x.Key).OfType<int>().ToArray();
			        // An empty selection does nothing.
			        if (forControl.SelectedDataObjects.Any())
			        {
				        var form = ChovaniAplikace.DejFormDetailu((FormData)menuButton.Form, typeof(ObjednavkaVystavena)) as FormDokladObjednavkyVystavene;
				        if (form != null)
				        {
					        // The selected rows are assigned before Poridit is called and before
					        // the form is shown.
					        form.KlicePozadavkuKNacteni = forControl.SelectedDataObjects.ToArray();
							form.Poridit(null, 0, null);
							form.Show();
						}
					}
		        }
	        }
        }

		/// <summary>
		/// Appends a "kobjednani" filter to the base list; a fresh filter and handler are created
		/// on every call.
		/// </summary>
		public override IList<AXNamedFilter> DejPojmenovaneFiltry(AXNamedFilters doFiltru)
		{
			IList<AXNamedFilter> filtry = base.DejPojmenovaneFiltry(doFiltru);
			AXNamedFilter nf = new AXNamedFilter(doFiltru.Form, "kobjednani");
			nf.Caption = "Objednat";
			nf.CustomCriteria += new Torravio.Framework.CustomCriteriaHandler(Kobjednani_CustomCriteria);
			filtry.Add(nf);
			return filtry;
		}

		protected void Kobjednani_CustomCriteria(Object sender, Torravio.Framework.CustomCriteriaEventArgs e)
		{
			// The criteria are built each time the filter is evaluated, matching rows whose Oid is
			// in the set returned by ObjednavkaDosla.DejPozadavkyKObjednani.
			e.Criteria = new DevExpress.Data.Filtering.InOperator("Oid", ObjednavkaDosla.DejPozadavkyKObjednani());
		}

		/// <summary>
		/// Each block below is checked independently, so one focused row can receive several
		/// buttons.
		/// </summary>
		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
			List<AXMenuItem> menu = base.DejMenuAkci(proPrvek);
			
			var fdoklad = proPrvek.Form as FormDoklad;
			// Series copying is offered only in grids on a form whose document is an
			// ObjednavkaDosla.
			if (fdoklad?.Doklad is ObjednavkaDosla && proPrvek is AXColumnsView columnsView)
			{
				// The row must belong to the displayed document and its Serie must be of the row's
				// product; the button is still added, merely disabled, when LzeKopirovatSerie
				// fails.
				if (columnsView.FocusedDataObject is PozadavekNaProdukt pozadavek && !pozadavek.IsDeleted && pozadavek != null && pozadavek.Doklad == fdoklad.Doklad && pozadavek.Produkt != null && pozadavek.Serie != null && !pozadavek.Serie.IsDeleted && pozadavek.Serie.Produkt == pozadavek.Produkt)
				{
					AXMenuButton btn = new AXMenuButton(proPrvek.Form, "ZkopirovatSerie");
					btn.Caption = "Zkopírovat série";
					btn.ImageName = "Copy";
					btn.ForControl = proPrvek;
					btn.ShowMode = AXMenuItem.MenuShowModeEnum.KartaMaximalizovana | AXMenuItem.MenuShowModeEnum.Bar;
					btn.Enabled = LzeKopirovatSerie(fdoklad, pozadavek);
					btn.Clicked += new EventHandler(ZkopirovatSerie_Clicked);
					menu.Add(btn);
				}
			}

			// Example caption: product "Stůl" with serie "A1" gives "Nastav konfiguraci pro
			// Stůl/A1"; without a serie the null part interpolates as empty, giving "…pro Stůl".
			if ((proPrvek as AXColumnsView)?.FocusedDataObject is PozadavekNaProdukt pn5 && (pn5.Produkt?.Konfigurovat == true))
			{
				PozadavekNaProdukt pn = ((AXColumnsView)proPrvek).FocusedDataObject as PozadavekNaProdukt;
				AXMenuButton btn = new AXMenuButton(proPrvek.Form);
				btn.Caption = $"Nastav konfiguraci pro {pn.Produkt.Nazev}{(pn.Serie == null ? null : "/" + pn.Serie.Cislo)}";
				btn.ImageName = "Wizard";
				btn.Clicked += new EventHandler(Button_Clicked1);
				btn.Enabled = true;
				btn.ForControl = proPrvek;
				menu.Add(btn);
			}
			if (proPrvek is AXColumnsView jatosvyjimecna)
			{
				PozadavekNaProdukt pp = ((AXColumnsView)jatosvyjimecna).FocusedDataObject as PozadavekNaProdukt;
				if (pp != null)
				{
					// Production is offered only for ObjednavkaDosla rows not yet linked to a
					// VyrobaRadek whose product has at least one Kusovnik.
					if (pp.Doklad is ObjednavkaDosla && pp.VyrobaRadek == null && pp?.Produkt?.Kusovniky?.Any() == true)
					{
						AXMenuButton btn = new AXMenuButton(proPrvek.Form);
						btn.Caption = string.Format($"Poslat do výroby {pp.Produkt.Nazev}");
						btn.ImageName = "Wizard";
						btn.Clicked += new EventHandler(Button_Clicked2);
						btn.Enabled = true;
						btn.ForControl = proPrvek;
						menu.Add(btn);
					}
				}
			}
			
			// The sales-analysis button appears only for rows of an ObjednavkaVystavena.
			if ((proPrvek as AXColumnsView)?.FocusedDataObject is PozadavekNaProdukt pn2 && pn2.Doklad is ObjednavkaVystavena)
			{
				PozadavekNaProdukt pp = ((AXColumnsView)proPrvek).FocusedDataObject as PozadavekNaProdukt;
				AXMenuButton btn = new AXMenuButton(proPrvek.Form);
				btn.Caption = $"Analýza prodejů produktu {pp.Produkt?.Nazev}";
				btn.ImageName = "Chart";
				btn.Clicked += new EventHandler(Button_Clicked);
				btn.Enabled = true;
				btn.ForControl = proPrvek;
				menu.Add(btn);
			}

			// The book form is taken either from the element itself or from the form hosting a
			// grid.
			var knihaform = proPrvek as FormKniha;
			if (!(proPrvek is FormKniha))
			{
				knihaform = (proPrvek as AXColumnsView)?.Form as FormKniha;
			}
			if (knihaform is FormKniha)
			{
				AXMenuButton btn = new AXMenuButton(knihaform);
				btn.Caption = $"Objednat u dodavatele";
				btn.ImageName = "cart";
				btn.Clicked += new EventHandler(Objednat_Clicked);
				btn.ShowMode = AXMenuItem.MenuShowModeEnum.KartaMaximalizovana | AXMenuItem.MenuShowModeEnum.Bar;
				btn.Enabled = true;
				btn.ForControl = proPrvek;
				menu.Add(btn);
			}

			// Handing over to an issue slip applies only on a FormDoklad showing a
			// ServisniZakazka.
			if (proPrvek.Form is FormDoklad && (proPrvek.Form as FormDoklad).Data is ServisniZakazka zakazka)
			{
				if ((proPrvek as AXColumnsView)?.FocusedDataObject is PozadavekNaProdukt pp)
				{
					// Shown for non-stock products, or when the confirmed quantity does not exceed
					// what is available; e.g. 5 confirmed with 3 available hides the button. A row
					// without a product falls to the quantity comparison.
					if (pp.Produkt?.JeSkladovaPolozka == false || (pp.PotvrzeneMnozstvi <= pp.KDispozici))
					{
						AXMenuButton btn = new AXMenuButton(proPrvek.Form);
						btn.Caption = $"Převzít do výdejky";
						btn.ImageName = "DoublePrev";
						btn.Clicked += new EventHandler(ButtonPrevzitServis_Clicked);
						btn.Enabled = true;
						btn.ForControl = proPrvek;
						menu.Add(btn);
					}
				}
			}

			if (proPrvek?.Form is FormDoklad && proPrvek is AXColumnsView)
			{
				PozadavekNaProdukt pp = ((AXColumnsView)proPrvek).FocusedDataObject as PozadavekNaProdukt;
				if (pp != null)
				{
					// Only a set header, i.e. a row whose RadekSady points to itself, can be
					// split.
					if (pp.Doklad is ObjednavkaDosla && pp.RadekSady != null && pp.RadekSady == pp)
					{
						AXMenuButton btn = new AXMenuButton(proPrvek.Form);
						btn.Caption = $"Rozložit sadu {pp.Produkt?.Nazev}";
						btn.ImageName = "DrillDownOnSeries_Chart";
						btn.Clicked += new EventHandler(ButtonRozbit_Clicked);
						btn.Enabled = true;
						btn.ForControl = proPrvek;
						menu.Add(btn);
					}
				}
			}
			// Needs the grid's data to be a request collection; an empty collection or a first row
			// outside an ObjednavkaDosla adds no button.
			if (proPrvek is AXColumnsView gridtrik && gridtrik.Data is XPCollection<PozadavekNaProdukt> pl)
			{
				var pr = pl.FirstOrDefault()?.Doklad as ObjednavkaDosla;
				if (pr != null)
				{
					if (SupervisorKlasikCore.Nastaveni.NacitatStavyRadkuOD)
					{
						AXMenuButton btn = new AXMenuButton(proPrvek.Form);
						btn.Caption = $"Aktualizovat stavy";
						btn.ImageName = "DrillDownOnSeries_Chart";
						btn.Clicked += new EventHandler(AktualizovatNapocty_Clicked);
						btn.Enabled = true;
						// The document travels in Tag; this button has no ForControl.
						btn.Tag = pr;
						menu.Add(btn);
					}
				}
			}

			return menu;
		}

		/// <summary>
		/// True only for an editable form in Zalozeni or Oprava, a live row of that form's document
		/// with product and serie, and a user holding the Porizovat right. Checked when the menu is
		/// built and again on click.
		/// </summary>
		private static bool LzeKopirovatSerie(FormDoklad form, PozadavekNaProdukt radek)
		{
			if (form != null && !form.ReadOnly && (form.StavEditace == TypPraceSDatyEnum.Zalozeni || form.StavEditace == TypPraceSDatyEnum.Oprava))
			{
				if (radek != null && !radek.IsDeleted && radek.Doklad == form.Doklad && radek.Produkt != null && radek.Serie != null)
				{
					return radek.HasUserRight(RightEnum.Porizovat);
				}
			}

			return false;
		}

		/// <summary>
		/// Repeats the checks on click, since the form or row may have changed after the menu was
		/// built.
		/// </summary>
		private void ZkopirovatSerie_Clicked(object sender, EventArgs e)
		{
			if (sender is AXMenuItem menuButton)
			{
				AXColumnsView forControl = menuButton.ForControl as AXColumnsView;
				if (forControl != null)
				{
					FormDoklad form = menuButton.Form as FormDoklad;
					if (form != null)
					{
							PozadavekNaProdukt pozadavek = forControl.FocusedDataObject as PozadavekNaProdukt;
							if (pozadavek != null && LzeKopirovatSerie(form, pozadavek))
							{
								// Opens a modal dialog nested in the form's DataSpace with the
								// focused row as the template; it is disposed on close.
								using (var dialog = new DialogKopirovaniSeriiObjednavky() { DataSpace = form.DataSpace, IsNested = true, ShowOKButton = false, Vzor = pozadavek })
								{
									dialog.ShowDialog();
								}
							}
					}
				}
			}
		}

		/// <summary>
		/// Acts only while the grid's form is read-only, and only for a row with a serie and a
		/// non-zero confirmed quantity.
		/// </summary>
		private void Button_Clicked2(object sender, EventArgs e)
		{
			if (sender is AXMenuItem but)
			{
				var fmc = but.ForControl as AXColumnsView;
				if (fmc != null)
				{
					if (fmc.Form.ReadOnly)
					{
						IAXDataDescription fdat = fmc.FocusedDataObject;
						var pp = fdat as PozadavekNaProdukt;
						if (pp != null)
						{
							if (pp.Serie != null)
							{
								if (pp.PotvrzeneMnozstvi == 0)
								{
									SupervisorCore.ShowDialogMessage("Potvrzené množství musí být > 0");
									return;
								}
								// Any request on a VyrobniPrikaz with the same serie triggers a
								// confirmation; answering No stops here.
								var exi = pp.Session.Query<PozadavekNaProdukt>().Any(x => x.Serie.Oid == pp.Serie.Oid && x.Doklad is VyrobniPrikaz);
								if (exi)
								{
									var result = SupervisorCore.ShowDialogMessage($"Už existuje výrobní příkaz nad sérii {pp.Serie.Cislo}, pokračovat?", buttons: SupervisorCore.AXDialogButtons.YesNo);
									if (result == SupervisorCore.AXDialogResultEnum.No)
									{
										return;
									}
								}
								FormDokladVyrobniPrikaz form = ChovaniAplikace.DejFormDetailu(but, typeof(VyrobniPrikaz)) as FormDokladVyrobniPrikaz;
								if (form != null)
								{
									// The focused row is handed over before Poridit, and the form
									// is shown after it.
									form.KliceRadkuObjednavekKNacteni = new IAXDataDescription[] { fmc.FocusedDataObject };
									form.Poridit(null, 0, null);
									form.Show();
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Delegates to the document's own NactiKdispozici(false), not to this class's method of
		/// the same name.
		/// </summary>
		private void AktualizovatNapocty_Clicked(object sender, EventArgs e)
		{
			if (sender is AXMenuItem mi)
			{
				if (mi.Tag is ObjednavkaDosla oddoklad)
				{
					oddoklad.NactiKdispozici(false);
				}
			}
		}

		/// <summary>
		/// Splits a set: after confirmation, the header row is deleted and its component rows are
		/// kept.
		/// </summary>
		private void ButtonRozbit_Clicked(object sender, EventArgs e)
		{
			if (sender is AXMenuItem)
			{
				AXMenuItem mi = (AXMenuItem)sender;
				if (mi.ForControl is AXColumnsView && ((AXColumnsView)mi.ForControl).FocusedDataObject != null && ((AXColumnsView)mi.ForControl).FocusedDataObject is PozadavekNaProdukt)
				{
					PozadavekNaProdukt pp = (PozadavekNaProdukt)((AXColumnsView)mi.ForControl).FocusedDataObject;
					if (pp.Doklad != null)
					{
						var vysl = SupervisorCore.ShowDialogMessage(string.Format("Opravdu rozložit a ponechat jen komponenty sady?"), "Rozložení sady", SupervisorCore.AXDialogButtons.YesNo);
						if (vysl == SupervisorCore.AXDialogResultEnum.Yes)
						{
							// Every row pointing to pp, including pp itself, is detached before
							// the header is deleted, so no remaining row references the deleted
							// one.
							var opavrky = pp.Doklad.PozadavkyNaProdukt.Where(x => x.RadekSady == pp).ToList();
							foreach (var op in opavrky)
							{
								op.RadekSady = null;
							}
							pp.Delete();
						}
					}
				}
			}
		}


		


		/// <summary>
		/// Copies the focused request into the service order's Vydeje as a new product movement.
		/// </summary>
		private void ButtonPrevzitServis_Clicked(object sender, EventArgs e)
		{
			if (sender is AXMenuItem but)
			{
				FormDoklad form = but.Form as FormDoklad;
				if (form != null)
				{
					ServisniZakazka zk = form.Data as ServisniZakazka;
					if (zk != null)
					{
						AXColumnsView fmc = but.ForControl as AXColumnsView;
						if (fmc != null)
						{
							IAXDataDescription fdat = fmc.FocusedDataObject;
							var pp = fdat as PozadavekNaProdukt;
							if (pp != null)
							{
								// A row already linked to a movement is refused with a message.
								if (zk.Vydeje.Any(x => x.Pozadavek == pp))
								{
									SupervisorCore.ShowDialogMessage("Řádek již převzat do výdeje materiálu");
									return;
								}
								if (pp.Produkt != null)
								{
									// An unlinked movement already carrying the same product
									// blocks creation; in that case nothing is added or linked.
									var radek = zk.Vydeje.FirstOrDefault(x => x.Pozadavek == null && x.Produkt?.Oid == pp.Produkt?.Oid);
									if (radek == null)
									{
										// The new movement is created in the request's session and
										// added to Vydeje before its fields are filled from the
										// request.
										radek = new PohybProduktu(pp.Session);
										zk.Vydeje.Add(radek);
										radek.Pozadavek = pp;
										// Sklad is copied only when set, leaving the movement's
										// own default otherwise.
										if (pp.Sklad != null)
										{
											radek.Sklad = pp.Sklad;
										}
										radek.Produkt = pp.Produkt;
										radek.Text1 = pp.Text1;
										radek.Text2 = pp.Text2;
										radek.CenaVynos = pp.CenaVynos;
										// The movement quantity is the confirmed quantity, not the
										// requested one.
										radek.Mnozstvi = pp.PotvrzeneMnozstvi;
										radek.Poznamka = pp.Poznamka;
									}

								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens a dashboard built from the "prodeje" serialization, filtered to the row's product,
		/// as a modal dialog.
		/// </summary>
		private async void Button_Clicked(object sender, EventArgs e)
		{
			if (sender is AXMenuItem)
			{
				AXMenuItem mi = (AXMenuItem)sender;
				if ((mi.ForControl as IAXFocusedDataProvider)?.FocusedDataObject is PozadavekNaProdukt pp)
				{
					if (pp.Produkt != null)
					{
#pragma warning disable CS0612 // Type or member is obsolete
						var parametry = new[] { new NamedParameter { Name = "serializace", Value = "prodeje" }, new NamedParameter { Name = "filtr", Value = new[] { new NamedParameter { Name = "produkt", Value = pp.Produkt.Oid } } } };
#pragma warning restore CS0612 // Type or member is obsolete
						FormNastenka nt = await new Nastenka().RunEx(parametry) as FormNastenka;
						nt.IsDialog = true;
						nt.ShowDialog();
					}
				}
			}  
		}

		/// <summary>
		/// Opens the row's Konfigurace; a product without a Konfigurator does nothing, and a
		/// missing configuration is reported.
		/// </summary>
		private void Button_Clicked1(object sender, EventArgs e)
		{
			if (sender is AXMenuItem)
			{
				AXMenuItem mi = (AXMenuItem)sender;
				if (mi.ForControl is AXColumnsView && ((AXColumnsView)mi.ForControl).FocusedDataObject != null && ((AXColumnsView)mi.ForControl).FocusedDataObject is PozadavekNaProdukt)
				{
					PozadavekNaProdukt pp = (PozadavekNaProdukt)((AXColumnsView)mi.ForControl).FocusedDataObject;
					if (pp.Produkt?.Konfigurator != null)
					{
						string chybas = "";
						if (pp.Konfigurace == null)
						{
							chybas = "Nevytvořená konfigurace";
						}
						if (!string.IsNullOrWhiteSpace(chybas))
						{
							SupervisorCore.ShowDialogMessage(chybas);
							return;
						}
						Konfigurace kf = pp.Konfigurace;
						// Links the configuration back to the row's serie, product and the row
						// itself before it is shown.
						pp.Konfigurace.Serie = pp.Serie;
						pp.Konfigurace.Produkt = pp.Produkt;
						pp.Konfigurace.Radek = pp;
						if (pp.Doklad is ObjednavkaVystavena)
						{
							// Rows of an ObjednavkaVystavena flag the configuration as
							// foreign-currency.
							kf.VCiziMene = true;
						}
						if (mi.Form is FormEditovatelneData)
						{
							if (((FormEditovatelneData)mi.Form).StavEditace == TypPraceSDatyEnum.Zalozeni || ((FormEditovatelneData)mi.Form).StavEditace == TypPraceSDatyEnum.Oprava)
							{
								// While the form is being created or modified, the configuration
								// is edited, and its CenaKonfigurace is copied into the row's
								// CenaVynos afterwards; otherwise it is only displayed and no
								// price is copied.
								ChovaniAplikace.OpravDataNestedAsDialog(typeof(Konfigurace), kf, mi);
								pp.CenaVynos = kf.CenaKonfigurace;
								return;
							}
						}
						ChovaniAplikace.ZobrazDataNestedAsDialog(typeof(Konfigurace), kf, mi);
					}
				}
			}
		}

		/// <summary>
		/// A jump from Text1 on a request opens the product's Url when it has one. Text1 on any
		/// other data type does nothing, because only other members reach the base call.
		/// </summary>
		public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
		{
			if (jakodClen == "Text1")
			{
				if (dat.DataType == typeof(PozadavekNaProdukt))
				{
					string url = dat.GetValue<string>("Produkt.Url", null, true);
					if (url != null)
					{
						SupervisorCore.OpenUrl(url);
					}
				}
			}
			else
			{
				base.OdskocZDat(data, jakodClen, dat, zPrvku);
			}
		}

		/// <summary>
		/// Sets member-specific lookup options, then always calls the base implementation for every
		/// member.
		/// </summary>
		public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
			if (jakoClen == "Serie" && data is PozadavekNaProdukt pozprod)
			{
				// Offers series of the row's product that are either not sold or have a
				// Trvanlivost, displayed as the number followed by the warehouse name.
				info.Criteria = (new BinaryOperator("Produkt.Oid", pozprod.Produkt?.Oid) & ((new BinaryOperator("Prodano", true)).Not() | (new NullOperator("Trvanlivost")).Not()));
				info.NazevZobrazovanehoSloupce = $"Cislo + ' ' + IsNull(NazevSkladu, '')";
			}


			if (jakoClen == "Produkt" && data is PozadavekNaProdukt)
			{
				PozadavekNaProdukt pp = (PozadavekNaProdukt)data;
				// Only valid products, sorted by Nazev.
				info.Criteria = new BinaryOperator("JePlatny", true);
				info.NazevFiltruHledacku = "Pouze platné produkty";
				info.KdeRadit = "Nazev";
				if (pp.Sklad != null)
				{
					Cenik ck = pp.Doklad?.Cenik;
                    // For a Prijemka, prices come from CenikKAktualizaci, which may be null even
                    // when the document has a Cenik.
                    if (pp.Doklad is Prijemka)
                    {
                        ck = ((Prijemka)pp.Doklad).CenikKAktualizaci?.Cenik;
                    }
                    if (ck != null)
					{
						// Shows the row's warehouse balance rounded to 3 places; a stock item
						// without a balance shows 0, a non-stock item shows nothing.
						info.SloupecSCislem = $"isnull(Round(SkladoveZustatky[Sklad.Oid = {pp.Sklad.Oid} and ZustatekMnozstvi is not null].Max(ZustatekMnozstvi), 3),iif(JeSkladovaPolozka,0,null))";
						info.SloupecSPostfixemCisla = $"iif(JeSkladovaPolozka, isnull(Jednotka.Kod,''), null)";
						// Only placeholders {2} and {3} are used: the valid price rounded to 2
						// places (0 when missing) followed by the currency code; the DlouhyPopis
						// and balance arguments are ignored.
						info.SloupecDalsiInfo = string.Format("ToStr({2}) + ' {3}'", "DlouhyPopis",
							"Round(SkladoveZustatky[Sklad.Oid=" + pp.Sklad.Oid.ToString() + " and ZustatekMnozstvi is not null].Max(ZustatekMnozstvi),3)",
							"Round(IsNull(Ceny[CenikNaObdobi.Cenik.Oid =" + ck.Oid.ToString() + " and CenikNaObdobi.JePlatny].Max(Cena),0),2)",
							pp.Doklad.Mena?.Kod);
					}
					else
					{
						// Without a price list, a missing balance shows 0 whatever the product
						// type.
						info.SloupecSCislem = $"isnull(Round(SkladoveZustatky[Sklad.Oid = {pp.Sklad.Oid} and ZustatekMnozstvi is not null].Max(ZustatekMnozstvi), 3),0)";
						info.SloupecSPostfixemCisla = $"isnull(Jednotka.Kod,'')";
					}
				}
				else
				{
					// Without a warehouse there is no stock number; a price list adds price text,
					// otherwise DlouhyPopis is displayed.
					Cenik ck = pp.Doklad?.Cenik;
					if (ck != null)
					{
						info.SloupecDalsiInfo = string.Format("ToStr({0}) + ' {1}'", "Round(IsNull(Ceny[CenikNaObdobi.Cenik.Oid =" + ck.Oid.ToString() + " and CenikNaObdobi.JePlatny].Max(Cena),0),2)", pp.Doklad.Mena?.Kod);
					}
					else
					{
						info.NazevZobrazovanehoSloupce = "DlouhyPopis";
					}
				}

			}




			// VAT groups are restricted only for rows of ObjednavkaDosla or ObjednavkaVystavena;
			// other documents get no criteria here.
			if (jakoClen == "SkupinaDPH")
			{
				PozadavekNaProdukt pp = data as PozadavekNaProdukt;
				if (pp != null)
				{
					var d = pp.Doklad as ObjednavkaDosla;
                    var o = pp.Doklad as ObjednavkaVystavena;

                    if (d != null)
					{
						var mistoPlneni = pp.Doklad.PrenesenaDanovaPovinnost;
						var datumkpomist = pp.Doklad.Datum;
						// Years before 2000, such as an unset default date, are treated as
						// missing, and today is used instead.
						if (datumkpomist.Year < 2000)
						{
							datumkpomist = DateTime.Today;
						}
                        // Sales groups valid on that date: PlatnaOd on or before it and PlatnaDo
                        // on or after it.
                        info.Criteria = new BinaryOperator("NabizetProProdej", true) & new BinaryOperator("PlatnaOd", datumkpomist, BinaryOperatorType.LessOrEqual) & new BinaryOperator("PlatnaDo", datumkpomist, BinaryOperatorType.GreaterOrEqual);
						// Groups for the document's place of supply, or groups with an undefined
						// place.
						info.Criteria &= new BinaryOperator("MistoPlneni", d.MistoPlneni) | new BinaryOperator("MistoPlneni", MistoPlneniDPHEnum.Neurceno);
						// With EU registration and a registration record, groups are further
						// narrowed to that registration's country.
						if (d.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU)
						{
							if (d.RegistracekDPH != null)
							{
								info.Criteria &= new BinaryOperator("Zeme.Oid", pp.Doklad.RegistracekDPH.Zeme?.Oid);
							}
						}
						// Sorted by Poradi ascending.
						info.Razeni = new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>[] { new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>("Poradi", AXLookupInfoBase.LookupInfoSortingTypeEnum.Ascending) };
                    }
                    else if (o != null)
					{
						// Purchase groups have no date restriction, unlike the sales branch.
						info.Criteria = new BinaryOperator("NabizetProNakup", true);
						info.Criteria &= new BinaryOperator("MistoPlneni", o.MistoPlneni) | new BinaryOperator("MistoPlneni", MistoPlneniDPHEnum.Neurceno);
						info.Razeni = new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>[] { new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>("Poradi", AXLookupInfoBase.LookupInfoSortingTypeEnum.Ascending) };
                    }

				}
			}

			base.NastavHledacek(info, zPrvku, jakoClen, data);
			
		}
	}

}
