/*
 * Loads product movements from received orders into an offer through a lookup over
 * ObjednavkaDosla. The filter limits orders to the document's PravniSubjekt when there is one;
 * otherwise it is null and all orders are offered. After the lookup, the int keys of the rows
 * selected in the interacting control go to the offer's NactiPohybyZObjednavekDoslych. Non-blank
 * error text is shown in a dialog. On success, if the offer's template asks to jump to the next
 * row after EAN entry, a row is inserted in the viewer bound to PohybyProduktu.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy]
    public class NacteniObjednavekDoNabidekAkce : AkceOtevreniHledacku
    {
        public NacteniObjednavekDoNabidekAkce() : base()
        {
            TypDat = typeof(ObjednavkaDosla);
        }
        public override CriteriaOperator DejFiltrHledacku()
        {
            if (Creator.Form is FormDoklad)
            {
                CriteriaOperator op;
                var form = (FormDoklad)Creator.Form;
                // Starting from null, the & below leaves just the subject condition, or null when
                // there is no subject.
                op = null;
                if (form.Doklad != null && form.DokladSubjekt != null)
                {
                    op &= new BinaryOperator("PravniSubjekt.Oid",
                               form.DokladSubjekt.Oid);
                }
                return op;
            }
            return base.DejFiltrHledacku();
        }

        /// <summary>
        /// Pøedání data které vrátil hledaèek. Odvozené tøídy jej mohou pøetížit pro úpravu vrácených dat.
        /// </summary>
        /// <param name="hodnota">Hodnota vrácena z hledaèku</param>
        public override void PredejVyhledanouHodnotu(object hodnota)
        {
            FormDoklad? form = Creator.Form as FormDoklad;
            if (form != null)
            {
                // Acts only when the form's document is a Nabidka. The looked-up value itself is
                // ignored.
                var doklad = form.Doklad as Nabidka;
                if (doklad != null)
                {

                    if (InteractingObject is IAXDataSelectionProvider)
                    {
                        var prvek = (IAXDataSelectionProvider)InteractingObject;
                        List<int> ids = new();
                        foreach (var item in prvek.SelectedDataObjects)
                        {
                            ids.Add((int)item.Key);
                        }
                        if (ids.Count > 0)
                        {
                            string error = null;
                            // Success is judged only by the error text staying blank.
                            doklad.NactiPohybyZObjednavekDoslych(ids, ref error);
                            if (!string.IsNullOrWhiteSpace(error))
                            {
                                SupervisorCore.ShowDialogMessage(error, "");
                                return;
                            }
                            else
                            {
                                // The comparison with true also treats a missing template as
                                // false.
                                if (doklad.Sablona?.SkocitNaDalsiRAdekPoZadaniEANu == true)
                                {
                                    // Searches the main pane for the viewer bound to
                                    // PohybyProduktu. If it is absent, no row is inserted.
                                    var v = (Creator.Form as FormData)?.MainPane?.Controls.FirstOrDefault(x => x is AXViewerControl viewer && viewer.FieldName == "PohybyProduktu") as AXViewerControl;
                                    v?.InsertRow();
                                }
                            }
                        }
                    }


                }
            }
        }
    }
}
