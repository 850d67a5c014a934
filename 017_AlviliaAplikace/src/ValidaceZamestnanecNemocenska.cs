/*
 * Validates ZamestnanecNemocenska records when they are saved, setting e.Error when the date, the
 * employee or Listek is missing for the benefit kinds that need them. It also declares
 * VazbaDruhMzdyMzdovyList, a persisted lookup object that links a DruhMzdy to a RadekMzdovehoListu
 * with a PlusMinus sign.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ZamestnanecNemocenska))]
    public class ValidaceZamestnanecNemocenska : Validace<ZamestnanecNemocenska>{

        public ValidaceZamestnanecNemocenska(AXSpace dataSpace) : base(dataSpace) { }
        /// <summary>
        /// Runs the base handling first and checks only for the Save reason. Each failing check
        /// assigns e.Error rather than appending to it, so when several checks fail, the message of
        /// the last one is the one left.
        /// </summary>
        public override void OnChanged(ZamestnanecNemocenska data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            if (e.Reason == IAXObjectChangedReasonEnum.Save)
            {
                // An unset date, read as DateTime.MinValue, is rejected only for the two benefit
                // kinds listed below; any other kind may be saved without a date.
                if (data.Datum == DateTime.MinValue)
                {
                    if (data.DruhDavky == DruhNemocenskeDavkyEnum.Dočasná_pracovní_neschopnost ||
                        data.DruhDavky == DruhNemocenskeDavkyEnum.Rodičovská_dovolená) { 
                        e.Error = "Nelze zadat dávku bez datumu";
                    }
                }

                if(data.Zamestnanec == null)
                {
                    e.Error = "Není zadán zaměstnanec";
                }

                // Listek may be null or empty only for the three kinds excluded in this condition.
                if(string.IsNullOrEmpty(data.Listek) 
                   && data.DruhDavky != DruhNemocenskeDavkyEnum.Vyrovnávací_příspěvek_v_těhotenství 
                   && data.DruhDavky != DruhNemocenskeDavkyEnum.Otcovská_poporodní_péče 
                   && data.DruhDavky != DruhNemocenskeDavkyEnum.Rodičovská_dovolená)
            {
                    e.Error = "Není zadáno číslo rozhodnuti / nemocenského lístku";
                }
          }
        }

        /// <summary>
        /// A new collection naming Datum and DatumDo is built on every read.
        /// </summary>
        public override Collection<string> PropertiesToValidate { get => new Collection<string>() { "Datum", "DatumDo" }; }
    }

    [DataInfo("Vazba DM na ML")]
    [Ciselnik]
    public class VazbaDruhMzdyMzdovyList : DatovyObjekt
    {
        DruhMzdy _DruhMzdy;
        RadekMzdovehoListu _RadekMzdovehoListu;
        PlusMinusEnum _PlusMinus;


        public VazbaDruhMzdyMzdovyList(DevExpress.Xpo.Session session) : base(session) { }

        [AXBindable("Druh mzdy"), Association("DruhMzdy-VazbaMLDM")]
        public DruhMzdy DruhMzdy { get => GetMemberValue(ref _DruhMzdy); set => SetMemberValue(ref _DruhMzdy, value); }
        [AXBindable("Řádek ML"), Association("RadekML-VazbaMLDM")]
        public RadekMzdovehoListu RadekMzdovehoListu { get => GetMemberValue(ref _RadekMzdovehoListu); set => SetMemberValue(ref _RadekMzdovehoListu, value); }
        [AXBindable("Plus/Minus")]
        public PlusMinusEnum PlusMinus { get => GetMemberValue(ref _PlusMinus); set => SetMemberValue(ref _PlusMinus, value); }

        /// <summary>
        /// The null-conditional access leaves a part empty when its link is unset. For example, a
        /// missing row gives just the code followed by a space.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{DruhMzdy?.Kod} {RadekMzdovehoListu?.CisloRadku}";
        }
    }
}
