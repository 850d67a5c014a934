/*
 * Validates a Sklad whenever it changes, and skips objects that are deleted or marked for
 * deletion. When the change names no single property, a group is required first and then a code,
 * and only the first missing one is reported. On any change to an already saved warehouse, the
 * group is compared with its original value, and the change is refused if any SkladovaKarta refers
 * to this warehouse. PropertiesToValidate names the two properties the rule covers.
 */
using Torravio.Framework;
using Torravio.Model;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// SKladValidace
    /// </summary>
    [AXProxy(typeof(Sklad))]
    public class SKladValidace : AXDataRule<Sklad>
    {
        /// <summary>
        /// SKladValidace
        /// </summary>
        public SKladValidace(AXSpace dataSpace)
            : base(dataSpace)
        { }

        /// <summary>
        /// OnChanged
        /// </summary>
        public override void OnChanged(Sklad data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            if (e.Reason == IAXObjectChangedReasonEnum.Change && !data.IsDeleted && !data.ToBeDeleted)
            {
                // Required-field checks run only when no property name is given, and because of
                // the else, a missing code is reported only once a group is set.
                if (e.PropertyName == null)
                {
                    if (data.Skupina == null)
                        e.Error = "Nezadána skladová skupina";
                    else if (data.Kod == null)
                        e.Error = "Nezadán kód skladu";
                }

                if (!data.IsNew && data.Skupina != null)
                {
                    // The ?. makes a missing original group give null, which differs from the new
                    // Oid, so assigning a group for the first time is checked too. For example,
                    // moving a warehouse from one group to another runs the card query below.
                    var oldGroupOid = data.GetOriginalValue<SkupinaSkladu>(nameof(Sklad.Skupina))?.Oid;
                    if (oldGroupOid != data.Skupina.Oid)
                    {
                        if (data.Session.Query<SkladovaKarta>().Any(x => x.Sklad.Oid == data.Oid))
                            e.Error = "Skupinu skladu nelze změnit, protože pro sklad již existují skladové karty. Změna by porušila vazby na skupinové skladové karty.";
                    }
                }
            }
        }

        /// <summary>
        /// PropertiesToValidate
        /// </summary>
        public override Collection<string> PropertiesToValidate =>
            [nameof(Sklad.Skupina), nameof(Sklad.Kod)];
    }
}
