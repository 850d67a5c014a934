/*
 * Maps old task names to new ones through a static dictionary that is filled on the first lookup
 * and then reused for the life of the process. DejNovyNazevStareUlohy is the only entry point: it
 * creates the dictionary, fills it with naplslovnik, then answers with TryGetValue. Lookups use
 * the default string comparer, so they are case-sensitive.
 */
using System.Collections.Generic;
namespace Alvilia.Aplikace;

public class UlohaFake : Uloha
{
    /// <summary>
    /// Stays null until the first call to DejNovyNazevStareUlohy and is shared by all instances and
    /// calls.
    /// </summary>
    static Dictionary<string, string> slovnik;
    /// <summary>
    /// Returns null for this type, so it yields no form of its own.
    /// </summary>
    protected override object GetFormInternal() => null;


    /// <summary>
    /// Returns true and the new name when staryNazev is a known old name, otherwise false with
    /// novynazev set to null. Example: 'KnihaAktivit' gives true and 'knihaAktivita', while
    /// 'knihaaktivit' gives false because the case differs; a null staryNazev makes TryGetValue
    /// throw ArgumentNullException.
    /// </summary>
    public static bool DejNovyNazevStareUlohy(string staryNazev, out string novynazev)
    {
        if (slovnik == null)
        {
            // The field is assigned before naplslovnik runs because naplslovnik adds straight into
            // the static field and would hit null otherwise.
            slovnik = new Dictionary<string, string>();
            naplslovnik();
        }
        return slovnik.TryGetValue(staryNazev, out novynazev);     
    }

