/*
 * Reacts to edits of a RadekZmenaMajetku by filling defaults on the line and pushing values up to
 * its parent ZmenaMajetku. Every property change on an attached line first makes the parent
 * revalidate, then handles the property that changed. A Majetek change may copy quantity and price
 * from the asset. Any other change may default the quantity, set up a new line from its document,
 * and mirror Castka, KlicSalda or DatumZmeny onto the document. Lines without a Doklad get no
 * property handling, and instance validation fails when no change kind is set.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[AXProxy(typeof(RadekZmenaMajetku))]
public class RadekZmenaMajetkuValidace : Validace<RadekZmenaMajetku>
{
    public RadekZmenaMajetkuValidace(AXSpace dataSpace) : base(dataSpace) { }

    public override void OnChanged(RadekZmenaMajetku data, IAXObjectChangedEventArgs e)
    {
        // The base handling runs before any of the defaults below.
        base.OnChanged(data, e);

        if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && data.Doklad != null)
        {
            // Any property edit on an attached line makes the parent revalidate, including edits
            // with no branch below.
            data.Doklad.ForceObjectValidation();
            if (e.PropertyName == "Majetek")
            {
                // For a JeDrobny asset on a line whose change kind is JeVyrazeni, the line takes
                // the asset's full Mnozstvi and its CenaPorizeniUcetni. A line without a change
                // kind copies nothing.
                if (data.Majetek?.JeDrobny ?? false)
                {
                    if (data.DruhZmeny?.JeVyrazeni ?? false)
                    {
                        data.Mnozstvi = data.Majetek.Mnozstvi;
                        data.Castka = data.Majetek.CenaPorizeniUcetni;
                    }
                }
            }
            else
            {
                // Because this is the else of the Majetek test, a Majetek change never reaches the
                // mirroring onto the document below.
                if (e.PropertyName == "DruhZmeny")
                {
                    if (data.DruhZmeny != null && data.DruhZmeny.JeZarazeni)
                    {
                        // Only a zero quantity is replaced, so a quantity already entered survives
                        // choosing the kind. For example, Mnozstvi 0 becomes 1, while Mnozstvi 3
                        // stays 3.
                        if ((data.Majetek?.JeDrobny ?? false) && data.Mnozstvi == 0)
                        {
                            data.Mnozstvi = 1;
                        }
                    }
                }

                if (e.PropertyName == "Doklad")
                {
                    // Initial values are taken only for a new line, at the moment it is attached.
                    if (data.IsNew)
                    {
                        if (data.Doklad.JeDrobny || data.Doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Zařazení)
                        {
                            data.DatumZmeny = data.Doklad.Datum;
                        }
                        // Kind, asset, date and KlicSalda are copied from the document only when
                        // its Radky collection is not empty. If no kind has the wanted Kod,
                        // FirstOrDefault leaves DruhZmeny null, which later fails instance
                        // validation.
                        if (data.Doklad.Radky.Count > 0)
                        {
                            if (data.Doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Zařazení
                            || data.Doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Technické_zhodnocení)
                            {
                                string cislopredpisy = data.Doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Zařazení ? "10" : "30";
                                data.DruhZmeny = data.DatovyProstor.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == cislopredpisy);
                                data.Majetek = data.Doklad.MajetekZ;
                                // The document's DatumZmeny overrides the Datum set above only
                                // when it has a value.
                                if (data.Doklad.DatumZmeny.HasValue)
                                {
                                    data.DatumZmeny = data.Doklad.DatumZmeny.Value;
                                }
                                data.KlicSalda = data.Doklad.KlicSalda;
                            }

                        }
                    }
                }

                // For non-JeDrobny Zařazení and Technické_zhodnocení documents with more than one
                // line, the document goes to ZmenaMajetkuValidace.NastavDokladMajetku when that
                // validation is found. With a single line, its Castka, KlicSalda and DatumZmeny
                // are copied straight onto the document.
                if (!data.Doklad.JeDrobny && (data.Doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Zařazení || data.Doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Technické_zhodnocení))
                {
                    if (data.Doklad.Radky.Count > 1)
                    {
                        data.Doklad.DejValidace<ZmenaMajetkuValidace>()?.NastavDokladMajetku(data.Doklad);
                    }
                    else
                    {
                        if (e.PropertyName == "Castka")
                        {
                            data.Doklad.CastkaZmeny = data.Castka;
                        }
                        if (e.PropertyName == "KlicSalda")
                        {
                            data.Doklad.KlicSalda = data.KlicSalda;
                        }
                        if (e.PropertyName == "DatumZmeny")
                        {
                            data.Doklad.DatumZmeny = data.DatumZmeny;
                        }
                    }
                }

                // Vyřazení documents take only the date from their lines, so with several lines
                // the most recently edited date wins.
                if (!data.Doklad.JeDrobny && data.Doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Vyřazení)
                {
                    if (e.PropertyName == "DatumZmeny")
                    {
                        data.Doklad.DatumZmeny = data.DatumZmeny;
                    }
                }
            }
        }
        // This check runs on instance validation even for lines without a document.
        if (e.Reason == IAXObjectChangedReasonEnum.ValidateInstance && data.DruhZmeny == null)
        {
            e.Error = "V řádku dokladu nezadán druh změny";
        }
    }

    /// <summary>
    /// Lists exactly the property names that OnChanged branches on.
    /// </summary>
    public override Collection<string> PropertiesToValidate =>
             ["DruhZmeny", "Doklad", "Castka", "KlicSalda", "DatumZmeny", "Majetek"];
}
