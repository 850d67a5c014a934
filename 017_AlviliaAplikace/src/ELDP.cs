/*
 * Builds and stores a per-employee record for one year: a persistent object with its own fields,
 * an owned collection of RadekELDP rows, and read-only address parts taken from the employee's
 * private address. The day and base totals are sums over the rows, both in memory and as
 * persistent aliases for queries. Sestavit fills the rows from the employee's MzdovaSlozka pay
 * components for the chosen months, and splits the period into two rows when a pension of kind "1"
 * starts inside it. The two static methods convert the type enum to and from a two-digit code.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("ELDP"), Mzdy]
    public class ELDP : DatovyObjekt
    {
        public ELDP(Session session) : base(session) { }

        /// <summary>
        /// House number of the employee's private address, or empty when the employee, person, link
        /// or address is missing. Structured fields win; otherwise it is parsed out of the street
        /// text.
        /// </summary>
        [NonPersistent]
        public string Cislo
        {
            get
            {
                PostovniAdresa adresa = Zamestnanec?.Osoba?.SoukromaVazba?.Sidlo;
                if (adresa is null) return string.Empty;

                // Strukturovaná pole – spojit do formátu "čp/co"
                if (!string.IsNullOrWhiteSpace(adresa.CisloPopisne) ||
                    !string.IsNullOrWhiteSpace(adresa.CisloOrientacni))
                {
                    // Both are trimmed, so "12 " and " 3" give "12/3".
                    string cp = adresa.CisloPopisne?.Trim();
                    string co = adresa.CisloOrientacni?.Trim();
                    if (!string.IsNullOrWhiteSpace(cp) && !string.IsNullOrWhiteSpace(co))
                        return $"{cp}/{co}";
                    // If only one number is filled, it returns that one. A blank cp is skipped in
                    // favour of co.
                    return !string.IsNullOrWhiteSpace(cp) ? cp : co ?? string.Empty;
                }

                // Fallback na legacy include-in-string
                var parts = PostovniAdresa.ParseAddress(adresa.Ulice);
                // The code treats element 1 and element 2 of the parsed street as the two numbers,
                // and element 0 as the street name.
                if (parts is null) return string.Empty;
                if (!string.IsNullOrWhiteSpace(parts[1]) && !string.IsNullOrWhiteSpace(parts[2]))
                    return $"{parts[1]}/{parts[2]}";
                return parts[1] ?? parts[2] ?? string.Empty;
            }
        }

        /// <summary>
        /// Counterpart of Cislo: when structured numbers exist the stored street is returned as is,
        /// otherwise only the name part parsed from it.
        /// </summary>
        [NonPersistent]
        public string Ulice
        {
            get
            {
                PostovniAdresa adresa = Zamestnanec?.Osoba?.SoukromaVazba?.Sidlo;
                if (adresa is null) return string.Empty;

                // Strukturované pole – vrať samotný název ulice
                if (!string.IsNullOrWhiteSpace(adresa.CisloPopisne) ||
                    !string.IsNullOrWhiteSpace(adresa.CisloOrientacni))
                    return adresa.Ulice ?? string.Empty;

                // Fallback na legacy include-in-string – vyčleň název od čísla
                var parts = PostovniAdresa.ParseAddress(adresa.Ulice);
                if (parts is not null && !string.IsNullOrWhiteSpace(parts[0]))
                    return parts[0];

                // Parsing failed or gave no name, so the raw street text is returned.
                return adresa.Ulice ?? string.Empty;
            }
        }

        private Zamestnanec _Zamestnanec;
        [Association("Zamestnanec-ELDP"), AXBindable("Zaměstnanec")]
        public Zamestnanec Zamestnanec
        {
            get { return GetMemberValue(nameof(Zamestnanec), ref _Zamestnanec); }
            set { SetMemberValue(nameof(Zamestnanec), value, ref _Zamestnanec); }
        }

        private DateTime? _VydelecnaCinnosOd;
        [AXBindable("Vydělečná činnost od")]
        public DateTime? VydelecnaCinnosOd
        {
            get { return GetMemberValue(nameof(VydelecnaCinnosOd), ref _VydelecnaCinnosOd); }
            set { SetMemberValue(nameof(VydelecnaCinnosOd), value, ref _VydelecnaCinnosOd); }
        }

        private int _Rok;
        [AXBindable("Rok")]
        public int Rok
        {
            get { return GetMemberValue(nameof(Rok), ref _Rok); }
            set { SetMemberValue(nameof(Rok), value, ref _Rok); }
        }

        /// <summary>
        /// Sestavit reads MesicOd as the first month of the period (0 becomes 1) and Mesic as the
        /// last month, inclusive; MesicOd must be 1 to 12.
        /// </summary>
        private int _MesicOd;
        [AXBindable("Od měsíce")]
        public int MesicOd
        {
            get { return GetMemberValue(nameof(MesicOd), ref _MesicOd); }
            set { SetMemberValue(nameof(MesicOd), value, ref _MesicOd); }
        }

        private int _Mesic;
        [AXBindable("Po měsíc")]
        public int Mesic
        {
            get { return GetMemberValue(nameof(Mesic), ref _Mesic); }
            set { SetMemberValue(nameof(Mesic), value, ref _Mesic); }
        }

        private int _Zapis;
        [AXBindable("Zápis")]
        public int Zapis
        {
            get { return GetMemberValue(nameof(Zapis), ref _Zapis); }
            set { SetMemberValue(nameof(Zapis), value, ref _Zapis); }
        }

        private TypELDZEnum _Typ;
        [AXBindable("Typ")]
        public TypELDZEnum Typ
        {
            get { return GetMemberValue(nameof(Typ), ref _Typ); }
            set { SetMemberValue(nameof(Typ), value, ref _Typ); }
        }

        private DateTime _DatumVyhotoveni;
        [AXBindable("Datum vyhotovení")]
        public DateTime DatumVyhotoveni
        {
            get { return GetMemberValue(nameof(DatumVyhotoveni), ref _DatumVyhotoveni); }
            set { SetMemberValue(nameof(DatumVyhotoveni), value, ref _DatumVyhotoveni); }
        }

        private DateTime? _DatumVyhotoveniPuvodnihoELDP;
        [AXBindable("Datum vyhotovení původního")]
        public DateTime? DatumVyhotoveniPuvodnihoELDP
        {
            get { return GetMemberValue(nameof(DatumVyhotoveniPuvodnihoELDP), ref _DatumVyhotoveniPuvodnihoELDP); }
            set { SetMemberValue(nameof(DatumVyhotoveniPuvodnihoELDP), value, ref _DatumVyhotoveniPuvodnihoELDP); }
        }

        /// <summary>
        /// The alias lets the total be evaluated in database criteria, while the getter sums the
        /// rows already loaded in Prubeh; both read the same RadekELDP field.
        /// </summary>
        [AXBindable("Započtené dny"), PersistentAlias("[<RadekELDP>][ELDP.Oid = ^.Oid].sum(ZapocteneDny)"), AXCalculated("Prubeh")] 
        public int ZapocteneDny
         {
            get 
            {
                return Prubeh.Sum(x => Convert.ToInt32(x.ZapocteneDny));
            }
         }

        [AXBindable("Vyloučené dny"), PersistentAlias("[<RadekELDP>][ELDP.Oid = ^.Oid].sum(VylouceneDny)")]
        public int VylouceneDny
         {
            get 
            {
                return Prubeh.Sum(x => Convert.ToInt32(x.VylouceneDny));
            }
         }

        [AXBindable("Doby odečtu"), PersistentAlias("[<RadekELDP>][ELDP.Oid = ^.Oid].sum(DobyOdectu)")]
        public int DobyOdectu
        {
            get
            {
                return Prubeh.Sum(x => Convert.ToInt32(x.DobyOdectu));
            }
        }

        [AXBindable("Vyměřovací základ"), PersistentAlias("[<RadekELDP>][ELDP.Oid = ^.Oid].sum(VymerovaciZaklad)")]
        public decimal VymerovaciZaklad
         {
            get 
            {
                return Prubeh.Sum(x => x.VymerovaciZaklad);
            }
         }

        /// <summary>
        /// Rows of the record; Sestavit deletes and rebuilds them on every run.
        /// </summary>
        [AXBindable("Průběh"), Association("ELDP-Radek"), PevnaVazba]
        public XPCollection<RadekELDP> Prubeh
        {
            get
            {
                return GetCollection<RadekELDP>(nameof(Prubeh));
            }
        }


        private HlavickaHlaseniMzdy _HlavickovyUdaj;
        [AXBindable("Hlavičkový údaj")]
        public HlavickaHlaseniMzdy HlavickovyUdaj
        {
            get { return GetMemberValue(nameof(HlavickovyUdaj), ref _HlavickovyUdaj); }
            set { SetMemberValue(nameof(HlavickovyUdaj), value, ref _HlavickovyUdaj); }
        }


        /// <summary>
        /// Unmapped enum values give an empty string.
        /// </summary>
        public static string dejKodTypuELDZ(TypELDZEnum typ)
        {
            string ret = "";

            if (typ == TypELDZEnum.Zaměstnání_trvá)
                ret = "01";
            else if (typ == TypELDZEnum.Zaměstnání_ukončeno)
                ret = "02";
            else if (typ == TypELDZEnum.Zaměstnání_ukončeno_smrtí)
                ret = "03";

            else if (typ == TypELDZEnum.Opravný_Zaměstnání_trvá)
                ret = "51";
            else if (typ == TypELDZEnum.Opravný_Zaměstnání_ukončeno)
                ret = "52";
            else if (typ == TypELDZEnum.Opravný_Změstnání_ukončeno_smrtí)
                ret = "53";
            
            return ret;
        }

        /// <summary>
        /// Codes outside 01–03 and 51–53, including null, fall back to Zaměstnání_trvá, so such
        /// codes do not round-trip through dejKodTypuELDZ.
        /// </summary>
        public static TypELDZEnum dejTypELDZ (string kod)
        {
            TypELDZEnum ret= TypELDZEnum.Zaměstnání_trvá;

            if (kod == "01")
                ret = TypELDZEnum.Zaměstnání_trvá;
            else if (kod == "02")
                ret = TypELDZEnum.Zaměstnání_ukončeno;
            else if (kod == "03")
                ret = TypELDZEnum.Zaměstnání_ukončeno_smrtí;

            else if (kod == "51")
                ret = TypELDZEnum.Opravný_Zaměstnání_trvá;
            else if (kod == "52")
                ret = TypELDZEnum.Opravný_Zaměstnání_ukončeno;
            else if (kod == "53")
                ret = TypELDZEnum.Opravný_Změstnání_ukončeno_smrtí;
           
            return ret;
        }

        /// <summary>
        /// Rebuilds Prubeh from pay data: validate, compute the period, aggregate pay per month,
        /// then emit one row, or two when a pension starts inside the period.
        /// </summary>
        public void Sestavit()
        {
            // Every return path, including the two validation exits, resumes events, so each new
            // exit must do the same.
            Prubeh.SuspendChangedEvents();

            if (this.Rok <= 2000)
            {
                SupervisorCore.ShowDialogMessage("Nezadán rok", "");
                Prubeh.ResumeChangedEvents();
                return;
            }
            if (this.Zamestnanec == null)
            {
                SupervisorCore.ShowDialogMessage("Nezadán zaměstnanec", "");
                Prubeh.ResumeChangedEvents();
                return;
            }

            // The creation date is set only after both checks pass.
            this.DatumVyhotoveni = DateTime.Today;

            if (this.MesicOd == 0)
                this.MesicOd = 1;

            // Example: Rok 2023, MesicOd 3, Mesic 6 gives 1 Mar 2023 to 30 Jun 2023, because 1 Jan
            // plus 6 months is 1 Jul, minus one day.
            DateTime datumOd = new DateTime(this.Rok, this.MesicOd, 1);
            DateTime datumDo = new DateTime(this.Rok, 1, 1).AddMonths(this.Mesic);
            datumDo = datumDo.AddDays(-1);

            // The period is narrowed to the hire date and the termination date; the time of day is
            // dropped.
            if (this.Zamestnanec.DatumNastupu > datumOd){
                datumOd = this.Zamestnanec.DatumNastupu.Date;
            }

            if (this.Zamestnanec.DatumUkonceni is DateTime datumUkonceniZame)
            {
                if (datumUkonceniZame.Date < datumDo)
                    datumDo = datumUkonceniZame.Date;
            }

            // One entry per month up to Mesic: zaklad sums Castka of wage kinds "701" and "705",
            // vylouceneDny sums Dny of kinds flagged VyloucenaDoba. Months before MesicOd are
            // fetched but never looked up below.
            var sum = (
                    from s in Session.Query<MzdovaSlozka>()
                    where s.SkupinaDokladu!= null && s.SkupinaDokladu.Doklad.Rok == this.Rok
                    && s.SkupinaDokladu.Doklad.Mesic <= this.Mesic
                    && s.SkupinaDokladu.Zamestnanec == this.Zamestnanec

                    group s by new { mesic = s.SkupinaDokladu.Doklad.Mesic } into g
                    select new
                    {
                        mesic = g.Key.mesic
                        , zaklad = g.Sum(x => x.DruhMzdy.Kod == "701" || x.DruhMzdy.Kod == "705" ? x.Castka : 0)
                        , vylouceneDny = g.Sum(x => x.DruhMzdy.VyloucenaDoba ? x.Dny : 0)
                    }
                    ).ToList();

            // Old rows are removed before new ones are added.
            this.Session.Delete(this.Prubeh);

            int pocetRadku = 1;
            bool duchodPresahujeObdobi = false;
            bool duchodCeleObdobi = false;
            // A pension of kind "1" starting on or before the period end marks the whole period as
            // pension; if it starts after datumOd, the period is split and a second row is made.
            if (this.Zamestnanec.DuchodDruh is not null && this.Zamestnanec.DuchodDruh.Kod == "1")
            {
                if (this.Zamestnanec.DuchodOdeDne is DateTime datumZacatkuDuchodu)
                {
                    if (datumZacatkuDuchodu <= datumDo)
                    {
                        duchodCeleObdobi = true;
                        if (datumZacatkuDuchodu > datumOd)
                        {
                            duchodPresahujeObdobi = true;
                            pocetRadku = 2;
                        }
                    }
                }
            }



            // Per-row totals are reset for each row; b2RealnyPocetVylouceny carries excluded days
            // from row 1 over into row 2.
            DateTime datumOd1Radku = datumOd;
            DateTime datumDo1Radku = datumDo;
            decimal vymerovaciZaklad = 0;
            int dobyOdectu = 0;
            int vylouceneDny = 0, vylouceneDnyAll = 0;
            int b2RealnyPocetVylouceny = 0;
            int mesicDoExport = 0;

            // Row 1 covers the period or the part before the pension; row 2 exists only when
            // split.
            for (int i = 1; i <= pocetRadku; i++)
            {
                RadekELDP r = new RadekELDP(this.Session);
                this.Prubeh.Add(r);
                int mesicOd = datumOd.Month;
                int mesicDo = datumDo.Month;

                if (i == 1)
                {
                    datumOd1Radku = datumOd;
                    datumDo1Radku = datumDo;
                    r.Kod = "1++";
                    if (duchodPresahujeObdobi)
                    {
                        // Row 1 ends the day before the pension starts. Example: pension from 15
                        // Jun gives row 1 ending 14 Jun, so its last month is June.
                        datumDo1Radku = this.Zamestnanec.DuchodOdeDne.Value.Date.AddDays(-1);
                        mesicDo = datumDo1Radku.Month;

                    }
                    else if (duchodCeleObdobi)
                    {
                        r.Kod = "1D+";
                    }
                    // The last month of row 1 is kept so that row 2 does not add base or excluded
                    // days for that month a second time.
                    mesicDoExport = mesicDo;
                }
                else if (duchodPresahujeObdobi)
                {
                    // Row 2 runs from the pension start to the period end and starts at the
                    // pension month.
                    datumOd1Radku = this.Zamestnanec.DuchodOdeDne.Value.Date;
                    mesicOd = datumOd1Radku.Month;
                    datumDo1Radku = datumDo;
                    mesicDo = datumDo.Month;
                    r.Kod = "1D+";
                }

                dobyOdectu = 0;
                vylouceneDny = 0;
                vylouceneDnyAll = 0;
                vymerovaciZaklad = 0;
                // Row 2 starts its deduction total with the overflow carried from row 1.
                if (i == 2)
                {
                    dobyOdectu = b2RealnyPocetVylouceny;
                }

                // The first and last months are cut to the row's dates; other months span whole
                // calendar months.
                for (int mesic = mesicOd; mesic <= mesicDo; mesic++)
                {
                    bool NepojistnePredchozi = true;
                    var datumOdVMesic = new DateTime(this.Rok, mesic, 1);
                    if (mesic == mesicOd)
                        datumOdVMesic = datumOd1Radku;

                    var datumDoVMesic = new DateTime(this.Rok, mesic, 1).AddMonths(1).AddDays(-1);
                    if (mesic == mesicDo)
                        datumDoVMesic = datumDo1Radku;

                    // Inclusive day count. Example: 10 Mar to 31 Mar gives 22.
                    int pocetDniVmesici = (int)(datumDoVMesic.AddDays(1) - datumOdVMesic).TotalDays;

                    var zaznam = sum.FirstOrDefault(x => x.mesic == mesic);
                    if (zaznam != null)
                    {
                        vylouceneDny = Convert.ToInt32(zaznam.vylouceneDny);

                        // A month with a pay entry but no base and no excluded days counts zero
                        // days and keeps the flag true. A month with no entry at all also keeps
                        // the flag true and adds nothing to the totals.
                        if (zaznam.vylouceneDny <= 0 && zaznam.zaklad <= 0 && pocetDniVmesici > 0)
                        {
                            pocetDniVmesici = 0;
                            NepojistnePredchozi = true;
                        }
                        else
                        {
                            NepojistnePredchozi = false;
                        }

                        if (i==1)
                        {
                            vymerovaciZaklad += zaznam.zaklad;
                            // Excluded days above the days covered in the month move to row 2.
                            // Example: row 1 covers 14 June days and 20 days are excluded, so 14
                            // count here and 6 carry over.
                            if (vylouceneDny > pocetDniVmesici)
                            {
                                b2RealnyPocetVylouceny += vylouceneDny - pocetDniVmesici;
                                vylouceneDny = pocetDniVmesici; // redukujeme dny v měsíci když nepojištní přesahuje do následujícího období                                
                            }
                            vylouceneDnyAll += pocetDniVmesici;
                            dobyOdectu += vylouceneDny;
                        } 
                        else
                        {
                            vylouceneDnyAll += pocetDniVmesici;                            
                            // In row 2 every month adds its covered days, but base and excluded
                            // days are added only for months after row 1's last month.
                            if (mesic> mesicDoExport)
                            {
                                vymerovaciZaklad += zaznam.zaklad;
                                dobyOdectu += vylouceneDny;
                            } 
                        }


                        
                    }
                    // Each month sets its own M1–M12 flag on the current row; months outside the
                    // row's range are left untouched.
                    switch (mesic)
                    {
                        case 1:
                            r.M1 = NepojistnePredchozi;
                            break;
                        case 2:
                            r.M2 = NepojistnePredchozi;
                            break;
                        case 3:
                            r.M3 = NepojistnePredchozi;
                            break;
                        case 4:
                            r.M4 = NepojistnePredchozi;
                            break;
                        case 5:
                            r.M5 = NepojistnePredchozi;
                            break;
                        case 6:
                            r.M6 = NepojistnePredchozi;
                            break;
                        case 7:
                            r.M7 = NepojistnePredchozi;
                            break;
                        case 8:
                            r.M8 = NepojistnePredchozi;
                            break;
                        case 9:
                            r.M9 = NepojistnePredchozi;
                            break;
                        case 10:
                            r.M10 = NepojistnePredchozi;
                            break;
                        case 11:
                            r.M11 = NepojistnePredchozi;
                            break;
                        case 12:
                            r.M12 = NepojistnePredchozi;
                            break;
                    }
                }

                // The covered-day total goes to ZapocteneDny, and the deduction total, carried
                // overflow included, goes to VylouceneDny.
                r.ZapocteneDny = vylouceneDnyAll;
                r.VylouceneDny = dobyOdectu;

                r.VymerovaciZaklad = vymerovaciZaklad;

                r.DatumOd = datumOd1Radku;
                r.DatumDo = datumDo1Radku;
            }

            // Events are resumed only after all rows are filled, so the row totals are set before
            // change handlers run.
            Prubeh.ResumeChangedEvents();
        }

    }
}
