/*
 * Card form for NemocenskeHlaseni records; it adds nothing to FormKarta and can be built without a
 * task.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

/// <summary>
/// Karta nemocenskeho hlaseni
/// </summary>
public class KartaNemocenskeHlaseniForm : FormKarta<NemocenskeHlaseni>
{
    public KartaNemocenskeHlaseniForm(AXFormTask? task = null) : base(task)
    {
    }
}
