/*
 * Persistent named record whose menu is stored as an XML serialization and rebuilt on demand. ZXml
 * flattens that XML into AXMenuTree nodes with sequential ids and parent ids, and MenuTree takes
 * the root from them. MenuNazvy lists distinct captions that have a task. Menu turns the nodes
 * into Menu objects linked to their parents, or queries stored menu rows when no serialization
 * exists. DoXml writes the Menu collection back into nested item elements, and ZneplatniCacheMenu
 * clears the MenuTree and MenuNazvy caches and restarts ids at 1.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Xml.Linq;
using System;
using DevExpress.Data.Linq.Helpers;
using System.Linq;
using DevExpress.Data.Linq;
using System.ComponentModel;
using Torravio.Framework;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
	[DataInfo("Sestavení")]
	public class Sestaveni : DatovyObjekt
	{
		private string _StahnutoSVerzi;
		private string _Nazev;
		private AXMenuTree _MenuTree;

		public Sestaveni(Session session) : base(session)
		{
		}

		[AXBindable("Nazev")]
		public string Nazev
		{
			get { return GetMemberValue("Nazev", ref _Nazev); }
			set { SetMemberValue("Nazev", value, ref _Nazev); }
		}

		/// <summary>
		/// Looks the name up in the given session. If it is absent, a new record is created and
		/// saved in a separate DatovyProstor and the session is queried again, so the returned
		/// object belongs to the caller's session. A null session gives null, and a failed save is
		/// logged as urgent and its exception rethrown.
		/// </summary>
		public static Sestaveni DejSestaveni(Session session, string nazev)
		{
			Sestaveni sestaveni = null;
			if (session != null)
			{
				sestaveni = session.Query<Sestaveni>().FirstOrDefault(x => x.Nazev == nazev);
				if (sestaveni == null)
				{
					using (DatovyProstor prostor = new DatovyProstor<Sestaveni>())
					{
						Sestaveni novaSestaveni = new Sestaveni(prostor);
						novaSestaveni.Nazev = nazev;

						if (!prostor.Save())
						{
							SupervisorCore.LogException(prostor.Exception, LogSeverityEnum.Urgent);
							throw prostor.Exception;
						}
						sestaveni = session.Query<Sestaveni>().FirstOrDefault(x => x.Nazev == nazev);
					}
				}
			}
			return sestaveni;
		}

		[AXBindable("Stáhnuto s verzí")]
		public string StahnutoSVerzi
		{
			get { return GetMemberValue("StahnutoSVerzi", ref _StahnutoSVerzi); }
			set { SetMemberValue("StahnutoSVerzi", value, ref _StahnutoSVerzi); }
		}

		[NonPersistent]
		public Version AzureVersion
		{
			// Missing version text gives new Version(), which is 0.0.
			get { if (StahnutoSVerzi != null) return Serializace.StringToVersion(StahnutoSVerzi); else return new Version(); }
			set { StahnutoSVerzi = Serializace.VersionToString(value); }
		}

		public static Sestaveni PrihlaseneSestaveni
		{
			get
			{
				return SupervisorKlasikCore.ProstrediUzivatele.PrihlaseneSestaveni;
			}
		}

		public override string DejKratkyPopis()
		{
			return Nazev;
		}

		/// <summary>
		/// Without a session, the logged-in object is returned as is. With a session, the same
		/// record is reloaded by Oid into that session, or null is returned when nobody is logged
		/// in.
		/// </summary>
		public static Sestaveni DejPrihlaseneSestaveni(Session session = null)
		{
			if (session == null)
				return PrihlaseneSestaveni;

			if (PrihlaseneSestaveni != null)
				return session.Query<Sestaveni>().FirstOrDefault(x => x.Oid == PrihlaseneSestaveni.Oid);
			else
				return null;
		}

		public AXMenuTree MenuTree
		{
			get
			{
				// Cached after the first build. When ZXml returns null the cache stays null and
				// the lookup repeats on every read. The root is the node with ParentOid 0, which
				// ZXml gives only to the top element.
				if (_MenuTree == null)
				{
					List<AXMenuTree> menu = ZXml();
					if (menu != null)
						_MenuTree = menu.FirstOrDefault(x => x.ParentOid == 0);
				}
				return _MenuTree;
			}
			set { _MenuTree = value; }
		}

		public void ZneplatniCacheMenu()
		{
			_MenuTree = null;
			_MenuNazvy = null;
			nextoid = 1;
		}

		public XElement DoXml()
		{
			// Starts from the first Menu entry without a parent and returns null when there is
			// none.
			return DoXml(Menu.FirstOrDefault(x => x.Rodic == null));
		}

		public XElement DoXml(Menu menu)
		{
			if (menu != null)
			{
				XElement result = new XElement("item");

				if (menu.Nazev != null)
					result.Add(new XAttribute("nazev", menu.Nazev));

				if (menu.NazevMalehoObrazku != null)
					result.Add(new XAttribute("obrazek", menu.NazevMalehoObrazku));

				if (menu.NazevUlohy != null)
					result.Add(new XAttribute("uloha", menu.NazevUlohy));

				if (menu.Parametry != null)
					result.Add(new XAttribute("parametry", menu.Parametry));

				// Children are found by scanning the whole Menu collection for each node, and they
				// are written in Poradi order.
				foreach (var item in Menu.Where(x => x.Rodic == menu).OrderBy(x => x.Poradi))
					result.Add(DoXml(item));

				return result;
			}
			return null;
		}

		public Serializace DejSerializaci(bool create = true)
		{
			// The name ERP maps to a null name in the lookup, so it uses the serialization stored
			// without a name.
			string nazev = Nazev == "ERP" ? null : Nazev;
			Serializace tree = Serializace.DejSerializaci("menu", null, nazev);
			if (create && tree == null)
				tree = Serializace.DejNovouSerializaciObjektu(nazev, "menu", null);

			return tree;
		}

		/// <summary>
		/// Shared by all ZXml calls on this instance; unless ZneplatniCacheMenu resets it, a second
		/// build continues numbering where the first stopped.
		/// </summary>
		private int nextoid = 1;
		public List<AXMenuTree> ZXml()
		{
			var tree = DejSerializaci(false)?.XmlSerialization;
			if (tree != null)
			{
				List<AXMenuTree> result = new List<AXMenuTree>();
				ZXml(result, tree, 0, 1);
				return result;
			}
			return null;
		}

		/// <summary>
		/// Depth-first preorder: each node takes the next id before its children do, and each
		/// child's order is its 1-based position among its element siblings. Example: a root with
		/// two children gives ids 1, 2 and 3, where both children have parent 1 and orders 1 and 2.
		/// </summary>
		public void ZXml(List<AXMenuTree> tree, XElement item, int parentOid, int order)
		{
			AXMenuTree level = new AXMenuTree();
			level.Oid = nextoid++;
			level.ParentOid = parentOid;
			// Attributes are matched by local name, so namespaced variants match as well.
			level.Caption = item.Attributes().FirstOrDefault(x => x.Name.LocalName == "nazev")?.Value;
			level.Order = order;
			level.ImageName = item.Attributes().FirstOrDefault(x => x.Name.LocalName == "obrazek")?.Value;
			level.TaskName = item.Attributes().FirstOrDefault(x => x.Name.LocalName == "uloha")?.Value;
			level.Parameters = item.Attributes().FirstOrDefault(x => x.Name.LocalName == "parametry")?.Value;
			level.Tree = tree;
			tree.Add(level);

			int i = 0;
			foreach (XElement subitem in item.Elements())
			{
				i++;
				ZXml(tree, subitem, level.Oid, i);
			}
		}

		public IEnumerable<AXMenuTree> _MenuNazvy;
		[AXBindable("Menu")]
		[NonPersistent]
		public IEnumerable<AXMenuTree> MenuNazvy
		{
			get
			{
				if (_MenuNazvy == null && MenuTree != null)
				{
					// Keeps nodes with a caption and a non-blank task name, taking the first node
					// in list order for each caption. ToArray materialises the result so later
					// reads reuse it.
					_MenuNazvy = MenuTree.Tree.Where(x => x.Caption != null && !string.IsNullOrWhiteSpace(x.TaskName)).GroupBy(x => x.Caption).Select(x=>x.First()).ToArray();
				}
				return _MenuNazvy ?? Enumerable.Empty<AXMenuTree>();
			}
		}

		XPCollection<Menu> MenuVNebi;
		private void MenuVNebi_ListChanged(object sender, ListChangedEventArgs e)
		{
			ThisString = System.Guid.NewGuid().ToString();
		}
		
		[AXBindable("Menu")]
		public XPCollection<Menu> Menu
		{
			get
			{
				if (MenuVNebi == null)
				{
					var session = Session;
					if (MenuTree != null)
					{
						// With loading disabled the collection does not query the database, so it
						// holds only the objects built here.
						var menu = new XPCollection<Menu>(session) { LoadingEnabled = false };
						var byOid = new Dictionary<int, Menu>();

						foreach (AXMenuTree item in MenuTree.Tree)
						{
							Menu level = new Menu(session);
							level.Oid = item.Oid;
							level.NazevUlohy = item.TaskName;
							level.Nazev = item.Caption;
							level.NazevMalehoObrazku = item.ImageName;
							level.Poradi = item.Order;
							level.Parametry = item.Parameters;
							level.ParentOid = item.ParentOid;
							// Dictionary.Add throws on a repeated Oid; ids from a single ZXml run
							// are distinct.
							byOid.Add(level.Oid, level);
							menu.Add(level);
						}
						// Parents are linked in a second pass, so a child can reach its parent
						// wherever it sits in the list. A ParentOid with no matching node leaves
						// Rodic unset.
						foreach (var level in menu.Where(x => x.ParentOid > 0))
						{
							if (byOid.TryGetValue(level.ParentOid, out Menu parent))
								level.Rodic = parent;
						}
						MenuVNebi = menu;
					}
					else if (Nazev == "ERP")
					{
						// Without a serialization, the ERP record shows menu rows that have no
						// Sestaveni, and any other record shows the rows that point at itself.
						MenuVNebi = new XPCollection<Menu>(session) { Criteria = new NullOperator("Sestaveni") };
					}
					else
					{
						MenuVNebi = new XPCollection<Menu>(session) { Criteria = new BinaryOperator("Sestaveni.Oid", Oid) };
					}
				}
				return MenuVNebi;
			}
		}

		Sestaveni _SestaveniNaNebi;

		[NonPersistent]
		public Sestaveni SestaveniNaNebi
		{
			get
			{
				if (_SestaveniNaNebi == null)
				{
					// Cached per instance and cleared in OnLoaded.
					_SestaveniNaNebi = DejSestaveniNaNebiProNazev(Nazev);
				}
				return _SestaveniNaNebi;
			}
		}

		/// <summary>
		/// A blank name gives null. A name not found in the system session produces a new, unsaved
		/// object in that session carrying the name.
		/// </summary>
		static Sestaveni DejSestaveniNaNebiProNazev(string nazev)
		{
			if (string.IsNullOrWhiteSpace(nazev))
				return null;

			Sestaveni serializace = SupervisorKlasikCore.SystemovaSession.Query<Sestaveni>().FirstOrDefault(x => x.Nazev == nazev);

			if (serializace == null)
			{
				serializace = new Sestaveni(SupervisorKlasikCore.SystemovaSession);
				serializace.Nazev = nazev;
			}
			return serializace;
		}

		protected override void OnLoaded()
		{
			// Cleared before base.OnLoaded, so a value cached before loading is resolved again
			// from the loaded name.
			_SestaveniNaNebi = null;
			base.OnLoaded();
			ForceObjectValidation();
		}
	}
}
