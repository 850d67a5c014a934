/*
 * Lookup rules for issued-advance templates. The bank-account lookup is limited to accounts of the
 * licence owner's company. The ReportDDPP lookup is narrowed to reports of the template's document
 * type, in the same way ChovaniSablon treats its report members.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using System;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SablonaZalohaVystavena))]
    public class ChovaniSablonaZalohaVystavena : ChovaniSablon
    {
        /// <summary>
        /// Nastav hledáček dané šablony.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, Torravio.Framework.IAXInteractive zPrvku, String jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "BankovniUcetHodnota")
            {
                Firma firmaMajitele = SupervisorKlasikCore.FirmaMajiteleLicence;
                // With an owner company the method returns at once, skipping both the ReportDDPP
                // handling and the base call. Without one it falls through to the base with the
                // criteria unchanged.
                if (firmaMajitele != null)
                {
                    info.Criteria = new BinaryOperator("Subjekt.Oid", firmaMajitele.Oid);
                    return;
                }
            }
            if (jakoClen == "ReportDDPP")
            {
                if (data is SablonaDokladu)
                {
                    SablonaDokladu sablona = (SablonaDokladu)data;

                    if (sablona.TypDokladu != null)
                    {
                        Type menenyTyp = SupervisorKlasikCore.DejTypDat(sablona.TypDokladu.Oid);

                        if (zPrvku != null)
                        {
                            var metadata = zPrvku.Form.DataSpace?.GetIAXObjectMetaData(menenyTyp);

                            // The report filter is set only when the resolved type's metadata has
                            // a detail task.
                            if (metadata?.DetailTask != null)
                            {
                                info.NazevZobrazovanehoSloupce = "ThisString";
                                info.Criteria = new BinaryOperator("Trida", FormSestava.tridaReportu) & new BinaryOperator("Varianta", metadata.DataType.GetLocalName());
                            }
                        }
                    }
                }
            }
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }

}
