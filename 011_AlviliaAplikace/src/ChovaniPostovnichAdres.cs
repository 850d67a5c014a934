/*
 * Defines the behaviour attached to PostovniAdresa through AXProxy. It orders the country lookup
 * and decides what a jump from address data opens. Depending on the hosting form and its focused
 * object, it opens an order, document or activity address card. Otherwise it loads a standardized
 * address from ARES, shows a map, or defers to the contact base behaviour.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;

namespace Alvilia.Aplikace;

[AXProxy(typeof(PostovniAdresa))]
public class ChovaniPostovnichAdres : ChovaniKontaktu
{

    public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen,
        IAXDataDescription data)
    {
        // Foreign countries sort by their name prefixed with 'zzz', so they normally come after
        // domestic ones, which sort by their plain name.
        if (jakoClen == "Zeme")
            info.KdeRadit = "iif(JeTuzemsko,Nazev,'zzz'+Nazev)";

        base.NastavHledacek(info, zPrvku, jakoClen, data);
    }

    public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
    {
        // The checks run in a fixed order: a focused Zakazka on a document form wins over the
        // form's Doklad. Each branch returns, so at most one address card opens.
        if ((jakodClen == "ThisString" || jakodClen == "CelaAdresa") && zPrvku?.Form is FormDoklad formDoklad)
        {
            if (formDoklad.FocusedDataObject is Zakazka zakazka)
            {
                ChovaniAplikace.OpravData(zPrvku, formDoklad.DataType, zakazka,
                    new FormKartaAdresyZakazky(SupervisorCore.GetTaskByName("KartaAdresyZakazky")) { ShowDeleteButton = false },
                    new NamedParameter() { Name = "IsNested", Value = true });
                return;
            }

            if (formDoklad.Doklad != null)
            {
                string serializace = null;
                // The clicked control's data field name reaches the document address card as
                // "serializace=<field>". If the control has no data source, serializace stays null
                // and the parameter becomes just "serializace=".
                if (zPrvku is AXControl control && ((AXDataComponent)control).DataSource != null)
                    serializace = ((IAXDataProvider)((AXDataComponent)control).DataSource).FieldName;

                ChovaniAplikace.OpravData(zPrvku, formDoklad.DataType, formDoklad.Doklad,
                    new FormKartaAdresyDokladu(SupervisorCore.GetTaskByName("KartaAdresyDokladu")) { ShowDeleteButton = false },
                    new NamedParameter() { Name = "parameters", Value = "serializace=" + serializace },
                    new NamedParameter() { Name = "IsNested", Value = true });
                return;
            }
        }

        // This is reached only when no document branch returned. It handles a card form whose
        // focused object is an Aktivita.
        if ((jakodClen == "ThisString" || jakodClen == "CelaAdresa") && zPrvku?.Form is FormKarta formKarta && formKarta.FocusedDataObject is Aktivita)
        {
            ChovaniAplikace.OpravData(zPrvku, formKarta.DataType, formKarta.FocusedDataObject,
                new FormKartaAdresyAktivity(SupervisorCore.GetTaskByName("KartaAdresyAktivity")) { ShowDeleteButton = false },
                new NamedParameter() { Name = "IsNested", Value = true });
            return;
        }

        // The "Adresa_textem" member triggers the ARES lookup. An exception is shown to the user
        // and not rethrown, and either way the method ends here.
        if (dat is PostovniAdresa postovniAdresa && jakodClen == "Adresa_textem")
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Načítám standartizovanou adresu z portálu ARES.");
                postovniAdresa.NactiStandartizovanouAdresu();
                // Hidden here on success; on an exception the handler hides it before showing
                // the error.
                SupervisorCore.HideWaitForm();
            }
            catch (Exception exc)
            {
                SupervisorCore.HideWaitForm();
                SupervisorCore.ShowException(exc);
            }
            return;
        }

        // Any other string value opens a web map. For a PostovniAdresa the whole address text is
        // used instead of the clicked string.
        if (data is string s)
        {
            if (dat is PostovniAdresa adresa)
                SupervisorCore.OpenOnWebMap(adresa.ThisString);
            else
                SupervisorCore.OpenOnWebMap(s);
        }
        else
            base.OdskocZDat(data, jakodClen, dat, zPrvku);
    }

}
