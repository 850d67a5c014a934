/*
 * Image control that resolves its picture from its own Data when that is an Image or a non-empty
 * byte array. Otherwise it asks metadata for the image belonging to FieldName and the data
 * source's current object, preferring the source's DataSourceMetadata over the control's own.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Torravio.Framework.Core;
using System.ComponentModel;
using System.Drawing;
using DisplayNameAttribute = System.ComponentModel.DisplayNameAttribute;

namespace Torravio.Framework.Application
{
	[DisplayName("Obrázek")]
	public class AXDataTypeImageDataField : AXControl
	{
		public AXDataTypeImageDataField(AXForm form, string name = null) : base(form, name)
		{
		}

		public System.Drawing.Image GetImage(object forData = null)
		{
			var img = (this.Data as System.Drawing.Image);
			if (img != null)
				return img;

			// An empty byte array falls through to the metadata lookup, just like a null one.
			var bytes = (this.Data as byte[]);
			if (bytes != null && bytes.Length != 0)
			{
				return bytes.ToImage();
			}

			// When forData is passed, the metadata lookup is skipped and null is returned.
			if (forData == null)
			{
				if (this.DataSource != null)
				{
					forData = this.DataSource.Data;
				}
				if (this.DataSource != null)
				{
					var axDataDescription = DataSource.GetAXDataDescription(forData);
					if (!string.IsNullOrWhiteSpace(this.FieldName) && DataSource != null)
					{
						var axMetadata = DataSource.DataSourceMetadata;
						if(axMetadata != null)
						{
							return axMetadata.GetImage(this.FieldName, axDataDescription);
						}
					}
					// Fallback used when FieldName is blank or the source has no metadata.
					if (DataSourceMetadata != null)
						return DataSourceMetadata.GetImage(FieldName, axDataDescription);
				}
			}
			return null;
		}
    }
}
