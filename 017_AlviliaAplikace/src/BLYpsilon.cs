/*
 * Imports marked-up net prices from a CSV file and finds or creates companies, people and products
 * through a shared retrying find-or-create helper. It also posts stock and order data to the shop
 * as JSON and judges each reply. OdesliTordevelDavkyAsync drives the stock export: for each batch
 * it reloads the current rows, validates them and calls a send delegate shaped like PostZustatku.
 * That delegate serialises and posts the rows, then VyhodnotOdpovedTordevel checks the reply's
 * processedItems against the expected count and scans it for reported errors. Failed batches are
 * retried up to a limit, and SestavSouhrnTrvaleNeuspesnychDavek can then summarise them. Static
 * markers for running exports are shared across calls and cleared by ResetCacheBrirovan.
 */
#pragma warning disable 8602
using Torravio.Framework;
using System;
using System.IO;
using System.Linq;
using Alvilia.Komunikace;
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text;
#pragma warning restore 8602

namespace Alvilia.Aplikace;

public static partial class BLYpsilon
{
  static bool import1running = false;
  static bool import2running = false;
  public static bool TEST = false;
  /// <summary>
  /// Nullable marker for a running catalogue export; ResetCacheBrirovan sets it back to null
  /// together with beziexportstavuobjednavek.
  /// </summary>
  public static Guid? beziexportkatalogu;
  const int TordevelExportBatchSize = 1000;
  /// <summary>
  /// SestavSouhrnTrvaleNeuspesnychDavek prints this as the attempt limit, so its "pokusy x/y" text
  /// is only accurate when the same value is passed as maximalniPocetPokusu.
  /// </summary>
  const int TordevelExportMaxAttempts = 3;
  static Guid? beziexportstavuobjednavek;
  /// <summary>
  /// Passed by ImportZEshopTordevelV2 as the batch size of the import.
  /// </summary>
  const int TordevelImportBatchSize = 1000;

  [GodFunction]
  /// <summary>
  /// Importuje nettoceny
  /// </summary>
  public static void ImportNettoCen()
  {

    // The first line is skipped as a header, and rows with fewer than two fields are dropped.
    // Column 0 is the Oid and column 1 the price, and both are converted later with the current
    // culture, so malformed text throws during the loop.
    var csv = File.ReadAllLines(@"c:\zrus\ceny.csv").Select(x=>x.Split(';')).Skip(1).Where(x=> x.Length>1).Select(x=>new {oid=x[0],cena=x[1]}); 

    using (var ds = new DatovyProstor<NettocenaProSubjekt>())
    {
      // Lookups are keyed by Oid; the null check below handles Oids that are not in the index.
      var index = new UniqueIndex<int, NettocenaProSubjekt>(ds, x => x.Oid);
      foreach (var z in csv)
      {
        int Oid = Convert.ToInt32(z.oid);
        var zbozi = index.Find(Oid);
        var nakupnicena = Convert.ToDecimal(z.cena);
        // Marks up only a found record with a positive CSV price whose subject's price list Oid is
        // not 4 or 5; a missing price list gives a null Oid, which is not in the array, so it
        // passes.
        if (zbozi != null && nakupnicena > 0 && !(new int?[] { 4, 5 }).Contains(zbozi.Subjekt?.Cenik?.Oid))
        {
          // An 8 % markup is rounded by tier. For example, 0.123 gives 0.13284, rounds to 0.133
          // and is ceiled to 0.14. 12.34 gives 13.3272, which rounds to 13.3, and 250 gives 270.
          if (nakupnicena < 1)
            nakupnicena = Convert.ToDecimal(Math.Ceiling(Math.Round(Convert.ToDouble(nakupnicena) * 1.08, 3) * 100) / 100);
          else if (nakupnicena < 100)
            nakupnicena = Convert.ToDecimal(Math.Round(Convert.ToDouble(nakupnicena) * 1.08, 1));
          else
            nakupnicena = Convert.ToDecimal(Math.Round(Convert.ToDouble(nakupnicena) * 1.08, 0));
          zbozi!.Cena = nakupnicena;
        }
        else
        {
          // A record that fails the markup test but has a positive current price gets the raw CSV
          // value. That value may be zero, negative or, for price lists 4 and 5, simply unmarked.
          if (zbozi != null && zbozi.Cena > 0)
          {
            zbozi.Cena = nakupnicena;

          }
        }
      }
      // Everything is saved once after the loop, so a failed save affects the whole file; the
      // exception is logged as critical and rethrown to the caller.
      if (!ds.Save())
      {
        SupervisorCore.LogException(ds.Exception!, LogSeverityEnum.Critical);
        throw ds.Exception!;
      }

    }
  }

