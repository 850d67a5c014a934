/*
 * Adds report filtering to delivery-note templates. When the ReportProdejky member is looked up on
 * a template that has a document type, the report list is narrowed to reports for that type's
 * detail form. Other members, and this one afterward, pass through ChovaniSablon.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
using System;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SablonaDodaciList))]
    public class CHovaniSablonaDodaciList : ChovaniSablon
    {
        /// <summary>
        /// Nastav hledáček dané šablony.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, Torravio.Framework.IAXInteractive zPrvku, String jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "ReportProdejky")
            {
                if (data is SablonaDokladu)
                {
                    SablonaDokladu sablona = (SablonaDokladu)data;

                    if (sablona.TypDokladu != null)
                    {
                        Type menenyTyp = SupervisorKlasikCore.DejTypDat(sablona.TypDokladu.Oid);

                        if(zPrvku != null)
                        {
                            var metadata = zPrvku.Form.DataSpace?.GetIAXObjectMetaData(menenyTyp);

                            // The filter is set only when the resolved type has metadata with a
                            // detail task. Otherwise info is left as the caller passed it.
                            if (metadata?.DetailTask != null)
                            {
                                info.NazevZobrazovanehoSloupce = "ThisString";
                                // Both conditions must hold: the report class is
                                // FormSestava.tridaReportu and the variant equals the data type's
                                // local name.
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
