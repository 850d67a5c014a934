/*
 * Gauge control with a type, a minimum and a maximum, each read and written through GetMemberValue
 * and SetMemberValue under its bindable name. The defaults are Circular, the first enum value,
 * then 0 and 100. ForceGetValueWheneverDSChanged is set on construction.
 */
using System.ComponentModel;

namespace Torravio.Framework.Application
{
    [DisplayName("Budík")]
    public class AXSimpleGaugeControl : AXControl
    {
        public enum GaugeTypeEnum
        {
            Circular,
            Linear,
        }

        int _Minimum;
        GaugeTypeEnum _GaugeType;
        /// <summary>
        /// The only field with an explicit default; _Minimum stays 0.
        /// </summary>
        int _Maximum = 100;

        public AXSimpleGaugeControl(AXForm form, string name = null)
            : base(form, name)
        {
            this.ForceGetValueWheneverDSChanged = true;
        }

        [AXBindable("GaugeType")]
        public GaugeTypeEnum GaugeType
        {
            get
            {
                return GetMemberValue("GaugeType", ref _GaugeType);
            }
            set
            {
                SetMemberValue("GaugeType", value, ref _GaugeType);
            }
        }

        [AXBindable("Minimum")]
        public int Minimum
        {
            get
            {
                return GetMemberValue("Minimum", ref _Minimum);
            }
            set
            {
                SetMemberValue("Minimum", value, ref _Minimum);
            }
        }

        [AXBindable("Maximum")]
        public int Maximum
        {
            get
            {
                return GetMemberValue("Maximum", ref _Maximum);
            }
            set
            {
                SetMemberValue("Maximum", value, ref _Maximum);
            }
        }
    }
}
