/*
 * Turns a payment order and its rows into bank import files in several layouts: an XML import of
 * T2Transaction orders, two line-based text variants, a text of SWIFT-style blocks and field tags,
 * one comma-separated line per row, a text of two-letter tagged records, and an ISO 20022 credit
 * transfer document. Four of the exports first run a row validator (OtestujRadekSEPA or
 * OtestujRadekMC) over the rows marked Zahrnout. The validator writes its error text into each
 * row's Chyba, and the output loop then takes only rows whose Chyba is blank, so validation has to
 * come before generation. When any row fails, the user is asked whether to skip the failing rows,
 * and answering No ends the export with null. KontrolaRadekBic pads a row's BIC to eleven
 * characters and writes it back to the row; NactiPolozkySalda adds rows from saldo items, and
 * PrepoctiDoklad totals the row amounts.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using static Torravio.Framework.SupervisorCore;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Payment order document; its Radky collection holds one row per payment, and only rows with
    /// Zahrnout set go into the exports. Cislo, Datum, DatumPorizeni, Mena and the other header
    /// values used below come from the base class.
    /// </summary>
    [DataInfo("Příkaz k úhradě")]
    [Zkratka("BP")]
    public class PrikazKUhrade : Doklad
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="session"></param>
        public PrikazKUhrade(Session session)
            : base(session)
        {

        }

        /// <summary>
        /// Vrací objekty klíčových slov dokladů typu Příkaz k úhradě
        /// </summary>
        /// <param name="detailni">Indikuje, zda se mají vracet i položky řádků</param>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            // With detailni set, the base keywords are extended by each row's Text and Poznamka;
            // Union drops repeated values, so two rows with the same text add it only once.
            if (detailni)
            {
                var radky = Radky;
                return base.DejObjektyKlicovychSlov(detailni).Union(radky.Select(x => x.Text))
                    .Union(radky.Select(x => x.Poznamka)).ToList();
            }
            // Without detail, only the header keywords from the base class are returned.
            return base.DejObjektyKlicovychSlov(detailni);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Backing field for the debtor account, read and written only through XPO's GetMemberValue
        /// and SetMemberValue in the property below.
        /// </summary>
        private BankovniUcet _BankovniUcet;
        /// <summary>
        /// The exports read this account's number, bank code, BIC, IBAN and currency directly, with
        /// no null check, so it has to be set before an export that writes rows.
        /// </summary>
        [AXBindable("Bankovní účet")]
        public BankovniUcet BankovniUcet
        {
            get { return GetMemberValue("BankovniUcet", ref _BankovniUcet); }
            set { SetMemberValue("BankovniUcet", value, ref _BankovniUcet); }
        }

        /// <summary>
        /// Rows of the order, owned through the PU-Radky association; each row's Zahrnout flag
        /// selects it for export, and its Chyba text is written by the validators and read by the
        /// output loops.
        /// </summary>
        [AXBindable("Řádky")]
        [PevnaVazba]
        [Association("PU-Radky")]
        public XPCollection<RadekPrikazuKUhrade> Radky { get { return GetCollection<RadekPrikazuKUhrade>("Radky"); } }

        #endregion

        #region Methods
        /// <summary>
        /// Returns null when the order has no currency or the user stops at the error prompt.
        /// Otherwise it returns an Import root whose single Orders element holds one T2Transaction
        /// per exported row.
        /// </summary>
        public XElement DejPrikazXMLFio()
        {
            var prikaz = this;
            // Only the namespace strings are used: they produce an xmlns:xsi declaration and an
            // xsi:noNamespaceSchemaLocation attribute on the root.
            XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
            XNamespace schemaLocation = "http://www.fio.cz/schema/importIB.xsd";

            if (prikaz.Mena == null)
                return null;

            var chyby = 0;

            // Validates every included row with BIC checking on; a row with a blank BIC gets "
            // Chybí BIC" in its error text and is therefore left out of the output loop below.
            foreach (var x in prikaz.Radky.Where(x => x.Zahrnout))
            {
                var chyba = "";
                if (!OtestujRadekSEPA(x, true, ref chyba))
                    chyby++;
                // The error text is stored even when it is empty, which clears an error left on
                // the row by an earlier run.
                x.Chyba = chyba;
            }

            if (chyby > 0)
            {
                // Answering Yes continues; failing rows stay excluded because their Chyba is not
                // blank.
                if (SupervisorCore.ShowDialogMessage($"Existují chybné řádky{Environment.NewLine}Vynechat je a pokračovat?", "Chyby", AXDialogButtons.YesNo, AXDialogIcons.Question) == AXDialogResultEnum.No)
                    return null;
            }

            var x1 = new XElement("Import",
                new XAttribute(XNamespace.Xmlns + "xsi", xsi.NamespaceName),
                new XAttribute(xsi + "noNamespaceSchemaLocation", schemaLocation.NamespaceName));


            XElement orders = new XElement("Orders");
            // Rows are exported only when included and error free, and only if the order's
            // currency is not the national one; with a national currency the Orders element stays
            // empty.
            foreach (var radek in prikaz.Radky.Where(x => x.Zahrnout && !prikaz.Mena.JeNarodniMena && string.IsNullOrWhiteSpace(x.Chyba)))
            {
                var bicFormat11 = "";
                var benefName = "";
                var comment = "";

                // BIC is never blank here, since the validator excluded such rows; a BIC of 8 to
                // 11 characters is padded with X and written back to the row, so ABCDEFGH becomes
                // ABCDEFGHXXX.
                if (KontrolaRadekBic(radek, ref bicFormat11))
                    radek.BIC = bicFormat11;
                else
                {
                    // Any other BIC length stops the whole export with null and discards the
                    // orders already built, though rows handled earlier keep their padded BIC.
                    SupervisorCore.ShowDialogMessage($"Na příkazu je špatný formát BIC {radek.BIC}", "Chyby", AXDialogButtons.Ok, AXDialogIcons.Error);
                    return null;
                }

                // The beneficiary name comes from the saldo item; without one it stays empty.
                if (!string.IsNullOrEmpty(radek.PolozkaSalda?.NazevSubjektu))
                {
                    benefName = radek.PolozkaSalda?.NazevSubjektu;
                    // Names over 34 characters pass through SubstringEx(34) before filtering.
                    if (benefName.Length > 34)
                        benefName = radek.PolozkaSalda?.NazevSubjektu.SubstringEx(34);
                    // After RemoveDiacritics, everything except ASCII letters, digits, comma, dot,
                    // slash, hyphen and whitespace is removed.
                    benefName = Regex.Replace(benefName.RemoveDiacritics(), @"[^a-zA-Z0-9,./\-\s]", "");
                }
                // The comment is limited to 139 characters and then filtered with the same
                // character set as the name. A missing Poznamka gives an empty comment.
                if ((radek.Poznamka?.Length ?? 0) > 139)
                    comment = radek.Poznamka.SubstringEx(139);
                else
                    comment = radek.Poznamka ?? "";
                comment = Regex.Replace(comment.RemoveDiacritics(), @"[^a-zA-Z0-9,./\-\s]", "");

                // The amount has two decimals and a dot whatever the current culture, so 1500
                // becomes 1500.00, and the due date is written as yyyy-MM-dd.
                XElement order = new XElement("T2Transaction",
                new XElement("accountFrom", prikaz.BankovniUcet.Cislo),
                new XElement("currency", prikaz.Mena.MezinarodniKod),
                new XElement("amount", radek.Castka.ToString("f2", CultureInfo.InvariantCulture)),
                new XElement("accountTo", radek.IBAN),
                new XElement("ks", radek.KonstantniSymbol),
                new XElement("vs", radek.VariabilniSymbol),
                new XElement("ss", radek.SpecifickySymbol),
                new XElement("bic", radek.BIC),
                new XElement("date", radek.DatumSplatnosti.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
                new XElement("comment", comment),
                new XElement("benefName", benefName),
                new XElement("paymentType", 431008));
                orders.Add(order);
            }
            x1.Add(orders);

            return x1;
        }

        /// <summary>
        /// Joins the non-blank note and text with a space, cuts the result into at most four pieces
        /// of 35 characters, and joins the pieces with "|" after an "AV:" prefix. For an
        /// 80-character input the pieces are 35, 35 and 10 characters long. Anything past 140
        /// characters is dropped, and two blank inputs give just "AV:".
        /// </summary>
        public static string VytvorZpravuProPrijemce(string poznamka, string text)
        {
            string input = string.Join(" ", new[] { poznamka, text }.Where(s => !string.IsNullOrWhiteSpace(s)));
            List<string> chunks = new List<string>();
            for (int i = 0; i < input.Length && chunks.Count < 4; i += 35)
            {
                // Math.Min keeps the last piece from running past the end of the input.
                string chunk = input.Substring(i, Math.Min(35, input.Length - i));
                chunks.Add(chunk);
            }
            return "AV:" + string.Join("|", chunks);
        }

        /// <summary>
        /// Writes a UHL1 header, a "1" line with the order number and account data, a "2" line with
        /// the total, one line per included row, and then the closing lines "3 +" and "5 +", with
        /// no newline after the last. No validation runs and no prompt is shown.
        /// </summary>
        public string DejPrikazKM()
        {
            var prikaz = this;
            // Only included rows are summed; an empty selection gives 0.
            var celkemCastka = Radky.Where(x => x.Zahrnout).Sum(x => x.Castka);
            var vraceny = "";

            // The header uses DatumPorizeni as ddMMyy; the "2" line below uses Datum instead.
            var datumSplatnosti = DatumPorizeni.ToString("ddMMyy");
            // The header is UHL1, the date, 30 spaces, the constant digits and then 12 spaces.
            var vystup1 = string.Format("UHL1{0}{1}100199{2}{3}", datumSplatnosti, new string(' ', 30), new string(' ', 12), Environment.NewLine);
            vraceny += vystup1;

            // Takes the last two digits of the order number plus 100, so a non-negative Cislo
            // gives three digits: 2457 gives 157 and 5 gives 105.
            var cislo9 = ((Cislo % 100) + 100).ToString();
            var cisloUctu = this.BankovniUcet.Cislo.Trim();
            var predcisli = "";
            // Takes the last three characters of the trimmed account number, so 123456789 gives
            // 789; with three or fewer characters the value stays empty.
            if (cisloUctu.Length > 3)
                predcisli = cisloUctu.Substring(cisloUctu.Length - 3);
            var cisloBanky = this.BankovniUcet.KodBanky;
            // The "1" line holds 1501, then the three-digit number and those three characters with
            // no space between them, then the bank code.
            vystup1 = string.Format("1 1501 {0}{1} {2}{3}", cislo9, predcisli,cisloBanky, Environment.NewLine);
            vraceny += vystup1;

            // The total is in hundredths and rounded down. For example, 1234.567 becomes 123456.
            // The sum covers only the included rows.
            var celkovaCastka = Convert.ToInt64(Math.Floor(celkemCastka * 100));
            var datumUhrady = Datum.ToString("ddMMyy");
            // The "2" line holds the full account number, the total in hundredths and Datum as
            // ddMMyy.
            vystup1 = string.Format("2 {0} {1} {2}{3}", cisloUctu, celkovaCastka, datumUhrady, Environment.NewLine);
            vraceny += vystup1;

            foreach (var radek in prikaz.Radky.Where(x => x.Zahrnout))
            {
                var vs = radek.VariabilniSymbol;
                // Blank variable and specific symbols are written as 0, so every space-separated
                // column still has a value.
                if (string.IsNullOrWhiteSpace(vs))
                    vs = "0";
                var ss = radek.SpecifickySymbol;
                if (string.IsNullOrWhiteSpace(ss))
                    ss = "0";
                var poznamka = (radek.Poznamka ?? "").Trim();
                var text = "";
                text = radek.Text ?? "";
                text = text.Trim();
                // The recipient message is built from the note and text, stripped of diacritics
                // and filtered; colon and pipe stay allowed so the "AV:" prefix and the "|"
                // separators survive.
                var zprava = Regex.Replace(VytvorZpravuProPrijemce(poznamka, text).RemoveDiacritics(), @"[^a-zA-Z0-9,./:|\-\s]", "");

                var kodBankyPrijemce = radek.KodBanky ?? "";
                var ksPrijemce = radek.KonstantniSymbol ?? "";
                // The row amount is in hundredths, rounded down, so 250.509 becomes 25050.
                var castkaPrijemce = Convert.ToDecimal(Math.Floor(radek.Castka * 100));
                // The row line holds the recipient account, the amount and the variable symbol.
                // Next come the bank code and the constant symbol, each left-padded with zeros to
                // four and written together, so bank code 800 and constant symbol 308 give
                // 08000308. The specific symbol and the message follow.
                vystup1 = string.Format("{0} {1} {2:D} {3}{4} {5} {6}{7}", radek.CisloBU,
                    castkaPrijemce,
                    vs.Trim(),
                    kodBankyPrijemce.Trim().PadLeft(4, '0'),
                    ksPrijemce.Trim().PadLeft(4, '0'),
                    ss.Trim(),
                    zprava,
                    Environment.NewLine);
                vraceny += vystup1;
            }
            // These are the closing lines; the last one has no trailing newline.
            vystup1 = string.Format("3 +{0}", Environment.NewLine);
            vraceny += vystup1;
            vystup1 = string.Format("5 +");
            vraceny += vystup1;
            return vraceny;
        }

        /// <summary>
        /// This is a second variant of the same text export. Here the total covers every row,
        /// included or not, and is converted with Convert.ToInt32, which throws OverflowException
        /// for totals of 21474836.48 or more. The row message is only the note.
        /// </summary>
        public string DejPrikazKM2()
        {
            var prikaz = this;
            var celkemCastka = Radky.Sum(x => x.Castka);
            var vraceny = "";

            var datumSplatnosti = DatumPorizeni.ToString("ddMMyy");
            var vystup1 = string.Format("UHL1{0}{1}100199{2}{3}", datumSplatnosti, new string(' ', 30), new string(' ', 12), Environment.NewLine);
            vraceny += vystup1;

            var cislo9 = ((Cislo % 100) + 100).ToString();
            var cisloUctu = this.BankovniUcet.Cislo.Trim();
            var predcisli = "";
            if (cisloUctu.Length > 3)
                predcisli = cisloUctu.Substring(cisloUctu.Length - 3);
            var cisloBanky = this.BankovniUcet.KodBanky;
            vystup1 = string.Format("1 1501 {0}{1} {2}{3}", cislo9, predcisli, cisloBanky, Environment.NewLine);
            vraceny += vystup1;

            var celkovaCastka = Convert.ToInt32(Math.Floor(celkemCastka * 100));
            var datumUhrady = Datum.ToString("ddMMyy");
            vystup1 = string.Format("2 {0} {1} {2}{3}", cisloUctu, celkovaCastka, datumUhrady, Environment.NewLine);
            vraceny += vystup1;

            foreach (var radek in prikaz.Radky.Where(x => x.Zahrnout))
            {
                var vs = radek.VariabilniSymbol;
                if (string.IsNullOrWhiteSpace(vs))
                    vs = "0";
                var ss = radek.SpecifickySymbol;
                if (string.IsNullOrWhiteSpace(ss))
                    ss = "0";
                var poznamka = "";
                poznamka = radek.Poznamka ?? "";
                poznamka = poznamka.Trim();
                var delkaPoznamky = poznamka.Length;

                // A non-empty note is cut to 32 characters and prefixed with " AV:", leading space
                // included, because the row format puts it directly after the specific symbol. An
                // empty note leaves the line ending at the specific symbol.
                if (delkaPoznamky > 0)
                {
                    poznamka = poznamka.Substring(0, Math.Min(delkaPoznamky, 32));
                    poznamka = string.Format(" AV:{0}", poznamka);
                }

                var kodBankyPrijemce = radek.KodBanky ?? "";
                var ksPrijemce = radek.KonstantniSymbol ?? "";
                var castkaPrijemce = Convert.ToDecimal(Math.Floor(radek.Castka * 100));
                vystup1 = string.Format("{0} {1} {2:D} {3}{4} {5}{6}{7}", radek.CisloBU,
                    castkaPrijemce,
                    vs.Trim(),
                    kodBankyPrijemce.Trim().PadLeft(4, '0'),
                    ksPrijemce.Trim().PadLeft(4, '0'),
                    ss.Trim(),
                    poznamka,
                    Environment.NewLine);
                vraceny += vystup1;
            }
            vystup1 = string.Format("3 +{0}", Environment.NewLine);
            vraceny += vystup1;
            vystup1 = string.Format("5 +");
            vraceny += vystup1;
            return vraceny;
        }
        /// <summary>
        /// Writes the header tags :01: to :07: once, then one block per valid row, opened by
        /// {1:...}{2:...}{4: and closed by -}$. Returns null without the licence owner's company or
        /// an order currency.
        /// </summary>
        public string DejPrikazMC()
        {
            // The licence owner's company supplies the payer name and town for :05: and :50:.
            var firmaMajitele = SupervisorKlasikCore.FirmaMajiteleLicence;
            var prikaz = this;

            if (firmaMajitele == null || prikaz.Mena == null)
                return null;

            var chyby = 0;
            var pocetRadku = 0;
            decimal vsetkysumaK;
            vsetkysumaK = 0;

            // Rows are validated with the IBAN-only check, which has no currency or BIC test;
            // valid rows are counted and summed for the :02: and :03: tags.
            foreach (var x in prikaz.Radky.Where(x => x.Zahrnout))
            {
                var chyba = "";
                if (OtestujRadekMC(x, ref chyba))
                {
                    pocetRadku++;
                    vsetkysumaK += x.Castka;
                }
                else
                    chyby++;
                x.Chyba = chyba;
            }

            if (chyby > 0)
            {
                if (SupervisorCore.ShowDialogMessage($"Existují chybné řádky{Environment.NewLine}Vynechat je a pokračovat?", "Chyby", AXDialogButtons.YesNo, AXDialogIcons.Question) == AXDialogResultEnum.No)
                    return null;
            }

            // This is the same three-digit value as in the text exports, later padded to four
            // digits for block 1.
            var paymentId4 = ((Cislo % 100) + 100).ToString();
            // Value date for :32A:, written as yyMMdd.
            var date8 = Datum.ToString("yyMMdd");
            var vytah = "";
            var vystup1 = string.Format(":01:{0}", Environment.NewLine);
            vytah += vystup1;
            // :02: carries the sum of the valid rows through Round(2); :03: carries the count
            // padded to five digits, so 7 rows give 00007.
            vystup1 = string.Format(":02:{0}{1}", vsetkysumaK.Round(2), Environment.NewLine);
            vytah += vystup1;
            vystup1 = string.Format(":03:{0}{1}", pocetRadku.ToString().PadLeft(5, '0'), Environment.NewLine);
            vytah += vystup1;

            var bank_bic = this.BankovniUcet.BIC;
            var bank_kod = this.BankovniUcet.KodBanky;

            vystup1 = string.Format(":04:{0}{1}", bank_bic, Environment.NewLine);
            vytah += vystup1;
            var sablona = ":05:{0}{1}{2}{3}";
            // Company name and town are written in capitals, each cut to 35 characters by
            // Truncate.
            vystup1 = string.Format(sablona, Truncate(firmaMajitele.Nazev.ToUpper() ?? "", 35), Environment.NewLine,
                                    Truncate(firmaMajitele.Sidlo?.Obec.ToUpper() ?? "", 35), Environment.NewLine);
            vytah += vystup1;

            // :07: is the document's ThisString in capitals, cut to 12 characters.
            vystup1 = string.Format(":07:{0}{1}", Truncate(prikaz.ThisString.ToUpper(), 12), Environment.NewLine);
            vytah += vystup1;

            // Only included rows with an IBAN and no error text get a block.
            foreach (var radek in prikaz.Radky.Where(x => x.Zahrnout && x.IBAN != null && string.IsNullOrWhiteSpace(x.Chyba)))
            {
                var idPrijemceObec = (radek.PolozkaSalda?.Subjekt?.Sidlo?.Obec ?? "").Trim().ToUpper();
                var idPrijemceUlice = Truncate((radek.PolozkaSalda?.Subjekt?.Sidlo?.Ulice ?? "").Trim().ToUpper(), 35);
                var idPrijemcePSC = (radek.PolozkaSalda?.Subjekt?.Sidlo?.PSC ?? "").Trim();
                // Postal code and town are joined with a space, so 11000 and Praha give 11000
                // PRAHA; without a postal code only the town is used. The result is then cut to 35
                // characters.
                var idPrijemceText = !string.IsNullOrEmpty(idPrijemcePSC) ? (idPrijemcePSC + " " + idPrijemceObec).Trim() : idPrijemceObec;
                idPrijemceText = Truncate(idPrijemceText.ToUpper(), 35);

                var bicFormat11 = "";
                var orderID = radek.Oid.ToString();
                // A missing BIC, or one outside 8 to 11 characters, shows an error and returns
                // null for the whole export, even though this row passed validation.
                if (radek.BIC != null && KontrolaRadekBic(radek, ref bicFormat11))
                    radek.BIC = bicFormat11;
                else
                {
                    SupervisorCore.ShowDialogMessage($"Na příkazu je špatný formát BIC {radek.BIC}", "Chyby", AXDialogButtons.Ok, AXDialogIcons.Error);
                    return null;
                }


                var bank_kod1 = bank_kod.Trim();
                // Block 1 ends with the payment id padded to four and the row Oid padded to six,
                // so 157 and 42 give 0157000042; a longer Oid is not cut.
                var paymentID81 = paymentId4.Trim().PadLeft(4, '0');
                var orderID1 = orderID.Trim().PadLeft(6, '0');
                var bic = bicFormat11;

                // Doubled braces in the interpolated string produce single literal braces.
                vystup1 = $"{{1:F01{bank_kod1}XXXXAXXX{paymentID81}{orderID1}}}{{2:I100{bic}AN1}}{{4:{Environment.NewLine}";
                vytah += vystup1;

                var varsym_kdo = radek.VariabilniSymbol;
                if (string.IsNullOrWhiteSpace(varsym_kdo))
                    varsym_kdo = "";
                // :20: holds at most 16 characters of the variable symbol, padded on the right
                // with spaces to exactly 16.
                varsym_kdo = Truncate(varsym_kdo, 16);

                vystup1 = string.Format(":20:{0}{1}", varsym_kdo.PadRight(16), Environment.NewLine);
                vytah += vystup1;

                var sablona2 = ":32A:{0}{1}{2}{3}";
                // :32A: joins the date, the saldo item's ISO currency and the rounded amount with
                // no separators.
                vystup1 = string.Format(sablona2, date8, radek.PolozkaSalda?.Mena?.ISOKod, radek.Castka.Round(2),
                    Environment.NewLine);
                vytah += vystup1;
                var sablona3 = ":50:{0}{1}{2}{3}";
                vystup1 = string.Format(sablona3, Truncate(firmaMajitele.Nazev.ToUpper() ?? "", 35), Environment.NewLine,
                                        Truncate(firmaMajitele.Sidlo?.Obec.ToUpper() ?? "", 35), Environment.NewLine);
                vytah += vystup1;
                // The debtor account number, left-padded with zeros to 16, is written under :52D:
                // and once more on the next line.
                vystup1 = string.Format(":52D:{0}{1}", this.BankovniUcet.Cislo.Trim().PadLeft(16, '0'), Environment.NewLine);
                vytah += vystup1;
                vystup1 = string.Format("{0}{1}", this.BankovniUcet.Cislo.Trim().PadLeft(16, '0'), Environment.NewLine);
                vytah += vystup1;
                // The account's currency code is written twice, separated by a space.
                vystup1 = string.Format("{0} {0}{1}", this.BankovniUcet?.Mena?.Kod?.Trim() ?? "", Environment.NewLine);
                vytah += vystup1;
                // This line holds the country code of the recipient's seat and the first two
                // characters of the IBAN.
                vystup1 = string.Format("001 {0} {1} {2}", radek.PolozkaSalda?.Subjekt?.Sidlo?.Zeme?.Kod ?? "", radek.IBAN?.Substring(0, 2) ?? "" , Environment.NewLine);
                vytah += vystup1;
                vystup1 = string.Format(":57A:{0}{1}", radek.BIC?.Trim(), Environment.NewLine);
                vytah += vystup1;
                // The recipient bank's name is written in capitals, or a fixed text when the row
                // has no bank.
                vystup1 = string.Format(":57D:{0}{1}", radek.BU?.Banka?.Nazev.ToUpper() ?? "NAZEV BANKY", Environment.NewLine);
                vytah += vystup1;
                vystup1 = string.Format("ULICE BANKY ZAHRANICNIHO PRIJEMCE{0}MESTO BANKY ZAHRANICNIHO PRIJEMCE{0}", Environment.NewLine);
                vytah += vystup1;
                var sablona4 = ":59:/{0}{1}{2}{1}{3}{1}{4}{1}";
                vystup1 = string.Format(sablona4, radek.IBAN.Trim() ?? radek.CisloBU ?? "" , Environment.NewLine,
                   radek.PolozkaSalda?.NazevSubjektu?.ToUpper() ?? radek.Poznamka?.ToUpper() ?? "",
                    idPrijemceUlice, idPrijemceText);
                vytah += vystup1;
                vystup1 = string.Format(":70:{0}{1}", radek.Poznamka?.ToUpper() ?? "", Environment.NewLine);
                vytah += vystup1;
                // The charges tag depends on the debtor's bank code: exactly 0800 gives BN1, and
                // anything else gives SHA.
                if (bank_kod == "0800")
                {
                    vystup1 = string.Format(":71A:BN1{0}", Environment.NewLine);
                    vytah += vystup1;
                }
                else
                {
                    vystup1 = string.Format(":71A:SHA{0}", Environment.NewLine);
                    vytah += vystup1;
                }
                vystup1 = string.Format(":72:00 00 00 00{0}", Environment.NewLine);
                vytah += vystup1;
                // Fixed lines are followed by the order's exchange rate KurzMeny.
                vystup1 = string.Format("KONTAKTNI OSOBA{0}DALSI TEXT POLE{0}RATE {1}{0}", Environment.NewLine, prikaz.KurzMeny);
                vytah += vystup1;
                // In a format string "}}" is one brace, so the block ends with -}$.
                vystup1 = string.Format("-}}${0}", Environment.NewLine);
                vytah += vystup1;

            }

            return vytah;
        }

        /// <summary>
        /// Writes one comma-separated line per valid row, with no header or trailer. Returns null
        /// without the licence owner's company or an order currency. Validation and the prompt work
        /// as in the SWIFT-style export.
        /// </summary>
        public string DejPrikazIngPl()
        {
            var firmaMajitele = SupervisorKlasikCore.FirmaMajiteleLicence;
            var prikaz = this;

            if (firmaMajitele == null || prikaz.Mena == null)
                return null;

            var chyby = 0;
            var pocetRadku = 0;
            decimal vsetkysumaK;
            vsetkysumaK = 0;

            foreach (var x in prikaz.Radky.Where(x => x.Zahrnout))
            {
                var chyba = "";
                if (OtestujRadekMC(x, ref chyba))
                {
                    pocetRadku++;
                    vsetkysumaK += x.Castka;
                }
                else
                    chyby++;
                x.Chyba = chyba;
            }

            if (chyby > 0)
            {
                if (SupervisorCore.ShowDialogMessage($"Existují chybné řádky{Environment.NewLine}Vynechat je a pokračovat?", "Chyby", AXDialogButtons.YesNo, AXDialogIcons.Question) == AXDialogResultEnum.No)
                    return null;
            }

            var paymentId4 = ((Cislo % 100) + 100).ToString();
            var date8 = Datum.ToString("yyyyMMdd");
            var datumSplatnosti = DatumPorizeni.ToString("ddMMyy");
            var vytah = "";
            // These debtor values are shared by every line; missing ones become empty strings.
            var bank_bic = this.BankovniUcet.BIC ?? "";
            var markaFirmy = firmaMajitele.Nazev ?? "";
            var mestoFirmy = firmaMajitele.Sidlo?.Obec ?? "";

            foreach (var radek in prikaz.Radky.Where(x => x.Zahrnout && x.IBAN != null && string.IsNullOrWhiteSpace(x.Chyba)))
            {
                // The recipient name falls back to the row note when there is no saldo item name.
                var IDAdresatNazev = radek.PolozkaSalda?.NazevSubjektu ?? radek.Poznamka ?? "";
                var IDAdresatMesto = radek.PolozkaSalda?.Subjekt?.Sidlo?.Obec ?? "";
                var IDAdresatUlice = radek.PolozkaSalda?.Subjekt?.Sidlo?.Ulice ?? "";
                var poznamka = radek.Poznamka ?? "";

                // Fields in order: constant 110, date as yyyyMMdd, amount in hundredths, debtor
                // BIC and 0. Then come the quoted debtor IBAN, quoted recipient IBAN, quoted
                // company and town, and quoted name, street and town. Then 0, recipient BIC,
                // quoted variable symbol, two empty quoted fields, quoted 51 and finally the note.
                var vystup1 = string.Format("{0}{1}", "110", ",");
                vytah += vystup1;
                vystup1 = string.Format("{0}{1}", date8, ",");
                vytah += vystup1;
                // The amount is in hundredths, rounded down, so 99.999 gives 9999.
                vystup1 = string.Format("{0}{1}", Math.Floor(radek.Castka * 100), ",");
                vytah += vystup1;
                vystup1 = string.Format("{0}{1}", bank_bic, ",");
                vytah += vystup1;
                vystup1 = string.Format("{0}{1}", "0", ",");
                vytah += vystup1;
                vystup1 = string.Format("\"{0}\"{1}", this.BankovniUcet.IBAN, ",");
                vytah += vystup1;
                vystup1 = string.Format("\"{0}\"{1}", radek.IBAN.Trim() ?? radek.CisloBU ?? "", ",");
                vytah += vystup1;
                // Inside a quoted field the parts are joined with "|" and each part is cut to 34
                // characters.
                vystup1 = string.Format("\"{0}{1}{2}\"{3}", markaFirmy.Substring(0, Math.Min(markaFirmy.Length, 34)),
                    "|",
                    mestoFirmy.Substring(0, Math.Min(mestoFirmy.Length, 34)),
                    ",");
                vytah += vystup1;
                vystup1 = string.Format("\"{0}{1}{2}{3}{4}\"{5}", 
                    IDAdresatNazev.Substring(0, Math.Min(IDAdresatNazev.Length, 34)),
                    "|",
                    IDAdresatUlice.Substring(0, Math.Min(IDAdresatUlice.Length, 34)),
                    "|", 
                    IDAdresatMesto.Substring(0, Math.Min(IDAdresatMesto.Length, 34)),
                    ",");
                vytah += vystup1;
                vystup1 = string.Format("{0}{1}", "0", ",");
                vytah += vystup1;
                vystup1 = string.Format("{0}{1}", radek.BIC?.Trim(), ",");
                vytah += vystup1;
                vystup1 = string.Format("\"{0}\"{1}", radek.VariabilniSymbol ?? "", ",");
                vytah += vystup1;
                vystup1 = string.Format("\"\",\"\",\"51\"{0}", ",");
                vytah += vystup1;
                // The note, cut to 32 characters and unquoted, ends the line.
                vystup1 = string.Format("{0}{1}", poznamka.Substring(0, Math.Min(poznamka.Length, 32)), Environment.NewLine);
                vytah += vystup1;
            }

            return vytah;
        }

        /// <summary>
        /// Writes twelve two-letter tagged records per included row, closed by the S1 and S3
        /// totals. It runs no validation and shows no prompt. Returns null without the licence
        /// owner's company or an order currency.
        /// </summary>
        public string DejPrikazMC_TUZ()
        {
            var firmaMajitele = SupervisorKlasikCore.FirmaMajiteleLicence;
            var prikaz = this;

            if (firmaMajitele == null || prikaz.Mena == null)
                return null;

            var pocetRadku = 0;
            decimal vsetkysumaK;
            vsetkysumaK = 0;
            string vytah = "";
            string vystup1;

            var platebniMenaTUZ = this.BankovniUcet.Mena.MezinarodniKod ?? "";
            platebniMenaTUZ = platebniMenaTUZ.Trim();
            // A currency code stored as Kč is written as CZK.
            if (platebniMenaTUZ == "Kč")
                platebniMenaTUZ = "CZK";
            var cisloUctu = "";
            var predcisli = "";
            // Fills cisloUctu and predcisli from the debtor account number through the ref
            // arguments; both are written on every UD line.
            Alvilia.Aplikace.BankovniUcet.vratBUaPredcisli(this.BankovniUcet.Cislo, ref cisloUctu, ref predcisli);

            foreach (var radek in prikaz.Radky.Where(x => x.Zahrnout))
            {
                // The counter is raised before the HD line, so each row's HD carries its running
                // number 1, 2, 3, and S1 gets the final count.
                pocetRadku++;
                // Each row is floored in hundredths before it is added, so the S1 total is a sum
                // of floored amounts: 0.005 and 0.005 give 0.
                vsetkysumaK += Math.Floor(radek.Castka * 100);

                var datumSplatnosti = DatumPorizeni.ToString("yyMMdd");

                var bic = this.BankovniUcet.BIC;
                var cisloBankyKB = this.BankovniUcet.KodBanky;
                // A null specific symbol becomes 0, but an empty one stays empty; the value is
                // used for both AD and AK.
                var symbolKO = radek.SpecifickySymbol ?? "0";
                var cisloUctuPrijemce = "";
                var predcisliPrijemce = "";
                // The same call for the recipient's account number feeds the UK line.
                Alvilia.Aplikace.BankovniUcet.vratBUaPredcisli(radek.CisloBU, ref cisloUctuPrijemce, ref predcisliPrijemce);
                var text = "";
                text = radek.Text ?? "";
                text = text.Trim();
                // The row text is cut to 32 characters for the AV record.
                var delkaPoznamky = text.Length;

                if (delkaPoznamky > 0)
                {
                    text = text.Substring(0, Math.Min(delkaPoznamky, 32));
                }

                var identifikaceEC = radek.KonstantniSymbol ?? "";
                var identifikaceVS = radek.VariabilniSymbol ?? "";

                // HD holds the literal 11, DatumPorizeni as yyMMdd, the debtor bank code, the
                // running row number and the recipient bank code.
                vystup1 = string.Format("HD:{0} {1} {2} {3} {4}{5}", "11", datumSplatnosti, cisloBankyKB, pocetRadku, radek.KodBanky?.Trim(),
                    Environment.NewLine);
                vytah += vystup1;
                // KC holds the amount in hundredths rounded down, six zeros and the currency.
                vystup1 = string.Format("KC:{0} {1} {2}{3}", Math.Floor(radek.Castka * 100), "000000", platebniMenaTUZ,
                    Environment.NewLine);
                vytah += vystup1;
                vystup1 = string.Format("UD:{0} {1}{2}", predcisli, cisloUctu,
                    Environment.NewLine);
                vytah += vystup1;
                vystup1 = string.Format("AD:{0}{1}", symbolKO, Environment.NewLine);
                vytah += vystup1;
                vystup1 = string.Format("DI:{0}{1}", firmaMajitele.Nazev.Substring(0, Math.Min(firmaMajitele.Nazev.Length, 32)),
                    Environment.NewLine);
                vytah += vystup1;
                vystup1 = string.Format("UK:{0} {1}{2}", predcisliPrijemce, cisloUctuPrijemce,
                    Environment.NewLine);
                vytah += vystup1;
                vystup1 = string.Format("AK:{0}{1}", symbolKO, Environment.NewLine);
                vytah += vystup1;
                // A null note writes an empty KI value, since a null format argument is formatted
                // as an empty string.
                vystup1 = string.Format("KI:{0}{1}", radek.Poznamka?.Substring(0, Math.Min(radek.Poznamka.Length, 32)),
                    Environment.NewLine);
                vytah += vystup1;
                // EC gets the constant symbol cut to 4 characters; ZD and ZK both get the variable
                // symbol cut to 10.
                vystup1 = string.Format("EC:{0}{1}", identifikaceEC.Substring(0, Math.Min(identifikaceEC.Length, 4)),
                    Environment.NewLine);
                vytah += vystup1;
                vystup1 = string.Format("ZD:{0}{1}", identifikaceVS.Substring(0, Math.Min(identifikaceVS.Length, 10)),
                    Environment.NewLine);
                vytah += vystup1;
                vystup1 = string.Format("ZK:{0}{1}", identifikaceVS.Substring(0, Math.Min(identifikaceVS.Length, 10)),
                    Environment.NewLine);
                vytah += vystup1;
                vystup1 = string.Format("AV:{0}{1}", text,
                    Environment.NewLine);
                vytah += vystup1;
            }

            // S1 holds the row count padded to nine digits, so 3 becomes 000000003, followed by
            // the total in hundredths.
            vystup1 = string.Format("S1:{0} {1}{2}", pocetRadku.ToString().PadLeft(9, '0'), vsetkysumaK.ToString(),
                Environment.NewLine);
            vytah += vystup1;
            // S3 is always zeros.
            vystup1 = string.Format("S3:{0} {1}{2}", "0".PadLeft(9, '0'), "0",
                Environment.NewLine);
            vytah += vystup1;

            return vytah;
        }


        /// <summary>
        /// Builds an ISO 20022 customer credit transfer document. It holds a group header with the
        /// totals and the initiating party, then one payment information block. That block has the
        /// debtor's account and BIC and one transaction per valid row. Returns null without the
        /// licence owner's company or an order currency.
        /// </summary>
        public XElement DejPrikazXML_SEPA_SK()
        {
            var firmaMajitele = SupervisorKlasikCore.FirmaMajiteleLicence;
            var prikaz = this;

            if (firmaMajitele == null || prikaz.Mena == null)
                return null;

            var markaFirmy = firmaMajitele.Nazev ?? "";
            // The company name with spaces removed goes into each InstrId, so "Ab Cd" gives
            // "AbCd".
            markaFirmy = markaFirmy.Replace(" ", "");
            var chyby = 0;
            var pocetTransakci = 0;
            decimal celkovaCastka;
            celkovaCastka = 0;

            // Validation runs without BIC checking; valid rows give the transaction count and
            // control sum, each written twice below.
            foreach (var x in prikaz.Radky.Where(x => x.Zahrnout))
            {
                var chyba = "";
                if (OtestujRadekSEPA(x, false, ref chyba))
                {
                    pocetTransakci++;
                    celkovaCastka += x.Castka;
                }
                else
                    chyby++;
                x.Chyba = chyba;
            }
            if (chyby > 0)
            {
                if (SupervisorCore.ShowDialogMessage($"Existují chybné řádky{Environment.NewLine}Vynechat je a pokračovat?", "Chyby", AXDialogButtons.YesNo, AXDialogIcons.Question) == AXDialogResultEnum.No)
                    return null;
            }

            // 1. Vytvoření kořenového elementu
            XElement root = new XElement("Document");

            // 2. Hlavní blok CstmrCdtTrfInitn
            XElement cstmrCdtTrfInitn = new XElement("CstmrCdtTrfInitn");
            root.Add(cstmrCdtTrfInitn);

            // 3. GrpHdr (Group Header)
            XElement grpHdr = new XElement("GrpHdr");
            // The message id is the order number; the creation time uses the round-trip O format.
            grpHdr.Add(new XElement("MsgId", prikaz.Cislo.ToString()));
            grpHdr.Add(new XElement("CreDtTm", DateTime.Now.ToString("O", CultureInfo.InvariantCulture)));
            grpHdr.Add(new XElement("NbOfTxs", pocetTransakci.ToString()));
            // The control sum has two decimals and a dot, so 1234.5 becomes 1234.50.
            grpHdr.Add(new XElement("CtrlSum", celkovaCastka.ToString("f2", System.Globalization.CultureInfo.InvariantCulture)));

            XElement initgPty = new XElement("InitgPty");
            XElement pstlAdr = new XElement("PstlAdr");
            pstlAdr.Add(new XElement("StrtNm", "Vzorová"));
            pstlAdr.Add(new XElement("BldgNb", "100"));
            pstlAdr.Add(new XElement("PstCd", firmaMajitele.Sidlo?.PSC ?? ""));
            pstlAdr.Add(new XElement("TwnNm", firmaMajitele.Sidlo?.Obec ?? ""));
            pstlAdr.Add(new XElement("Ctry", firmaMajitele.Sidlo?.Zeme?.Kod ?? ""));
            initgPty.Add(
                new XElement("Nm", firmaMajitele.Nazev ?? ""),
                pstlAdr);

            grpHdr.Add(initgPty);
            cstmrCdtTrfInitn.Add(grpHdr);

            // 4. PmtInf (Payment Information)
            XElement pmtInf = new XElement("PmtInf",
                new XElement("PmtInfId", 1),
                new XElement("PmtMtd", "TRF"),
                new XElement("BtchBookg", true),
                new XElement("NbOfTxs", pocetTransakci.ToString()),
                new XElement("CtrlSum", celkovaCastka.ToString("f2", System.Globalization.CultureInfo.InvariantCulture)),
                new XElement("ReqdExctnDt", Datum.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture))
            );

            XElement dbtr = new XElement("Dbtr");
            // pstlAdr already belongs to InitgPty, so LINQ to XML adds a copy here and the same
            // address appears under both parties.
            dbtr.Add(
                new XElement("Nm", firmaMajitele.Nazev ?? ""),
                pstlAdr);

            // PmtInf, built above with id 1, batch booking and the execution date from Datum,
            // receives the debtor, its account and its bank in that order.
            pmtInf.Add(dbtr);

            // The debtor account is identified by IBAN, and its currency is the code of the
            // account's Mena.
            XElement id = new XElement("Id", new XElement("IBAN", this.BankovniUcet.IBAN));

            // 1. Definice účtu plátce (DbtrAcct) - tento blok musí být VŽDY vyplněn
            XElement dbtrAcct = new XElement("DbtrAcct",
                id,
                new XElement("Ccy", this.BankovniUcet.Mena.Kod));

            // 2. Definice banky plátce (DbtrAgt)
            XElement dbtrAgt = new XElement("DbtrAgt",
                new XElement("FinInstnId",
                    new XElement("BIC", this.BankovniUcet.BIC)));

            pmtInf.Add(
               dbtrAcct,
               dbtrAgt);

            // Only included rows with an IBAN and blank error text become transactions, matching
            // the count and sum above.
            foreach (var radek in prikaz.Radky.Where(x => x.Zahrnout && x.IBAN != null && string.IsNullOrWhiteSpace(x.Chyba)))
            {
                // With variable symbol 123, EndToEndId is /VS123 and the unstructured remittance
                // text is VS/123.
                var end2EndId = $"VS/{radek.VariabilniSymbol}";
                var vs = $"/VS{radek.VariabilniSymbol}";

                XElement cdtTrfTxInf = new XElement("CdtTrfTxInf");

                // 3a. PmtId (Payment Identification)
                XElement pmtId = new XElement("PmtId",
                    new XElement("InstrId", $"{markaFirmy} {prikaz.Cislo}-{radek.Oid}"),
                    new XElement("EndToEndId", vs));
                cdtTrfTxInf.Add(pmtId);

                // 3b. Amt (Amount)
                XAttribute attr = new XAttribute("Ccy", "EUR");
                // The currency is always EUR, which the validator requires of each row's saldo
                // item.
                XElement instdAmt = new XElement("InstdAmt", attr);
                instdAmt.Value = radek.Castka.ToString("f2", System.Globalization.CultureInfo.InvariantCulture);
                XElement amt = new XElement("Amt", instdAmt);
                cdtTrfTxInf.Add(amt);

                // 3c. Creditor (Veřejný název)
                XElement cdtr = new XElement("Cdtr",
                    new XElement("Nm", radek.PolozkaSalda?.NazevSubjektu ?? ""));
                cdtTrfTxInf.Add(cdtr);

                // 3d. CreditorAccount (IBAN)
                XElement cdtrAcct = new XElement("CdtrAcct",
                    new XElement("Id",
                    new XElement("IBAN", radek.IBAN.Trim())));
                cdtTrfTxInf.Add(cdtrAcct);

                // 3e. RemittanceInformation (VS)
                XElement rmtInf = new XElement("RmtInf",
                    new XElement("Ustrd", end2EndId));
                cdtTrfTxInf.Add(rmtInf);

                pmtInf.Add(cdtTrfTxInf);
            }

            cstmrCdtTrfInitn.Add(pmtInf);

            return root;
        }

        /// <summary>
        /// Provede otestování daného řádku příkazu k úhradě z hlediska dodržení validity formátu IBAN
        /// </summary>
        /// <param name="radek">Testovaný řádek</param>
        /// <param name="overBIC">Indikátor testování BIC</param>
        /// <param name="chyba">Popis chyby, pokud test selže</param>
        public bool OtestujRadekSEPA(RadekPrikazuKUhrade radek, bool overBIC, ref string chyba)
        {
            // Returns true when the collected error text is blank and hands that text back through
            // chyba.
            chyba = "";
            // The saldo item's currency must have code EUR; a row without a saldo item yields null
            // here and fails as non-EUR.
            if (radek.PolozkaSalda?.Mena.Kod != "EUR")
                chyba = "Není v meně EUR";
            else
            {
                if (string.IsNullOrWhiteSpace(radek.IBAN))
                    chyba = "Chybí IBAN";
                else
                {
                    var iban = radek.IBAN.Trim();
                    var znaky = iban.ToCharArray();
                    var delka = znaky.Length;
                    // The format error is set up front and cleared only when every check below
                    // passes; IBANs shorter than 15 characters keep it.
                    chyba = "Chybný formát IBAN";
                    if (delka >= 15)
                    {
                        var format_ok = true;
                        // Positions 0 and 1 must be uppercase letters, 2 and 3 digits, and the
                        // rest uppercase letters or digits, so an IBAN written in groups with
                        // spaces fails.
                        for (var i = 0; i < delka; i++)
                        {
                            var znak = znaky[i];
                            if (i <= 1)
                            {
                                if (!(char.IsLetter(znak) && char.IsUpper(znak)))
                                {
                                    format_ok = false;
                                    break;
                                }
                            }
                            if (i > 1 & i <= 3)
                            {
                                if (!(char.IsDigit(znak)))
                                {
                                    format_ok = false;
                                    break;
                                }
                            }
                            if (i > 3)
                            {
                                if (!(char.IsLetter(znak) && char.IsUpper(znak) || char.IsDigit(znak)))
                                {
                                    format_ok = false;
                                    break;
                                }
                            }
                        }

                        if (format_ok)
                        {
                            // For the listed country prefixes the length must match exactly, so SK
                            // needs 24 characters; a prefix not in the list is accepted at any
                            // length of 15 or more.
                            if ((iban.Substring(0, 2) == "SK" & delka != 24) ||
                            (iban.Substring(0, 2) == "CZ" & delka != 24) ||
                            (iban.Substring(0, 2) == "PL" & delka != 28) ||
                            (iban.Substring(0, 2) == "HU" & delka != 28) ||
                            (iban.Substring(0, 2) == "UA" & delka != 29) ||
                            (iban.Substring(0, 2) == "AT" & delka != 20) ||
                            (iban.Substring(0, 2) == "DE" & delka != 22) ||
                            (iban.Substring(0, 2) == "AD" & delka != 24) ||
                            (iban.Substring(0, 2) == "BE" & delka != 16) ||
                            (iban.Substring(0, 2) == "BG" & delka != 22) ||
                            (iban.Substring(0, 2) == "HR" & delka != 21) ||
                            (iban.Substring(0, 2) == "CY" & delka != 28) ||
                            (iban.Substring(0, 2) == "DK" & delka != 18) ||
                            (iban.Substring(0, 2) == "EE" & delka != 20) ||
                            (iban.Substring(0, 2) == "FI" & delka != 18) ||
                            (iban.Substring(0, 2) == "FR" & delka != 27) ||
                            (iban.Substring(0, 2) == "GI" & delka != 23) ||
                            (iban.Substring(0, 2) == "GR" & delka != 27) ||
                            (iban.Substring(0, 2) == "IS" & delka != 26) ||
                            (iban.Substring(0, 2) == "IE" & delka != 22) ||
                            (iban.Substring(0, 2) == "IT" & delka != 27) ||
                            (iban.Substring(0, 2) == "LV" & delka != 21) ||
                            (iban.Substring(0, 2) == "LI" & delka != 21) ||
                            (iban.Substring(0, 2) == "LT" & delka != 20) ||
                            (iban.Substring(0, 2) == "LU" & delka != 20) ||
                            (iban.Substring(0, 2) == "NL" & delka != 18) ||
                            (iban.Substring(0, 2) == "NO" & delka != 15) ||
                            (iban.Substring(0, 2) == "PT" & delka != 25) ||
                            (iban.Substring(0, 2) == "RO" & delka != 24) ||
                            (iban.Substring(0, 2) == "SI" & delka != 19) ||
                            (iban.Substring(0, 2) == "ES" & delka != 24) ||
                            (iban.Substring(0, 2) == "SE" & delka != 24) ||
                            (iban.Substring(0, 2) == "CH" & delka != 21) ||
                            (iban.Substring(0, 2) == "GB" & delka != 22))
                                chyba = "Chybná délka IBAN";
                            else
                                chyba = "";
                        }
                    }
                }
            }
            // With overBIC set, a blank BIC appends " Chybí BIC", so a row with a valid IBAN still
            // fails.
            if (overBIC)
            {
                if (string.IsNullOrWhiteSpace(radek.BIC))
                    chyba = chyba + " Chybí BIC";
            }
            return string.IsNullOrWhiteSpace(chyba);
        }

        /// <summary>
        /// Provede otestování daného řádku příkazu k úhradě z hlediska dodržení validity formátu IBAN
        /// </summary>
        /// <param name="radek">Testovaný řádek</param>
        /// <param name="chyba">Popis chyby, pokud test selže</param>
        public bool OtestujRadekMC(RadekPrikazuKUhrade radek, ref string chyba)
        {
            // Uses the same IBAN checks as OtestujRadekSEPA, without the currency and BIC tests
            // and with a length table for only seven countries.
            chyba = "";
            if (string.IsNullOrWhiteSpace(radek.IBAN))
                chyba = "Chybí IBAN";
            else
            {
                var iban = radek.IBAN.Trim();
                var znaky = iban.ToCharArray();
                var delka = znaky.Length;
                chyba = "Chybný formát IBAN";
                if (delka >= 15)
                {
                    var format_ok = true;
                    for (var i = 0; i < delka; i++)
                    {
                        var znak = znaky[i];
                        if (i <= 1)
                        {
                            if (!(char.IsLetter(znak) && char.IsUpper(znak)))
                            {
                                format_ok = false;
                                break;
                            }
                        }
                        else
                        {
                            // Positions 2 and 3 accept only digits; later positions also accept
                            // uppercase letters.
                            if (!(char.IsDigit(znak) || i > 3 && char.IsLetter(znak) && char.IsUpper(znak)))
                            {
                                format_ok = false;
                                break;
                            }
                        }
                    }
                    if (format_ok)
                    {
                        if ((iban.Substring(0, 2) == "SK" & delka != 24) ||
                        (iban.Substring(0, 2) == "CZ" & delka != 24) ||
                        (iban.Substring(0, 2) == "PL" & delka != 28) ||
                        (iban.Substring(0, 2) == "HU" & delka != 28) ||
                        (iban.Substring(0, 2) == "UA" & delka != 29) ||
                        (iban.Substring(0, 2) == "AT" & delka != 20) ||
                        (iban.Substring(0, 2) == "DE" & delka != 22))
                            chyba = "Chybná délka IBAN";
                        else
                            chyba = "";
                    }
                }
            }
            return string.IsNullOrWhiteSpace(chyba);
        }

        /// <summary>
        /// Returns true when the trimmed BIC has 8 to 11 characters, and only then puts it, padded
        /// with X to 11, into bic11; otherwise bic11 keeps its incoming value. Callers make sure
        /// the row's BIC is set, since it is trimmed directly.
        /// </summary>
        public bool KontrolaRadekBic(RadekPrikazuKUhrade radek, ref string bic11)
        {
            var chyba = false;
            var bic = radek.BIC.Trim();
            var bic_znaky = bic.ToCharArray();
            var delka = bic_znaky.Length;
            if (delka >= 8 && delka <= 11)
            {
                chyba = true;
                bic11 = bic;
                // An 8-character ABCDEFGH needs three X and becomes ABCDEFGHXXX; an 11-character
                // BIC is copied unchanged.
                var doplneni = 11 - delka;
                if (doplneni > 0)
                {
                    for (var i = 0; i < doplneni; i++)
                    {
                        bic11 += "X";
                    }
                }
            }
            return chyba;
        }

        /// <summary>
        /// Adds a row for each saldo item whose Oid is in the given keys, unless a row already
        /// points to that item through its PohybSaldokonta. The query returns each matching item
        /// once, so repeated keys add no extra rows.
        /// </summary>
        public void NactiPolozkySalda(IEnumerable<int> KlicePolozekKNacteni, ref string chyby)
        {
            foreach (var polozka in Session.Query<PolozkaSaldokonta>().Where(x => KlicePolozekKNacteni.Contains(x.Oid)))
            {
                if (!Radky.Any(x => x.PohybSaldokonta?.PolozkaSalda?.Oid == polozka.Oid))
                {
                    var radek = new RadekPrikazuKUhrade(Session);
                    Radky.Add(radek);
                    radek.PolozkaSalda = polozka;
                }
            }
        }

        /// <summary>
        /// Runs the base recalculation first, then sets CastkaBezDPH to the sum of all row amounts,
        /// included or not, which is 0 with no rows.
        /// </summary>
        public override void PrepoctiDoklad()
        {
            base.PrepoctiDoklad();

            CastkaBezDPH = Radky.Sum(x => x.Castka);
        }

        /// <summary>
        /// Cuts value to at most length characters, so "ABCDEF" with 3 gives "ABC"; shorter strings
        /// come back unchanged. Value must not be null.
        /// </summary>
        public static string Truncate(string value, int length)
        {
            if (value.Length > length)
                return value.Substring(0, length);
            return value;
        }

        #endregion

    }


}
