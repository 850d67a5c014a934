/*
 * Represents a received advance document that extends Doklad with bank details, payment symbols,
 * VAT rows and ledger posting. VAT rows are filled one at a time by PrepoctiRadekDPH. PrepoctiDPH
 * or PrepoctiSouctyDPH then sum the rows that have no DokladZaloha into CastkaBezDPH and
 * CastkaDPH. ZuctujDoklad rebuilds the ledger entries: it deletes the old ones, lets
 * ZuctujRadkyFaktury add a Dal entry on an account whose code ends in 343 plus one MD entry per
 * VAT deduction account, and then calls PrepoctiModryUcetniZapis. The amount already deducted and
 * the amount still to deduct come from persistent aliases over OdpocetZalohy objects that point
 * back to this document.
 */
using Torravio.Framework;
using DevExpress.Drawing;
using DevExpress.Xpo;
using DevExpress.XtraPrinting.Drawing;
using QRCoder;
using System;
using System.IO;
using System.Linq;


namespace Alvilia.Aplikace
{

    [DataInfo("Záloha došlá")]
    [Zkratka("ZD")]
    public class ZalohaDosla : Doklad
    {
        public ZalohaDosla(Session session) : base(session)
        {

        }

        public ZalohaDosla(AXSpace dataSpace) : base(dataSpace)
        {

        }

        /// <summary>
        /// Lists member names in a fixed order for the base class's copying. PolozkaSalda, marked
        /// NeKopirovat, is not among them, and neither are the symbols other than VariabilniSymbol.
        /// </summary>
        public override string[] DejPoradiKopirovanychClenu()
        {
            return new string[] {
            "Subjekt"
            , "BankovniUcet"
            , "Mena"
            , "MistoPlneni"
            , "CastkaBezDPH"
            , "CastkaDPH"
            , "CastkaZaokrouhleni"
            , "VariabilniSymbol"
            , "EvidencniCisloDD"
            , "Schvaleno"
            , "RadkyDPH"
            };
        }

        [AXBindable("Účet pohledávky")]
        public Ucet UcetPohledavky
        {
            get { return GetMemberValue(ref _UcetPohledavky); }
            set { SetMemberValue(value, ref _UcetPohledavky); }
        }
        private Ucet _UcetPohledavky;

        [AXBindable("ZpusobPorizeni")]
        public ZpusobPorizeniFDEnum ZpusobPorizeni
        {
            get { return GetMemberValue(ref _ZpusobPorizeni); }
            set { SetMemberValue(value, ref _ZpusobPorizeni); }
        }
        private ZpusobPorizeniFDEnum _ZpusobPorizeni;


        /// <summary>
        /// These backing fields serve the properties declared further down and are read and written
        /// only through GetMemberValue and SetMemberValue.
        /// </summary>
        private bool _PomerDPH;
        private DateTime _DatumVystaveni;
        private DateTime _DatumSplatnosti;
        private string _KonstantniSymbol;
        private string _SpecifickySymbol;
        private string _VariabilniSymbol;
        /// <summary>
        /// Bankovní účet
        /// </summary>
        [AXBindable("Bankovní účet")]
        [PevnaVazba]
        public BankovniUcet BankovniUcet
        {
            get { return GetMemberValue(ref _BankovniUcet); }
            set { SetMemberValue(value, ref _BankovniUcet); }
        }
        private BankovniUcet _BankovniUcet;

        /// <summary>
        /// Číslo bankovního účtu
        /// </summary>
        [AXBindable("Číslo BÚ")]
        public string CisloBU
        {
            get { return GetMemberValue(ref _CisloBU); }
            set { SetMemberValue(value, ref _CisloBU); }
        }
        private string _CisloBU;

        /// <summary>
        /// Příslušná pohledávka (přes položku salda).
        /// </summary>
        [AXBindable("Položka salda")]
        [NeKopirovat]
        public PolozkaSaldokonta PolozkaSalda
        {
            get { return GetMemberValue(ref _PolozkaSalda); }
            set { SetMemberValue(value, ref _PolozkaSalda); }
        }
        private PolozkaSaldokonta _PolozkaSalda;

