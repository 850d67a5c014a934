/*
 * Defines the monthly employee record for one Rok and Mesic, linked to its employee through the
 * Zamestnanec-MesicniUdaje association. It adds read-only day and hour counts for that month.
 * KalendarniDny and PracovniDny clip the calendar month to the employee's start and end dates
 * before counting days through BLMzdy or BLMzdyZalnovio. PracovniHodiny multiplies PracovniDny by
 * DenniUvazek, or sums working shifts when the employee has a shift template. PracovniDny and
 * PracovniHodiny cache results in private fields keyed only by Rok and Mesic.
 */
using System;
using System.Linq;

using DevExpress.Xpo;
using Alvilia.Komunikace;

using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [Mzdy]
    [DataInfo("Zaměstnanec měsíc")]
    public partial class ZamestnanecMesic : DatovyObjekt
    {
        #region Members

        [AXBindable("KD")]
        public decimal KalendarniDny
        {
            get
            {
                // Clips the month to employment, e.g. 2/2024 with start 2024-02-10 and no end
                // gives 10.–29. 2. If employment starts after the month or ends before it, the
                // range is empty and 0 is returned.
                var datumOd = new DateTime(Rok, Mesic, 1);
                var datumDo = datumOd.AddMonths(1).AddDays(-1);
                if (this.Zamestnanec.DatumNastupu > datumOd)
                {
                    datumOd = this.Zamestnanec.DatumNastupu;
                }

                if (this.Zamestnanec.DatumUkonceni is DateTime datumUkonceni)
                {
                    if (datumUkonceni < datumDo)
                    {
                        datumDo = datumUkonceni;
                    }
                }

                if (datumOd > datumDo)
                {
                    return 0;
                }

                return BLMzdy.DejDnyVObdobi(datumOd, datumDo, BLMzdy.KtereDnyEnum.Kalendářní_dny);
            }
        }

        /// <summary>
        /// The cache keys start at 0, so the first read for a real year and month always computes.
        /// Later reads for the same Rok and Mesic return _PD without recomputing.
        /// </summary>
        private decimal _PDproRok = 0;
        private decimal _PDproMesic = 0;
        private decimal _PD = 0;

        [AXBindable("PD")]
        public decimal PracovniDny
        {
            get
            {
                if (_PDproRok != Rok || _PDproMesic != Mesic)
                {
                    var datumOd = new DateTime(Rok, Mesic, 1);
                    var datumDo = datumOd.AddMonths(1).AddDays(-1);
                    // The keys are stored before computing, so the clipping and the day count
                    // below decide what later reads return for this month.
                    _PDproRok = Rok;
                    _PDproMesic = Mesic;

                    if (this.Zamestnanec.DatumNastupu > datumOd)
                    {
                        datumOd = this.Zamestnanec.DatumNastupu;
                    }

                    if (this.Zamestnanec.DatumUkonceni is DateTime datumUkonceni)
                    {
                        if (datumUkonceni < datumDo)
                        {
                            datumDo = datumUkonceni;
                        }
                    }

                    if (datumOd > datumDo)
                    {
                        _PD = 0;
                    }
                    else
                    {
                        #region výpočet PD
                        // Counts with KtereDnyEnum.PD_Svátky and passes the employee, so the
                        // result comes from BLMzdyZalnovio rather than the BLMzdy call used for
                        // KalendarniDny.
                        _PD = BLMzdyZalnovio.DejDnyVObdobi2(datumOd, datumDo, BLMzdyZalnovio.KtereDnyEnum.PD_Svátky, this.Zamestnanec);
                        #endregion
                    }
                }
                return _PD;
            }
        }

        private decimal _PHproRok = 0;
        private decimal _PHproMesic = 0;
        private decimal _PH = 0;

        [AXBindable("PH")]
        public decimal PracovniHodiny
        {
            get
            {
                // Without a shift template, hours = working days × daily hours, e.g. 21 × 8 = 168,
                // recomputed on every read. The _PH cache keys apply only to the template branch.
                if (Zamestnanec.SablonaRozvrhuSmen == null)
                {
                    _PH = PracovniDny * DenniUvazek;
                }
                else
                {
                    #region Pokud se v číst v tutto měsíci a roce
                    if (_PHproRok != Rok || _PHproMesic != Mesic)
                    {
                        var pocatekMesice = new DateTime(Rok, Mesic, 1);
                        var konecMesice = pocatekMesice.AddMonths(1).AddDays(-1);

                        decimal hodinyCelkem = 0;
                        // Adds Uvazek of shifts dated within the whole calendar month whose
                        // DruhSmeny is set and JePracovni. This range is not clipped to the
                        // employment dates.
                        foreach (var akt in this.Zamestnanec.Osoba.Smeny.Where(x => x.ZakladniDobaOd.Date >= pocatekMesice && x.ZakladniDobaOd.Date <= konecMesice && x.DruhSmeny != null && x.DruhSmeny.JePracovni))
                        {
                            hodinyCelkem += akt.Uvazek;
                        }
                        _PH = hodinyCelkem;
                        _PHproRok = Rok;
                        _PHproMesic = Mesic;
                    }
                    #endregion
                }
                return _PH;
            }
        }
        

        /// <summary>
        /// Převod Hodin
        /// </summary>
        [AXBindable("Převod Hodin")]
        public TimeSpan PrevodHodin
        {
            get { return GetMemberValue("PrevodHodin", ref _PrevodHodin); }
            set { SetMemberValue("PrevodHodin", value, ref _PrevodHodin); }
        }
        private TimeSpan _PrevodHodin;


        /// <summary>
        /// Měsíc
        /// </summary>
        [AXBindable("Měsíc")]
        public int Mesic
        {
            get { return GetMemberValue("Mesic", ref _Mesic); }
            set { SetMemberValue("Mesic", value, ref _Mesic); }
        }
        private int _Mesic;


        /// <summary>
        /// Rok
        /// </summary>
        [AXBindable("Rok")]
        public int Rok
        {
            get { return GetMemberValue("Rok", ref _Rok); }
            set { SetMemberValue("Rok", value, ref _Rok); }
        }
        private int _Rok;

        /// <summary>
        /// Zaměstnanec
        /// </summary>
        [AXBindable("Zaměstnanec")]
        [Association("Zamestnanec-MesicniUdaje")]
        public Zamestnanec Zamestnanec
        {
            get { return GetMemberValue("Zamestnanec", ref _Zamestnanec); }
            set { SetMemberValue("Zamestnanec", value, ref _Zamestnanec); }
        }
        private Zamestnanec _Zamestnanec;

        /// <summary>
        /// Měsíc/Rok
        /// </summary>
        [AXBindable("Měsíc/Rok")]
        [PersistentAlias("Trim(ToStr(Mesic))+'/'+Trim(ToStr(Rok))")]
        public string MesicRok
        {
            // The C# getter builds the same "Mesic/Rok" text as the alias, e.g. "3/2024".
            get { return $"{Mesic}/{Rok}"; }
        }


        #endregion

        #region Konstruktory

        public ZamestnanecMesic(DevExpress.Xpo.Session session) : base(session) { }

        #endregion

        public override bool GenerujeGUID
        {
            get { return false; }
        }

        public override string DejKratkyPopis()
        {
            // Year comes first here, e.g. "2024/3 " followed by the employee's ThisString. With no
            // employee, ?. yields null and only "2024/3 " remains.
            return $"{Rok}/{Mesic} " + this.Zamestnanec?.ThisString;
        }
    }
}
