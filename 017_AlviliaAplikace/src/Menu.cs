/*
 * Stores menu items as an XPO tree linked through Rodic and PodMenu, scoped to a Sestaveni, and
 * flattens the tree into AXMenuTree nodes for display. When a child's Poradi changes, its parent
 * renumbers the siblings, and a per-parent flag stops this from re-entering itself. NahratNaAzure
 * and StahniZAzure synchronise the tree between the local session and the session
 * SupervisorKlasikCore treats as nebe. Each first deletes target records that have no counterpart,
 * then calls KopirujMenu, which walks the source tree depth-first and updates or creates a
 * matching record for each item, pairing them through OidVNebi. KopirujMenu switches off
 * renumbering on each copy so Poradi values arrive unchanged.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Alvilia.Aplikace
{
    [DataInfo("Menu")]
    public class Menu : DatovyObjekt
    {
        /// <summary>
        /// Oid of the paired record in the nebe session; KopirujMenu fills it when copying from
        /// nebe and matches on it in both directions.
        /// </summary>
        private int _OidVNebi;
        private Uzivatel _Uzivatel;
        /// <summary>
        /// While true, OnChanged leaves sibling order alone; KopirujMenu sets it on each copied
        /// item so copied Poradi values are kept exactly.
        /// </summary>
        internal bool NeprepocitavejPoradi = false;
        private Sestaveni _Sestaveni;
		private bool _JeStartovaciUloha;
		/// <summary>
		/// Set on the parent for the duration of PrepoctiPoradi; each Poradi assignment in its loop
		/// fires OnChanged, which calls back into this parent and returns at once instead of
		/// recursing.
		/// </summary>
		bool prepocitavam = false;
		private int _Poradi;
		private string _NazevVelkehoObrazku;
		private string _NazevMalehoObrazku;
		private string _Parametry;
		private string _NazevUlohy;
		private string _Nazev;
		private bool _Systemove;
		private Menu _Rodic;
		private Menu _OdvozenoZ;

		public Menu(Session session) : base(session) { }
		[NonPersistent]
		public int ParentOid { get; set; }
		public override string DejKratkyPopis()
        {
            return CelyNazev;
        }

        public override string DejDlouhyPopis()
        {
            return CelyNazev;
        }
        [NonPersistent]
        public string CelyNazev
        {
            get
            {
                // Recurses up through Rodic, so a root "A" with child "B" and grandchild "C" gives
                // "A - B - C" for the grandchild.
                if (Rodic == null)
                {
                    return Nazev;
                }
                else
                {
                    return Rodic.CelyNazev + " - " + Nazev;
                }

            }
		}
		[AXBindable("Nazev")]
		public string Nazev { get => GetMemberValue(() => _Nazev); set => SetMemberValue(() => value, ref _Nazev); }
		[AXBindable("JeStartovaciUloha")]
		public bool JeStartovaciUloha { get => GetMemberValue(() => _JeStartovaciUloha); set => SetMemberValue(() => value, ref _JeStartovaciUloha); }
		[AXBindable("OidVNebi")]
		public int OidVNebi { get => GetMemberValue(() => _OidVNebi); set => SetMemberValue(() => value, ref _OidVNebi); }

		public static void NahratMenuNaAzure(Menu menu)
		{
			
		}

		[AXBindable("NazevUlohy")]
		public string NazevUlohy { get => GetMemberValue(() => _NazevUlohy); set => SetMemberValue(() => value, ref _NazevUlohy); }
		/// <summary>
		/// Not stored: the Uloha is looked up by NazevUlohy on each read, and assigning null clears
		/// NazevUlohy.
		/// </summary>
		[AXBindable("Úloha")]
		[NonPersistent]
		public Uloha Uloha { get => Uloha.DejUlohuPodleNazvu(NazevUlohy); set => NazevUlohy = value?.Name; }

		[AXBindable("Sestaveni")]
		public Sestaveni Sestaveni { get => GetMemberValue(() => _Sestaveni); set => SetMemberValue(() => value, ref _Sestaveni); }

		[AXBindable("Uzivatel")]
		[Association("Uzivatel-Menu")]
		public Uzivatel Uzivatel { get => GetMemberValue(() => _Uzivatel); set => SetMemberValue(() => value, ref _Uzivatel); }

		// najde kompletní strom menu dané pro přihlášené sestavení
		public static AXMenuTree DejStromoveMenu()
        {
			// A tree already held by the logged-in Sestaveni is returned without querying the
			// database.
			var ulozenyStrom = Sestaveni.PrihlaseneSestaveni?.MenuTree;
			if (ulozenyStrom != null)
				return ulozenyStrom;
            using (var s = SupervisorCore.GetSession())
            {
                var menuTree = new List<AXMenuTree>();
				var m = from x in s.Query<Menu>() where Sestaveni.PrihlaseneSestaveni != null && x.Sestaveni.Oid == Sestaveni.PrihlaseneSestaveni.Oid select x;
				// With no logged-in Sestaveni, or none of its own items, the shared items that
				// have no Sestaveni are used instead.
				if (Sestaveni.PrihlaseneSestaveni == null || !m.Any())
					m = from x in s.Query<Menu>() where x.Sestaveni == null select x;
				foreach (var polozkaMenu in from x in m select new { x.Oid, x.Nazev, x.Poradi, x.NazevUlohy, x.Parametry, x.NazevMalehoObrazku, ParentOid = x.Rodic.Oid })
                {
                    var polozka = new AXMenuTree();
                    polozka.Oid = polozkaMenu.Oid;
                    polozka.ParentOid = polozkaMenu.ParentOid;
                    polozka.Caption = polozkaMenu.Nazev;
                    polozka.Order = polozkaMenu.Poradi;
                    polozka.ImageName = polozkaMenu.NazevMalehoObrazku;
                    polozka.TaskName = polozkaMenu.NazevUlohy;
                    polozka.Parameters = polozkaMenu.Parametry;
                    // Every node gets the same list, so any node can reach the whole flat tree and
                    // find its children by ParentOid.
                    polozka.Tree = menuTree;
                    menuTree.Add(polozka);
                }
                // The root is taken as the first item whose ParentOid is 0; null if there is none.
                return menuTree.FirstOrDefault(x => x.ParentOid == 0);
            }
		}

		[AXBindable("Parametry")]
		[Size(-1)]
		public string Parametry { get => GetMemberValue(() => _Parametry); set => SetMemberValue(() => value, ref _Parametry); }
		[AXBindable("Pořadí")]
		public int Poradi { get => GetMemberValue(() => _Poradi); set => SetMemberValue(() => value, ref _Poradi); }

		protected override void OnChanged(string propertyName, object oldValue, object newValue)
        {
            base.OnChanged(propertyName, oldValue, newValue);
            // Only a Poradi change on an item with a parent triggers renumbering, and the parent
            // does it across all its PodMenu.
            if (!NeprepocitavejPoradi)
            {
                if (propertyName == nameof(Poradi) && Rodic != null)
                {
                    Rodic.PrepoctiPoradi(this, Poradi);
                }
            }
        }

        /// <summary>
        /// Puts menu at naPozici and numbers the other children 1, 2, 3 in their current order,
        /// skipping naPozici. Example: A1, B2, C3, D4 with D moved to 2 gives D2, then A1, B3, C4.
        /// </summary>
        public void PrepoctiPoradi(Menu menu, int naPozici)
        {
            if(!prepocitavam)
			{
				prepocitavam = true;
				int i = 1;
				menu.Poradi = naPozici;
				foreach (var subMenu in PodMenu.Where(x => x != menu).OrderBy(x => x.Poradi))
				{
					if (i == naPozici) i++;
					subMenu.Poradi = i;
					i++;
				}
				prepocitavam = false;
			}
        }


        [AXBindable("NazevVelkehoObrazku")]
        public string NazevVelkehoObrazku { get => GetMemberValue(() => _NazevVelkehoObrazku); set => SetMemberValue(() => value, ref _NazevVelkehoObrazku); }
		[AXBindable("NazevMalehoObrazku")]
		public string NazevMalehoObrazku { get => GetMemberValue(() => _NazevMalehoObrazku); set => SetMemberValue(() => value, ref _NazevMalehoObrazku); }
		[AXBindable("OdvozenoZ")]
		public Menu OdvozenoZ { get => GetMemberValue(() => _OdvozenoZ); set => SetMemberValue(() => value, ref _OdvozenoZ); }

		[AXBindable("Rodic")]
		[Association("Menu-PodMenu")]
		[AXTree]
		public Menu Rodic { get => GetMemberValue(() => _Rodic); set => SetMemberValue(() => value, ref _Rodic); }
		[Association("Menu-PodMenu")]
		[PevnaVazba]
		public XPCollection<Menu> PodMenu { get => GetCollection<Menu>(); }
		[AXBindable("Systemove")]
		public bool Systemove { get => GetMemberValue(() => _Systemove); set => SetMemberValue(() => value, ref _Systemove); }

		[GodFunction]
        public static void NahradZakladniMenuNaAzure()
        {
            NahratNaAzure();
        }
		[GodFunction]
		public static void StahnoutZakladniMenuZAzure()
		{
			StahniZAzure();
		}

		[GodFunction]
        public static void VymazatStavajiciMenu()
        {
            // Removes every Menu record in the data space, across all Sestaveni, in one commit.
            using (var s = new DatovyProstor())
            {
                s.Delete(s.Query<Menu>().ToList());
                s.CommitChanges();
            }
        }

		public static void NahratNaAzure()
		{
			using (var aux = SupervisorKlasikCore.VytvorSessionNebe())
			{
				using (var s = SupervisorCore.GetSession())
				{
					// The first Sestaveni found is the source; its items are copied to nebe, where
					// KopirujMenu stores them with no Sestaveni because null is passed.
					var sestaveni1 = s.Query<Sestaveni>().FirstOrDefault();
					List<Menu> cil = aux.Query<Menu>().ToList();
					List<Menu> vzory = s.Query<Menu>().Where(x => x.Sestaveni.Oid == sestaveni1.Oid).ToList();
					Menu vzor = vzory.FirstOrDefault(x => x.Rodic == null);
					if (vzor != null)
					{
						try
						{
							aux.BeginTransaction();
							// Cloud records whose Oid no local item points to via OidVNebi are
							// deleted first and removed from cil, so KopirujMenu cannot match
							// them.
							var corphanes = cil.Where(x => !vzory.Select(y => y.OidVNebi).ToList().Contains(x.Oid)).ToList();
							aux.Delete(corphanes);
							foreach (var corphane in corphanes)
								cil.Remove(corphane);
							KopirujMenu(vzor, null, aux, null, false, vzory, cil);
							aux.CommitTransaction();
						}
						catch (Exception ex)
						{
							// A failure during deletion or copying rolls back the whole nebe
							// transaction before the error is shown.
							aux.RollbackTransaction();
							SupervisorCore.ShowException(ex);
						}
					}
				}
			}
		}

		public static void StahniZAzure()
		{
			using (var av = new DatovyProstor<Menu>())
			{
				var sestaveni1 = av.Session.Query<Sestaveni>().FirstOrDefault();
				var nebe = SupervisorKlasikCore.SystemovaSession.Query<Menu>().ToList();
				Menu vzor = nebe.FirstOrDefault(x => x.Rodic == null);
				// Only items of the first Sestaveni are candidates for update; items of other
				// Sestaveni are left alone.
				var cil = av.Query<Menu>().Where(x => x.Sestaveni == sestaveni1).ToList();
				if (vzor != null)
				{
					try
					{
						// Local items whose OidVNebi matches no Oid in nebe are deleted, and the
						// deletion is saved before copying starts.
						var corphanes = cil.Where(x => !nebe.Select(y => y.Oid).ToList().Contains(x.OidVNebi)).ToList();
						av.Session.Delete(corphanes);
						foreach (var corphane in corphanes)
							cil.Remove(corphane);
						// Save returns false on failure, and its stored Exception is rethrown so
						// the catch below shows it.
						if (!av.Save())
							throw av.Exception;
						// Copies are assigned sestaveni1, so downloaded items belong to that
						// Sestaveni.
						KopirujMenu(vzor, null, av, sestaveni1, false, nebe, cil);
						if (!av.Save())
							throw av.Exception;
						if (!av.Save())
							throw av.Exception;
					}
					catch (Exception ex)
					{
						SupervisorCore.ShowException(ex);
					}
				}
			}
		}

		static void KopirujMenu(Menu vzor, Menu rodic, Session s, Sestaveni sestaveni, bool save, IEnumerable<Menu> vzory, IEnumerable<Menu> obrazy)
		{
			Menu obraz = null;
			// Pairing depends on direction. From nebe, a target's OidVNebi equals the source Oid.
			// Into nebe, the target Oid equals the source's OidVNebi. Between two ordinary
			// sessions, Oids are matched directly.
			if (SupervisorKlasikCore.JeSessionNebe(vzor.Session))
			{
				// hledám obraz na základě originálu z nebe
				obraz = obrazy.FirstOrDefault(x => x.OidVNebi == vzor.Oid);
			}
			else if (SupervisorKlasikCore.JeSessionNebe(s))
			{
				obraz = obrazy.FirstOrDefault(x => x.Oid == vzor.OidVNebi);
			}
			else
			{
				obraz = obrazy.FirstOrDefault(x => x.Oid == vzor.Oid);
			}
			if (obraz == null)
			{
				obraz = new Menu(s);
				// Only copies made from nebe record the source Oid in OidVNebi.
				if (SupervisorKlasikCore.JeSessionNebe(vzor.Session))
					obraz.OidVNebi = vzor.Oid;
			}
            // The root copy keeps its existing Rodic; every other copy is attached to the parent
            // copy the caller passes in.
            if (vzor.Rodic != null)
                obraz.Rodic = rodic;
			// Set before Poradi is copied so OnChanged does not renumber siblings that are still
			// being copied.
			obraz.NeprepocitavejPoradi = true;
			obraz.Nazev = vzor.Nazev;
            obraz.NazevUlohy = vzor.NazevUlohy;
            obraz.Poradi = vzor.Poradi;
            obraz.Parametry = vzor.Parametry;
            obraz.JeStartovaciUloha = vzor.JeStartovaciUloha;
            obraz.Sestaveni = sestaveni;
            obraz.NazevMalehoObrazku = vzor.NazevMalehoObrazku;
            obraz.NazevVelkehoObrazku = vzor.NazevVelkehoObrazku;
            obraz.ThisString = vzor.ThisString;
			if (save)
                obraz.Save();
            // When vzory is given, children are found by Rodic.Oid within that preloaded list
            // rather than through the PodMenu association, and each child is copied depth-first
            // under obraz.
            foreach (var submenu in (vzory == null ? vzor.PodMenu : vzory.Where(x => x.Rodic != null && x.Rodic.Oid == vzor.Oid)))
            {
                KopirujMenu(submenu, obraz, s, sestaveni, save, vzory, obrazy);
            }
            // Reset only after the whole subtree below this item is copied, so later Poradi edits
            // renumber siblings again.
            obraz.NeprepocitavejPoradi = false;
        }
	}
}
