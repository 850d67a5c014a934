/*
 * Decides access rights per property of an issued invoice. Once its VAT month is closed, the lines
 * become read-only and a fixed set of contact, payment, ledger and address properties get
 * DataDirectFromDBUpdate. VAT lines are editable only under manual VAT correction. Every other
 * case goes to the base document rights.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(FakturaVystavena))]
    public class FakturaVystavenaRights : PravaKDokladu
    {
        public FakturaVystavenaRights(AXSpace dataSpace) : base(dataSpace)
        {
        }

        protected override RightEnum GetDataRightEnum(string? propertyName = null, object? data = null)
        {
            //II.. Uzavreno - uplne uzavrene
            if (data is FakturaVystavena dokladData && propertyName != null)
            {
                // Names not matched inside this block fall through to the VAT-lines check and then
                // to the base rights.
                if (dokladData.JeUzavrenMesicDPH)
                {
                    if (propertyName == nameof(dokladData.Radky))
                        return RightEnum.Read;

                    // Dotted names address nested members, and StartsWith matches every path
                    // beginning with SubjektSidlo, including its sub-properties.
                    if (propertyName == nameof(dokladData.ProvozovnaKontaktniJmeno) ||
                        propertyName == nameof(dokladData.ProvozovnaKontaktniTelefon) ||
                        propertyName == nameof(dokladData.ProvozovnaKontaktniEmail) ||
                        propertyName == nameof(dokladData.ProvozovnaKontaktniOsoba) ||
                        propertyName == nameof(dokladData.ProvozovnaKontaktniOsoba) ||
                        propertyName == nameof(dokladData.HS_Obj) ||
                        propertyName == nameof(dokladData.ZpusobUhrady) ||
                        propertyName == nameof(dokladData.ObchodniZastupce) ||
                        propertyName == nameof(dokladData.PolozkaSalda) ||
                        propertyName == nameof(dokladData.PohybSaldokonta) ||
                        propertyName == nameof(dokladData.PohybSaldokonta) + "." + nameof(dokladData.PolozkaSalda) ||
                        propertyName == nameof(dokladData.PohybSaldokonta) + "." + nameof(dokladData.PolozkaSalda) + "." + nameof(PolozkaSaldokonta.DatumSplatnosti) ||
                        propertyName.StartsWith(nameof(dokladData.SubjektSidlo)) ||
                        propertyName == nameof(dokladData.SubjektSidlo) + "." + nameof(PostovniAdresa.Ulice))
                        return RightEnum.DataDirectFromDBUpdate;
                }
                if (propertyName == nameof(dokladData.RadkyDPH))
                {
                    // Example: ManualniKorekceDPH true in an open month gives
                    // DataDirectFromDBUpdate, while a closed month or no manual correction gives
                    // Visible.
                    if (dokladData.ManualniKorekceDPH && dokladData.JeUzavrenMesicDPH == false)
                        return RightEnum.DataDirectFromDBUpdate;
                    return RightEnum.Visible;
                }
            }
            // This is reached when data is not a FakturaVystavena, when propertyName is null, or
            // when no rule above matched.
            return base.GetDataRightEnum(propertyName, data);
        }
    }
}
