/*
 * Adapts how activities (Aktivita) and their link rows (VazbaAktivityNaGUID) behave in the
 * application UI. It resolves the concrete type and key behind a focused row and builds named
 * filter groups for book forms. It adds context menu actions for selected rows, sets up user
 * lookups, and fills a new activity with links taken from the context it was opened from.
 * DejMenuAkci collects the selected activity keys through DejAktivityZPrvku and stores them in
 * each button's Tag. Each click handler reloads those activities with DejAktivityZKlicu in its own
 * data space, changes them, saves, and reloads the form. The category submenu reads a static cache
 * that every instance shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Komunikace;
using System.Drawing;
using System.Reflection;
using static Torravio.Framework.SupervisorCore;
using DevExpress.XtraEditors;
using Torravio.Graphics;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.XtraEditors.Controls;
using System.Windows.Forms;
using DevExpress.Spreadsheet;
using UglyToad.PdfPig.Fonts.TrueType;
using System.IO.Compression;
using DevExpress.Utils.Svg;
using DevExpress.XtraRichEdit;
using System.Net.Mime;
using System.Runtime.InteropServices;
using System.Data.OleDb;
using DevExpress.Data.Filtering;
using static Alvilia.Aplikace.ChovaniDatVAplikaci;

#pragma warning disable 1591

namespace Alvilia.Aplikace
{
	/// <summary>
	/// The attribute lists both Aktivita and VazbaAktivityNaGUID, and the methods below handle link
	/// rows by reading the activity through "Aktivita." member paths.
	/// </summary>
	[AXProxy(typeof(Aktivita), typeof(VazbaAktivityNaGUID))]
	public class ChovaniAktivitVAplikaci : ChovaniDatVAplikaci
	{
		/// <summary>
		/// Maps a category Oid to its name and a colour swatch image. KategorieDict fills it on
		/// first read, and it stays for the life of the process because nothing in this class
		/// resets it.
		/// </summary>
		private static Dictionary<int, Tuple<string, Image>> _KategorieDict;

		/// <summary>
		/// Starts from the base result. For a focused link row, the concrete activity type comes
		/// from its Aktivita.DataInfo.Oid. If that path is absent, any focused row with a positive
		/// Zakazka.DataInfo.Oid yields that type instead. Only when neither applies is the base
		/// type returned.
		/// </summary>
		public override Type DejTypDatDosazitelnych(IAXInteractive zPrvku)
		{
			Type vysledek = base.DejTypDatDosazitelnych(zPrvku);
			if (vysledek == typeof(VazbaAktivityNaGUID) && zPrvku is IAXFocusedDataProvider p)
			{
				if (p.FocusedDataObject != null)
				{
					// The default of 0 covers a row with no such path, which then falls through to
					// the order check below.
					int oid = p.FocusedDataObject.GetValue<int>("Aktivita.DataInfo.Oid", 0);
					if (oid != 0)
						return SupervisorKlasikCore.DejTypDat(oid);
				}
			}
			// This check does not depend on the link-row test above, so it can also replace the
			// base result for ordinary activity rows.
			if (zPrvku is IAXFocusedDataProvider f)
			{
				var dat = f.FocusedDataObject;
				if (dat != null)
				{
					int typ = dat.GetValue<int>("Zakazka.DataInfo.Oid");
					if (typ > 0)
						return SupervisorKlasikCore.DejTypDat(typ);
				}
			}
			return vysledek;
		}

        public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            base.OdskocZDat(data, jakodClen, dat, zPrvku);
        }

        /// <summary>
        /// For a link row, the key is the linked activity's Oid rather than the link's own key, so
        /// callers that open or find data by this key reach the activity; it is 0 when the path
        /// gives no value.
        /// </summary>
        public override object DejKlicObjektu(IAXDataDescription data)
        {
            if (data != null && data.DataType == typeof(VazbaAktivityNaGUID))
                return data.GetValue<int>("Aktivita.Oid", 0, true);
            return base.DejKlicObjektu(data);
        }

		/// <summary>
		/// Adds filter groups only for a FormKniha whose data type is the link type or an Aktivita
		/// subtype. A task captioned "Kalendář" additionally gets category, type and priority
		/// groups. All other forms get the base list unchanged.
		/// </summary>
		public override IList<AXNamedFilter> DejPojmenovaneFiltry(AXNamedFilters doFiltru)
		{
            Session session = (doFiltru as AXNamedFilter)?.DataSpace?.Session as Session;

			var vysledek = base.DejPojmenovaneFiltry(doFiltru);
			bool kalendarFiltr = false;
			bool zakazkoveFiltrovani = false;
			bool jeKniha = false;
			if (doFiltru.Form is Forms.FormKniha f)
            {
                jeKniha = true;
                kalendarFiltr = f.Task?.Caption == "Kalendář";
                // This flag stays false here, so in the user group below only the calendar
                // preselects the logged-in user.
                zakazkoveFiltrovani = false;
            }

            // The casts run only when jeKniha is true, because && short-circuits.
            bool vazbaNaAktivitu = jeKniha && (((Forms.FormData)doFiltru.Form).DataType == typeof(VazbaAktivityNaGUID));
            bool vyfiltrovatAktivity = jeKniha && (vazbaNaAktivitu || (typeof(Aktivita).IsAssignableFrom(((Forms.FormData)doFiltru.Form).DataType)));
			if (vyfiltrovatAktivity)
			{
                // With the Or operation, checking several users shows activities belonging to any
                // of them.
                AXNamedFilter filtrUzivatel = new AXNamedFilter(doFiltru, "podleuzivatele") { Caption = "Uživatelé", FilterOperation = AXFilterOperationEnum.Or, ImageName = "Employee", IsQuickAccess = true, CanBeSerialized = true };
				// Only active users are listed, ordered by name; each becomes one entry.
				var uzivatele = session.Query<Uzivatel>().Where(x => x.Aktivni).OrderBy(x => x.Name).Select(x => new {oid = x.Oid, jmeno = x.Name});
                foreach (var uzivatel in uzivatele)
                {
					// On link rows the user collection is reached through the linked activity.
					// ContainsOperator matches when any element of the collection has the given
					// Uzivatel.Oid.
					CriteriaOperator filtr = new ContainsOperator(vazbaNaAktivitu ? "Aktivita.Uzivatele" : "Uzivatele", new BinaryOperator("Uzivatel.Oid", uzivatel.oid));
					// In the calendar, each user entry also requires ZobrazovatVKalendari, so
					// hidden activities drop out even for a checked user.
					if (kalendarFiltr)
						filtr = filtr & new BinaryOperator("ZobrazovatVKalendari", true);
					// The entry key is "uzivatel" plus the Oid, e.g. "uzivatel12". It starts
					// checked only for the logged-in user in the calendar view, and the Oid is
					// kept in Tag.
					filtrUzivatel.Add("uzivatel" + uzivatel.oid.ToString(), filtr, (kalendarFiltr || zakazkoveFiltrovani) && (uzivatel.oid == Uzivatel.OidPrihlasenehoUzivatele), uzivatel.jmeno).Tag = uzivatel.oid;
				}
				vysledek.Add(filtrUzivatel);


                if (kalendarFiltr)
                {
                    AXNamedFilter filtrKategorie = new AXNamedFilter(doFiltru,
                        "podlekat") {Caption ="Kategorie", FilterOperation = AXFilterOperationEnum.Or, ImageName = "Colors", IsQuickAccess = true, CanBeSerialized = false};
                    var kategorie = session.Query<KategorieAktivity>()
                        .Select(x => new { oid = x.Oid, jmeno = x.Nazev });
                    foreach (var kategorie1 in kategorie)
                    {
                        filtrKategorie.Add("kategorie" + kategorie1.oid.ToString(), new BinaryOperator("Kategorie.Oid", kategorie1.oid), false,
                            kategorie1.jmeno);
                    }
					vysledek.Add(filtrKategorie);

                    AXNamedFilter filtrTypu = new AXNamedFilter(doFiltru,
                        "podletypu") {Caption ="Typy", FilterOperation = AXFilterOperationEnum.Or, ImageName = "Cards", IsQuickAccess = true, CanBeSerialized = false};
					// Each call adds one unchecked entry for the given activity type, provided the
					// data space has metadata for it.
					FiltrZaTyp<Udalost>(filtrTypu, false, doFiltru.Form.DataSpace);
                    FiltrZaTyp<Schuzka>(filtrTypu, false, doFiltru.Form.DataSpace);
                    FiltrZaTyp<TelefonniHovor>(filtrTypu, false, doFiltru.Form.DataSpace);
                    FiltrZaTyp<EmailovaZprava>(filtrTypu, false, doFiltru.Form.DataSpace);
                    FiltrZaTyp<Poznamka>(filtrTypu, false, doFiltru.Form.DataSpace);
                    FiltrZaTyp<Ukol>(filtrTypu, false, doFiltru.Form.DataSpace);
                    vysledek.Add(filtrTypu);

                    {
                        AXNamedFilter filtrPriorita = new AXNamedFilter(doFiltru,
                            "podlepriority")
                        {Caption ="Priorita", FilterOperation = AXFilterOperationEnum.Or, ImageName = "High", IsQuickAccess = true, CanBeSerialized = false};
						// Three unchecked entries, each matching Priorita equal to one enum value,
						// with the enum name as caption.
						filtrPriorita.Add("podletypu" + Aktivita.PrioritaEnum.Vysoká.ToString(), new BinaryOperator("Priorita", Aktivita.PrioritaEnum.Vysoká), false, Aktivita.PrioritaEnum.Vysoká.ToString());
                        filtrPriorita.Add("priorita" + Aktivita.PrioritaEnum.Normální.ToString(), new BinaryOperator("Priorita", Aktivita.PrioritaEnum.Normální), false, Aktivita.PrioritaEnum.Normální.ToString());
                        filtrPriorita.Add("priorita" + Aktivita.PrioritaEnum.Nizká.ToString(), new BinaryOperator("Priorita", Aktivita.PrioritaEnum.Nizká), false, Aktivita.PrioritaEnum.Nizká.ToString());
						vysledek.Add(filtrPriorita);
                    }
                }


			}
            return vysledek;
        }

		/// <summary>
		/// Adds an entry keyed "podletypu" plus the DataInfo key of T, matching rows whose
		/// DataInfo.Oid equals that key. The caption is the type's local name passed through
		/// Cestina.VysklonujPodstaneJmeno with KdoCo and Jednotne, then capitalised. Nothing is
		/// added when the space is null or has no metadata for T.
		/// </summary>
		public void FiltrZaTyp<T>(AXNamedFilter doFiltru, bool active, AXSpace space)
		{
            int oId = SupervisorKlasikCore.DejKlicDataInfa(typeof(T));
			if (space != null)
			{
				var metaUdalosti = space.GetIAXObjectMetaData(typeof(T));
				if (metaUdalosti != null)
				{
					doFiltru.Add("podletypu" + oId.ToString(), new BinaryOperator("DataInfo.Oid", oId), active, Cestina.VysklonujPodstaneJmeno(metaUdalosti.DataType.GetLocalName(), Cestina.PadovaOtazkaEnum.KdoCo, Cestina.CisloEnum.Jednotne).ToFirstUpper());
				}
			}
        }

        /// <summary>
        /// The creation action carries this behaviour's DataType and the Zalozeni state.
        /// </summary>
        public override Akce DejAkciZalozeniDat()
        {
            return new AkceZalozeniAktivity() { TypDat = DataType, VeStavu = TypPraceSDatyEnum.Zalozeni };
        }

		/// <summary>
		/// The query is deferred and runs on enumeration, so the objects belong to the given
		/// session and are saved through it. An empty key list yields no activities.
		/// </summary>
		public IEnumerable<Aktivita> DejAktivityZKlicu(IEnumerable<int> klice, Session session)
		{
			return session.Query<Aktivita>().Where(x => klice.Contains(x.Oid));

        }

        /// <summary>
        /// Walks the selected rows, taking the key of direct activities and Aktivita.Oid of link
        /// rows, skipping 0 and duplicates. jeArchiv is the archive state shared by all rows, or
        /// null if they differ or none reports one; rows true, true give true, while true, false
        /// give null. pravoEditace is true only when the logged-in user has an edit-right
        /// UzivatelAktivity for every collected activity, which includes an empty selection (0 ==
        /// 0).
        /// </summary>
        public IEnumerable<int> DejAktivityZPrvku(AXColumnsView tabulka, out bool pravoEditace, out bool? jeArchiv, out bool obsahujeUkol)
        {
            List<int> aktivity = new List<int>();
            pravoEditace = true;
            jeArchiv = null;
            bool pridavat = false;
            obsahujeUkol = false;
			int ukolOid = SupervisorKlasikCore.DejKlicDataInfa(typeof(Ukol));
			foreach (IAXDataDescription i in tabulka.SelectedDataObjects)
            {
				bool? archivni = null;
				if (typeof(Aktivita).IsAssignableFrom(i.DataType))
				{
					int oid = (int)i.Key;

					archivni = i.GetValue<bool>("Archiv");

					// This is an exact type comparison, matching the DataInfo comparison used for
					// link rows below.
					if (!obsahujeUkol && i.DataType == typeof(Ukol))
						obsahujeUkol = true;

					if ((oid != 0) && (!aktivity.Contains(oid)))
						aktivity.Add(oid);
                }
				if (typeof(VazbaAktivityNaGUID) == i.DataType) // jde o vazbu na aktivitu
                {
					int aOid = i.GetValue<int>("Aktivita.Oid");

					archivni = i.GetValue<bool>("Aktivita.Archiv");

					if(!obsahujeUkol && i.GetValue<int>("Aktivita.DataInfo.Oid") == ukolOid)
						obsahujeUkol = true;

					if ((aOid != 0) && (!aktivity.Contains(aOid)))
						aktivity.Add(aOid);
                }
				// pridavat records whether the first archive value has been taken. After a
				// mismatch, jeArchiv stays null, because null never equals a later true or false.
				if (archivni.HasValue)
                {
                    if (!pridavat)
                    {
						jeArchiv = archivni;
                        pridavat = true;
                    }
                    else
                    {
                        if (jeArchiv != archivni)
                            jeArchiv = null;
                    }
                }
            }
            var dsouciAktivity = tabulka.DataSpace.Query<UzivatelAktivity>().Where(x => aktivity.Contains(x.Aktivita.Oid) && x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele && x.PravoEditace).Select(x => x.Aktivita.Oid).ToList(); 
            // The collected list already has no duplicates, so comparing the intersection count
            // with its count means every activity has an edit right.
            pravoEditace = aktivity.Intersect(dsouciAktivity).Count() == aktivity.Count;
            return aktivity;
        }

		/// <summary>
		/// Adds actions only for column views in Exclusive mode or on read-only forms, and only
		/// when the selection holds activities. Create-order and priority items are always offered.
		/// Archive appears only when the selection shares one archive state. Category and type
		/// change require the edit right, and type change is hidden when any Ukol is selected.
		/// Every button's Tag holds the key list captured at build time.
		/// </summary>
		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
			var menu = base.DejMenuAkci(proPrvek);
			bool readonlyForm = proPrvek.Form.ReadOnly; 
			if (proPrvek is AXColumnsView tabulka && ((tabulka.ViewerMode == AXViewerControl.ViewerModeEnum.Exclusive) || readonlyForm))
			{

				var aktivity = DejAktivityZPrvku(tabulka, out bool pravoEditace, out bool? jeArchiv, out bool obsahujeUkol);
				if (aktivity.Any())
				{
					menu.Add(new AXMenuButton(tabulka.Form)
					{
						Enabled = true,
						Caption = "Vytvořit zakázku",
						ImageName = "Project",
						BeginGroup = true,
						ShowMode = AXMenuItem.MenuShowModeEnum.QuickPreview,
						Tag = aktivity
                    }.Then(x => x.Clicked += Zakazka_Clicked));
					// The caption names the opposite of the shared state. Archiv_Clicked flips
					// each activity on its own, which matches the caption because all of them
					// share that state.
					if (jeArchiv.HasValue)
					{
						menu.Add(new AXMenuButton(tabulka.Form)
						{
							Enabled = true,
							Caption = jeArchiv.Value ? "Vyřadit z archivu" : "Odložit do archivu",
							ImageName = jeArchiv.Value ? "Archive" : "Archive",
							Tag = aktivity,
							BeginGroup = true
						}.Then(x => x.Clicked += Archiv_Clicked));
					}
					var menuPriorita = new AXMenu(tabulka.Form)
					{
						Caption = "Priorita", Enabled = true, ShowMode = AXMenuItem.MenuShowModeEnum.QuickPreview
					};
					menu.Add(menuPriorita);
					menuPriorita.Items.Add(new AXMenuButton(tabulka.Form)
					{
						Caption = "Vysoká", Enabled = true, ImageName = "High",
						Tag = new Tuple<IEnumerable<int>, Aktivita.PrioritaEnum>(aktivity,
							Aktivita.PrioritaEnum.Vysoká)
					}.Then(x => x.Clicked += priorita_Clicked));
					menuPriorita.Items.Add(new AXMenuButton(tabulka.Form)
					{
						Caption = "Normální", Enabled = true,
						Tag = new Tuple<IEnumerable<int>, Aktivita.PrioritaEnum>(aktivity,
							Aktivita.PrioritaEnum.Normální)
					}.Then(x => x.Clicked += priorita_Clicked));
					menuPriorita.Items.Add(new AXMenuButton(tabulka.Form)
					{
						Caption = "Nízká", Enabled = true, ImageName = "Low",
						Tag = new Tuple<IEnumerable<int>, Aktivita.PrioritaEnum>(aktivity,
							Aktivita.PrioritaEnum.Nizká)
					}.Then(x => x.Clicked += priorita_Clicked));
					if (pravoEditace)
					{
						var menuKategorie = new AXMenu(tabulka.Form)
						{
							Caption = "Kategorie", Enabled = true, ShowMode = AXMenuItem.MenuShowModeEnum.QuickPreview
						};
						menu.Add(menuKategorie);
						// Reading KategorieDict here fills the static cache on the first menu that
						// reaches this point.
						foreach (var data in KategorieDict)
						{
							menuKategorie.Items.Add(new AXMenuButton(tabulka.Form)
							{
								Caption = data.Value.Item1, Enabled = true, SmallImage = data.Value.Item2,
								Tag = new Tuple<IEnumerable<int>, int>(aktivity, data.Key)
                            }.Then(x => x.Clicked += pridejkategoriiclick));
						}
						if (!obsahujeUkol)
						{
							// hromadna editace
							var menuTyp = new AXMenu(tabulka.Form)
							{
								Caption = "Změn typ aktivity na", Enabled = true,
								ShowMode = AXMenuItem.MenuShowModeEnum.QuickPreview
							};
							menu.Add(menuTyp);
							// Offers the types that the Aktivita behaviour reports as creatable
							// for this table, except Ukol, each captioned in the KohoCo case.
							foreach (var dt in ChovaniAplikace.DejChovaniDatVAplikaci(typeof(Aktivita))
								         .DejTypyDatZalozitelnych(tabulka))
							{
								if (dt != typeof(Ukol))
								{
									var meta = tabulka.Form.DataSpace.GetIAXObjectMetaData(dt);
									if (meta != null)
									{
										menuTyp.Items.Add(new AXMenuButton(tabulka.Form)
										{
											Caption = Cestina.VysklonujPodstaneJmeno(meta.DataType.GetLocalName(),
												Cestina.PadovaOtazkaEnum.KohoCo, Cestina.CisloEnum.Jednotne),
											Enabled = true,
											Tag = new Tuple<IEnumerable<int>, Type>(aktivity, dt),
											SmallImage = meta.GetImage(null)
										}.Then(x => x.Clicked += zmentyp_Clicked));
									}
								}
							}
						}
					}
				}
			}
			return menu;
		}

		/// <summary>
		/// After confirmation, creates an ObchodniZakazka from the default series of the current
		/// accounting year and links every tagged activity to it. It then saves, reloads read-only
		/// forms and offers to open the new order. Nothing happens when no default series exists or
		/// Poridit returns no ObchodniZakazka.
		/// </summary>
		void Zakazka_Clicked(object sender, EventArgs e)
		{
			if (sender is AXMenuItem button)
			{
				if (SupervisorCore.ShowDialogMessage("Přejete si vytvořit zakázku z aktivity?", "Dotaz", AXDialogButtons.Yes | AXDialogButtons.No) == AXDialogResultEnum.Yes)
				{
					using (var space = new DatovyProstor<ObchodniZakazka>())
					{
						var rada = RadaDokladu.DejVychoziRadu(typeof(ObchodniZakazka),
							UcetniRok.DejAktualniRok((Session)space), TypPraceSDatyEnum.Zalozeni, (Session)space);
						if (rada != null)
						{
							if (BlokovaneCisloDokladu.Poridit(rada, null) is ObchodniZakazka zakazka)
							{
								foreach (var aktivita in DejAktivityZKlicu((IEnumerable<int>) button.Tag, space))
								{
									aktivita.PridejVazbuNaObjekt(zakazka);
									// Each iteration overwrites the name, so with several
									// activities the order keeps the name of the last one
									// enumerated.
									zakazka.Nazev = aktivita.Nazev;
								}

								// A failed save is reported, and the reload and open prompt below
								// still run.
								if (!space.Save(true))
									SupervisorCore.ShowException(space.Exception);

								if (button.Form.ReadOnly)
									button.Form.ReloadData(false);
								if (SupervisorCore.ShowDialogMessage("Přejete si otevřít nově vytvřenou zakázku?",
									    "Dotaz", AXDialogButtons.Yes | AXDialogButtons.No) == AXDialogResultEnum.Yes)
								{
									// The order is opened for editing by its Oid.
									ChovaniAplikace.OpravData(typeof(ObchodniZakazka), new object[] {zakazka.Oid});
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Flips Archiv on each tagged activity, saves in a new data space and always reloads the
		/// form.
		/// </summary>
		void Archiv_Clicked(object sender, EventArgs e)
		{
			if (sender is AXMenuItem button)
			{
				using (var space = new DatovyProstor<Aktivita>())
				{
					foreach (var aktivita in DejAktivityZKlicu((IEnumerable<int>) button.Tag, space))
						aktivita.Archiv = !aktivita.Archiv;
					if (!space.Save(true))
						SupervisorCore.ShowException(space.Exception);
					button.Form.ReloadData(false);
				}
			}
        }

		public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
		{
			if (jakoClen == "Uzivatel")
			{
				// Limits the user lookup to users whose AktivniCRM is true or, when it is null,
				// whose role has AktivniCRM set.
				info.Criteria = CriteriaOperator.Parse("AktivniCRM==true or (AktivniCRM==null and Role.AktivniCRM)");
            }
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

        public override AXLookupInfoBase DefinujInfoHledacku(IAXInteractive proPrvek, string jakoClen, IAXDataDescription data)
        {
            // The Uzivatele collection of an activity gets a checkbox lookup over Uzivatel through
            // UzivatelAktivity, filtered by the same criterion through CustomCriteria. The Objekt
            // member gets a GUID lookup.
            if (jakoClen == "Uzivatele" && data is Aktivita)
            {
				var info = new ZaskrtavaciHledacekInfo<Uzivatel,UzivatelAktivity>(proPrvek,null);
				info.CustomCriteria += Info_CustomCriteria;
				return info;
            }
			else if (jakoClen == "Objekt") 
			{ 
				return new AXGUIDLookUpInfo(proPrvek);

			}
			return base.DefinujInfoHledacku(proPrvek, jakoClen, data);
        }

		private void Info_CustomCriteria(object sender, CustomCriteriaEventArgs e)
		{
			e.Criteria = CriteriaOperator.Parse("AktivniCRM==true or (AktivniCRM==null and Role.AktivniCRM)");
        }

        /// <summary>
        /// Sets the tagged priority on every tagged activity, saves and reloads the form. The query
        /// on the next lines is deferred, so it runs only inside the null check.
        /// </summary>
        void priorita_Clicked(object sender, EventArgs e)
        {
            using (var uow = new DatovyProstor())
            {
                AXMenuItem b = (AXMenuItem)sender;
                Tuple<IEnumerable<int>, Aktivita.PrioritaEnum> tag = b.Tag as Tuple<IEnumerable<int>, Aktivita.PrioritaEnum>;
				var aktivity = DejAktivityZKlicu(tag.Item1, uow);
				if (tag.Item1 != null)
				{
					foreach (var aktivita in aktivity)
					{
						aktivita.Priorita = tag.Item2;
					}

					if (!uow.Save(true))
					{
						SupervisorCore.ShowException(uow.Exception);
					}

					b.Form.ReloadData(false);
				}
            }
        }

        /// <summary>
        /// Replaces each tagged activity with a new instance of the chosen type in the same unit of
        /// work. The copy takes the fields, the GUID record, and all object and user links, and the
        /// old activity is deleted. Validations are switched off for this whole save.
        /// </summary>
        void zmentyp_Clicked(object sender, EventArgs e)
        {
            using (var uow = new DatovyProstor())
            {
                AXMenuItem b = (AXMenuItem)sender;
                var tag = b.Tag as Tuple<IEnumerable<int>, Type>;
                if (tag != null)
                {
					var aktivity = DejAktivityZKlicu(tag.Item1, uow);
					var typ = tag.Item2;
					uow.PerformValidations = false;
					foreach (var aktivita in aktivity)
					{
						Aktivita vedlej = Activator.CreateInstance(typ, uow) as Aktivita;
						if (aktivita != null && vedlej != null)
						{
							// Removes whatever users the new instance already holds, so only the
							// links moved below remain.
							vedlej.Session.Delete(vedlej.Uzivatele);
							vedlej.Nazev = aktivita.Nazev;
							vedlej.Telo = aktivita.Telo;
							vedlej.Datum = aktivita.Datum;
							vedlej.DatumOd = aktivita.DatumOd;
							vedlej.DatumDo = aktivita.DatumDo;
							vedlej.Priorita = aktivita.Priorita;
							vedlej.Celodenni = aktivita.Celodenni;
							vedlej.Kategorie = aktivita.Kategorie;
							// The new instance's own GUID record is deleted and the old one
							// adopted, so references through the global identifier still resolve,
							// now stamped with the new type's DataInfo.
							vedlej.GUID.Delete();
							vedlej.GUID = aktivita.GUID;
							vedlej.GUID.DataInfo = SupervisorKlasikCore.DejDataInfo(typ, vedlej.Session);
							// Clearing the old reference leaves the GUID record owned only by the
							// new activity before the old one is deleted.
							aktivita.GUID = null;
							// Each reassignment of Aktivita takes the link out of the old
							// collection, which ends the loop. A foreach would change the
							// collection while enumerating it.
							while (aktivita.Objekty.Any())
							{
								aktivita.Objekty.First().Aktivita = vedlej;
                            }
							while (aktivita.Uzivatele.Any())
							{
								aktivita.Uzivatele.First().Aktivita = vedlej;
							}
                            
                            vedlej.Uzivatel = aktivita.Uzivatel;
                            vedlej.PotlacitZaznamPosledniZmeny = true;
							aktivita.Delete();
							// The new object is placed in the group saved before the deleted one,
							// since the GUID and links now point at it.
							vedlej.SavingGroupOrder = SavingGroupOrderEnum.Before;
							aktivita.SavingGroupOrder = SavingGroupOrderEnum.After;
						}
					}

					if (!uow.Save(true))
					{
						SupervisorCore.ShowException(uow.Exception);
					}

					b.Form.ReloadData(false);
				}
            }
        }

		/// <summary>
		/// Sets the tagged category on every tagged activity, loading it by key in the activity's
		/// own session so the reference belongs to that unit of work. An unknown key loads null,
		/// which clears the category.
		/// </summary>
		void pridejkategoriiclick(object sender, EventArgs e)
		{
			using (var uow = new DatovyProstor())
            {
                AXMenuItem b = (AXMenuItem)sender;
                Tuple<IEnumerable<int>, int> tag = b.Tag as Tuple<IEnumerable<int>, int>;
				var aktivity = DejAktivityZKlicu(tag.Item1, uow);
				if (tag.Item1 != null)
				{
					foreach (var aktivita in aktivity)
					{
						aktivita.Kategorie = aktivita.Session.GetObjectByKey<KategorieAktivity>(tag.Item2);
					}

					if (!uow.Save(true))
					{
						SupervisorCore.ShowException(uow.Exception);
					}

					b.Form.ReloadData(false);
				}
            }
        }

        /// <summary>
        /// Lazily loads all categories once in a short-lived session, pairing each name with a
        /// swatch image built from its colour.
        /// </summary>
        static Dictionary<int, Tuple<string, Image>> KategorieDict
		{
            get
			{
                if (_KategorieDict == null)
				{
                    _KategorieDict = new Dictionary<int, Tuple<string, Image>>();
					using (var session = SupervisorCore.GetSession())
					{
                        foreach (var k in session.Query<KategorieAktivity>())
                            _KategorieDict.Add(k.Oid, new Tuple<string, Image>(k.Nazev, Supervisor.SmallImages.GetColorImage(k.Barva.ToColor(), 255)));

					}
				}

                return _KategorieDict;
			}
		}

		/// <summary>
		/// Returns true for every source type and interaction.
		/// </summary>
		public override bool DefinujeVazbu(Type zDatTypu, AXInteraction vInterakci)
		{
			return true;
		}

		/// <summary>
		/// For a newly created activity opened from another record, adds an initial link and stops
		/// at the first match. The matches, in order, are a person link focused in the creating
		/// view, a person link in zDat, a Subjekt with a default link, and a non-activity record
		/// whose GUID record exists. Only when none of these applies do the order and document
		/// steps below run.
		/// </summary>
		public override void PoNacteniDat(DatovyObjekt data, AXForm doFormu, IAXDataDescription zDat, AXForm veFormu, AXInteraction vInterakci)
		{
			base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);
			if ((data is Aktivita) && (data.IsNew))
			{
				Aktivita pomAktivita = (Aktivita) data;
				if (zDat != null)
				{
                    if (vInterakci.Creator is IAXFocusedDataProvider)
                    {
                        var creatorProvider = (IAXFocusedDataProvider)vInterakci.Creator;
                        if (creatorProvider.FocusedDataObject != null && creatorProvider.FocusedDataObject.DataType == typeof(VazbaOsoby))
						{
							// The creator's focused person link takes precedence over zDat.
							pomAktivita.Objekty.Add(new VazbaAktivityNaGUID(pomAktivita.Session) { Subjekt = pomAktivita.Session.GetObjectByKey<VazbaOsoby>(creatorProvider.FocusedDataObject.Key) });
                            return;
                        }
                    }

					if (zDat.DataType == typeof(VazbaOsoby))
                    {
						pomAktivita.Objekty.Add(new VazbaAktivityNaGUID(pomAktivita.Session) { Subjekt = pomAktivita.Session.GetObjectByKey<VazbaOsoby>(zDat.Key) });
						return;

                    }
                    else if (typeof(Subjekt).IsAssignableFrom(zDat.DataType))
                    {
						Subjekt sto = pomAktivita.Session.GetObjectByKey<Subjekt>(zDat.Key);
						if (sto != null && sto.VychoziVazba != null)
                        {
							pomAktivita.Objekty.Add(new VazbaAktivityNaGUID(pomAktivita.Session) { Subjekt = sto.VychoziVazba });
                            return;
                        }
                    }
                    else if (!typeof(Aktivita).IsAssignableFrom(zDat.DataType))
                    {
                        // Records without a global key, or whose GUID record is not found, fall
                        // through to the order and document checks.
                        if (zDat.GlobalKey.HasValue)
                        {
							AXGUID glo = pomAktivita.Session.GetObjectByKey<AXGUID>(zDat.GlobalKey.Value);
							if (glo != null)
                            {
								pomAktivita.Objekty.Add(new VazbaAktivityNaGUID(pomAktivita.Session) { Objekt = glo });
                                return;
                            }
                        }
                    }

                    Zakazka zakazka = zDat as Zakazka;
                    if (zakazka != null)
                    {
                        // The order is re-fetched into the activity's session, and the location is
                        // taken from its site address when one is set.
                        pomAktivita.Zakazka = zakazka.GetDataObject(pomAktivita.Session) as Zakazka;
						pomAktivita.Umisteni = zakazka.ProvozovnaAdresa?.ThisString;
                    }

                    if (typeof(Doklad).IsAssignableFrom(zDat.DataType))
					{
						// Documents are linked through the GUID record named by their GUID.GUID
						// value; no link is added when that record is not found.
						AXGUID glo = pomAktivita.Session.GetObjectByKey<AXGUID>(zDat.GetValue<Guid>("GUID.GUID", default(Guid), true));
						if (glo != null)
						{
							pomAktivita.Objekty.Add(new VazbaAktivityNaGUID(pomAktivita.Session) { Objekt = glo });
						}
					}
				}
			}
		}
	}
}
