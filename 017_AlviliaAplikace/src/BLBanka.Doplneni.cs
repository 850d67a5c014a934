using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// The helpers of the statement imports that the other parts of BLBanka call: the GPC (ABO)
    /// statement path with its field readers, the account, currency and duplicate checks, and the
    /// ledger and PayPal candidates loaded for matching.
    /// </summary>
    public static partial class BLBanka
    {
        #region GPC

        private static bool NactiVypisCSOBCore(BankovniDoklad bankovniDoklad, string jmenoSouborGPC, ref string protokol)
            => NactiVypisGpcCore(bankovniDoklad, jmenoSouborGPC, VariantaGpc.Csob, null, ref protokol);

        /// <summary>
        /// Reads the GPC file in the primary variant, and in the fallback variant when the primary
        /// one fails; the statement of the document's account is imported after the currency and
        /// duplicate checks.
        /// </summary>
        private static bool NactiVypisGpcCore(BankovniDoklad doklad, string jmenoSouboru, VariantaGpc varianta, VariantaGpc? zalozniVarianta, ref string protokol)
        {
            protokol = PripojDoProtokolu(protokol, $"Načtení bankovního výpisu GPC{Environment.NewLine}Zdrojový soubor: {jmenoSouboru}{Environment.NewLine}");

            string kodBanky = doklad.BankovniUcet?.KodBanky;
            NacteniImportu<GpcSoubor> vysledek = NactiGpcSoubor(jmenoSouboru, varianta, kodBanky);
            if (!vysledek.JePlatne && zalozniVarianta.HasValue)
            {
                var zalozni = NactiGpcSoubor(jmenoSouboru, zalozniVarianta.Value, kodBanky);
                if (zalozni.JePlatne) vysledek = zalozni;
            }
            if (!vysledek.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(vysledek.Chyby, ref protokol);
                return false;
            }

            var vypisy = vysledek.Data.Vypisy
                .Where(x => ShodujeSeCisloUctuGpc(x.PredcisliUctu + x.CisloUctu, doklad.BankovniUcet?.Cislo))
                .ToList();
            if (vypisy.Count == 0)
            {
                protokol = PripojDoProtokolu(protokol, $"Soubor neobsahuje výpis účtu bankovního dokladu '{doklad.BankovniUcet?.Cislo}'.");
                return false;
            }
            if (vypisy.Count > 1)
            {
                protokol = PripojDoProtokolu(protokol, $"Soubor obsahuje {vypisy.Count} výpisy účtu bankovního dokladu, importujte je jednotlivě.");
                return false;
            }

            GpcVypis vypis = vypisy[0];
            if (vypis.Mena.JeCiziBezKodu && (doklad.Mena?.JeNarodniMena ?? true))
            {
                protokol = PripojDoProtokolu(protokol, "Výpis je v cizí měně, bankovní doklad v národní měně.");
                return false;
            }
            if (!ShodujeSeMenaVypisu(vypis.Mena.Kod, doklad, ref protokol)) return false;
            if (!PotvrdDuplicituVypisu(doklad, vypis.CisloVypisu))
            {
                protokol = PripojDoProtokolu(protokol, "Import byl ukončen kvůli duplicitnímu číslu výpisu.");
                return false;
            }

            var data = new DataBankovnihoVypisu
            {
                CisloUctu = vypis.CisloUctuSPredcislim,
                KodBanky = vypis.KodBanky,
                KodMeny = vypis.Mena.Kod,
                CisloVypisu = vypis.CisloVypisu,
                DatumOd = vypis.DatumOd,
                DatumDo = vypis.DatumDo,
                PocatecniZustatek = vypis.PocatecniZustatek,
                KonecnyZustatek = vypis.KonecnyZustatek,
            };
            foreach (GpcTransakce transakce in vypis.Transakce)
            {
                data.Radky.Add(new RadekBankovnihoVypisu
                {
                    Datum = transakce.Datum,
                    Strana = transakce.Strana,
                    Castka = transakce.Castka,
                    VariabilniSymbol = transakce.VariabilniSymbol,
                    SpecifickySymbol = transakce.SpecifickySymbol,
                    KonstantniSymbol = transakce.KonstantniSymbol,
                    IDBankovniTransakce = transakce.IDBankovniTransakce,
                    CisloBU = transakce.CisloBU,
                    IBAN = JePlatnyIbanGpc(transakce.Detail078B) ? transakce.Detail078B : null,
                    BIC = string.IsNullOrWhiteSpace(transakce.BicZDetailu078) ? null : transakce.BicZDetailu078,
                    Text = transakce.Text,
                    Poznamka = new[] { transakce.Poznamka, transakce.Detail078A, transakce.Detail079A, transakce.Detail079B, transakce.Detail079C, transakce.Detail079D }
                        .Where(x => !string.IsNullOrWhiteSpace(x))
                        .Aggregate((string)null, SpojTextSta),
                });
            }

            return ImportujDataBankovnihoVypisu(doklad, data, jmenoSouboru, ref protokol, true, false);
        }

        /// <summary>A whole number of the field; an error names the field.</summary>
        private static bool ZkusNacistCeleCisloGpc(string text, string popis, int cisloRadku, ICollection<ChybaVstupu> chyby, out int cislo)
        {
            if (int.TryParse(text.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out cislo)) return true;
            chyby.Add(new ChybaVstupu($"Neplatné {popis} '{text}'.", cisloRadku));
            return false;
        }

        /// <summary>A date written as DDMMYY at the position, in the years 2000–2099.</summary>
        private static bool ZkusNacistDatumGpc(string radek, int pozice, int cisloRadku, string popis, ICollection<ChybaVstupu> chyby, out DateTime datum)
        {
            string text = radek.Substring(pozice, 6);
            if (DateTime.TryParseExact(text, "ddMMyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out datum))
            {
                datum = new DateTime(2000 + datum.Year % 100, datum.Month, datum.Day);
                return true;
            }
            chyby.Add(new ChybaVstupu($"Neplatné {popis} '{text}', očekáváno DDMMRR.", cisloRadku));
            return false;
        }

        /// <summary>An amount written in hundredths without a decimal point; the sign is '+' or '-' ('0' counts as '+').</summary>
        private static bool ZkusNacistCastkuGpc(string text, char znamenko, string popis, int cisloRadku, ICollection<ChybaVstupu> chyby, out decimal castka)
        {
            castka = 0;
            if (!long.TryParse(text.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out long setiny))
            {
                chyby.Add(new ChybaVstupu($"Neplatná {popis} '{text}'.", cisloRadku));
                return false;
            }
            if (znamenko != '+' && znamenko != '-' && znamenko != '0')
            {
                chyby.Add(new ChybaVstupu($"Neplatné znaménko '{znamenko}' pro {popis}.", cisloRadku));
                return false;
            }
            castka = setiny / 100m * (znamenko == '-' ? -1 : 1);
            return true;
        }

        /// <summary>The specific symbol without leading zeros (null when empty or all zeros); letters make the line invalid.</summary>
        private static string NormalizujSpecifickySymbolGpc(string text, int cisloRadku, ICollection<ChybaVstupu> chyby, ref bool datovaPlatnost)
        {
            string hodnota = text.Trim();
            if (hodnota.Length == 0) return null;
            if (!hodnota.All(char.IsDigit))
            {
                chyby.Add(new ChybaVstupu($"Neplatný specifický symbol '{text}'.", cisloRadku));
                datovaPlatnost = false;
                return null;
            }
            hodnota = hodnota.TrimStart('0');
            return hodnota.Length == 0 ? null : hodnota;
        }

        private static readonly Dictionary<int, string> IsoKodyMenGpc = new Dictionary<int, string>
        {
            { 203, "CZK" }, { 978, "EUR" }, { 840, "USD" }, { 826, "GBP" }, { 985, "PLN" }, { 348, "HUF" },
            { 756, "CHF" }, { 946, "RON" }, { 752, "SEK" }, { 208, "DKK" }, { 578, "NOK" }, { 392, "JPY" },
            { 124, "CAD" }, { 36, "AUD" }, { 980, "UAH" }, { 156, "CNY" },
        };

        /// <summary>
        /// The currency of a 075 line (positions 119–122): the ISO number ("0203") or letters
        /// ("CZK"); an unknown number is a foreign currency without a code. Variants that keep
        /// the kind of data there, and an empty or zero field, give no currency.
        /// </summary>
        private static MenaGpc NactiMenuGpc(string radek, VariantaGpc varianta, int cisloRadku, ICollection<ChybaVstupu> chyby, ref bool datovaPlatnost)
        {
            if (PouzivaDruhDatAboGpc(varianta)) return new MenaGpc();
            string pole = radek.Substring(118, 4).Trim();
            if (pole.Length == 0 || pole.All(x => x == '0')) return new MenaGpc();
            if (pole.All(char.IsDigit))
            {
                int cislo = int.Parse(pole, CultureInfo.InvariantCulture);
                return IsoKodyMenGpc.TryGetValue(cislo, out var kod) ? new MenaGpc { Kod = kod } : new MenaGpc { JeCiziBezKodu = true };
            }
            if (pole.Length == 3 && pole.All(char.IsLetter)) return new MenaGpc { Kod = pole.ToUpperInvariant() };
            chyby.Add(new ChybaVstupu($"Neplatný kód měny '{pole}'.", cisloRadku));
            datovaPlatnost = false;
            return new MenaGpc();
        }

        /// <summary>
        /// The statement takes the currency of its first transaction that has one; a transaction
        /// in another currency is an error.
        /// </summary>
        private static void NastavMenuVypisuGpc(GpcVypis vypis, MenaGpc menaTransakce, int cisloRadku, ICollection<ChybaVstupu> chyby)
        {
            if (menaTransakce == null || !menaTransakce.JeUrcena) return;
            if (!vypis.Mena.JeUrcena)
            {
                vypis.Mena = menaTransakce;
                return;
            }
            if (!string.Equals(vypis.Mena.Kod, menaTransakce.Kod, StringComparison.OrdinalIgnoreCase) || vypis.Mena.JeCiziBezKodu != menaTransakce.JeCiziBezKodu)
            {
                chyby.Add(new ChybaVstupu("Transakce je v jiné měně než ostatní transakce výpisu.", cisloRadku));
            }
        }

        #endregion

        #region Kontroly výpisu

        /// <summary>
        /// Account numbers compare by their digits without leading zeros, the prefix joined to the
        /// number and the bank code after '/' left out: "000019-0000123457/0100" equals "19-123457".
        /// An empty number on either side does not match.
        /// </summary>
        private static bool ShodujeSeCisloUctuGpc(string cisloUctu, string cisloUctuDokladu)
        {
            string Normalizuj(string cislo)
            {
                if (string.IsNullOrWhiteSpace(cislo)) return null;
                var bezBanky = cislo.Split('/')[0];
                var casti = bezBanky.Split('-');
                string predcisli = casti.Length > 1 ? new string(casti[0].Where(char.IsDigit).ToArray()).TrimStart('0') : "";
                string zaklad = new string(casti[casti.Length - 1].Where(char.IsDigit).ToArray()).TrimStart('0');
                if (casti.Length == 1 && zaklad.Length > 10)
                {
                    // A 16-digit field holds a 6-digit prefix and a 10-digit number.
                    var plne = new string(bezBanky.Where(char.IsDigit).ToArray()).PadLeft(16, '0');
                    predcisli = plne.Substring(0, plne.Length - 10).TrimStart('0');
                    zaklad = plne.Substring(plne.Length - 10).TrimStart('0');
                }
                return predcisli + "-" + zaklad;
            }

            var a = Normalizuj(cisloUctu);
            var b = Normalizuj(cisloUctuDokladu);
            return a != null && b != null && a == b;
        }

        /// <summary>An empty currency is accepted; another must be the document's, else the import stops with a message.</summary>
        private static bool ShodujeSeMenaVypisu(string kodMeny, BankovniDoklad doklad, ref string protokol)
        {
            if (string.IsNullOrWhiteSpace(kodMeny)) return true;
            if (string.Equals(kodMeny.Trim(), doklad.Mena?.ISOKod, StringComparison.OrdinalIgnoreCase)) return true;
            protokol = PripojDoProtokolu(protokol, $"Měna ve vstupu '{kodMeny}' nesouhlasí s měnou bankovního dokladu '{doklad.Mena?.ISOKod}'.");
            return false;
        }

        /// <summary>
        /// A statement number already used by another bank document of the same account is
        /// imported only when the user confirms it.
        /// </summary>
        private static bool PotvrdDuplicituVypisu(BankovniDoklad doklad, int cisloVypisu)
        {
            if (doklad.BankovniUcet == null || cisloVypisu == 0) return true;
            int ucetOid = doklad.BankovniUcet.Oid;
            int dokladOid = doklad.Oid;
            var jiny = doklad.Session.Query<BankovniDoklad>()
                .FirstOrDefault(x => x.BankovniUcet != null && x.BankovniUcet.Oid == ucetOid && x.VypisCislo == cisloVypisu && x.Oid != dokladOid);
            if (jiny == null) return true;
            return SupervisorCore.ShowDialogMessage(
                $"Výpis číslo {cisloVypisu} tohoto účtu je již načten v dokladu {jiny.ThisString}. Načíst jej znovu?",
                "Duplicitní výpis", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes;
        }

        #endregion

        #region Kandidáti pro párování

        /// <summary>
        /// The stored and the not yet saved bank rows with the given transaction IDs on documents of
        /// the same account and currency.
        /// </summary>
        private static RadekBankovnihoDokladu[] NactiExistujiciRadkyPayPal(BankovniDoklad doklad, string[] idTransakci)
        {
            var id = idTransakci.Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToArray();
            if (id.Length == 0) return Array.Empty<RadekBankovnihoDokladu>();
            var ucet = doklad.BankovniUcet;
            var mena = doklad.Mena;
            var ulozene = doklad.Session.Query<RadekBankovnihoDokladu>()
                .Where(x => id.Contains(x.IDBankovniTransakce) && x.Doklad.BankovniUcet == ucet && x.Doklad.Mena == mena)
                .ToList();
            var neulozene = NactiNeulozeneRadkyPayPal(doklad.DatovyProstor)
                .Where(x => !x.IsDeleted && id.Contains(x.IDBankovniTransakce) && x.Doklad?.BankovniUcet == ucet && x.Doklad?.Mena == mena);
            return ulozene.Concat(neulozene).Distinct().ToArray();
        }

        /// <summary>Open ledger items whose document has one of the given order numbers (HS_Obj), loaded once for the import.</summary>
        private static PolozkaSaldokonta[] NactiKandidatyPodleHsObj(DatovyProstor ds, IEnumerable<string> hsObj)
        {
            var klice = hsObj.Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();
            if (klice.Count == 0) return Array.Empty<PolozkaSaldokonta>();
            return ds.Query<PolozkaSaldokonta>()
                .Where(x => x.Doklad != null && klice.Contains(x.Doklad.HS_Obj))
                .ToArray();
        }

        /// <summary>Ledger items whose document's order number (HS_Obj) is the variable symbol of an InPost breakdown row.</summary>
        private static PolozkaSaldokonta[] NactiKandidatyInPost(RadekBankovnihoDokladu rodic, IReadOnlyCollection<RadekRozpisu> radky)
            => NactiKandidatyPodleHsObj(rodic.DatovyProstor, radky.Select(x => x.VariabilniSymbol));

        #endregion
    }
}
