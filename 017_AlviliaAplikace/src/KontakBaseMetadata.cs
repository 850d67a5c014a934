/*
 * Supplies display metadata for contact records. GetImageName picks an image name from the data
 * description's DataType for postal addresses, phones and electronic addresses, and defers to the
 * base for a null description or any other type. GetAssignableDataTypes offers four contact types.
 * KontaktMetaData applies this to KontakBase.
 */
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
	public class KontaktBaseMetaData<T> : Metadata<T> where T : KontakBase
	{
		public override string GetImageName(string propertyName = null, Torravio.Framework.IAXDataDescription data = null)
		{
			if (data is null)
				return base.GetImageName(propertyName, default(Torravio.Framework.IAXDataDescription));
			if (data.DataType == typeof(PostovniAdresa))
				return "Address";
			if (data.DataType == typeof(Telefon))
				return "Phone";
			if (data.DataType == typeof(ElektronickaAdresa))
				return "Mail";
			return base.GetImageName(propertyName, data);
		}
		public override IList<Type> GetAssignableDataTypes(string propertyName = null)
		{
			return new List<Type>() { typeof(PostovniAdresa), typeof(Telefon), typeof(ElektronickaAdresa), typeof(WebovaStranka) };
		}
	}
	[Torravio.Framework.AXProxy(typeof(KontakBase))]
	public class KontaktMetaData : KontaktBaseMetaData<KontakBase>
	{
	}
}
