/*
 * Date control with an IsWithTime flag kept as a plain field, so it is neither derived from
 * metadata nor routed through the member-value helpers.
 */
using System.ComponentModel;
using Torravio.Framework.Core;

namespace Torravio.Framework.Application
{
    [DisplayName("Datum")]
    public class AXDateTimeDataField : AXControl
    {
        private bool _IsWithTime;

        public AXDateTimeDataField(AXForm form, string name = null) : base(form, name)
        {
        }

        public bool IsWithTime
        {
            get { return _IsWithTime; }
            set { _IsWithTime = value; }
        }
    }
}
