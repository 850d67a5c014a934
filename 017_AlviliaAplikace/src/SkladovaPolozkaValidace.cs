/*
 * Data rule for SkladovaKarta. Validate returns the base result unchanged, and OnChanged gives
 * each new card the "SkladovaPolozka" saving group, last order and optimistic locking before
 * passing the event on.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// SkladovaPolozkaValidace
    /// </summary>
    [AXProxy(typeof(SkladovaKarta))]
    public class SkladovaPolozkaValidace : AXDataRule<SkladovaKarta>
    {
        /// <summary>
        /// SkladovaPolozkaValidace
        /// </summary>
        public SkladovaPolozkaValidace(AXSpace dataSpace)
            : base(dataSpace)
        { }

        /// <summary>
        /// Validate
        /// </summary>
        public override bool Validate()
        {
            var result = base.Validate();

            return result;
        }

        /// <summary>
        /// OnChanged
        /// </summary>
        public override void OnChanged(SkladovaKarta data, IAXObjectChangedEventArgs e)
        {
            // The settings match those of the group record rule, so both kinds of new record are
            // saved together, last, with optimistic locking.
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