  /// <summary>
  /// Vstupni metoda 
  /// </summary>
  /// <returns></returns>
  public static Task<String> ImportZEshopTordevelV2() 
  {
    return ImportZEshopTordevelV2Internal(TordevelImportBatchSize);
  }

  /// <summary>
  /// Find-or-create with up to five attempts. The lookup runs in the caller's session. A missing
  /// object is created in a fresh data space, filled by akce, saved there and reloaded into the
  /// caller's session. A found object is filled in the caller's session and returned unsaved, so
  /// the caller must save it. After five failed attempts it returns null.
  /// </summary>
  static T DejData<T>(System.Linq.Expressions.Expression<Func<T, bool>> lookup,
      Action<T> akce,
      string sessionpool,
      Session session
      )
      where T : DatovyObjekt
  {
    for (int tolerance = 0; tolerance < 5; tolerance++)
    {
      try
      {
        using (var ds = new DatovyProstor(typeof(T), sessionpool))
        {
          T? data = session.Query<T>().FirstOrDefault(lookup);
          // A new object belongs to the temporary data space, which is how the session comparison
          // below tells new objects from found ones.
          if (data == null) data = Activator.CreateInstance(typeof(T), ds.Session) as T;
          if (data != null)
          {
            akce(data);
            if (data.Session != session)
            {
              // A failed save logs the error and starts the next attempt with a new data space, so
              // the object is created again.
              if (!ds.Save())
              {
                if (ds.Exception != null) SupervisorCore.LogException(ds.Exception, LogSeverityEnum.Critical);
                continue;
              }
              // Reloads the saved object into the caller's session so it can be used with that
              // session's other objects.
              data = data.GetDataObject(session) as T;
            }

            return data!;
          }
        }
      }
      catch (Exception ex)
      {
        SupervisorCore.LogException(ex, LogSeverityEnum.Critical);
      }
    }
    // Every attempt failed, so callers receive null despite the non-nullable return type.
    return default(T)!;
  }
  /// <summary>
  /// Matches a company by trimmed IČO or DIČ, each only when it is non-empty. For example, " 123 "
  /// is trimmed to "123" and matches a stored "123 ". With both empty, nothing matches, so each
  /// call creates a new Firma. The found or new record then gets all four passed values, which
  /// overwrite the existing ones.
  /// </summary>
  static Firma DejFirmu(string sessionPool, Session session, string ico, string dic, string pid, string nazev)
  {
    ico = ico?.Trim();
    dic = dic?.Trim();
    var maIco = !string.IsNullOrEmpty(ico);
    var maDic = !string.IsNullOrEmpty(dic);
    return DejData<Firma>(
        x => (maIco && x.Ico.Trim() == ico) || (maDic && x.Dic.Trim() == dic),
        x =>
        {
          var sesn = x.Session;
          x.IdEshop = pid;
          x.Ico = ico;
          x.Nazev = nazev;
          x.Dic = dic;
        },
        sessionPool,
        session);
  }
  /// <summary>
  /// Matches a person by trimmed e-mail on the private link; an empty e-mail matches nothing, so a
  /// new Osoba is created.
  /// </summary>
  static Osoba DejOsobu(string sessionPool, Session session, string email, string nazev, string pid)
  {
    email = email?.Trim();

    return DejData<Osoba>(
        x => !string.IsNullOrEmpty(email) && x.SoukromaVazba.Email.Email.Trim() == email,
        x =>
        {
          var sesn = x.Session;
          x.IdEshop = pid;
          // A person without a private link gets one that points to itself as both upper and lower
          // subject.
          if (x.SoukromaVazba == null)
          {
            x.SoukromaVazba = new VazbaOsoby(sesn)
            {
              Nadsubjekt = x,
              Podsubjekt = x
            };
          }
          // A new address object is assigned on every call, including when the person was found by
          // this same e-mail.
          x.SoukromaVazba.Email = new ElektronickaAdresa(sesn) { Email = email };
          x.Prijmeni = nazev;

        },
        sessionPool,
        session);
  }
  /// <summary>
  /// Matches by the shop item ID. Only new products get the ID, the name, a generated code and
  /// Schvaleno = false, so the names of existing products are not updated.
  /// </summary>
  static Produkt DejProdukt(string sessionPool, Session session, string pid, string nazev)
  {
    return DejData<Produkt>(
        x => x.IDpolozkyEshop == pid,
        x =>
        {
          var sesn = x.Session;
          if (x.IsNew)
          {
            x.IDpolozkyEshop = pid;

            x.Nazev = nazev;
            if (x.IsNew && x.Kod == null)
            {
              x.Kod = x.GenerujKodProduktu();
            }
            x.Schvaleno = false;
          }
          // Missing defaults are filled for new and existing products alike: the first material
          // group found and the unit whose code is "ks".
          if (x.MS == null)
            x.MS = DevExpress.Xpo.XPQueryExtensions.Query<MaterialovaSkupina>(sesn).FirstOrDefault();
          if (x.Jednotka == null)
            x.Jednotka = DevExpress.Xpo.XPQueryExtensions.Query<Jednotka>(sesn)
                .FirstOrDefault(y => y.Kod == "ks");
        },

        sessionPool,
        session);
  }
  /// <summary>
  /// Clears both export markers; the import flags are left unchanged.
  /// </summary>
  public static void ResetCacheBrirovan()
  {
    BLYpsilon.beziexportkatalogu = null;
    BLYpsilon.beziexportstavuobjednavek = null;
  }

