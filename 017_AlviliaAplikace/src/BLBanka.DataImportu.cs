/*
 * Imports PayPal exports into bank documents, either as a whole statement for a document or as a
 * breakdown of one payout line already on a document, and declares the carrier types that the
 * parsers for PayPal, GPC, Fio, SBA, eMAG and breakdown files fill. Both PayPal paths first check
 * the account and currency with OverUcetPayPal and then parse the file with
 * NactiVypisPayPalSoubor. They collect parse and validation errors in a NacteniImportu result and
 * hand valid data to ImportujDataBankovnihoVypisu or ImportujRadkyRozpisu. The protocol text is
 * passed by reference through every step and only ever appended to, so a caller sees each message
 * in order even when a step fails.
 */
using Torravio.Framework.Core;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;

namespace Alvilia.Aplikace
{
    public static partial class BLBanka
    {
        #region Import bankovního výpisu PayPal

        /// <summary>
        /// Returns false, with the reason written to the protocol, when the account check fails or
        /// the parsed file has errors; otherwise the result comes from the shared statement import.
        /// The load message is appended before validity is tested, so the protocol names the file
        /// even when it is rejected.
        /// </summary>
        private static bool NactiVypisPayPalCore(BankovniDoklad doklad, string soubor, ref string protokol)
        {
            if (!OverUcetPayPal(doklad, ref protokol)) return false;
            // OverUcetPayPal has already rejected a blank currency code, so Mena is non-null here
            // and in the message built below.
            var nacteni = NactiVypisPayPalSoubor(soubor, doklad.Mena?.ISOKod, false);
            protokol = PripojDoProtokolu(protokol, "Načtení bankovního výpisu PayPal: " + soubor);
            if (!nacteni.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(nacteni.Chyby, ref protokol);
                return false;
            }

            // The statement number always comes from the target document, replacing whatever the
            // parser put there.
            nacteni.Data.CisloVypisu = doklad.VypisCislo;
            protokol = PripojDoProtokolu(protokol,
                "Import pouze v měně " + doklad.Mena.ISOKod +
                "; pro ostatní měny použijte samostatný virtuální účet. " +
                "Datum je místní datum PayPal bez posunu časového pásma.");
            return ImportujDataBankovnihoVypisu(doklad, nacteni.Data, soubor, ref protokol, true, true);
        }

        /// <summary>
        /// Result of parsing one input: the data plus a list of errors. It counts as valid only
        /// while the list is empty. Callers may add their own checks after parsing, as the PayPal
        /// breakdown does, and so turn a parsed result invalid.
        /// </summary>
        internal sealed class NacteniImportu<T>
        {
            public NacteniImportu(T data) { Data = data; }
            public T Data { get; }
            public List<ChybaVstupu> Chyby { get; } = new List<ChybaVstupu>();
            public bool JePlatne => Chyby.Count == 0;
        }

        internal sealed class ChybaVstupu
        {
            public ChybaVstupu(string zprava, int? cisloRadku = null)
            {
                Zprava = zprava;
                CisloRadku = cisloRadku;
            }

            public string Zprava { get; }
            public int? CisloRadku { get; }
            public override string ToString() => CisloRadku.HasValue ? $"Řádek {CisloRadku}: {Zprava}" : Zprava;
        }

        /// <summary>
        /// Parsed breakdown file: an optional account and end date plus the rows to be imported
        /// under a parent line.
        /// </summary>
        private sealed class DataRozpisu
        {
            public string CisloUctu { get; set; }
            public DateTime? DatumDo { get; set; }
            public List<RadekRozpisu> Radky { get; } = new List<RadekRozpisu>();
        }

        private sealed class CsvSoubor
        {
            public CsvSoubor(char oddelovac) { Oddelovac = oddelovac; }
            public char Oddelovac { get; }
            public List<CsvVstupniRadek> Radky { get; } = new List<CsvVstupniRadek>();
        }

        private sealed class CsvVstupniRadek
        {
            public CsvVstupniRadek(int cisloRadku, IReadOnlyList<string> hodnoty)
            {
                CisloRadku = cisloRadku;
                Hodnoty = hodnoty;
            }

            public int CisloRadku { get; }
            public IReadOnlyList<string> Hodnoty { get; }
        }

