/*
 * Report form over activities that offers three named variants and adds two date fields, datumod
 * and datumdo, during Init; its data come straight from the base report.
 */
using System.Collections.Generic;


using Torravio.Framework;
using DevExpress.XtraReports.UI;
using Torravio.Framework.Application;
using System.Drawing.Printing;
using static Torravio.Framework.Supervisor;
using System.Xml.Serialization;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class SestavaAktivit : FormSestavaTyp1<Aktivita>
    {
        /// <summary>
        /// Created in Init, so these stay null until the form is initialized.
        /// </summary>
        AXDateTimeDataField DatumOd;
        AXDateTimeDataField DatumDo;
        public SestavaAktivit()
        {
        }

        public override List<string> DejVarianty()
        {
            // Each call returns a new list of variant names.
            return new List<string> { "Měsíční soupis", "Za firmy", "Za uživatele" };
        }
        protected override void Init()
        {
            base.Init();
            DatumOd = new AXDateTimeDataField(this, "datumod");
            this.Add(DatumOd);
            DatumDo = new AXDateTimeDataField(this, "datumdo");
            this.Add(DatumDo);
        }
        public override System.Collections.IList DejData()
        {
            return base.DejData();
        }
    }
}
