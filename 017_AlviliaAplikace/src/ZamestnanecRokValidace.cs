/*
 * Reacts to property changes on a ZamestnanecRok. A change of DovolenaTydny recomputes holiday
 * entitlement through BLMzdy.DejDovolenou and writes it back to the record. A change of any tax
 * deduction, credit or JinePrijmy field, or of the settlement request, reruns the annual tax
 * settlement in BLMzdyZalnovio. PropertiesToValidate returns the property names this rule declares
 * to the framework.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(new Type[] { typeof(ZamestnanecRok) })]
    public class ZamestnanecRokValidace : AXDataRule<ZamestnanecRok>
    {
        public ZamestnanecRokValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        #region Override Methods

        public override void OnChanged(ZamestnanecRok data, IAXObjectChangedEventArgs e)
        {
            // The base handling runs first, before any recalculation below.
            base.OnChanged(data, e);


            if (IAXObjectChangedReasonEnum.PropertyChanged == e.Reason)
            {
                if ("DovolenaTydny" == e.PropertyName)
                {
                    ZamestnanecRok zr = data;
                    // For a new record, entitlement is computed from the employee's start year
                    // with month 12. This happens only if a start date beyond DateTime.MinValue
                    // and a VydelecnaCinnost exist; otherwise nothing changes. No message is shown
                    // on this path.
                    if (zr.IsNew)
                    {
                        if (data.Zamestnanec.DatumNastupu > DateTime.MinValue && null != data.Zamestnanec.VydelecnaCinnost)
                        {
                            
                            var da = BLMzdy.DejDovolenou(data.Zamestnanec, data.Zamestnanec.DatumNastupu.Year, 12);

                            zr.DovolenaNarokHodinZaklad = da.DovolenaKeDni;
                         
                        }

                    }
                    else
                    {
                        

                        // For an existing record, entitlement is computed for the card's year up
                        // to the month of the current payroll closing. If no closing exists, month
                        // 0 is passed.
                        var da = BLMzdy.DejDovolenou(data.Zamestnanec, data.Rok, (UzaverkaMezd.AktualniUzaverka?.Mesic ?? 0));

                        
                        string zprava = "Nový nárok na dovolenou k {0:dd.MM.yyyy} je {1:F2} hodin. " + Environment.NewLine
                            + "Krácení dovolené z důvodu nemocenské je: {2:F2} hodin" + Environment.NewLine
                        + "Převod dovolené {3:F2} hodin" + Environment.NewLine
                        + "Čerpání dovolené {4:F2} hodin" + Environment.NewLine
                        + "Zůstatek dovolené {5:F2} hodin";

                        // The int casts drop fractions before F2 formatting, so 160.5 hours shows
                        // as 160.00. The balance is entitlement minus sickness reduction plus
                        // transfer minus drawn, e.g. 160 − 8 + 16 − 40 = 128.
                        SupervisorCore.ShowDialogMessage(String.Format(zprava
                            , new DateTime(data.Rok, 12, 31)
                            , (int)da.DovolenaKeDni
                            , (int)da.KraceniZaNemoc
                            , (int)da.PrevodDovolene
                            , (int)da.CerpaniDovolene
                            , (int)da.DovolenaKeDni - (int)da.KraceniZaNemoc + (int)da.PrevodDovolene - (int)da.CerpaniDovolene
                            ), "");

                        // Only the base entitlement and the sickness reduction are stored; the
                        // transfer and drawn amounts appear only in the message.
                        zr.DovolenaNarokHodinZaklad = da.DovolenaKeDni;
                        zr.DovolenaNarokHodinSnizeni = da.KraceniZaNemoc;
                    }
                }

                // A change to any of these inputs recomputes the settlement from the data already
                // gathered; the gathering step is not repeated.
                if("NCZD_dary" == e.PropertyName
                    || "NCZD_dary" == e.PropertyName
                    || "NCZD_uroky" == e.PropertyName
                    || "NCZD_penzijni" == e.PropertyName
                    || "NCZD_zivotni" == e.PropertyName
                    || "NCZD_odbory" == e.PropertyName
                    || "NCZD_vzdelani" == e.PropertyName
                    || "SND_exekuce" == e.PropertyName
                    || "SND_manzelka" == e.PropertyName
                    || "SND_skolka" == e.PropertyName
                    || "JinePrijmy" == e.PropertyName
                    || "NCZD_doplnkove_penzijni" == e.PropertyName
                    || "NCZD_penzijni_pojisteni" == e.PropertyName
                    || "NCZD_dlouhodoby_produkt" == e.PropertyName
                    || "NCZD_dlouhodobe_pojisteni" == e.PropertyName)
                {
                    BLMzdyZalnovio.VypoctiRocniZuctovaniDaneZamestnance(data);
                }

                if("PozadujeRocniZuctovani" == e.PropertyName)
                {
                    // Switching the request on first gathers the settlement inputs and then
                    // computes. Switching it off only recomputes.
                    if (data.PozadujeRocniZuctovani) BLMzdyZalnovio.NapoctPodkladyProRocniZuctovaniDaneZamestnance(data);
                    BLMzdyZalnovio.VypoctiRocniZuctovaniDaneZamestnance(data);
                }

            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // A new collection is built on each get, so changes made to a returned instance
                // are not kept.
                return new Collection<string>()
                {
                    "DovolenaNarokDny",
                    "DovolenaPrevodDny",
                    "DovolenaTydny",
                    "NCZD_dary",
                    "NCZD_uroky",
                    "NCZD_penzijni",
                    "NCZD_zivotni",
                    "NCZD_dlouhodobe_pojisteni",
                    "NCZD_dlouhodoby_produkt",
                    "NCZD_penzijni_pojisteni",
                    "NCZD_doplnkove_penzijni",
                    "NCZD_odbory",
                    "NCZD_vzdelani",
                    "SND_exekuce",
                    "JinePrijmy",
                    "SND_manzelka",
                    "SND_skolka",
                    "PozadujeRocniZuctovani"
                };
            }
        }
        #endregion
    }
}
