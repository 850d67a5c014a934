/*
 * Decides access to RadekFakturyDosle objects and their properties. HasDataRight blocks deleting a
 * line whose paired Prijemka is JeZuctovan, shows a dialog, and defers everything else to the base
 * class. GetDataRightEnum runs ordered checks: a closed VAT month first, then a posted receipt,
 * the ParovaciKlic setting, paired quantity and PrijatoRadek. The first matching check decides the
 * result, and Default leaves the decision to the base logic.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    ///<summary>
    ///Práva na základě objektu a vlastnosti podle logiky systému
    ///</summary>
    [AXProxy(typeof(RadekFakturyDosle))]
    public class RadekFakturyDosleRights : PravaKDatum
    {
        public RadekFakturyDosleRights(AXSpace dataSpace) : base(dataSpace) { }

        public override ActionResult HasDataRight(RightEnum rightType, string propertyName = null, object data = null)
        {
            RadekFakturyDosle radek = data as RadekFakturyDosle;
            // Applies only to a whole-object request (propertyName null) with both Prijemka and
            // PrijatoRadek set; the failing result is returned before the base rights are
            // consulted.
            if (radek != null && rightType == RightEnum.Delete && radek.Prijemka != null && radek.Prijemka.JeZuctovan && radek.PrijatoRadek != null && propertyName == null)
            {
                SupervisorCore.ShowDialogMessage("Nelze vymazat řádek faktury. Spárovaná příjemka " + radek.Prijemka.ThisString + " je zaúčtovaná.  Příjemku je nutné nejprve odúčtovat.");
                return new ActionResult(false, "Nelze vymazat řádek faktury.");
            }
            return base.HasDataRight(rightType, propertyName, data);
        }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {

            if (data is RadekFakturyDosle)
            {
                RadekFakturyDosle radek = (RadekFakturyDosle)data;

                // Checked first, so in a closed VAT month none of the later rules run: only
                // properties allowed by JePovolenaZmenaRadkuVUzavrenemObdobiDPH stay writable and
                // everything else, including a null property name, becomes Read.
                if (radek.Faktura?.JeUzavrenMesicDPH == true)
                {
                    if (!JePovolenaZmenaRadkuVUzavrenemObdobiDPH(propertyName))
                    {
                        return RightEnum.Read;
                    }
                    return RightEnum.Write;
                }

                if (radek.Prijemka != null && radek.Prijemka.JeZuctovan && radek.PrijatoRadek != null && propertyName == nameof(RadekFakturyDosle.Prijemka))
                {
                    // A new line gets Default so it can still be paired; only already saved lines
                    // are locked, with the dialog.
                    if (radek.IsNew == false)
                    {
                        SupervisorCore.ShowDialogMessage("Spárovaná příjemka " + radek.Prijemka.ThisString + " je zaúčtovaná.  Příjemku je nutné nejprve odúčtovat.");
                        return RightEnum.Read;
                    }
                    return RightEnum.Default;
                }

                if (propertyName == nameof(RadekFakturyDosle.ParovaciKlic))
                {
                    // A missing Nastaveni counts as off, leaving the key editable.
                    if (SupervisorKlasikCore.Nastaveni?.DetailniParovani == true)
                    {
                        return RightEnum.Read;
                    }
                    return RightEnum.Default;
                }

                // Unlike the Prijemka rule, this locks Mnozstvi on any paired saved line, whether
                // or not the receipt is posted.
                if (radek.Prijemka != null && radek.PrijatoRadek != null && propertyName == nameof(RadekFakturyDosle.Mnozstvi))
                {
                    if (radek.IsNew == false)
                    {
                        SupervisorCore.ShowDialogMessage("Řádek je spárovaný s příjemkou " + radek.Prijemka.ThisString + ". Příjemku je nutné nejprve odpárovat.");
                        return RightEnum.Read;
                    }
                    return RightEnum.Default;
                }

                if (propertyName == nameof(RadekFakturyDosle.PrijatoRadek))
                {
                    return RightEnum.Read;    // je dopočítávaná vlastnost, kterou uživatel nemůže editovat
                }
            }

            return RightEnum.Default;
        }

        /// <summary>
        /// True only for Text and Ucet; any other name, or null, returns false.
        /// </summary>
        internal static bool JePovolenaZmenaRadkuVUzavrenemObdobiDPH(string propertyName)
        {
            return propertyName == nameof(RadekFakturyDosle.Text) || propertyName == nameof(RadekFakturyDosle.Ucet);
        }
    }
}
