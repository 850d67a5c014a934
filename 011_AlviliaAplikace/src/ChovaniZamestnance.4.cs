using Alvilia.Aplikace.Forms;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public partial class ChovaniZamestnance : ChovaniDatVAplikaci
    {
    }
}
