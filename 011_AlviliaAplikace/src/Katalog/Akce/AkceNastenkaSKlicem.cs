using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Akce
{
    [AXProxy]
    public class AkceNastenkaSKlicem : AkceVazbyJina
    {
        /// <summary>
        /// Return instance AXForm which should be used for performing this action.
        /// </summary>
        /// <param name="zPrvku">Form or its element which requested action.</param>
        /// <param name="sParametry">Parameters passed when instance of action was requested by user.</param>
        /// <returns>AXForm instance which will be used to perform action.</returns>
        public override AXForm DejFormAkce(IAXInteractive zPrvku, object[] sParametry)
        {
            // Runs only when the calling form exposes a focused record; otherwise no form opens
            // and null is returned.
            if (zPrvku.Form is IAXFocusedDataProvider focusedDataProviderZPrvku && focusedDataProviderZPrvku.FocusedDataObject != null)
            {
                // The focused record's key is appended as filtr/oid. Union also removes any
                // duplicate parameters.
                var paramstrString = sParametry.Union(new object[]{ new NamedParameter { Name = "filtr", Value = new NamedParameter[] { new NamedParameter { Name = "oid",Value= focusedDataProviderZPrvku.FocusedDataObject.Key} } } }).ToArray();
                var formWork =new Nastenka();
                // Blocks the calling thread until the run finishes. The result is null when it is
                // not a FormNastenka.
                return (formWork.RunEx(paramstrString).GetAwaiter().GetResult() as FormNastenka); 
            }
            return null;
        }
    }
}
