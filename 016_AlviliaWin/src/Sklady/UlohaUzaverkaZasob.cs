
/*
 * Declares a task whose base class is bound to the WinFormUzaverkaZasob form type.
 */
namespace Alvilia.Win.Sklady
{
    /// <summary>
    /// Uzávěrka zásob skladu.
    /// </summary>
    public class UlohaUzaverkaZasob : UlohaProWinFormKlasik<WinFormUzaverkaZasob>
    {
        public UlohaUzaverkaZasob()
        {
            // nameof yields "UlohaUzaverkaZasob", so Name follows any rename of the class.
            Name = nameof(UlohaUzaverkaZasob);
        }
    }
}
