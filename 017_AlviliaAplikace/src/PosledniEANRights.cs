/*
 * Guards PosledniEAN records once numbers have been issued from them. HasDataRight runs four
 * checks, covering whole-record delete and edit and switching Aktualni off. The first check that
 * matches shows a dialog and returns a failed ActionResult; otherwise the base decides.
 * GetDataRightEnum decides per property: the four configuration properties are writable only while
 * cislo is 0, and every other named property of a PosledniEAN gets no rights.
 */
using Torravio.Framework;
using System.Linq;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PosledniEAN))]
    public class PosledniEANRights : PravaKDatum
    {
        public PosledniEANRights(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override ActionResult HasDataRight(RightEnum rightType, string propertyName = null, object data = null)
        {
            if (data is PosledniEAN ean)
            {
                // A null propertyName means the request concerns the whole record, and a record
                // with cislo above 0 cannot be deleted whether or not it is current.
                if (rightType == RightEnum.Delete && ean.cislo>0 && propertyName==null)
                {
                    SupervisorCore.ShowDialogMessage("Nelze vymazat konfiguraci pro generování sériového čísla, která již byla použita.");
                    return new ActionResult(false, "Nelze vymazat konfiguraci.");
                }
                // A saved current record is kept even while unused, but a new unsaved record can
                // still be deleted.
                if (rightType == RightEnum.Delete && ean.cislo == 0 && !ean.IsNew && ean.Aktualni && propertyName == null)
                {
                    SupervisorCore.ShowDialogMessage("Nelze vymazat konfiguraci pro generování sériového čísla, která je aktuální.");
                    return new ActionResult(false, "Nelze vymazat konfiguraci.");
                }
                if (rightType == RightEnum.Edit && ean.cislo > 0 && ean.Aktualni && propertyName == null)
                {
                    SupervisorCore.ShowDialogMessage("Nelze měnit konfiguraci pro generování sériového čísla, která je aktuální a již byla použita.");
                    return new ActionResult(false, "Nelze měnit konfiguraci.");
                }
                // Blocks switching Aktualni off when this record is the only current one for its
                // Produkt among the objects already loaded in the data space. Records that are not
                // loaded are not counted.
                if (rightType == RightEnum.Edit && ean.cislo == 0 && ean.Aktualni && propertyName=="Aktualni" && ean.DatovyProstor.GetLoadedObjects().OfType<PosledniEAN>().Count(x=>x.Aktualni && x.Produkt==ean.Produkt)==1)
                {
                    SupervisorCore.ShowDialogMessage("Alespoň jedna konfigurace musí být aktuální.");
                    return new ActionResult(false, "Nelze měnit konfiguraci.");
                }
            }

            return base.HasDataRight(rightType, propertyName,  data);
        }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            if (propertyName != null && data is PosledniEAN)
            {
                PosledniEAN pean = (PosledniEAN)data;
                if (propertyName == "Prefix" || propertyName == "DelkaInternalEAN"
                    || propertyName == "Produkt" || propertyName=="Aktualni")
                {
                    // Once cislo is above 0, these properties fall through to Nothing like any
                    // other property.
                    if (pean.cislo == 0)
                    {
                        return RightEnum.AllDataRights;
                    }
                }
                return RightEnum.Nothing;
            }
            return base.GetDataRightEnum(propertyName, data);
        }
    }
}
