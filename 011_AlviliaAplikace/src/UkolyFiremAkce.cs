/*
 * Company activities action typed to tasks, with no members of its own.
 */
using DevExpress.Data.Filtering;
using System.Windows.Forms;

using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class UkolyFiremAkce : AktivityFiremAkceBase<Ukol>
    {
    }
}
