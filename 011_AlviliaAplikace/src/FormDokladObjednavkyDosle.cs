/*
 * A detail form for ObjednavkaDosla documents that adds order actions to the FormDoklad menu:
 * reserve, import, close, delivery note and, when enabled in settings, a výdejka. Offer keys set
 * before Poridit are loaded in PoNacti, and PriAktualizaciMenu enables each action by the edit
 * state and the document's lines. In display mode the state-changing handlers first open
 * DatovyProstor for writing and lock the document with ZablokujKOprave. They then run the
 * operation, save on success, call Prerusit(false) and set DatovyProstor back to read-only. In
 * Zalozeni or Oprava mode they only run the operation on the open document. RozhodniOStavu reworks
 * an order that is past drafting before letting it be edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
		public class FormDokladObjednavkyDosle : Alvilia.Aplikace.Forms.FormDoklad<ObjednavkaDosla>
		{
			/// <summary>
			/// Backing field for KliceNabidekNacteni. NactiNabidky sets it back to null after use,
			/// so each set of keys is loaded only once.
			/// </summary>
			private IEnumerable<int> _KliceNabidekKNacteni;
			private AXMenuButton tlacitkoDodaciList;
			private AXMenuButton tlacitkoVydejka;
			private AXMenuButton tlacitkoRezervuj;
			private AXMenuButton tlacitkoUzavri;
			/// <summary>
			/// Data-field button bound to "vyrizujija". It is created in Init rather than
			/// GenerujMenu, and its click assigns the logged-in user.
			/// </summary>
			private AXButtonDataField prirazenitlacitko;
			private AXMenuButton tlacitkoImport;

			public FormDokladObjednavkyDosle(AXFormTask task = null) : base(task) { }

			/// <summary>
			/// Pole identifikátorů objektů nabídek, které se mají do dokladu načíst. Používá se pro vedlejší účinky
			/// dialogu, pokud se z dialogu zakládá doklad a požaduje se načtení položek dokladu z nabídek. Parametr
			/// se musí předávat vždy před metodou <see cref="Poridit"/>, protože načítání nabídek je provedeno v
			/// <see cref="PoNacti"/>.
			/// </summary>
			[Parameter]
			public IEnumerable<int> KliceNabidekNacteni
		{
				get { return this._KliceNabidekKNacteni; }
				set { this._KliceNabidekKNacteni = value; }
			}

			public override Task AfterShownAsync()
			{
				// When a document exists, its NactiKdispozici task is returned in place of the
				// base task, so base.AfterShownAsync runs only when Doklad is null.
				return Doklad?.NactiKdispozici() ?? base.AfterShownAsync();
			}

			public void NactiNabidky()
			{
				// Does nothing unless keys were set and a document is loaded.
				if (KliceNabidekNacteni != null && Doklad != null)
				{
					string chyby = null;

					// Errors from loading the offers are collected in the ref string rather than
					// thrown, so loading keeps going past a failed offer.
					Doklad.NactiNabidky(KliceNabidekNacteni, ref chyby);

					// Cleared straight after loading, so a later PoNacti call cannot add the same
					// offers a second time.
					KliceNabidekNacteni = null;

					// The collected errors are only shown; they do not undo the lines that were
					// already loaded.
					if (!string.IsNullOrWhiteSpace(chyby))
					{
						SupervisorCore.ShowDialogMessage(chyby);
					}
				}
			}

			public override void PoNacti()
			{
				base.PoNacti();

				// Offers are loaded only while creating or editing, because a document in
				// Zobrazeni mode cannot take new lines.
				if (this.StavEditace == TypPraceSDatyEnum.Oprava || this.StavEditace == TypPraceSDatyEnum.Zalozeni)
				{
					NactiNabidky();
				}
				if (StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni)
				{
					// Nastav zakázku ze zakládacího dialogu
					var klic = Parameters["klicZakazkyKNacteni"];

					if (klic != null && Doklad != null)
					{
						// Loaded through the form's data-space session, so the Zakazka belongs to
						// the same session as the document it is assigned to.
						Doklad.Zakazka = this.DatovyProstor.Session.GetObjectByKey<Zakazka>(klic);
					}
				}
			}

			private bool _ZobrazitTlacitkoRezervovat = true;
			/// <summary>
			///  Zobrazní tlačítko Rezervovat
			/// </summary>
			[AXBindable(nameof(ZobrazitTlacitkoRezervovat))]
			[AXSerializable]
			public bool ZobrazitTlacitkoRezervovat
			{
				// Read and written through GetMemberValue/SetMemberValue under its own name, so
				// binding and serialization see changes. It defaults to true and is read by
				// GenerujMenu.
				get { return this.GetMemberValue<bool>(nameof(ZobrazitTlacitkoRezervovat), ref this._ZobrazitTlacitkoRezervovat); }
				set { this.SetMemberValue(nameof(ZobrazitTlacitkoRezervovat), value, ref this._ZobrazitTlacitkoRezervovat); }
			}

			private bool _ZobrazitTlacitkoZaloha = true;
			/// <summary>
			/// Zobrazní tlačítko Zaloha
			/// </summary>
			[AXBindable(nameof(ZobrazitTlacitkoZaloha))]
			[AXSerializable]
			public bool ZobrazitTlacitkoZaloha
			{
				// Same pattern as ZobrazitTlacitkoRezervovat, defaulting to true.
				get { return this.GetMemberValue<bool>(nameof(ZobrazitTlacitkoZaloha), ref this._ZobrazitTlacitkoZaloha); }
				set { this.SetMemberValue(nameof(ZobrazitTlacitkoZaloha), value, ref this._ZobrazitTlacitkoZaloha); }
			}
			protected override void Init()
			{
				base.Init();
				prirazenitlacitko = new AXButtonDataField(this, "vyrizujija");
				prirazenitlacitko.ImageName = "outlook%20inspired/assigntask";
				prirazenitlacitko.Clicked += Prirazenitlacitko_Clicked;
				this.Add(prirazenitlacitko);
			}

			private void Prirazenitlacitko_Clicked(object sender, EventArgs e)
			{
				if (this.Doklad != null)
				{
					// Sets Vyrizuje to the logged-in user, looked up in the document's own
					// Session. There is no edit-state check here.
					Doklad.Vyrizuje = Uzivatel.DejPrihlasenehoUzivatele(Doklad.Session);
				}
			}
			public override void GenerujMenu()
			{
				// Reserve and Import are created together only when ZobrazitTlacitkoRezervovat is
				// true. Close and the delivery note are always created. The výdejka button is
				// created only when Akce_OD_VytvoreniVY is set. Buttons that are not created stay
				// null, which PriAktualizaciMenu checks.
				base.GenerujMenu();

				if (ZobrazitTlacitkoRezervovat)
				{
					this.tlacitkoRezervuj = PridejTlacitkoAkce("Rezervovat", this.tlacitkoRezervuj_Clicked, "Lock");
					this.tlacitkoRezervuj.Caption = "Rezervovat";
					this.tlacitkoRezervuj.ImageName = "Lock";
					tlacitkoRezervuj.Enabled = true;
					tlacitkoRezervuj.ImageVisibility = AXControl.AXImageVisibilityEnum.Menu;  
					// The "Download" image name is set, but ImageVisibility is None, unlike the
					// other action buttons.
					tlacitkoImport = PridejTlacitkoAkce("tlacitkoImport", this.import_clicked, null);
					tlacitkoImport.ImageVisibility = AXControl.AXImageVisibilityEnum.None;  
					tlacitkoImport.ImageName = "Download";
					tlacitkoImport.Caption = "Import objednávky";
					tlacitkoImport.Enabled = true;
				}
				this.tlacitkoUzavri = PridejTlacitkoAkce("Close", this.tlacitkoUzavri_Clicked, "Apply");
				this.tlacitkoUzavri.ImageName = "Apply";
				this.tlacitkoUzavri.Caption = "Uzavřít";
				tlacitkoUzavri.Enabled = true;

				tlacitkoDodaciList = PridejTlacitkoAkce("VystavitDL", this.tlacitkoDodaciList_Clicked, null);
				tlacitkoDodaciList.Enabled = true;
				tlacitkoDodaciList.Caption = "Vystavit dodací list";
				tlacitkoDodaciList.ImageVisibility = AXControl.AXImageVisibilityEnum.Menu;
				tlacitkoDodaciList.ImageName = "Forward";

				if(SupervisorKlasikCore.Nastaveni.Akce_OD_VytvoreniVY)
				{
					tlacitkoVydejka = PridejTlacitkoAkce("VystavitVY", this.tlacitkoVydejka_Clicked, null);
					tlacitkoVydejka.Enabled = true;
					tlacitkoVydejka.Caption = "Vystavit výdejku";
					tlacitkoVydejka.ImageVisibility = AXControl.AXImageVisibilityEnum.Menu;
					tlacitkoVydejka.ImageName = "Forward";
				}
			}

			private void import_clicked(object sender, EventArgs e)
			{
				// Validation errors are logged and only their message is shown; any other
				// exception goes to ShowException. Either way the form stays open.
				try
				{
					ChovaniDokladu.ImportDokladu(Doklad);
            }
				catch (AXValidationException exception)
				{
					SupervisorCore.LogException(exception);
					SupervisorCore.ShowDialogMessage(exception.Message);
				}
				catch (Exception exception)
				{
					SupervisorCore.ShowException(exception);
            }
			}

      private void setmnozstvi(PohybProduktu pp, double mnozstvi)
			{
				pp.Mnozstvi = mnozstvi;
			}

			private void tlacitkoVydejka_Clicked(object sender, EventArgs e)
			{
				// Works only in display mode with a loaded document; in any other state the click
				// does nothing.
				if (StavEditace == TypPraceSDatyEnum.Zobrazeni && Doklad != null)
				{
					var f = ChovaniAplikace.DejFormDetailu(this, typeof(Vydejka));

					if (f is FormDokladVydejka formdoklad)
					{
						// The new form gets this order's Oid as its only key before Poridit, so it
						// can pull the order in while it is created.
						formdoklad.KliceObjenavekKNacteni = new[] { Doklad.Oid };

						RadaDokladu rada = null;

						// The series is looked up by the template's KodRadyVYHodnota for the
						// current accounting year. If the template is missing or of another type,
						// or DejRadu finds nothing, rada stays null and Poridit() is called
						// without a series.
						if(Doklad?.Sablona != null && Doklad.Sablona is SablonaObjednavkaDosla sablona)
						{
							var kod = sablona.KodRadyVYHodnota;

							rada = RadaDokladu.DejRadu(typeof(Vydejka), UcetniRok.AktualniRok, kod, DataSpace);
                }

						if (rada == null)
						{
							formdoklad.Poridit();
                }
						else
						{
							formdoklad.Poridit(rada);
						}

						formdoklad.Show();
					}
				}
			}

			public override void PriAktualizaciMenu()
			{
				base.PriAktualizaciMenu();

				// Reserve needs only a loaded document, whatever the edit state.
				if (tlacitkoRezervuj != null)
				{
					tlacitkoRezervuj.Enabled = Doklad != null;
				}

				if (tlacitkoDodaciList != null)
				{
					if (StavEditace == TypPraceSDatyEnum.Zobrazeni && this.Doklad != null)
					{
						// While availability is still loading, the delivery note is disabled and
						// the method returns at once. The výdejka and Close buttons below then
						// keep their previous Enabled values until the next refresh.
						if (Doklad.NacitamKDispozici)
						{
							tlacitkoDodaciList.Enabled = false;
							return;
						}
						else
						{
							// Enabled only when ExistujeRadekKVybaveni finds a line to fill in a
							// one-element array holding this document.
							tlacitkoDodaciList.Enabled = ObjednavkaDosla.ExistujeRadekKVybaveni(new[] { Doklad }, Doklad.Session);
                }
					}
					else
					{
						tlacitkoDodaciList.Enabled = false;
					}
				}

				if (tlacitkoVydejka != null)
				{
					if (StavEditace == TypPraceSDatyEnum.Zobrazeni && this.Doklad != null)
					{
						// Same test as the delivery note, but it does not wait for
						// NacitamKDispozici.
						tlacitkoVydejka.Enabled = ObjednavkaDosla.ExistujeRadekKVybaveni(new[] { Doklad }, Doklad.Session);
                }
					else
					{
						tlacitkoVydejka.Enabled = false;
					}
				}

				if (tlacitkoUzavri != null)
				{
					// Close is enabled only in Oprava or Zalozeni. GenerujMenu sets it to true,
					// and this refresh overrides that.
					tlacitkoUzavri.Enabled = StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni;
				}
			}

			private void tlacitkoSchvalit_Clicked(object sender, EventArgs e)
			{
				if (Doklad != null)
				{
					var j = Doklad;
					var hlaska = "";
					var ok = true;

					if (StavEditace == TypPraceSDatyEnum.Zobrazeni)
					{
						// The data space is opened for writing only for this operation. The reset
						// to read-only below runs whether or not the lock succeeded.
						DatovyProstor.ReadOnly = false;

						if (Doklad.ZablokujKOprave())
						{
							ok = j.Schvalit(ref hlaska);

							// Saves only if Schvalit succeeded. Prerusit(false) then runs in both
							// cases, so a failed approval is not left pending in the form.
							if (ok) ok = Ulozit();

							Prerusit(false);

							if (!ok)
							{
								SupervisorCore.ShowDialogMessage($"Chyba při schválení:{Environment.NewLine} {hlaska}", icon: SupervisorCore.AXDialogIcons.Exclamation);
							}
							else
							{
								SupervisorCore.ShowDialogMessage($"Objednávka schválena.", icon: SupervisorCore.AXDialogIcons.Information);
							}
						}
						else
						{
							SupervisorCore.ShowDialogMessage($"Chyba při schválení:{Environment.NewLine}Objednávku se nepodařilo zablokovat", 
								icon: SupervisorCore.AXDialogIcons.Exclamation);
						}

						DatovyProstor.ReadOnly = true;
					}
					else if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
					{
						// In edit modes there is no Ulozit or Prerusit: the change stays in the
						// current edit, and only the outcome message is shown.
						if (!j.Schvalit(ref hlaska))
						{
							SupervisorCore.ShowDialogMessage($"Chyba při rezervaci:{Environment.NewLine} {hlaska}",
								icon: SupervisorCore.AXDialogIcons.Exclamation);
						}
						else
						{
							SupervisorCore.ShowDialogMessage($"Doklad schválen.",
							icon: SupervisorCore.AXDialogIcons.Information);
						}
					}
				}
			}
			private void tlacitkoPrepracuj_Clicked(object sender, EventArgs e)
			{
				if (Doklad != null)
				{
					var j = Doklad;
					var hlaska = "";
					var ok = true;

					// Works only in display mode. Unlike approval, nothing is shown on success,
					// only on failure.
					if (StavEditace == TypPraceSDatyEnum.Zobrazeni)
					{
						DatovyProstor.ReadOnly = false;

						if (Doklad.ZablokujKOprave())
						{
							ok = j.Prepracovat(ref hlaska);

							if (ok) ok = Ulozit();

							Prerusit(false);

							if (!ok)
							{
								SupervisorCore.ShowDialogMessage($"Chyba:{Environment.NewLine} {hlaska}");
							}
						}
						else
						{
							SupervisorCore.ShowDialogMessage($"Chyba :{Environment.NewLine}Objednávku se nepodařilo zablokovat");
						}

						DatovyProstor.ReadOnly = true;
					}
				}
			}

			protected override TypPraceSDatyEnum RozhodniOStavu(TypPraceSDatyEnum seStavem, out string hlaska)
			{
				// The first object of the collection is focused and the caption refreshed before
				// the base decides the state, so the decision works on the current document.
				Collection.SetFocusedObjectFirstFromCollection();

				UpdateCaption();

				var res = base.RozhodniOStavu(seStavem, out hlaska);

				if (res == TypPraceSDatyEnum.Oprava)
				{
					bool chceseptat = false;

					if (Doklad != null)
					{
						var obj = Doklad;

						// Orders in Doplnění, Neurčeno or Zápis may be edited as they are, so the
						// base result is returned unchanged.
						if (obj.SystemovyStav == SystemoveStavyObjednavkyEnum.Doplnění || obj.SystemovyStav == SystemoveStavyObjednavkyEnum.Neurčeno || obj.SystemovyStav == SystemoveStavyObjednavkyEnum.Zápis)
						{
							return res;
						}

						// The checks below run in order and each match overwrites the text. The
						// last matching state wins, and any state not listed keeps the "confirmed"
						// wording.
						var prepracujstring = $"Objednávka již byla potvrzena.";
						if (obj.SystemovyStav == SystemoveStavyObjednavkyEnum.Schválení)
						{
							prepracujstring = $"Objednávka již byla odeslána ke schválení.";
						}
						if (obj.SystemovyStav == SystemoveStavyObjednavkyEnum.Zrušeno)
						{
							prepracujstring = $"Objednávka byla stornována.";
						}
						if (obj.SystemovyStav == SystemoveStavyObjednavkyEnum.Vybaveno)
						{
							prepracujstring = $"Objednávka již je vybavena.";
						}
						if (obj.SystemovyStav == SystemoveStavyObjednavkyEnum.Potvrzeno)
						{
							prepracujstring = $"Objednávka byla odeslána k potvrzení";
						}

						Collection.SetFocusedObjectFirstFromCollection();

						// Because chceseptat is false, the condition short-circuits to true. No
						// question is shown, and Prepracovat runs straight away whenever editing
						// is requested.
						if (!chceseptat || SupervisorCore.ShowDialogMessage($"{prepracujstring}{Environment.NewLine}Přejete si pokračovat v editaci?", "Dotaz", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
						{
							string hlaskaprepracuj = "";

							var prepracovano = obj.Prepracovat(ref hlaskaprepracuj);

							// If the order is still Zrušeno after reworking, each
							// PozadavkyNaProdukt line is reopened by clearing Uzavreno.
							if (obj.SystemovyStav == SystemoveStavyObjednavkyEnum.Zrušeno)
							{
								foreach (var item in obj.PozadavkyNaProdukt)
								{
									item.Uzavreno = false;
								}
							}

							if (!prepracovano)
							{
								// A failed rework turns the request into Zobrazeni, so the form
								// opens read-only and hlaska carries the reason to the caller.
								hlaska = $"Chyba:{Environment.NewLine} {hlaskaprepracuj}";

								res = TypPraceSDatyEnum.Zobrazeni;
							}
						}
						else
						{
							res = TypPraceSDatyEnum.Zobrazeni;
						}
					}
				}

				return res;
			}

			private void tlacitkoStornuj_Clicked(object sender, EventArgs e)
			{
				if (SupervisorCore.ShowDialogMessage("Opravdu si přejete stornovat objednávku?",
					"Dotaz", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
				{
					// The rest runs only when the click comes from an AXMenuItem, which the Vratka
					// branch below casts sender to.
					if (sender is AXMenuItem)
					{
						var obj = Doklad;

						if (obj != null)
						{
							var hlaska = "";
							var ok = true;

							// Ponechat is used unless the order has advances, in which case the
							// dialog decides.
							Alvilia.Aplikace.Doklad.ZpusobStornaZalohyEnum zpusob = Alvilia.Aplikace.Doklad.ZpusobStornaZalohyEnum.Ponechat;

							if (obj.Zalohy.Count > 0)
							{
								using (var formdialog = new DialogStornoZalohObjednavky(null))
								{
									formdialog.IsNested = true;
									formdialog.ShowOKButton = true;
									formdialog.popisZaloh = "";

									var text = "";
									// Builds one block per advance with its amount, payment
									// method, paid amount and date, and a flag for a tax document.
									// Each block ends with a blank line.
									foreach (ZalohaVystavena item in obj.Zalohy)
									{
										text += $"{item.ThisString} na částku {item.Castka}{Environment.NewLine} - způsob úhrady {item.ZpusobUhrady}{Environment.NewLine}";
										text += $" - uhrazeno {item.PolozkaSalda.CastkaUhrazeno} dne {item.PolozkaSalda.DatumUhrady}{Environment.NewLine}";
										if (item.JeDanovyDoklad)
										{
											text += $" - vystaven DAŇOVÝ DOKLAD k přijaté platbě{Environment.NewLine}";
										}
										text += $"{Environment.NewLine}";
									}

									formdialog.popisZaloh = text;

									// The dialog opens with Vynulovat preselected, and the choice
									// is read back only after ShowDialog returns.
									formdialog.jakstorno = Alvilia.Aplikace.Doklad.ZpusobStornaZalohyEnum.Vynulovat;

									formdialog.ShowDialog();

									zpusob = formdialog.zpusob;
								}
							}

							var cdd = false;

							// Only Vynulovat passes true to Stornovat; Ponechat and Vratka both
							// pass false.
							if (zpusob == Alvilia.Aplikace.Doklad.ZpusobStornaZalohyEnum.Vynulovat)
							{
								cdd = true;
							}

							if (StavEditace == TypPraceSDatyEnum.Zobrazeni)
							{
								DatovyProstor.ReadOnly = false;

								if (Doklad.ZablokujKOprave())
								{
									ok = Doklad.Stornovat(ref hlaska, cdd);

									if (ok) ok = Ulozit();

									Prerusit(false);

									if (!ok)
									{
										SupervisorCore.ShowDialogMessage($"Chyba při stornu:{Environment.NewLine} {hlaska}");
									}
									else
									{
										SupervisorCore.ShowDialogMessage($"Doklad stornován.", icon: SupervisorCore.AXDialogIcons.Information);
									}
								}
								else
								{
									SupervisorCore.ShowDialogMessage($"Chyba při stornu:{Environment.NewLine}Objednávku se nepodařilo zablokovat k opravě");
								}

								DatovyProstor.ReadOnly = true;
							}
							else if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
							{
								if (!Doklad.Stornovat(ref hlaska, cdd))
								{
									SupervisorCore.ShowDialogMessage($"Chyba při stornu:{Environment.NewLine} {hlaska}");
								}
							}

							// For Vratka, one new ZalohaVystavena form is opened per advance, each
							// keyed to the original through KlicPuvodniZVProVratku. This step does
							// not check whether the storno succeeded.
							if (zpusob == Alvilia.Aplikace.Doklad.ZpusobStornaZalohyEnum.Vratka)
							{
								foreach (ZalohaVystavena item in obj.Zalohy)
								{
									var rada = item.Rada;
									var fzal = ChovaniAplikace.DejFormDetailu((AXMenuItem)sender, typeof(ZalohaVystavena)) as FormDokladZalohaVystavena;

									fzal.KlicPuvodniZVProVratku = item.Oid;
									fzal.Poridit();
									fzal.Show();
								}
							}
						}
					}
				}
			}
			private void tlacitkoUzavri_Clicked(object sender, EventArgs e)
			{
				if (SupervisorCore.ShowDialogMessage("Opravdu si přejete uzavřít objednávku?",
					"Dotaz", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
				{
					if (Doklad != null)
					{
						var obj = Doklad;
						var hlaska = "";
						var ok = true;

						if (StavEditace == TypPraceSDatyEnum.Zobrazeni)
						{
							DatovyProstor.ReadOnly = false;

							if (Doklad.ZablokujKOprave())
							{
								// Follows the same lock, run, save, Prerusit and read-only
								// sequence as approval, using Uzavrit.
								ok = obj.Uzavrit(ref hlaska);

								if (ok) ok = Ulozit();

								Prerusit(false);

								if (!ok)
								{
									SupervisorCore.ShowDialogMessage($"Chyba při uzavření objednávky:{Environment.NewLine} {hlaska}");
								}
								else
								{
									SupervisorCore.ShowDialogMessage($"Doklad uzavřen.", icon: SupervisorCore.AXDialogIcons.Information);
								}
							}
							else
							{
								SupervisorCore.ShowDialogMessage($"Chyba při uzavření:{Environment.NewLine}Objednávku se nepodařilo zablokovat k opravě");
							}

							DatovyProstor.ReadOnly = true;
						}
						else if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
						{
							if (!Doklad.Uzavrit(ref hlaska))
							{
								SupervisorCore.ShowDialogMessage($"Chyba při stornu:{Environment.NewLine} {hlaska}");
							}
						}
					}
				}
			}
			private void tlacitkodoplneniCen_Clicked(object sender, EventArgs e)
			{
				// Sale prices are filled in only while the document is editable; in display mode
				// the click does nothing.
				if (StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni)
				{
					if (Doklad != null)
					{
						Doklad.DoplnProdejniCeny();
					}
				}
			}

			private void tlacitkoRezervuj_Clicked(object sender, EventArgs e)
			{
				if (Doklad != null)
				{
					var j = Doklad;
					var hlaska = "";
					var ok = true;

					if (StavEditace == TypPraceSDatyEnum.Zobrazeni)
					{
						DatovyProstor.ReadOnly = false;

						if (Doklad.ZablokujKOprave())
						{
							ok = j.RezervujProdukty(ref hlaska);

							// A failed save adds the data space's validation errors to hlaska. For
							// example, when RezervujProdukty succeeds but Ulozit fails, the dialog
							// shows only the save line and those errors.
							if (ok)
							{
								ok = Ulozit();

								if (!ok)
								{
									hlaska += $"Nepodařilo se uložit doklad{Environment.NewLine}{DataSpace.GetValidationErrors()}";
								}
							}

							Prerusit(false);

							if (!ok)
							{
								SupervisorCore.ShowDialogMessage($"Chyba při rezervaci:{Environment.NewLine}{Environment.NewLine}{hlaska}");
							}
							else
							{
								SupervisorCore.ShowDialogMessage($"Doklad rezervován.", icon: SupervisorCore.AXDialogIcons.Information);
							}
						}
						else
						{
							SupervisorCore.ShowDialogMessage($"Chyba při rezervaci:{Environment.NewLine}Objednávku se nepodařilo zablokovat k editaci");
						}

						DatovyProstor.ReadOnly = true;
					}
					else if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
					{
						if (!j.RezervujProdukty(ref hlaska))
						{
							SupervisorCore.ShowDialogMessage($"Chyba při rezervaci:{Environment.NewLine} {hlaska}");
						}
					}
				}
			}
			/// <summary>
			/// With line-state loading turned on, no delivery note is made while availability is
			/// still loading, and the user is warned about stock lines whose available quantity is
			/// below the confirmed quantity. Only "Yes" goes on; "No" and "Cancel" stop.
			/// </summary>
			private void tlacitkoDodaciList_Clicked(object sender, EventArgs e)
			{
				if (StavEditace == TypPraceSDatyEnum.Zobrazeni)
				{
					var j = Doklad;

					if (j != null)
					{
						// These checks apply only when NacitatStavyRadkuOD is on. Without it, the
						// note is issued with no availability check.
						if (SupervisorKlasikCore.Nastaveni.NacitatStavyRadkuOD)
						{
							if (j.NacitamKDispozici)
							{
								return;
							}
							else if (j.PozadavkyNaProdukt.Any(x => (x.Produkt?.JeSkladovaPolozka ?? false) && x.KdispoziciNapoctene < x.PotvrzeneMnozstvi))
							{
								if (SupervisorCore.ShowDialogMessage("Existují řádky, které nelze kompletně dodat, nebo je zboží rezervováno jinde.\r\nPřejete si přesto vystavit dodací list?",
									"", SupervisorCore.AXDialogButtons.YesNoCancel, SupervisorCore.AXDialogIcons.Exclamation) != SupervisorCore.AXDialogResultEnum.Yes)
								{
									return;
								}
							}
						}

						var f = ChovaniAplikace.DejFormDetailu(this, typeof(DodaciList));

						if (f is FormDokladDodListu form)
						{
							// The delivery-note form gets this order's key before Poridit, in the
							// same way as the výdejka.
							form.KliceObjenavekKNacteni = new[] { Doklad.Oid };

							RadaDokladu rada = null;

							if (Doklad?.Sablona != null && Doklad.Sablona is SablonaObjednavkaDosla sablona)
							{
								// The series comes from KodRadyDLHodnota; if none is found, the
								// default Poridit() is used.
								var kod = sablona.KodRadyDLHodnota;

								rada = RadaDokladu.DejRadu(typeof(DodaciList), UcetniRok.AktualniRok, kod, DataSpace);
							}

							if (rada == null)
							{
								form.Poridit();
							}
							else
							{
								form.Poridit(rada);
							}

							form.Show();
						}
					}
				}
			}

			private void tlacitkoZalohovaFaktura_Clicked(object sender, EventArgs e)
			{
				if (StavEditace == TypPraceSDatyEnum.Zobrazeni)
				{
					if (Doklad != null)
					{
						// A new advance invoice is started only when the order has none, and only
						// in display mode.
						if (Doklad.ZalohovaFaktura == null)
						{
							var f = ChovaniAplikace.ZalozData(this, typeof(ZalohaVystavena));
							if (f is FormDokladZalohaVystavena formdoklad)
							{
								formdoklad.KliceObjednavekKNacteni = new[] { Doklad.Oid };
								// Lines are pulled from the order only if ZalozData left the form
								// in Zalozeni mode.
								if (formdoklad.StavEditace == TypPraceSDatyEnum.Zalozeni)
								{
									formdoklad.NactiObjednavkyDosle();
								}
							}
						}
					}
				}
			}
		}
	}
