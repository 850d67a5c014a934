/*
 * Declares an empty public class, Akceme.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
namespace Alvilia.Aplikace
{
    public class Akceme
    {
    }
}
