/*
 * Grants read access to a general accounting document's RadkyDPH only when DPHpocitat is set and
 * forbids it otherwise; every other property, and any other data, falls through to the base rules.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace {
	[AXProxy(typeof(ObecnyUcetniDoklad))]
	internal class ObecnyUcetniDokladRights : PravaKDokladu {
		public ObecnyUcetniDokladRights(AXSpace dataSpace) : base(dataSpace) {
		}

		protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null) {
			if (data is ObecnyUcetniDoklad blok && propertyName == nameof(ObecnyUcetniDoklad.RadkyDPH)) {
				if (blok.DPHpocitat) {
					return RightEnum.READGRANTED;
				}
				else {
					return RightEnum.READFORBIDDEN;
				}
			}

			return base.GetDataRightEnum(propertyName, data);
		}
	}
}
