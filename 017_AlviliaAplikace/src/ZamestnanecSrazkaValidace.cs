/*
 * Attaches change and validation handling to ZamestnanecSrazka through the AXProxy attribute and
 * handles its changes in OnChanged. It trims Email when the e-mail helper asks for it. It numbers
 * a new deduction after the employee's existing ones. It refuses to validate a new deduction that
 * has no wage type.
 */
using Torravio.Framework;
using Torravio.Model;
using Alvilia.Komunikace.Core;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ZamestnanecSrazka))]
    public class ZamestnanecSrazkaValidace : AXDataRule<ZamestnanecSrazka>
    {
        public ZamestnanecSrazkaValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {

                return new Collection<string>
                {
                    nameof(ZamestnanecSrazka.DruhMzdy), nameof(ZamestnanecSrazka.Zamestnanec), nameof(ZamestnanecSrazka.Email)
                };
            }
        }

        public override void OnChanged(ZamestnanecSrazka data, IAXObjectChangedEventArgs e)
        {
            // Base handling runs first, before any of this rule's own changes.
            base.OnChanged(data, e);

            if (ValidaceEmailu.MaOrezat(e, nameof(ZamestnanecSrazka.Email)))
            {
                data.Email = ValidaceEmailu.Orez(data.Email);
            }

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChange)
            {
                if (e.PropertyName == nameof(ZamestnanecSrazka.Zamestnanec))
                {
                    if (data.IsNew && !data.IsDeleted && data.Zamestnanec != null)
                    {
                        // A new, undeleted deduction that gets an employee is numbered one past
                        // the highest Radek in that employee's Srazky. Existing rows 1, 2 and 5
                        // give 6, and an empty collection gives 1. Changing the employee of an
                        // already saved deduction keeps its number.
                        var maxRadek = 0;
                        if (data.Zamestnanec.Srazky.Count > 0)
                        {
                            maxRadek = data.Zamestnanec.Srazky.Max(x => x.Radek);
                        }
                        data.Radek = maxRadek + 1;
                    }
                }
            }
            if (e.Reason == IAXObjectChangedReasonEnum.Validate)
            {
                // Only new records are checked, so existing deductions without a wage type still
                // pass validation.
                if (data.IsNew && data.DruhMzdy == null)
                {
                    e.Error = "U srážky nezadán druh mzdy";
                }
            }
        }
    }
}