  public const string TordevelAPIURL = "https://www.shop.example/winklasik";
  /// <summary>
  /// Sent as the hash field of every request body built here; PostZustatku replaces it with ***
  /// before logging.
  /// </summary>
  public const string TordevelHash = "<TORDEVEL_HASH>";

  [GodFunction]
  /// <summary>
  /// Exportuje katalog bez filtrace - spravné skladové stavy
  /// </summary>
  /// <returns></returns>
  public static async Task ExportKataloguFull() => await ExportKatalogu(DateTime.MinValue, force: true, full: true);

  static DatovyProstor VytvorDatovyProstorExportuTordevel(Type urcujiciTyp) =>
      new DatovyProstor(urcujiciTyp, "export katalogu", "export katalogu");

  /// <summary>
  /// Odesílá Tordevel dávky a neúspěšné dávky opakuje až do zadaného počtu pokusů.
  /// </summary>
  internal static async Task<TordevelExportResult> OdesliTordevelDavkyAsync(
      IReadOnlyList<TordevelExportBatch> davky,
      int celkovyPocetProduktu,
      Func<int[], IReadOnlyList<ZustatekTordevel>> nactiProdukty,
      Func<IReadOnlyList<ZustatekTordevel>, string, Task<TordevelPostResult>> odesliDavku,
      int maximalniPocetPokusu)
  {
    // At least one attempt is required.
    if (maximalniPocetPokusu < 1) throw new ArgumentOutOfRangeException(nameof(maximalniPocetPokusu));

    // Holds the batches that still fail; the loop ends early once it is empty.
    var zbyvajici = davky.ToList();
    for (int pokus = 1; pokus <= maximalniPocetPokusu && zbyvajici.Count > 0; pokus++)
    {
      // The first pass sends every batch, and later passes send a snapshot of the batches that
      // failed in the previous pass.
      var odeslaneDavky = pokus == 1 ? davky : zbyvajici.ToArray();
      var dalsiNeuspesneDavky = new List<TordevelExportBatch>();
      foreach (var davka in odeslaneDavky)
      {
        // Attempts are counted per batch even when the batch fails before it is sent.
        davka.Pokusy++;
        TordevelPostResult vysledek;
        try
        {
          // Each attempt reloads the current ERP rows by the Oids captured when the batch was
          // built, so a retry sends fresh stock values.
          var klice = davka.PuvodniProdukty.Select(x => x.Oid).ToArray();
          // A null result from the loader counts as no rows, so the count check below fails.
          var nactene = nactiProdukty(klice) ?? Array.Empty<ZustatekTordevel>();
          // Kept so the summary can show IDs that changed since batching.
          davka.PosledniProdukty = nactene.ToArray();
          var nalezene = nactene.Select(x => x.Oid).ToArray();
          // The count must match, no Oid may repeat and the Oid set must equal the original. For
          // example, originals {1,2,3} loaded as 1,2,2 pass the count check but fail the duplicate
          // check.
          if (nactene.Count != davka.PocetProduktu ||
              nalezene.Distinct().Count() != nalezene.Length ||
              !new HashSet<int>(klice).SetEquals(nalezene))
          {
            vysledek = TordevelPostResult.Neuspech($"Z aktuálních dat ERP bylo načteno {nactene.Count} z {davka.PocetProduktu} produktů dávky.");
          }
          else if (nactene.Any(x => string.IsNullOrWhiteSpace(x.Produkt)))
          {
            vysledek = TordevelPostResult.Neuspech($"Produkty OID {string.Join(", ", nactene.Where(x => string.IsNullOrWhiteSpace(x.Produkt)).Select(x => x.Oid))} nemají aktuální IDpolozkyEshop/guid.");
          }
          else
          {
            // The label reads like "2000/5230, dávka 3, pokus 2/3" and is used in the sender's log
            // events.
            var nazev = $"{davka.Offset}/{celkovyPocetProduktu}, dávka {davka.CisloDavky}, pokus {pokus}/{maximalniPocetPokusu}";
            vysledek = await odesliDavku(nactene, nazev) ?? TordevelPostResult.Neuspech("Odeslání dávky nevrátilo výsledek.");
          }
        }
        catch (Exception ex)
        {
          // An exception from loading or sending fails only this batch; the remaining batches are
          // still processed.
          vysledek = TordevelPostResult.Neuspech($"{ex.GetType().Name}: {ex.Message}");
        }

        davka.Uspesna = vysledek.Uspesny;
        davka.PosledniChyba = vysledek.Chyba;
        if (!davka.Uspesna)
          dalsiNeuspesneDavky.Add(davka);
      }
      zbyvajici = dalsiNeuspesneDavky;
    }
    // The result is built from the full list, so successful batches are included with their
    // recorded state.
    return new TordevelExportResult(davky);
  }

