/*
 * Track bar control with serialized, bindable Maximum, Minimun and Step, stored through the
 * member-value helpers. They default to 100, 0 and 10.
 */
using System.ComponentModel;

namespace Torravio.Framework.Application
{
	[DisplayName("Posuvník")]
	public class AXTrackBarControl : AXControl
	{
		public AXTrackBarControl(AXForm form, string name = null)
			: base(form, name)
		{
		}

		int _Minimun = 0;
		int _Step = 10;
		int _Maximum = 100;

		[AXSerializable]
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

		/// <summary>
		/// The string "Minimun" appears in the attribute and in both accessor calls, so all three
		/// must stay identical.
		/// </summary>
		[AXSerializable]
		[AXBindable("Minimun")]
		public int Minimun
		{
			get
			{
				return GetMemberValue("Minimun", ref _Minimun);
			}
			set
			{
				SetMemberValue("Minimun", value, ref _Minimun);
			}
		}

		[AXSerializable]
		[AXBindable("Step")]
		public int Step
		{
			get
			{
				return GetMemberValue("Step", ref _Step);
			}
			set
			{
				SetMemberValue("Step", value, ref _Step);
			}
		}
	}
}