        /// <summary>
        /// Statement-level data shared by the importers; the PayPal fields identify the payout, and
        /// the balances are nullable because not every source supplies them.
        /// </summary>
        internal sealed class DataBankovnihoVypisu
        {
            public string IDVyplatyPayPal { get; set; }
            public DateTime? DatumVyplatyPayPal { get; set; }
            public string CisloUctu { get; set; }
            public string KodBanky { get; set; }
            public string KodMeny { get; set; }
            public string IBAN { get; set; }
            public int CisloVypisu { get; set; }
            public DateTime DatumOd { get; set; }
            public DateTime DatumDo { get; set; }
            public decimal? PocatecniZustatek { get; set; }
            public decimal? KonecnyZustatek { get; set; }
            public List<RadekBankovnihoVypisu> Radky { get; } = new List<RadekBankovnihoVypisu>();
        }

        internal sealed class RadekBankovnihoVypisu
        {
            /// <summary>
            /// Nullable because not every parsed row is tied to a source line.
            /// </summary>
            public int? CisloRadku { get; set; }
            public string CisloUctuVypisu { get; set; }
            public string KodMenyVypisu { get; set; }
            /// <summary>
            /// Nullable; the PayPal breakdown mapping treats null as false.
            /// </summary>
            public bool? JeUhradaSalda { get; set; }
            public DateTime Datum { get; set; }
            public StranaBankovniTransakceEnum Strana { get; set; }
            public decimal Castka { get; set; }
            public string VariabilniSymbol { get; set; }
            public string SpecifickySymbol { get; set; }
            public string KonstantniSymbol { get; set; }
            public string KodTransakce { get; set; }
            public string IDBankovniTransakce { get; set; }
            public string CisloBU { get; set; }
            public string IBAN { get; set; }
            public string BIC { get; set; }
            public string Text { get; set; }
            public string Poznamka { get; set; }
            public string HSObjProParovani { get; set; }
        }

        /// <summary>
        /// Currency of a GPC record: JeUrcena is true when an explicit code is present or the
        /// record is marked as foreign without a code, and false only when neither holds.
        /// </summary>
        internal sealed class MenaGpc
        {
            public string Kod { get; set; }
            public bool JeCiziBezKodu { get; set; }
            public bool JeUrcena => !string.IsNullOrWhiteSpace(Kod) || JeCiziBezKodu;
        }

        internal sealed class GpcSoubor
        {
            public List<GpcVypis> Vypisy { get; } = new List<GpcVypis>();
        }

        internal sealed class GpcVypis
        {
            public string PredcisliUctu { get; set; }
            public string CisloUctu { get; set; }
            public string KodBanky { get; set; }
            public int CisloVypisu { get; set; }
            public DateTime DatumOd { get; set; }
            public DateTime DatumDo { get; set; }
            public decimal PocatecniZustatek { get; set; }
            public decimal KonecnyZustatek { get; set; }
            public MenaGpc Mena { get; set; } = new MenaGpc();
            public List<GpcTransakce> Transakce { get; } = new List<GpcTransakce>();
            /// <summary>
            /// Builds the account number with its prefix, leaving the prefix out when it is empty
            /// or all zeros. For example, prefix " 000000 " with number 123456 gives "123456",
            /// while prefix "000019" gives "000019-123456", because the zeros are stripped only for
            /// the test and not in the result.
            /// </summary>
            public string CisloUctuSPredcislim
            {
                get
                {
                    var predcisli = PredcisliUctu?.Trim();
                    return string.IsNullOrEmpty(predcisli) || predcisli.TrimStart('0').Length == 0
                        ? CisloUctu
                        : predcisli + "-" + CisloUctu;
                }
            }
        }

        internal sealed class GpcTransakce
        {
            public DateTime Datum { get; set; }
            public StranaBankovniTransakceEnum Strana { get; set; }
            public decimal Castka { get; set; }
            public string VariabilniSymbol { get; set; }
            public string SpecifickySymbol { get; set; }
            public string KonstantniSymbol { get; set; }
            public MenaGpc Mena { get; set; }
            public string IDBankovniTransakce { get; set; }
            public string CisloBU { get; set; }
            public string Text { get; set; }
            public string Poznamka { get; set; }
            public string Detail078A { get; set; }
            public string Detail078B { get; set; }
            public string Detail078C { get; set; }
            public string BicZDetailu078 { get; set; }
            public string Detail079A { get; set; }
            public string Detail079B { get; set; }
            public string Detail079C { get; set; }
            public string Detail079D { get; set; }
            public bool JeZahranicniPlatba { get; set; }
        }


        #endregion

        /// <summary>
        /// Fio statement data; every header value is nullable because the source may omit it.
        /// </summary>
        private sealed class DataVypisuFio
        {
            public DateTime? DatumOd { get; set; }
            public DateTime? DatumDo { get; set; }
            public decimal? PocatecniZustatek { get; set; }
            public decimal? KonecnyZustatek { get; set; }
            public int? CisloVypisu { get; set; }
            public List<TransakceVypisuFio> Transakce { get; } = new List<TransakceVypisuFio>();
        }

