/*
 * Picks an icon name for a product request's production-state column from the colour stored on
 * that state, and otherwise defers to the base metadata.
 */
using System;
using System.Linq;

using DevExpress.Xpo;

using Alvilia.Komunikace;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PozadavekNaProdukt))]
    public class PozadavekNaProduktMetadata : Metadata<PozadavekNaProdukt>
    {
        public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
        {
            if (propertyName != null && data != null && propertyName.Contains(nameof(PozadavekNaProdukt.StavVyroby)))
            {
                // Reads the nested path "StavVyroby.Barva", so a colour of 3 yields "color3",
                // while a null colour falls through to the base.
                string barva = $"{nameof(PozadavekNaProdukt.StavVyroby)}.{nameof(StavVyrobnihoPrikazu.Barva)}";
                int? color = data.GetValue<int?>(barva);
                if (color != null)
                    return $"color{color}";
            }
            return base.GetImageName(propertyName, data);
        }
    }
}
