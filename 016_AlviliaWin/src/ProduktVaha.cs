/*
 * One product line whose VahaCelkem is recomputed on each read as Mnozstvi × Vaha, so 3 × 2.5
 * gives 7.5.
 */
namespace Alvilia.Win
{
    public class ProduktVaha
    {
        public string Produkt { get; set; }
        public string Url { get; set; }
        public double Mnozstvi { get; set; }
        public double Vaha { get; set; }
        public double VahaCelkem 
        { 
            get { return Mnozstvi * Vaha; }
        }
    }
}
