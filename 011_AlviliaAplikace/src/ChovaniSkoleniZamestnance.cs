/*
 * Links a training record to an employee. After loading, a record opened from an employee's data
 * gets that employee assigned, and a link is declared when the form two creators up has an
 * employee focused.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SkoleniZamestnance))]
    public class ChovaniSkoleniZamestnance : ChovaniDatVAplikaci
    {
        public override void PoNacteniDat(DatovyObjekt data, AXForm doFormu, IAXDataDescription zDat, AXForm veFormu, AXInteraction vInterakci)
        {
            base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);
            var dataObjekt = data as SkoleniZamestnance;
            if (dataObjekt != null)
            {
                var zamestnanec = zDat as Zamestnanec;
                if (zamestnanec != null)
                {
                    // The result of GetDataObject with the record's Session is cast with as, so
                    // any non-Zamestnanec result assigns null.
                    dataObjekt.Zamestnanec = zamestnanec.GetDataObject(dataObjekt.Session) as Zamestnanec;
                }
            }
        }

        public override bool DefinujeVazbu(Type zDatTypu, AXInteraction vInterakci)
        {
            // Walks two creator levels: first the form that created this interaction, then the
            // form that created that form's interaction. When that outer form focuses an employee,
            // it returns true whatever zDatTypu is.
            FormEditovatelneData? fedOdkud = vInterakci.Creator?.Form?.Interaction?.Creator?.Form as FormEditovatelneData;
            if (fedOdkud != null && fedOdkud.FocusedDataObject is Zamestnanec)
            {
                return true;
            }
            return base.DefinujeVazbu(zDatTypu, vInterakci);
        }
    }
}
