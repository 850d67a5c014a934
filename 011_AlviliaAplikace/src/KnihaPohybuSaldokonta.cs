using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.AXForm;
using Torravio.Framework.AXPlugins;
using Alvilia.Aplikace.Core.Forms;
using Alvilia.Aplikace.Core.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
  public class KnihaPohybuSaldokonta : Uloha
  {
    public KnihaPohybuSaldokonta()
    {
      Name = nameof(KnihaPohybuSaldokonta);
      Caption = "Pohyby saldokontní položky";
    }
    /// <summary>
    /// Opens the ledger form over the movements of open items.
    /// </summary>
    protected override object GetFormInternal()
    {
      return new FormKniha<PohybSaldokonta>();
    }

  }
}
