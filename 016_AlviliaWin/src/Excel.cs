/*
 * A task type derived from Uloha, adding no members.
 */
using Alvilia.Aplikace;
using Torravio.Framework;
using Alvilia.Win;

namespace Alvilia.Win
{
    public class Excel: Uloha
    {
    }
}
