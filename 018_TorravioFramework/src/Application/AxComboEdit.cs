/*
 * Provides the list control in its combo presentation instead of the radio layout the base starts
 * with.
 */
using System.ComponentModel;

namespace Torravio.Framework.Application
{
  [DisplayName("Seznam")]
  public class AXComboEdit : AXComboBase
  {
    public AXComboEdit(AXForm form, string name = null)
      : base(form, name)
    {
      this.ComboType = AXComboBase.ComboTypeEnum.Combo;
    }
  }
}
