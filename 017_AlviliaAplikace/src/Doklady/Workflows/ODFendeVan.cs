using Alvilia.Aplikace.Workflow;
using System.Linq;

namespace Alvilia.Aplikace.Doklady.Workflows;

public class ODFendeVan : AXEnumStateMachine<ObjednavkaDosla, StavObjednavkyDosle, SystemoveStavyObjednavkyEnum>
{
  // Pro objednavky v Dokonceno nebo Stornovano vrati -1
  public override int PoradiProchazeniStavu(StavObjednavkyDosle stav)
  {
    if (stav?.SystemovyStav == SystemoveStavyObjednavkyEnum.Vybaveno ||
     stav?.SystemovyStav == SystemoveStavyObjednavkyEnum.Zrušeno)
      return -1;
    return base.PoradiProchazeniStavu(stav);
  }

  /// <summary>
  /// Overridable hooks; the base versions accept every order and approve nothing automatically.
  /// </summary>
  public virtual bool JeObjednavkaValidni(ObjednavkaDosla data)
  {
    return true;
  }

  public virtual void AutomatickeSchvaleni(ObjednavkaDosla data)
  {
  }

  /// <summary>
  /// Runs automatic approval first, so the returned flag reflects any approval it has just made.
  /// </summary>
  public virtual bool JeObjednavkaSchválena(ObjednavkaDosla data)
  {
    AutomatickeSchvaleni(data);
    return data.Schvaleno;
  }

  /// <summary>
  /// Rules are checked in order and the first match wins, so the system-state checks come before
  /// the K1-K5 step codes, which are matched on stav.Kod.
  /// </summary>
  public override bool LzePrejitDoStavu(StavObjednavkyDosle stav, SystemoveStavyObjednavkyEnum s, ObjednavkaDosla data)
  {
    int kHotoveObjednavceCastka = 1;
    string k1 = "K1";
    string k2 = "K2";
    string k3 = "K3";
    string k4 = "K4";
    string k5 = "K5";

    // Only the payment method code "ZAL" triggers the payment request path.
    bool jeZaplacenaHotovou = data.ZpusobUhrady?.Kod == "ZAL";
    // Both flags require at least one line with all lines closed; the completion flag decides
    // between cancelled and finished.
    bool jeZrušena = data.PozadavkyNaProdukt.Any() && data.PozadavkyNaProdukt.All(x => x.Uzavreno) && !data.JeDokoncen;
    bool jeDokončena = data.PozadavkyNaProdukt.Any() && data.PozadavkyNaProdukt.All(x => x.Uzavreno) && data.JeDokoncen;

    // Vše je ve stavu Neurčeno
    if (s == SystemoveStavyObjednavkyEnum.Neurčeno)
    {
      return true;
    }

    // Do zrušeno se lze dostat jen pokud jsou všechny pozadavky uzavřené
    if (s == SystemoveStavyObjednavkyEnum.Zrušeno)
    {
      return jeZrušena;
    }

    // K1-K5 jsou kroky, pro je těchto stavů
    // K1  - objednávka není krytá vystavenou objednávkou
    // K2 - objednávka je krytá a je k proskladnění
    // K3 - je vystavena objednávka na doskladnění
    // K4 - objednávka je rozpracována s dodavatelem
    // K5 - objednávka byla schválena dodavatelem

    if (s == SystemoveStavyObjednavkyEnum.Schválení)
    {
      return true;
    }

    if (s == SystemoveStavyObjednavkyEnum.VyzvaKZaplacení)
    {
      return JeObjednavkaSchválena(data) && jeZaplacenaHotovou;
    }

    if (s == SystemoveStavyObjednavkyEnum.Vráceno)
    {
      return JeObjednavkaSchválena(data);
    }

    if (s == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu)
    {
      // Is false while there is no deposit invoice, because a lifted comparison with null yields
      // false.
      return data.ZalohovaFaktura?.CastkaZbyvaUhradit < kHotoveObjednavceCastka;
    }

    if (stav?.Kod == k1)
    {
      // Is true for an order with no lines, since All on an empty sequence is true.
      return data.PozadavkyNaProdukt.All(x => x.Mnozstvi > 0);
    }

    if (stav?.Kod == k5)
    {
      var objednavkaVystavena = data.ObjednavkaVystavena;

      if (objednavkaVystavena is null)
      {
        return false;
      }

      return objednavkaVystavena.PozadavkyNaProdukt.All(x => x.PotvrzeneMnozstvi > 0);
    }

    if (stav?.Kod == k4)
    {
      var objednavkaVystavena = data.ObjednavkaVystavena;

      if (objednavkaVystavena is null)
      {
        return false;
      }

      return objednavkaVystavena.PozadavkyNaProdukt.All(x => x.Mnozstvi > 0);
    }

    if (stav?.Kod == k3)
    {
      return data.ObjednavkaVystavena?.Schvaleno ?? false;
    }

    if (stav?.Kod == k2)
    {
      // Není ještě rozpracováno
      if (data.ObjednavkaVystavena is not null && !data.ObjednavkaVystavena.JeRozpracovan && data.ObjednavkaVystavena.PozadavkyNaProdukt.Any())
      {
        return !data.ObjednavkaVystavena.PozadavkyNaProdukt.All(x => x.Uzavreno);
      }

      return false;
    }

    // do Vyskladnění se lze dostat pokud všechny pozadavky na výrobek jsou buďto neskladové nebo
    // jsou kryté skladem
    bool produktySkladem = data.PozadavkyNaProdukt.All(x => x.Produkt?.JeSkladovaPolozka != true || (x.Produkt.DalsiCleneni == 0 && x.KDispozici >= x.PotvrzeneMnozstvi) || x.Produkt.DalsiCleneni != 0 &&
    (x.Serie?.Skladem == true || x.Serie?.Prodano == true));
    // For these two registration numbers, stock coverage alone lets the order reach Vybaveno
    // without delivered lines.
    bool konvertPelroVel = produktySkladem && (data.Subjekt?.Firma?.Ico == "25860968" || data.Subjekt?.Firma?.Ico == "08516359");

    if (s == SystemoveStavyObjednavkyEnum.Vyskladnění)
    {
      return produktySkladem;
    }

    if (s == SystemoveStavyObjednavkyEnum.Vybaveno)
    {
      if (jeDokončena)
      {
        return true;
      }
      // A cancelled order cannot reach Vybaveno through the delivery rule.
      if (!jeZrušena)
      {
        if (!konvertPelroVel)
          return data.PozadavkyNaProdukt.All(x => x.DodanoRadek != null || x.Uzavreno);
        else
          return true;
      }

      return false;
    }

    return false;
  }

