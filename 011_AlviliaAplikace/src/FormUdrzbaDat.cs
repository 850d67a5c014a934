/*
 * Purges stock, accounting and series data up to and including an accounting year picked in a
 * lookup, then keeps each stock item's remaining balance as a new opening receipt. Init builds the
 * year lookup and a delete button. The button's handler runs the stock purge, then the
 * invoice-line cleanup, then the series cleanup, and each step runs only if the one before
 * returned true. Error texts collect in a shared protocol string that is shown at the end. Each
 * step opens its own session and transaction, and any exception rolls back that step. A small task
 * class at the end opens the user list.
 */
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;

using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;

using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Core;
using Torravio.Framework.Application;
using Alvilia.Komunikace;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
	public class FormUdrzbaDat : FormKlasik
	{
		/// <summary>
		/// Holds the chosen UcetniRok; each delete method reads its Data and returns false without
		/// touching anything when no year is selected.
		/// </summary>
		AXLookUpControl hledacekRok;
		AXButtonDataField ButtonVymaz;

        public FormUdrzbaDat(Torravio.Framework.AXFormTask task = null) : base(task)
		{
		}

		protected override void Init()
		{
			base.Init();
			this.hledacekRok = new AXLookUpControl(this, "hledacekRok");
			// The lookup offers UcetniRok objects, using class info from the form's DataSpace
			// session.
			this.hledacekRok.LookupClassinfo=this.DataSpace.Session.GetClassInfo(typeof(UcetniRok));
			this.hledacekRok.Caption = "Vymazat po rok VČETNĚ";
			var r = this.DatovyProstor.Query<UcetniRok>().OrderByDescending(x => x.DatumDo);
			int i = 0;
			foreach (UcetniRok ee in r)
			{
				i++; if (i == 2) break;
			}
			this.hledacekRok.AlwaysEditable=true;
			this.hledacekRok.Enabled=true;
			this.Add(this.hledacekRok);
			// The button has no data field behind it; only its Clicked event is used.
			this.ButtonVymaz = new AXButtonDataField(this, null);
			this.ButtonVymaz.Name = "ButtonVymaz";
			this.ButtonVymaz.Caption = "Vymazat";
			this.Add(this.ButtonVymaz);
			this.ButtonVymaz.Clicked += ButtonVymaz_Clicked;
		}

		/// <summary>
		/// Runs stock, then accounting, then series, and each later step runs only after a true
		/// result. VymazSerie's result is ignored. Only VymazSklad writes error texts into p, so
		/// the final message can be empty while per-step results appear in their own dialogs.
		/// </summary>
		void ButtonVymaz_Clicked(object sender, EventArgs e)
		{
			var p = "";
			var ok = true;
			 ok= VymazSklad(ref p);
			if (ok) ok = VymazUcto(ref p);
			if (ok) VymazSerie(ref p);
			
			SupervisorCore.ShowDialogMessage(p);
		}

        /// <summary>
        /// Returns true only after a commit. A missing year, a missing series or movement kind, or
        /// any exception all leave it false.
        /// </summary>
        public bool VymazSklad(ref string protokol)
        {
            bool ok = false;
            UcetniRok rok1 = this.hledacekRok.Data as UcetniRok;
            if (rok1 != null)
            {
                using (Session session = SupervisorCore.GetSession(600))
                {
                    try
                    {
                        if (protokol == null) protokol = "";

                        // Finds the receipt number series coded PS that belongs to the selected
                        // year and to the Prijemka document type.
                        RadaDokladu rada = session.Query<RadaDokladu>().FirstOrDefault(x => x.UcetniRok.Oid == rok1.Oid && x.TypDokladu.Oid == SupervisorKlasikCore.DejKlicDataInfa(typeof(Prijemka)) && x.Rada == "PS");
                        if (rada == null)
                        {
                            if (SupervisorCore.ShowDialogMessage("Nenalazena řada příjemek PS pro rok " + rok1.Kod + Environment.NewLine + "Založit?", "", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
                            {
                                rada = new RadaDokladu(session);
                                rada.UcetniRok = session.GetObjectByKey<UcetniRok>(rok1.Oid);
                                rada.TypDokladu = session.GetObjectByKey<DataInfo>(SupervisorKlasikCore.DejKlicDataInfa(typeof(Prijemka)));
                                rada.Rada = "PS";
                                // Numbers come from the last two digits of the start year: a year
                                // ending in 23 gives CisloOd 2300, CisloDo 2399, and CisloMax
                                // starting at 2300.
                                rada.CisloOd = (rok1.DatumOd.Year % 100) * 100;
                                rada.CisloDo = rada.CisloOd + 99;
                                rada.CisloMax = rada.CisloOd;
                                // Saved before BeginTransaction, so a created series is not part
                                // of the rollback below.
                                rada.Save();
                            }
                        }
                        // Reached both when the user answers No and when a series could not be
                        // found.
                        if (rada == null)
                        {
                            protokol += $"Chyba - Nenalezena řada příjemek pro poč.stav (kód PS){Environment.NewLine}";
                            return false;
                        }
                        // Movement kind 01 is put on every opening balance line created below.
                        DruhPohybuMaterialu dp01 = session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "01").FirstOrDefault();
                        if (dp01 == null)
                        {
                            protokol += $"Chyba - Nenalezena DP pro poč.stav (kód 01){Environment.NewLine}";
                            return false;
                        }
                        session.BeginTransaction();

                        DateTime d1 = DateTime.Now;
                        // The opening receipt is dated on the year's last day and gets its lines
                        // only after the deletes, so those lines are not removed.
                        Prijemka hl1 = Doklad.Poridit<Prijemka>(rada, 0);
                        hl1.Datum = rok1.DatumDo;
                        hl1.Popis = "Počáteční stav po výmazu dat";
                        hl1.Save();

                        SupervisorCore.ShowWaitWindow("Výmaz pohyby zásob - výmaz", null);
                        // Read and materialized with ToList before the SQL deletes, because the
                        // balances must come from the movements that are about to disappear.
                        // Non-stock movements are excluded. Each quantity and cost is weighted by
                        // Strana's numeric value, and only groups whose net quantity is not zero
                        // are kept.
                        var pp1 =
                        (from p in session.Query<PohybProduktu>()
                        where p.Doklad.Datum <= rok1.DatumDo && !p.NeskladovyPohyb
                        group p by new { p.Sklad, p.Produkt, p.Serie, p.Lokace } into g
                        where g.Sum(y => Convert.ToDouble(y.Strana) * y.Mnozstvi) != 0
                        select new { g.Key.Sklad, g.Key.Produkt, g.Key.Serie, g.Key.Lokace, zustMN = g.Sum(y => Convert.ToDouble(y.Strana) * y.Mnozstvi), zustKc = g.Sum(x => Convert.ToDecimal(x.Strana) * x.CastkaNaklad) }).ToList();
                        
                        
                        int tecka = 0;

                        // References are cleared in both directions between requests and
                        // movements, and link rows go next. Only then are movements, requests,
                        // inventory lines and inventory headers deleted, so no remaining row
                        // points at a deleted one.
                        string s1 = String.Format("update PozadavekNaProdukt set DodanoRadek = null from PozadavekNaProdukt where PozadavekNaProdukt.DodanoRadek in (select PohybProduktu.oid from PohybProduktu join doklad on Doklad.Oid = PohybProduktu.Doklad where Doklad.Datum <= '{0:yyyy-MM-dd}' ) ", rok1.DatumDo.Date);
                        session.ExecuteNonQuery(s1);

                        s1 = String.Format("update PohybProduktu set Pozadavek = null from PohybProduktu where Pozadavek in (select PozadavekNaProdukt.oid from PozadavekNaProdukt join doklad on Doklad.Oid = PozadavekNaProdukt.Doklad where Doklad.Datum <= '{0:yyyy-MM-dd}' )", rok1.DatumDo.Date);
                        session.ExecuteNonQuery(s1);

                        s1 = String.Format("delete VazbaRadkuPrevodky from VazbaRadkuPrevodky where Vydej in (select PohybProduktu.oid from PohybProduktu join doklad on Doklad.Oid = PohybProduktu.Doklad where Doklad.Datum <= '{0:yyyy-MM-dd}' ) ", rok1.DatumDo.Date);
                        session.ExecuteNonQuery(s1);
                        s1 = String.Format("delete VazbaRadkuPrevodky from VazbaRadkuPrevodky where Prijem in (select PohybProduktu.oid from PohybProduktu join doklad on Doklad.Oid = PohybProduktu.Doklad where Doklad.Datum <= '{0:yyyy-MM-dd}' )", rok1.DatumDo.Date);
                        session.ExecuteNonQuery(s1);
                        s1 = String.Format("delete PohybProduktu from PohybProduktu join doklad on Doklad.Oid = PohybProduktu.Doklad where Doklad.Datum <= '{0:yyyy-MM-dd}'", rok1.DatumDo.Date);
                        session.ExecuteNonQuery(s1);
                        s1 = String.Format("delete PozadavekNaProdukt from PozadavekNaProdukt join doklad on Doklad.Oid = PozadavekNaProdukt.Doklad where Doklad.Datum <= '{0:yyyy-MM-dd}'", rok1.DatumDo.Date);
                        session.ExecuteNonQuery(s1);
                        s1 = String.Format("delete RadekInventuryZasob from RadekInventuryZasob join doklad on Doklad.Oid = RadekInventuryZasob.Inventura where Doklad.Datum <= '{0:yyyy-MM-dd}'", rok1.DatumDo.Date);
                        session.ExecuteNonQuery(s1);
                        // Inventory headers are matched to documents by their own Oid, so they
                        // share the key of their Doklad row.
                        s1 = String.Format("delete InventuraZasob from InventuraZasob join doklad on Doklad.Oid = InventuraZasob.oid where Doklad.Datum <= '{0:yyyy-MM-dd}'", rok1.DatumDo.Date);
                        session.ExecuteNonQuery(s1);

                        tecka = 0;
                        int pp2 = pp1.Count();
                        foreach (var pp3 in pp1)
                        {
                            // Quantity is rounded to four decimals and cost to whole units. A
                            // group with 0.00002 units and 0.3 in cost rounds to zero on both and
                            // gets no line.
                            double zustM = AXMath.Round(pp3.zustMN, 4);
                            decimal zustKc = AXMath.Round(pp3.zustKc, 0);
                            if (zustM != 0 || zustKc != 0)
                            {
                                PohybProduktu pp4 = new PohybProduktu(session);
                                pp4.Doklad = hl1;
                                pp4.DP = dp01;
                                pp4.Strana = DruhPrijemVydejEnum.Příjem;
                                pp4.Sklad = pp3.Sklad;
                                pp4.Produkt = pp3.Produkt;
                                pp4.Serie = pp3.Serie;
                                pp4.Lokace = pp3.Lokace;
                                pp4.Mnozstvi = zustM;
                                pp4.CastkaNaklad = zustKc;
                                // Unit cost uses the unrounded totals, for example 1200 over 4
                                // units gives 300. The guard on the rounded quantity also keeps
                                // the divisor nonzero.
                                if (pp4.Mnozstvi != 0)
                                    pp4.CenaNaklad = AXMath.Round(pp3.zustKc / Convert.ToDecimal(pp3.zustMN), 0);
                                pp4.Save();

                                if (tecka % 100 == 0)
                                {
                                    tecka++;
                                }
                            }
                        }

                        SupervisorCore.ShowWaitWindow("Výmaz pohybu zásob - Uložení změn", null);
                        // If anything above throws, the catch shows the message and the rollback
                        // below undoes the deletes and the new lines, while ok stays false.
                        session.CommitTransaction();

                        ok = true;
                        DateTime d2 = DateTime.Now;
                        SupervisorCore.ShowDialogMessage(String.Format("Sklad OK {0:t} {1:t}", d1, d2));
                    }
                    catch (Exception exc)
                    {
                        SupervisorCore.ShowDialogMessage(exc.Message);
                    }
                    if (session.InTransaction)
                        session.RollbackTransaction();
                }
                SupervisorCore.HideWaitForm();

            }
            return ok;
        
        }
		/// <summary>
		/// Clears the series on issued invoice lines up to the year's end, so those series are no
		/// longer referenced when VymazSerie runs.
		/// </summary>
		public bool VymazUcto (ref string protokol)
		{
			bool ok = false;
			UcetniRok rok1 = this.hledacekRok.Data as UcetniRok;
			if (rok1 != null)
			{
				using (Session session = SupervisorCore.GetSession())
				{
					try
					{
						session.BeginTransaction();
                        if (protokol == null) protokol = "";

					    DateTime d1 = DateTime.Now;
					    string s1 = "";

                        SupervisorCore.ShowWaitWindow("Výmaz účta - Příprava dat", null);
					    s1 = $"update RadekFakturyVystavene set Serie=null from RadekFakturyVystavene join doklad on Doklad.Oid = RadekFakturyVystavene.Faktura where Doklad.Datum <= '{rok1.DatumDo.Date:yyyy-MM-dd}'";
						session.ExecuteNonQuery(s1);

                        SupervisorCore.ShowWaitWindow("Výmaz účta - Uložení změn", null);
                        session.CommitTransaction();

					    ok = true;
                    
					    DateTime d2 = DateTime.Now;
					    SupervisorCore.ShowDialogMessage(String.Format("Ucto OK {0:t} {1:t}",d1,d2));

					}
					catch (Exception exc)
					{
						SupervisorCore.ShowDialogMessage(exc.Message);
					}
					if (session.InTransaction)
						session.RollbackTransaction();

                }
                SupervisorCore.HideWaitForm();
			}
			return ok;

		}
		/// <summary>
		/// Not limited by year: it deletes every series that no movement (as Serie or NaSerii),
		/// inventory line, request or invoice line still references. It therefore relies on the two
		/// earlier steps having removed those references.
		/// </summary>
		public bool VymazSerie(ref string protokol)
		{
            bool ok = false;
			UcetniRok rok1 = this.hledacekRok.Data as UcetniRok;
			if (rok1 != null)
			{
				using (Session session = SupervisorCore.GetSession())
				{
					try
					{
						session.BeginTransaction();
                        if (protokol == null) protokol = "";
					    DateTime d1 = DateTime.Now;

                        SupervisorCore.ShowWaitWindow("Výmaz serií - Příprava dat", null);
					    // This table is emptied completely, with no date or year condition.
					    string s1 = $"delete from SkladovaKartaSerieLokace";
					    session.ExecuteNonQuery(s1);
					    // Barcodes are removed for every series that the next delete removes,
					    // across all years.
					    s1 = $"delete carovykodobjektu where Serie is not null and not exists (SELECT* from pohybproduktu where serie= carovykodobjektu.Serie or NaSerii = carovykodobjektu.Serie) and not exists(SELECT * from RadekInventuryZasob where serie = carovykodobjektu.Serie) and not exists(SELECT * from PozadavekNaProdukt where serie = carovykodobjektu.Serie) and not exists(SELECT * from RadekFakturyVystavene where serie = carovykodobjektu.Serie)";
					    session.ExecuteNonQuery(s1);

					    // Uses the same not-exists checks as the barcode delete, and it runs after
					    // it so barcodes are removed before the series they point to.
					    s1 = $"delete Serie where not exists(SELECT * from pohybproduktu where serie = Serie.Oid or NaSerii = Serie.Oid) and not exists(SELECT * from RadekInventuryZasob where serie = Serie.Oid) and not exists(SELECT * from PozadavekNaProdukt where serie = Serie.Oid) and not exists(SELECT * from RadekFakturyVystavene where serie = Serie.Oid)";

					    session.ExecuteNonQuery(s1);
                        SupervisorCore.ShowWaitWindow("Výmaz serii - Uložení změn", null);
                        session.CommitTransaction();

					    ok = true;

					    DateTime d2 = DateTime.Now;
					    SupervisorCore.ShowDialogMessage(String.Format("Serie OK {0:t} {1:t}", d1, d2));
					}
					catch (Exception exc)
					{
						SupervisorCore.ShowDialogMessage(exc.Message);
					}
					if (session.InTransaction)
						session.RollbackTransaction();
				}
				SupervisorCore.HideWaitForm();
			}

			return ok;
		}
	}

	/// <summary>
	/// Opens the user list. Its DefaultTaskRight returns false.
	/// </summary>
	public class UzivatelCollectionFormTask : Uloha
	{
        public UzivatelCollectionFormTask()
		{
			this.Name = "UzivatelCollectionFormTask";
			this.Caption = "Uživatelé";

		}	
		public override bool DefaultTaskRight
		{
			get { return false; }
		}

		protected override object GetFormInternal()
		{
			// A generic catalogue form over Uzivatel, bound to this task.
			return new FormCiselnik<Uzivatel>(this);
		}
	}
}