        private sealed class TransakceVypisuFio
        {
            public string ID { get; set; }
            public DateTime Datum { get; set; }
            public decimal Castka { get; set; }
            public string VariabilniSymbol { get; set; }
            public string CisloProtiuctu { get; set; }
            public string KodBanky { get; set; }
            public string Text { get; set; }
            public string Poznamka { get; set; }
        }

        /// <summary>
        /// Counters for a Fio import summary, one per way an incoming transaction was handled.
        /// </summary>
        private sealed class StatistikaImportuFio
        {
            public int ExistujiciNaDokladu { get; set; }
            public int PresunuteZOperativy { get; set; }
            public int NoveBezVS { get; set; }
            public int NoveVSNalezeno { get; set; }
            public int NoveVSNenalezeno { get; set; }
        }

        /// <summary>
        /// SBA statement data; the balances are required but the dates and rows may be missing.
        /// </summary>
        private sealed class DataVypisuSba
        {
            public int CisloVypisu { get; set; }
            public DateTime? DatumOd { get; set; }
            public DateTime? DatumDo { get; set; }
            public decimal PocatecniZustatek { get; set; }
            public decimal KonecnyZustatek { get; set; }
            public List<TransakceVypisuSba> Transakce { get; } = new List<TransakceVypisuSba>();
        }

        private sealed class TransakceVypisuSba
        {
            public string ID { get; set; }
            public DateTime Datum { get; set; }
            public decimal Castka { get; set; }
            public StranaBankovniTransakceEnum Strana { get; set; }
            public string VariabilniSymbol { get; set; }
            public string SpecifickySymbol { get; set; }
            public string IBAN { get; set; }
            public string Text { get; set; }
            public string Poznamka { get; set; }
        }

        #region Import rozpisů bankovních výpisů

        /// <summary>
        /// One row to be created under a parent bank line. JeUhradaSalda defaults to true, so a row
        /// counts as a settlement payment unless the builder clears it, as the PayPal breakdown
        /// does for rows whose parsed flag is false or null.
        /// </summary>
        private sealed class RadekRozpisu
        {
            public DateTime Datum { get; set; }
            public StranaBankovniTransakceEnum Strana { get; set; }
            public decimal Castka { get; set; }
            public string VariabilniSymbol { get; set; }
            public string IDBankovniTransakce { get; set; }
            public string Poznamka { get; set; }
            public string Text { get; set; }
            public string HSObjProParovani { get; set; }
            public bool ZachovatZnamenkoCastky { get; set; }
            public bool JeUhradaSalda { get; set; } = true;
        }

        #endregion

        #region Import clearing statementu z eMAG Marketplace RO

        /// <summary>
        /// One row of an eMAG RO clearing statement; DocumentAmount carries the signed document
        /// value together with its reference and dates.
        /// </summary>
        public class EmagClearingStatementRadek
        {
            public string CustomerId { get; set; }
            public string NumCui { get; set; }
            public string SapDocId { get; set; }
            public string DocumentCode { get; set; }
            public string DocumentType { get; set; }
            public DateTime DocumentDate { get; set; }
            public DateTime DueDate { get; set; }
            public string ReferenceId { get; set; }
            public decimal DocumentAmount { get; set; }
        }

        public class EmagZPRadek
        {

            public string ReferenceId { get; set; }
            public decimal DocumentAmount { get; set; }
        }


        #endregion

        #region Import clearing statementu z eMAG Marketplace HU
        /// <summary>
        /// The HU clearing statement is read as two row shapes, the first carrying the order and
        /// payout data and the second the document values without VAT.
        /// </summary>
        public class EmagClearingStatementRadek_HU_part1
        {
            public string UniqueIdentificationCode { get; set; }
            public string OrderId { get; set; }
            public string FractionType { get; set; }
            public string ClientName { get; set; }
            public string PaymentMethod { get; set; }
            public DateTime PayoutDate { get; set; }

            public DateTime OrderDate { get; set; }
            public decimal FractionValue { get; set; }
        }
        public class EmagClearingStatementRadek_HU_part2
        {
            public string DocumentType { get; set; }
            public string DocumentSeriesNumber { get; set; }
            public string Document { get; set; }
            public decimal DocumentValueWithoutVAT { get; set; }
        }

        #endregion
        /// <summary>
        /// One parsed PayPal activity row with its gross, fee, net and balance amounts and its
        /// source line number for error messages.
        /// </summary>
        private sealed class PayPalPohyb
        {
            public DateTime Datum;
            public decimal Brutto, Poplatek, Netto, Zustatek;
            public string ID, PuvodniID, Popis, Faktura, Reference, Jmeno;
            public bool JePlatba, JePrevod;
            public int CisloRadku;
        }

