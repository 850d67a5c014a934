/*
 * Provides naming metadata for ZalohaDosla: the PravniSubjektJmeno member gets the caption "Název
 * dodavatele", every other member uses the base description, and ZalohaDosla is reported as the
 * only assignable data type.
 */
using Torravio.Framework;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
	[AXProxyAttribute(typeof(ZalohaDosla))]
	public class ZDMetadata: DokladMetadataBase<ZalohaDosla>
	{
		public override PopisNazvu DejNazvyClenuDat(string propertyName)
		{
			if(propertyName==_PopisaneProperties.PravniSubjektJmeno)
				return new PopisNazvu("Název dodavatele");

			return base.DejNazvyClenuDat(propertyName);
		}
        public override IList<System.Type> GetAssignableDataTypes(string propertyName = null) => new List<System.Type>() { typeof(ZalohaDosla) };
    }
}
