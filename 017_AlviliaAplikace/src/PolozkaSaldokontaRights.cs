/*
 * Decides which PolozkaSaldokonta records a user may see and what right they get on each property.
 * GetTypeCriteria narrows the record filter by the logged-in role. GetDataRightEnum returns a
 * RightEnum for a property name and object. The CRM build always gets Read. Otherwise the right
 * depends on the property, on JeJineSaldo, on whether a Doklad is attached and, for two fields, on
 * Druh. Calls without a property name or a PolozkaSaldokonta go to the base class.
 */
namespace Alvilia.Aplikace;

using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

[AXProxy(typeof (PolozkaSaldokonta))]
internal class PolozkaSaldokontaRights : PravaKDatum
{
    public PolozkaSaldokontaRights(AXSpace dataSpace)
        : base(dataSpace)
    {
    }

    public override CriteriaOperator GetTypeCriteria()
    {
      // Without PravoUctovat, the base criteria are ANDed with a negated Druh comparison, so
      // records of kind Závazek_z_mezd drop out of the filter. Roles with the right get the base
      // criteria unchanged.
      if (!Role.RolePrihlasenehouzivatele.PravoUctovat)
        return base.GetTypeCriteria() & !(CriteriaOperator) new BinaryOperator("Druh", (object) DruhPolozkySaldaEnum.Závazek_z_mezd);
      return base.GetTypeCriteria();
    }

    protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
    {
      // This check runs before any property test, so in the CRM build every property of every item
      // resolves to Read.
      if (Sestaveni.PrihlaseneSestaveni.Nazev == "CRM")
      {
        return RightEnum.Read;
      }

      if (propertyName != null && data is PolozkaSaldokonta && data is PolozkaSaldokonta polozkaSaldokonta)
      {
        switch (propertyName)
        {
          // Pohyby and Poznamka get DeviceData on every item, whatever its saldo kind or Doklad.
          case "Pohyby":
          case "Poznamka":
            return RightEnum.DeviceData;
          default:
            // For JeJineSaldo items an allow-list applies. Identifying fields get DeviceData, the
            // three posting fields get Read, and any unlisted property gets None.
            if (polozkaSaldokonta.JeJineSaldo)
            {
              switch (propertyName)
              {
                case "Polozka":
                case "Ucet":
                case "Subjekt":
                case "NazevSubjektu":
                case "Text":
                case "Druh":
                  return RightEnum.DeviceData;
                case "ZuctovanoMD":
                case "ZuctovanoDal":
                case "DatumZapisu":
                  return RightEnum.Read;
                default:
                  return RightEnum.None;
              }
            }
            else
            {
              // An item with a Doklad gets DeviceData only on its payment-reference fields; every
              // other property gets Read.
              if (polozkaSaldokonta.Doklad != null)
              {
                switch (propertyName)
                {
                  case "Text":
                  case "DatumSplatnosti":
                  case "KonstantniSymbol":
                  case "SpecifickySymbol":
                  case "Ucet":
                    return RightEnum.DeviceData;
                  case "CastkaPredpis":
                  case "KurzMeny":
                    // CastkaPredpis and KurzMeny get DeviceData only for advance kinds. For
                    // example, a Poskytnuta_záloha item gets DeviceData on KurzMeny, while any
                    // other kind breaks out of the switch to the Read below.
                    if (polozkaSaldokonta.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha || polozkaSaldokonta.Druh == DruhPolozkySaldaEnum.Prijatá_záloha)
                      return RightEnum.DeviceData;
                    break;
                }
                return RightEnum.Read;
              }
              // An item with no Doklad and no JeJineSaldo gets DeviceData on the listed entry
              // fields and Read on everything else.
              switch (propertyName)
              {
                case "Text":
                case "Polozka":
                case "Subjekt":
                case "NazevSubjektu":
                case "DatumZapisu":
                case "CastkaPredpis":
                case "VariabilniSymbol":
                case "KonstantniSymbol":
                case "SpecifickySymbol":
                case "DatumSplatnosti":
                case "ZpusobUhrady":
                case "BankovniUcet":
                case "Mena":
                case "KurzMeny":
                case "Druh":
                case "Ucet":
                  return RightEnum.DeviceData;
                default:
                  return RightEnum.Read;
              }
            }
        }
      }
      else
        return base.GetDataRightEnum(propertyName, data);
    }
}
