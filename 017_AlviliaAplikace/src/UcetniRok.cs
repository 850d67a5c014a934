/*
 * Defines a persisted accounting year that spans DatumOd to DatumDo and owns its accounting months
 * and VAT months, together with a data rule that fills in and checks a year. When a new year
 * becomes editable, the rule proposes the calendar year after the highest stored Nazev. On a
 * whole-object save, the rule cuts both dates down to the day and rejects any other year whose
 * period overlaps. Only after that check does it generate the months through ZalozUcetniMesice and
 * then ZalozMesiceDPH. Both generators step month by month from the first day of DatumOd's month
 * up to DatumDo, and each does nothing if its collection already has entries.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
namespace Alvilia.Aplikace
{
    [DataInfo("Účetní rok")]
    public class UcetniRok : DatovyObjekt
    {
        public UcetniRok(Session session)
           : base(session)
        { }

        /// <summary>
        /// Loads the current year into the given session by its Oid, so the result belongs to s
        /// rather than to the session that holds AktualniRok. An Oid of zero or less returns null.
        /// </summary>
        public static UcetniRok DejAktualniRok(Session s)
        {
            if (AktualniRok.Oid > 0)
            {
                return s.GetObjectByKey<UcetniRok>(AktualniRok.Oid);
            }
        
            return null;        
        }
       
        public override string DejDlouhyPopis()
        {
            return $"{this.Rok} ({this.DatumOd} - {this.DatumDo})";
        }
        public override string DejKratkyPopis()
        {
            return Rok;
        }

        /// <summary>
        /// Vrati v poradi nasledujici účetní rok
        /// </summary>
        /// <returns>Rok zacinajici den po konci tohoto roku, pokud neni zalozen, returns null</returns>
        public UcetniRok DejNasledujiciRok()
        {
            UcetniRok nasledujiciRok = null;
            if (!this.IsNew)
            {
                // Matches only a year that starts exactly one day after this one ends. For
                // example, a year ending 31 Dec 2023 finds one starting 1 Jan 2024. An unsaved
                // year returns null without querying.
                nasledujiciRok = this.Session.Query<UcetniRok>().FirstOrDefault(x => x.DatumOd == this.DatumDo.AddDays(1));
            }
            return nasledujiciRok;
        }

        /// <summary>
        /// Vrati zaznam ucetniho roku pro dane datum (pokud je zadano)
        /// </summary>
        /// <param name="datum">Datum, pro ktere chceme dohledat rok (ucetni)</param>
        /// <param name="session">XPO session</param>
        public static UcetniRok DejRokProDatum(DateTime datum, Session session)
        {
            // Both bounds are inclusive, and the result is null when no year covers the date. The
            // save rule rejects overlapping periods, so at most one stored year can match.
            return session.Query<UcetniRok>().FirstOrDefault(x => x.DatumOd <= datum && x.DatumDo >= datum);
        }

        public void ZalozMesiceDPH()
        {
            //Pokud uz mesicDPH bylo zalozeno, koncim
            if (this.MesiceDPH.Any())
            {
                return;
            }

            // Starting on the first day of DatumOd's month gives a year that begins mid-month a
            // VAT month for its opening month. For example, 15 Mar 2024 to 14 Mar 2025 yields
            // March 2024 through March 2025, which is 13 entries.
            var zacX = new DateTime(DatumOd.Year, DatumOd.Month, 1);
            // The loop is capped at 20 iterations, so at most 20 VAT months are created however
            // long the period is.
            for (int i = 0; i < 20; i++)
            {
                var dat = zacX.AddMonths(i);
                if (dat > DatumDo)
                {
                    break;
                }
                MesicDPH old = new MesicDPH(this.Session)
                {
                    Rok = dat.Year,
                    Mesic = dat.Month,
                    UcetniRok = this
                };

                this.MesiceDPH.Add(old);
            }                      
        }

        /// <summary>
        /// Runs only when the collection is empty. It produces an opening entry numbered 0 dated
        /// DatumOd, monthly entries numbered from 1, and a closing entry numbered 99 dated DatumDo.
        /// </summary>
        public void ZalozUcetniMesice()
        {
            //Žadne mesice ještě neexistují
            if (this.UcetniMesice.Count() == 0)
            {
                //Generuji mesic Vstupu
                UcetniMesic vstup = new UcetniMesic(this.Session);
                vstup.UcetniRok = this;
                vstup.Cislo = 0;
                vstup.DatumOd = this.DatumOd;
                vstup.DatumDo = this.DatumOd;
                vstup.Typ = TypUcetnihoMesiceEnum.OtevřeníÚčtů;
                vstup.Nazev = string.Format(@"Otevření {0}", vstup.DatumOd.Year);
                this.UcetniMesice.Add(vstup);

                // Uses the same month-first stepping and 20-iteration cap as ZalozMesiceDPH. j is
                // i + 1, so monthly numbering starts at 1.
                var zacX = new DateTime(DatumOd.Year, DatumOd.Month, 1);
                DateTime nextFirst, endDate;
                int j = 0;
                for (int i = 0; i < 20; i++)
                {
                    j = i + 1;
                    nextFirst = zacX.AddMonths(i);
                    // Gives the last day of the month. For example, 1 Feb 2024 plus one month
                    // minus one day is 29 Feb 2024.
                    endDate = nextFirst.AddMonths(1).AddDays(-1);

                    if (nextFirst > this.DatumDo)
                    {
                        break;
                    }
                    UcetniMesic mesic = new UcetniMesic(this.Session);
                    mesic.UcetniRok = this;
                    mesic.Cislo = j;
                    mesic.DatumOd = nextFirst;
                    mesic.DatumDo = endDate;

                    // Clamps a partial first or last month to the year's bounds. With DatumOd 15
                    // Mar, the first monthly entry runs from 15 Mar to 31 Mar.
                    if (mesic.DatumOd < this.DatumOd)
                    {
                        mesic.DatumOd = this.DatumOd;
                    }

                    if (mesic.DatumDo > this.DatumDo)
                    {
                        mesic.DatumDo = this.DatumDo;
                    }

                    mesic.Typ = TypUcetnihoMesiceEnum.MěsíčníObrat;
                    // The "y" format is the culture's year-month pattern, so the name depends on
                    // the current culture.
                    mesic.Nazev = string.Format(@"{0:y}", mesic.DatumOd);
                    this.UcetniMesice.Add(mesic);
                }

                //Generuji mesic Uzavreni
                UcetniMesic vystup = new UcetniMesic(this.Session);
                vystup.UcetniRok = this;
                // 99 lies above any monthly number the loop can produce, which is at most 20.
                vystup.Cislo = 99;
                vystup.DatumOd = this.DatumDo;
                vystup.DatumDo = this.DatumDo;
                vystup.Typ = TypUcetnihoMesiceEnum.UzavřeníÚčtů;
                vystup.Nazev = string.Format(@"Uzavření {0}", vystup.DatumOd.Year);
                this.UcetniMesice.Add(vystup);
            }


        }
        /// <summary>
        /// Aktualni pracovni rok v procesu
        /// </summary>
        public static UcetniRok AktualniRok
        {
            // Reads from the user environment. DejAktualniRok reloads this object into a caller's
            // session.
            get => SupervisorKlasikCore.ProstrediUzivatele.AktualniRok;
        }
				
		/// <summary>
		/// Období do
		/// </summary>
		[AXBindable("Období do")]			
		public DateTime DatumDo
		{
			get { return GetMemberValue<DateTime>(); }
			set { SetMemberValue(value); }
		}
				
		/// <summary>
		/// Období od
		/// </summary>
		[AXBindable("Období od")]			
		public DateTime DatumOd
		{
			get { return GetMemberValue<DateTime>(); }
			set { SetMemberValue(value); }
		}
				
		/// <summary>
		/// KalendarniRok
		/// </summary>
		[AXBindable("KalendarniRok")]			
		public int KalendarniRok
		{
			get { return GetMemberValue<int>(); }
			set { SetMemberValue(value); }
		}
				
		/// <summary>
		/// Kód
		/// </summary>
		[AXBindable("Kód")]			
		public string Kod
		{
			get { return GetMemberValue<string>(); }
			set { SetMemberValue(value); }
		}
				
		/// <summary>
		/// Měsíc DPH
		/// </summary>
		[Association("UcetniRok-MesiceDPH"), AXBindable("Měsíc DPH")]			
		[PevnaVazba, NeKopirovat]
		public XPCollection<MesicDPH> MesiceDPH
		{
			get { return GetCollection<MesicDPH>(); }
		}
				
		/// <summary>
		/// Název
		/// </summary>
		[AXBindable("Název")]			
		public string Nazev
		{
			get { return GetMemberValue<string>(); }
			set { SetMemberValue(value); }
		}
				
		/// <summary>
		/// Účetní rok
		/// </summary>
		[AXBindable("Účetní rok", ShortDisplayName = "Rok")]			
		[Indexed(Unique = true), Size(5)]
		public string Rok
		{
			// Rok is unique and at most 5 characters long. The validation rule fills it with the
			// year minus 2000, for example "25" for 2025.
			get { return GetMemberValue<string>(); }
			set { SetMemberValue(value); }
		}
				
		/// <summary>
		/// Pro vytvoření účetních měsíců na 12 + 2 sezóny
		/// </summary>
		[Association("UcetniRok-UcetniMesice"), AXBindable("Účetní měsíce")]			
		[PevnaVazba, NeKopirovat]
		public XPCollection<UcetniMesic> UcetniMesice
		{
			get { return GetCollection<UcetniMesic>(); }
		}		

        [AXBindable("PočetMěsíců")]
        [NonPersistent]
        public int PocetMesicu
        {
            get
            {
                // Counts only monthly entries, leaving out the opening and closing ones, and
                // recomputes the count on each read.
                return this.UcetniMesice.Where(x => x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).Count();
            }
        }

    }

    [AXProxy(typeof(UcetniRok))]
    public class UcetniRokValidace : AXDataRule<UcetniRok>
    {
        public UcetniRokValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }
        public override void OnChanged(UcetniRok data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Forces object validation on becoming editable, but only when the data space's
            // defining type is UcetniRok.
            if (DataSpace as DatovyProstor != null && (DataSpace as DatovyProstor).UrcujiciTypDatLogiky == typeof(UcetniRok))
            {
                if (e.BecomeEditable)
                {
                    data.ForceObjectValidation();
                }
            }
            if (e.BecomeEditable)
            {
                if (data.IsNew)
                {
                    int _maxNazev;
                    // Max compares Nazev as strings, which orders four-digit year names the same
                    // way as numbers. If parsing fails, _maxNazev stays 0. For example, a maximum
                    // of "2024" gives 1 Jan 2025 to 31 Dec 2025, with Rok "25" and Nazev "2025".
                    string poslednaZalozenyRok = (from x in new XPQuery<UcetniRok>(data.Session) select x.Nazev).Max();
                    Int32.TryParse(poslednaZalozenyRok, out _maxNazev);
                    DateTime novaDatumOd = new DateTime(_maxNazev + 1, 1, 1);
                    data.Rok = (novaDatumOd.Year - 2000).ToString();
                    data.Nazev = novaDatumOd.Year.ToString();
                    data.DatumOd = novaDatumOd;
                    data.DatumDo = novaDatumOd.AddYears(1).AddDays(-1);
                }
            }
            // A null PropertyName marks a save of the whole object rather than a change to one
            // property.
            if (e.Reason == IAXObjectChangedReasonEnum.OnSaving && e.PropertyName == null)
            {
                //Pokud by id to delala dva ucetni roky pres sebe, vyhodim chybu
                data.DatumOd = data.DatumOd.Date;
                data.DatumDo = data.DatumDo.Date;
                // Two periods overlap unless one starts after the other ends, and the year being
                // saved is excluded. For example, an existing 1 Jan 2024 to 31 Dec 2024 conflicts
                // with a new 1 Jul 2024 to 30 Jun 2025.
                var vice = (from x in new XPQuery<UcetniRok>(data.Session)
                            where x != data && !((x.DatumOd.Date > data.DatumDo) || (x.DatumDo < data.DatumOd))
                            select x).FirstOrDefault();
                if (vice != null)
                {
                    string msg = string.Format("Konflikt období s rokem {0}", vice.ThisString);
                    // Setting e.Error and returning skips month generation, so months are created
                    // only for a year that passes the overlap check.
                    e.Error = msg;
                    return;
                }
                // Accounting months are generated before VAT months, inside a wait window that is
                // hidden afterwards. Because both generators skip non-empty collections, saving
                // again adds nothing.
                SupervisorCore.ShowWaitWindow("Zakládají se účetní měsíce", null);
                data.ZalozUcetniMesice();
                SupervisorCore.ShowWaitWindow("Zakládají se měsíce DPH", null);
                data.ZalozMesiceDPH();
                SupervisorCore.HideWaitForm();
            }

        }
        /// <summary>
        /// Rok is the only property listed here for validation.
        /// </summary>
        public override Collection<string> PropertiesToValidate => new Collection<string>()
        {
            "Rok"
        };

    }
}
