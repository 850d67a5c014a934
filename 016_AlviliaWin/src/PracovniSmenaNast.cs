/*
 * Models one day of a work shift, combining stored recorded time, break and reported time with a
 * live estimate for today. The Evidovano and Prestavka getters add the result of
 * PridejDnesniDochazku only when Datum is today, so their values change with the clock on every
 * read. nadvykazano and naddochazka reduce comparisons to -1, 0 or 1.
 */
namespace Alvilia.Win;

public class PracovniSmenaNast
{
    /// <summary>
    /// Evidovaný čas
    /// </summary>
    private TimeSpan evidovano;
    private TimeSpan prestavka;

    public int Oid { get; set; }
    public DateTime Datum { get; set; }
    public float DenniFond { get; set; }
    public TimeSpan NeplacenaAbsence { get; set; }
    public TimeSpan Vykazano { get; set; }
    /// <summary>
    /// Označí, zdalisa jedná o poslední záznam směny
    /// </summary>
    public bool JeKonec { get; set; }
    /// <summary>
    /// Reported time minus unpaid absence. For example, 8:00 reported with 1:30 unpaid gives 6:30,
    /// and the result can be negative.
    /// </summary>
    public TimeSpan VzkazanoBezNVO => Vykazano.Add( -NeplacenaAbsence);
    public string CelodenniAbsence { get; set; }
    public int SmenaOid { get; set; }
    public TimeSpan Prestavka
    {
        get
        {
            bool jedeSmena = Datum.Date == DateTime.Today;
            return jedeSmena ? prestavka + PridejDnesniDochazku().prestavka : prestavka;
        }
        internal set => prestavka = value;
    }
    public TimeSpan Evidovano {
        get {
            bool jedeSmena = Datum.Date == DateTime.Today;
            return jedeSmena ? evidovano + PridejDnesniDochazku().evidovano : evidovano;
        }
        internal set => evidovano = value;
    }
    public DateTime? PosleniZaznamPrace { get; internal set; }

    /// <summary>
    /// Estimates the time since the last work record, ending at 16:30 on Datum or now if that is
    /// earlier. If no break is stored and the total exceeds 6 hours, 30 minutes move to the break.
    /// For example, 4:00 stored, last record at 12:00 and now 15:00 give rozdil 3:00 and a total of
    /// 7:00, so it returns (2:30, 0:30). Without a last record it returns zeros.
    /// </summary>
    private (TimeSpan evidovano, TimeSpan prestavka) PridejDnesniDochazku()
    {
        if (PosleniZaznamPrace == null)
            return (TimeSpan.Zero, TimeSpan.Zero);

        var cilCas = Datum.Date.AddHours(16).AddMinutes(30);
        if (DateTime.Now < cilCas)
            cilCas = DateTime.Now;

        var rozdil = cilCas - PosleniZaznamPrace.Value;
        if (prestavka == TimeSpan.Zero && (rozdil + evidovano).TotalHours > 6)
        {
            // zadej přestávku
            return (rozdil.Add(TimeSpan.FromMinutes(-30)), TimeSpan.FromMinutes(30));
        }

        return (rozdil, TimeSpan.Zero);
    }
    public TimeSpan Absence { get; internal set; }
    public TimeSpan Saldo { get; internal set; }
    public int? SaldoSalda { get; internal set; }
    public double SaldoHours => Saldo.TotalHours;

    public int nadvykazano
    {
        get
        {
            // Returns 1 when more time is reported than recorded, including today's estimate, -1
            // when less, and 0 when equal.
            if (Vykazano.Ticks > Evidovano.Ticks)
                return 1;
            else
            {
                if (Vykazano.Ticks < Evidovano.Ticks)
                    return -1;
                else
                    return 0;
            }
        }
    }
    public bool existujeabsence => !String.IsNullOrWhiteSpace(CelodenniAbsence);
    public bool vikend => (Datum.DayOfWeek == DayOfWeek.Saturday || Datum.DayOfWeek == DayOfWeek.Sunday);
    public int naddochazka
    {
        get
        {
            // Compares the daily fund only with the whole-hour component of Evidovano, so 7:45
            // counts as 7 and a fund of 8 yields 1.
            if (DenniFond > Evidovano.Hours)
                return 1;
            else
            {
                if (DenniFond < Evidovano.Hours)
                    return -1;
                else
                    return 0;
            }
        }
    }
}
