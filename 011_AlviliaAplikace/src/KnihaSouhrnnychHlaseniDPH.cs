/*
 * Defines the task named after its class, with the caption "Kniha souhrnných hlášení". Its form is
 * a generic FormKniha listing SouhrnneHlaseniDPH objects.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.AXForm;
using Alvilia.Aplikace.Core.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
  public class KnihaSouhrnnychHlaseniDPH : Uloha
  {
    public KnihaSouhrnnychHlaseniDPH()
    {
      Name = nameof(KnihaSouhrnnychHlaseniDPH);
      Caption = "Kniha souhrnných hlášení";
    }
    protected override object GetFormInternal()
    {
      return new FormKniha<SouhrnneHlaseniDPH>();
    }

  }
}
