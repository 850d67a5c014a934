using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Katalog.Akce
{
    [AXProxy]
    public class AkceDosptupnostPujcovny : AkceVazbyJina
    {
        /// <summary>
        /// Return instance AXForm which should be used for performing this action.
        /// </summary>
        /// <param name="zPrvku">Form or its element which requested action.</param>
        /// <param name="sParametry">Parameters passed when instance of action was requested by user.</param>
        /// <returns>AXForm instance which will be used to perform action.</returns>
        public override AXForm DejFormAkce(IAXInteractive zPrvku, object[] sParametry)
        {
            // A new form is created on every run. The caller and parameters are not used here; the
            // form gets its data later through SetFiltr.
            var form = new FormDostupnostiPujcovny();
            return form;
        }
    }
}
