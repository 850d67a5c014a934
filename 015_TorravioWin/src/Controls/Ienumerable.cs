/*
 * Declares an empty internal generic class whose only member is a parameterless constructor.
 */
namespace Torravio.Win.Controls
{
    internal class Ienumerable<T>
    {
        public Ienumerable()
        {
        }
    }
}