        /// <summary>
        /// GoPay dates are accepted with or without leading zeros, and with or without a time of
        /// day.
        /// </summary>
        private static readonly string[] GoPayDatumFormaty = { "dd.MM.yyyy", "d.M.yyyy", "dd.MM.yyyy HH:mm:ss", "d.M.yyyy H:mm:ss" };

        #region Import rozpisu PayPal

        /// <summary>
        /// Splits a PayPal payout line into its individual transactions. The steps run in a fixed
        /// order: check the account, reject a parent that is already paired, parse, check the sum
        /// and the parent, reject a payout or transactions used elsewhere, accept an identical
        /// repeat, then create the rows and mark the parent. Every rejection writes its reason to
        /// the protocol and returns false before anything is changed.
        /// </summary>
        private static bool NactiRozpisPayPalCore(RadekBankovnihoDokladu rodic, string soubor, ref string protokol)
        {
            if (!OverUcetPayPal(rodic.Doklad, ref protokol)) return false;
            // The breakdown rows take over settlement from the parent, and the parent's own
            // pairing is cleared at the end, so an existing pairing must be undone by the user
            // first rather than silently dropped.
            if (rodic.PolozkaSalda != null || rodic.PohybSaldokonta != null)
            {
                protokol = PripojDoProtokolu(protokol,
                    "Rodičovský řádek již má spárovanou úhradu salda. " +
                    "Před načtením rozpisu PayPal nejprve zrušte jeho párování.");
                return false;
            }
            var nacteni = NactiVypisPayPalSoubor(soubor, rodic.Doklad.Mena?.ISOKod, true);
            protokol = PripojDoProtokolu(protokol, "Načtení rozpisu PayPal: " + soubor);
            var soucet = nacteni.Data.Radky.Sum(x => x.Castka);
            // The breakdown rows carry signed amounts, so the parent amount is signed the same
            // way: an income parent of 1500 expects a row sum of 1500, any other side expects
            // -1500.
            var ocekavaneZnamko = rodic.Strana == StranaBankovniTransakceEnum.Příjem ? rodic.Castka : -rodic.Castka;
            // Checked only on a valid parse, so one error does not bury the parser's own errors.
            if (nacteni.JePlatne && soucet != ocekavaneZnamko)
                nacteni.Chyby.Add(new ChybaVstupu($"Součet rozpisu PayPal {soucet} neodpovídá částce rodičovského řádku {ocekavaneZnamko}. Vyberte transakce příslušné výplaty."));
            // The parent must be an income line that is not itself a breakdown row, dated no
            // earlier than the PayPal payout date; only the date part of the parent is compared.
            if (nacteni.JePlatne && (rodic.Strana != StranaBankovniTransakceEnum.Příjem || rodic.JeRozpis || nacteni.Data.DatumVyplatyPayPal > rodic.Datum.Date))
                nacteni.Chyby.Add(new ChybaVstupu("Rozpis výplaty PayPal vyžaduje příjmový rodičovský řádek s datem nejdříve v den výplaty."));
            if (!nacteni.JePlatne) { PridejChybyVstupuDoProtokolu(nacteni.Chyby, ref protokol); return false; }
            var radky = nacteni.Data.Radky.Select(x => new RadekRozpisu
            {
                Datum = x.Datum,
                Castka = rodic.Strana == StranaBankovniTransakceEnum.Příjem ? x.Castka : -x.Castka,
                Strana = rodic.Strana,
                IDBankovniTransakce = x.IDBankovniTransakce,
                Text = x.Text,
                Poznamka = x.Poznamka,
                VariabilniSymbol = x.VariabilniSymbol,
                JeUhradaSalda = x.JeUhradaSalda ?? false
            }).ToArray();

            // Rows already created under this parent, used below to tell a repeated import from a
            // conflicting one.
            var existing = rodic.Doklad.Radky.Where(x => x.RozpisParent == rodic).ToArray();
            // Marker written into the parent's note on success; finding it on another line shows
            // the payout is already used.
            var payoutNote = "PayPal výplata: " + nacteni.Data.IDVyplatyPayPal;
            var prostor = rodic.DatovyProstor;
            // Looks for any other top-level, non-deleted line on the same account and currency
            // whose note holds the marker. It searches saved rows in the database, pending unsaved
            // rows and this document's own rows, so a payout used earlier in the same unsaved
            // session is also caught. The database Contains is only a prefilter: the split on ';'
            // demands an exact entry, so a note for payout "AB12" does not match payout "AB1".
            if (prostor.Query<RadekBankovnihoDokladu>().Where(x => x.Doklad.BankovniUcet == rodic.Doklad.BankovniUcet && x.Doklad.Mena == rodic.Doklad.Mena && x.RozpisParent == null && x.Poznamka.Contains(payoutNote)).ToArray()
                .Concat(NactiNeulozeneRadkyPayPal(prostor))
                .Concat(rodic.Doklad.Radky)
                .Any(x => !x.IsDeleted && !ReferenceEquals(x, rodic) && x.RozpisParent == null
                    && x.Doklad?.BankovniUcet == rodic.Doklad.BankovniUcet && x.Doklad.Mena == rodic.Doklad.Mena
                    && (x.Poznamka ?? "").Split(';').Any(n => n.Trim() == payoutNote)))
            {
                protokol = PripojDoProtokolu(protokol, "Výplata PayPal je již přiřazena jinému rodičovskému řádku.");
                return false;
            }
            // A transaction ID that already sits under a different parent blocks the whole
            // breakdown.
            if (NactiExistujiciRadkyPayPal(rodic.Doklad, radky.Select(x => x.IDBankovniTransakce).ToArray())
                .Any(x => !ReferenceEquals(x.RozpisParent, rodic)))
            {
                protokol = PripojDoProtokolu(protokol, "Transakce rozpisu PayPal je již přiřazena jinému rodičovskému řádku.");
                return false;
            }
            // When the parent already has children, the call is idempotent: it succeeds with no
            // changes only if the counts agree, every new row matches some existing child and the
            // parent carries this payout's marker; any other existing breakdown is an error left
            // for the user.
            if (existing.Length > 0)
            {
                bool stejne = existing.Length == radky.Length &&
                    radky.All(x => existing.Any(y => ShodujeSeRadekPayPal(y, x.IDBankovniTransakce, x.Castka, x.Strana, x.Datum, x.Text, x.Poznamka)))
                    && (rodic.Poznamka ?? "").Split(';').Any(x => x.Trim() == payoutNote);
                protokol = PripojDoProtokolu(protokol, stejne ? "Rozpis PayPal je již načten." : "Řádek již má jiný rozpis. Nejprve jej vyřešte.");
                return stejne;
            }
            ImportujRadkyRozpisu(rodic, radky, false, true);
            // After the rows are created, the parent stops acting as a settlement payment and the
            // marker is appended with "; ", the separator that the duplicate checks split on.
            rodic.JeUhradaSalda = false;
            rodic.PolozkaSalda = null;
            rodic.Poznamka = string.IsNullOrWhiteSpace(rodic.Poznamka) ? payoutNote : rodic.Poznamka + "; " + payoutNote;
            return true;
        }

