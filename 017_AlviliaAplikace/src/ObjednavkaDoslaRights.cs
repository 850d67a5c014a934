using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// ObjednavkaDosla_Rights.
    /// </summary>
    [AXProxy(typeof(ObjednavkaDosla))]
    class ObjednavkaDoslaRights : PravaKDokladu
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjednavkaDoslaRights"/> class.
        /// </summary>
        /// <param name="dataSpace">The data space.</param>
        public ObjednavkaDoslaRights(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Gets the data right enum.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            // Full control is the fallback for every property not handled below and for any data
            // that is not a received order.
            RightEnum right = RightEnum.Ridit;
            if (data is ObjednavkaDosla op)
                switch (propertyName)
                {
                    case "MobilniSkladnik":
                        // While stock availability is loading, the mobile warehouse worker can
                        // only be viewed; otherwise it keeps full control.
                        if (op.NacitamKDispozici)
                            right = RightEnum.Zobrazeni;
                        break;

                    default:
                        if (propertyName == "PozadavkyNaProdukt")
                        {
                            right = op.RozhodniOMoznostechEditaceRadku();
                            // Full control from the line rule carries no decision, so the common
                            // document rights decide instead.
                            if (right == RightEnum.Ridit)  // odpověď není významná
                                right = base.GetDataRightEnum(propertyName, data);
                        }
                        break;
                }
            else right = RightEnum.Ridit;
            return right;
        }

    }
}