  internal static string SestavSouhrnTrvaleNeuspesnychDavek(IReadOnlyList<TordevelExportBatch> davky, int celkovyPocetProduktu)
  {
    var sb = new StringBuilder();
    sb.AppendLine($"Export katalogu Tordevel skončil s {davky.Count} trvale neúspěšnými dávkami z {celkovyPocetProduktu} produktů.");
    foreach (var davka in davky)
    {
      sb.AppendLine($"Dávka {davka.CisloDavky} ({davka.Offset}/{celkovyPocetProduktu}): {davka.PocetProduktu} produktů, pokusy {davka.Pokusy}/{TordevelExportMaxAttempts}, poslední chyba: {davka.PosledniChyba}");
      // Grouping with Last keeps ToDictionary from throwing when the loaded rows repeat an Oid.
      var aktualniPodleOid = davka.PosledniProdukty
          .GroupBy(x => x.Oid)
          .ToDictionary(x => x.Key, x => x.Last().Produkt);
      foreach (var puvodni in davka.PuvodniProdukty)
      {
        aktualniPodleOid.TryGetValue(puvodni.Oid, out var aktualni);
        // A change is shown only when a current ID exists and differs. For example, original "A"
        // and current "B" append ", aktuální IDpolozkyEshop/guid=B".
        var zmena = aktualni != null && aktualni != puvodni.Produkt ? ", aktuální IDpolozkyEshop/guid=" + OcistiProLog(aktualni) : null;
        sb.AppendLine($"  OID={puvodni.Oid}, IDpolozkyEshop/guid={OcistiProLog(puvodni.Produkt)}{zmena}");
      }
    }
    return sb.ToString();
  }

