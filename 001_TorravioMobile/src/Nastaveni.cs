/*
 * Application settings flags; UkladatPrubezneSkladoveDoklady is on by default.
 */
namespace Torravio.Mobile
{
    public class Nastaveni
    {
        public bool ZobrazovatRychlySkener { get; set; }
        public bool PouzeMobilniSkladnik { get; set; }

        public bool UkladatPrubezneSkladoveDoklady { get; set; } = true;
    }
}
