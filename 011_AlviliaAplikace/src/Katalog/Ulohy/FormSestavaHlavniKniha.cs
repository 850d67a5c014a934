/*
 * Builds report rows from UcetniZapis entries of one accounting year, in three variants chosen in
 * ComboVarianty: totals per account, totals per account and month, and per-account balances joined
 * to the individual entries. Init registers filter conditions on account, account group and
 * account class, then adds a year lookup and from/to month lookups whose lists CustomCriteria
 * limits to the chosen year. Changing the year re-seeds both months through UpdateMesice, and
 * choosing the monthly variant locks the from-month at month 1. DejData reads the year and month
 * range from the lookups, with fallbacks, and runs the query for ZvolenaVarianta. DejObjektPopisu
 * builds the header text for the same range, and NastavFilter lets a caller preselect one account.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    /// <summary>
    /// Typed to UcetniZapis through FormSestavaTyp2, so the base class supplies DejQuery,
    /// DejCriteria, Podminky and ZvolenaVarianta that DejData combines with the lookups declared
    /// here.
    /// </summary>
    public class FormSestavaHlavniKniha : FormSestavaTyp2<UcetniZapis>
    {
        /// <summary>
        /// Created and added to the form in Init, but nothing in this class reads its value.
        /// </summary>
        AXCheckBoxControl checkbox;
        /// <summary>
        /// Year lookup; its selected UcetniRok drives the month defaults, the month list criteria
        /// and the year filter in DejData.
        /// </summary>
        AXLookUpControl hledacekRok;
        /// <summary>
        /// From-month lookup; DejData reads its Cislo as mesicOd, falling back to 1 when it holds
        /// no UcetniMesic.
        /// </summary>
        AXLookUpControl hledacekMesicOd;
        /// <summary>
        /// To-month lookup; DejData reads its Cislo as mesicDo, falling back to the current
        /// calendar month.
        /// </summary>
        AXLookUpControl hledacekMesicDo;
        /// <summary>
        /// Kept as a field so NastavFilter can later select this condition and fill in its account.
        /// </summary>
        PodminkaSestavy<Ucet> podminkaNaUcet;

        public FormSestavaHlavniKniha(AXFormTask task = null)
            : base(task)
        {
        }

        /// <summary>
        /// Order matters: base.Init runs first so Podminky, DataSpace and ComboVarianty are ready,
        /// and UpdateMesice is called only after both month lookups exist, because it writes into
        /// both.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            // The expression paths are relative to UcetniZapis, so the group and class conditions
            // reach through ucet.skupina and ucet.skupina.trida.
            podminkaNaUcet = Podminky.PridejPodminku<Ucet>(jmeno: "ucet", vyraz: "ucet", popisek: "Účet",
                varianta: VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<UctovaSkupina>(jmeno: "skupina", vyraz: "ucet.skupina", popisek: "Účtová skupina",
                varianta: VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<UctovaTrida>(jmeno: "trida", vyraz: "ucet.skupina.trida", popisek: "Účtová třída",
                varianta: VariantaPodminkySestavyEnum.Where);

            checkbox = new AXCheckBoxControl(this, "pokus");
            checkbox.Caption = "pokus";
            checkbox.Enabled = true;

            hledacekRok = new AXLookUpControl(this, "hledacekRok");
            hledacekRok.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniRok));
            hledacekRok.Caption = "Rok";
            // Defaults to the year returned by UcetniRok.DejAktualniRok, which UpdateMesice then
            // uses to seed both months.
            hledacekRok.Data = UcetniRok.DejAktualniRok(DataSpace);
            hledacekRok.DataChanged += HledacekRok_DataChanged;
            hledacekRok.Enabled = true;
            Add(hledacekRok);

            hledacekMesicOd = new AXLookUpControl(this, "hledacekMesicOd");
			hledacekMesicOd.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniMesic));
			hledacekMesicOd.Caption = "Měsíc od";
            // This first default is month 1 of any year; UpdateMesice overwrites it with month 1
            // of the selected year when a year is set.
            hledacekMesicOd.Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Cislo == 1);
			hledacekMesicOd.Enabled = true;
			// Both month lookups share the same change handler, so editing either one only sets
			// VynutitVyber.
			hledacekMesicOd.DataChanged += HledacekMesicDo_DataChanged;
			// Both month lookups also share one criteria handler, which restricts their lists to
			// months of the chosen year.
			hledacekMesicOd.CustomCriteria += HledacekMesicOd_CustomCriteria;
			Add(hledacekMesicOd);

			hledacekMesicDo = new AXLookUpControl(this, "hledacekMesicDo");
			hledacekMesicDo.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniMesic));
			hledacekMesicDo.Caption= "Měsíc do";
			hledacekMesicDo.DataChanged += HledacekMesicDo_DataChanged;
			hledacekMesicDo.Enabled = true;
			// Without this, the to-month list would offer months of every year, and a month from
			// another year would yield a Cislo that DejData still pairs with the selected year.
			hledacekMesicDo.CustomCriteria += HledacekMesicOd_CustomCriteria;
			Add(hledacekMesicDo);

			Add(checkbox);

			UpdateMesice();

			// Subscribed last, so the variant handler can rely on all three lookups already
			// existing.
			ComboVarianty.DataChanged += ComboVarianty_DataChanged;
		}

		/// <summary>
		/// Shared by both month lookups; sets the base-class flag VynutitVyber to true whenever
		/// either month changes.
		/// </summary>
		private void HledacekMesicDo_DataChanged(object sender, EventArgs e)
		{
			VynutitVyber = true;
		}

		/// <summary>
		/// Compares the displayed variant text, so it depends on the exact strings returned by
		/// DejVarianty.
		/// </summary>
		private void ComboVarianty_DataChanged(object sender, EventArgs e)
		{
			// Every variant except the monthly one unlocks the from-month, keeping whatever value
			// it held.
			if (ComboVarianty.Data.ToString() != "Měsíční obraty") 
			{
				hledacekMesicOd.Enabled = true;
			}
			else
			{
				// With no year selected, the "from" month keeps its current value.
				if (hledacekRok.Data is UcetniRok)
				{
					// The monthly query ignores mesicOd and always starts at month 1, so the
					// from-month is forced to month 1 of the selected year and then locked to
					// match.
					var rok = ((UcetniRok)hledacekRok.Data).Oid;
					hledacekMesicOd.Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Cislo == 1 && x.UcetniRok.Oid == rok);
				}
				hledacekMesicOd.Enabled = false;
			}
			
		}

		private void HledacekRok_DataChanged(object sender, EventArgs e)
        {
            UpdateMesice();
        }

        /// <summary>
        /// Resets the range to month 1 through the current calendar month of the selected year; in
        /// June that is 1 to 6. If the year has no month with that number, FirstOrDefault leaves
        /// the lookup null.
        /// </summary>
        private void UpdateMesice()
        {
            // The null-conditional guards a call before the year lookup exists; with no year
            // chosen both months keep their values.
            if(hledacekRok?.Data is UcetniRok)
            {
                int rok = ((UcetniRok)hledacekRok.Data).Oid;
				hledacekMesicOd.Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Cislo == 1 && x.UcetniRok.Oid==rok);
				hledacekMesicDo.Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Cislo == DateTime.Now.Month && x.UcetniRok.Oid == rok);
			}
        }

        /// <summary>
        /// Filters candidates by UcetniRok.Oid of the selected year; with no year chosen e.Criteria
        /// is left as it was.
        /// </summary>
        private void HledacekMesicOd_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (hledacekRok?.Data is UcetniRok)
            {
                e.Criteria = new BinaryOperator("UcetniRok.Oid", ((UcetniRok)hledacekRok.Data).Oid);
            }
        }

        /// <summary>
        /// These strings are the keys that ComboVarianty_DataChanged, DejData and DejObjektPopisu
        /// compare against, so any renaming must change all of them together.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string> { "Celkové obraty", "Měsíční obraty", "Denní obraty" };
        }

        /// <summary>
        /// Returns null when ZvolenaVarianta matches none of the three cases.
        /// </summary>
        public override IList DejData()
        {
            IList Data = null;

			#region předvyplnění OID účetního roku v pokud je filtrován konkrétní ročník
			// Year falls back from the lookup to UcetniRok.AktualniRok and then to 0; an Oid of 0
			// matches no month's year, so every query then returns no entries.
			var rokOid = (this.hledacekRok.Data as UcetniRok)?.Oid ?? UcetniRok.AktualniRok?.Oid ?? 0;
			// Example: with no from-month chosen and the to-month left empty in July, the range is
			// 1 to 7.
			var mesicOd = (this.hledacekMesicOd.Data as UcetniMesic)?.Cislo ?? 1;
			var mesicDo = (this.hledacekMesicDo.Data as UcetniMesic)?.Cislo ?? DateTime.Now.Month;
			#endregion

			#region celkové obraty
			switch (ZvolenaVarianta)
            {
                case "Celkové obraty":
                    // One row per account, built from entries of the chosen year up to mesicDo,
                    // split into opening, period and closing columns in home and foreign currency.
                    var raw = DataSpace.Query<UcetniZapis>()
                            // Filtr na rok 
                            .Where(a => a.UcetniMesic.UcetniRok.Oid == rokOid
                                    // a zároveň podmínka na měsíc do  
                                    && a.UcetniMesic.Cislo <= mesicDo
                             )
                            .Select(a =>
                                new {
                                    ucet = a.Ucet,

									// Počáteční stavy z měsíců před měsícem od
									PocatekMd = a.UcetniMesic.Cislo < mesicOd ? a.CastkaMD : 0,
									PocatekDal = a.UcetniMesic.Cislo < mesicOd ? a.CastkaDAL : 0,

									// Obraty za sledované období podle filtru na Měsíc od/do
									ObratMd = a.UcetniMesic.Cislo >= mesicOd ? a.CastkaMD : 0,
                                    ObratDal = a.UcetniMesic.Cislo >= mesicOd ? a.CastkaDAL : 0,
                                    
                                    // Koncové zůstatky v součtu do měsíce do
                                    ZustatekMD = a.CastkaMD,
                                    ZustatekDAL = a.CastkaDAL,

                                    // Počáteční stavy v cizí měně
                                    PocatekMdCM = a.UcetniMesic.Cislo < mesicOd ? a.CastkaMDCM : 0,
									PocatekDalCM = a.UcetniMesic.Cislo < mesicOd ? a.CastkaDalCM : 0,

									// Obraty za sledované období v cizí měně podle filtru na Měsíc od/do
									ObratMdCM = a.UcetniMesic.Cislo >= mesicOd ? a.CastkaMDCM : 0,
                                    ObratDalCM = a.UcetniMesic.Cislo >= mesicOd ? a.CastkaDalCM : 0,

                                    // Koncové zůstatky v cizí měně v součtu do měsíce do
                                    ZustatekMDCM = a.CastkaMDCM,
                                    ZustatekDALCM = a.CastkaDalCM
                                })
                                // Filtrační podmínky (účet, třída, skupina)
                                .AddWherePart(DejCriteria())
                            .GroupBy(x => new { x.ucet })
                            .AddWherePart(Podminky.CriteriaHaving)
                            .Select(g =>
                                new
                                {
                                    //Řádkový reporting
                                    ucet = g.Max(x => x.ucet.Kod),                                  // Účet
                                    skupina = g.Max(x => x.ucet.Skupina.ThisString),                // Skupina
                                    trida = g.Max(x => x.ucet.Skupina.Trida.ThisString),            // Třída
                                    nazevUctu = g.Max(x => x.ucet.Nazev),                           // Název účtu
                                    typUctu = g.Max(x => x.ucet.Typ),                               // Typ účtu
                                    ciziMena = g.Max(x => x.ucet.CiziMena.Kod),                     // Cizí měna
                                    stranaZustatku = g.Max(x => x.ucet.StranaZustatku),             // Strana zůstatku

                                    // Obraty v KČ
                                    pocatekMD = g.Sum(x => x.PocatekMd),
                                    pocatekDal = g.Sum(x => x.PocatekDal),
                                    obratMD = g.Sum(x => x.ObratMd),
                                    obratDal = g.Sum(x => x.ObratDal),
                                    ZustatekMD = g.Sum(x => x.ZustatekMD),
                                    ZustatekDAL = g.Sum(x => x.ZustatekDAL),

                                    // Obraty v cizí měně
                                    pocatekMDCM = g.Sum(x => x.PocatekMdCM),
                                    pocatekDalCM = g.Sum(x => x.PocatekDalCM),
                                    obratMDCM = g.Sum(x => x.ObratMdCM),
                                    obratDalCM = g.Sum(x => x.ObratDalCM),
                                    ZustatekMDCM = g.Sum(x => x.ZustatekMDCM),
                                    ZustatekDALCM = g.Sum(x => x.ZustatekDALCM)
                                }
                            ).ToList();
                    // Every row carries three pairs: opening = entries in months before mesicOd,
                    // turnover = entries from mesicOd to mesicDo, closing = all entries up to
                    // mesicDo. With mesicOd 4 and mesicDo 6, a March posting counts in opening
                    // and closing, a May posting in turnover and closing, so closing = opening +
                    // turnover on each side.
                    Data = raw;
                break;
                #endregion

                #region roční obraty z měsíců
                // One row per account and month for months 1 through mesicDo; mesicOd is not
                // applied here, which is why the from-month is locked to month 1 for this variant.
                case "Měsíční obraty":
                    // Unlike the totals variant, this query has no opening or closing columns;
                    // each row sums one month's MD and DAL amounts.
                    var rows = DataSpace.Query<UcetniZapis>()
                        //Filtr na rok 
                        .Where(a => a.UcetniMesic.UcetniRok.Oid == rokOid
                                // a zároveň podmínka na měsíc do  
                                && a.UcetniMesic.Cislo <= mesicDo)
                        .Select(a =>
                        new {
                            ucet = a.Ucet,
                            mesic = a.UcetniMesic,
                            CastkaMD = a.CastkaMD,
                            CastkaDAL = a.CastkaDAL,
                            CastkaMDCM = a.CastkaMDCM,
                            CastkaDALCM = a.CastkaDalCM
                        })
                        // Filtrační podmínky (účet, třída, skupina)
                        .AddWherePart(DejCriteria())
                        //Položka group by
                        .GroupBy(x => new { ucet = x.ucet.Oid, mesic = x.mesic.Oid })
                        .AddWherePart(Podminky.CriteriaHaving)
                        .Select(g =>
                        new
                        {
                           
                            //Řádkový reporting
                            ucet      = g.Max(x => x.ucet.Kod),                             // Účet
                            skupina  = g.Max(x => x.ucet.Skupina.ThisString),               // Skupina
                            trida    = g.Max(x => x.ucet.Skupina.Trida.ThisString),         // Třída
                            nazevUctu = g.Max(x => x.ucet.Nazev),                           // Název účtu
                            typUctu  = g.Max(x => x.ucet.Typ),                              // Typ účtu
                            ciziMena = g.Max(x => x.ucet.CiziMena.Kod),                     // Cizí měna
                            stranaZustatku = g.Max(x => x.ucet.StranaZustatku),             // Strana zůstatku

                            mesic = g.Max(x => x.mesic.Cislo),
                            mesicNazev = g.Max(x => x.mesic.ThisString),

                            // Obraty v KČ za sledované období v měsících ve sloupcích
                            obratMD = g.Sum(x => x.CastkaMD),
                            obratDal= g.Sum(x => x.CastkaDAL),

                            // Obraty v CM za sledované období v měsících v sloupcích
                            obratMDCM = g.Sum(x => x.CastkaMDCM),
                            obratDalCM = g.Sum(x => x.CastkaDALCM),
                        }).ToList();
                    Data = rows;
                break;
                #endregion

                #region denní obraty
                // Produces one summary per account joined to its individual entries in the period,
                // so each entry row repeats its account's opening and closing figures.
                case "Denní obraty":
                    //GROUP JOIN
                    var raw2 = DejQuery()
                    .Where(obrat => obrat.UcetniMesic.UcetniRok.Oid == rokOid
                            && obrat.UcetniMesic.Cislo <= mesicDo)
                    .GroupBy(obrat => obrat.Ucet)
                    .Select(g => new
                    {
                        //Řádkový reporting
                        ucet = g.Key,
                        skupina = g.Max(x => x.Ucet.Skupina.ThisString),                // Skupina
                        trida = g.Max(x => x.Ucet.Skupina.Trida.ThisString),            // Třída
                        nazevUctu = g.Max(x => x.Ucet.Nazev),                           // Název účtu
                        typUctu = g.Max(x => x.Ucet.Typ),                               // Typ účtu
                        ciziMena = g.Max(x => x.Ucet.CiziMena.Kod),                     // Cizí měna
                        stranaZustatku = g.Max(x => x.Ucet.StranaZustatku),             // Strana zůstatku

                        // Počáteční stav účtu před měsícem od
                         pocatekMD = g.Sum(x => x.UcetniMesic.Cislo < mesicOd ? (x.Ucet.StranaZustatku == StranaObratuUctuEnum.MD ? x.CastkaMD - x.CastkaDAL : 0) : 0),
                         pocatekDal = g.Sum(x => x.UcetniMesic.Cislo < mesicOd ? (x.Ucet.StranaZustatku == StranaObratuUctuEnum.Dal ? x.CastkaDAL - x.CastkaMD : 0) : 0),

                        // Zůstatek v součtu do měsíce do
                        ZustatekMD = g.Sum(x => x.Ucet.StranaZustatku == StranaObratuUctuEnum.MD ? x.CastkaMD - x.CastkaDAL : 0),
                        ZustatekDAL = g.Sum(x => x.Ucet.StranaZustatku == StranaObratuUctuEnum.Dal ? x.CastkaDAL - x.CastkaMD : 0),

                        // Počáteční stav účtu v cizí měně před měsícem od
                        pocatekMDCM = g.Sum(x => x.UcetniMesic.Cislo < mesicOd ? (x.Ucet.StranaZustatku == StranaObratuUctuEnum.MD ? x.CastkaMDCM - x.CastkaDalCM : 0) : 0),
                        pocatekDalCM = g.Sum(x => x.UcetniMesic.Cislo < mesicOd ? (x.Ucet.StranaZustatku == StranaObratuUctuEnum.Dal ? x.CastkaDalCM - x.CastkaMDCM : 0) : 0),

                        // Zůstatek v cizí měně v součtu do měsíce do
                        ZustatekMDCM = g.Sum(x => x.Ucet.StranaZustatku == StranaObratuUctuEnum.MD ? x.CastkaMDCM - x.CastkaDalCM : 0),
                        ZustatekDALCM = g.Sum(x => x.Ucet.StranaZustatku == StranaObratuUctuEnum.Dal ? x.CastkaDalCM - x.CastkaMDCM : 0),
                    })


                    ;

                    // Lists the single entries between mesicOd and mesicDo, keyed by account Oid
                    // for the join below.
                    var raw3 = DejQuery()
                            .Where(obrat => obrat.UcetniMesic.UcetniRok.Oid == rokOid
                                    && obrat.UcetniMesic.Cislo >= mesicOd
                                    && obrat.UcetniMesic.Cislo <= mesicDo
                                    ) // Filtr na rok a zároveň tyto podmínky na měsíc od / měsíc do
                            .Select(obrat => new
                            {
                                ucetoid = obrat.Ucet.Oid,
                                doklad = obrat.Doklad.ThisString,
                                ucetnimesic = obrat.UcetniMesic.Cislo,
                                datum = obrat.Datum,
                                polozkasalda = obrat.PolozkaSalda.Polozka,
                                poznamka = obrat.Poznamka,
                                zakazka = obrat.Zakazka,
                                stredisko = obrat.Stredisko,
                                cinnost = obrat.Cinnost,
                                castkaMD = obrat.CastkaMD,
                                castkaDal = obrat.CastkaDAL,
                                castkaMDCM = obrat.CastkaMDCM,
                                castkaDalCM = obrat.CastkaDalCM,
                                castka = obrat.Castka,
                                mena = obrat.Mena,
                                kurz = obrat.KurzMeny
                            });

                    //  Výpis polí používaných v sestavě. 
                    //  left outer join
                    var rows2 = from s in raw2.ToList()
                                join d in raw3.ToList()
                             on s.ucet.Oid equals d.ucetoid into soucin
                                from d in soucin.DefaultIfEmpty()
                                select new
                                {
                                    // An account with no entries in the period still gets one row
                                    // from DefaultIfEmpty, with d null, doklad set to the text
                                    // "Bez obratů" and every entry column null.
                                    ucet             = (string)s.ucet.Kod,                                     //účet
                                    ciziMena         = (string)s.ucet.CiziMena?.Kod,                           // cizí měna účtu
                                    nazevUctu        = (string)s.ucet.Nazev,                                   // název účtu

                                    pocatekMD        = (decimal)s.pocatekMD,                                   // počáteční stav v KČ strana MD
                                    pocatekDal       = (decimal)s.pocatekDal,                                  // počáteční stav v KČ strana Dal
                                    zustatekMD       = (decimal)s.ZustatekMD,                                  // konečný stav v KČ strana MD
                                    zustatekDal      = (decimal)s.ZustatekDAL,                                 // konečný stav v KČ strana Dal
                                    pocatekMDcm      = (decimal)s.pocatekMDCM,                                 // počáteční stav v cizí měně stranaMD
                                    pocatekDalcm     = (decimal)s.pocatekDalCM,                                // počáteční stav v cizí měně strana Dal
                                    zustatekMDcm     = (decimal)s.ZustatekMDCM,                                // konečný stav v CM strana MD
                                    zustatekDALcm    = (decimal)s.ZustatekDALCM,                               // konečný stav v CM strana Dal
                                    stranaZustatku   = (StranaObratuUctuEnum)s.stranaZustatku,                 // strana zůstatku

                                    // POLOŽKA
                                    doklad           = (string)(d?.doklad ?? "Bez obratů"),                    // číslo Dokladu
                                    ucetnimesic      = d?.ucetnimesic,                                         // účetní měsíc
                                    datum            = d?.datum,                                               // datum DUZP
                                    polozkasalda     = (string)(d == null ? null : d.polozkasalda),            // poněžní deník
                                    poznamka         = (string)(d == null ? null : d.poznamka),                // text položky/poznámka

                                    zakazka          = (Zakazka)(d == null ? null : d.zakazka),                // zakázka
                                    stredisko        = (Stredisko)(d == null ? null : d.stredisko),            // středisko
                                    cinnost          = (Cinnost)(d == null ? null : d.cinnost),                // činnost

                                    castkaMD         = d?.castkaMD,                                            // hodnota v MD
                                    castkaDal        = d?.castkaDal,                                           // hodnota v Dal
                                    castkaMDcm       = d?.castkaMDCM,                                          // hodnota v CM v MD
                                    castkaDalcm      = d?.castkaDalCM,                                         // hodnota v CM v Dal
                                    castka           = d?.castka,                                              // absolutní velikot

                                    mena             = (Mena)(d == null ? null : d.mena),             // cizí měna
                                    kurz             = d?.kurz,                                                // kurz
                                };
                    // Each element is an entry row, or the single placeholder row for an account
                    // without entries, carrying that account's summary values.
                    Data = rows2.ToList();
                    break;
                default:
                    break;
            }
            #endregion

            return Data;
        }

        /// <summary>
        /// Builds the report header object: the printed filter description, today's date and the
        /// period text.
        /// </summary>
        public override object DejObjektPopisu()
        {
            string info = null;
            if (ZvolenaVarianta == "Měsíční obraty")
            {
                // For the monthly variant the start is always printed as 1, because that query
                // starts at month 1; with from-month 1 and to-month 6 the text ends in /1-6. It is
                // null if either lookup lacks a month.
                info = (hledacekMesicOd.Data is UcetniMesic) && (hledacekMesicDo.Data is UcetniMesic) ? $"Za období {((UcetniMesic)hledacekMesicOd.Data).UcetniRok?.Rok}/{1}-{((UcetniMesic)this.hledacekMesicDo.Data).Cislo}" : null;
			}
			else
			{
				// Other variants print the chosen from-month number; with months 4 and 6 the text
				// ends in /4-6, after the year of the from-month.
				info = (hledacekMesicOd.Data is UcetniMesic) && (hledacekMesicDo.Data is UcetniMesic) ? $"Za období {((UcetniMesic)hledacekMesicOd.Data).UcetniRok?.Rok}/{((UcetniMesic)hledacekMesicOd.Data).Cislo}-{((UcetniMesic)this.hledacekMesicDo.Data).Cislo}" : null;
			}
            return new
            {
                bodTiskuReport = DejPopisCriteria(),
                datum = DateTime.Today,
                obdobi = info
            };
        }

		/// <summary>
		/// Metoda nastaví v dialogu podmínku na účet.
		/// </summary>
		/// <param name="ucetOid">Nastaví filtr na účet s Oid ucetOid </param>
		public void NastavFilter(int? ucetOid)
		{
			// A null or non-positive Oid makes the comparison false, so the condition is left
			// untouched.
			if (ucetOid > 0)
			{
				// Marks the account condition selected and sets its first value to the Ucet loaded
				// by key from the session.
				podminkaNaUcet.Vybrana = true;
				podminkaNaUcet[0] = DataSpace.Session.GetObjectByKey<Ucet>(ucetOid);
			}
		}
	}

}
