using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using Alvilia.Aplikace.Forms;
using System.Windows.Forms;



namespace Alvilia.Aplikace
{
    /// <summary>
    /// Třída ChovaniAplikace popisuje funkčnost, kterou zajišťuje aplikace, jako prostředník mezi
    /// formulářem a daty.
    /// </summary>
    [AXProxy(typeof(BalikobotPackage))]
    public class ChovaniBalikobotPackage : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Funkce volaná při odskoku z pole, které reprezentuje datový objekt
        /// </summary>
        /// <param name="data">Datový objekt, ze kterého se odskakuje</param>
        /// <param name="jakodClen">Název člena datového objektu, ze kterého se odskakuje</param>
        /// <param name="dat">Enkapsulace datového objektu</param>
        /// <param name="zPrvku">Prvek, ve kterém došlo ke kliknutí na hledáček</param>
        public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            //Dle potřeby přidat kód pro specializované chování při odskoku z polí daného datového objektu.
            //Názvy polí jsou zde uváděny buď "natvrdo" (jakodClen == "Sidlo")
            //nebo v podobě ChovaniXXX.xxxxxProperty (jakodClen == Adresa.KODmyPropery).
            //Pokud v této metodě upravujete název pole a ze kterého se odskakuje,
            //použijte proto tvar ChovaniXXX.xxxxxProperty
            //K hodnotám polí se přistupuje voláním:
            //  hodta = dat.GetValue<tip>("nazev_pole", defaultHodnota)
            //Hodnoty polí se nastavují voláním:
            //  dat.SetValue<tip>("nazev_pole",hodnota)
            if (jakodClen == "LabelURL")
            {
                // The LabelURL field is read through the data description rather than from the
                // object, returning null when it is absent.
                string url = ((IAXDataDescription)dat).GetValue("LabelURL",(string)null, true);
                // An empty or whitespace link is ignored, so clicking an unset label does nothing.
                if (!string.IsNullOrWhiteSpace(url))
                {
                    SupervisorCore.OpenUrl(url);
                }
            }
            else
            {
                // Only other fields fall through to the default jump behaviour; LabelURL never
                // does.
                base.OdskocZDat(data, jakodClen, dat, zPrvku);
            }
        }

        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);

            // The unit lookup is limited to units of the package's carrier type; other fields keep
            // the base filter.
            if (data is BalikobotPackage package)
            {
                if (jakoClen == "MJ")
                {
                    info.Criteria = new BinaryOperator("Prepravce", package.TypPrepravce);
                }
            }
        }
    }
}
