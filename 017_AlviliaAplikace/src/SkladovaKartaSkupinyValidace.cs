/*
 * When a SkladovaKartaSkupiny is newly created, puts it in the "SkladovaPolozka" saving group,
 * ordered last, with optimistic locking, then passes the event to the base rule. Other changes go
 * straight to the base rule.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// SkladovaPolozkaSkupinyValidace
    /// </summary>
    [AXProxy(typeof(SkladovaKartaSkupiny))]
    public class SkladovaKartaSkupinyValidace : AXDataRule<SkladovaKartaSkupiny>
    {
        /// <summary>
        /// SkladovaPolozkaSkupinyValidace
        /// </summary>
        public SkladovaKartaSkupinyValidace(AXSpace dataSpace)
            : base(dataSpace)
        { }

        /// <summary>
        /// OnChanged
        /// </summary>
        public override void OnChanged(SkladovaKartaSkupiny data, IAXObjectChangedEventArgs e)
        {
            // The SkladovaKarta rule uses the same group name, so new group records and new cards
            // fall into one saving group.
            if (e.Reason == IAXObjectChangedReasonEnum.New)
            {
                data.SavingGroupName = "SkladovaPolozka";
                data.SavingGroupOrder = SavingGroupOrderEnum.Last;
                data.SavingStrategy = LockingOption.Optimistic;
            }
            base.OnChanged(data, e);
        }
    }
}
