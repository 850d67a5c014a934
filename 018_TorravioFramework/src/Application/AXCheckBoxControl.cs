/*
 * Check box control with two bindable, serialized settings, GroupIndex (starting at -1) and
 * ShowLabel, both kept through the base member-value helpers, plus a Checked flag that reads and
 * writes the control's Data.
 */
using DevExpress.Xpo;
using System.ComponentModel;
using DisplayNameAttribute = System.ComponentModel.DisplayNameAttribute;

namespace Torravio.Framework.Application
{
    [DisplayName("Zatržítko")]
    public class AXCheckBoxControl : AXControl
    {

        public AXCheckBoxControl(AXForm form, string name = null) : base(form, name)
        {
        }
        private bool _ShowLabel;
        private int _GroupIndex = -1;


        [AXBindable("GroupIndex"), AXSerializable]
        public int GroupIndex
        {
            get
            {
                return GetMemberValue(nameof(GroupIndex), ref _GroupIndex);
            }
            set
            {
                SetMemberValue(nameof(GroupIndex), value, ref _GroupIndex);
            }
        }

        /// <summary>
        /// Popis vedle zaskrtavatka
        /// </summary>
        [AXBindable("ShowLabel"), AXSerializable]
        public bool ShowLabel
        {
            get
            {
                return GetMemberValue(nameof(ShowLabel), ref _ShowLabel);
            }
            set
            {
                SetMemberValue(nameof(ShowLabel), value, ref _ShowLabel);
            }
        }

        public bool Checked
        {
            get
            {
                // Only a boxed true in Data reads as checked; null, false or any non-bool value
                // reads as false.
                return (Data is bool && (bool)Data);
            }
            set
            {
                // Stores a boxed bool, so a later read sees exactly the value that was set.
                Data = value;
            }
        }

       
    }
}
