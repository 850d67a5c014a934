/*
 * Registers the KnihaVyuctovaniDPZC task, which opens the generic FormKniha list for
 * VyuctovaniDPZC records and adds no logic beyond that.
 */
using System.Windows.Forms;

using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;

using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
  
  public class KnihaVyuctovaniDPZC : Uloha
  {
    public KnihaVyuctovaniDPZC()
    {
      Name = "KnihaVyuctovaniDPZC";
      Caption = "Kniha Vyúčtování DPZČ";
    }

    protected override object GetFormInternal()
    {
      return new FormKniha<VyuctovaniDPZC>();

    }
  }
}
