/*
 * Grid column counterpart of the track bar settings, with serialized, bindable Maximum, Minimum
 * and Step. They default to 100, 0 and 10 and are stored through GetMemberValue and
 * SetMemberValue.
 */
namespace Torravio.Framework.Application
{
	public class AXTrackBarViewColumn : AXColumnBase
	{
		public AXTrackBarViewColumn(AXForm form, string name = null)
			: base(form, name)
		{
		}

		int _Minimum = 0;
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

		[AXSerializable]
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
