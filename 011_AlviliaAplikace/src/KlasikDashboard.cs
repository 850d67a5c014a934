/*
 * AXDashboard subclass whose Load and OnDataLoading overrides only call the base methods, so it
 * behaves exactly like AXDashboard.
 */
using Torravio.Framework;
using DevExpress.DashboardCommon;
using System.Xml.Linq;

namespace Alvilia.Aplikace;

public class KlasikDashboard : AXDashboard
{
    public override void Load(XElement fromXml)
    {
        base.Load(fromXml);
    }

    protected override void OnDataLoading(DashboardDataLoadingEventArgs e)
    {
        base.OnDataLoading(e);
    }
}
