using Torravio.Framework;
using DevExpress.Xpo;
using System.Xml.Serialization;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// ObjednavkaVystavena_Rights.
    /// </summary>
    [AXProxy(typeof(ObjednavkaVystavena))]
    class ObjednavkaVystavenaRights : PravaKDokladu
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjednavkaVystavenaRights"/> class.
        /// </summary>
        /// <param name="dataSpace">The data space.</param>
        public ObjednavkaVystavenaRights(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Gets the data right enum.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            // Full control is returned for every property except the product request lines, and
            // for data that is not an issued order.
            RightEnum right = RightEnum.Ridit;
            if (data is ObjednavkaVystavena op)
                switch (propertyName)
                {
                    default:
                        if (propertyName == "PozadavkyNaProdukt")
                        {
                            // The order's own line rule is returned as is, with no fallback to the
                            // common document rights, unlike received orders.
                            right = op.RozhodniOMoznostechEditaceRadku();
                        }
                        break;
                }
            else right = RightEnum.Ridit;
            return right;
        }

    }
}
