/*
 * Builds the asset listing report's description object from the form's controls: the asset kind as
 * text, the criteria description and the end date.
 */
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public partial class FormSestavaSoupisMajetku : FormSestavaTyp2<RadekZmenaMajetku>
    {
        public FormSestavaSoupisMajetku()
            : base(null)
        {
        }

        public override object DejObjektPopisu()
        {
            var o = new
                {
                    DruhMajetku = comboDruhMajetku.Data.ToString(),
                    Criteria = DejPopisCriteria(),
                    DatumDo = (DateTime)datetimeEditControlDo.Data,
                };
            return o;
        }
    }
}
