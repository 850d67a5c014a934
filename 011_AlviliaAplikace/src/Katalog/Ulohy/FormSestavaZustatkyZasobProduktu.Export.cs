/*
 * Exports the report's stock balance rows to an XML file and supplies the description object for
 * the report header. When RozhodniOTiskuBezVyberu returns true, Exportovat first calls
 * VybratData(false), then walks every row of Data by reflection, maps known property names to
 * fixed lowercase element names in one query element per row under a VFPData root, and lets the
 * user choose where to save it. DejObjektPopisu pairs the selection criteria with the balance date
 * taken from the date control.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    using Torravio.Framework;
    using Torravio.Framework.Application;
    using Torravio.Framework.Core;
    using Dokumenty;
    using Forms;
    using System;
    using System.Data;
    using System.Windows.Forms;
    using System.Xml.Linq;

    public partial class FormSestavaZustatkyZasobProduktu : FormSestavaTyp2<PohybProduktu>
    {
        public FormSestavaZustatkyZasobProduktu() : base(null)
        {
        }

        public override void Exportovat()
        {
            if (RozhodniOTiskuBezVyberu())
            {
                VybratData(false);
            }

            // Export happens only when data is present and the chosen variant is exactly this
            // string; for any other variant nothing is written and no message appears.
            if ((Data != null) && (ZvolenaVarianta == "Za sklad, produkt"))
            {
                var xmlDoc = new XElement("VFPData");
                XElement query;
                XElement item;

                // Counts the exported rows for the final message, so it equals the number of query
                // elements.
                var view = 0;

                foreach (object z in Data)
                {
                    view++;
                    query = new XElement("query");

                    // Properties not named in the switch produce no element, and the child
                    // elements follow the order in which GetProperties returns the properties.
                    foreach (var property in z.GetType().GetProperties())
                    {
                        item = null;

                        switch (property.Name)
                        {
                            case "SkladKod":
                                item = new XElement("sklad", property.GetValue(z));
                                break;

                            case "SkladNazev":
                                item = new XElement("skladnazev", property.GetValue(z));
                                break;

                            case "PolozkaKod":
                                item = new XElement("polozka", property.GetValue(z));
                                break;

                            case "PolozkaNazev":
                                item = new XElement("polozkanazev", property.GetValue(z));
                                break;

                            case "MSKod":
                                item = new XElement("ms", property.GetValue(z));
                                break;

                            case "MSNazev":
                                item = new XElement("msnazev", property.GetValue(z));
                                break;

                            case "PolozkaNazev2":
                                item = new XElement("polozkanazev1", property.GetValue(z));
                                break;

                            case "JednotkaKod":
                                item = new XElement("jednotka", property.GetValue(z));
                                break;

                            case "Mnozstvi":
                                var doubly = property.GetValue(z);

                                // A value that is not a boxed double, null included, is skipped,
                                // so that row gets no mn_skl element.
                                if (!(doubly is double))
                                {
                                    break;
                                }

                                // string.Format uses the current culture, so 12.5 becomes "12,500"
                                // under a comma-decimal culture, and the replace turns it into
                                // "12.500" so the file always uses a dot.
                                item = new XElement("mn_skl", string.Format("{0:f3}", doubly).Replace(',', '.'));
                                break;

                            case "Castka":
                                var hodnota = property.GetValue(z);

                                if (!(hodnota is decimal))
                                {
                                    break;
                                }

                                // Two decimals for the amount, e.g. 1234.5m gives "1234.50"; the f
                                // format adds no group separators that the replace could disturb.
                                item = new XElement("castka_skl", string.Format("{0:f2}", hodnota).Replace(',', '.'));
                                break;

                            case "Cena":
                                hodnota = property.GetValue(z);

                                // Unit price keeps four decimals, e.g. 3.2m gives "3.2000";
                                // non-decimal values leave item null and are skipped.
                                if (hodnota is decimal)
                                {
                                    item = new XElement("cena_skl", string.Format("{0:f4}", hodnota).Replace(',', '.'));
                                }

                                break;
                        }
                        if (item != null)
                            query.Add(item);
                    }

                    xmlDoc.Add(query);
                }
                string completePath = null;
                var dialog1 = new SaveFileDialog()
                {
                    Title = "Export zůstatku do XML",
                    Filter = "Sloubory XML|*.xml",
                    InitialDirectory = @"C:\"
                };

                if (dialog1.ShowDialog() == DialogResult.OK)
                {
                    // A blank file name saves nothing and shows no message, and the built XML is
                    // discarded.
                    if (!string.IsNullOrWhiteSpace(dialog1.FileName))
                    {
                        completePath = dialog1.FileName;
                        xmlDoc.Save(completePath);
                        SupervisorCore.ShowDialogMessage($"Vyexportováno {view} vět{Environment.NewLine}do souboru {completePath}");
                    }
                }
            }
        }

        public override object DejObjektPopisu()
        {
            // The cast throws if the date control's Data is null or not a DateTime.
            return new
            {
                Skupiny = DejPopisCriteria(),
                DatumZustatku = (DateTime)this.datetimeEditControl.Data
            };
        }
    }
}