        /// <summary>
        /// Fails when the document has no bank account or no currency code, or when the account has
        /// a currency different from the document's; an account without a currency is accepted.
        /// </summary>
        private static bool OverUcetPayPal(BankovniDoklad doklad, ref string protokol)
        {
            if (doklad.BankovniUcet == null || string.IsNullOrWhiteSpace(doklad.Mena?.ISOKod) ||
                doklad.BankovniUcet.Mena != null && doklad.BankovniUcet.Mena != doklad.Mena)
            {
                protokol = PripojDoProtokolu(protokol, "Import PayPal vyžaduje bankovní účet a shodnou měnu účtu i dokladu.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unsaved rows from the data space and, when its session is a UnitOfWork, the session's
        /// pending objects; a row may appear in both, which does not change the Any test that
        /// consumes this.
        /// </summary>
        private static IEnumerable<RadekBankovnihoDokladu> NactiNeulozeneRadkyPayPal(DatovyProstor prostor) =>
            prostor.GetObjectsToSave<RadekBankovnihoDokladu>()
                .Concat(prostor.Session is UnitOfWork uow ? uow.GetObjectsToSave().OfType<RadekBankovnihoDokladu>() : Enumerable.Empty<RadekBankovnihoDokladu>());

        /// <summary>
        /// Rows match when ID, amount, side, text and note are equal and the dates fall on the same
        /// day; the time of day is ignored.
        /// </summary>
        private static bool ShodujeSeRadekPayPal(
            RadekBankovnihoDokladu existing,
            string id,
            decimal amount,
            StranaBankovniTransakceEnum side,
            DateTime date,
            string text,
            string note) =>
            existing.IDBankovniTransakce == id && existing.Castka == amount && existing.Strana == side &&
            existing.Datum.Date == date.Date && existing.Text == text && existing.Poznamka == note;

        #endregion
    }
}
