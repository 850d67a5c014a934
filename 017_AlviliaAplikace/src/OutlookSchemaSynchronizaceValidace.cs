/*
 * Runs on changes to OutlookSchemaSynchronizace: once the base OnChanged has run, EmailUctu and
 * EmailyPouzeSoukrome are each passed through ValidaceEmailu.Orez and written back when
 * ValidaceEmailu.MaOrezat accepts the event for that property's name.
 */
using System.Collections.ObjectModel;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(OutlookSchemaSynchronizace))]
    public class OutlookSchemaSynchronizaceValidace : Validace<OutlookSchemaSynchronizace>
    {
        public OutlookSchemaSynchronizaceValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        public override void OnChanged(OutlookSchemaSynchronizace data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (ValidaceEmailu.MaOrezat(e, nameof(data.EmailUctu)))
            {
                data.EmailUctu = ValidaceEmailu.Orez(data.EmailUctu);
            }

            // EmailyPouzeSoukrome goes through the same Orez call as the single-account field, so
            // whatever Orez does must also suit this property's value.
            if (ValidaceEmailu.MaOrezat(e, nameof(data.EmailyPouzeSoukrome)))
            {
                data.EmailyPouzeSoukrome = ValidaceEmailu.Orez(data.EmailyPouzeSoukrome);
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>() {
                    nameof(OutlookSchemaSynchronizace.EmailUctu),
                    nameof(OutlookSchemaSynchronizace.EmailyPouzeSoukrome)
                };
            }
        }
    }
}