  /// <summary>
  /// The checkpoint may advance only after every batch succeeded and the selection was not
  /// restricted.
  /// </summary>
  internal static bool MuzePosunoutCheckpointTordevel(TordevelExportResult vysledek, bool omezenyVyber) =>
      vysledek.Uspesny && !omezenyVyber;

  /// <summary>
  /// Empty or whitespace values print as "&lt;prázdné&gt;", and line breaks become spaces so each
  /// entry stays on one log line.
  /// </summary>
  static string OcistiProLog(string? hodnota) => string.IsNullOrWhiteSpace(hodnota) ? "<prázdné>" : hodnota.Replace('\r', ' ').Replace('\n', ' ');

  /// <summary>
  /// Exportuje stavy
  /// </summary>
  /// <returns></returns>
  [Api]
  public static async Task ExportStavuAsync()
  {
    // With an API connection the server is asked to run the export; otherwise ExportStavu runs
    // locally.
    if (API.IsConnected)
      await API.GETAsync("ExportStavuAsync");
    else
      await ExportStavu();
  }

  public static async Task PostObjednavky(params object[] oids)
  {
    try
    {
      // With no oids, Aggregate throws; the catch below logs it, so nothing is posted.
      string postDataString = "{ \"agenda\":\"order\", \"hash\":\"" + TordevelHash + "\", \"transmission\":\"shop2winklasik\", \"data\":[" + oids.Select(x => "{\"guid\":\"" + x.ToString() + "\"}").Aggregate((x, y) => x + "," + y) + "]}";

      APIClient.AddClient("tordevelapi", "https://www.shop.example/winklasik/api/");
      await APIClient.PostAsync("tordevelapi", "", postDataString);
#pragma warning disable 8603
    }
#pragma warning restore 8603
    catch (Exception ex)
    {
      // Failures are only logged, so the caller cannot tell whether the post succeeded.
      SupervisorCore.LogException(ex, LogSeverityEnum.Critical);
    }
  }

  private static async Task<TordevelPostResult> PostZustatku(IReadOnlyList<ZustatekTordevel> produkty, string? davka = null)
  {
    try
    {
      // The serializer escapes the values. Stock is clamped at zero and rounded with the default
      // to-even rule, so -3 sends 0, 2.5 sends 2 and 3.5 sends 4.
      var postDataString = System.Text.Json.JsonSerializer.Serialize(new
      {
        agenda = "stock",
        hash = TordevelHash,
        transmission = "winklasik2shop",
        data = produkty.Select(x => new { guid = x.Produkt, amount = Convert.ToInt32(Math.Round(Math.Max(0, x.Skladem), 0)) }).ToArray()
      });
      SupervisorCore.LogEvent("export produktu začátek " + davka, postDataString.Replace(TordevelHash, "***"));
      var datum = DateTime.Now;

      APIClient.AddClient("tordevelapi", "https://www.shop.example/winklasik/api/");
      var response = await APIClient.PostAsync("tordevelapi", "", postDataString);
      // Success requires the reply to confirm exactly as many items as were sent.
      var vysledek = VyhodnotOdpovedTordevel(response, produkty.Count);
      // The log records the elapsed whole seconds, and on failure it puts the error text before
      // the raw reply.
      SupervisorCore.LogEvent($"export produktu konec {davka} - {Convert.ToInt32((DateTime.Now - datum).TotalSeconds)} s - {(vysledek.Uspesny ? "úspěch" : "selhání")}", vysledek.Uspesny ? response : vysledek.Chyba + Environment.NewLine + response);
      return vysledek;
    }
    catch (Exception ex)
    {
      SupervisorCore.LogException(ex, LogSeverityEnum.Critical);
      // Exceptions are returned as a failed result, so OdesliTordevelDavkyAsync can retry the
      // batch.
      return TordevelPostResult.Neuspech($"{ex.GetType().Name}: {ex.Message}");
    }
  }

