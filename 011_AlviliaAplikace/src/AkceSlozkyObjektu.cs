/*
 * Runs a Slozka-linked action and filters Slozka records to those whose Objekt GUID is among the
 * GUIDs of the caller's selected data. When the calling form is a FormEditovatelneData, the form's
 * data space is appended as an extra action parameter before the base class runs the action.
 */
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework.Application;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class AkceSlozkyObjektu : PojmenovanaAkceVazby<Slozka>
    {
        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            if (zPrvku.Form is Forms.FormEditovatelneData)
            {
                // A params array has a fixed length, so it goes through a list to gain the extra
                // item and is then turned back into an array.
                var par = sParametry.ToList();
                par.Add(zPrvku.Form.DataSpace);

                sParametry = par.ToArray();
            }



            return base.SpuseniAkce(zPrvku, sParametry);
        }


        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator(nameof(Slozka.Objekt) + "." + nameof(AXGUID.GUID), DejGuidVybranychDatVolajicihoPrvku());
        }
    }
}
