/*
 * Metadata for EmailovaZprava that picks image names, with a fixed "Mail" image when neither a
 * property nor data is given.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// MetaData
    /// </summary>
    [AXProxy(typeof(EmailovaZprava))]
    public class EmailMetadata : AktivitaMetaData<EmailovaZprava>
    {
        /// <inheritdoc />
        public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
        {
            if (propertyName == null && data == null)
            {
                return "Mail";
            }
            else if (data != null)
            {
                // For a concrete message, no property or a DataInfo property is mapped to Smer, so
                // the icon follows the message direction.
                if (propertyName == null || propertyName.Contains("DataInfo"))
                {
                    propertyName = "Smer";
                }
            }

            return base.GetImageName(propertyName, data);
        }
    }
}