  /// <summary>
  /// Sends order states (shop's order id, state) to the shop; true when the shop confirms every
  /// order.
  /// </summary>
  private static async Task<bool> PostStavuObjednavek(Tuple<string, string>[] stavy)
  {
    try
    {
      var postDataString = System.Text.Json.JsonSerializer.Serialize(new
      {
        agenda = "order",
        hash = TordevelHash,
        transmission = "winklasik2shop",
        data = stavy.Select(x => new { guid = x.Item1, state = x.Item2 }).ToArray()
      });
      APIClient.AddClient("tordevelapi", "https://www.shop.example/winklasik/api/");
      var response = await APIClient.PostAsync("tordevelapi", "", postDataString);
      // The expected count is the number of order states sent.
      var vysledek = VyhodnotOdpovedTordevel(response, stavy.Length);
      SupervisorCore.LogEvent("export stavů objednávek", vysledek.Uspesny ? response : vysledek.Chyba + Environment.NewLine + response);
      return vysledek.Uspesny;
    }
    catch (Exception ex)
    {
      SupervisorCore.LogException(ex, LogSeverityEnum.Critical);
      return false;
    }
  }

  /// <summary>
  /// A null reply and a blank reply are told apart. An error reported anywhere in the JSON fails
  /// the reply before processedItems is read, and unparsable JSON becomes a failure instead of an
  /// exception.
  /// </summary>
  internal static TordevelPostResult VyhodnotOdpovedTordevel(string? odpoved, int ocekavanyPocetProduktu)
  {
    if (odpoved == null)
      return TordevelPostResult.Neuspech("HTTP volání Tordevel nevrátilo úspěšnou odpověď (timeout, výjimka nebo neúspěšný HTTP stav).");
    if (string.IsNullOrWhiteSpace(odpoved))
      return TordevelPostResult.Neuspech("Tordevel vrátil prázdnou odpověď.");
    try
    {
      using var json = System.Text.Json.JsonDocument.Parse(odpoved);
      if (json.RootElement.ValueKind != System.Text.Json.JsonValueKind.Object)
        return TordevelPostResult.Neuspech("Odpověď Tordevel není JSON objekt.");
      if (ObsahujeExplicitniChybu(json.RootElement, "odpověď", out var chyba))
        return TordevelPostResult.Neuspech("Tordevel ohlásil chybu: " + chyba);
      if (!TryGetPropertyIgnoreCase(json.RootElement, "processedItems", out var processedItems))
        return TordevelPostResult.Neuspech("Odpověď Tordevel neobsahuje processedItems.");
      return VyhodnotProcessedItems(processedItems, ocekavanyPocetProduktu);
    }
    catch (System.Text.Json.JsonException ex)
    {
      return TordevelPostResult.Neuspech("Odpověď Tordevel není platný JSON: " + ex.Message);
    }
  }

