/*
 * Derives an XPO simple object layer over a data layer, adding nothing.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace Torravio.Framework;

public class AXObjectLayer : SimpleObjectLayer{
    public AXObjectLayer(IDataLayer dataLayer)
        : base(dataLayer){
    }
}
