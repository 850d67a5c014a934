/*
 * Builds the context menu for a data control. Depending on the data type, it offers items to
 * create, find, edit, view, delete or cancel, print, e-mail and copy records. Each item is built
 * only when the data behaviour for the control's DataType (ChovaniDat) yields a type with usable
 * metadata. SetMenu is the entry point: it runs the Zkontroluj checks, gathers items from the
 * Get…MenuItem builders in a fixed order, then hands the list to the behaviour. Click handlers
 * read each item's Data, which carries the chosen type or number series, and call ChovaniAplikace
 * through Poridit or Otevrit. Number series for IBlokovaneCislo types come from a static per-type
 * cache that all instances share.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Alvilia.Komunikace;
using Task = System.Threading.Tasks.Task;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Part of Torravio implementation
	/// </summary>
	public class KontextoveMenuInfo : AXContextMenuInfo
	{
		/// <summary>
		/// Only SetMenu assigns this, setting it to true when the control is a lookup control and a
		/// creatable type has a list task. Poridit and Otevrit then pass a jakoHledacek named
		/// parameter when creating or editing.
		/// </summary>
		private bool JakoHledacek = false;
		public KontextoveMenuInfo(IAXInteractive forControl) : base(forControl)
		{
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		public static Dictionary<Type, (int Oid, string Rada, string Nazev)[]> criteriadict = new Dictionary<Type, (int Oid, string Rada, string Nazev)[]>();

		/// <summary>
		/// Reports a detail when any creatable type has a list task, because it calls the list
		/// check rather than the detail check.
		/// </summary>
		public override bool HasDetail => ZkontrolujExitenciSeznamuProZalozitelneData();

		/// <summary>
		/// Resolved again from DataType on every access. Every builder starts by testing it for
		/// null and produces nothing when it is null.
		/// </summary>
		private ChovaniDatVAplikaci ChovaniDat => ChovaniAplikace.DejChovaniDatVAplikaci(DataType);

		/// <summary>
		/// Builds the create items for each creatable type whose metadata has a detail task. For
		/// example, two such types give a submenu captioned by DejNazevProNovaData holding one
		/// button per type, while a single type gives just its button.
		/// </summary>
		public IEnumerable<AXMenuItem> GetNewDataMenuItem()
		{
			if (ChovaniDat == null || DataSpace == null)
				return new List<AXMenuItem>();
			var typy = ChovaniDat.DejTypyDatZalozitelnych(Control);
			if (typy == null)
				return new List<AXMenuItem>();
			var m = new AXMenu(Form) { ImageName = "Add", ImageVisibility = AXControl.AXImageVisibilityEnum.Any };
			AXMenuItem mi = null;
			// The caption matters only when several types exist, because a single item is returned
			// on its own rather than inside m.
			if (typy.Count > 1)
				m.Caption = ChovaniDat.DejNazevProNovaData(Control);
			foreach (var type in typy)
			{
				var meta = DataSpace.GetIAXObjectMetaData(type);
				if (meta != null && meta.DetailTask != null)
				{
					var mnozina = GetNewMenuButton(typy, type, meta);
					if (mnozina != null)
					{
						mnozina.Enabled = true;
						// With several types, each entry shows its own type's icon so the entries
						// can be told apart. With a single type the icon stays the generic Add.
						if (typy.Count > 1)
						{
							mnozina.ImageName = meta.GetImageName(null);
						}
						m.Items.Add(mnozina);
					}
				}
			}
			// Two or more items keep the submenu as the result, exactly one item is promoted to
			// stand alone, and zero leaves mi null.
			if (m.Items.Count > 1)
				mi = m;
			else if (m.Items.Count == 1)
				mi = m.Items[0];
			// The enabled state depends on the kind of control. The checks run in sequence, so a
			// later matching test overrides an earlier one. In a columns view the item is disabled
			// only when the viewer is in DropView mode and the form is read-only.
			if (mi != null)
			{
				mi.BeginGroup = true;
				if (Control is AXColumnsView)
				{
					mi.Enabled = (Control as AXColumnsView).Viewer.ViewerMode != AXViewerControl.ViewerModeEnum.DropView || !Control.Form.ReadOnly;
				}
				if (Control is AXForm)
				{
					mi.Enabled = true;
				}
				if (Control is AXLookupColumn)
				{
					mi.Enabled = !(Control as AXLookupColumn).View.ReadOnly;
				}
				if (Control is AXLookUpControl)
				{
					mi.Enabled = !Control.Form.ReadOnly;
				}
			}
			// When the behaviour does not merge creation actions (SloucitAkcePorizeni is false),
			// the entries of m are returned separately; otherwise the single merged item mi is
			// returned.
			if (m != null && !ChovaniDat.SloucitAkcePorizeni)
				return m.Items;
			else if (mi != null)
				return new List<AXMenuItem>() { mi };
			return new List<AXMenuItem>();
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		private bool ZkontrolujExitenciDetailuProZalozitelneData()
		{
			// Returns true if at least one creatable type has metadata with a detail task. It
			// returns false when the behaviour, the type list, the form's data space or all
			// metadata are missing.
			var export = false;
			var typy = ChovaniDat?.DejTypyDatZalozitelnych(Control);
			if (typy != null)
				foreach (var type in typy)
				{
					var meta = Control.Form.DataSpace?.GetIAXObjectMetaData(type);
					if (meta != null)
					{
						export = export |= meta.DetailTask != null;
					}
				}
			return export;
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		private bool ZkontrolujExitenciSeznamuProZalozitelneData()
		{
			// Same scan as the detail check, but looks for a list task. It feeds HasDetail and
			// decides whether SetMenu offers find items.
			var export = false;
			var typy = ChovaniDat?.DejTypyDatZalozitelnych(Control);
			if (typy != null)
				foreach (var type in typy)
				{
					var meta = Control.Form.DataSpace?.GetIAXObjectMetaData(type);
					if (meta != null)
					{
						export = export |= meta.ListTask != null;
					}
				}
			return export;
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		public bool ZkontrolujExistenciDetailuProDosazitelneData()
		{
			// Checks the single reachable type rather than the creatable list. SetMenu uses it to
			// offer edit, view, print and copy even when nothing can be created.
			var export = false;
			var type = ChovaniDat?.DejTypDatDosazitelnych(Control);
			if (type != null)
			{
				var meta = Control.Form.DataSpace?.GetIAXObjectMetaData(type);
				if (meta != null)
				{
					export = export |= meta.DetailTask != null;
				}
			}
			return export;
		}

		/// <summary>
		/// Year Oid for which the cache was last filled. It starts as null, so while the user has
		/// no current year, Equals(null, null) holds and the cache is not cleared.
		/// </summary>
		private static object criteriadictRok;

		/// <summary>
		/// Returns the number series offered for creating records of the type in the user's current
		/// year. A cache miss queries RadaDokladu with the criteria from JenRady for the creation
		/// work type, in series order (Poradi).
		/// </summary>
		private (int Oid, string Rada, string Nazev)[] dejrady(Type type)
		{
			(int Oid, string Rada, string Nazev)[] r;
			// Number series are cached per data type for the lifetime of the process, in a static
			// dictionary shared by all menus. The cache is emptied when the user's current year
			// changes, so series of another year are not returned.
			var rokOid = SupervisorKlasikCore.ProstrediUzivatele.AktualniRok?.Oid;
			if (!Equals(criteriadictRok, rokOid))
			{
				criteriadict.Clear();
				criteriadictRok = rokOid;
			}
			// Empty arrays are cached too, so a type without series is not queried again until the
			// year changes.
			if (criteriadict.TryGetValue(type, out r))
				return r;
			using (var ses = SupervisorCore.GetSession())
			{
				var crit = RadaDokladu.JenRady(type, SupervisorKlasikCore.ProstrediUzivatele.AktualniRok, TypPraceSDatyEnum.Zalozeni);
				// The first ToArray runs the query on the anonymous projection, and the tuples are
				// built in memory afterwards. The cached array therefore holds only ints and
				// strings, not objects of the session disposed below.
				var arr = ses.Query<RadaDokladu>().Where(crit).OrderBy(x => x.Poradi).Select(x => new { x.Oid, x.Rada, x.Nazev, x.Poradi }).ToArray().Select(x => (x.Oid, x.Rada, x.Nazev)).ToArray();
				criteriadict.Add(type, arr);
				return arr;
			}
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		private AXMenuItem GetNewMenuButton(IList<Type> types, Type type, AXMetadata newMetadata)
		{
			if (newMetadata == null) return null;
			if (typeof(IBlokovaneCislo).IsAssignableFrom(type))
			{
				var radys = dejrady(type);
				var radyCount = radys.Length;
				if (radyCount == 0)
					return null;
				else if (radyCount == 1)
				{
					var menu = new AXMenuButton(Form)
					{
						Caption = Cestina.DejTextZalozeniDat(newMetadata),
						ImageName = "Add",
						ShortCut = "F4",
						Data = type,
						ImageVisibility = AXControl.AXImageVisibilityEnum.Any
					};
					menu.Clicked += newdata_Clicked;
					return menu;
				}
				else
				{
					// The submenu is clickable and has its own handler with Data = type. Clicking
					// the submenu itself therefore creates a record without choosing a series,
					// while its children choose one.
					var m = new AXMenu(Form)
					{
						IsClickable = true,
						Caption = Cestina.DejTextZalozeniDat(newMetadata),
						ClickableCaption = Cestina.DejTextZalozeniDat(newMetadata) + " do řady",
						ImageName = "Add",
						ShortCut = "F4",
						Data = type,
						Tag = SupervisorKlasikCore.ProstrediUzivatele.AktualniRok.Oid,
						ImageVisibility = AXControl.AXImageVisibilityEnum.Any
					};
					m.Clicked += newdata_Clicked;
					foreach (var item in radys)
					{
						var menuItem = new AXMenuButton(Form)
						{
							Caption = item.Rada + " " + item.Nazev,
							ImageName = "plus",
							Data = new Tuple<Type, int>(type, item.Oid),
							Enabled = true
						};
						menuItem.Clicked += newdata_Clicked;
						m.Items.Add(menuItem);

					}
					return m;
				}
			}
			else
			{
				// For other types a plain button is built. F4 is assigned only when it is the sole
				// creatable type; otherwise the type's own icon replaces Add.
				var menu = new AXMenuButton(Form)
				{
					Caption = newMetadata == null ? "Nový" :
						Cestina.DejTextZalozeniDat(newMetadata),
					Data = type
				};
				if (menu.ImageName == null)
					menu.ImageName = "Add";
				if (types.Count == 1)
					menu.ShortCut = "F4";
				else
					menu.ImageName = newMetadata.GetImageName(null);
				menu.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
				menu.Clicked += newdata_Clicked;
				return menu;
			}
		}

		private void newdata_Clicked(object sender, EventArgs e)
		{
			// Every create item shares this handler, and Poridit decides what to create from the
			// clicked item's Data.
			Poridit(sender);
		}

		private void copy_Clicked(object sender, EventArgs e)
		{

		}

		public override void PerformDefaultAction()
		{
			// The behaviour runs its default action with an empty argument array. The base action
			// is used only when there is no behaviour.
			if (this.ChovaniDat != null)
				this.ChovaniDat.SpustVychoziAkci(this.Control, new object[0]);
			else
				base.PerformDefaultAction();
		}

		/// <summary>
		/// Decodes the clicked item's Data. A Tuple&lt;Type, int&gt; gives the type plus a "rada"
		/// parameter holding the series Oid. A bare Type gives the type alone. A RadaDokladu is
		/// passed on whole, and the type is resolved from its document's persisted object type
		/// through the session.
		/// </summary>
		private void Poridit(object sender)
		{
			var item = sender as AXMenuItem;
			if (item == null) return;
			Type type = null;
			object extra = null;
			if (item.Data is Tuple<Type, int> uaxr)
			{
				type = uaxr.Item1;
				extra = new NamedParameter { Name = "rada", Value = uaxr.Item2 };
			}

			if (item.Data is Type tmtu)
			{
				type = tmtu;
			}
			if (item.Data is RadaDokladu radaDokladu)
			{
				extra = (RadaDokladu)item.Data;
				type = DataSpace.Session.GetObjectType(radaDokladu.TypDokladu.XPObjectType.Oid).SystemType;
			}
			// In a DropView grid the new object goes straight into the grid's collection and is
			// opened for editing with OpravData. Otherwise ZalozData creates it, adding
			// jakoHledacek in lookup mode.
			if (type != null)
				if (IsNested)
				{
					var i = InsertIntoNestedGrid(type);
					if (i != null)
					{
						ChovaniAplikace.OpravData(Control, type, i);
					}
				}
				else
				{
					if (JakoHledacek)
					{
						ChovaniAplikace.ZalozData(Control, type, extra, new NamedParameter { Name = "jakoHledacek", Value = true });
					}
					else
						ChovaniAplikace.ZalozData(Control, type, extra);
				}
		}

		/// <summary>
		/// True only for a columns view whose viewer mode is DropView.
		/// </summary>
		private bool IsNested =>
			Control != null && Control is AXColumnsView && (Control as AXColumnsView).ViewerMode == AXViewerControl.ViewerModeEnum.DropView;

		/// <summary>
		/// Works only for a columns view bound to an XPBaseCollection. With no type given, it uses
		/// the collection's class type. The object is created in the view's DataSpace and added
		/// through BaseAdd. Otherwise it returns null, and Poridit then does nothing.
		/// </summary>
		private object InsertIntoNestedGrid(Type dataType = null)
		{
			if (Control != null && Control is AXColumnsView)
			{
				var data = (Control as AXColumnsView);
				if (data.Data is XPBaseCollection)
				{
					var baseCollection = (XPBaseCollection)data.Data;
					if (dataType == null)
						dataType = baseCollection.GetObjectClassInfo().ClassType;
					var asdas = data.DataSpace.CreateObject(dataType);
					baseCollection.BaseAdd(asdas);
					return asdas;
				}
			}
			return null;
		}

		public object focusedObject
		{
			get
			{
				// The control's bound Data when the control is a data provider, otherwise null.
				if (this.Control is IAXDataProvider)
					return ((IAXDataProvider)this.Control).Data;
				return null;
			}
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		public AXMenuItem GetEditDataMenuItem()
		{
			// In an editable form, a columns view in Viewer mode gets no edit item. Otherwise the
			// item uses F5 and is captioned "Opravit" on a form, or with the type-specific text
			// elsewhere.
			if (ChovaniDat != null)
			{
				if (Control != null && Control is AXColumnsView && !Control.Form.ReadOnly
					&& (Control as AXColumnsView).Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.Viewer)
				{
					return null;
				}
				var type = ChovaniDat.DejTypDatDosazitelnych(Control);

				if (type != null)
				{
					var metada = SupervisorKlasikCore.DejMetadata(type);
					if (metada != null)
					{
						var menu = new AXMenuItem(Form);
						menu.Clicked += opravitformmenu_Clicked;
						menu.ShortCut = "F5";
						menu.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
						menu.Caption = Control is AXForm ? "Opravit" : Cestina.DejTextOpravyDat(metada);
						menu.ImageName = "pen";
						menu.Enabled = true;
						menu.ShowMode = AXMenuItem.MenuShowModeEnum.Form | AXMenuItem.MenuShowModeEnum.Form | AXMenuItem.MenuShowModeEnum.Bar;
						return menu;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Shared by the single-series and the non-series copy paths. It sets no Data, so clicking
		/// it copies without a series.
		/// </summary>
		private AXMenuItem DejKopieButton(AXMetadata metadata)
		{
			var menu = new AXMenuItem(Form);
			menu.Clicked += ZkopirovatMenuButton_Clicked;
			menu.ImageVisibility = (AXControl.AXImageVisibilityEnum)255;
			menu.Caption = Control is AXForm ? "Vytvořit kopii" : Cestina.DejTextKopieDat(metadata);
			menu.ImageName = "outlook%20inspired/paste";
			menu.Enabled = true;
			menu.BeginGroup = true;
			menu.ShowMode = AXMenuItem.MenuShowModeEnum.Form | AXMenuItem.MenuShowModeEnum.Form;
			return menu;
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		public AXMenuItem GetCopyDataMenuItem()
		{
			// Like edit, but the item is also dropped when the type forbids copying
			// (NeKopirovatAttribute). For IBlokovaneCislo types, zero series give no item and one
			// series gives a plain button. Several series give a non-clickable submenu whose
			// children carry the series Oid as an int.
			if (ChovaniDat != null)
			{
				if (Control != null && Control is AXColumnsView && !Control.Form.ReadOnly
					&& (Control as AXColumnsView).Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.Viewer)
				{
					return null;
				}
				var type = ChovaniDat.DejTypDatDosazitelnych(Control);
				if (type != null)
				{
					if (!NeKopirovatAttribute.JeKopirovaniPovoleno(type))
						return null;
					var metada = SupervisorKlasikCore.DejMetadata(type);

					if (metada != null)
					{
						SupervisorKlasikCore.DejKlicDataInfa(type);

						if (typeof(IBlokovaneCislo).IsAssignableFrom(type))
						{
							var radys = dejrady(type);
							var radyCount = radys.Length;
							if (radyCount == 0)
								return null;
							else if (radyCount == 1)
							{
								return DejKopieButton(metada);
							}
							var m = new AXMenu(Form)
							{
								IsClickable = false,
								Caption = Control is AXForm ? "Vytvořit kopii" : Cestina.DejTextKopieDat(metada),
								ClickableCaption = (Control is AXForm ? "Vytvořit kopii" : Cestina.DejTextKopieDat(metada)) + " do řady",
								ImageName = "outlook%20inspired/paste",
								Enabled = true,
								BeginGroup = true,
								ShowMode = AXMenuItem.MenuShowModeEnum.Form | AXMenuItem.MenuShowModeEnum.Form
							};
							foreach (var item in radys)
							{
								var menu = new AXMenuButton(Form)
								{
									Caption = item.Rada + " " + item.Nazev,
									ImageName = "outlook%20inspired/paste",
									Data = item.Oid,
									Enabled = true
								};
								menu.Clicked += ZkopirovatMenuButton_Clicked;
								m.Items.Add(menu);
							}
							return m;
						}
						else
						{
							return DejKopieButton(metada);
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		private void ZkopirovatMenuButton_Clicked(object sender, EventArgs e)
		{
			// Re-resolves the type and metadata at click time. An int in Data is passed on as the
			// "rada" parameter; otherwise the copy is made without a series.
			if (ChovaniDat != null)
			{
				var type = ChovaniDat.DejTypDatDosazitelnych(Control);
				if (type != null)
				{
					var metada = SupervisorKlasikCore.DejMetadata(type);

					if (metada != null)
					{
						var menu = sender as AXMenuItem;
						if (menu != null && menu.Data is int rada)
						{
							ChovaniAplikace.ZkopirovatData(Control, metada.DataType, new NamedParameter { Name = "rada", Value = rada });
						}
						else
							ChovaniAplikace.ZkopirovatData(Control, metada.DataType);
					}
				}
			}
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		public AXMenuItem GetViewDataMenuItem()
		{
			// In a columns view this appears only when the form is read-only and the viewer is not
			// in DropView mode, which is the reverse of the edit rule. Print, fast print and
			// e-mail use the same gate.
			if (ChovaniDat != null)
			{
				if (Control != null && Control is AXColumnsView)
				{
					if (!Control.Form.ReadOnly || ((AXColumnsView)Control).Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.DropView)
					{
						return null;
					}
				}
				var type = ChovaniDat.DejTypDatDosazitelnych(Control);
				if (type != null)
				{
					var metada = SupervisorKlasikCore.DejMetadata(type);

					if (metada != null)
					{
						var menu = new AXMenuItem(Form);
						menu.Clicked += zobrazitformmenu_Clicked;
						menu.ShortCut = "F3";
						menu.Caption = Control is AXForm ? "Zobrazit" : Cestina.DejTextZobrazeniDat(metada);
						menu.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
						menu.ImageName = "OpenInViewMode";
						menu.Enabled = true;
						menu.ShowMode = AXMenuItem.MenuShowModeEnum.Form | AXMenuItem.MenuShowModeEnum.Form | AXMenuItem.MenuShowModeEnum.Bar;
						return menu;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns up to two entries: itemp for the control's own DataType when it has a list task,
		/// and submenu m for the other creatable types. Example: DataType A has a list task and the
		/// creatable types are [A, B], giving [item for A, submenu with B]. If A has no list task,
		/// typ becomes null and A appears in the submenu as well.
		/// </summary>
		public List<AXMenuItem> GetFindDataMenuItem()
		{
			if (Control != null && Control is AXColumnsView && (Control as AXColumnsView).ViewerMode == AXViewerControl.ViewerModeEnum.DropView)
				return new List<AXMenuItem>();
			AXMetadata manifest = null;
			if (ChovaniDat != null)
			{
				var typ = DataType;
				manifest = SupervisorKlasikCore.DejMetadata(typ);
				AXMenuButton itemp = null;
				if (manifest != null)
					if (manifest.ListTask != null)
					{
						itemp = new AXMenuButton(Form)
						{
							Caption = Cestina.DejTextVyhledaniDat(Metadata),
							ImageName = "AddExisting",
							ShortCut = "F2"
						};
						itemp.Clicked += najitMenuItem_Clicked;
						itemp.Data = manifest.DataType;
						itemp.Enabled = !Control.Form.ReadOnly;
					}
					else
						typ = null;

				// When the behaviour yields no creatable types, the result is empty even if itemp
				// was built.
				var typy = ChovaniDat.DejTypyDatZalozitelnych(Control);
				if (typy == null)
					return new List<AXMenuItem>();
				AXMenu m = new AXMenu(Form) { ImageName = "AddExisting", Enabled = !Control.Form.ReadOnly, Caption = Cestina.DejTextVyhledaniDat(manifest) };

				foreach (var type in typy)
				{
					if (type != typ)
					{
						manifest = SupervisorCore.GetMetadata(type);
						var menuItem = new AXMenuButton(Form)
						{
							Caption = Cestina.DejTextVyhledaniDat(manifest),
							ImageName = "AddExisting",
							ShortCut = typy.Count == 1 ? "F2" : ""
						};
						AXMenuButton axm = menuItem;
						axm.Clicked += najitMenuItem_Clicked;
						axm.Data = manifest.DataType;
						axm.Enabled = !Control.Form.ReadOnly;
						m.Items.Add(menuItem);
					}
				}
				// An empty submenu is dropped. What remains decides the result: only the submenu
				// gives [m], only itemp gives [itemp], and both give [itemp, m].
				if (m.Items.Count == 0)
					m = null;
				if (itemp != null || m != null)
				{
					if (itemp == null)
						return new List<AXMenuItem>() { m };
				}
				if (m == null)
					return new List<AXMenuItem>() { itemp };
				return new List<AXMenuItem>() { itemp, m };
			}
			return new List<AXMenuItem>();
		}

		/// <summary>
		/// Search forms are kept per type in the control's LookUps. An existing form gets its
		/// FiltrHledacku refreshed from the control's current lookup criteria and is shown again.
		/// Otherwise VyhledejData opens one, and a returned FormData is stored in LookUps with
		/// NezavirejForm set, so the next click finds it.
		/// </summary>
		private void najitMenuItem_Clicked(object sender, EventArgs e)
		{
			if (sender is AXMenuItem)
			{
				var menuItem = (AXMenuItem)sender;
				if (menuItem.Data is Type)
				{
					var criteria = (Type)menuItem.Data;
					var lic = Control as IAXLookupInfoProvider;

					if (lic != null)
					{
						if (lic.LookUps.ContainsKey(criteria))
						{
							var f = ((IAXLookupInfoProvider)Control).LookUps[criteria];
							if (f is FormData formData)
							{
								formData.FiltrHledacku = (((IAXLookupInfoProvider)Control).GetLookupInfo(false) as AXLookupInfo)?.GetCriteria();
							}

							((IAXLookupInfoProvider)Control).LookUps[criteria].Show();
							return;
						}
					}

					var formic = ChovaniAplikace.VyhledejData(Control, criteria, null);
					if (formic is FormData fd && Control is IAXLookupInfoProvider prv)
					{
						prv.LookUps.Add(criteria, fd);
						fd.NezavirejForm = true;
					}
				}
			}
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		public AXMenuItem GetPrintDataMenuItem()
		{
			// Plain print item. The click goes through Tisk() to Otevrit with vytisknout set, so
			// VytisknoutData is called without extra parameters.
			if (ChovaniDat != null)
			{
				if (Control != null && Control is AXColumnsView)
				{
					if (!Control.Form.ReadOnly || ((AXColumnsView)Control).Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.DropView)
					{
						return null;
					}
				}

				var type = ChovaniDat.DejTypDatDosazitelnych(Control);
				if (type != null)
				{
					var metada = SupervisorKlasikCore.DejMetadata(type);

					if (metada != null)
					{
						var menu = new AXMenuItem(Form);
						menu.Clicked += VytisknoutMenuItem_Clicked;
						menu.Caption = Control is AXForm ? "Vytisknout" : Cestina.DejTextTiskuDat(metada);
						menu.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
						menu.ImageName = "PrintDialog";
						menu.Enabled = true;
						menu.ShowMode = AXMenuItem.MenuShowModeEnum.Form | AXMenuItem.MenuShowModeEnum.Form | AXMenuItem.MenuShowModeEnum.Bar;
						return menu;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		public AXMenuItem GetFastPrintDataMenuItem()
		{
			// Fast print with CTRL+P. Tisk(true) makes Otevrit pass sDotazem, rychlyTisk = true
			// and show = false to VytisknoutData.
			if (ChovaniDat != null)
			{
				if (Control != null && Control is AXColumnsView)
				{
					if (!Control.Form.ReadOnly || ((AXColumnsView)Control).Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.DropView)
					{
						return null;
					}
				}

				var type = ChovaniDat.DejTypDatDosazitelnych(Control);
				if (type != null)
				{
					var metada = SupervisorKlasikCore.DejMetadata(type);

					if (metada != null)
					{
						var menu = new AXMenuItem(Form);
						menu.Clicked += RychleVytisknoutMenuItem_Clicked;
						menu.ShortCut = "CTRL+P";
						menu.Caption = Control is AXForm ? "Rychle vytisknout" : "Zrychleně " + Cestina.DejTextTiskuDat(metada).ToFirstLower();
						menu.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
						menu.ImageName = "outlook%20inspired/printquick";
						menu.Enabled = true;
						menu.ShowMode = AXMenuItem.MenuShowModeEnum.Form | AXMenuItem.MenuShowModeEnum.Form | AXMenuItem.MenuShowModeEnum.Bar;
						return menu;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		public AXMenuItem GetEmailDataMenuItem()
		{
			// Offered only when the reachable type's metadata has a detail task. For Doklad types
			// on a selection control, it adds two send-with-documents actions that differ only in
			// their bool argument. Their lambdas read SelectedDataObjects when they run, not when
			// the menu is built.
			if (this.ChovaniDat != null)
			{
				if (this.Control != null && this.Control is AXColumnsView)
				{
					if (!this.Control.Form.ReadOnly || (this.Control as AXColumnsView).Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.DropView)
					{
						return null;
					}
				}
				Type type = this.ChovaniDat.DejTypDatDosazitelnych(this.Control);
				if (type != null)
				{
					Metadata metada = SupervisorKlasikCore.DejMetadata(type);
					if (metada != null && metada.DetailTask != null)
					{
						var menu = MenuOdeslaniEmailu.Vytvor(Form, this.Control is AXForm ? "Odeslat e-mailem" : Cestina.DejTextEmailuDat(metada), OtevritPostovniKlientMenuItem_Clicked, OdeslatPresSmtpMenuItem_Clicked);
						if (typeof(Doklad).IsAssignableFrom(type))
						{
							IAXDataSelectionProvider vyberDokladu = this.Control as IAXDataSelectionProvider;
							if (vyberDokladu != null)
							{
								MenuOdeslaniEmailu.PridejOdeslaniSDokumenty(Form, menu, () => OdeslaniEmailuSDokumenty.OdeslatAsync(vyberDokladu.SelectedDataObjects.Select(x => x.GetDataObject(Control.Form.DataSpace)).OfType<Doklad>(), false), () => OdeslaniEmailuSDokumenty.OdeslatAsync(vyberDokladu.SelectedDataObjects.Select(x => x.GetDataObject(Control.Form.DataSpace)).OfType<Doklad>(), true));
							}
						}
						menu.ShowMode = AXMenuItem.MenuShowModeEnum.Form | AXMenuItem.MenuShowModeEnum.Form | AXMenuItem.MenuShowModeEnum.Bar;
						return menu;
					}
				}
			}
			return null;
		}

		private void OtevritPostovniKlientMenuItem_Clicked(object sender, EventArgs e)
		{
			// Goes through Otevrit, which groups the selected records and sends them through the
			// platform action "odeslidoc".
			Otevrit(poslatemailem: true);
		}

		private void OdeslatPresSmtpMenuItem_Clicked(object sender, EventArgs e)
		{
			// Each selected object that is a DatovyObjekt implementing IBlokovaneCislo is sent on
			// its own as a PDF over SMTP; other selected objects are skipped.
			var vyberDokladu = this.Control as IAXDataSelectionProvider;
			if (vyberDokladu != null)
				foreach (var item in vyberDokladu.SelectedDataObjects)
				{
					DatovyObjekt dok = item.GetDataObject(Control.Form.DataSpace) as DatovyObjekt;
					if (dok != null && dok is IBlokovaneCislo blok)
						AplikaceHelper.OdesliJakoPdfPresSMTP(dok, null, true);
				}
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		private void VytisknoutMenuItem_Clicked(object sender, EventArgs e)
		{
			Tisk();
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		private void RychleVytisknoutMenuItem_Clicked(object sender, EventArgs e)
		{
			Tisk(true);
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		public void tiskmenu_Clicked(object sender, EventArgs e)
		{
			Tisk();
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		private void Tisk(bool sdotazem = false)
		{
			// sdotazem selects the fast-print branch in Otevrit.
			Otevrit(false, true, sdotazem);
		}

		private void opravitformmenu_Clicked(object sender, EventArgs e)
		{
			Opravit();
		}

		private void zobrazitformmenu_Clicked(object sender, EventArgs e)
		{
			SupervisorCore.StartTime();
			Zobrazit();
		}

		private void opravitmenu_Clicked(object sender, EventArgs e)
		{
			Opravit();
		}

		private void zobrazitmenu_Clicked(object sender, EventArgs e)
		{
			Otevrit(true);
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		public void Opravit()
		{
			Otevrit();
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		public void Zobrazit()
		{
			Otevrit(true);
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		private async void Otevrit(bool zobrazit = false, bool vytisknout = false, bool sDotazem = false, bool poslatemailem = false)
		{
			if (ChovaniDat != null)
			{
				var type = ChovaniDat.DejTypDatDosazitelnych(Control);
				if (type != null)
				{
					var metada = SupervisorKlasikCore.DejMetadata(type);

					if (metada != null)
					{
						if (vytisknout)
						{
							if (sDotazem)
								ChovaniAplikace.VytisknoutData(Control, metada.DataType, new NamedParameter { Name = "sDotazem", Value = sDotazem }, new NamedParameter { Name = "rychlyTisk", Value = true }, new NamedParameter { Name = "show", Value = false });
							else
								ChovaniAplikace.VytisknoutData(Control, metada.DataType);
						}
						else if (poslatemailem)
						{
							if (Control is IAXDataSelectionProvider vyberDokladu)
							{
								// IBlokovaneCislo objects are collected for batching. Any other
								// data object is sent at once through "odeslidoc" with its own
								// report.
								List<DatovyObjekt> doklady = new List<DatovyObjekt>();
								foreach (var item in vyberDokladu.SelectedDataObjects)
								{
									DatovyObjekt dok = item.GetDataObject(Control.Form.DataSpace) as DatovyObjekt;
									if (dok is IBlokovaneCislo)
										doklady.Add(dok);
									else if (dok != null)
										await (Task<object>)SupervisorCore.PlatformSuperVisor.RunAction("odeslidoc", new object[] { dok, AplikaceHelper.DejReport(dok), "pdf", false });
								}
								// Batches are keyed by recipient e-mail, runtime type and template
								// Oid. A blank recipient gets a fresh Guid, so each such document
								// travels alone. Batches follow the order of their first document
								// in the selection. Example: [F1 to R, F2 to R, F3 with no
								// recipient] of one type and template gives a send of F1 and F2,
								// then F3 alone.
								foreach (var balik in doklady.GroupBy(x => new { Prijemce = string.IsNullOrWhiteSpace(x.DejPrijemceEmailu()) ? Guid.NewGuid().ToString() : x.DejPrijemceEmailu(), Typ = x.GetType(), Sablona = (x as BlokovaneCisloDokladuBase)?.Sablona?.Oid }).OrderBy(x => x.Min(y => doklady.IndexOf(y))))
								{
									// dlidx and reports stay parallel: every document added to one
									// list gets its report added to the other at the same
									// position.
									var dlidx = balik.OfType<IBlokovaneCislo>().ToList();
									var reports = balik.Select(x => AplikaceHelper.DejReport(x)).ToList();
									// ToArray takes a snapshot first, because the loop adds to
									// dlidx, and enumerating the list lazily while it grows would
									// throw.
									foreach (var item in dlidx.OfType<FakturaVystavena>().ToArray())
										if (item.Sablona is SablonaFakturaVystavena faktura)
										{
											// Delivery notes from the invoice groups are attached
											// only when the template asks for them
											// (PrilozitDLkEmailu) and the note's ThisString is not
											// empty.
											if (faktura.PrilozitDLkEmailu)
												foreach (var skupina in item.Skupiny)
													if (!String.IsNullOrEmpty(skupina.DL?.ThisString))
													{
														var cds = skupina.DL;
														if (cds != null)
														{
															dlidx.Add(cds);
															reports.Add(AplikaceHelper.DejReport(cds));
														}
													}
											// Attaches each distinct ServisniZakazka or Zapujcka
											// referenced by the invoice lines, when the template
											// asks for it (PrilozitZakazkyKEmailu).
											if (faktura.PrilozitZakazkyKEmailu)
												foreach (var zakazka in item.Radky.Where(x => x.Zakazka is ServisniZakazka || x.Zakazka is Zapujcka).Select(x => x.Zakazka).Distinct())
													if (!string.IsNullOrEmpty(zakazka.ThisString))
													{
														dlidx.Add(zakazka);
														reports.Add(AplikaceHelper.DejReport(zakazka));
													}
										}
									// Each batch is awaited before the next one starts, so batches
									// are sent one after another.
									await (Task<object>)SupervisorCore.PlatformSuperVisor.RunAction("odeslidoc", new object[] { dlidx.ToArray(), reports.ToArray(), "pdf", false });
								}
							}
						}
						else if (zobrazit)
						{
							ChovaniAplikace.ZobrazData(Control, metada.DataType);
						}
						else
						{
							if (JakoHledacek)
								ChovaniAplikace.OpravData(Control, metada.DataType, new NamedParameter { Name = "jakoHledacek", Value = true });
							else
								ChovaniAplikace.OpravData(Control, metada.DataType);
						}
					}
				}
			}
		}
		private void Zkopirovat()
		{
			if (ChovaniDat != null)
			{
				var type = ChovaniDat.DejTypDatDosazitelnych(Control);
				if (type != null)
				{
					var metada = SupervisorKlasikCore.DejMetadata(type);

					if (metada != null)
					{
						ChovaniAplikace.ZkopirovatData(Control, metada.DataType);
					}
				}
			}
		}

		/// <summary>
		/// Part of Torravio implementation
		/// </summary>
		public override void SetMenu(AXMenu menu)
		{
			// Item order: find (lookup controls only), create, edit, view, delete, then print,
			// fast print, e-mail and copy. Print, e-mail and copy each start a new group, and
			// e-mail is offered only when DataType implements IBlokovaneCislo. When neither
			// creatable nor reachable types have a detail task, only print is offered.
			List<AXMenuItem> items = new List<AXMenuItem>();

			bool exists = ZkontrolujExitenciSeznamuProZalozitelneData();
			if (exists && Control is IAXLookupControl)
			{
				this.JakoHledacek = true;
				foreach (var najiti in this.GetFindDataMenuItem())
				{
					items.Add(najiti);
				}
			}
			bool podp = this.ZkontrolujExitenciDetailuProZalozitelneData();
			if (podp)
			{
				var pck = this.GetNewDataMenuItem();
				foreach (var item in pck)
				{
					if (this.Control is AXColumnsView)
					{
						// In a columns view in Viewer mode, create items are limited to the Form
						// show mode.
						if (((AXColumnsView)this.Control).ViewerMode == AXViewerControl.ViewerModeEnum.Viewer)
						{
							item.ShowMode = AXMenuItem.MenuShowModeEnum.Form;
						}
						else
						{
							item.ShowMode = (AXMenuItem.MenuShowModeEnum)1;
						}
					}
					items.Add(item);
				}
			}
			if (podp || this.ZkontrolujExistenciDetailuProDosazitelneData())
			{
				AXMenuItem edm = this.GetEditDataMenuItem();
				if (edm != null)
					items.Add(edm);
				AXMenuItem showinmode = this.GetViewDataMenuItem();
				if (showinmode != null)
					items.Add(showinmode);
				var deleteDataMenuItem = GetDeleteDataMenuItem();
				if (deleteDataMenuItem != null)
					items.Add(deleteDataMenuItem);

				var printmenu = this.GetPrintDataMenuItem();
				if (printmenu != null)
					printmenu.BeginGroup = true;
				if (printmenu != null)
					items.Add(printmenu);

				var fastprintmenu = this.GetFastPrintDataMenuItem();
				if (fastprintmenu != null)
					items.Add(fastprintmenu);
				if (typeof(IBlokovaneCislo).IsAssignableFrom(this.DataType))
				{
					var emailmenu = GetEmailDataMenuItem();
					if (emailmenu != null)
						emailmenu.BeginGroup = true;
					if (emailmenu != null)
						items.Add(emailmenu);
				}
				var copym = GetCopyDataMenuItem();
				if (copym != null)
					copym.BeginGroup = true;
				if (copym != null)
					items.Add(copym);
			}
			else
			{
				var printmenu = this.GetPrintDataMenuItem();
				if (printmenu != null)
					printmenu.BeginGroup = true;
				if (printmenu != null)
					items.Add(printmenu);
			}
			if (Control is AXColumnsView && ChovaniDat != null)
			{
				var first = true;
				// For columns views, the behaviour's own action items are appended after the
				// built-in ones.
				foreach (var item in this.ChovaniDat.DejMenuAkci(this.Control))
				{
					items.Add(item);
					if (first)
						first = false;
				}
			}

			// The first item always starts a group, whichever builder produced it.
			if (items.Any())
				items.First().BeginGroup = true;

			if (Control is AXColumnsView && ChovaniDat != null)
			{
				// The behaviour receives the assembled list before it is copied into the menu, so
				// any changes it makes to the list end up in the menu.
				this.ChovaniDat.UpravMenu(Control, items);
			}
			menu.Items.AddRange(items.ToArray());
		}

		/// <summary>
		/// Null when the data space returns no rights object or one of another type.
		/// GetDeleteDataMenuItem then offers no item.
		/// </summary>
		public PravaKDatum Prava => this.DataSpace.GetIAXObjectRights(this.DataType) as PravaKDatum;

		private bool JeDoklad => typeof(Doklad).IsAssignableFrom(this.DataType);
		/// <summary>
		/// Exact type match, so subclasses of ObjednavkaVystavena or Nabidka are not included.
		/// </summary>
		private bool JeDokladKeStornu => new[] { typeof(ObjednavkaVystavena), typeof(Nabidka) }.Contains(this.DataType);

		private void StornovatDoklad(object sender)
		{
			// Re-checks the focused record's own type, then works in a fresh DatovyProstor. The
			// document is locked for editing first, and nothing happens if the lock fails.
			// Stornovat runs, and saving happens only if it succeeded. Prerusit(false) runs in
			// either case before the outcome message is shown.
			IAXDataDescription dataObj = ((FormData)(((AXMenuItem)sender).Form)).FocusedDataObject;
			if (dataObj.DataType == typeof(Nabidka) || dataObj.DataType == typeof(ObjednavkaVystavena))
			{
				string msg = "";
				var res = true;
				using (var dp = new DatovyProstor())
				{
					var doklad = dataObj.GetDataObject(dp) as Doklad;
					if (doklad.ZablokujKOprave())
					{
						res = doklad.Stornovat(ref msg, true);
						if (res)
							res = dp.Ulozit();
						dp.Prerusit(false);
						if (!res)
						{
							SupervisorCore.ShowDialogMessage($"Chyba při stornu:{Environment.NewLine} {msg}");
							return;
						}

						SupervisorCore.ShowDialogMessage($"Doklad stornován.", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Information);
					}
				}
			}
		}

		private AXMenuItem GetDeleteDataMenuItem()
		{
			// For users who are not programmers, Doklad types get no item, except offers and
			// issued orders, which get a "Stornovat" item. The item also requires the Erase right,
			// a FormKniha or FormCiselnik form, the control being that form or its table's focused
			// view, and ZobrazovatTlacitkoVymazu.
			if (SupervisorCore.UserMode != SupervisorCore.UserTypeEnum.Programmer)
				if (JeDoklad && !JeDokladKeStornu)
					return null;
			var prava = Prava;
			if ((bool?)prava?.HasDataRight(RightEnum.Erase) == true)
			{
				if (Control.Form is FormKniha || Control.Form is FormCiselnik)
				{
					FormData form = (FormData)Control.Form;
					if ((Control is FormData || Control == form.Tabulka.FocusedView))
					{
						if (form.ZobrazovatTlacitkoVymazu)
						{
							var menu = new AXMenuButton(form, "tlacitkoVymazu")
							{
								ForControl = Control,
								Caption = "Vymazat",
								ImageName = "Remove",
								Enabled = true,
								ImageVisibility = AXControl.AXImageVisibilityEnum.Any,
								ShortCut = "Delete",
								ShowMode = AXMenuItem.MenuShowModeEnum.Form | AXMenuItem.MenuShowModeEnum.Bar
							};
							if (SupervisorCore.UserMode != SupervisorCore.UserTypeEnum.Programmer)
								if (JeDoklad)
									menu.Caption = "Stornovat";

							menu.Clicked += tv_Clicked;
							return menu;
						}
					}
				}
			}
			return null;
		}

		private void tv_Clicked(object sender, EventArgs e)
		{
			// For users who are not programmers, documents are cancelled through StornovatDoklad
			// instead of deleted. Everything else is deleted through the form's
			// VymazatAAktualizovat(true).
			if (sender is AXMenuItem)
			{
				var menuItem = (AXMenuItem)sender;
				if (((AXMenuItem)sender).Form is FormData)
				{
					if (SupervisorCore.UserMode != SupervisorCore.UserTypeEnum.Programmer)
						if (JeDoklad)
						{
							StornovatDoklad(sender);
							return;
						}

					((FormData)((AXMenuItem)sender).Form).VymazatAAktualizovat(true);
				}
			}
		}

		public override IEnumerable<AXMenuItem> GetCreateMenuItems()
		{
			// Returns the same create items as SetMenu but without SetMenu's show-mode adjustments
			// for columns views.
			return GetNewDataMenuItem();
		}
	}
}