  /// <summary>
  /// Accepts a number equal to the expected count, an array, or an object holding such an array or
  /// counter. An object may also list one property per item. For example,
  /// {"a1":true,"b2":{"status":"ok"}} succeeds for two expected items. A non-integer number such as
  /// 3.5 fails the first check and then fails as an unverifiable shape.
  /// </summary>
  static TordevelPostResult VyhodnotProcessedItems(System.Text.Json.JsonElement processedItems, int ocekavanyPocetProduktu)
  {
    if (processedItems.ValueKind == System.Text.Json.JsonValueKind.Number &&
        processedItems.TryGetInt32(out var pocetProcesovano))
    {
      return pocetProcesovano == ocekavanyPocetProduktu
          ? TordevelPostResult.Uspech()
          : TordevelPostResult.Neuspech($"Tordevel potvrdil {pocetProcesovano} z {ocekavanyPocetProduktu} položek v processedItems.");
    }

    if (processedItems.ValueKind == System.Text.Json.JsonValueKind.Array)
      return VyhodnotPoleProcessedItems(processedItems, ocekavanyPocetProduktu);

    if (processedItems.ValueKind == System.Text.Json.JsonValueKind.Object)
    {
      // The first matching array name wins, and the numeric counters are only tried when none is
      // found.
      foreach (var nazevPole in new[] { "items", "data", "values" })
      {
        if (TryGetPropertyIgnoreCase(processedItems, nazevPole, out var pole) && pole.ValueKind == System.Text.Json.JsonValueKind.Array)
          return VyhodnotPoleProcessedItems(pole, ocekavanyPocetProduktu);
      }
      foreach (var nazevPocitadla in new[] { "count", "total", "processedCount" })
      {
        if (TryGetPropertyIgnoreCase(processedItems, nazevPocitadla, out var pocitadlo) &&
            pocitadlo.ValueKind == System.Text.Json.JsonValueKind.Number &&
            pocitadlo.TryGetInt32(out var pocet))
        {
          return pocet == ocekavanyPocetProduktu
              ? TordevelPostResult.Uspech()
              : TordevelPostResult.Neuspech($"Tordevel potvrdil {pocet} z {ocekavanyPocetProduktu} položek v processedItems.{nazevPocitadla}.");
        }
      }
      // Metadata names are excluded before counting, so a "message" property does not count as an
      // item.
      var polozky = processedItems.EnumerateObject()
          .Where(x => !JeMetadataProcessedItems(x.Name))
          .ToArray();
      if (polozky.Length != ocekavanyPocetProduktu)
        return TordevelPostResult.Neuspech($"Tordevel vrátil neověřitelný processedItems objekt s {polozky.Length} z {ocekavanyPocetProduktu} položek.");
      foreach (var polozka in polozky)
      {
        if (PolozkaHlasiChybu(polozka.Value, "processedItems." + polozka.Name, out var chyba))
          return TordevelPostResult.Neuspech("Tordevel ohlásil chybu položky: " + chyba);
      }
      return TordevelPostResult.Uspech();
    }

    // Strings, booleans and null end up here as failures.
    return TordevelPostResult.Neuspech($"Tordevel vrátil neověřitelný tvar processedItems ({processedItems.ValueKind}).");
  }

  static TordevelPostResult VyhodnotPoleProcessedItems(System.Text.Json.JsonElement pole, int ocekavanyPocetProduktu)
  {
    // The length must match exactly, and then every element is checked. For example, [true,false]
    // for two items reports "processedItems[1]=false".
    if (pole.GetArrayLength() != ocekavanyPocetProduktu)
      return TordevelPostResult.Neuspech($"Tordevel vrátil {pole.GetArrayLength()} z {ocekavanyPocetProduktu} položek v processedItems.");
    var index = 0;
    foreach (var polozka in pole.EnumerateArray())
    {
      if (PolozkaHlasiChybu(polozka, $"processedItems[{index}]", out var chyba))
        return TordevelPostResult.Neuspech("Tordevel ohlásil chybu položky: " + chyba);
      index++;
    }
    return TordevelPostResult.Uspech();
  }

  /// <summary>
  /// An item fails if it is false, if it is a failing status value, or if it contains an explicit
  /// error anywhere inside.
  /// </summary>
  static bool PolozkaHlasiChybu(System.Text.Json.JsonElement polozka, string cesta, out string? chyba)
  {
    if (polozka.ValueKind == System.Text.Json.JsonValueKind.False)
    {
      chyba = cesta + "=false";
      return true;
    }
    if (JeChybovyStatus(polozka))
    {
      chyba = $"{cesta}={polozka}";
      return true;
    }
    return ObsahujeExplicitniChybu(polozka, cesta, out chyba);
  }