  protected override bool ExistujeSipka(
		StavObjednavkyDosle S1, SystemoveStavyObjednavkyEnum s1,
		StavObjednavkyDosle S2, SystemoveStavyObjednavkyEnum s2)
	{
    // K1-K5 jsou kroky, pro je těchto stavů
    // K1  - objednávka není krytá vystavenou objednávkou
    // K2 - objednávka je krytá a je k proskladnění
    // K3 - je vystavena objednávka na doskladnění
    // K4 - objednávka je rozpracována s dodavatelem
    // K5 - objednávka byla schválena dodavatelem

    string k1 = "K1";
    string k2 = "K2";
    string k3 = "K3";
    string k4 = "K4";
    string k5 = "K5";

    // New orders start at approval here; there is no Rozpracováno step.
    if (s1 == SystemoveStavyObjednavkyEnum.Neurčeno && s2 == SystemoveStavyObjednavkyEnum.Schválení) return true;

    // Cancellation and Vybaveno are reachable from any state.
    if (s2 == SystemoveStavyObjednavkyEnum.Zrušeno || s2 ==
      SystemoveStavyObjednavkyEnum.Vybaveno) return true;

    if (s1 == SystemoveStavyObjednavkyEnum.Schválení && s2 ==
      SystemoveStavyObjednavkyEnum.Vráceno) return true;

    if (s1 == SystemoveStavyObjednavkyEnum.Vráceno && s2 ==
      SystemoveStavyObjednavkyEnum.VyzvaKZaplacení) return true;

    if (s1 == SystemoveStavyObjednavkyEnum.VyzvaKZaplacení && s2 ==
      SystemoveStavyObjednavkyEnum.CekaniNaPlatbu) return true;

    if (s1 == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu)
    {
      if (S2?.Kod == k1) return true;
    }

    if (s1 == SystemoveStavyObjednavkyEnum.Vráceno)
    {
      if (S2?.Kod == k1) return true;
    }

    // Stock-covered orders skip from K1 straight to dispensing; the rest go through K2-K5 in turn
    // and leave from K5.
    if (S1?.Kod == k1 && s2 == SystemoveStavyObjednavkyEnum.Vyskladnění) return true;

    if (S1?.Kod == k1)
    {
      if (S2?.Kod == k2) return true;
    }

    if (S1?.Kod == k2)
    {
      if (S2?.Kod == k3) return true;
    }

    if (S1?.Kod == k3)
    {
      if (S2?.Kod == k4) return true;
    }

    if (S1?.Kod == k4)
    {
      if (S2?.Kod == k5) return true;
    }

    if (S1?.Kod == k5 && s2 == SystemoveStavyObjednavkyEnum.Vyskladnění) return true;

    return false;
  }
}
