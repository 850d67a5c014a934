using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.AXForm;
using Torravio.Framework.AXPlugins;
using Alvilia.Aplikace.Core.Forms;
using Alvilia.Aplikace.Core.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
  public class KnihaKontrolnichHlaseniDPH : Uloha
  {
    public KnihaKontrolnichHlaseniDPH()
    {
      Name = nameof(KnihaKontrolnichHlaseniDPH);
      Caption = "Kniha kontrolních hlášení";
    }
    /// <summary>
    /// Opens the ledger form over control statement records.
    /// </summary>
    protected override object GetFormInternal()
    {
      return new FormKniha<KontrolniHlaseniDPH>();
    }

  }
}
