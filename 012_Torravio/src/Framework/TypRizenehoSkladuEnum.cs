namespace Torravio.Framework
{
    /// <summary>
    /// Managed warehouse modes, numbered from 0 upwards.
    /// </summary>
    public enum TypRizenehoSkladuEnum
    {
        // Skladování bez řízených pozic
        Zadny = 0,

        // Řízený sklad, ale bez velikosti výrobku (pro fungování řízeného skladu stačí pozice)
        Hromada = 1,

        // Řízený sklad se všemi funkcemi 
        Paleta = 2

    }
}
