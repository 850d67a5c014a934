/*
 * Writes imported employee field values, keyed by personal-number text, onto existing Zamestnanec
 * records and their Osoba in a DatovyProstor. ApplyUpdatesToErp first loads every employee's Oid
 * and OsobniCislo once to build an in-memory lookup. It then walks the update dictionary, loads
 * each matched object through the session and hands most fields to helpers together with a setter
 * lambda. Textual codes and names for countries, municipalities, CZICSE, CZISCO and education
 * classifications are turned into entities by the Find methods, each of which runs its own query
 * against the same prostor. Problems are reported through the warnings and notFound lists.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using static Alvilia.Aplikace.ChovaniZamestnance;

namespace Alvilia.Aplikace
{
    public partial class ChovaniZamestnance : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Plain data holder with settable properties and no behaviour; Oid, CisloZamestnance and
        /// PoradiCinnosti are ints, so they read as 0 when never set, while DatumDo is nullable and
        /// reads as null.
        /// </summary>
        public sealed class VybranyZamestnanec
        {
            public int Oid { get; set; }

            public int CisloZamestnance { get; set; }
            public string RodneCislo { get; set; }
            public string Prijmeni { get; set; }
            public string Jmeno { get; set; }
            public DateTime? DatumDo { get; set; }
            public string VydelecnaCinnostKod { get; set; }
            public int PoradiCinnosti { get; set; }
            public string OIC { get; set; }
            public string IZ { get; set; }

            public string Kod { get; set; }
        }

        /// <summary>
        /// Applies each entry of upd to the employee whose OsobniCislo equals the trimmed numeric
        /// key. warnings may be null because it is only used through ?., but notFound is added to
        /// directly, so a list must be supplied. Keys that are non-numeric or have no matching
        /// employee go to notFound in their untrimmed form. Blank keys and keys whose object cannot
        /// be loaded are skipped with no record in either list.
        /// </summary>
        public void ApplyUpdatesToErp(
    DatovyProstor prostor,
    Dictionary<string, MujZamestnanecUpdate> upd,
    List<string> notFound,
    List<string> warnings)
        {
            // Only Oid and OsobniCislo are projected, so this single query gives a light list of
            // all employees instead of full objects; full objects are fetched later by key, and
            // only for matched updates.
            var seznamZamestnancu = prostor
                .Query<Zamestnanec>()
                .Select(z => new { z.Oid, z.OsobniCislo })
                .ToList();

            // Employees with OsobniCislo of zero or less are left out, so such numbers never
            // match. When a number repeats, the Oid of the first element of its group in list
            // order wins; e.g. two rows with number 105 and Oids 7 and 12, in that order, map 105
            // to 7.
            var vsichniPodleOsobnihoCisla = seznamZamestnancu
                .Where(x => x.OsobniCislo > 0)
                .GroupBy(x => x.OsobniCislo)
                .ToDictionary(g => g.Key, g => g.First().Oid);

            // Same filter and grouping as above, left lazy; it is evaluated over the in-memory
            // list by the loop below, which adds one warning per repeated number, stating how many
            // times it occurs.
            var duplicityOsobnichCisel = seznamZamestnancu
                .Where(x => x.OsobniCislo > 0)
                .GroupBy(x => x.OsobniCislo)
                .Where(g => g.Count() > 1);

            foreach (var duplicita in duplicityOsobnichCisel)
            {
                warnings?.Add($"Duplicitní osobní číslo v DB: {duplicita.Key} (nalezeno {duplicita.Count()}x). Používám první záznam.");
            }

            foreach (var item in upd)
            {
                var klic = item.Key;
                var data = item.Value;

                // Trimming lets ' 105 ' match 105. int.TryParse also rejects decimals such as
                // '105.0' and values beyond the int range, which then take the non-numeric path
                // with a warning.
                var klicTrim = klic?.Trim();
                if (string.IsNullOrWhiteSpace(klicTrim)) continue;

                if (!int.TryParse(klicTrim, out var osobniCislo))
                {
                    warnings?.Add($"Osobní číslo '{klic}' není číslo - přeskočeno.");
                    notFound.Add(klic);
                    continue;
                }

                if (!vsichniPodleOsobnihoCisla.TryGetValue(osobniCislo, out var zamestnanecOid))
                {
                    notFound.Add(klic);
                    continue;
                }

                // Loads the full object by the Oid found in the lookup. A null result skips the
                // entry without adding it to notFound or warnings.
                var z = prostor.Session.GetObjectByKey<Zamestnanec>(zamestnanecOid);
                if (z == null) continue;



                // Each call passes the source field name and its value together with a setter
                // lambda that captures z. The target property is chosen here, and the helper
                // decides whether to invoke the setter. Setters that write to z.Osoba dereference
                // Osoba only when they are invoked.
                ApplyTextField(data, "OIC", data.OIC, v => z.Oic = v);
                ApplyTextField(data, "IDPPV", data.IDPPV, v => z.IDPPV = v);
                ApplyTextField(data, "PredchoziPrijmeni", data.PredchoziPrijmeni, v => z.Osoba.DrivejsiPrijmeni = v);

                // Lookup fields also get a resolver that turns the text into an entity through a
                // Find method on the same prostor, plus a warning text. That interpolated message
                // is formatted on every call, whether or not it ends up being used.
                ApplyLookupField(
                    data,
                    "StatNarozeni",
                    data.StatNarozeni,
                    s => FindStat(prostor, s),
                    v => z.Osoba.StatNarozeni = v,
                    warnings,
                    $"Neznámý stát narození '{data.StatNarozeni}' u osobního čísla {klicTrim}.");

                ApplyBoolField(data, "JeVedouci", data.JeVedouci, v => z.JeVedouci = v);
                ApplyTextField(data, "NazevPozice", data.NazevPozice, v => z.Funkce = v);

                ApplyTextField(data, "PredchoziOrganNemPoj", data.PredchoziOrganNemPoj, v => z.Osoba.PredchoziOrganNemPoj = v);
                ApplyTextField(data, "SoucasnyOrganNemPoj", data.SoucasnyOrganNemPoj, v => z.Osoba.SoucasnyOrganNemPoj = v);
                ApplyBoolField(data, "PredcasnyDuchod", data.PredcasnyDuchod, v => z.Osoba.PredcasnyDuchod = v);
                ApplyBoolField(data, "DrzitelKartyZTP", data.DrzitelKartyZTP, v => z.Osoba.DrzitelKartyZTP = v);
                ApplyBoolField(data, "ZdravotniOmezeni", data.ZdravotniOmezeni, v => z.Osoba.ZdravotniOmezeni = v);
                ApplyNullableDateField(data, "ZdravOmezeniOd", data.ZdravOmezeniOd, v => z.Osoba.ZdravotniOmezeniOd = v);
                ApplyNullableDateField(data, "ZdravOmezeniDo", data.ZdravOmezeniDo, v => z.Osoba.ZdravotniOmezeniDo = v);

                ApplyLookupField(
                    data,
                    "CZICSE",
                    data.CZICSE,
                    s => FindCZICSE(prostor, s),
                    v => z.Kod_CZICSE = v,
                    warnings,
                    $"Neznámý kód CZICSE '{data.CZICSE}' u osobního čísla {klicTrim}.");

                ApplyLookupField(
                    data,
                    "CZISCO",
                    data.CZISCO,
                    s => FindCZISCO(prostor, s),
                    v => z.Kod_CZISCO = v,
                    warnings,
                    $"Neznámý kód CZISCO '{data.CZISCO}' u osobního čísla {klicTrim}.");

                ApplyBoolField(data, "ZamestnaniUkoncenoSmrti", data.ZamestnaniUkoncenoSmrti, v => z.ZamestnaniUkoncenoSmrti = v);
                ApplyBoolField(data, "ZamestnanecNenastoupil", data.ZamestnanecNenastoupil, v => z.ZamestnanecNenastoupil = v);
                ApplyBoolField(data, "NepretrzityProvoz", data.NepretrzityProvoz, v => z.NepretrzityProvoz = v);

                // DatumVzniku is handled inline. A present value is written only when the field is
                // not marked for clearing. A clear request only adds a warning and leaves the
                // stored date unchanged. With no value and no clear request, nothing happens.
                if (!data.ShouldClear("VznikZamestnani") && data.VznikZamestnani.HasValue)
                {
                    z.DatumVzniku = data.VznikZamestnani.Value;
                }
                else if (data.ShouldClear("VznikZamestnani"))
                {
                    warnings?.Add($"Pole 'Vznik zaměstnání' je v Excelu prázdné u osobního čísla {klicTrim}, ale mazání tohoto pole si ověř podle datového typu vlastnosti DatumVzniku.");
                }

                // The generic argument fixes the target enum type. The readable label and klicTrim
                // are passed along so that warnings can name both the field and the personal
                // number.
                ApplyEnumField<PracovniRezimEnum>(data, "PracovniRezim", data.PracovniRezim, v => z.PracovniRezim = v, warnings, "Pracovní režim", klicTrim);
                ApplyEnumField<PraceProbihaPrevazneEnum>(data, "PraceProbihaPrevazne", data.PraceProbihaPrevazne, v => z.PraceProbihaPrevazne = v, warnings, "Práce probíhá převážně", klicTrim);
                ApplyEnumField<KategorizaceRizikaEnum>(data, "KategorizaceRizika", data.KategorizaceRizika, v => z.KategorizaceRizika = v, warnings, "Kategorizace rizika", klicTrim);

                ApplyLookupField(
                    data,
                    "Obec",
                    data.Obec,
                    s => FindObec(prostor, s),
                    v => z.ObecPrace = v,
                    warnings,
                    $"Neznámá obec práce '{data.Obec}' u osobního čísla {klicTrim}.");

                ApplyTextField(data, "PredpokladaneMistoVykonuPrace", data.PredpokladaneMistoVykonuPrace, v => z.PredpokladaneMistoVykonuPrace = v);
                ApplyTextField(data, "MistoVykonuPraceVeSmlouve", data.MistoVykonuPraceVeSmlouve, v => z.MistoVykonuUvedeneVPracovniSmlouve = v);

                ApplyTextField(data, "UliceRezidence", data.UliceRezidence, v => z.Osoba.UliceRezidenstvi = v);
                ApplyTextField(data, "CpRezidence", data.CpRezidence, v => z.Osoba.CisloPopisneRezidenstvi = v);
                ApplyTextField(data, "CoRezidence", data.CoRezidence, v => z.Osoba.CisloOrientacniRezidenstvi = v);
                ApplyTextField(data, "PSCRezidence", data.PSCRezidence, v => z.Osoba.PSCRezidenstvi = v);
                ApplyTextField(data, "ObecRezidence", data.ObecRezidence, v => z.Osoba.ObecRezidenstvi = v);
                ApplyTextField(data, "DanovyIdentRezidence", data.DanovyIdentRezidence, v => z.Osoba.DanovyIdentifikatorVeStateRezidenstvi = v);

                ApplyLookupField(
                    data,
                    "StatRezidence",
                    data.StatRezidence,
                    s => FindStat(prostor, s),
                    v => z.Osoba.StatRezidentstvi = v,
                    warnings,
                    $"Neznámý stát rezidence '{data.StatRezidence}' u osobního čísla {klicTrim}.");

                // Two source names feed one property. A clear request on either of them clears
                // TypDanoveRezidence. Otherwise TypDanoveRezidence takes priority, with
                // TypDanoveIdentifikace as the fallback; e.g. null and 2 passes 2.
                if (data.ShouldClear("TypDanoveRezidence") ||
                    data.ShouldClear("TypDanoveIdentifikace"))
                {
                    // The property is addressed by its name string, so renaming TypDanoveRezidence
                    // on Osoba also requires changing this literal.
                    ClearProperty(z.Osoba, "TypDanoveRezidence");
                }
                else
                {
                    SetEnumPropertyFromInt(
                        z.Osoba,
                        "TypDanoveRezidence",
                        data.TypDanoveRezidence ?? data.TypDanoveIdentifikace,
                        warnings,
                        klicTrim);
                }

                ApplyBoolField(data, "PrislusnostKCizimPredpisum", data.PrislusnostKCizimPredpisum, v => z.Osoba.PrislusnostKCizimPravnimPredpisum = v);
                ApplyBoolField(data, "VolnyPristupNaTrhPrace", data.VolnyPristupNaTrhPrace, v => z.Osoba.VolnyPristupNaTrhPrace = v);

                ApplyTextField(data, "OrganDokladu", data.OrganDokladu, v => z.Osoba.OrganKteryDokladVydal = v);
                ApplyTextField(data, "CisloDokladu", data.CisloDokladu, v => z.Osoba.CisloDokladu = v);
                ApplyTextField(data, "IdentifikatorPracOpravneni", data.IdentifikatorPracOpravneni, v => z.Osoba.IdentifikatorPracovnihoOpravneni = v);

                ApplyNullableDateField(data, "TrvaniOpravneniOd", data.TrvaniOpravneniOd, v => z.Osoba.TrvaniOpravneniOd = v);
                ApplyNullableDateField(data, "TrvaniOpravneniDo", data.TrvaniOpravneniDo, v => z.Osoba.TrvaniOpravneniDo = v);

                ApplyLookupField(
                    data,
                    "StatPrislusnosti",
                    data.StatPrislusnosti,
                    s => FindStat(prostor, s),
                    v => z.Osoba.StatPrislusnostiKCizimPravnimPredpisum = v,
                    warnings,
                    $"Neznámý stát příslušnosti '{data.StatPrislusnosti}' u osobního čísla {klicTrim}.");

                ApplyLookupField(
                    data,
                    "StatDokladu",
                    data.StatDokladu,
                    s => FindStat(prostor, s),
                    v => z.Osoba.StatKteryDokladVydal = v,
                    warnings,
                    $"Neznámý stát dokladu '{data.StatDokladu}' u osobního čísla {klicTrim}.");

                ApplyLookupField(
                    data,
                    "VzdelaniPozadovaneProVykonProdese",
                    data.VzdelaniPozadovaneProVykonProdese,
                    s => FindKlasifikaceVzdelani(prostor, s),
                    v => z.VzdelaniPozadovaneProVykonProfese = v,
                    warnings,
                    $"Neznámý kód vzdělání '{data.VzdelaniPozadovaneProVykonProdese}' u osobního čísla {klicTrim}.");

                // These calls set an Osoba property chosen by name from an int value. The second
                // string is the source name and the fourth is the target property name; they
                // differ for DuvodProVolnyPristup and VydalaKrajskaPobocka.
                ApplyEnumPropertyFromIntField(
                    data,
                    "DuvodProVolnyPristup",
                    z.Osoba,
                    "DuvodProVolnyPristupNaTrhPrace",
                    data.DuvodProVolnyPristup,
                    warnings,
                    klicTrim);

                ApplyEnumPropertyFromIntField(
                    data,
                    "DruhPracovnihoOpravneni",
                    z.Osoba,
                    "DruhPracovnihoOpravneni",
                    data.DruhPracovnihoOpravneni,
                    warnings,
                    klicTrim);

                ApplyEnumPropertyFromIntField(
                    data,
                    "TypDokladu",
                    z.Osoba,
                    "TypDokladu",
                    data.TypDokladu,
                    warnings,
                    klicTrim);

                // Unlike the int-based calls above, this one receives its value as text.
                ApplyEnumPropertyFromTextField(
                    data,
                    "VydalaKrajskaPobocka",
                    z.Osoba,
                    "VydalaKrajskaPobockaUP",
                    data.VydalaKrajskaPobocka,
                    warnings,
                    klicTrim);

                ApplyTextField(data, "CizNositelCisloPojisteni", data.CizNositelCisloPojisteni, v => z.Osoba.CizNositel_CisloPojisteni = v);
                ApplyTextField(data, "CizNositelNazev", data.CizNositelNazev, v => z.Osoba.CizNositelPoj_Nazev = v);
                ApplyTextField(data, "CizNositelInfo", data.CizNositelInfo, v => z.Osoba.CizNositelPoj_Info = v);
                ApplyTextField(data, "CizNositelPSC", data.CizNositelPSC, v => z.Osoba.CizNositelPoj_PSC = v);
                ApplyTextField(data, "CizNositelObec", data.CizNositelObec, v => z.Osoba.CizNositelPoj_Obec = v);
                ApplyTextField(data, "CizNositelUlice", data.CizNositelUlice, v => z.Osoba.CizNositelPoj_Ulice = v);
                ApplyTextField(data, "CizNositelCp", data.CizNositelCp, v => z.Osoba.CizNositelPoj_CisloPopisne = v);
                ApplyTextField(data, "CizNositelCo", data.CizNositelCo, v => z.Osoba.CizNositelPoj_CisloOrientacni = v);

                // The last lookup reuses FindStat, as do the nationality, residence, jurisdiction
                // and document-country fields, so all of them accept either a code or a name.
                ApplyLookupField(
                    data,
                    "CizNositelStat",
                    data.CizNositelStat,
                    s => FindStat(prostor, s),
                    v => z.Osoba.CizNositelPoj_Stat = v,
                    warnings,
                    $"Neznámý stát nositele pojištění '{data.CizNositelStat}' u osobního čísla {klicTrim}.");
            }
        }

        /// <summary>
        /// Blank input returns null without querying. Otherwise the trimmed text is compared for
        /// equality with Nazev, and when several rows match, FirstOrDefault returns the first one
        /// the query yields.
        /// </summary>
        private JMHZ_Obec FindObec(DatovyProstor prostor, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;

            var hledany = value.Trim();
            return prostor.Query<JMHZ_Obec>().FirstOrDefault(x => x.Nazev == hledany);
        }

        /// <summary>
        /// A country matches when the trimmed text equals either its Kod or its Nazev, so a source
        /// column may hold either form. Only the input is trimmed; stored values are compared as
        /// they are.
        /// </summary>
        private Zeme FindStat(DatovyProstor prostor, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;

            var hledany = value.Trim();
            return prostor.Query<Zeme>().FirstOrDefault(x => x.Kod == hledany || x.Nazev == hledany);
        }

        /// <summary>
        /// Matches on Kod only, after trimming the input. Blank input gives null, which
        /// ApplyLookupField receives as an unresolved value.
        /// </summary>
        private CZICSE FindCZICSE(DatovyProstor prostor, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;

            var hledany = value.Trim();
            return prostor.Query<CZICSE>().FirstOrDefault(x => x.Kod == hledany);
        }

        /// <summary>
        /// Same pattern as FindCZICSE, applied to the CZISCO code list.
        /// </summary>
        private CZISCO FindCZISCO(DatovyProstor prostor, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;

            var hledany = value.Trim();
            return prostor.Query<CZISCO>().FirstOrDefault(x => x.Kod == hledany);
        }

        /// <summary>
        /// The input is uppercased with the invariant culture and compared with Kod uppercased
        /// inside the query, so ' 3a ' and '3A' both find a record whose Kod is '3a'. Records with
        /// a null Kod are excluded before ToUpper is called.
        /// </summary>
        private KlasifikaceVzdelani FindKlasifikaceVzdelani(DatovyProstor prostor, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;

            var hledany = value.Trim().ToUpperInvariant();
            return prostor.Query<KlasifikaceVzdelani>().FirstOrDefault(x => x.Kod != null && x.Kod.ToUpper() == hledany);
        }
    }
}
