/*
 * Decides per-property edit rights for documents, making the VAT rows and the tax-document flag of
 * a FakturaDosla read-only until certain conditions are met.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ZalohaDosla))]
    class ZalohaDoslaRights : PravaKDokladu
    {
        public ZalohaDoslaRights(AXSpace dataSpace) : base(dataSpace)
        {

        }

        /// <summary>
        /// All rights is the default. For FakturaDosla data, RadkyDPH is read-only unless the
        /// document is approved and is a tax document, and JeDanovyDoklad is read-only until
        /// approval.
        /// </summary>
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            RightEnum result = RightEnum.VsechnaPrava;
            if (data is FakturaDosla)
            {
                if (propertyName == nameof(FakturaDosla.RadkyDPH))
                {
                    if (((FakturaDosla)data).Schvaleno && ((FakturaDosla)data).JeDanovyDoklad)
                        result = RightEnum.VsechnaPrava;
                    else
                        result = RightEnum.Cteni;
                }
                if (propertyName == nameof(FakturaDosla.JeDanovyDoklad))
                {
                    if (!((FakturaDosla)data).Schvaleno)
                        result = RightEnum.Cteni;
                }
            }
            else
                result = RightEnum.VsechnaPrava;
            return result;
        }
    }
}
