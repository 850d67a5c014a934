/*
 * Keeps a tax credit record consistent as it is edited and checks it on validation. Year or
 * employee changes look up the matching yearly card. A card change copies the card's employee and
 * year. A kind change copies its amount. Changes to amount or months rerun the annual settlement
 * for the card. Validation checks the month range, then the kind, then the card, and stops at the
 * first failure.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(new Type[] { typeof(ZamestnanecSlevaNaDani) })]
    public class ZamestnanecSlevaNaDaniValidace : AXDataRule<ZamestnanecSlevaNaDani>
    {
        public ZamestnanecSlevaNaDaniValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        #region Override Methods

        public override void OnChanged(ZamestnanecSlevaNaDani data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                if (e.PropertyName == "Rok")
                {
                    // The card is resolved before the months are reset.
                    doplnZamestnanecRok(data);

                    // A positive year overwrites any months entered before with the whole year.
                    // Those assignments raise their own changes, which can rerun the settlement.
                    if(data.Rok > 0)
                    {
                        data.MesicOd = 1;
                        data.MesicDO = 12;
                    }


                }
               

                if (e.PropertyName == "DruhSlevy")
                {
                    // Clearing the kind sets the amount to 0.
                    data.Castka = data.DruhSlevy?.Castka ?? 0m;                   
                }

                // Setting the card copies its employee and year; those changes run
                // doplnZamestnanecRok, so the chosen card is set back afterwards.
                if(e.PropertyName == "ZamestnanecRok" && data.ZamestnanecRok != null)
                {
                    var zamestnanecRok = data.ZamestnanecRok;
                    data.Zamestnanec = zamestnanecRok.Zamestnanec;
                    data.Rok = zamestnanecRok.Rok;
                    data.ZamestnanecRok = zamestnanecRok;
                }

                if(e.PropertyName == "Zamestnanec")
                {
                    doplnZamestnanecRok(data);
                }

                if(e.PropertyName == "Castka"
                    || e.PropertyName == "MesicOd"
                    || e.PropertyName == "MesicDO")
                {
                    // Recalculation happens only when the card requests a settlement. On a closed
                    // card, a message is shown instead and the edited value stays as entered.
                    if(data.ZamestnanecRok != null 
                        && true == data.ZamestnanecRok.PozadujeRocniZuctovani)
                    {
                        if (data.ZamestnanecRok.RZD_uzavreno)
                        {
                            SupervisorCore.ShowDialogMessage("Uzavřeno Roční zúčtování daně", "");
                        }
                        else
                        {
                            
                            // Inputs are gathered before the settlement is computed, so the
                            // computation sees the changed credit.
                            BLMzdyZalnovio.NapoctPodkladyProRocniZuctovaniDaneZamestnance(data.ZamestnanecRok);
                            BLMzdyZalnovio.VypoctiRocniZuctovaniDaneZamestnance(data.ZamestnanecRok);
                        }
                    }
                }

              
            }


            if (e.Reason == IAXObjectChangedReasonEnum.Validation)
            {
                // A MesicOd of 0 or a MesicDO of 13 fails here before the kind and the card are
                // checked.
                if(data.MesicOd < 1 || data.MesicOd > 12 || data.MesicDO < 1 || data.MesicDO > 12 )
                {

                    e.Error = "Chybný interval platnosti";
                    return;
                }
                if(data.DruhSlevy == null)
                {
                    e.Error = "Nezadán druh slevy";
                    return;
                }
                if(data.ZamestnanecRok == null)
                {
                    // This is the last check, so no return is needed.
                    e.Error = "Nezadána roční karta zaměstnance";

                }
                
            }
        }

        // Acts only when the year is positive and an employee is set. The card is replaced only
        // when it is missing or belongs to another year or employee. The replacement is the first
        // card in RocniUdaje with the same year, or null when none exists, which later fails
        // validation.
        private void doplnZamestnanecRok(ZamestnanecSlevaNaDani data)
        {
            if (data.Rok > 0 && data.Zamestnanec != null)
            {

                if (data.ZamestnanecRok == null || data.ZamestnanecRok.Rok != data.Rok || data.ZamestnanecRok.Zamestnanec != data.Zamestnanec)
                {
                    data.ZamestnanecRok = data.Zamestnanec.RocniUdaje.FirstOrDefault(x => x.Rok == data.Rok);
                }
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // A new collection is built on each get.
                return new Collection<string>()
                {
                    "Rok",
                    "DruhSlevy",
                    "Castka",
                    "MesicOd",
                    "MesicDO",
                    "ZamestnanecRok",
                    "Zamestnanec"
                    };
            }
        }
        #endregion
    }
}