    /// <summary>
    /// Add throws ArgumentException on a key already present, so each repeated old name goes
    /// through TryAdd, which leaves the first value in place and returns false.
    /// </summary>
    private static void naplslovnik()
    {
        slovnik.Add("KnihaAktivit", "knihaAktivita");
        slovnik.Add("KartaGUID", "kartaAXGUID");
        slovnik.Add("KnihaGUID", "knihaAXGUID");
        slovnik.Add("KartaBankovnihoUctu", "kartaBankovniUcet");
        slovnik.Add("KnihaBankovnichUctu", "ciselnikBankovniUcet");
        slovnik.Add("DokladDodListu", "dokladDodaciList");
        slovnik.Add("KnihaDodListu", "knihaDodaciList");
        slovnik.Add("KartaElektronickeAdresy", "kartaElektronickaAdresa");
        // This first mapping of 'KnihaKontaktu' is the one lookups return; the later TryAdd calls
        // for the same key change nothing.
        slovnik.Add("KnihaKontaktu", "knihaElektronickaAdresa");
        slovnik.Add("KartaEmailu", "kartaEmailovaZprava");
        slovnik.Add("KnihaEmailu", "knihaEmailovaZprava");
        slovnik.Add("DokladFakturaDosla", "dokladFakturaDosla");
        slovnik.Add("KnihaFakturDoslych", "knihaFakturaDosla");
        slovnik.Add("DokladFakturaVystavena", "dokladFakturaVystavena");
        slovnik.Add("KnihaFakturVystavenych", "knihaFakturaVystavena");
        slovnik.Add("FirmaDetailFormTask", "kartaFirma");
        slovnik.Add("FirmaCollectionFormTask", "knihaFirma");
        slovnik.Add("DokladInventuraZasob", "dokladInventuraZasob");
        slovnik.Add("KnihaInventuraZasob", "knihaInventuraZasob");
        slovnik.Add("CiselnikJednotek", "ciselnikJednotka");
        slovnik.Add("KategorieAktivityCollectionFormTask", "ciselnikKategorieAktivity");
        // No effect: 'KnihaKontaktu' already maps to 'knihaElektronickaAdresa', so this value is
        // never returned; the same holds for the TryAdd calls for this key further down.
        slovnik.TryAdd("KnihaKontaktu", "knihaKontakBase");
        slovnik.Add("LogyPrihlaseni", "knihaLogPrihlaseni");
        slovnik.Add("CiselnikStromovychMenu", "ciselnikMenu");
        slovnik.Add("DokladNabidka", "dokladNabidka");
        slovnik.Add("KnihaNabidek", "knihaNabidka");
        slovnik.Add("KnihaNettoCen", "knihaNettocenaProSubjekt");
        slovnik.Add("CiselnikObchodnichZastupcu", "ciselnikObchodniZastupce");
        slovnik.Add("DokladObjednavkaDosla", "dokladObjednavkaDosla");
        slovnik.Add("KnihaObjednavkaDosla", "knihaObjednavkaDosla");
        slovnik.Add("DokladObjednavkaVystavena", "dokladObjednavkaVystavena");
        slovnik.Add("KnihaObjednavkaVystavena", "knihaObjednavkaVystavena");
        slovnik.Add("OsobaDetailFormTask", "kartaOsoba");
        slovnik.Add("OsobaCollectionFormTask", "knihaOsoba");
        slovnik.Add("KartaOutlookSchematuSynchronizace", "kartaOutlookSchemaSynchronizace");
        // Old names are matched literally, including lowercase and underscore forms such as this
        // one, so a caller must pass them exactly.
        slovnik.Add("kniha_OutlookSchemaSynchronizace", "knihaOutlookSchemaSynchronizace");
        slovnik.Add("DokladPlanPrace", "dokladPlanPrace");
        slovnik.Add("KnihaPlanuPrace", "knihaPlanPrace");
        slovnik.Add("PobockaDetailFormTask", "kartaPobocka");
        slovnik.Add("KnihaPobocek", "knihaPobocka");
        slovnik.Add("KnihaPohybuPrace", "knihaPohybPrace");
        slovnik.Add("KartaSaldokonta", "kartaPolozkaSaldokonta");
        slovnik.Add("KnihaSaldokonta", "knihaPolozkaSaldokonta");
        slovnik.Add("PostovniAdresaDetailFormTask", "kartaPostovniAdresa");
        slovnik.TryAdd("KnihaKontaktu", "knihaPostovniAdresa");
        slovnik.Add("KartaPostovniZpravy", "kartaPostovniZprava");
        slovnik.Add("KnihaPostovnichZprav", "knihaPostovniZprava");
        slovnik.Add("KnihaPozadavkuPraci", "knihaPozadavekNaPraci");
        slovnik.Add("PoznamkaDetailFormTask", "kartaPoznamka");
        slovnik.Add("KnihaPoznamek", "knihaPoznamka");
        slovnik.Add("KartaSmenyTask", "kartaPracovniSmena");
        slovnik.Add("kniha_PracovniSmena", "knihaPracovniSmena");
        slovnik.Add("DokladPrevodka", "dokladPrevodka");
        slovnik.Add("KnihaPrevodek", "knihaPrevodka");
        slovnik.Add("DokladPrijemka", "dokladPrijemka");
        slovnik.Add("KnihaPrijemek", "knihaPrijemka");
        slovnik.Add("KartaProduktu", "kartaProdukt");
        slovnik.Add("KatalogProduktu", "knihaProdukt");
        slovnik.Add("KartaSerializace", "kartaSerializace");
        slovnik.Add("KnihaSerializaci", "knihaSerializace");
        // Both TryAdd calls here repeat keys added earlier with identical values, so the contents
        // stay the same.
        slovnik.TryAdd("KartaOutlookSchematuSynchronizace", "kartaOutlookSchemaSynchronizace");
        slovnik.TryAdd("kniha_OutlookSchemaSynchronizace", "knihaOutlookSchemaSynchronizace");
        slovnik.Add("KartaWinKlasikSchematuSynchronizaceForm", "kartaSchemaSynchronizaceWinKlasik");
        slovnik.Add("kniha_SchemaSynchronizaceWinKlasik", "knihaSchemaSynchronizaceWinKlasik");
        slovnik.Add("KartaSchuzky", "kartaSchuzka");
        slovnik.Add("KnihaSchuzekTask", "knihaSchuzka");
        slovnik.Add("CiselnikSkladu", "ciselnikSklad");
        slovnik.Add("CiselnikSkupinyDPH", "ciselnikSkupinaDPH");
        slovnik.Add("CiselnikSkupinySlevy", "ciselnikSkupinaSlevy");
        slovnik.Add("KnihaSlevNaSubjekt", "knihaSlevaProSubjekt");
        slovnik.Add("CiselnikStavuZakazky", "ciselnikStavZakazky");
        slovnik.Add("CiselnikStredisek", "ciselnikStredisko");
        // Not every old name keeps its kind: 'CiselnikSubjektuTask' maps to a kniha-style name, so
        // the new name cannot be derived from the old prefix.
        slovnik.Add("CiselnikSubjektuTask", "knihaSubjekt");
        slovnik.Add("TelefonDetailFormTask", "kartaTelefon");
        slovnik.TryAdd("KnihaKontaktu", "knihaTelefon");
        slovnik.Add("TelefonniHovorDetailFormTask", "kartaTelefonniHovor");
        slovnik.Add("KnihaTelefonu", "knihaTelefonniHovor");
        slovnik.Add("TypZakazkyDetailFormTask", "kartaTypZakazky");
        slovnik.Add("CiselnikTypuZakazek", "ciselnikTypZakazky");
        slovnik.Add("UdalostDetailFormTask", "kartaUdalost");
        slovnik.Add("KnihaUdalostiTask", "knihaUdalost");
        slovnik.Add("UkolDetailFormTask", "kartaUkol");
        slovnik.Add("KnihaUkoluTask", "knihaUkol");
        slovnik.Add("UzivatelCollectionFormTask", "ciselnikUzivatel");
        slovnik.Add("CiselnikVazebOsobNaSubjekty", "knihaVazbaOsoby");
        slovnik.Add("DokladVydejka", "dokladVydejka");
        slovnik.Add("KnihaVydejek", "knihaVydejka");
        slovnik.Add("WebovaStrankaDetailFormTask", "kartaWebovaStranka");
        slovnik.TryAdd("KnihaKontaktu", "knihaWebovaStranka");
        slovnik.Add("KartaZakazkyTask", "kartaZakazka");
        slovnik.Add("KnihaZakazek", "knihaZakazka");
        slovnik.Add("DokladZalohaDosla", "dokladZalohaDosla");
        slovnik.Add("KnihaZalohDoslych", "knihaZalohaDosla");
        slovnik.Add("DokladZalohaVystavena", "dokladZalohaVystavena");
        slovnik.Add("KnihaZalohVystavenych", "knihaZalohaVystavena");
        slovnik.Add("KartaZamestnanec", "kartaZamestnanec");
        slovnik.Add("KnihaZamestnancu", "knihaZamestnanec");
        slovnik.Add("kniha_ZaznamDochazky", "knihaZaznamDochazky");
        slovnik.Add("ZemeCollectionFormTask", "ciselnikZeme");
        slovnik.Add("ZmenyObjektu", "knihaZmenaObjektu");
    }
}
