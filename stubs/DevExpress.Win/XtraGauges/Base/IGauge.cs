// Stand-in for DevExpress.XtraGauges.Base.IGauge (DevExpress isn't served): a gauge placed on a gauge control.
namespace DevExpress.XtraGauges.Base
{
    public interface IGauge
    {
        string Name { get; set; }
    }
}
