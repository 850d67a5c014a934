/*
 * Models an issued advance invoice as a persistent document derived from Doklad. It fills its rows
 * either from received orders or as a negated copy of another advance invoice. It then
 * recalculates the VAT summary rows and the rounding amount, builds the EET sales figures and the
 * accounting entries, and renders a payment QR code. The loading methods end with PrepoctiDoklad,
 * which runs the base recalculation and then PrepoctiDPH, so RadkyDPH holds fresh base and tax
 * amounts before PrepoctiEET or the posting methods read them. ZuctujDoklad deletes the earlier
 * entries and picks one of two posting variants by the NeprimaKotace setting. Payment symbols and
 * the refund bank account are read and written through PolozkaSalda.
 */
using Torravio.Framework;
using DevExpress.Drawing;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.Xpo;
using Alvilia.Komunikace;
using QRCoder;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Záloha vystavená")]
    [Zkratka("ZV")]
    public class ZalohaVystavena : Doklad
    {
        public ZalohaVystavena(Session session) : base(session) { }

        public ZalohaVystavena(AXSpace dataSpace) : base(dataSpace) { }
        /// <summary>
        /// Returns the objects used for keyword search; in detailed mode it adds the order note
        /// (converted from HTML to plain text), the order description, and each row's text, product
        /// and note. Union drops duplicates, so a value shared by several rows appears once.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            if (detailni)
            {
                // Radky is read once into a local so the three row projections below enumerate the
                // same collection.
                var rady = Radky;
                return
                    base.DejObjektyKlicovychSlov(detailni).Union(new object[] { Objednavka?.Poznamka.ConvertHTMLString2PlainString() })
                     .Union(new object[] { this.Objednavka?.Popis })
                     .Union(rady.Select(x => x.Text))
                     .Union(rady.Select(x => x.Produkt))
                     .Union(rady.Select(x => x.Poznamka)).ToList();
            }
            return
                base.DejObjektyKlicovychSlov(detailni);
        }

        /// <summary>
        /// Backing field for Objednavka; the value is read and written through GetMemberValue and
        /// SetMemberValue, like the other persistent references here.
        /// </summary>
        ObjednavkaDosla _Objednavka;
        /// <summary>
        /// Eviduje odkaz na objednavku ktera zadani této ZV zpusobila  
        /// </summary>
        [AXBindable("Objednávka")]
        [NeKopirovat]
        [Association("OD-ZV")]
        public ObjednavkaDosla Objednavka
        {
            get { return GetMemberValue(nameof(Objednavka), ref _Objednavka); }
            set { SetMemberValue(nameof(Objednavka), value, ref _Objednavka); }
        }

        PolozkaSaldokonta _PolozkaSalda;
        [AXBindable("Položka salda")]
        [NeKopirovat]
        public PolozkaSaldokonta PolozkaSalda
        {
            get { return GetMemberValue(nameof(PolozkaSalda), ref _PolozkaSalda); }
            set { SetMemberValue(nameof(PolozkaSalda), value, ref _PolozkaSalda); }
        }

        /// <summary>
        /// Alias of the saldo item's variable symbol, so the symbol is stored on PolozkaSalda and
        /// not on this document.
        /// </summary>
        [AXBindable("Variabilní symbol")]
        [PersistentAlias("PolozkaSalda.VariabilniSymbol")]
        public string VariabilniSymbol
        {
            // Interpolation turns a missing saldo item or symbol into an empty string instead of
            // null.
            get { return $"{PolozkaSalda?.VariabilniSymbol}"; }
            set
            {
                // A null value or a missing saldo item leaves the symbol unchanged; the setter
                // never creates a saldo item.
                if (value != null)
                    if (PolozkaSalda != null)
                        PolozkaSalda.VariabilniSymbol = value;
            }

        }
        BankovniUcet _BankovniUcet;
        [AXBindable("Bankovní účet")]
        public BankovniUcet BankovniUcet
        {
            get { return GetMemberValue(nameof(BankovniUcet), ref _BankovniUcet); }
            set { SetMemberValue(nameof(BankovniUcet), value, ref _BankovniUcet); }
        }

        /// <summary>
        /// Refund account as "number/bank code", mapped onto the bank account of the saldo item.
        /// </summary>
        [AXBindable("Číslo BÚ vratky")]
        [NonPersistent]
        public string BUvratkyCislo
        {
            // With no saldo item or no account this yields "/", because both null parts
            // interpolate to empty strings.
            get { return $"{PolozkaSalda?.BankovniUcet?.Cislo}/{PolozkaSalda?.BankovniUcet?.KodBanky}"; }
            set
            {
                if (value != null)
                    if (PolozkaSalda != null)
                    {
                        // The account is created on first write, so any of the three refund
                        // setters can be the first one called.
                        if (PolozkaSalda.BankovniUcet==null)
                            PolozkaSalda.BankovniUcet = new BankovniUcet(this.Session);
                        // Splits on '/': "123456789/0100" sets number "123456789" and bank code
                        // "0100"; a value without '/' sets only the number and keeps the old bank
                        // code.
                        var cislo = value.Split('/');
                        PolozkaSalda.BankovniUcet.Cislo = cislo[0];
                        if (cislo.Length > 1)
                            PolozkaSalda.BankovniUcet.KodBanky = cislo[1];
                    }
            }
        }

        /// <summary>
        /// IBAN of the refund account on the saldo item; writing it creates the account if it is
        /// missing, as the number setter does.
        /// </summary>
        [AXBindable("IBAN BÚ vratky")]
        [NonPersistent]
        public string BUvratkyIBAN
        {
            get { return $"{PolozkaSalda?.BankovniUcet?.IBAN}"; }
            set
            {
                if (value != null)
                    if (PolozkaSalda != null)
                    {
                        if (PolozkaSalda.BankovniUcet == null)
                            PolozkaSalda.BankovniUcet = new BankovniUcet(this.Session);
                        PolozkaSalda.BankovniUcet.IBAN = value;
                    }
            }
        }

        /// <summary>
        /// BIC of the refund account on the saldo item, handled the same way as the IBAN.
        /// </summary>
        [AXBindable("BIC BÚ vratky")]
        [NonPersistent]
        public string BUvratkyBIC
        {
            get { return $"{PolozkaSalda?.BankovniUcet?.BIC}"; }
            set
            {
                if (value != null)
                    if (PolozkaSalda != null)
                    {
                        if (PolozkaSalda.BankovniUcet == null)
                            PolozkaSalda.BankovniUcet = new BankovniUcet(this.Session);
                        PolozkaSalda.BankovniUcet.BIC = value;
                    }
            }
        }

        Ucet _UcetZavazku;
        [AXBindable("Účet závazku")]
        public Ucet UcetZavazku
        {
            get { return GetMemberValue(nameof(UcetZavazku), ref _UcetZavazku); }
            set { SetMemberValue(nameof(UcetZavazku), value, ref _UcetZavazku); }
        }

        DateTime? _DatumUhrady;
        [AXBindable("Datum úhrady")]
        public DateTime? DatumUhrady
        {
            get { return GetMemberValue(nameof(DatumUhrady), ref _DatumUhrady); }
            set { SetMemberValue(nameof(DatumUhrady), value, ref _DatumUhrady); }
        }

        /// <summary>
        /// Payment string in the SPD format, built from the document's own bank account and amount
        /// and the three symbols of the saldo item, whatever the currency.
        /// </summary>
        [AXBindable("QR kód")]
        [NonPersistent]
        public string QRkod
        {
            get
            {
                return SpolecneFunkce.DejSpdQrKodPlatby(this.BankovniUcet, this.Castka, this.Mena, this.PolozkaSalda?.VariabilniSymbol, this.PolozkaSalda?.KonstantniSymbol, this.PolozkaSalda?.SpecifickySymbol);
            }
        }

        /// <summary>
        /// Renders a PNG QR image of the payment string; the format depends on the currency and on
        /// the seat country of the subject.
        /// </summary>
        [AXBindable("QR kód obrázek")]
        public ImageSource QRKodObrazek
        {
            get
            {
                    string qrcode;
                    // CZK gives SPD. Otherwise a subject seated in "SK" gives a PayBySquare
                    // string, and any other case gives an EPC string; both use the licence owner
                    // firm's name as the payee.
                    if (Mena?.ISOKod == "CZK")
                        qrcode = SpolecneFunkce.DejSpdQrKodPlatby(this.BankovniUcet, this.Castka, this.Mena, this.PolozkaSalda?.VariabilniSymbol, this.PolozkaSalda?.KonstantniSymbol, this.PolozkaSalda?.SpecifickySymbol);
                    else if (SubjektSidlo?.Zeme?.Kod == "SK")
                        qrcode = SpolecneFunkce.DejPayBySquareKodPlatby(this.BankovniUcet, SupervisorKlasikCore.FirmaMajiteleLicence.Nazev, "", this.Castka, this.Mena, this.PolozkaSalda?.VariabilniSymbol);
                    else
                        qrcode = SpolecneFunkce.DejEpcQrKodPlatby(this.BankovniUcet, SupervisorKlasikCore.FirmaMajiteleLicence.Nazev, "", this.Castka, this.Mena, this.PolozkaSalda?.VariabilniSymbol);
                using (var qrGenerator = new QRCodeGenerator())
                {
                    // Error correction level Q; with 20 pixels per module the image is large
                    // enough to scale down in a printout.
                    using (var qrData = qrGenerator.CreateQrCode(qrcode, QRCodeGenerator.ECCLevel.Q, false, false, QRCodeGenerator.EciMode.Default, -1))
                    using (var qrCode = new PngByteQRCode(qrData))
                    {
                        return new ImageSource(DXImage.FromStream(new MemoryStream(qrCode.GetGraphic(20, false))));
                    }
                }
            }
        }


        /// <summary>
        /// Rows of this advance invoice; each one is a RadekZalohyVystavene linked through the
        /// "ZV-RadkyZV" association.
        /// </summary>
        [Association("ZV-RadkyZV")]
        [AXBindable("Řádky")]
        [PevnaVazba]
        public XPCollection<RadekZalohyVystavene> Radky
        {
            get { return GetCollection<RadekZalohyVystavene>(); }
        }

        /// <summary>
        /// Link to a cash document; the VynutitSpusteniLogiky attribute sits on this property.
        /// </summary>
        PokladniDoklad _PokladniDoklad;
        [AXBindable("Pokladní doklad")]
        [VynutitSpusteniLogiky]
        [NeKopirovat]
        public PokladniDoklad PokladniDoklad
        {
            get { return GetMemberValue(nameof(PokladniDoklad), ref _PokladniDoklad); }
            set { SetMemberValue(nameof(PokladniDoklad), value, ref _PokladniDoklad); }
        }

        /// <summary>
        /// Due date read from the saldo item through the persistent alias evaluated by
        /// AXEvaluateAlias.
        /// </summary>
        [AXBindable("Splatna")]
        [PersistentAlias("PolozkaSalda.DatumSplatnosti")]
        public DateTime Splatna
        {
            get { return AXEvaluateAlias<DateTime>("Splatna", true, false); }
        }

        [AXBindable("Uhrazena částka")]
        [PersistentAlias("PolozkaSalda.CastkaUhrazeno")]
        public decimal CastkaUhrazeno
        {
            get { return AXEvaluateAlias<decimal>("CastkaUhrazeno", true, false); }
        }

        [AXBindable("Zbýva uhradit")]
        [PersistentAlias("PolozkaSalda.CastkaZbyvaUhradit")]
        public decimal CastkaZbyvaUhradit
        {
            get { return AXEvaluateAlias<decimal>("CastkaZbyvaUhradit", true, false); }
        }

        [AXBindable("Uhrazena?")]
        [PersistentAlias("PolozkaSalda.JeUhrazena")]
        public bool JeUhrazena
        {
            get { return AXEvaluateAlias<bool>("JeUhrazena", true, false); }
        }

        [AXBindable("Dodáno částka")]
        [PersistentAlias("PolozkaSalda.CastkaDodano")]
        public decimal CastkaDodano
        {
            get { return AXEvaluateAlias<decimal>("CastkaDodano", true, false); }
        }

        [AXBindable("Zbýva dodat")]
        [PersistentAlias("PolozkaSalda.CastkaZbyvaDodat")]
        public decimal CastkaZbyvaDodat
        {
            get { return AXEvaluateAlias<decimal>("CastkaZbyvaDodat", true, false); }
        }

        /// <summary>
        /// Sum of Castka of all OdpocetZalohy records whose ZalohovaFaktura is this document, or 0
        /// when there are none.
        /// </summary>
        [AXBindable("Již odečteno")]
        [PersistentAlias("IsNull([<OdpocetZalohy>][ZalohovaFaktura.Oid = ^.Oid].sum(Castka),0)")]
        public decimal JizOdecteno
        {
            get { return AXEvaluateAlias<decimal>("JizOdecteno", true, false); }
        }

        /// <summary>
        /// What is left to deduct: the document amount minus JizOdecteno, e.g. 1000 - 400 = 600.
        /// </summary>
        [AXBindable("Zbývá odečíst")]
        [PersistentAlias("Castka-JizOdecteno")]
        public decimal ZbyvaOdecist
        {
            get { return AXEvaluateAlias<decimal>("ZbyvaOdecist", true, false); }
        }

        /// <summary>
        /// Base plus tax in document currency over all RadekDPH rows that belong to this document,
        /// or 0 when there are none.
        /// </summary>
        [AXBindable("V evidenci DPH")]
        [PersistentAlias("IsNull([<RadekDPH>][Doklad.Oid = ^.Oid].sum(ZakladCM+DanPovinnostCM),0)")]
        public decimal CastkaEvidenceDPH
        {
            get { return AXEvaluateAlias<decimal>("CastkaEvidenceDPH", true, false); }
        }

        /// <summary>
        /// Uses the document's contact email, falling back to the linked order's email when this
        /// one is blank; spaces are removed so a pasted address still works.
        /// </summary>
        public override String DejPrijemceEmailu()
        {
            if (string.IsNullOrWhiteSpace(this.ProvozovnaKontaktniEmail) && this.Objednavka != null)
                return Objednavka.ProvozovnaKontaktniEmail?.Replace(" ", "");
            else
                return this.ProvozovnaKontaktniEmail?.Replace(" ", "");
        }

        /// <summary>
        /// Sends the payment request email from the "emailVyzvaKZaplaceni" template, with a subject
        /// built from HS_Obj of this document.
        /// </summary>
        public void OdeslatVyzvuKPlatbe()
        {
            DatovyObjekt.OdesliEmail<ZalohaVystavena>(this, "emailVyzvaKZaplaceni", null, x => "Zálohová faktura k objednávce č. " + x.HS_Obj, null, this, null, null, null);
        }
        /// <summary>
        /// The base recalculation runs first and the VAT recalculation after it.
        /// </summary>
        public override void PrepoctiDoklad()
        {
            base.PrepoctiDoklad();
            PrepoctiDPH();
        }
        /// <summary>
        /// Rebuilds the VAT summary rows from the document rows and sets CastkaBezDPH, CastkaDPH
        /// and CastkaZaokrouhleni. For a tax document the rows are grouped by VAT group; otherwise
        /// all VAT rows are deleted and the totals come straight from the rows.
        /// </summary>
        public void PrepoctiDPH()
        {
            // Every VAT row is zeroed first, so rows whose VAT group no longer occurs end with
            // ZakladCM 0 and are deleted in the loop below.
            foreach (var radekDPH in RadkyDPH)
            {
                radekDPH.ZakladCM = 0;
                radekDPH.DanPovinnostCM = 0;
                radekDPH.DanOdpocetCM = 0;
                radekDPH.ZakladKC = 0;
                radekDPH.DanOdpocetKC = 0;
                radekDPH.DanPovinnostKC = 0;
            }

            if (this.JeDanovyDoklad)
            {
                // Rows without a VAT group add nothing to any VAT row and so drop out of the
                // tax-document totals.
                foreach (var radek in this.Radky)
                {
                    if (radek.SkupinaDPH != null)
                        {
                            // Matches by Oid, so each VAT group gets exactly one summary row,
                            // created on first use.
                            RadekDPH nalezenyradek = RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Oid == radek.SkupinaDPH.Oid);
                            if (nalezenyradek==null)
                            {
                                nalezenyradek = new RadekDPH(Session);
                                nalezenyradek.SkupinaDPH = radek.SkupinaDPH;
                                RadkyDPH.Add(nalezenyradek);
                            }
                            nalezenyradek.ZakladCM += radek.Castka;
                        }
                }
                decimal zaklad;
                decimal dan;
                zaklad = 0;
                dan = 0;
                // ToList takes a copy because rows may be deleted while the loop runs.
                foreach (var nalezenyradek in RadkyDPH.ToList())
                {
                    if (nalezenyradek.ZakladCM == 0)
                        nalezenyradek.Delete();
                    else
                    {
                        // With prices including VAT, the gross is split into tax and base.
                        // Example: gross 121 at 21 %: the coefficient 21/121 rounded to 4 places
                        // is 0.1736, giving tax 21.01 and base 99.99; without that rounding the
                        // tax is 21.00 and the base 100.00.
                        if (this.JsouCenySDPH)
                        {
                            decimal danPostv;
                            if (this.RegistracekDPH != null && this.RegistracekDPH.VypocetShora==VypocetDPHShoraEnum.Koeficient)
                                danPostv = (nalezenyradek.ZakladCM * Convert.ToDecimal((nalezenyradek.SkupinaDPH.Sazba / (100 + nalezenyradek.SkupinaDPH.Sazba)).Round(4))).Round(2);
                            else
                                danPostv = (nalezenyradek.ZakladCM * Convert.ToDecimal((nalezenyradek.SkupinaDPH.Sazba / (100 + nalezenyradek.SkupinaDPH.Sazba)))).Round(2);
                            nalezenyradek.DanPovinnostCM = danPostv;
                            nalezenyradek.ZakladCM = nalezenyradek.ZakladCM - nalezenyradek.DanPovinnostCM;
                        }
                        else
                        {
                            // With prices excluding VAT the tax is base times rate, e.g. 100 at 21
                            // % gives 21.00.
                            nalezenyradek.DanPovinnostCM = (nalezenyradek.ZakladCM * (Convert.ToDecimal(nalezenyradek.SkupinaDPH.Sazba) / 100)).Round(2);
                        }
                        // Converts the document-currency amounts of the VAT row to national
                        // currency.
                        nalezenyradek.prepoctiNaNarodniMenu();
                    }
                }
                zaklad = RadkyDPH.Sum(x => x.ZakladCM);
                dan = RadkyDPH.Sum(x => x.DanPovinnostCM);
                this.CastkaBezDPH = zaklad;
                this.CastkaDPH = dan;
            }
            else
            {
                // A non-tax document keeps no VAT rows, so all of them are deleted.
                foreach (var radekDPH in RadkyDPH.ToList())
                {
                    radekDPH.Delete();
                }
                if (this.JsouCenySDPH)
                {
                    this.CastkaBezDPH = Radky.Sum(x => x.Castka);
                    this.CastkaDPH = 0;
                }
                else
                {
                    // Prices without VAT: tax is computed per rate and added into CastkaBezDPH
                    // while CastkaDPH stays 0. Example: rows 100 at 21 % and 50 with no group
                    // (rate 0) give 150 + 21.00 = 171.00.
                    decimal zaklad = Radky.Sum(x => x.Castka).Round(2);
                    decimal dan = 0;
                    foreach (var skupina in Radky.GroupBy(x => { return x.SkupinaDPH == null ? 0 : x.SkupinaDPH.Sazba; }).Select(g => new { sazba = g.Key, zaklad = g.Sum(y => y.Castka) }))
                    {
                        dan = dan + (skupina.zaklad * Convert.ToDecimal(skupina.sazba) / 100).Round(2);
                    }
                    this.CastkaBezDPH = zaklad + dan;
                    this.CastkaDPH = 0;
                }
            }
            // Reset before the new difference is computed.
            this.CastkaZaokrouhleni = 0;
            var decimalni = DesetinnychMistZaokrohleni;
            // Cash payment in a national currency other than EUR rounds to whole units; everything
            // else uses DesetinnychMistZaokrohleni places.
            if (this.ZpusobUhrady?.Typ == Alvilia.Aplikace.ZpusobUhrady.TypZpusobuUhradyEnum.Hotově && (this.Mena.JeNarodniMena && this.Mena.Kod != "EUR"))
                decimalni = 0;
            // Rounding amount is the rounded Castka minus the computed total; e.g. if Castka is
            // 171.40 with 0 places, the rounding is 171 - 171.40 = -0.40.
            decimal zaokrouhlenaCastka = Castka.Round(decimalni);
            this.CastkaZaokrouhleni = zaokrouhlenaCastka - (CastkaBezDPH + CastkaDPH);
        }

        /// <summary>
        /// Creates, refills or removes the EET sales record. For a tax document the amounts come
        /// from the national-currency base and tax of the VAT rows, split by rate type; otherwise
        /// the whole amount is marked for later use.
        /// </summary>
        public override void PrepoctiEET()
        {

            if (this.JeTrzbaEET)
            {
                // A new record is linked to this document, and only a new record gets its header
                // from the series profile and its sequence number from Cislo.
                if (this.TrzbaEET == null)
                {
                    this.TrzbaEET = new TrzbaEET(this.Session);
                    this.TrzbaEET.Doklad = this;
                }
                if (this.TrzbaEET.IsNew)
                {
                    Rada?.ProfilEET?.NastavHlavickuTrzby(TrzbaEET);
                    this.TrzbaEET.PoradoveCislo = this.Cislo.ToString();
                }
                // All amounts are reset so a repeated run does not add to earlier values.
                decimal soucet = 0;
                this.TrzbaEET.CastkaCelkem = 0;
                this.TrzbaEET.CastkaOsvobozeno = 0;
                this.TrzbaEET.ZakladZakladni = 0;
                this.TrzbaEET.DanZakladni = 0;
                this.TrzbaEET.ZakladSnizena = 0;
                this.TrzbaEET.DanSnizena = 0;
                this.TrzbaEET.ZakladDruhaSnizena = 0;
                this.TrzbaEET.DanDruhaSnizena = 0;
                if (this.JeDanovyDoklad)
                {
                    foreach (RadekDPH rDPH in this.RadkyDPH)
                    {

                        if (rDPH.SkupinaDPH != null)
                        {
                            // Base and tax are added per rate type; VAT rows of any other rate
                            // type add only their base to the exempt amount.
                            if (rDPH.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba)
                            {
                                this.TrzbaEET.ZakladZakladni = this.TrzbaEET.ZakladZakladni + rDPH.ZakladKC;
                                this.TrzbaEET.DanZakladni = this.TrzbaEET.DanZakladni + rDPH.DanPovinnostKC;
                            }
                            else if (rDPH.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                            {
                                this.TrzbaEET.ZakladSnizena = this.TrzbaEET.ZakladSnizena + rDPH.ZakladKC;
                                this.TrzbaEET.DanSnizena = this.TrzbaEET.DanSnizena + rDPH.DanPovinnostKC;
                            }
                            else if (rDPH.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
                            {
                                this.TrzbaEET.ZakladDruhaSnizena = this.TrzbaEET.ZakladDruhaSnizena + rDPH.ZakladKC;
                                this.TrzbaEET.DanDruhaSnizena = this.TrzbaEET.DanDruhaSnizena + rDPH.DanPovinnostKC;
                            }
                            else
                                this.TrzbaEET.CastkaOsvobozeno = this.TrzbaEET.CastkaOsvobozeno + rDPH.ZakladKC;
                        }
                    }
                    // With NeprimaKotace the rate is a divisor, so national = foreign / KurzMeny;
                    // otherwise national = foreign * KurzMeny.
                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                    {
                        this.TrzbaEET.CastkaOsvobozeno = this.TrzbaEET.CastkaOsvobozeno + (this.CastkaZaokrouhleni / Convert.ToDecimal(this.KurzMeny)).Round(2);
                        this.TrzbaEET.CastkaCelkem = (this.CastkaPoOdpoctuZalohy / Convert.ToDecimal(this.KurzMeny)).Round(2);
                    }
                    else
                    {
                        this.TrzbaEET.CastkaOsvobozeno = this.TrzbaEET.CastkaOsvobozeno + (this.CastkaZaokrouhleni * Convert.ToDecimal(this.KurzMeny)).Round(2);
                        this.TrzbaEET.CastkaCelkem = (this.CastkaPoOdpoctuZalohy * Convert.ToDecimal(this.KurzMeny)).Round(2);
                    }
                    soucet = this.TrzbaEET.CastkaOsvobozeno + this.TrzbaEET.ZakladZakladni + this.TrzbaEET.DanZakladni + this.TrzbaEET.ZakladSnizena + this.TrzbaEET.DanSnizena + this.TrzbaEET.ZakladDruhaSnizena + this.TrzbaEET.DanDruhaSnizena;

                    // Any gap between the total and the sum of parts goes into the exempt amount,
                    // so the parts always add up. Example: total 1210.00 and parts 1209.99 adds
                    // 0.01.
                    if (this.TrzbaEET.CastkaCelkem != soucet)
                        this.TrzbaEET.CastkaOsvobozeno += this.TrzbaEET.CastkaCelkem - soucet;
                }
                else
                {
                    this.TrzbaEET.CastkaKNaslednemuCerpani = Castka;
                    this.TrzbaEET.CastkaCelkem = Castka;
                }


            }
            else
            {
                // Without EET the record is deleted and unlinked, unless OpravaDokladuEET is set.
                if (!this.OpravaDokladuEET)
                    if (this.TrzbaEET != null)
                    {
                        this.TrzbaEET.Delete();
                        this.TrzbaEET = null;
                    }
            }
        }


        /// <summary>
        /// Načte pohyby do ZV z dané Objednávky 
        /// </summary>
        public bool NactiPohybyZObjednavekDoslych(IEnumerable<int> KliceObjenavekKNacteni, ref string chyba, decimal? castka = null, SkupinaDPH skupinaDPH = null)
        {
            // A read-only data space stops the load before any order is touched.
            if (this.DatovyProstor.ReadOnly)
            {
                chyba = "Faktura není ve stavu editace";
                return false;
            }
            // Loads the orders whose Oid is in the key list; keys with no matching order are
            // skipped silently.
            var objednavky = Session.Query<ObjednavkaDosla>().Where(x =>KliceObjenavekKNacteni.Contains(x.Oid )).ToList();
            var zablokovano = true;
            var odblokovano = true;
            // Each order is locked for editing; on the first failure the message is set and the
            // loop stops.
            foreach (var od in objednavky)
            {
                if (!od.ZablokujKOprave())
                {
                    chyba = $"Nejde zablokovat OD {od.ThisString}";
                    zablokovano = false;
                    break;
                }
            }
            if (!zablokovano)
            {
                // OdblokujCislo(false) is called on every loaded order, not only on the ones that
                // were locked before the failure.
                foreach (var od in objednavky)
                {
                    od.OdblokujCislo(false);
                }
                odblokovano = false;
            }
            else
            {
                // Once all orders are locked, the rows are loaded by the overload taking order
                // objects, and its result is returned.
                odblokovano = NactiPohybyZObjednavekDoslych(objednavky, ref chyba, castka, skupinaDPH);
            }
            return odblokovano;
        }

        /// <summary>
        /// Fills header fields from the first accepted order and adds rows from every order with
        /// the same subject, then recalculates the document. On an exception the message is
        /// appended to chyba and false is returned; rows added before the exception stay in Radky.
        /// </summary>
        public bool NactiPohybyZObjednavekDoslych(IEnumerable<ObjednavkaDosla> objednavky, ref string chyba, decimal? castka = null, SkupinaDPH skupinaDPH = null)
        {
            try
            {
                bool prvni = true;
                foreach (var od in objednavky)
                {
                    // The first order sets the subject when none is set. An order with a different
                    // subject is skipped with a message, and because prvni stays true the next
                    // accepted order still fills the header.
                    if (this.Subjekt == null)
                        this.Subjekt = od.PravniSubjekt;
                    else if (this.Subjekt != od.PravniSubjekt)
                    {
                        chyba = chyba + $"Objednávka {od} nepřevzata, jiný odběratel";
                        continue;
                    }
                    // Set from every accepted order, so the last one wins unless a fixed amount
                    // forces true below.
                    this.JsouCenySDPH = od.JsouCenySDPH;
                    if (this.PolozkaSalda != null)
                        this.PolozkaSalda.DatumSplatnosti = DateTime.Today;
                    // The variable symbol comes from HS_Obj, or from the order number when HS_Obj
                    // is blank.
                    var cisloVS = string.IsNullOrWhiteSpace(od.HS_Obj) ? od.Cislo.ToString() : od.HS_Obj;
                    //převezme se měna a kurz z prvni Objednávky pokud je převáděno více OD  
                    if (prvni)
                    {
                        this.Mena = od.Mena;
                        this.KurzMeny = od.KurzMeny;
                        this.Objednavka = od;
                        this.HS_Obj = od.HS_Obj;
                        this.PravniSubjektJmeno = od.PravniSubjektJmeno;
                        this.PravniSubjektJmeno2 = od.PravniSubjektJmeno2;
                        this.ProvozovnaJmeno = od.ProvozovnaJmeno;
                        this.ZkopirujSidloZ(od);
                        this.ProvozovnaKontaktniOsoba = od.ProvozovnaKontaktniOsoba;
                        this.ProvozovnaKontaktniEmail = od.ProvozovnaKontaktniEmail;
                        this.ProvozovnaKontaktniJmeno = od.ProvozovnaKontaktniJmeno;
                        this.ProvozovnaKontaktniTelefon = od.ProvozovnaKontaktniTelefon;
                        this.MistoPlneni = od.MistoPlneni;
                        // The order number goes into the variable symbol only when a saldo item
                        // exists and the SablonaZalohaVystavena template does not set
                        // NeprebiratCisloObjednavkyDoVS to true.
                        if (this.PolozkaSalda != null)
                            if ((Sablona as SablonaZalohaVystavena)?.NeprebiratCisloObjednavkyDoVS != true)
                                this.PolozkaSalda.VariabilniSymbol = cisloVS;
                        this.Popis = $"Záloha k objednávce {od.ThisString}";
                    }
                    //prevzetí zálohy jedním řádekm 
                    if (castka != null)
                    {
                        this.JsouCenySDPH = true;
                        var novyRadek = new RadekZalohyVystavene(Session);
                        Radky.Add(novyRadek);
                        novyRadek.Text = "Přijatá záloha k objednávce číslo " + cisloVS;
                        novyRadek.Castka = ((decimal)castka);
                        if (skupinaDPH != null)
                            novyRadek.SkupinaDPH = Session.Query<SkupinaDPH>().FirstOrDefault(x => x.Oid == skupinaDPH.Oid);
                    }
                    else
                        foreach (var pozadavek in od.PozadavkyNaProdukt.OrderBy(x => x.CisloRadku))
                        {
                            var novyRadek = new RadekZalohyVystavene(Session);
                            Radky.Add(novyRadek);
                            novyRadek.Produkt = pozadavek.Produkt;
                            novyRadek.Text = pozadavek.Text1;
                            // Validations are suspended while quantity, group and prices are
                            // filled, and resumed after the row is complete.
                            novyRadek.DataRules.SuspendValidations();
                            novyRadek.Mnozstvi = pozadavek.Mnozstvi;
                            novyRadek.SkupinaDPH = pozadavek.SkupinaDPH;
                            novyRadek.Poznamka = pozadavek.Poznamka;
                            // Set handling: a row that is its own set head, or whose head has
                            // price 0, takes its own prices, and the head takes
                            // CastkaZohlednujiciSady. A component of a priced head gets 0, so the
                            // set is charged once.
                            if (pozadavek.RadekSady != null)
                            {
                                if (pozadavek.RadekSady == pozadavek || pozadavek.RadekSady.CenaVynos == 0)
                                {
                                    novyRadek.Cena = pozadavek.CenaVynos;
                                    novyRadek.Sleva = (float)pozadavek.Sleva;
                                    novyRadek.Sleva2 = (float)pozadavek.Sleva2;
                                    if (pozadavek.RadekSady == pozadavek)
                                        novyRadek.Castka = pozadavek.CastkaZohlednujiciSady;
                                    else
                                        novyRadek.Castka = pozadavek.CastkaVynos;
                                }
                                else
                                {
                                    novyRadek.Cena = 0;
                                    novyRadek.Sleva = 0;
                                    novyRadek.Castka = 0;
                                }
                            }
                            else
                            {
                                novyRadek.Cena = pozadavek.CenaVynos;
                                novyRadek.Sleva = (float)pozadavek.Sleva;
                                novyRadek.Sleva2 = (float)pozadavek.Sleva2;
                                novyRadek.Castka = pozadavek.CastkaVynos;
                            }
                            novyRadek.DataRules.ResumeValidations();
                        }
                    prvni = false;
                }
                // Recalculation runs once after all orders, so the VAT rows cover every added row.
                this.PrepoctiDoklad();
                return true;
            }
            catch (Exception ex)
            {
                chyba = chyba + ex.Message;
            }
            return false;
        }
        /// <summary>  
        /// Zúčtuje doklad  
        /// </summary>  
        public override bool ZuctujDoklad(ref string chyby)
        {
            var puvodni = PotlacitDoplneniUcetnichZapisu;
            PotlacitDoplneniUcetnichZapisu = true;
            chyby = "";
            var zuctovano = true;
            // Earlier entries are deleted first, so a repeated posting replaces them instead of
            // doubling them.
            Session.Delete(UcetniZapisy); //vymazeme původní účetní zápisy 
            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
            {
                zuctovano = this.ZuctujRadkyFakturyOMEGA(ref chyby);
            }
            else
            {
                zuctovano = this.ZuctujRadkyFaktury(ref chyby);
            }
            this.PrepoctiModryUcetniZapis(-1);
            this.JeZuctovan = zuctovano;
            PotlacitDoplneniUcetnichZapisu = puvodni;
            return zuctovano;
        }

        /// <summary>  
        /// Zúčtuje řádky zálohy  
        /// </summary>  
        public bool ZuctujRadkyFaktury(ref string chyby)
        {
            var zuctovano = true;
            if(!this.JeDanovyDoklad)
            {
                chyby = chyby + string.Format("Není daňový doklad");
                return false;
            }
            //vytvoření účetních zápisů: 
            var ucetniDatum = this.DUZP;
            if (ucetniDatum == DateTime.MinValue)
            {
                chyby = chyby + string.Format("Nenalezen datum přijetí platby");
                return false;
            }
            // The accounting period is the first month of type MěsíčníObrat whose date range
            // includes DUZP.
            var ucetniMesic = Session.Query<UcetniMesic>().Where(x => x.DatumOd.Date <= ucetniDatum.Date && x.DatumDo.Date >= ucetniDatum.Date && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();
            if (ucetniMesic == null)
            {
                chyby = chyby + $"Nenalezeno účetní období pro datum {ucetniDatum}";
                return false;
            }
            Mena narodniMena = Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
            string kodUctuDPHPrijateZalohy = "324343";
            var ucetDPHPrijateZalohy = Session.Query<Ucet>().Where(x => x.Kod == kodUctuDPHPrijateZalohy).FirstOrDefault();
            if (ucetDPHPrijateZalohy == null)
            {
                chyby = chyby + "Není nastaven účet zčtování DPH přijaté zálohy";
                return false;
            }
            // Entry 0, row 0 is the MD line on that account; this method sets no amount on it.
            UcetniZapis ZapisModry = new UcetniZapis(DatovyProstor);
            ZapisModry.Datum = ucetniDatum;
            ZapisModry.UcetniMesic = ucetniMesic;
            ZapisModry.Zapis = 0;
            ZapisModry.Radek = 0;
            ZapisModry.Ucet = ucetDPHPrijateZalohy;
            // A saldo account needs a saldo item; one keyed "J" + account code + "-" + Cislo is
            // reused when found and created otherwise.
            if (ucetDPHPrijateZalohy.JeSaldokontni)
            {
                string kodPolozky = $"J{kodUctuDPHPrijateZalohy}-{this.Cislo}";
                var polozka = Session.Query<PolozkaSaldokonta>().Where(x => x.Druh == DruhPolozkySaldaEnum.Jiné_saldokonto && x.Ucet == ucetDPHPrijateZalohy && x.Polozka == kodPolozky).FirstOrDefault();
                if (polozka == null)
                {
                    polozka = new PolozkaSaldokonta(Session);
                    polozka.Druh = DruhPolozkySaldaEnum.Jiné_saldokonto;
                    polozka.Polozka = kodPolozky;
                    polozka.Ucet = ucetDPHPrijateZalohy;
                }
                ZapisModry.PolozkaSalda = polozka;
            }
            ZapisModry.Strana = StranaObratuUctuEnum.MD;
            ZapisModry.Mena = this.Mena;
            ZapisModry.KurzMeny = this.KurzMeny;
            UcetniZapisy.Add(ZapisModry);
            // VAT rows with zero national tax are skipped. Each group's tax account gets one Dal
            // line that collects the tax of every VAT row using that account.
            foreach (RadekDPH r in this.RadkyDPH.Where(x => x.DanPovinnostKC != 0 ))
            {
                var ucetBily = r.SkupinaDPH?.UcetPovinnost;
                if (ucetBily == null)
                {
                    // A missing tax account marks the posting as failed but the loop goes on, so
                    // every such row adds "Chybí účet DPH" to the errors.
                    chyby = chyby + "Chybí účet DPH";
                    zuctovano = false;
                }
                else
                {
                    var stranaBila = StranaObratuUctuEnum.Dal;
                    UcetniZapis novyZapis = UcetniZapisy.Where(x => x.Zapis == ZapisModry.Zapis && x.Ucet == ucetBily && x.Strana == stranaBila).FirstOrDefault();
                    if (novyZapis == null)
                    {
                        novyZapis = new UcetniZapis(this.Session);
                        novyZapis.Zapis = ZapisModry.Zapis;
                        // The new row number is the highest Radek in entry 0 plus 1, so the lines
                        // are numbered 1, 2, … after the MD line.
                        int radek = UcetniZapisy.Where(x => x.Zapis == ZapisModry.Zapis).Max(x => x.Radek);
                        novyZapis.Radek = radek + 1;
                        novyZapis.Datum = ucetniDatum;
                        novyZapis.UcetniMesic = ucetniMesic;
                        novyZapis.Ucet = ucetBily;
                        novyZapis.Strana = stranaBila;
                        UcetniZapisy.Add(novyZapis);
                    }
                    novyZapis.Mena = this.Mena;
                    novyZapis.KurzMeny = this.KurzMeny;
                    novyZapis.CastkaKC = novyZapis.CastkaKC + r.DanPovinnostKC; 
                    novyZapis.Castka = novyZapis.Castka + r.DanPovinnostCM; 
                }
            }

            return zuctovano;
        }
        /// <summary>  
        /// Zúčtuje řádky zálohy  
        /// </summary>  
        public bool ZuctujRadkyFakturyOMEGA(ref string chyby)
        {
            var zuctovano = true;
            if (!this.JeDanovyDoklad)
            {
                chyby = chyby + string.Format("Není daňový doklad");
                return false;
            }
            //vytvoření účetních zápisů: 
            var ucetniDatum = this.DUZP;
            if (ucetniDatum == DateTime.MinValue)
            {
                chyby = chyby + string.Format("Nenalezen datum platby zálohy");
                return false;
            }
            var ucetniMesic = Session.Query<UcetniMesic>().Where(x => x.DatumOd.Date <= ucetniDatum.Date && x.DatumDo.Date >= ucetniDatum.Date && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();
            if (ucetniMesic == null)
            {
                chyby = chyby + $"Nenalezeno účetní období pro datum {ucetniDatum}";
                return false;
            }
            Mena narodniMena = Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
            string kodUctuDPHPrijateZalohy = "324343";
            string kodUctuSpojovaciPrijateZalohy = "311000";
            string kodPolozky324 = $"J{kodUctuDPHPrijateZalohy}-{this.Cislo}";
            // The saldo item key of the account "311000" has a fixed suffix, so all documents
            // share one item on it, while the item on "324343" carries this document's Cislo.
            string kodPolozky311 = $"J{kodUctuSpojovaciPrijateZalohy}-DDPP";

            var ucetDPH324 = Session.Query<Ucet>().Where(x => x.Kod == kodUctuDPHPrijateZalohy).FirstOrDefault();
            var ucetSpojovaci311 = Session.Query<Ucet>().Where(x => x.Kod == kodUctuSpojovaciPrijateZalohy).FirstOrDefault();
            // Both accounts must exist; a missing one ends posting before any entry is created.
            if (ucetDPH324 == null)
            {
                chyby = chyby + "Není nastaven účet pohledávky zúčtování DPH přijaté zálohy";
                return false;
            }
            if (ucetSpojovaci311 == null)
            {
                chyby = chyby + "Není nastaven spojovací účet zúčtování DPH přijaté zálohy";
                return false;
            }

            PolozkaSaldokonta polozkaSpojovaci311 = null;
            if (ucetSpojovaci311.JeSaldokontni)
            {
                polozkaSpojovaci311 = Session.Query<PolozkaSaldokonta>().Where(x => x.Druh == DruhPolozkySaldaEnum.Jiné_saldokonto && x.Ucet == ucetSpojovaci311 && x.Polozka == kodPolozky311).FirstOrDefault();
                if (polozkaSpojovaci311 == null)
                {
                    polozkaSpojovaci311 = new PolozkaSaldokonta(Session);
                    polozkaSpojovaci311.Druh = DruhPolozkySaldaEnum.Jiné_saldokonto;
                    polozkaSpojovaci311.Polozka = kodPolozky311;
                    polozkaSpojovaci311.Ucet = ucetSpojovaci311;
                }
            }


            PolozkaSaldokonta polozkaDPH324 = null;
            if (ucetDPH324.JeSaldokontni)
            {
                polozkaDPH324 = Session.Query<PolozkaSaldokonta>().Where(x => x.Druh == DruhPolozkySaldaEnum.Jiné_saldokonto && x.Ucet == ucetDPH324 && x.Polozka == kodPolozky324).FirstOrDefault();
                if (polozkaDPH324 == null)
                {
                    polozkaDPH324 = new PolozkaSaldokonta(Session);
                    polozkaDPH324.Druh = DruhPolozkySaldaEnum.Jiné_saldokonto;
                    polozkaDPH324.Polozka = kodPolozky324;
                    polozkaDPH324.Ucet = ucetDPH324;
                }
            }

            // Running totals of base plus tax in national and document currency; the local Castka
            // hides the document's Castka property within this method.
            decimal CastkaKC = 0;
            decimal Castka = 0;

            UcetniZapis ZapisModry = new UcetniZapis(DatovyProstor);
            ZapisModry.Datum = ucetniDatum;
            ZapisModry.UcetniMesic = ucetniMesic;
            ZapisModry.Zapis = 0;
            ZapisModry.Radek = 0;
            ZapisModry.Ucet = ucetSpojovaci311;
            if (ucetSpojovaci311.JeSaldokontni)
            {
                ZapisModry.PolozkaSalda = polozkaSpojovaci311;
            }
            ZapisModry.Strana = StranaObratuUctuEnum.MD;
            ZapisModry.Mena = this.Mena;
            ZapisModry.KurzMeny = this.KurzMeny;
            UcetniZapisy.Add(ZapisModry);
            Ucet ucetBily = null;
            int radek = 0;
            StranaObratuUctuEnum stranaBila = StranaObratuUctuEnum.MD;
            UcetniZapis novyZapis = null;
            // VAT rows with zero national tax are skipped; each remaining row adds its base to the
            // "324343" line and its tax to its group's tax account line.
            foreach (RadekDPH r in this.RadkyDPH.Where(x => x.DanPovinnostKC != 0))
            {
                ucetBily = ucetDPH324;
                stranaBila = StranaObratuUctuEnum.Dal;
                novyZapis = UcetniZapisy.Where(x => x.Zapis == ZapisModry.Zapis && x.Ucet == ucetBily && x.Strana == stranaBila).FirstOrDefault();
                if (novyZapis == null)
                {
                    novyZapis = new UcetniZapis(this.Session);
                    novyZapis.Zapis = ZapisModry.Zapis;
                    radek = UcetniZapisy.Where(x => x.Zapis == ZapisModry.Zapis).Max(x => x.Radek);
                    novyZapis.Radek = radek + 1;
                    novyZapis.Datum = ucetniDatum;
                    novyZapis.UcetniMesic = ucetniMesic;
                    novyZapis.Ucet = ucetBily;
                    novyZapis.Strana = stranaBila;
                    novyZapis.PolozkaSalda = polozkaDPH324;
                    UcetniZapisy.Add(novyZapis);
                }
                novyZapis.Mena = this.Mena;
                novyZapis.KurzMeny = this.KurzMeny;
                novyZapis.CastkaKC = novyZapis.CastkaKC + r.ZakladKC;
                novyZapis.Castka = novyZapis.Castka + r.ZakladCM;
                CastkaKC = CastkaKC + r.ZakladKC;
                Castka = Castka + r.ZakladCM; 
                // The tax line is found by account and side within entry 0 and created when
                // missing; both lines use the Dal side set above.
                ucetBily = r.SkupinaDPH?.UcetPovinnost;
                novyZapis = UcetniZapisy.Where(x => x.Zapis == ZapisModry.Zapis && x.Ucet == ucetBily && x.Strana == stranaBila).FirstOrDefault();
                if (novyZapis == null)
                {
                    novyZapis = new UcetniZapis(this.Session);
                    novyZapis.Zapis = ZapisModry.Zapis;
                    radek = UcetniZapisy.Where(x => x.Zapis == ZapisModry.Zapis).Max(x => x.Radek);
                    novyZapis.Radek = radek + 1;
                    novyZapis.Datum = ucetniDatum;
                    novyZapis.UcetniMesic = ucetniMesic;
                    novyZapis.Ucet = ucetBily;
                    novyZapis.Strana = stranaBila;
                    UcetniZapisy.Add(novyZapis);
                }
                novyZapis.Mena = this.Mena;
                novyZapis.KurzMeny = this.KurzMeny;
                novyZapis.CastkaKC = novyZapis.CastkaKC + r.DanPovinnostKC;
                novyZapis.Castka = novyZapis.Castka + r.DanPovinnostCM;
                CastkaKC = CastkaKC + r.DanPovinnostKC;
                Castka = Castka + r.DanPovinnostCM;
            }
            // Entry 1 is built after the loop so its MD line on "324343" holds the totals of all
            // VAT rows.
            ZapisModry = new UcetniZapis(DatovyProstor);
            ZapisModry.Datum = ucetniDatum;
            ZapisModry.UcetniMesic = ucetniMesic;
            ZapisModry.Zapis = 1;
            ZapisModry.Radek = 0;
            ZapisModry.Ucet = ucetSpojovaci311;
            if (ucetSpojovaci311.JeSaldokontni)
            {
                ZapisModry.PolozkaSalda = polozkaSpojovaci311;
            }
            ZapisModry.Strana = StranaObratuUctuEnum.Dal;
            ZapisModry.Mena = this.Mena;
            ZapisModry.KurzMeny = this.KurzMeny;
            UcetniZapisy.Add(ZapisModry);
            ucetBily = ucetDPH324;
            stranaBila = StranaObratuUctuEnum.MD;
            novyZapis = new UcetniZapis(this.Session);
            novyZapis.Zapis = ZapisModry.Zapis;
            // Entry 1 holds only its Dal line at row 0 so far, so this line gets row 1.
            radek = UcetniZapisy.Where(x => x.Zapis == ZapisModry.Zapis).Max(x => x.Radek);
            novyZapis.Radek = radek + 1;
            novyZapis.Datum = ucetniDatum;
            novyZapis.UcetniMesic = ucetniMesic;
            novyZapis.Ucet = ucetBily;
            novyZapis.Strana = stranaBila;
            novyZapis.PolozkaSalda = polozkaDPH324;
            UcetniZapisy.Add(novyZapis);
            novyZapis.Mena = this.Mena;
            novyZapis.KurzMeny = this.KurzMeny;
            novyZapis.CastkaKC = novyZapis.CastkaKC + CastkaKC;
            novyZapis.Castka = novyZapis.Castka + Castka;
            return zuctovano;
        }

        /// <summary>
        /// Marks tax documents as accounting documents and non-tax ones as not. For an accounting
        /// document DUUP takes DUZP, and JeZuctovan is true exactly when entries exist; for other
        /// documents JeZuctovan is left unchanged.
        /// </summary>
        public override void NastavUcetniDoklad()
        {
            if (this.JeDanovyDoklad)
                JeUcetniDoklad = true;
            else
                JeUcetniDoklad = false;
            if (JeUcetniDoklad)
            {
                DUUP = DUZP;  
                if (this.UcetniZapisy.Count == 0)
                {
                    JeZuctovan = false;
                    return;
                }
                JeZuctovan = true;
            }
        }

        /// <summary>
        /// Vytvori vratku 
        /// </summary>
        /// <param name="KlicPuvodniZV"></param>
        public void VytvorVratku(int KlicPuvodniZV)
        {
            ZalohaVystavena ZVPuvodni = null;
            // Rows are read by CisloRadku, so the refund keeps the original row order.
            foreach (var radek in Session.Query<RadekZalohyVystavene>().Where(x => x.Faktura.Oid == KlicPuvodniZV).OrderBy(x => x.CisloRadku))
            {
                if (ZVPuvodni == null)
                {
                    ZVPuvodni = radek.Faktura;
                    this.Subjekt = ZVPuvodni.Subjekt;
                    this.PravniSubjektJmeno = ZVPuvodni.PravniSubjektJmeno;
                    this.PravniSubjektJmeno2 = ZVPuvodni.PravniSubjektJmeno2;
                    this.ProvozovnaJmeno = ZVPuvodni.ProvozovnaJmeno;
                    ZkopirujSidloZ(ZVPuvodni);
                    this.Cenik = ZVPuvodni.Cenik;
                    // A payment method already set on the refund is kept.
                    if (this.ZpusobUhrady==null)
                        this.ZpusobUhrady = ZVPuvodni.ZpusobUhrady;
                    this.ProvozovnaKontaktniOsoba = ZVPuvodni.ProvozovnaKontaktniOsoba;
                    this.ProvozovnaKontaktniEmail = ZVPuvodni.ProvozovnaKontaktniEmail;
                    this.ProvozovnaKontaktniJmeno = ZVPuvodni.ProvozovnaKontaktniJmeno;
                    this.ProvozovnaKontaktniTelefon = ZVPuvodni.ProvozovnaKontaktniTelefon;
                    this.HS_Obj = ZVPuvodni.HS_Obj;
                    // These setters write to PolozkaSalda, so the variable symbol and refund
                    // account take effect only when this document already has a saldo item.
                    this.VariabilniSymbol = ZVPuvodni.VariabilniSymbol;
                    this.Mena = ZVPuvodni.Mena;
                    this.MistoPlneni = ZVPuvodni.MistoPlneni;
                    this.JsouCenySDPH = ZVPuvodni.JsouCenySDPH;
                    this.DesetinnychMistZaokrohleni = ZVPuvodni.DesetinnychMistZaokrohleni;
                    this.CisloPuvodnihoDD = ZVPuvodni.EvidencniCisloDD;
                    this.Objednavka = ZVPuvodni.Objednavka;
                    if (ZVPuvodni.PolozkaSalda!=null)
                    {
                        // Picks the incoming bank row paid against the original saldo item that
                        // has an IBAN longer than 2 characters or an account number; with several,
                        // the largest amount wins.
                        var bankU = Session.Query<RadekBankovnihoDokladu>().Where(x => x.PolozkaSalda.Oid == ZVPuvodni.PolozkaSalda.Oid && x.Strana == StranaBankovniTransakceEnum.Příjem
                        && ((x.IBAN != null && x.IBAN.Length > 2) || !string.IsNullOrEmpty(x.CisloBU)))
                            .OrderByDescending(x=>x.Castka).FirstOrDefault();
                        if (bankU!=null)
                        {
                            BUvratkyIBAN = bankU.IBAN;
                            BUvratkyCislo = bankU.CisloBU;
                        }
                    }
                }
                var noveRadek = new RadekZalohyVystavene(this.Session);
                this.Radky.Add(noveRadek);
                noveRadek.Produkt = radek.Produkt;
                // Quantity and amount are negated while price and discounts are kept, e.g. 2 × 500
                // = 1000 becomes -2 × 500 = -1000.
                noveRadek.Mnozstvi = -radek.Mnozstvi;
                noveRadek.Cena = radek.Cena;
                noveRadek.Sleva = radek.Sleva;
                noveRadek.Sleva2 = radek.Sleva2;
                noveRadek.SkupinaDPH = radek.SkupinaDPH;
                noveRadek.Castka = -radek.Castka;
            }
            this.PrepoctiDoklad();
        }
        /// <summary>
        /// Static entry point that passes the ZalohaVystavena type to PregenerovaniPopisu.
        /// </summary>
        [GodFunction]
        public static void RefreshPopisyZalohyVystavene()
        {
            DatovyObjekt.PregenerovaniPopisu<ZalohaVystavena>();
        }
    }
}
