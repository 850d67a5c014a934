/*
 * Four closing states, numbered 0 to 3 in declaration order, with Stornováno last.
 */
namespace Torravio.Framework
{
    public enum StavUzaverkyMajetkuEnum
    {
        Otevřeno, Probíhá_uzávěrka, Uzavřeno, Stornováno
    }
}
