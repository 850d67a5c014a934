/*
 * Beep takes a number and an optional warning flag, which defaults to false.
 */
namespace Torravio.Mobile
{
    public interface IBeeping
    {
        void Beep(int number, bool warning = false);
    }
}
