/*
 * Adds delivery notes to an issued invoice through a lookup. The filter allows only notes of type
 * Dodací_list. When the form's document has a subject, it also requires that subject and no linked
 * Faktura. After the lookup closes, the keys of the rows selected in the interacting control, not
 * the returned value, are passed to the invoice's NactiPohybyZDodacichListu. A false result shows
 * the error text in a dialog.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    [AXProxy]
    public class NacteniDLdoFVAkce : AkceOtevreniHledacku
    {
        public NacteniDLdoFVAkce() : base()
        {
            TypDat = typeof(DodaciList);
        }
        /// <summary>
        /// Outside a FormDoklad, the base filter is used.
        /// </summary>
        public override CriteriaOperator DejFiltrHledacku()
        {
            if (Creator.Form is FormDoklad)
            {
                CriteriaOperator op;
                var form = (FormDoklad)Creator.Form;
                op = new BinaryOperator("Typ", TypDodacihoListuEnum.Dodací_list);
                if (form.Doklad != null && form.DokladSubjekt != null)
                {
                    op &= new BinaryOperator("PravniSubjekt.Oid", form.DokladSubjekt.Oid)
                          &  new NullOperator("Faktura");
                }
                return op;
            }
            return base.DejFiltrHledacku();
        }

        /// <summary>
        /// Předání data které vrátil hledaèek. Odvozené tøídy jej mohou pøetížit pro úpravu vrácených dat.
        /// </summary>
        /// <param name="hodnota">Hodnota vrácena z hledaèku</param>
        public override void PredejVyhledanouHodnotu(object hodnota)
        {
            // fv stays null unless the form's document is a FakturaVystavena, and in that case
            // nothing happens.
            FakturaVystavena fv = null;
            if (Creator.Form is FormDoklad)
            {
                var form = (FormDoklad)Creator.Form;
                if (form.Doklad is FakturaVystavena)
                {
                    fv = (FakturaVystavena)form.Doklad;
                }
            }

            if (fv != null)

            {
                if (InteractingObject is IAXDataSelectionProvider)
                {
                    var prvek = (IAXDataSelectionProvider)InteractingObject;
                    // The keys are cast to int. An empty selection skips the call.
                    List<int> ids = new();
                    foreach (var item in prvek.SelectedDataObjects)
                    {
                        ids.Add((int)item.Key);
                    }
                    if (ids.Count > 0)
                    {
                        string error = "";
                        if (!fv.NactiPohybyZDodacichListu(ids, ref error))
                        {
                            SupervisorCore.ShowDialogMessage(error, "");
                        }
                    }
                    
                }
            }
        }
    }

}
