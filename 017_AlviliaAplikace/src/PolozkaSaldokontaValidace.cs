/*
 * Validates PolozkaSaldokonta objects and fills in their defaults through the AXDataRule change
 * callbacks. OnChanged branches on e.Reason. A new object gets default Druh, currency and rate. A
 * Subjekt change copies the subject name for the "other" kinds. Only a ValidateObject call runs
 * the checks, refreshes the paid amounts and copies the item's exchange rate to an attached
 * ZalohaVystavena or ZalohaDosla. The prefetch overrides only delegate to the base class.
 */
namespace Alvilia.Aplikace;

using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Torravio.Framework;
using DevExpress.Xpo;

[AXProxy(typeof (PolozkaSaldokonta))]
public class PolozkaSaldokontaValidace : AXDataRule<PolozkaSaldokonta>
{
    public PolozkaSaldokontaValidace(AXSpace dataSpace)
        : base(dataSpace)
    {
    }

    public override void OnPrefetch(PolozkaSaldokonta data)
    {
      base.OnPrefetch(data);
    }

    public override async Task OnPrefetchAsync(PolozkaSaldokonta data)
    {
      await base.OnPrefetchAsync(data);
    }

    /// <summary>
    /// Subjekt is the only property named here; a new collection is built on every read.
    /// </summary>
    public override Collection<string> PropertiesToValidate
    {
      get
      {
        return new Collection<string>() { "Subjekt" };
      }
    }

    public override void OnChanged(PolozkaSaldokonta data, IAXObjectChangedEventArgs e)
    {
      base.OnChanged(data, e);
      // Both the reason and IsNew are checked, so defaults go only to an object that is still
      // unsaved.
      if (e.Reason == IAXObjectChangedReasonEnum.New && data.IsNew)
      {
        data.Druh = DruhPolozkySaldaEnum.Jiné_saldokonto;
        data.Mena = data.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
        data.KurzMeny = 1f;
      }
      // NazevSubjektu is copied only for the three "other" kinds and only when Subjekt is not
      // null. Clearing Subjekt leaves the old name in place.
      if (e.Reason == IAXObjectChangedReasonEnum.Property && e.PropertyName == "Subjekt" && (data.Druh == DruhPolozkySaldaEnum.Jiná_pohledávka || data.Druh == DruhPolozkySaldaEnum.Jiný_závazek || data.Druh == DruhPolozkySaldaEnum.Jiné_saldokonto) && data.Subjekt != null)
        data.NazevSubjektu = data.Subjekt.ThisString;
      if (e.Reason != IAXObjectChangedReasonEnum.ValidateObject)
        return;
      // e.Error holds a single message, so a later failing check replaces this one.
      if ((double) data.KurzMeny == 0.0)
        e.Error = "Chybí kurz měny";
      // The paid totals are recomputed only when Pohyby is loaded, which avoids forcing a load.
      // JeNeuhrazena becomes true when any amount is left to pay.
      if (data.Pohyby.IsLoaded)
      {
        data.CastkaUhrazeno2 = data.CastkaUhrazeno;
        data.JeNeuhrazena = data.CastkaZbyvaUhradit != new Decimal();
      }
      // Kinds outside this list are rejected only on items with no Doklad.
      if (data.Druh != DruhPolozkySaldaEnum.Jiná_pohledávka && data.Druh != DruhPolozkySaldaEnum.Jiný_závazek && data.Druh != DruhPolozkySaldaEnum.Jiné_saldokonto && data.Druh != DruhPolozkySaldaEnum.Pohledávka_z_mezd && data.Druh != DruhPolozkySaldaEnum.Závazek_z_mezd && data.Druh != DruhPolozkySaldaEnum.Prijatá_záloha && data.Druh != DruhPolozkySaldaEnum.Poskytnuta_záloha && data.Doklad == null)
        e.Error = "Nepřípustný druh pro manuálně vytvořenou položku";
      if (data.Doklad is ZalohaVystavena doklad)
      {
        // A rate of 1 or less than or equal to 0 is not copied. For example, 25.3 is copied when
        // the document's rate is null or differs, but not when it is already 25.3.
        if ((double) data.KurzMeny > 0.0 && (double) data.KurzMeny != 1.0)
        {
          double? kurzMeny1 = (double?) doklad.KurzMeny;
          double kurzMeny2 = (double) data.KurzMeny;
          if ((kurzMeny1.GetValueOrDefault() == kurzMeny2 ? (!kurzMeny1.HasValue ? 1 : 0) : 1) != 0)
            doklad.KurzMeny = data.KurzMeny;
        }
        doklad.Objednavka?.ForceObjectValidation();
      }
      // The same copy rule applies to ZalohaDosla. Any other Doklad type, or a rate that is 1 or
      // not positive, ends validation here.
      if (!(data.Doklad is ZalohaDosla doklad1) || !((double) data.KurzMeny > 0.0) || (double) data.KurzMeny == 1.0)
        return;
      double? kurzMeny3 = (double?) doklad1.KurzMeny;
      double kurzMeny4 = (double) data.KurzMeny;
      if ((kurzMeny3.GetValueOrDefault() != kurzMeny4 ? 0 : (kurzMeny3.HasValue ? 1 : 0)) != 0)
        return;
      doklad1.KurzMeny = data.KurzMeny;
    }
}