  /// <summary>
  /// Walks the whole tree depth first and returns the first hit with its path, for example
  /// "odpověď.items[0].error". {"success":false} and {"error":"x"} fail, while {"error":""} and
  /// {"errors":[]} pass. Nested values are scanned even when their own property name passed.
  /// </summary>
  static bool ObsahujeExplicitniChybu(System.Text.Json.JsonElement element, string cesta, out string? chyba)
  {
    if (element.ValueKind == System.Text.Json.JsonValueKind.Object)
    {
      foreach (var property in element.EnumerateObject())
      {
        var nazev = property.Name.ToLowerInvariant();
        var cestaProperty = cesta + "." + property.Name;
        if ((nazev == "success" || nazev == "successful" || nazev == "processed") &&
            property.Value.ValueKind == System.Text.Json.JsonValueKind.False)
        {
          chyba = cestaProperty + "=false";
          return true;
        }
        if ((nazev == "status" || nazev == "state" || nazev == "result" || nazev == "outcome") && JeChybovyStatus(property.Value))
        {
          chyba = $"{cestaProperty}={property.Value}";
          return true;
        }
        if (JeNazevChyboveVlastnosti(nazev) && JeVyplnenaChyba(property.Value))
        {
          chyba = $"{cestaProperty}={property.Value}";
          return true;
        }
        if (ObsahujeExplicitniChybu(property.Value, cestaProperty, out chyba))
          return true;
      }
    }
    else if (element.ValueKind == System.Text.Json.JsonValueKind.Array)
    {
      var index = 0;
      foreach (var vnitrni in element.EnumerateArray())
      {
        if (ObsahujeExplicitniChybu(vnitrni, $"{cesta}[{index}]", out chyba))
          return true;
        index++;
      }
    }
    chyba = null;
    return false;
  }

  /// <summary>A property of a JSON object by its name, ignoring case.</summary>
  static bool TryGetPropertyIgnoreCase(System.Text.Json.JsonElement element, string nazev, out System.Text.Json.JsonElement hodnota)
  {
    // Scans linearly, so when names differ only by case the first one wins.
    if (element.ValueKind == System.Text.Json.JsonValueKind.Object)
    {
      foreach (var property in element.EnumerateObject())
      {
        if (string.Equals(property.Name, nazev, StringComparison.OrdinalIgnoreCase))
        {
          hodnota = property.Value;
          return true;
        }
      }
    }
    hodnota = default;
    return false;
  }

  /// <summary>Names in a processedItems object that describe the answer, not a processed item.</summary>
  static bool JeMetadataProcessedItems(string nazev)
  {
    // Besides counters, containers and status names, every error property name is treated as
    // metadata.
    var n = nazev.ToLowerInvariant();
    return n == "count" || n == "total" || n == "processedcount" || n == "items" || n == "data" || n == "values" ||
           n == "success" || n == "successful" || n == "status" || n == "state" || n == "result" || n == "message" ||
           JeNazevChyboveVlastnosti(n);
  }

  /// <summary>A status value that reports a failure: false, or a text such as "error", "failed" or "rejected".</summary>
  static bool JeChybovyStatus(System.Text.Json.JsonElement hodnota)
  {
    if (hodnota.ValueKind == System.Text.Json.JsonValueKind.False)
      return true;
    if (hodnota.ValueKind != System.Text.Json.JsonValueKind.String)
      return false;
    // Text is trimmed and lowercased, so " Failed " counts as a failure; numeric statuses never
    // do.
    var text = hodnota.GetString()?.Trim().ToLowerInvariant();
    return text == "error" || text == "err" || text == "failed" || text == "failure" || text == "fail" ||
           text == "ko" || text == "false" || text == "invalid" || text == "rejected";
  }

  /// <summary>An error property that says something: non-empty text, a non-empty list or object, a non-zero number or true.</summary>
  static bool JeVyplnenaChyba(System.Text.Json.JsonElement hodnota)
  {
    switch (hodnota.ValueKind)
    {
      case System.Text.Json.JsonValueKind.String:
        return !string.IsNullOrWhiteSpace(hodnota.GetString());
      case System.Text.Json.JsonValueKind.Array:
        return hodnota.GetArrayLength() > 0;
      case System.Text.Json.JsonValueKind.Object:
        return hodnota.EnumerateObject().Any();
      case System.Text.Json.JsonValueKind.Number:
        // A number that does not fit a decimal is not counted; errorcode 0 passes, while 500
        // fails.
        return hodnota.TryGetDecimal(out var cislo) && cislo != 0;
      case System.Text.Json.JsonValueKind.True:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Expects a lowercase name; both callers lowercase it before calling.
  /// </summary>
  static bool JeNazevChyboveVlastnosti(string nazev) =>
      nazev == "error" || nazev == "errors" || nazev == "errormessage" || nazev == "errorcode" ||
      nazev == "haserrors" || nazev == "failure" || nazev == "failures" || nazev == "faileditems" ||
      nazev == "failedcount" || nazev == "unprocesseditems";


}
