/*
 * Handles changes to a SablonaDokladu in two ways after the base OnChanged. EmailOdesilateleEmailu
 * is rewritten through ValidaceEmailu.Orez when ValidaceEmailu.MaOrezat accepts the event, and
 * assigning a report to ReportTeloEmailu switches TeloEmailuJeHtml on.
 */
using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SablonaDokladu))]
    public class SablonaDokladuEmailValidace : Validace<SablonaDokladu>
    {
        public SablonaDokladuEmailValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        public override void OnChanged(SablonaDokladu data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (ValidaceEmailu.MaOrezat(e, nameof(data.EmailOdesilateleEmailu)))
            {
                data.EmailOdesilateleEmailu = ValidaceEmailu.Orez(data.EmailOdesilateleEmailu);
            }            

            // Only a MemberModified event for ReportTeloEmailu counts; when the report is set to
            // null, TeloEmailuJeHtml keeps its current value rather than being switched back to
            // false.
            if(e.Reason == IAXObjectChangedReasonEnum.MemberModified && e.PropertyName == nameof(SablonaDokladu.ReportTeloEmailu))
            {
                if(data.ReportTeloEmailu != null)
                {
                    data.TeloEmailuJeHtml = true;
                }
            }
        }

        #region Validace objektu

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>() {
                    nameof(SablonaDokladu.EmailOdesilateleEmailu),
                    nameof(SablonaDokladu.ReportTeloEmailu)
                };
            }
        }

        #endregion
    }
}
