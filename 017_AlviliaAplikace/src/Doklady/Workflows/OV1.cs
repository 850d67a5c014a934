using Alvilia.Aplikace.Workflow;
using System.Linq;

namespace Alvilia.Aplikace.Doklady.Workflows;

public class OV1 : AXEnumStateMachine<ObjednavkaVystavena, StavObjednavkyVystavene, SystemoveStavyObjednavkyEnum>
{
  /// <summary>
  /// Vyskladnění requires every item to have a positive confirmed quantity. An empty list passes.
  /// </summary>
  public override bool LzePrejitDoStavu(StavObjednavkyVystavene stav, SystemoveStavyObjednavkyEnum s, ObjednavkaVystavena data)
  {
    switch (s)
    {
      case SystemoveStavyObjednavkyEnum.Neurčeno:
        return false;

      case SystemoveStavyObjednavkyEnum.Zápis:
        return true;

      case SystemoveStavyObjednavkyEnum.Schválení:
        return data.PozadavkyNaProdukt.Any(x => (x.Pozadovano > 0 || x.Mnozstvi > 0));

      case SystemoveStavyObjednavkyEnum.Doplnění:
        return data.Schvaleno;

      case SystemoveStavyObjednavkyEnum.Kompletace:
        return data.PozadavkyNaProdukt.Any(x => x.Mnozstvi > 0);

      case SystemoveStavyObjednavkyEnum.Vyskladnění:
        return data.PozadavkyNaProdukt.All(x => x.PotvrzeneMnozstvi > 0);

      case SystemoveStavyObjednavkyEnum.Vybaveno:
        // Vybaveno needs either a delivered line or a finished order. Then each item must be
        // delivered or closed.
        if (data.PozadavkyNaProdukt.Any(x => x.DodanoRadek != null) || data.JeDokoncen)
          return data.PozadavkyNaProdukt.All(x => x.DodanoRadek != null || x.Uzavreno);

        return false;

      case SystemoveStavyObjednavkyEnum.Zrušeno:
        return data.JeStornovano();

      default:
        return false;
    }
  }

  protected override bool ExistujeSipka(
    StavObjednavkyVystavene S1, SystemoveStavyObjednavkyEnum s1,
    StavObjednavkyVystavene S2, SystemoveStavyObjednavkyEnum s2)
  {
    // Besides the single forward chain, Zrušeno and Vybaveno are accepted from any source state.
    // So Vybaveno can be entered without passing Vyskladnění.
    if (!(
      (s1 == SystemoveStavyObjednavkyEnum.Neurčeno && s2 == SystemoveStavyObjednavkyEnum.Zápis) ||
      (s1 == SystemoveStavyObjednavkyEnum.Zápis && s2 == SystemoveStavyObjednavkyEnum.Schválení) ||
      (s1 == SystemoveStavyObjednavkyEnum.Schválení && s2 == SystemoveStavyObjednavkyEnum.Doplnění) ||
      (s1 == SystemoveStavyObjednavkyEnum.Doplnění && s2 == SystemoveStavyObjednavkyEnum.Kompletace) ||
      (s1 == SystemoveStavyObjednavkyEnum.Kompletace && s2 == SystemoveStavyObjednavkyEnum.Vyskladnění) ||
      (s1 == SystemoveStavyObjednavkyEnum.Vyskladnění && s2 == SystemoveStavyObjednavkyEnum.Vybaveno) ||
      (s2 == SystemoveStavyObjednavkyEnum.Zrušeno) ||
      (s2 == SystemoveStavyObjednavkyEnum.Vybaveno)
      ))
    {
      return false;
    }

    return true;
  }
}
