/*
 * Numeric control with serialized, bindable MinValue and MaxValue, stored through the member-value
 * helpers. Both start at 0 until they are set.
 */
using System.ComponentModel;

namespace Torravio.Framework.Application
{
	[DisplayName("Číslo")]
	public class AXSpinControl : AXControl
	{
		public AXSpinControl(AXForm form, string name = null)
			: base(form, name)
		{
		}

		int _MaxValue;
		int _MinValue;

		[AXSerializable]
		[AXBindable("MaxValue")]
		public int MaxValue
		{
			get
			{
				return GetMemberValue("MaxValue", ref _MaxValue);
			}
			set
			{
				SetMemberValue("MaxValue", value, ref _MaxValue);
			}
		}

		/// <summary>
		/// The bindable name given here is "MinValue", matching the member.
		/// </summary>
		[AXSerializable]
		[AXBindable("MinValue")]
		public int MinValue
		{
			get
			{
				return GetMemberValue("MinValue", ref _MinValue);
			}
			set
			{
				SetMemberValue("MinValue", value, ref _MinValue);
			}
		}
	}
}
