/*
 * Check button control whose only own setting is a bindable, serialized GroupIndex, which starts
 * at -1 and is kept through the base member-value helpers.
 */
using DevExpress.Xpo;
using System.ComponentModel;
using DisplayNameAttribute = System.ComponentModel.DisplayNameAttribute;

namespace Torravio.Framework.Application
{
    [DisplayName("Zatržítko tlačítko")]
    public class AXCheckButtonControl : AXControl
    {

        private int _GroupIndex = -1;

        public AXCheckButtonControl(AXForm form, string name = null) : base(form, name)
        {
        }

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
    }
}
