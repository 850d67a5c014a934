/*
 * Keeps a sale-receipt payment's saldo movement and receivable item in step with the payment's
 * amount and payment kind. On any property change it first revalidates the parent document. When
 * the amount changes, it recomputes the linked movement's amount as the payment amount plus the
 * document's advance deduction. When the kind changes, or the amount changes with no movement yet,
 * it either removes the movement or builds one and links it to a receivable item. That item is
 * found or created by a key made from the year, the receivable code and either the document number
 * or the sale date.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Newtonsoft.Json;

namespace Alvilia.Aplikace;

#region Rule PlatbaProdejky
/// <summary>Pravidlo pro business objekt Platba prodejky.</summary>
[AXProxy(typeof(PlatbaProdejky))]
public class PlatbaProdejkyValidace : AXDataRule<PlatbaProdejky>
{
  public PlatbaProdejkyValidace(AXSpace dataSpace) : base(dataSpace)
  {

  }

  /// <summary>
  /// Metoda je volána vždy při změně v daném objektu
  /// </summary>
  /// <param name="data">Data, na která se rule naváže</param>
  /// <param name="e">Argumenty zprávy</param>
  public override void OnChanged(PlatbaProdejky data, IAXObjectChangedEventArgs e)
  {
			base.OnChanged(data, e);

      // Gets the DodaciList rule from the same data space; if it is absent or of another class,
      // dlRules is null and processing continues.
      var dlRules = DataSpace.GetIAXObjectRules(typeof(DodaciList)) as DodaciListValidace;

      // While that rule reports RezimKASA, no payment change touches the saldo.
      if (dlRules?.RezimKASA == true)
          return;

			if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
			{
        // Runs for every property change, not only for the two handled below.
        if (data.Doklad != null)
          data.Doklad.ForceObjectValidation();

				if (e.PropertyName == nameof(data.Castka))
				{
          if (data.PohybSalda != null)
          {
            // For example, Castka 500 and CastkaOdpocetZalohy 100 give a movement amount of 600.
            decimal castka = data.Castka;
            if (data.Doklad != null)
              castka += data.Doklad.CastkaOdpocetZalohy;
            if (data.PohybSalda.PolozkaSalda != null)
            {
              data.PohybSalda.Castka = castka;

              // A new item's prescribed amount adds this payment to CastkaDodano, so CastkaDodano
              // 1000 and 600 give 1600. An existing item is reset to CastkaDodano alone.
              if (data.PohybSalda.PolozkaSalda.IsNew)
                data.PohybSalda.PolozkaSalda.CastkaPredpis = data.PohybSalda.PolozkaSalda.CastkaDodano + castka;
              else
                data.PohybSalda.PolozkaSalda.CastkaPredpis = data.PohybSalda.PolozkaSalda.CastkaDodano;
            }
          }

          if (data.Doklad != null)
          {
            // Raises change notices so values derived from the payment total and the payment
            // amount refresh.
            data.Doklad.TriggerPropertyChanged(nameof(data.Doklad.ZaplacenoCastka));
            data.TriggerPropertyChanged(nameof(data.CastkaNarMena));
          }

				}
			}

      // Existing movements were already updated above, so an amount change reaches here only when
      // no movement exists yet.
      if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && (e.PropertyName == nameof(data.Druh) || (e.PropertyName == nameof(data.Castka) && data.PohybSalda == null)) && data.Druh != null && data.Doklad != null)
      {
        var druhPlatby = data.Druh;
        var doklad = data.Doklad;

        if (e.PropertyName == nameof(data.Druh))
          data.MenaKurz = druhPlatby.KurzMeny;

        var salda = data.PohybSalda;

        // Only Prodejka documents with a nonzero amount are processed; otherwise the movement is
        // left as it is.
        if (doklad.Typ == TypDodacihoListuEnum.Prodejka && data.Castka != 0)
        { 
          if (druhPlatby.VariantaPohledávky == VariantaPohledavkyZProdejky.Bez_saldokonta)
          {
            // Without a saldo, the movement is deleted from the session and the link is cleared.
            if (data.PohybSalda != null)
              data.PohybSalda.Delete();
            data.PohybSalda = null;
          }
          else
          {
            string polozkaKod = "";
            string polozkaPopis = "";
           
            // Položka se vytváří v závislosti na prodejce
            if (druhPlatby.VariantaPohledávky == VariantaPohledavkyZProdejky.Cislo_DL)
            {
              // The key joins the accounting year, the trimmed receivable code and the document
              // number, so each document gets its own item.
              polozkaKod = $"{data.Doklad.Rada.UcetniRok.Rok}{druhPlatby.KodPohledavky.Trim()}{data.Doklad.Cislo}";
              polozkaPopis = data.Doklad.Cislo.ToString();
            }
            else if (druhPlatby.VariantaPohledávky == VariantaPohledavkyZProdejky.Datum_prodeje)
            { 
              // The key ends with the sale date as yyMMdd, so every sale of one kind on one day
              // shares one item.
              polozkaKod = $"{data.Doklad.Rada.UcetniRok.Rok}{druhPlatby.KodPohledavky.Trim()}{data.Doklad.Datum.ToString("yyMMdd")}";
              polozkaPopis = data.Doklad.Datum.ToString("yyMMdd");
            }

			if (salda == null)
            {
              salda = new PohybSaldokonta(data.Session);
            }

            salda.Objekt = data.Doklad.GUID;

            // Pokud existuje vazba na položku, a ta je na jinou položku než by měla být vázat, tak vazbu uvolním, v případě zápisu na datum prodeje vždy
            if (salda.PolozkaSalda != null && salda.PolozkaSalda.Polozka != polozkaKod)
              salda.PolozkaSalda = null;

            PolozkaSaldokonta polozka = salda.PolozkaSalda;
            if (polozka == null)
            {
              // An item with the same key is reused from the session before a new one is created.
              polozka = data.Session.Query<PolozkaSaldokonta>().Where(x => x.Polozka == polozkaKod).FirstOrDefault();

              if (polozka == null)
              {
                polozka = new PolozkaSaldokonta(data.Session);
                polozka.Polozka = polozkaKod;
                polozka.Druh = DruhPolozkySaldaEnum.Pohledávka_z_prodejek;
                polozka.VariabilniSymbol = polozkaPopis;
                polozka.ZpusobUhrady = ZpusobUhrady.DejZpusobUhradyProDruhPlatby(data.Session, druhPlatby.Platidlo);
                polozka.Text = druhPlatby.TextPohledavky;

              }
            }

            polozka.DatumZapisu = data.Doklad.Datum;
            polozka.DatumSplatnosti = data.Doklad.Datum;
            polozka.Ucet = druhPlatby.UcetPohledavky;

            // In the date variant the item serves many documents, so it is not tied to this one.
            if (druhPlatby.VariantaPohledávky == VariantaPohledavkyZProdejky.Datum_prodeje)
            {
              polozka.Doklad = null; // aby se nepropojovalo po položkách
              polozka.Subjekt = data.Doklad.PravniSubjekt;
              polozka.Mena = druhPlatby.Mena;
              polozka.KurzMeny = druhPlatby.KurzMeny;
            }
            else
            {
              polozka.Doklad = doklad;
              polozka.Subjekt = data.Doklad.PravniSubjekt;
              polozka.Mena = druhPlatby.Mena;
              polozka.KurzMeny = druhPlatby.KurzMeny;
            }

            salda.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
            salda.Strana = StranaPohybuSaldokonta.My;
            salda.Datum = data.Doklad.Datum;
            // The amounts are zeroed here and set once the movement is linked to the item.
            salda.Castka = 0;
            salda.KurzMeny = data.Doklad.KurzMeny;
            salda.CastkaNaDokladu = 0;
            salda.MenaDokladu = data.Doklad.Mena;
            salda.KurzDokladu = data.Doklad.KurzMeny;
            salda.PolozkaSalda = polozka;

            data.PohybSalda = salda;

            decimal castka = data.Castka;

            castka += data.Doklad.CastkaOdpocetZalohy;

            data.PohybSalda.Castka = castka;

            // This follows the same prescribed-amount rule as in the amount branch above.
            if (polozka.IsNew)
              polozka.CastkaPredpis = polozka.CastkaDodano + castka;
            else
              polozka.CastkaPredpis = polozka.CastkaDodano;
          }
        }

      }
        



  }


  /// <summary>
  /// Builds a new collection on each read, naming Castka and Druh.
  /// </summary>
  public override Collection<string> PropertiesToValidate
	{
		get
		{
      var propertiesToValidate = new Collection<string>();

			propertiesToValidate.Add(nameof(PlatbaProdejky.Castka));
			propertiesToValidate.Add(nameof(PlatbaProdejky.Druh));

			return propertiesToValidate;
		}
	}
}
#endregion
