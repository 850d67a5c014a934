/*
 * Narrows lookup choices when editing a subject report record. For the Report member, it filters
 * saved reports by report class and by the local name of the data type chosen in TypObjektu. For
 * TypObjektu, it limits the choices to data types derived from Doklad. The base behaviour runs
 * afterwards in every case.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;


using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.Data.Filtering;

using DevExpress.Xpo;
using DevExpress.XtraReports.UI;
using Alvilia.Aplikace.Forms;



namespace Alvilia.Aplikace
{
	[AXProxy(typeof(ReportSubjektu))]
	public class ChovaniREportuSubjektu : ChovaniDatVAplikaci
	{
        public override void NastavHledacek(HledacekInfo info, Torravio.Framework.IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "Report")
            {
                ReportSubjektu Report = (ReportSubjektu)data;
                // Without a chosen TypObjektu, no report filter is set here.
                if (Report?.TypObjektu != null)
                {
                    Type odkazovanyTyp = SupervisorKlasikCore.DejTypDat(Report.TypObjektu.Oid);
                  
                    if (zPrvku != null)
                    {
                        AXMetadata metaData = zPrvku.Form.DataSpace?.GetIAXObjectMetaData(odkazovanyTyp);
                        // The filter applies only when the referenced type has a detail task in
                        // the form's data space.
                        if (metaData?.DetailTask != null)
                        {
                            info.NazevZobrazovanehoSloupce = "ThisString";
                            info.Criteria = new BinaryOperator("Trida", FormSestava.tridaReportu) & new BinaryOperator("Varianta", metaData.DataType.GetLocalName());
                        }
                    }
                }
            }
            if (jakoClen == "TypObjektu")
            {
                // Collects the Oid of each registered data info whose type is Doklad or a subclass
                // of it.
                List<int>      oidDokladu = SupervisorKlasikCore.DejDataInfos().Where(x => typeof(Doklad).IsAssignableFrom(x.ObjectDataType)).Select(x => x.Oid).ToList();
                info.Criteria = new DevExpress.Data.Filtering.InOperator("Oid", oidDokladu);
            }
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

  
		
	}
}
