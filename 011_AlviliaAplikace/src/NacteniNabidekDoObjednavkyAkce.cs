/*
 * Loads offers into a received order through a lookup over Nabidka. The filter keeps offers whose
 * system state is Objednáno and, when the document has a subject, whose PravniSubjekt matches it.
 * After the lookup, the int keys of the rows selected in the interacting control are passed to the
 * order's NactiNabidky. Any non-blank error text it returns is shown in a dialog.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    [AXProxy]
    public class NacteniNabidekDoObjednavkyAkce : AkceOtevreniHledacku
    {
        public NacteniNabidekDoObjednavkyAkce() : base()
        {
            TypDat = typeof(Nabidka);
        }
        public override CriteriaOperator DejFiltrHledacku()
        {
            if (Creator.Form is FormDoklad)
            {
                CriteriaOperator op;
                var form = (FormDoklad)Creator.Form;
                // op starts as null. DevExpress's & operator drops a null operand, so the state
                // condition alone remains when there is no subject.
                op = null;
                if (form.Doklad != null && form.DokladSubjekt != null)
                {
                    op &= new BinaryOperator("PravniSubjekt.Oid",
                               form.DokladSubjekt.Oid);
                }
                op &= new BinaryOperator("Stav.SystemovyStav", SystemoveStavNabidkyEnum.Objednáno);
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
            // Acts only when the form is a FormDoklad whose document is an ObjednavkaDosla. The
            // value passed in is not used.
            if (form != null)
            {
                var doklad = form.Doklad as ObjednavkaDosla;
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
                            // Failure is detected only through the error text, since the call's
                            // return value is ignored.
                            doklad.NactiNabidky(ids, ref error);
                            if (!string.IsNullOrWhiteSpace(error))
                            {
                                SupervisorCore.ShowDialogMessage(error, "");
                                return;
                            }
                        }
                    }


                }
            }
        }
    }
}
