/*
 * Keeps a RadekZL row's five price fields Cena1 to Cena5 in step with the CenaZL records held in
 * its ZakazkovyList.Ceny. Each slot pairs with the list's Cenik1 to Cenik5 and is only handled
 * when that Cenik is set. A record matches when it has the row's product, the slot's Cenik and the
 * list's SubjektProCeny. OnChanged loads the prices after load or a product change, then on a
 * price edit or on validation resets empty or default prices and writes the fields back through
 * zapisceny.
 */
using System.Linq;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{

  [AXProxy(typeof(RadekZL))]
  public class ValidaceRadkuZL : Validace<RadekZL>
  {

    public ValidaceRadkuZL(AXSpace dataSpace)
            : base(dataSpace)
    {
    }

    /// <summary>
    /// A new collection is built on every read; it names the product and the five price fields that
    /// OnChanged reacts to.
    /// </summary>
    public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
    {
      get
      {
        return new System.Collections.ObjectModel.Collection<string>()
                {
                  "Produkt", "Cena1", "Cena2", "Cena3", "Cena4", "Cena5"
                };
      }
    }

    /// <summary>
    /// The three checks below are independent and run in this order, so one event can match more
    /// than one of them.
    /// </summary>
    public override void OnChanged(RadekZL data, IAXObjectChangedEventArgs e)
    {
      if (e.Reason == IAXObjectChangedReasonEnum.AfterLoad)
      {
        nacticeny(data);
      }
      if (e.Reason == IAXObjectChangedReasonEnum.AfterApplyMemberValue)
      {
        // Runs for every applied member value, before the check for which property changed.
        data.ForceObjectSaving();
        if (e.PropertyName == "Produkt")
        {
          // Clearing Produkt sets Nazev to null; nacticeny then does nothing, so the old prices
          // stay in the fields.
          data.Nazev = data.Produkt?.Nazev;
          nacticeny(data);
        }
      }
      // && binds tighter than ||, so this runs for an applied value whose property name starts
      // with "Cena", or for any Validated event. A Produkt change does not enter here.
      if (e.Reason == IAXObjectChangedReasonEnum.AfterApplyMemberValue && e.PropertyName.StartsWith("Cena") || e.Reason == IAXObjectChangedReasonEnum.Validated)
      {
        // A zero price, or a price equal to its default when SubjektProCeny is set, is treated as
        // cleared and falls back to Cena1Vychozi. For example, Cena1 = 0 with Cena1Vychozi = 120
        // becomes 120.
        if (data.ZakazkovyList.Cenik1 != null)
        {
          if (data.Cena1 == 0 || (data.ZakazkovyList.SubjektProCeny != null && data.Cena1 == data.Cena1Vychozi))
          {
            //pokud legalne smazeme cenu (to muze nastat pouze pokud se vratime cenu z cenovych ploch na 0), odstranime cenu z DB, kde by se mohla bezet ve filtrovanych seznamech cen
            if (e.Reason == IAXObjectChangedReasonEnum.Validated && data.Produkt != null)
              data.ZakazkovyList.Ceny.Where(x => x.Produkt.Oid == data.Produkt.Oid && x.Cenik.Oid == data.ZakazkovyList.Cenik1.Oid && x.Subjekt == data.ZakazkovyList.SubjektProCeny)
                .FirstOrDefault()?.Delete();
            // The reset happens for both reasons; only the stored record's deletion is limited to
            // Validated with a product.
            data.Cena1 = data.Cena1Vychozi;
          }

        }
        // Same rule for slot 2, matched against Cenik2 and Cena2Vychozi.
        if (data.ZakazkovyList.Cenik2 != null)
        {
          if (data.Cena2 == 0 || (data.ZakazkovyList.SubjektProCeny != null && data.Cena2 == data.Cena2Vychozi))
          {
            //pokud legalne smazeme cenu (to muze nastat pouze pokud se vratime cenu z cenovych ploch na 0), odstranime cenu z DB, kde by se mohla bezet ve filtrovanych seznamech cen
            if (e.Reason == IAXObjectChangedReasonEnum.Validated && data.Produkt != null)
              data.ZakazkovyList.Ceny.Where(x => x.Produkt.Oid == data.Produkt.Oid && x.Cenik.Oid == data.ZakazkovyList.Cenik2.Oid && x.Subjekt == data.ZakazkovyList.SubjektProCeny)
                .FirstOrDefault()?.Delete();
            data.Cena2 = data.Cena2Vychozi;

          }

        }
        // Same rule for slot 3.
        if (data.ZakazkovyList.Cenik3 != null)
        {
          if (data.Cena3 == 0 || (data.ZakazkovyList.SubjektProCeny != null && data.Cena3 == data.Cena3Vychozi))
          {
            //pokud legalne smazeme cenu (to muze nastat pouze pokud se vratime cenu z cenovych ploch na 0), odstranime cenu z DB, kde by se mohla bezet ve filtrovanych seznamech cen
            if (e.Reason == IAXObjectChangedReasonEnum.Validated && data.Produkt != null)
              data.ZakazkovyList.Ceny.Where(x => x.Produkt.Oid == data.Produkt.Oid && x.Cenik.Oid == data.ZakazkovyList.Cenik3.Oid && x.Subjekt == data.ZakazkovyList.SubjektProCeny)
                .FirstOrDefault()?.Delete();
            data.Cena3 = data.Cena3Vychozi;
          }
        }
        // Same rule for slot 4.
        if (data.ZakazkovyList.Cenik4 != null)
        {
          if (data.Cena4 == 0 || (data.ZakazkovyList.SubjektProCeny != null && data.Cena4 == data.Cena4Vychozi))
          {
            //pokud legalne smazeme cenu (to muze nastat pouze pokud se vratime cenu z cenovych ploch na 0), odstranime cenu z DB, kde by se mohla bezet ve filtrovanych seznamech cen
            if (e.Reason == IAXObjectChangedReasonEnum.Validated && data.Produkt != null)
              data.ZakazkovyList.Ceny.Where(x => x.Produkt.Oid == data.Produkt.Oid && x.Cenik.Oid == data.ZakazkovyList.Cenik4.Oid && x.Subjekt == data.ZakazkovyList.SubjektProCeny)
                .FirstOrDefault()?.Delete();
            data.Cena4 = data.Cena4Vychozi;
          }

        }
        // Same rule for slot 5.
        if (data.ZakazkovyList.Cenik5 != null)
        {
          if (data.Cena5 == 0 || (data.ZakazkovyList.SubjektProCeny != null && data.Cena5 == data.Cena5Vychozi))
          {
            //pokud legalne smazeme cenu (to muze nastat pouze pokud se vratime cenu z cenovych ploch na 0), odstranime cenu z DB, kde by se mohla bezet ve filtrovanych seznamech cen
            if (e.Reason == IAXObjectChangedReasonEnum.Validated && data.Produkt != null)
              data.ZakazkovyList.Ceny.Where(x => x.Produkt.Oid == data.Produkt.Oid && x.Cenik.Oid == data.ZakazkovyList.Cenik5.Oid && x.Subjekt == data.ZakazkovyList.SubjektProCeny)
                .FirstOrDefault()?.Delete();
            data.Cena5 = data.Cena5Vychozi;
          }
        }
        // Runs after all five resets, so the stored records receive the final field values.
        zapisceny(data);
      }
      // The base handling runs last, after the prices have been loaded or written.
      base.OnChanged(data, e);
    }

    /// <summary>
    /// For each configured Cenik, takes the first matching CenaZL's price, or 0 when none matches.
    /// Slots whose Cenik is null keep their current value. The method does nothing without both a
    /// ZakazkovyList and a Produkt.
    /// </summary>
    internal void nacticeny(RadekZL data)
    {
      if (data.ZakazkovyList != null && data.Produkt != null)
      {
        if (data.ZakazkovyList.Cenik1 != null)
        {
          // If no record exists for this product, list and subject, Cena1 becomes 0. That zero is
          // what later makes OnChanged substitute Cena1Vychozi.
          data.Cena1 = data.ZakazkovyList.Ceny
                .Where(x => x.Produkt?.Oid == data.Produkt.Oid && x.ZakazkovyList.Oid == data.ZakazkovyList.Oid && x.Cenik.Oid == data.ZakazkovyList.Cenik1.Oid && x.Subjekt == data.ZakazkovyList.SubjektProCeny)
                .FirstOrDefault()?.Cena ?? 0;
        }
        if (data.ZakazkovyList.Cenik2 != null)
        {
          // Unlike the other slots, this filter does not compare the record's ZakazkovyList, and
          // it tolerates a record with a null Cenik.
          var cena = data.ZakazkovyList.Ceny.Where(x => x.Produkt?.Oid == data.Produkt.Oid && x.Cenik?.Oid == data.ZakazkovyList.Cenik2.Oid && x.Subjekt == data.ZakazkovyList.SubjektProCeny)
           .FirstOrDefault();
          data.Cena2 = cena?.Cena ?? 0;
        }
        if (data.ZakazkovyList.Cenik3 != null)
        {
          data.Cena3 = data.ZakazkovyList.Ceny
                  .Where(x => x.Produkt?.Oid == data.Produkt.Oid && x.ZakazkovyList.Oid == data.ZakazkovyList.Oid && x.Cenik.Oid == data.ZakazkovyList.Cenik3.Oid && x.Subjekt == data.ZakazkovyList.SubjektProCeny)
                  .FirstOrDefault()?.Cena ?? 0;
        }
        if (data.ZakazkovyList.Cenik4 != null)
        {
          data.Cena4 = data.ZakazkovyList.Ceny
                  .Where(x => x.Produkt?.Oid == data.Produkt.Oid && x.ZakazkovyList.Oid == data.ZakazkovyList.Oid && x.Cenik.Oid == data.ZakazkovyList.Cenik4.Oid && x.Subjekt == data.ZakazkovyList.SubjektProCeny)
                  .FirstOrDefault()?.Cena ?? 0;
        }
        if (data.ZakazkovyList.Cenik5 != null)
        {
          data.Cena5 = data.ZakazkovyList.Ceny
                  .Where(x => x.Produkt?.Oid == data.Produkt.Oid && x.ZakazkovyList.Oid == data.ZakazkovyList.Oid && x.Cenik.Oid == data.ZakazkovyList.Cenik5.Oid && x.Subjekt == data.ZakazkovyList.SubjektProCeny)
                  .FirstOrDefault()?.Cena ?? 0;
        }
      }
    }

    /// <summary>
    /// Writes each configured slot's field value into its matching CenaZL. A new record is created
    /// in the row's Session only when none matches and the price is nonzero.
    /// </summary>
    private void zapisceny(RadekZL data)
    {
      if (data.ZakazkovyList != null && data.Produkt != null)
      {
        if (data.ZakazkovyList.Cenik1 != null)
        {
          CenaZL cena = data.ZakazkovyList.Ceny
                .Where(x => x.ZakazkovyList.Oid == data.ZakazkovyList.Oid && x.Produkt.Oid == data.Produkt.Oid && x.Cenik.Oid == data.ZakazkovyList.Cenik1.Oid && x.Subjekt == data.ZakazkovyList.SubjektProCeny)
                .FirstOrDefault();
          // A zero price with no record creates nothing. A zero price with an existing record
          // writes 0 into that record instead of removing it.
          if (cena == null && data.Cena1 != 0)
          {
            // The new record gets the product, this slot's Cenik, the list and its SubjektProCeny,
            // the same keys the lookups filter on.
            cena = new CenaZL(data.Session) { Produkt = data.Produkt, Cenik = data.ZakazkovyList.Cenik1, ZakazkovyList = data.ZakazkovyList, Subjekt = data.ZakazkovyList.SubjektProCeny };
          }
          if (cena != null)
            cena.Cena = data.Cena1;

        }
        // Same lookup and create rule for slot 2, keyed on Cenik2.
        if (data.ZakazkovyList.Cenik2 != null)
        {
          var cena = data.ZakazkovyList.Ceny
            .Where(x => x.ZakazkovyList.Oid == data.ZakazkovyList.Oid && x.Produkt.Oid == data.Produkt.Oid && x.Cenik.Oid == data.ZakazkovyList.Cenik2.Oid && x.Subjekt == data.ZakazkovyList.SubjektProCeny)
            .FirstOrDefault();
          if (cena == null && data.Cena2 != 0)
          {
            cena = new CenaZL(data.Session) { Produkt = data.Produkt, Cenik = data.ZakazkovyList.Cenik2, ZakazkovyList = data.ZakazkovyList, Subjekt = data.ZakazkovyList.SubjektProCeny };
          }
          if (cena != null)
            cena.Cena = data.Cena2;
        }
        // Same rule for slot 3.
        if (data.ZakazkovyList.Cenik3 != null)
        {
          CenaZL cena = data.ZakazkovyList.Ceny
                  .Where(x => x.ZakazkovyList.Oid == data.ZakazkovyList.Oid && x.Produkt.Oid == data.Produkt.Oid && x.Cenik.Oid == data.ZakazkovyList.Cenik3.Oid && x.Subjekt == data.ZakazkovyList.SubjektProCeny)
                  .FirstOrDefault();
          if (cena == null && data.Cena3 != 0)
          {
            cena = new CenaZL(data.Session) { Produkt = data.Produkt, Cenik = data.ZakazkovyList.Cenik3, ZakazkovyList = data.ZakazkovyList, Subjekt = data.ZakazkovyList.SubjektProCeny };
          }
          if (cena != null)
            cena.Cena = data.Cena3;
        }
        // Same rule for slot 4.
        if (data.ZakazkovyList.Cenik4 != null)
        {
          CenaZL cena = data.ZakazkovyList.Ceny
                  .Where(x => x.ZakazkovyList.Oid == data.ZakazkovyList.Oid && x.Produkt.Oid == data.Produkt.Oid && x.Cenik.Oid == data.ZakazkovyList.Cenik4.Oid && x.Subjekt == data.ZakazkovyList.SubjektProCeny)
                  .FirstOrDefault();
          if (cena == null && data.Cena4 != 0)
          {
            cena = new CenaZL(data.Session) { Produkt = data.Produkt, Cenik = data.ZakazkovyList.Cenik4, ZakazkovyList = data.ZakazkovyList, Subjekt = data.ZakazkovyList.SubjektProCeny };
          }
          if (cena != null)
            cena.Cena = data.Cena4;
        }
        // Same rule for slot 5.
        if (data.ZakazkovyList.Cenik5 != null)
        {
          CenaZL cena = data.ZakazkovyList.Ceny
                  .Where(x => x.ZakazkovyList.Oid == data.ZakazkovyList.Oid && x.Produkt.Oid == data.Produkt.Oid && x.Cenik.Oid == data.ZakazkovyList.Cenik5.Oid && x.Subjekt == data.ZakazkovyList.SubjektProCeny)
                  .FirstOrDefault();
          if (cena == null && data.Cena5 != 0)
          {
            cena = new CenaZL(data.Session) { Produkt = data.Produkt, Cenik = data.ZakazkovyList.Cenik5, ZakazkovyList = data.ZakazkovyList, Subjekt = data.ZakazkovyList.SubjektProCeny };
          }
          if (cena != null)
            cena.Cena = data.Cena5;
        }
      }
    }
  }
}
