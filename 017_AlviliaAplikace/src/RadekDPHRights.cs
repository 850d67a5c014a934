/*
 * Decides access to RadekDPH members from the type of the line's Doklad. FakturaDosla lines get
 * per-property rules. FakturaVystavena lines get Full under ManualniKorekceDPH and the base rule
 * otherwise. ObecnyUcetniDoklad lines are ReadOnly when DPHpocitat is set, except for
 * PorizeniMajetku. Any other line, and any data that is not a RadekDPH, gets Full.
 */
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekDPH))]
    public class RadekDPHRights : PravaKDatum
    {
        public RadekDPHRights(AXSpace dataSpace) : base(dataSpace) { }
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            if (data is RadekDPH)
            {
                RadekDPH rDPH = (RadekDPH)data;
                if (rDPH.Doklad is FakturaDosla)
                {
                    FakturaDosla fd = (FakturaDosla)rDPH.Doklad;
                    // A null propertyName asks about the whole object, which is editable only when
                    // the invoice is Schvaleno or has RozpisDPH.
                    if (propertyName == null)
                    {
                        if (!fd.Schvaleno && !fd.RozpisDPH)
                            return RightEnum.ReadOnly;
                        else
                            return RightEnum.Full;
                    }
                    else if (propertyName == nameof(RadekDPH.PredmetPlneni))
                    {
                        // PredmetPlneni is editable only when the group has
                        // JePrenesenaDanovaPovinnost, whatever DokladZaloha holds.
                        if (rDPH.SkupinaDPH != null && rDPH.SkupinaDPH.JePrenesenaDanovaPovinnost)
                            return RightEnum.Full;
                        else
                            return RightEnum.ReadOnly;

                    }
                    else if (rDPH.DokladZaloha != null)
                        return RightEnum.ReadOnly;
                    // This is reached only for lines without DokladZaloha, since those are
                    // ReadOnly just above. It locks CelkemCM when prices exclude tax and ZakladCM
                    // when they include it; && binds before ||, so each pair is tested as one
                    // condition.
                    if (!fd.JsouCenySDPH && propertyName == nameof(RadekDPH.CelkemCM) || fd.JsouCenySDPH && propertyName == nameof(RadekDPH.ZakladCM))
                        return RightEnum.ReadOnly;

                    // When the invoice's Mena is the national currency, the three KC amounts are
                    // ReadOnly. Every other property falls through to Full.
                    if (fd.Mena != null && fd.Mena.JeNarodniMena)
                    {
                        if (propertyName == nameof(RadekDPH.ZakladKC) || propertyName == nameof(RadekDPH.DanPovinnostKC) || propertyName == nameof(RadekDPH.DanOdpocetKC))
                            return RightEnum.ReadOnly;
                    }
                    return RightEnum.Full;
                }else if(rDPH.Doklad is FakturaVystavena)
                {
                    if (((FakturaVystavena)rDPH.Doklad).ManualniKorekceDPH)
                        return RightEnum.Full;
                    else
                        return base.GetDataRightEnum(propertyName, data);
                }
                else
                {
                    if (rDPH.Doklad is ObecnyUcetniDoklad)
                    {
                        if (((ObecnyUcetniDoklad)rDPH.Doklad).DPHpocitat && propertyName != nameof(rDPH.PorizeniMajetku))
                            return RightEnum.ReadOnly;
                        else
                            return RightEnum.Full;
                    }
                }
            }
            return RightEnum.Full;
        }

    }
}
