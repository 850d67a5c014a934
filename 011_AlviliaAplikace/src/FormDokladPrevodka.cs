/*
 * Drives a Prevodka transfer document form. After loading, PoNacti calls NactiObjednavky,
 * NactiPrevodNaPucovnu and NactiPrevodNaServis in that order on every load. Each method acts only
 * when its own parameter is set, and clears that parameter once it is handled. The two
 * service-order methods write a PohybProduktu into Vydaje between the order's warehouses and store
 * this document on the ServisniZakazka. The return direction reuses the source warehouse of the
 * earlier PrevodkaNaServis movement. A menu button also creates movements in bulk that shift stock
 * to each product's VychoziLokace, and it commits the session itself.
 */
namespace Alvilia.Aplikace;

using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;

public class FormDokladPrevodka : FormDoklad<Prevodka>
{
    public FormDokladPrevodka( AXFormTask task = null ) : base( task )
    {
    }

    [Parameter]
    public int oidNaServisniZakazku { get; set; }

    [Parameter]
    public int oidZeServisniZakazky { get; set; }


    /// <summary>
    /// generujPrevod is kept as a property so PriAktualizaciMenu can enable it only in Zalozeni or
    /// Oprava mode. generujVychLokaci is enabled once here and is not touched by later menu
    /// updates.
    /// </summary>
    public AXMenuButton generujPrevod { get; set; }
    public AXMenuButton generujVychLokaci { get; set; }

    public override void GenerujMenu()
    {
        base.GenerujMenu();

        generujPrevod = PridejTlacitkoAkce( "NacistZObjednavky" , tlacitkoNactiPodleDL_Clicked );
        generujPrevod.ImageName = "Replace";
        generujPrevod.Caption = "Převod mezi sklady";

        // Both buttons are created with the same first argument and then given their own image and
        // caption.
        generujVychLokaci = PridejTlacitkoAkce( "NacistZObjednavky" , VytvorPrevodkuNaVychoziLokaci );

        generujVychLokaci.ImageName = "Replace";
        generujVychLokaci.Caption = "Převod na výchozí lokaci";
        generujVychLokaci.Enabled = true;
    }

    private void VytvorPrevodkuNaVychoziLokaci( object sender , EventArgs e )
    {
        var form = ( sender as AXSerializable ).Form as FormDokladPrevodka;
        Prevodka model = form?.Doklad;

        if( model is not null )
        {
            // The query selects stock cards with a non-zero balance whose product has a
            // VychoziLokace that differs from the card's location. Locations flagged MistoKBaleni
            // or JePrijem are excluded, and at most 500 cards are taken per run.
            var seznamLokaci = DevExpress.Xpo.XPQueryExtensions.Query<SkladovaKartaSerieLokace>( model.Session )
                .Where( x => x.Produkt.VychoziLokace != null && x.Lokace.MistoKBaleni == false && x.Lokace.JePrijem == false && x.Produkt.VychoziLokace != x.Lokace && x.ZustatekMnozstvi != 0 ).Take( 500 ).ToList();

            if( seznamLokaci.Count() != 0 )
            {
                // Each card becomes one movement that moves its whole ZustatekMnozstvi to the
                // product's default location. Sklad and NaSklad are equal, so the stock stays
                // within the same warehouse.
                foreach( var stav in seznamLokaci.Where( x => x.Produkt != null ) )
                {
                    var stavProduktu = stav.Lokace;
                    var pohyb = new PohybProduktu( model.Session );
                    model.Vydaje.Add( pohyb );
                    pohyb.Sklad = stav.Sklad;
                    pohyb.NaSklad = stav.Sklad;
                    pohyb.Produkt = stav.Produkt;
                    pohyb.Lokace = stav.Lokace;
                    pohyb.NaLokaci = stav.Produkt.VychoziLokace;
                    pohyb.Mnozstvi = stav.ZustatekMnozstvi;
                }
                // Committing the session transaction here stores the added movements at once, as
                // part of the button action.
                model.Session.CommitTransaction();

                // Each run handles at most 500 cards, so the user is asked to repeat the action
                // until nothing is left to process.
                SupervisorCore.ShowDialogMessage(
                $"Zpracování dokončeno. Celkem zpracováno: {seznamLokaci.Count} položek.\n Postup opakuj dokud nezpracuje všechny položky.\n Maximální počet zpracovaných položek 500. ");
            } else
            {
                SupervisorCore.ShowDialogMessage( "Žádná skladová karta ke zpracování" );
            }
        }
    }

