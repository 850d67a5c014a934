using Alvilia.Aplikace.Workflow;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Alvilia.Aplikace.Doklady.Workflows;

public class ODFendeVan1 : AXWorkflow<ObjednavkaDosla, StavObjednavkyDosle>
{
  public virtual bool JeObjednavkaValidni(ObjednavkaDosla data)
  {
    return true;
  }

  public virtual void AutomatickeSchvaleni(ObjednavkaDosla data)
  {
  }

  public virtual bool JeObjednavkaSchválena(ObjednavkaDosla data)
  {
    AutomatickeSchvaleni(data);
    return data.Schvaleno;
  }

  /// <summary>
  /// Unlike the state-machine variants, each arrow carries its own condition, and the first
  /// matching rule decides.
  /// </summary>
  protected override bool ExistujeSipka(ObjednavkaDosla data, StavObjednavkyDosle zeStavu, StavObjednavkyDosle doStavu)
  {
    int kHotoveObjednavceCastka = 1;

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

    // A missing source state is treated as Neurčeno. doStavu is dereferenced without a check, so
    // it must not be null.
    SystemoveStavyObjednavkyEnum ze = zeStavu?.SystemovyStav ?? SystemoveStavyObjednavkyEnum.Neurčeno;
    SystemoveStavyObjednavkyEnum doS = doStavu.SystemovyStav;
    string ZAL = "ZAL";
    bool jeZaplacenaHotovou = data.ZpusobUhrady?.Kod == ZAL;

    // Cancellation from any state needs at least one line and all lines closed.
    if (doS == SystemoveStavyObjednavkyEnum.Zrušeno)
    {
      if (data.PozadavkyNaProdukt.Any())
      {
        return data.PozadavkyNaProdukt.All(x => x.Uzavreno);
      }
      return false;
    }

    if (ze == SystemoveStavyObjednavkyEnum.Neurčeno && doS ==
      SystemoveStavyObjednavkyEnum.Zápis) return true;

    if (ze == SystemoveStavyObjednavkyEnum.Zápis && doS ==
      SystemoveStavyObjednavkyEnum.Schválení) return JeObjednavkaValidni(data) && !data.JeRozpracovan;

    // With payment method "ZAL" and at least 1 still owed on the deposit invoice, approval may
    // lead only to the payment request, which blocks the move to Vráceno below.
    if (ze == SystemoveStavyObjednavkyEnum.Schválení && jeZaplacenaHotovou && 
      data.ZalohovaFaktura?.CastkaZbyvaUhradit >= kHotoveObjednavceCastka)
    {
      if (doS == SystemoveStavyObjednavkyEnum.VyzvaKZaplacení)
      {
        return JeObjednavkaSchválena(data);
      }
      return false;
    }

    if (ze == SystemoveStavyObjednavkyEnum.Schválení && doS ==
      SystemoveStavyObjednavkyEnum.Vráceno) return JeObjednavkaSchválena(data);

    if (ze == SystemoveStavyObjednavkyEnum.Vráceno && doS ==
      SystemoveStavyObjednavkyEnum.Kompletace) return data.PozadavkyNaProdukt.All(x => x.Mnozstvi > 0);

    if (ze == SystemoveStavyObjednavkyEnum.VyzvaKZaplacení && doS ==
      SystemoveStavyObjednavkyEnum.CekaniNaPlatbu) return data.ZalohovaFaktura is not null;

    // K2 - objednávka je krytá a je k proskladnění
    // K3 - je vystavena objednávka na doskladnění
    // K4 - objednávka je rozpracována s dodavatelem
    // K5 - objednávka byla schválena dodavatelem

    // Pokud je vystavená objednávka zrušená, lze z Kompletace přejít jen do K1
    if (ze == SystemoveStavyObjednavkyEnum.Kompletace)
    {
      // A cancelled issued order overrides the stock check that follows.
      if (data.ObjednavkaVystavena?.SystemovyStav == SystemoveStavyObjednavkyEnum.Zrušeno)
      {
        return doStavu.Kod == k1;
      }
    }

    if (ze == SystemoveStavyObjednavkyEnum.Kompletace)
    {
      // pokud jsou všechny pozadavky na výrobek buďto neskladové nebo kryté skladem, pokračuje se vyskladněním
      // u ostatnich se pokracuje pres kroky K2-K5
      if (data.PozadavkyNaProdukt.All(x => x.Produkt?.JeSkladovaPolozka != true || (x.Produkt.DalsiCleneni == 0 && x.KDispozici >= x.PotvrzeneMnozstvi) ||
      (x.Produkt.DalsiCleneni != 0 && (x.Serie?.Skladem ?? false))))
      {
        // This registration number goes straight from Kompletace to Vybaveno; all other subjects
        // go to dispensing.
        if (data.Subjekt?.Firma?.Ico != "25860968") // vyskladneni pro ostatni subjekty
          return doS == SystemoveStavyObjednavkyEnum.Vyskladnění;
        else if (data.Subjekt?.Firma?.Ico == "25860968")
          return doS == SystemoveStavyObjednavkyEnum.Vybaveno;
      }
      else
      {
        // provede se rozpracovani
        if (data.ObjednavkaVystavena?.PozadavkyNaProdukt.All(y => y.PotvrzeneMnozstvi > 0) == true)
        {
          return doStavu.Kod == k5;
        }
        // nebo se provadeji zmeny v jiz rozpracovane (tedy stav 5 lze preskocit k 4)
        else if (data.ObjednavkaVystavena?.PozadavkyNaProdukt.All(y => y.Mnozstvi > 0) == true)
        {
          return doStavu.Kod == k4;
        }
        // nebo se schvali
        else if (data.ObjednavkaVystavena?.Schvaleno ?? false)
        {
          return doStavu.Kod == k3;
        }
        // navratit se na K2
        else if (data.ObjednavkaVystavena is not null && !data.JeRozpracovan)
        {
          return doStavu.Kod == k2;
        }
      }
    }

    // Z Vyskladnění do Vybaveno lze přejít pokud všechny požadavky na produkt jsou dodané nebo uzavřené
    if (ze == SystemoveStavyObjednavkyEnum.Vyskladnění && doS ==
        SystemoveStavyObjednavkyEnum.Vybaveno) return data.PozadavkyNaProdukt.All(x => (x.DodanoRadek != null) || x.Uzavreno);

    if (ze == SystemoveStavyObjednavkyEnum.Vybaveno && doS ==
          SystemoveStavyObjednavkyEnum.Kompletace)
    {
      // For the special registration number this return is not allowed; the check falls through to
      // false.
      if (data.Subjekt?.Firma?.Ico != "25860968") // navrat do kompletace pro ostatni subjekty
        return data.PozadavkyNaProdukt.Any(x => x.DodanoRadek is null && !x.Uzavreno);
    }

    if (ze == SystemoveStavyObjednavkyEnum.Zrušeno && doS ==
      SystemoveStavyObjednavkyEnum.Zápis) return data.PozadavkyNaProdukt.Any(x => !x.Uzavreno);

    return false;
  }
}
