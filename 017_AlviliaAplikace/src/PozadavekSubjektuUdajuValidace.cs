/*
 * Reacts to changes of a PozadavekSubjektuUdaju: after the base OnChanged, the Email property is
 * replaced by ValidaceEmailu.Orez of its value when ValidaceEmailu.MaOrezat accepts the event for
 * that name.
 */
using System.Collections.ObjectModel;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PozadavekSubjektuUdaju))]
    public class PozadavekSubjektuUdajuValidace : Validace<PozadavekSubjektuUdaju>
    {
        public PozadavekSubjektuUdajuValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        public override void OnChanged(PozadavekSubjektuUdaju data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (ValidaceEmailu.MaOrezat(e, nameof(data.Email)))
            {
                data.Email = ValidaceEmailu.Orez(data.Email);
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // Email is the only name listed, matching the single check in OnChanged.
                return new Collection<string>() {
                    nameof(PozadavekSubjektuUdaju.Email)
                };
            }
        }
    }
}