        /// <summary>
        /// QR kód k hlavičce dokladu
        /// </summary>
        [AXBindable("QR kód")]
        [NonPersistent]
        public string QRkod
        {
            // Always produces the SPD format whatever the currency, unlike QRKodObrazek. It takes
            // the symbols from PolozkaSalda rather than from this document's own VS, KS and SS,
            // and passes null for each when no saldo item is linked.
            get { return SpolecneFunkce.DejSpdQrKodPlatby(BankovniUcet, Castka, Mena, PolozkaSalda?.VariabilniSymbol, PolozkaSalda?.KonstantniSymbol, PolozkaSalda?.SpecifickySymbol); }
        }

        /// <summary>
        /// QR kód k hlavičce dokladu
        /// </summary>
        [AXBindable("QR kód obrázek")]
        public ImageSource QRKodObrazek
        {
            get
            {
                string QRkodData;
                // Picks the payment format. CZK gives SPD; otherwise a registered seat in country
                // SK gives PAY by square; anything else, including a missing currency, gives EPC.
                // For example, a EUR document for an SK subject yields PAY by square, and the same
                // document for a German subject yields EPC. Both of the last two pass the licence
                // owner's firm name.
                if (Mena?.ISOKod == "CZK")
                {
                    QRkodData = SpolecneFunkce.DejSpdQrKodPlatby(BankovniUcet, Castka, Mena, PolozkaSalda?.VariabilniSymbol, PolozkaSalda?.KonstantniSymbol, PolozkaSalda?.SpecifickySymbol);
                }
                else if (SubjektSidlo?.Zeme?.Kod == "SK")
                {
                    QRkodData = SpolecneFunkce.DejPayBySquareKodPlatby(BankovniUcet, SupervisorKlasikCore.FirmaMajiteleLicence.Nazev, "", Castka, Mena, PolozkaSalda?.VariabilniSymbol);
                }
                else
                {
                    QRkodData = SpolecneFunkce.DejEpcQrKodPlatby(BankovniUcet, SupervisorKlasikCore.FirmaMajiteleLicence.Nazev, "", Castka, Mena, PolozkaSalda?.VariabilniSymbol);
                }

                // The image is regenerated on every read. The generator, the QR data and the PNG
                // encoder are disposed by the using blocks once the bytes are wrapped in an
                // ImageSource.
                using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
                {
                    // ECC level M lets the symbol be read with roughly 15% of its modules damaged,
                    // at the cost of a denser pattern.
                    using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(QRkodData, QRCodeGenerator.ECCLevel.M))
                    {
                        using (PngByteQRCode qrCode = new PngByteQRCode(qrCodeData))
                        {
                            // 20 is the pixel size of each QR module, so the PNG grows with the
                            // amount of data encoded.
                            byte[] qrBitmapByteArray = qrCode.GetGraphic(20);
                            ImageSource qrBitmapImageSource = new ImageSource(DXImage.FromStream(new MemoryStream(qrBitmapByteArray)));
                            return qrBitmapImageSource;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Zadaná částka faktury předpisem.
        /// </summary>
        [AXBindable("Částka předpis", "n2")]
        public decimal CastkaPredpis
        {
            get { return GetMemberValue(ref _CastkaPredpis); }
            set { SetMemberValue(value, ref _CastkaPredpis); }
        }
        private decimal _CastkaPredpis;

        /// <summary>
        /// Variabilní symbol faktury.
        /// </summary>
        [AXBindable("VS")]
        public string VariabilniSymbol
        {
            get { return GetMemberValue(ref _VariabilniSymbol); }
            set { SetMemberValue(value, ref _VariabilniSymbol); }
        }

        /// <summary>
        /// Specifický symbol faktury.
        /// </summary>
        [AXBindable("SS")]
        public string SpecifickySymbol
        {
            get { return GetMemberValue(ref _SpecifickySymbol); }
            set { SetMemberValue(value, ref _SpecifickySymbol); }
        }

        /// <summary>
        /// Konstantní symbol faktury.
        /// </summary>
        [AXBindable("KS")]
        public string KonstantniSymbol
        {
            get { return GetMemberValue(ref _KonstantniSymbol); }
            set { SetMemberValue(value, ref _KonstantniSymbol); }
        }

        /// <summary>
        /// Datum vystavení standardní faktury.
        /// </summary>
        [AXBindable("Datum vystavení")]
        public DateTime DatumVystaveni
        {
            get { return GetMemberValue(ref _DatumVystaveni); }
            set { SetMemberValue(value, ref _DatumVystaveni); }
        }

        /// <summary>
        /// Datum splatnosti standardní faktury.
        /// </summary>
        [AXBindable("Datum splatnosti")]
        public DateTime DatumSplatnosti
        {
            get { return GetMemberValue(ref _DatumSplatnosti); }
            set { SetMemberValue(value, ref _DatumSplatnosti); }
        }

        /// <summary>
        /// Určuje, jestli se bude použivat poměrná část DPH.
        /// </summary>
        [AXBindable("Poměrná část DPH")]
        public bool PomerDPH
        {
            get { return GetMemberValue(ref _PomerDPH); }
            set { SetMemberValue(value, ref _PomerDPH); }
        }

        /// <summary>
        /// Částka, která již byla odečtena v faktuře.
        /// </summary>
        [AXBindable("Již odečteno")]
        [PersistentAlias("IsNull([<OdpocetZalohy>][ZalohovaFaktura.Oid = ^.Oid].sum(Castka),0)")]
        public decimal JizOdecteno
        {
            get
            {
                // Evaluates the alias above: it sums Castka of every OdpocetZalohy whose
                // ZalohovaFaktura is this document, and IsNull turns the no-deduction case into 0.
                // With deductions of 3000 and 2000 the result is 5000.
                return AXEvaluateAlias<decimal>(nameof(JizOdecteno));
            }

        }

        /// <summary>
        /// Zbývá k dalšímu odečtení.
        /// </summary>
        [AXBindable("Zbývá odečíst")]
        [PersistentAlias("Castka-JizOdecteno")]
        public decimal ZbyvaOdecist
        {
            get
            {
                // Castka minus JizOdecteno, e.g. 10000 − 5000 = 5000. The result is negative when
                // the deductions exceed Castka.
                return AXEvaluateAlias<decimal>(nameof(ZbyvaOdecist));
            }

        }

        /// <summary>
        /// Přepočet DPH
        /// </summary>
        public void PrepoctiDPH()
        {
            // For a tax document the header totals come from VAT rows without a DokladZaloha, with
            // VAT taken per row as deductions minus obligations. A non-tax document takes
            // CastkaPredpis as the base, so 5000 gives CastkaBezDPH 5000 and CastkaDPH 0.
            if (JeDanovyDoklad)
            {
                // Celková částka bez DPH celého dokladu
                CastkaBezDPH = RadkyDPH.Where(x => x.DokladZaloha == null).Sum(x => x.ZakladCM);
                // Celková DPH celého dokladu
                CastkaDPH = RadkyDPH.Where(x => x.DokladZaloha == null).Sum(x => x.DanOdpocetCM - x.DanPovinnostCM);
            }
            else
            {
                CastkaBezDPH = CastkaPredpis;
                CastkaDPH = 0;
            }
            // Zaokrouhlení se neděla
            CastkaZaokrouhleni = 0;
        }
        /// <summary>
        /// Spocitani radku DPH
        /// </summary>
        /// <param name="radekDPH"></param>
        public void PrepoctiRadekDPH(RadekDPH radekDPH)
        {
            // With VAT-inclusive prices the tax is extracted from CelkemCM as CelkemCM × Sazba /
            // (100 + Sazba), rounded to 2 places, and the base is the remainder. A group that is
            // both obligation and deduction runs both blocks, and the second sets ZakladCM again.
            if (JsouCenySDPH)
            {
                if (radekDPH.SkupinaDPH.JePovinnost)
                {
                    radekDPH.DanPovinnostCM = (AXMath.Round(radekDPH.CelkemCM * Convert.ToDecimal(radekDPH.SkupinaDPH.Sazba / (100 + radekDPH.SkupinaDPH.Sazba)), 2));
                    radekDPH.ZakladCM = (radekDPH.CelkemCM - radekDPH.DanPovinnostCM);
                }
                if (radekDPH.SkupinaDPH.JeOdpocet)
                {
                    radekDPH.DanOdpocetCM = (AXMath.Round(radekDPH.CelkemCM * Convert.ToDecimal(radekDPH.SkupinaDPH.Sazba / (100 + radekDPH.SkupinaDPH.Sazba)), 2));
                    radekDPH.ZakladCM = (radekDPH.CelkemCM - radekDPH.DanOdpocetCM);
                }
            }
            else
            {
                // Otherwise the tax is added on top of ZakladCM. A base of 1000 at rate 21 in a
                // deduction-only group gives DanOdpocetCM 210 and, with DanPovinnostCM at 0,
                // CelkemCM 1210.
                if (radekDPH.SkupinaDPH.JePovinnost)
                {
                    radekDPH.DanPovinnostCM = (AXMath.Round(radekDPH.ZakladCM * (Convert.ToDecimal(radekDPH.SkupinaDPH.Sazba) / 100), 2));
                }
                radekDPH.CelkemCM = (radekDPH.ZakladCM + radekDPH.DanPovinnostCM);
                if (radekDPH.SkupinaDPH.JeOdpocet)
                {
                    radekDPH.DanOdpocetCM = (AXMath.Round(radekDPH.ZakladCM * (Convert.ToDecimal(radekDPH.SkupinaDPH.Sazba) / 100), 2));
                }
                radekDPH.CelkemCM = (radekDPH.ZakladCM + radekDPH.DanOdpocetCM - radekDPH.DanPovinnostCM);
            }
            // Runs after all document-currency fields are set, so the national-currency
            // recalculation works on the final values.
            radekDPH.prepoctiNaNarodniMenu();
        }
        public void PrepoctiKurzyRadekDPH(RadekDPH radekDPH)
        {
            // Rows linked to a DokladZaloha are not recalculated here; only this document's own
            // rows follow a rate change.
            if(radekDPH.DokladZaloha == null)
                radekDPH.prepoctiNaNarodniMenu();
        }

        /// <summary>
        /// Gives the same totals as the tax-document branch of PrepoctiDPH, but applies them
        /// without checking JeDanovyDoklad.
        /// </summary>
        public void PrepoctiSouctyDPH()
        {
            // Celková částka bez DPH celého dokladu
            CastkaBezDPH = RadkyDPH.Where(x => x.DokladZaloha == null).Sum(x => x.ZakladCM);
            // Celková DPH celého dokladu
            CastkaDPH = RadkyDPH.Where(x => x.DokladZaloha == null).Sum(x => x.DanOdpocetCM - x.DanPovinnostCM);
            // Zaokrouhlení se neděla
            CastkaZaokrouhleni = 0;
        }


        /// <summary>
        /// Vytvori radky daní podle nastavene sablony RadekDPHSablona
        /// </summary>
        public void DoplnSablonuRadkuDPH()
        {
            // Odstranění prázdných řádků DPH
            foreach (var rr in RadkyDPH.Where(x => x.ZakladCM == 0 && x.CelkemCM == 0).ToList()) rr.Delete();


            // Each VAT group offered for purchases gets one row, in Poradi order, if it has none
            // yet, so the empty rows removed above are recreated this way. The ToList above lets
            // rows be deleted without changing the collection being enumerated.
            foreach (var skups in new XPQuery<SkupinaDPH>(Session).Where(x => x.NabizetProNakup).OrderBy(x => x.Poradi))
            {
                // A zero MistoPlneni on either side matches anything. A document with 1 accepts
                // groups with 0 or 1 but skips a group with 2.
                if (skups.MistoPlneni == 0 || MistoPlneni == 0 || skups.MistoPlneni == MistoPlneni)
                {
                    var r = RadkyDPH.Where(x => x.SkupinaDPH == skups).FirstOrDefault();
                    if (r == null)
                    {
                        // New rows are added to the collection before SkupinaDPH is set and are
                        // flagged Fake. An existing row for the group is reused, so repeated calls
                        // do not duplicate rows.
                        r = new RadekDPH(Session);
                        RadkyDPH.Add(r);
                        r.SkupinaDPH = skups;
                        r.Fake = true;
                    }
                }
            }
        }


        /// <summary>
        /// Na základě dokladu zaúčtuje doklad dle předdefinovaných účtů.
        /// </summary>
        /// <param name="chyby"></param>
        /// <returns></returns>
        public override bool ZuctujDoklad(ref string chyby)
        {
            // PotlacitDoplneniUcetnichZapisu is held true while the entries are rebuilt and is
            // restored to its prior value before returning.
            var ModryPotlacitDoplneniUcetnichZapisu = PotlacitDoplneniUcetnichZapisu;
            PotlacitDoplneniUcetnichZapisu = true;

            chyby = "";
            bool ok = true;

            // Existing entries are deleted first, so posting again replaces the entries instead of
            // adding to them.
            Session.Delete(UcetniZapisy);


            // Once ok is false, && skips ZuctujRadkyFaktury; chyby collects that method's
            // messages.
            ok = ok && ZuctujRadkyFaktury(ref chyby);

            // Runs even when posting failed, after all entries from ZuctujRadkyFaktury are in
            // place. JeZuctovan below reflects only ZuctujRadkyFaktury's result.
            PrepoctiModryUcetniZapis();


            JeZuctovan = ok;

            PotlacitDoplneniUcetnichZapisu = ModryPotlacitDoplneniUcetnichZapisu;

            return ok;
        }

        public bool ZuctujRadkyFaktury(ref string chyby)
        {
            bool ok = true;
            // Kontroly aby nedochazelo k selhani algoritmu.
            // Není daňový doklad tak není co účtovat
            if (JeDanovyDoklad == false)
            {
                // Each failed precondition appends a message to chyby and returns false before any
                // entry is created. The preconditions are: a tax document, a set DUZP, a monthly
                // period, and an existing account.
                chyby += $"Není daňový doklad";
                return false;
            }

            DateTime ucetniDatum = DUZP;
            if (ucetniDatum == DateTime.MinValue)
            {
                chyby += $"Nenalezen datum platby zálohy";
                return false;
            }

            // Picks the first monthly-turnover period whose date range contains DUZP, comparing
            // dates only.
            UcetniMesic ucetniMesic = new XPQuery<UcetniMesic>(Session)
                .Where(x => x.DatumOd.Date <= ucetniDatum.Date && x.DatumDo.Date >= ucetniDatum.Date && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat)
                .FirstOrDefault();

            if (ucetniMesic == null)
            {
                chyby += $"Nenalezeno účetní období pro datum {ucetniDatum}";
                return false;
            }

            var cenovaMena = Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

            // The account code always ends in 343. Its first three digits come from
            // UcetPohledavky.Kod when that is set, so a Kod of 314100 gives 314343; otherwise the
            // fixed default is used.
            string kodUctuDPHPoskytnuteZalohy = "314343";
            if (!string.IsNullOrWhiteSpace(UcetPohledavky?.Kod))
            {
                kodUctuDPHPoskytnuteZalohy = $"{UcetPohledavky.Kod.Substring(0, 3)}343";
            }
            Ucet ucetDPHPoskytnuteZalohy = new XPQuery<Ucet>(Session)
                .Where(x => x.Kod == kodUctuDPHPoskytnuteZalohy).FirstOrDefault();

            if (ucetDPHPoskytnuteZalohy == null)
            {
                chyby += $"Nenalezen účet {kodUctuDPHPoskytnuteZalohy} pro zúčtování DPH poskytnuté zálohy";
                return false;
            }

            // The header entry sits at Zapis 0, Radek 0 on the Dal side. No amount is set here;
            // ZuctujDoklad calls PrepoctiModryUcetniZapis right after this method.
            var ZapisModry = new UcetniZapis(DatovyProstor);

            // Záloha došlá - účet DPH poskytnuté zálohy
            ZapisModry.Datum = ucetniDatum;
            ZapisModry.UcetniMesic = ucetniMesic;
            ZapisModry.Zapis = 0;
            ZapisModry.Radek = 0;
            ZapisModry.Ucet = ucetDPHPoskytnuteZalohy;
            if (ucetDPHPoskytnuteZalohy.JeSaldokontni)
            {
                // For a saldo account the entry is tied to a saldo item keyed J + account code + -
                // + Cislo, e.g. J314343-12 for Cislo 12. The item is reused if it exists and
                // created otherwise.
                var kodPolozky = $"J{kodUctuDPHPoskytnuteZalohy}-{Cislo}";
                var polozkaSalda = new XPQuery<PolozkaSaldokonta>(Session).Where(x => x.Druh == DruhPolozkySaldaEnum.Jiné_saldokonto
                                                                        && x.Ucet == ucetDPHPoskytnuteZalohy
                                                                        && x.Polozka == kodPolozky
                                                                        ).FirstOrDefault();
                if (polozkaSalda == null)
                {
                    polozkaSalda = new(Session);
                    polozkaSalda.Druh = DruhPolozkySaldaEnum.Jiné_saldokonto;
                    polozkaSalda.Polozka = kodPolozky;
                    polozkaSalda.Ucet = ucetDPHPoskytnuteZalohy;
                }
                ZapisModry.PolozkaSalda = polozkaSalda;
            }

            ZapisModry.Strana = StranaObratuUctuEnum.Dal;
            ZapisModry.Mena = this.Mena;
            ZapisModry.KurzMeny = this.KurzMeny;
            UcetniZapisy.Add(ZapisModry);



            // DPH

            foreach (RadekDPH rDPH in RadkyDPH.Where(x => x.DanOdpocetKC != 0))
            {
                var ucetBily = rDPH.SkupinaDPH?.UcetOdpocet;
                if (ucetBily == null)
                {
                    // A group without a deduction account records an error, but the remaining rows
                    // are still posted; the method then returns false.
                    chyby += "Chybí účet DPH";
                    ok = false;
                    continue;
                }

                var stranaBila = StranaObratuUctuEnum.MD;

                var KBili = UcetniZapisy.Where(x => x.Zapis == ZapisModry.Zapis
                                                && x.Ucet == ucetBily
                                                && x.Strana == stranaBila
                                                ).FirstOrDefault();
                if (KBili == null)
                {
                    KBili = new UcetniZapis(Session);
                    KBili.Zapis = ZapisModry.Zapis;
                    // Vybereme maximální číslo řádku a o 1 zvětšíme
                    int r = UcetniZapisy.Where(x => x.Zapis == ZapisModry.Zapis).Max(x => x.Radek);
                    KBili.Radek = r + 1;

                    KBili.Datum = ucetniDatum;
                    KBili.UcetniMesic = ucetniMesic;
                    KBili.Ucet = ucetBily;
                    KBili.Strana = stranaBila;
                    UcetniZapisy.Add(KBili);
                }
                // Currency and rate are set on every pass. CastkaKC and Castka accumulate each
                // row's deduction in national and document currency.
                KBili.Mena = this.Mena;
                KBili.KurzMeny = KurzMeny;
                KBili.CastkaKC += rDPH.DanOdpocetKC;
                KBili.Castka += rDPH.DanOdpocetCM;
            }
            return ok;
        }



        public override void NastavUcetniDoklad()
        {
            // A document is an accounting document exactly when it is a tax document. For one,
            // DUUP takes DUZP and JeZuctovan is true only when ledger entries exist; for a non-tax
            // document JeZuctovan is left unchanged.
            if (JeDanovyDoklad)
            {
                JeUcetniDoklad = true;
            }
            else
            {
                JeUcetniDoklad = false;
            }

            if (JeUcetniDoklad)
            {
                DUUP = DUZP;
                if (UcetniZapisy.Count == 0)
                {
                    JeZuctovan = false;
                    return;
                }
                JeZuctovan = true;
            }
        }
    }
    
}
