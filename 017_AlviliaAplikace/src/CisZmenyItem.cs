namespace Alvilia.Aplikace
{
    /// <summary>
    /// Druh změny dokladu, kterou mobilní aplikace čísluje.
    /// </summary>
    public enum CisZmenyDataObjektu
    {
        Vkladatprubezne
    }

    /// <summary>
    /// Očíslovaná změna položek dokladu (pořadí změn v rámci dokladu); vrácená změna nese Revertovano.
    /// </summary>
    public class CisZmenyItem
    {
        public int Cislo { get; set; }
        public object Polozka { get; set; }
        public CisZmenyDataObjektu Druh { get; set; }
        public bool Revertovano { get; set; }
    }
}