    private void tlacitkoNactiPodleDL_Clicked( object sender , EventArgs e )
    {

    }

    public override void PriAktualizaciMenu()
    {
        base.PriAktualizaciMenu();

        // The button is null until GenerujMenu has run, so the check avoids touching it earlier.
        if( generujPrevod is not null )
        {
            generujPrevod.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
        }
    }

    private int? _KlicObjenavkyKNacteni;
    [Parameter]
    public int? KlicObjenavkyKNacteni { get => _KlicObjenavkyKNacteni; set => _KlicObjenavkyKNacteni = value; }

    /// <summary>
    /// The key is cleared only after a load attempt. When the document kind or flag check fails,
    /// the key stays set for a later call.
    /// </summary>
    public void NactiObjednavky()
    {
        //nacteni
        if( KlicObjenavkyKNacteni.HasValue && Doklad is not null )
        {
            // Movements from orders are loaded only for issue documents, or whenever JeBrirovan is
            // set.
            if( Doklad.DruhPrevodky == DruhPrevodkyEnum.Výroba || SupervisorKlasikCore.JeBrirovan )
            {
                // Any problem text comes back through the ref parameter and is shown only if it is
                // non-blank.
                string chybaNacitani = null;

                Doklad.NactiPohybyZObjednavekDoslych( KlicObjenavkyKNacteni.Value , ref chybaNacitani );
                KlicObjenavkyKNacteni = null;

                if( !string.IsNullOrWhiteSpace( chybaNacitani ) )
                {
                    SupervisorCore.ShowDialogMessage( chybaNacitani );
                }
            }
        }
    }

    public void NactiPrevodNaServis()
    {
        //nacteni
        var oidSZ = oidNaServisniZakazku;
        // Runs only for a positive Oid and a loaded document of kind Skladový_převod. The Oid is
        // cleared only when that document check passes.
        if( oidSZ > 0 )
        {
            var model = Doklad;
            if( model != null && model.DruhPrevodky == DruhPrevodkyEnum.Skladový_převod )
            {
                var servisniZakazka = model.Session.GetObjectByKey<ServisniZakazka>( oidSZ );

                if( servisniZakazka != null )
                {
                    //najdem si sklad půjčovny
                    Sklad SkladPujcovna = servisniZakazka.SkladPujcovna;
                    Sklad skladPujcovnaZPohybu = null;
                    Produkt produkt = servisniZakazka.Produkt;

                    Serie serie = servisniZakazka.Serie;
                    string chybaNacitani = "";
                    // When the order has no Serie, the series of its Stroj and that series'
                    // Produkt are used instead.
                    if( serie == null )
                    {
                        var serieStroje = servisniZakazka.Stroj?.Serie;

                        if( serieStroje != null )
                        {
                            serie = serieStroje;
                            produkt = serieStroje?.Produkt;
                        }
                    }


                    if( serie != null )
                    {
                        // The source warehouse comes from the first stock card of that series with
                        // a positive balance. If no such card exists, or no series is known, the
                        // movement is still filled in with a null Sklad, and the error text is
                        // shown afterwards.
                        var skladovaKarta = DevExpress.Xpo.XPQueryExtensions.Query<SkladovaKartaSerieLokace>( model.Session ).Where( x => x.Serie == serie && x.ZustatekMnozstvi > 0 ).FirstOrDefault();


                        if( skladovaKarta != null )
                        {
                            skladPujcovnaZPohybu = skladovaKarta.Sklad;
                        } else
                        {
                            chybaNacitani = "Nenalezena půjčovna se zůstatkem";
                        }
                    } else
                    {
                        chybaNacitani = "Nezadána série stroje";
                    }


                    // The first existing movement in Vydaje is reused, so a repeated call
                    // overwrites it instead of adding a second one. A new movement is added only
                    // when Vydaje is empty.
                    var pohyb = model.Vydaje.FirstOrDefault();
                    if( pohyb == null )
                    {
                        pohyb = new PohybProduktu( model.Session );
                        model.Vydaje.Add( pohyb );
                    }
                    pohyb.Sklad = skladPujcovnaZPohybu;
                    pohyb.Produkt = produkt;
                    pohyb.Serie = serie;
                    // The movement goes from the warehouse holding the series to the order's
                    // SkladPujcovna, with quantity 1.
                    pohyb.NaSklad = SkladPujcovna;
                    pohyb.Mnozstvi = 1;

                    servisniZakazka.PrevodkaNaServis = model;

                    if( !string.IsNullOrWhiteSpace( chybaNacitani ) )
                    {
                        SupervisorCore.ShowDialogMessage( chybaNacitani );
                    }
                }
                // This reset also happens when no ServisniZakazka is found for the Oid.
                oidNaServisniZakazku = 0;
            }
        }
    }

