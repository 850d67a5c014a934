/*
 * Chooses the icon for VazbaOsoby rows from the type of the linked sub-subject. It reads that
 * type's numeric id through a property path, maps the id to a data type, and returns the icon from
 * that type's metadata. The base icon is used when there is no data, no int id, or no metadata.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Metadatad pro <see cref="VazbaOsoby"/>
    /// </summary>
    [AXProxy(typeof(VazbaOsoby))]
    public class MetadataVazbyOsoby : Metadata<VazbaOsoby>
    {
        /// <inheritdoc cref="IAXMetadata.GetImageName"/>
        public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
        {
            var adb = data;
            if (adb != null)
            {
                string path = nameof(VazbaOsoby.Podsubjekt) + ".GUID.DataInfo.Oid";
                // For VazbaAktivityNaGUID data the path starts from Subjekt and reads DataInfo
                // directly, without the GUID step.
                if (adb.DataType == typeof(VazbaAktivityNaGUID))
                {
                    path = "Subjekt." + nameof(VazbaOsoby.Podsubjekt) + ".DataInfo.Oid";
                }
                var op = adb.GetValue(path);
                // Only an int result is used; null or any other type falls through to the base
                // icon.
                if (op is int x)
                {
                    var typObjektu = SupervisorKlasikCore.DejTypDat(x);
                    var meta = Torravio.Framework.SupervisorCore.GetMetadata(typObjektu);
                    if (meta != null)
                    {
                        return meta.GetImageName();
                    }
                }
            }
            return base.GetImageName(propertyName, data);
        }
    }
}
