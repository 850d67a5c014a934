namespace Alvilia.Aplikace
{
    /// <summary>
    /// Položka saldokonta, kterou zaúčtování mzdového dokladu potřebuje: srážka ze mzdy (příjemce,
    /// účet a symboly platby), pohledávka nebo závazek z mezd, nebo jiné saldokonto zaměstnance.
    /// Podle <see cref="Kod"/> se při zaúčtování dohledá nebo založí <see cref="PolozkaSaldokonta"/>.
    /// </summary>
    public class CursorSaldokontoMzdy
    {
        /// <summary>Kód položky saldokonta (PolozkaSaldokonta.Polozka).</summary>
        public string Kod { get; set; }
        public DruhPolozkySaldaEnum Druh { get; set; }
        /// <summary>Příjemce platby (u jiného saldokonta se nepřenáší).</summary>
        public Subjekt Subjekt { get; set; }
        public string CisloBU { get; set; }
        public string VS { get; set; }
        public string KS { get; set; }
        public string SS { get; set; }
        public string Popis { get; set; }
        /// <summary>Položka saldokonta dohledaná nebo založená pro <see cref="Kod"/>.</summary>
        public PolozkaSaldokonta PolozkaSaldokonta { get; set; }
    }
}
