/*
 * Validation proxy for SlevaProSubjekt: when an object becomes editable, its Subjekt, if set, runs
 * NactiFakeSlevy(null) before the base handling.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(SlevaProSubjekt))]
	public class SlevySubjektuValidace : Validace<SlevaProSubjekt>
	{
		public SlevySubjektuValidace(AXSpace dataSpace) : base(dataSpace) { }
		public override void OnChanged(SlevaProSubjekt data, IAXObjectChangedEventArgs e)
		{
			if (e.BecomeEditable)
				data.Subjekt?.NactiFakeSlevy(null);
			base.OnChanged(data, e);
		}
	}
}