    public void NactiPrevodNaPucovnu()
    {
        //nacteni
        var oidSZ = oidZeServisniZakazky;
        if( oidSZ > 0 )
        {
            var model = Doklad;
            if( model != null && model.DruhPrevodky == DruhPrevodkyEnum.Skladový_převod )
            {
                var servisniZakazka = model.Session.GetObjectByKey<ServisniZakazka>(oidSZ);

                if (servisniZakazka != null)
                {
                    //najdem si sklad servisu
                    Sklad SkladServis = servisniZakazka.SkladServis;
                    Sklad skladPujcovnaZPohybu = null;
                    Produkt produkt = servisniZakazka.Produkt;
                    Serie serie = servisniZakazka.Serie;
                    bool nalezenPohybNaServis = false;


                    // If the order already has a PrevodkaNaServis with a movement, that movement's
                    // source Sklad, Produkt and Serie take priority. This sends the item back to
                    // the warehouse it came from.
                    var prevodkaNaServis = servisniZakazka.PrevodkaNaServis;
                    if( prevodkaNaServis != null )
                    {
                        var pohybNaServis = prevodkaNaServis.Vydaje.FirstOrDefault();
                        if( pohybNaServis != null )
                        {
                            skladPujcovnaZPohybu = pohybNaServis.Sklad;
                            produkt = pohybNaServis.Produkt;
                            serie = pohybNaServis.Serie;
                            nalezenPohybNaServis = true;
                        }
                    }

                    // The machine's series is used only when neither the order nor an earlier
                    // movement supplied one.
                    if( serie == null && !nalezenPohybNaServis )
                    {
                        //doplníme ze stroj
                        var serieStroje = servisniZakazka.Stroj?.Serie;

                        if( serieStroje != null )
                        {
                            serie = serieStroje;
                            produkt = serieStroje?.Produkt;
                        }
                    }
                    

                    // Throwing here leaves oidZeServisniZakazky set, and no movement is added.
                    if (serie == null) {
                        throw new Exception( "Neznáma položka půjčovny" );
                    }


                    // Unlike NactiPrevodNaServis, this always adds a new movement. It runs from
                    // SkladServis to the earlier source warehouse, which is null if no earlier
                    // movement was found.
                    var pohyb = new PohybProduktu( model.Session );
                    model.Vydaje.Add( pohyb );
                    pohyb.Sklad = SkladServis;
                    pohyb.Produkt = produkt;
                    pohyb.Serie = serie;
                    pohyb.NaSklad = skladPujcovnaZPohybu;
                    pohyb.Mnozstvi = 1;
                    servisniZakazka.PrevodkaNaPujcovnu = model;
                }
                oidZeServisniZakazky = 0;
            }
        }
    }

    /// <summary>
    /// The three loaders run on every load regardless of StavEditace. Each one relies on its own
    /// parameter check to do nothing when unset.
    /// </summary>
    public override void PoNacti()
    {
        base.PoNacti();

        NactiObjednavky();
        NactiPrevodNaPucovnu();
        NactiPrevodNaServis();
    }
}
