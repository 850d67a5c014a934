using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.AXForm;
using Torravio.Framework.AXPlugins;
using Alvilia.Aplikace.Core.Forms;
using Alvilia.Aplikace.Core.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
  public class KnihaPriznaniDPH : Uloha
  {
    public KnihaPriznaniDPH()
    {
      Name = nameof(KnihaPriznaniDPH);
      Caption = "Kniha přiznání DPH";
    }
    /// <summary>
    /// Opens the ledger form over VAT return records.
    /// </summary>
    protected override object GetFormInternal()
    {
      return new FormKniha<PriznaniKDPH>();
    }

  }
}
