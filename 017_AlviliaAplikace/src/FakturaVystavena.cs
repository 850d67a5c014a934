using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using System.IO;
using QRCoder;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Issued invoice document built on Doklad. Scalar members use the
	/// GetMemberValue/SetMemberValue pair with the property's own name as the key string, so
	/// renaming a property means renaming that string too. Members marked PersistentAlias read
	/// through the ledger item, and the NonPersistent members compute their value on every read.
	/// </summary>
	[DataInfo("Faktura vystavená")]
    [Zkratka("FV")]
    public class FakturaVystavena : Doklad
    {
        /// <summary>
        /// Constructor taking an XPO Session; all setup is left to Doklad.
        /// </summary>
        public FakturaVystavena(Session session) :base(session)
        {
            
        }

        /// <summary>
        /// Constructor taking an AXSpace; like the Session constructor it only passes its argument
        /// on to Doklad.
        /// </summary>
        public FakturaVystavena(AXSpace dataSpace) : base(dataSpace)
        {

        }

        // nastavení pořadí členů v kopírovaném dokladu - bez toho je doklad převzat v pořadí zadání
        public override string[] DejPoradiKopirovanychClenu()
        {
            // Subjekt is copied before Cenik, Mena and MistoPlneni, and Radky come last, so the
            // lines are added only after every header member in this list is already set on the
            // copy.
            return new string[] { "Subjekt", "Cenik", "Mena", "MistoPlneni", "Radky" };
        }

        /// <summary>
        /// Chooses the e-mail recipient according to two settings. PosilatFakturyNaFirmu is checked
        /// first, so when both settings are on the single-address mode wins.
        /// PosilatFakturyNaFirmuaPobocku returns a semicolon-separated list, and with neither set
        /// the subject's billing address (FakturacniEmail) is used. Every path that finds nothing,
        /// and a null Subjekt, ends in base.DejPrijemceEmailu, except the list mode, which returns
        /// its own join.
        /// </summary>
        public override string DejPrijemceEmailu()
        {
            if (Subjekt != null && SupervisorKlasikCore.Nastaveni.PosilatFakturyNaFirmu)
            {
                // Blank and missing are treated alike: each link in the chain may be null, and
                // String.IsNullOrWhiteSpace rejects null as well as whitespace, so a missing
                // default link falls through to the Pobocka check.
                if (!String.IsNullOrWhiteSpace(Subjekt.VychoziVazba?.Email?.Email))
                {
                    return  Subjekt.VychoziVazba?.Email?.Email;
                }
                else if (Subjekt is Pobocka)
                {
                    // For a Pobocka without its own address, the address on its Firma's default
                    // link is tried next. If that is blank too, control reaches the base call at
                    // the end.
                    if (!String.IsNullOrWhiteSpace(Subjekt.Firma.VychoziVazba?.Email?.Email))
                    {
                        return Subjekt.Firma.VychoziVazba?.Email?.Email;
                    }
                }
            }
            else if (Subjekt != null && SupervisorKlasikCore.Nastaveni.PosilatFakturyNaFirmuaPobocku)
            {
                // The base recipient is fetched up front so that it becomes one more member of the
                // list rather than a fallback.
                var vychoziEmail = base.DejPrijemceEmailu();
                var emailKontakt = "";
                var EmailPobocka = "";
                // The list is filled in a fixed order: the subject's address, then the Firma's
                // address for a Pobocka, then the base recipient. Blank values are never added.
                List<string> listEmailu = new List<string>();
                if (!String.IsNullOrWhiteSpace(Subjekt.VychoziVazba?.Email?.Email))
                {
                    emailKontakt = Subjekt.VychoziVazba?.Email?.Email;
                    listEmailu.Add(emailKontakt);
                } 
                if (Subjekt is Pobocka)
                {
                    if (!String.IsNullOrWhiteSpace(Subjekt.Firma.VychoziVazba?.Email?.Email))
                    {
                        // EmailPobocka receives the address on the Firma's default link, not the
                        // one on the Pobocka itself.
                        EmailPobocka = Subjekt.Firma.VychoziVazba?.Email?.Email;
                        listEmailu.Add(EmailPobocka);
                    }
                }
                if (!String.IsNullOrWhiteSpace(vychoziEmail))
                {
                    listEmailu.Add(vychoziEmail);
                }
                // Distinct keeps the first occurrence of each address, so the order above
                // survives: a@x, b@x and a@x give "a@x;b@x". When all three sources are blank the
                // list is empty and the result is an empty string, not the base fallback.
                return String.Join(";", listEmailu.Distinct());
            }
            else
            {
                if (Subjekt != null)
                {
                    // This default mode reads FakturacniEmail, while the two modes above read the
                    // link's Email.
                    if (!String.IsNullOrWhiteSpace(Subjekt.VychoziVazba?.FakturacniEmail?.Email))
                    {
                        return Subjekt.VychoziVazba?.FakturacniEmail?.Email;
                    }
                }
                // The type test is false for a null Subjekt, so this branch needs no separate null
                // check. Here Firma is also read with ?. before its link.
                if (Subjekt is Pobocka)
                {
                    if (!String.IsNullOrWhiteSpace(Subjekt.Firma?.VychoziVazba?.FakturacniEmail?.Email))
                    {
                        return Subjekt.Firma?.VychoziVazba?.FakturacniEmail?.Email;
                    }
                }
                
            }
            // Reached whenever no branch returned an address, and in every mode when Subjekt is
            // null.
            return base.DejPrijemceEmailu();
        }


        #region Atributy

        /// <summary>
        /// Backing field for SkupinaDPH. It is read and written only through the accessors below,
        /// so every change goes through the framework's member handling.
        /// </summary>
        private SkupinaDPH _SkupinaDPH;
        [AXBindable("Skupina DPH")]
        public SkupinaDPH SkupinaDPH
        {
            get
            {
                return GetMemberValue<SkupinaDPH>("SkupinaDPH", ref _SkupinaDPH);
            }
            set
            {
                SetMemberValue<SkupinaDPH>("SkupinaDPH", value, ref _SkupinaDPH);
            }
        }

        /// <summary>
        /// Backing field for the header revenue account UcetTrzby, kept through the same accessor
        /// pair.
        /// </summary>
        private Ucet _UcetTrzby;
        [AXBindable("Účet tržby")]
        public Ucet UcetTrzby
        {
            get
            {
                return GetMemberValue<Ucet>("UcetTrzby", ref _UcetTrzby);
            }
            set
            {
                SetMemberValue<Ucet>("UcetTrzby", value, ref _UcetTrzby);
            }
        }

        /// <summary>
        /// Header bank account that QRkod and QRKodObrazek encode into the payment code. It is
        /// separate from the ledger item's BankovniUcet that the BUvratky* members use.
        /// </summary>
        private BankovniUcet _BankovniUcet;

        [AXBindable("Bankovní účet")]
        public BankovniUcet BankovniUcet
        {
			get
            {
                return GetMemberValue<BankovniUcet>("BankovniUcet", ref _BankovniUcet);
            }
            set
            {
                SetMemberValue<BankovniUcet>("BankovniUcet", value, ref _BankovniUcet);
            }
        }


        /// <summary>
        /// Reads and writes the variable symbol stored on the ledger item. String.Format turns a
        /// missing item or symbol into an empty string, so callers get "" rather than null. The
        /// setter ignores null and does nothing while PolozkaSalda is null.
        /// </summary>
        [AXBindable("Variabilní symbol")]
        [PersistentAlias("PolozkaSalda.VariabilniSymbol")]
        public string VariabilniSymbol
        {
            get
            {
                return String.Format("{0}", PolozkaSalda?.VariabilniSymbol);
            }
            set
            {
                if (value != null && PolozkaSalda != null)
                {
                    PolozkaSalda.VariabilniSymbol = value;
                }
            }
        }

        
        /// <summary>
        /// Refund account number shown as "number/bank code", taken from the ledger item's
        /// BankovniUcet. With no item or no account the getter yields just "/".
        /// </summary>
        [AXBindable("Uhradit na BÚ číslo")]
        [NonPersistent]
        public string BUvratkyCislo
        {
            get
            {
                return String.Format("{0}/{1}", PolozkaSalda?.BankovniUcet?.Cislo, PolozkaSalda?.BankovniUcet?.KodBanky);
            }
            set
            {
                // A write needs a ledger item, so a null value or a missing item leaves everything
                // as it was. The account object is created in this invoice's Session on the first
                // write.
                if (value != null && PolozkaSalda != null)
                {
                    if (PolozkaSalda.BankovniUcet == null)
                    {
                        PolozkaSalda.BankovniUcet = new BankovniUcet(this.Session);
                    }
                    // Splits on '/': "12345/6789" sets Cislo to 12345 and KodBanky to 6789.
                    // "12345" sets only Cislo and keeps the old bank code, and text after a second
                    // slash is dropped.
                    string[] BUvratkyC = value.Split('/');
                    PolozkaSalda.BankovniUcet.Cislo = BUvratkyC[0];
                    if (BUvratkyC.Length > 1)
                    {
                        PolozkaSalda.BankovniUcet.KodBanky = BUvratkyC[1];
                    }
                }
            }
        }

		/// <summary>
		/// IBAN of the same ledger-item account that BUvratkyCislo uses. It reads as an empty
		/// string when the item or account is missing, and the setter creates the account on demand
		/// exactly as there.
		/// </summary>
		[AXBindable("IBAN")]
		[NonPersistent]
        public string BUvratkyIBAN
        {
            get
            {
                return String.Format("{0}", PolozkaSalda?.BankovniUcet?.IBAN);
            }
            set
            {
                if (value != null && PolozkaSalda != null)
                {
                    if (PolozkaSalda.BankovniUcet == null)
                    {
                        PolozkaSalda.BankovniUcet = new BankovniUcet(this.Session);
                    }
                    PolozkaSalda.BankovniUcet.IBAN = value;
                }
            }
        }


        /// <summary>
        /// BIC of that same account, with the same empty-string read and create-on-write rules as
        /// BUvratkyIBAN.
        /// </summary>
        [AXBindable("BIC")]
        [NonPersistent]
        public string BUvratkyBIC
        {
            get
            {
                return String.Format("{0}", PolozkaSalda?.BankovniUcet?.BIC);
            }
            set
            {
                if (value != null && PolozkaSalda != null)
                {
                    if (PolozkaSalda.BankovniUcet == null)
                    {
                        PolozkaSalda.BankovniUcet = new BankovniUcet(this.Session);
                    }
                    PolozkaSalda.BankovniUcet.BIC = value;
                }
            }
        }

        /// <summary>
        /// Header subject of supply for DPH. PrepoctiDPH keys reverse-charge DPH rows by each
        /// line's own PredmetPlneniDPH, not by this member.
        /// </summary>
        private PredmetPlneniDPH _PredmetPlneniDPH;

        [AXBindable("Předmět plnění DPH")]
        public PredmetPlneniDPH PredmetPlneniDPH
        {
            get
            {
                return GetMemberValue<PredmetPlneniDPH>("PredmetPlneniDPH", ref _PredmetPlneniDPH);
            }
            set
            {
                SetMemberValue<PredmetPlneniDPH>("PredmetPlneniDPH", value, ref _PredmetPlneniDPH);
            }
        }


        /// <summary>
        /// Comma-separated distinct numbers of the Podklad documents behind the lines' groups, or
        /// null when no line has one. Lines with Podklad numbers 5, 5 and 7 give "5, 7". The Any
        /// check matters because Aggregate without a seed throws on an empty sequence.
        /// </summary>
        [AXBindable("Dodáno dod. listy")]
        [NonPersistent]
        public string DodanoDodacimiListy
        {
            get
            {
                if (Radky.Any(x => x.Skupina?.Podklad != null))
                {
                    return Radky.Where(x => x.Skupina?.Podklad != null).Select(x => x.Skupina?.Podklad?.Cislo.ToString()).Distinct().Aggregate((x, y) => x + ", " + y);
                }
                return null;
            }
        }


        /// <summary>
        /// Same pattern for the lines' Zakazka numbers: distinct values in line order, joined with
        /// ", ", or null when no line has a Zakazka.
        /// </summary>
        [AXBindable("Dodáno zakázky")]
        [NonPersistent]
        public string DodanoNaZakazky
        {
            get
            {
                if (Radky.Any(x => x.Zakazka != null))
                {
                    return Radky.Where(x => x.Zakazka != null).Select(x => x.Zakazka.Cislo.ToString()).Distinct().Aggregate((x, y) => x + ", " + y);
                }
                return null;
            }
        }


        /// <summary>
        /// Joins HS_Obj values from two sources. The first is the documents of the requests behind
        /// every movement of each line's Podklad. The second, for a Podklad whose movements all
        /// lack a request, is the HS_Obj of the Podklad itself. Union already drops duplicates, and
        /// DefaultIfEmpty adds one null when the second source is empty, so Aggregate never meets
        /// an empty sequence.
        /// </summary>
        [AXBindable("Dodáno dle objednávek")]
        [NonPersistent]
        public string DodanoDleHSObjzObjednavek
        {
            get
            {
                if (Radky.Any(x => x.Skupina?.Podklad != null))
                {
                    return Radky.Where(x => x.Skupina?.Podklad != null).SelectMany(x => x.Skupina?.Podklad?.PohybyProduktu.Select(y => y.Pozadavek?.Doklad?.HS_Obj))?.Union(Radky.Where(x => x.Skupina?.Podklad != null && x.Skupina.Podklad.PohybyProduktu.All(y => y.Pozadavek == null)).Select(y => y.Skupina.Podklad.HS_Obj).DefaultIfEmpty())?.Distinct().Aggregate((x, y) => x + ", " + y);
                }
                return null;
            }
        }

        /// <summary>
        /// Joins the DopravniDispozice of the request documents behind the movements of every
        /// line's Podklad, dropping duplicates. A movement without a request contributes a null
        /// entry, and DefaultIfEmpty keeps Aggregate from meeting an empty sequence.
        /// </summary>
        [AXBindable("Dodáno dle dopr. dispozice")]
        [NonPersistent]
        public string DodanoDleDopravniDispoziceObjednavek
        {
            get
            {
                if (Radky.Any(x => x.Skupina?.Podklad != null))
                {
                    return Radky.Where(x => x.Skupina?.Podklad != null).SelectMany(x => x.Skupina?.Podklad?.PohybyProduktu.Select(y => y.Pozadavek?.Doklad?.DopravniDispozice)).DefaultIfEmpty().Distinct().Aggregate((x, y) => x + ", " + y);
                }
                return null;
            }
        }

        /// <summary>
        /// Ledger movement of the receivable. nastavPohledavku fills it and its PolozkaSalda from
        /// the header, and ZuctujRadkyFaktury takes the receivable's ledger item from it.
        /// </summary>
        private PohybSaldokonta _PohybSaldokonta;

        [AXBindable("PohybSaldokonta")]
        [NeKopirovat()]
        [DoNotAutoGenerate]
        public PohybSaldokonta PohybSaldokonta
        {
            get
            {
                return GetMemberValue<PohybSaldokonta>("PohybSaldokonta", ref _PohybSaldokonta);
            }
            set
            {
                SetMemberValue<PohybSaldokonta>("PohybSaldokonta", value, ref _PohybSaldokonta);
            }
        }

        private PokladniDoklad _PokladniDoklad;
        [AXBindable("Pokladní doklad")]
        [VynutitSpusteniLogiky]
        [NeKopirovat()]
        public PokladniDoklad PokladniDoklad
        {
            get
            {
                return GetMemberValue<PokladniDoklad>("PokladniDoklad", ref _PokladniDoklad);
            }
            set
            {
                SetMemberValue<PokladniDoklad>("PokladniDoklad", value, ref _PokladniDoklad);
            }
        }

        /// <summary>
        /// Ledger item of the receivable. The getter falls back to PohybSaldokonta.PolozkaSalda
        /// only when nothing was assigned and Space is null. Once Space is set, it returns the
        /// assigned field, which may be null even though the movement has an item. The setter
        /// stores the value locally and leaves PohybSaldokonta unchanged.
        /// </summary>
        [AXBindable("Položka salda")]
        [PersistentAlias("PohybSaldokonta.PolozkaSalda")]
        public PolozkaSaldokonta PolozkaSalda
        {
            get
            {
                if (_PolozkaSalda == null && Space == null)
                {
                    return PohybSaldokonta?.PolozkaSalda;
                }
                else
                {
                    return _PolozkaSalda;
                }
            }
            set
            {
                _PolozkaSalda = value;
            }
        }

        /// <summary>
        /// Plain field behind PolozkaSalda. It is assigned directly rather than through
        /// SetMemberValue.
        /// </summary>
        private PolozkaSaldokonta _PolozkaSalda;

        /// <summary>
        /// Payment text for the QR code. It is built by DejSpdQrKodPlatby for every currency, from
        /// the header BankovniUcet, the amount after advance deduction, and the ledger item's
        /// variable, constant and specific symbols.
        /// </summary>
        [AXBindable("QR kód")]
        public string QRkod
        {
            get
            {
                return SpolecneFunkce.DejSpdQrKodPlatby(BankovniUcet, CastkaPoOdpoctuZalohy, Mena, PolozkaSalda?.VariabilniSymbol, PolozkaSalda?.KonstantniSymbol, PolozkaSalda?.SpecifickySymbol);
            }
        }

        /// <summary>
        /// Renders the payment QR code as an image and picks the payload by currency and customer
        /// country. CZK goes to DejSpdQrKodPlatby with all three symbols. Any other currency for a
        /// customer whose seat is in "SK" goes to DejPayBySquareKodPlatby, and everything else goes
        /// to DejEpcQrKodPlatby. The last two pass the licence owner's firm name and only the
        /// variable symbol.
        /// </summary>
        [AXBindable("QR kód obrázek")]
        public DevExpress.XtraPrinting.Drawing.ImageSource QRKodObrazek
        {
            get
            {
                string epcData;
                // A null Mena is not CZK and passes on to the country test. A missing seat or
                // country makes that test false as well, which leads to the last branch.
                if (Mena?.ISOKod == "CZK")
                {
                    epcData = SpolecneFunkce.DejSpdQrKodPlatby(BankovniUcet, CastkaPoOdpoctuZalohy, Mena, PolozkaSalda?.VariabilniSymbol, PolozkaSalda?.KonstantniSymbol, PolozkaSalda?.SpecifickySymbol);
                }
                else if (SubjektSidlo?.Zeme?.Kod == "SK")
                {
                    epcData = SpolecneFunkce.DejPayBySquareKodPlatby(BankovniUcet, SupervisorKlasikCore.FirmaMajiteleLicence.Nazev, "", CastkaPoOdpoctuZalohy, Mena, PolozkaSalda?.VariabilniSymbol);
                }
                else
                {
                    epcData = SpolecneFunkce.DejEpcQrKodPlatby(BankovniUcet, SupervisorKlasikCore.FirmaMajiteleLicence.Nazev, "", CastkaPoOdpoctuZalohy, Mena, PolozkaSalda?.VariabilniSymbol);
                }


                // QRCoder encodes the text at error-correction level Q and draws a PNG with 20
                // pixels per module. Generator, data and renderer are disposed once the bytes
                // exist, and the bytes reach DevExpress printing through a MemoryStream.
                using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
                using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(epcData, QRCodeGenerator.ECCLevel.Q))
                using (PngByteQRCode qrCode = new PngByteQRCode(qrCodeData))
                {
                    byte[] qrCodeAsPngByteArr = qrCode.GetGraphic(20);
                    return new DevExpress.XtraPrinting.Drawing.ImageSource(DevExpress.Drawing.DXImage.FromStream(new MemoryStream(qrCodeAsPngByteArr)));
                }
            }
        }

        /// <summary>
        /// Intrastat members: delivery terms here, then transaction nature and transport mode
        /// below, each a plain reference kept through the member accessors.
        /// </summary>
        private DodaciPodminkyIntrastat _DodaciPodminky;

        [AXBindable("Dodací podmínky")]
        public DodaciPodminkyIntrastat DodaciPodminky
        {
            get
            {
                return GetMemberValue<DodaciPodminkyIntrastat>("DodaciPodminky", ref _DodaciPodminky);
            }
            set
            {
                SetMemberValue<DodaciPodminkyIntrastat>("DodaciPodminky", value, ref _DodaciPodminky);
            }
        }

        private TransakceIntrastat _transakce;

        [AXBindable("Charakter transakce")]
        public TransakceIntrastat Transakce
        {
            get
            {
                return GetMemberValue<TransakceIntrastat>("Transakce", ref _transakce);
            }
            set
            {
                SetMemberValue<TransakceIntrastat>("Transakce", value, ref _transakce);
            }
        }

        private DruhDopravyIntrastat _DruhDopravy;

        [AXBindable("Druh dopravy")]
        public DruhDopravyIntrastat DruhDopravy
        {
            get
            {
                return GetMemberValue<DruhDopravyIntrastat>("DruhDopravy", ref _DruhDopravy);
            }
            set
            {
                SetMemberValue<DruhDopravyIntrastat>("DruhDopravy", value, ref _DruhDopravy);
            }
        }

        /// <summary>
        /// Invoice lines in the FV-RadkyFV association, whose name must match the one declared on
        /// RadekFakturyVystavene. Outside loading, every read first loads Skupiny, so code that
        /// follows a line to its Skupina finds the groups already in memory. The IsLoading check
        /// keeps that load out of object loading itself.
        /// </summary>
        [Association("FV-RadkyFV")]
        [AXBindable("Řádky")]
        [PevnaVazba]
        public XPCollection<RadekFakturyVystavene> Radky
        {
            get
            {
                if (this.IsLoading == false)
                {
                    this.Skupiny.Load();
                }
                return GetCollection<RadekFakturyVystavene>("Radky");
            }
        }

        /// <summary>
        /// Line groups in the FV-SkupinyFV association. Both credit-note builders put every copied
        /// line into one new group of this type.
        /// </summary>
        [Association("FV-SkupinyFV")]
        [AXBindable("Skupiny")]
        [NeKopirovat()]
        [PevnaVazba]
        public XPCollection<SkupinaFakturyVystavene> Skupiny
        {
            get
            {
                return GetCollection<SkupinaFakturyVystavene>("Skupiny");
            }
        }

        /// <summary>
        /// Receivable account. ZuctujRadkyFaktury refuses to post when it is missing or not
        /// saldokontní, and nastavPohledavku copies it to the ledger item's Ucet.
        /// </summary>
        private Ucet _UcetPohledavky;

        [AXBindable("Účet pohledávky")]
        public Ucet UcetPohledavky
        {
            get
            {
                return GetMemberValue<Ucet>("UcetPohledavky", ref _UcetPohledavky);
            }
            set
            {
                SetMemberValue<Ucet>("UcetPohledavky", value, ref _UcetPohledavky);
            }
        }

        #endregion

        #region Nepersistentní Atributy

        /// <summary>
        /// Due date evaluated from the alias path PolozkaSalda.DatumSplatnosti. The payment date,
        /// paid and open amounts and the paid flag below work the same way and have no setters.
        /// </summary>
        [AXBindable("Splatna")]
        [PersistentAlias("PolozkaSalda.DatumSplatnosti")]
        public DateTime Splatna
        {
            get
            {
                return AXEvaluateAlias<DateTime>("Splatna");
            }
        }

        [AXBindable("Uhrazeno dne")]
        [PersistentAlias("PolozkaSalda.DatumUhrady")]
        public DateTime DatumUhrady
        {
            get
            {
                return AXEvaluateAlias<DateTime>("DatumUhrady");
            }
        }

        [AXBindable("Uhrazena částka")]
        [PersistentAlias("PolozkaSalda.CastkaUhrazeno")]
        public decimal CastkaUhrazeno
        {
            get
            {
                return AXEvaluateAlias<decimal>("CastkaUhrazeno");
            }
        }

        [AXBindable("Zbýva uhradit")]
        [PersistentAlias("PolozkaSalda.CastkaZbyvaUhradit")]
        public decimal CastkaZbyvaUhradit
        {
            get
            {
                return AXEvaluateAlias<decimal>("CastkaZbyvaUhradit");
            }
        }

        [AXBindable("Uhrazena?")]
        [PersistentAlias("PolozkaSalda.JeUhrazena")]
        public bool JeUhrazena
        {
            get
            {
                return AXEvaluateAlias<bool>("JeUhrazena");
            }
        }

        /// <summary>
        /// Value read from the SupervisorKlasikCore settings on every access, so it follows the
        /// current setting rather than a value stored with the invoice.
        /// </summary>
        [NonPersistent]
        [AXBindable("Sazba daně lih")]
        public decimal SazbaDaneLih
        {
            get
            {
                return SupervisorKlasikCore.Nastaveni.SazbaSpotrebniDaneLih;
            }
        }

        #endregion

        /// <summary>
        /// Returns the last invoice line, or null when there are none. Reading Radky here also
        /// loads Skupiny.
        /// </summary>
        public override Object DejPredchazejiciRadek()
        {
            return Radky.LastOrDefault();
        }

        /// <summary>
        /// Search keywords. In detailed mode the base list is extended with each line's product
        /// code, EAN, both texts, note, product object and series. Union removes duplicates across
        /// all of them, so null values collapse into a single entry.
        /// </summary>
        public override List<Object> DejObjektyKlicovychSlov( bool detailni = true)
        {
            if (detailni)
            {
                // Radky is read once into a local, so its getter and the Skupiny load behind it
                // run once for all seven projections.
                var RadkyFaktury = Radky;
                return base.DejObjektyKlicovychSlov(detailni).Union(RadkyFaktury.Select(x => x.Produkt?.Kod)).Union(RadkyFaktury.Select(x => x.Produkt?.EAN)).Union(RadkyFaktury.Select(x => x.Text)).Union(RadkyFaktury.Select(x => x.Poznamka)).Union(RadkyFaktury.Select(x => x.Produkt)).Union(RadkyFaktury.Select(x => x.Serie)).Union(RadkyFaktury.Select(x => x.Text2)).ToList();
            }
            else
            {
                return base.DejObjektyKlicovychSlov(detailni);
            }
        }

        /// <summary>
        /// Pairs a cost centre with a relative weight. Weights matter only as shares of their sum,
        /// because RozdelCastkuVynosu divides by the total: 600 and 300 mean two thirds and one
        /// third, and a lone entry uses weight 1.
        /// </summary>
        private sealed class RozdeleniVynosuPrace
        {
            public RozdeleniVynosuPrace(Stredisko stredisko, decimal vaha)
            {
                Stredisko = stredisko;
                Vaha = vaha;
            }

            public Stredisko Stredisko { get; }

            public decimal Vaha { get; }
        }

        /// <summary>
        /// Loading from issue slips is done by FakturaVystavenaValidace. When DejValidace yields
        /// none, the method returns false and leaves chyba untouched. The delivery-note and
        /// work-report loaders below follow the same rule.
        /// </summary>
        public bool NactiPohybyZVydejek(IEnumerable<Int32> KliceVydejekKNacteni, ref String chyba)
        {
            if (DejValidace<FakturaVystavenaValidace>() is FakturaVystavenaValidace validace)
            {
                return validace.NactiPohybyZVydejek(this, KliceVydejekKNacteni, ref chyba);
            }
            return false;
        }

        /// <summary>
        /// Delivery notes are given by key and passed on unchanged.
        /// </summary>
        public bool NactiPohybyZDodacichListu(IEnumerable<Int32> KliceDodacichListuKNacteni, ref String chyba)
        {
            if (DejValidace<FakturaVystavenaValidace>() is FakturaVystavenaValidace validace)
            {
                return validace.NactiPohybyZDodacichListu(this, KliceDodacichListuKNacteni, ref chyba);
            }
            return false;
        }

        public bool NactiPohybyZDodacichListu(IEnumerable<DodaciList> dodacichListyKNacteni, ref String chyba)
        {
            if (DejValidace<FakturaVystavenaValidace>() is FakturaVystavenaValidace validace)
            {
                return validace.NactiPohybyZDodacichListu(this, dodacichListyKNacteni, ref chyba);
            }
            return false;
        }

        /// <summary>
        /// A single delivery note is wrapped in a one-element array, so the collection overload of
        /// the validation does the work.
        /// </summary>
        public bool NactiPohybyZDodacichListu(DodaciList dodacichList, ref String chyba)
        {
            if (DejValidace<FakturaVystavenaValidace>() is FakturaVystavenaValidace validace)
            {
                return validace.NactiPohybyZDodacichListu(this, new DodaciList[] { dodacichList }, ref chyba);
            }
            return false;
        }

        /// <summary>
        /// varianta is passed through as given and is null by default.
        /// </summary>
        public bool NactiPohybyZVykazuPrace(IEnumerable<Int32> KlicePohybupraciKNacteni, ref String chyba, String varianta = null)
        {
            if (DejValidace<FakturaVystavenaValidace>() is FakturaVystavenaValidace validace)
            {
                return validace.NactiPohybyZVykazuPrace(this, KlicePohybupraciKNacteni, ref chyba, varianta);
            }
            return false;
        }

        /// <summary>
        /// Copies header values into the receivable's ledger item and movement. It does nothing
        /// unless both PohybSaldokonta and its PolozkaSalda exist. PrepoctiDoklad and
        /// ZuctujRadkyFaktury call it, so the ledger item matches the header before totals are
        /// reused or entries are posted.
        /// </summary>
        public void nastavPohledavku()
        {
            FakturaVystavena faktura = this;
            if (faktura.PohybSaldokonta != null && faktura.PohybSaldokonta.PolozkaSalda != null)
            {

                PolozkaSaldokonta polozkaPohledavky = faktura.PohybSaldokonta.PolozkaSalda;
                polozkaPohledavky.Doklad = faktura;
                // The item code is "P", the accounting year of the series, a dash and the invoice
                // number, so number 15 in year Y gives "PY-15".
                polozkaPohledavky.Polozka = String.Format("P{0}-{1}", faktura.Rada.UcetniRok.Rok, faktura.Cislo);
                // VariabilniSymbol reads this same ledger item, so an existing symbol is kept and
                // only a blank one is replaced by the invoice number.
                if (String.IsNullOrWhiteSpace(faktura.VariabilniSymbol))
                {
                    polozkaPohledavky.VariabilniSymbol = faktura.Cislo.ToString();
                }
                else
                {
                    polozkaPohledavky.VariabilniSymbol = faktura.VariabilniSymbol;
                }
                polozkaPohledavky.DatumZapisu = faktura.Datum;
                polozkaPohledavky.Subjekt = faktura.PravniSubjekt;
                polozkaPohledavky.NazevSubjektu = faktura.PravniSubjektJmeno;
                polozkaPohledavky.CastkaPredpis = faktura.Castka;
                polozkaPohledavky.Mena = faktura.Mena;
                // The rate is copied when the currency is national or unset, when the two rates
                // agree after rounding, or when the item has no revaluation (Preceneni) dated on
                // or after the invoice date. A foreign-currency item with a differing rate and a
                // later revaluation keeps its own rate.
                if ((faktura.Mena?.JeNarodniMena ?? true) || (AXMath.Round((double)polozkaPohledavky.KurzMeny, 4) == AXMath.Round((double)faktura.KurzMeny, 0) || !polozkaPohledavky.Preceneni.Any(x => x.Doklad.Datum.Date >= faktura.Datum.Date)))
                {
                    polozkaPohledavky.KurzMeny = faktura.KurzMeny;
                }
                polozkaPohledavky.ZpusobUhrady = faktura.ZpusobUhrady;
                polozkaPohledavky.Text = faktura.Popis;
                polozkaPohledavky.Ucet = faktura.UcetPohledavky;

                // The movement's date, amount and rate follow the header. The document-side
                // amount, rate and currency get the same values, so both sides agree after each
                // call.
                faktura.PohybSaldokonta.Datum = faktura.Datum;
                faktura.PohybSaldokonta.Castka = faktura.Castka;
                faktura.PohybSaldokonta.KurzMeny = faktura.KurzMeny;

                faktura.PohybSaldokonta.CastkaNaDokladu = faktura.Castka;
                faktura.PohybSaldokonta.KurzDokladu = faktura.KurzMeny;
                faktura.PohybSaldokonta.MenaDokladu = faktura.Mena;
            }
        }

        /// <summary>
        /// The base recalculation runs first, then PrepoctiDPH, which sets CastkaBezDPH, CastkaDPH
        /// and CastkaZaokrouhleni. nastavPohledavku runs last, so the ledger item and movement
        /// receive the header values after the DPH step has updated them.
        /// </summary>
        public override void PrepoctiDoklad()
        {
            base.PrepoctiDoklad();

            PrepoctiDPH();

            nastavPohledavku();

        }

        /// <summary>
        /// Rebuilds the DPH rows and sets the DPH totals and rounding. In automatic mode
        /// (ManualniKorekceDPH false), own rows are zeroed and refilled from the lines, advance
        /// rows are refreshed by DoplnDPHPodleZaloh, and tax is computed per row. In manual mode
        /// the entered values stay and only zero rows are removed. Both modes end by converting
        /// rows to national currency and computing the rounding.
        /// </summary>
        public void PrepoctiDPH()
        {
            decimal zaklad = 0;
            decimal dan = 0;

            if (ManualniKorekceDPH == false)
            {

                // Only rows without an advance invoice are zeroed here. Advance rows are reset and
                // refilled by DoplnDPHPodleZaloh.
                foreach (RadekDPH vsechnyRadkyDPH in RadkyDPH.Where(x => x.DokladZaloha == null))
                {
                    vsechnyRadkyDPH.ZakladCM = 0;
                    vsechnyRadkyDPH.DanPovinnostCM = 0;
                    vsechnyRadkyDPH.DanOdpocetCM = 0;
                }

                foreach (RadekFakturyVystavene radek in Radky)
                {
                    // A line without a DPH group adds to no row.
                    if (radek.SkupinaDPH != null)
                    {
                        RadekDPH radekDPH = null;
                        // Reverse-charge groups keep one row per subject of supply, compared by
                        // Oid. Lines without a subject share the row whose PredmetPlneni is null.
                        // Other groups use one row per group.
                        if (radek.SkupinaDPH.JePrenesenaDanovaPovinnost)
                        {
                            if (radek.PredmetPlneniDPH != null)
                            {
                                radekDPH = RadkyDPH.FirstOrDefault(x => x.JeProSkupinuBezZalohy(radek.SkupinaDPH) && x.PredmetPlneni != null && x.PredmetPlneni.Oid == radek.PredmetPlneniDPH.Oid);
                            }
                            else
                            {
                                radekDPH = RadkyDPH.FirstOrDefault(x => x.JeProSkupinuBezZalohy(radek.SkupinaDPH) && x.PredmetPlneni == null);
                            }
                        }
                        else
                        {
                            radekDPH = RadkyDPH.FirstOrDefault(x => x.JeProSkupinuBezZalohy(radek.SkupinaDPH));
                        }

                        // A missing row is created and added at once, so later lines with the same
                        // key find it and add to it.
                        if (radekDPH == null)
                        {
                            radekDPH = new RadekDPH(Session);
                            radekDPH.SkupinaDPH = radek.SkupinaDPH;
                            if (radekDPH.SkupinaDPH.JePrenesenaDanovaPovinnost)
                            {
                                radekDPH.PredmetPlneni = radek.PredmetPlneniDPH;
                            }
                            RadkyDPH.Add(radekDPH);
                        }
                        // ZakladCM sums the line amounts. When prices include DPH this is a gross
                        // sum, which is split into base and tax below.
                        radekDPH.ZakladCM = radekDPH.ZakladCM + radek.Castka;
                    }
                }

                // Runs after the line totals and before the per-row loop, so advance rows exist
                // and are current when the loop checks them against OdpoctyZaloh.
                DoplnDPHPodleZaloh();

                // ToList takes a snapshot, because Delete can change RadkyDPH while it is being
                // walked.
                foreach (RadekDPH radekDPH in RadkyDPH.ToList())
                {
                    if (radekDPH.DokladZaloha == null)
                    {
                        // A group whose lines net to zero, for example +500 and -500, loses its
                        // row.
                        if (radekDPH.ZakladCM == 0)
                        {
                            radekDPH.Delete();
                        }
                        else
                        {
                            // With prices including DPH, tax is gross times rate/(100+rate),
                            // rounded to 2 places, and the base is the remainder. Rate 21 and
                            // gross 121.00 give tax 21.00 and base 100.00.
                            if (JsouCenySDPH)
                            {
                                decimal danStornoDPH = 0;

                                // Koeficient mode rounds the ratio to 4 places first. 21/121 =
                                // 0.173553… becomes 0.1736, so gross 121.00 gives 21.0056, rounded
                                // to 21.01, and a base of 99.99 instead of 100.00.
                                if (RegistracekDPH != null && RegistracekDPH.VypocetShora == VypocetDPHShoraEnum.Koeficient)
                                {
                                    danStornoDPH = AXMath.Round(radekDPH.ZakladCM * Convert.ToDecimal(AXMath.Round((radekDPH.SkupinaDPH.Sazba / (100 + radekDPH.SkupinaDPH.Sazba)), 4)), 2);
                                }
                                else
                                {
                                    danStornoDPH = AXMath.Round(radekDPH.ZakladCM * Convert.ToDecimal(radekDPH.SkupinaDPH.Sazba / (100 + radekDPH.SkupinaDPH.Sazba)), 2);
                                }

                                radekDPH.DanPovinnostCM = danStornoDPH;
                                radekDPH.ZakladCM = radekDPH.ZakladCM - danStornoDPH;
                            }
                            else
                            {
                                // With prices excluding DPH, tax is base times rate/100, rounded
                                // to 2 places, so base 100.00 at rate 21 gives 21.00 and the base
                                // itself stays.
                                radekDPH.DanPovinnostCM = AXMath.Round(radekDPH.ZakladCM * (Convert.ToDecimal(radekDPH.SkupinaDPH.Sazba) / 100), 2);
                            }
                            // National-currency fields are refreshed by the row's own
                            // prepoctiNaNarodniMenu once its document-currency values are final.
                            radekDPH.prepoctiNaNarodniMenu();
                            // Only rows without an advance add to the totals, so advance
                            // deductions do not lower CastkaBezDPH or CastkaDPH.
                            zaklad = zaklad + radekDPH.ZakladCM;
                            dan = dan + radekDPH.DanPovinnostCM;
                        }
                    }
                    else
                    {
                        // An advance row survives only while some deduction still points to its
                        // advance invoice by Oid.
                        if (!OdpoctyZaloh.Any(x => x.ZalohovaFaktura != null && x.ZalohovaFaktura.Oid == radekDPH.DokladZaloha.Oid))
                        {
                            radekDPH.Delete();
                        }
                    }
                }

            }
            else
            {
                
                // Manual mode keeps the entered base and tax. ToList comes before Where, so
                // deleting zero rows does not disturb the walk. Advance rows are neither touched
                // nor counted here.
                foreach (RadekDPH radekDPH in RadkyDPH.ToList().Where(x => x.DokladZaloha == null))
                {
                    if (radekDPH.ZakladCM == 0)
                    {
                        radekDPH.Delete();
                    }
                    else
                    {
                        radekDPH.prepoctiNaNarodniMenu();

                        zaklad = zaklad + radekDPH.ZakladCM;
                        dan = dan + radekDPH.DanPovinnostCM;
                    }
                }
            }

            // The totals are assigned even when no row remains, in which case both become 0.
            CastkaBezDPH = zaklad;
            CastkaDPH = dan;

            int desetinnychMist = DesetinnychMistZaokrohleni;

            decimal zaokr = 0;
            decimal castkaBezZaokrouhleni;
            // The amount before rounding is base plus tax minus advance deduction, for example
            // 1000 + 210 - 300 = 910.
            castkaBezZaokrouhleni = zaklad + dan - CastkaOdpocetZalohy;
            // Special case for whole-unit rounding. When a positive invoice is outweighed by its
            // advance deduction by exactly 0.50, rounding is set to +0.50 so the payable becomes
            // zero. Base plus tax of 100.00 and a deduction of 100.50 give -0.50, hence rounding
            // of 0.50.
            if(zaklad + dan > 0 && CastkaOdpocetZalohy > 0 && castkaBezZaokrouhleni < 0
                && castkaBezZaokrouhleni == -0.5m && desetinnychMist == 0)
            {
                CastkaZaokrouhleni = -castkaBezZaokrouhleni ;
            } else
            {
                // The cash rule needs both currency and payment method. When either is missing,
                // the amount is rounded to DesetinnychMistZaokrohleni places.
                if (Mena != null && ZpusobUhrady != null)
                {
                    // Cash and cash-on-delivery (JeDobirka) payments use
                    // BLFaktury.ZaokrouhliCastkuHotove with the currency code. All other payment
                    // types round to the configured number of places.
                    if (ZpusobUhrady.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Hotově || ZpusobUhrady.JeDobirka)
                    {
                        zaokr = BLFaktury.ZaokrouhliCastkuHotove(castkaBezZaokrouhleni, Mena.Kod);
                    }
                    else
                    {
                        zaokr = AXMath.Round(castkaBezZaokrouhleni, desetinnychMist);
                    }
                }
                else
                {
                    zaokr = AXMath.Round(castkaBezZaokrouhleni, desetinnychMist);
                }
            
                // Rounding is stored as a difference: 1234.56 rounded to 0 places gives 1235 and a
                // CastkaZaokrouhleni of 0.44.
                CastkaZaokrouhleni = zaokr - castkaBezZaokrouhleni;
            }

        }

        /// <summary>
        /// Fills the EET record from the DPH rows. When JeTrzbaEET is set, the record is created if
        /// needed, all amounts are reset, and then they are summed by rate type from the rows'
        /// national-currency values. Rounding and the total are converted at the invoice rate, and
        /// any mismatch is pushed into the exempt amount. When JeTrzbaEET is not set, an existing
        /// record is deleted unless OpravaDokladuEET is true.
        /// </summary>
        public override void PrepoctiEET()
        {
            if (JeTrzbaEET == true)
            {
                // The new record is tied to this invoice before its header is filled.
                if(TrzbaEET == null)
                {
                    TrzbaEET = new TrzbaEET(Session);
                    TrzbaEET.Doklad = this;
                }

                // The header and sequence number are set only while the record is new, so a
                // recalculation after saving keeps them.
                if (TrzbaEET.IsNew)
                {
                    Rada?.ProfilEET?.NastavHlavickuTrzby(TrzbaEET);
                    TrzbaEET.PoradoveCislo = EvidencniCisloDD;
                }


                decimal daControl = 0;

                TrzbaEET.CastkaCelkem = 0;
                TrzbaEET.CastkaOsvobozeno = 0;
                TrzbaEET.ZakladZakladni = 0;
                TrzbaEET.DanZakladni = 0;
                TrzbaEET.ZakladSnizena = 0;
                TrzbaEET.DanSnizena = 0;
                TrzbaEET.ZakladDruhaSnizena = 0;
                TrzbaEET.DanDruhaSnizena = 0;

                // All rows are summed, including advance rows, which DoplnDPHPodleZaloh fills by
                // subtracting the deducted amounts. Rows without a group are skipped.
                foreach (RadekDPH radekDPH in RadkyDPH)
                {
                    if(radekDPH.SkupinaDPH != null)
                    {
                        if(radekDPH.SkupinaDPH.DruhSazby ==  DruhSazbyDPHEnum.Základní_sazba)
                        {
                            TrzbaEET.ZakladZakladni = TrzbaEET.ZakladZakladni + radekDPH.ZakladKC;
                            TrzbaEET.DanZakladni = TrzbaEET.DanZakladni + radekDPH.DanPovinnostKC;
                        }
                        else if (radekDPH.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                        {
                            TrzbaEET.ZakladSnizena = TrzbaEET.ZakladSnizena + radekDPH.ZakladKC;
                            TrzbaEET.DanSnizena = TrzbaEET.DanSnizena + radekDPH.DanPovinnostKC;
                        }
                        else if (radekDPH.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
                        {
                            TrzbaEET.ZakladDruhaSnizena = TrzbaEET.ZakladDruhaSnizena + radekDPH.ZakladKC;
                            TrzbaEET.DanDruhaSnizena = TrzbaEET.DanDruhaSnizena + radekDPH.DanPovinnostKC;
                        }
                        else
                        {
                            // Any other rate kind, including a group that is not subject to DPH,
                            // counts as exempt.
                            TrzbaEET.CastkaOsvobozeno = TrzbaEET.CastkaOsvobozeno + radekDPH.ZakladKC;
                        }
                    }

                }

                // NeprimaKotace means the rate is quoted inversely, so national amount = document
                // amount / rate; without it the amount is multiplied. 100 EUR at rate 25 gives
                // 2500, and with NeprimaKotace a rate of 0.04 gives the same 2500.
                if(SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                {
                    TrzbaEET.CastkaOsvobozeno     += Torravio.Framework.AXMath.Round(CastkaZaokrouhleni / Convert.ToDecimal(KurzMeny), 2);
                    TrzbaEET.CastkaCelkem = AXMath.Round(CastkaPoOdpoctuZalohy / Convert.ToDecimal(KurzMeny), 2); 
                }
                else
                {
                    TrzbaEET.CastkaOsvobozeno += Torravio.Framework.AXMath.Round(CastkaZaokrouhleni * Convert.ToDecimal(KurzMeny), 2);
                    TrzbaEET.CastkaCelkem = AXMath.Round(CastkaPoOdpoctuZalohy * Convert.ToDecimal(KurzMeny), 2);
                }

                daControl = TrzbaEET.CastkaOsvobozeno + TrzbaEET.ZakladZakladni + TrzbaEET.DanZakladni +
                    TrzbaEET.ZakladSnizena + TrzbaEET.DanSnizena + TrzbaEET.ZakladDruhaSnizena + TrzbaEET.DanDruhaSnizena;

                // The parts must add up to the total. With a total of 1210.00 and parts summing to
                // 1209.99, the exempt amount grows by 0.01, and a negative gap lowers it.
                if (TrzbaEET.CastkaCelkem != daControl)
                {
                    TrzbaEET.CastkaOsvobozeno = TrzbaEET.CastkaOsvobozeno +
                        (TrzbaEET.CastkaCelkem - daControl);
                }
            }
            else if (OpravaDokladuEET == false && TrzbaEET != null)
            {
                // The record is deleted and the reference cleared together, so a later call with
                // JeTrzbaEET on creates a fresh record.
                TrzbaEET.Delete();
                TrzbaEET = null;
            }
        }

        /// <summary>
        /// Marks the invoice as an accounting document when it has any line, advance deduction or
        /// DPH row. It marks the invoice as posted exactly when UcetniZapisy is not empty.
        /// </summary>
        public override void NastavUcetniDoklad()
        {
            if (Radky.Count > 0 || OdpoctyZaloh.Count > 0 || RadkyDPH.Count > 0)
            {
                JeUcetniDoklad = true;
            }
            else
            {
                JeUcetniDoklad = false;
            }

            if (UcetniZapisy.Count == 0)
            {
                JeZuctovan = false;
            }
            else
            {
                JeZuctovan = true;
            }

        }


        /// <summary>
        /// Reposts the invoice from scratch. PotlacitDoplneniUcetnichZapisu is held true while
        /// entries are rebuilt and then restored to its earlier value. Existing entries are deleted
        /// before ZuctujRadkyFaktury runs, so reposting does not stack a second set, and
        /// PrepoctiModryUcetniZapis runs even when posting failed.
        /// </summary>
        public override bool ZuctujDoklad(ref String chyby)
        {
            bool PotlacitDoplneniUcetnichZapisupuvodni = PotlacitDoplneniUcetnichZapisu;
            PotlacitDoplneniUcetnichZapisu = true;
            // chyby is cleared, so the caller sees only this run's messages, which
            // ZuctujRadkyFaktury appends to.
            chyby = "";
            bool uspech = true;
            Session.Delete(UcetniZapisy);

            uspech = ZuctujRadkyFaktury(ref chyby);


            PrepoctiModryUcetniZapis();

            // JeZuctovan here follows the posting result, not whether entries exist as in
            // NastavUcetniDoklad.
            JeZuctovan = uspech;

            PotlacitDoplneniUcetnichZapisu = PotlacitDoplneniUcetnichZapisupuvodni;

            return uspech;

        }

        /// <summary>
        /// Works out how each eligible line's revenue splits among cost centres, and which
        /// flat-rate work movements must be linked to requests. A line finds its requests through
        /// product movements on its Podklad with the same product and job. Ordinary lines weigh
        /// centres by approved work, and flat-rate products go to RozdeleniVynosuPausalniPrace.
        /// Returns false with chyba on the first problem, and true with empty results when nothing
        /// applies. Lines absent from the result keep their own centre.
        /// </summary>
        private Boolean ZkusNacistRozdeleniVynosuPrace(
            out Dictionary<RadekFakturyVystavene, List<RozdeleniVynosuPrace>> rozdeleniPodleRadku,
            out Dictionary<Int32, Int32> pausalniVazby,
            out String chyba)
        {
            rozdeleniPodleRadku = new();
            pausalniVazby = new();
            chyba = null;

            // Eligible lines have a non-zero amount (the same test ZuctujRadkyFaktury uses), a
            // Podklad behind their group, a product and a job.
            List<RadekFakturyVystavene> radkyProRozdeleniVynosu = Radky
                .Where(x => JeRadekProRozdeleniVynosu(x.Castka) && x.Skupina?.Podklad != null
                    && x.Produkt != null && x.Zakazka != null)
                .ToList();

            if (!radkyProRozdeleniVynosu.Any())
            {
                return true;
            }

            List<Int32> podkladyOids = radkyProRozdeleniVynosu
                .Select(x => x.Skupina.Podklad.Oid)
                .Distinct()
                .ToList();

            // One query fetches every relevant movement as Oid tuples, so the matching below runs
            // in memory.
            var vazbyNaPozadavky = Session.Query<PohybProduktu>()
                .Where(x => podkladyOids.Contains(x.Doklad.Oid) && x.Pozadavek != null
                    && x.Produkt != null && x.Zakazka != null)
                .Select(x => new
                {
                    PodkladOid = x.Doklad.Oid,
                    ProduktOid = x.Produkt.Oid,
                    ZakazkaOid = x.Zakazka.Oid,
                    PozadavekOid = x.Pozadavek.Oid
                })
                .ToList();

            // Each line gets the distinct requests of movements that match its Podklad, product
            // and job. Lines with none are dropped and keep their own centre.
            var radkySPozadavky = radkyProRozdeleniVynosu
                .Select(x => new
                {
                    Radek = x,
                    Pozadavky = vazbyNaPozadavky
                        .Where(v => v.PodkladOid == x.Skupina.Podklad.Oid
                            && v.ProduktOid == x.Produkt.Oid
                            && v.ZakazkaOid == x.Zakazka.Oid)
                        .Select(v => v.PozadavekOid)
                        .Distinct()
                        .ToList()
                })
                .Where(x => x.Pozadavky.Any())
                .ToList();

            // Lines are divided by product code, and flat-rate products follow a separate path
            // with their own data below.
            var radkyStandardnihoRozdeleni = radkySPozadavky
                .Where(x => !RozdeleniVynosuPausalniPrace.JePausalniProdukt(x.Radek.Produkt.Kod))
                .ToList();
            var radkyPausalnihoRozdeleni = radkySPozadavky
                .Where(x => RozdeleniVynosuPausalniPrace.JePausalniProdukt(x.Radek.Produkt.Kod))
                .ToList();

            var pozadavkyOids = radkyStandardnihoRozdeleni
                .SelectMany(x => x.Pozadavky)
                .Distinct()
                .ToList();

            // Only approved work movements on the standard lines' requests count. Hours and centre
            // may be null and are checked per line.
            var pohybyPrace = Session.Query<PohybPrace>()
                .Where(x => x.PozadavekRadek != null && pozadavkyOids.Contains(x.PozadavekRadek.Oid) && x.Schvaleno == true)
                .Select(x => new
                {
                    PohybOid = x.Oid,
                    PozadavekOid = x.PozadavekRadek.Oid,
                    StrediskoOid = x.Stredisko != null ? (int?)x.Stredisko.Oid : null,
                    x.FakturacniHodiny,
                    x.CenaNaklad
                })
                .ToList();

            // Flat-rate work is read for the calendar month of DUZP, from its first day up to, but
            // not including, the first day of the next month.
            int rokVynosu = DUZP.Year;
            int mesicVynosu = DUZP.Month;
            var pausalDatumOd = new DateTime(rokVynosu, mesicVynosu, 1);
            var pausalDatumDo = pausalDatumOd.AddMonths(1);

            var pausalniZakazkyOids = radkyPausalnihoRozdeleni
                .Select(x => x.Radek.Zakazka.Oid)
                .Distinct()
                .ToList();

            List<PodkladPausalniPrace> pausalniPohyby = new();
            if (pausalniZakazkyOids.Any())
            {
                // For flat-rate jobs, every work movement in that month is read, whatever its
                // approval, billing flag or request link. These fields go to Spocitej together
                // with the rest.
                pausalniPohyby.AddRange(Session.Query<PohybPrace>()
                    .Where(x => x.Zakazka != null && pausalniZakazkyOids.Contains(x.Zakazka.Oid)
                        && x.Datum >= pausalDatumOd && x.Datum < pausalDatumDo)
                    .Select(x => new PodkladPausalniPrace
                    {
                        PohybOid = x.Oid,
                        ZakazkaOid = x.Zakazka.Oid,
                        Datum = x.Datum,
                        Schvaleno = x.Schvaleno,
                        Fakturovat = x.Fakturovat,
                        ProduktTypuPraceKod = x.TypPrace != null && x.TypPrace.Produkt != null
                            ? x.TypPrace.Produkt.Kod
                            : null,
                        KodKataloguPrace = x.Prace != null ? x.Prace.Kod : null,
                        PozadavekOid = x.PozadavekRadek != null ? (int?)x.PozadavekRadek.Oid : null,
                        StrediskoOid = x.Stredisko != null ? (int?)x.Stredisko.Oid : null,
                        Hodin = x.Hodin,
                        CenaNaklad = x.CenaNaklad
                    })
                    .ToList());
            }

            // A lookup returns an empty sequence for a request with no movements, so the per-line
            // SelectMany needs no key check.
            var pohybyPodlePozadavku = pohybyPrace.ToLookup(x => x.PozadavekOid);
            // The centres of both kinds of movement are loaded together in one query, which is
            // skipped when there are none. Both loops below index this dictionary.
            var strediskaOids = pohybyPrace
                .Where(x => x.StrediskoOid.HasValue)
                .Select(x => x.StrediskoOid.Value)
                .Concat(pausalniPohyby.Where(x => x.StrediskoOid.HasValue).Select(x => x.StrediskoOid.Value))
                .Distinct()
                .ToList();

            Dictionary<Int32, Stredisko> strediska = strediskaOids.Count == 0
                ? new()
                : Session.Query<Stredisko>()
                    .Where(x => strediskaOids.Contains(x.Oid))
                    .ToDictionary(x => x.Oid);

            foreach (var radekSPozadavky in radkyStandardnihoRozdeleni)
            {
                // A movement reachable through several of the line's requests is counted once,
                // grouped by its Oid.
                var vsechnyPohyby = radekSPozadavky.Pozadavky
                    .SelectMany(x => pohybyPodlePozadavku[x])
                    .GroupBy(x => x.PohybOid)
                    .Select(x => x.First())
                    .ToList();

                // A line whose requests have no approved movement keeps its own centre.
                if (!vsechnyPohyby.Any())
                {
                    continue;
                }

                // A movement without a centre stops the whole posting, because its share could not
                // be placed.
                var pohybBezStrediska = vsechnyPohyby.FirstOrDefault(x => !x.StrediskoOid.HasValue);
                if (pohybBezStrediska != null)
                {
                    chyba = $"Řádek faktury {radekSPozadavky.Radek.CisloRadku}: pohyb práce {pohybBezStrediska.PohybOid} nemá účetní středisko.";
                    return false;
                }

                // Groups are ordered by centre Oid, so the last share, which absorbs rounding in
                // RozdelCastkuVynosu, goes to the highest Oid.
                var skupinyPodleStrediska = vsechnyPohyby
                    .GroupBy(x => x.StrediskoOid.Value)
                    .OrderBy(x => x.Key)
                    .ToList();

                // A single centre takes the whole amount with weight 1, so hours and cost rate are
                // not checked.
                if (skupinyPodleStrediska.Count == 1)
                {
                    var jedineStredisko = strediska[skupinyPodleStrediska[0].Key];
                    rozdeleniPodleRadku[radekSPozadavky.Radek] = new()
                    {
                        new RozdeleniVynosuPrace(jedineStredisko, 1)
                    };
                    continue;
                }

                // With several centres, every movement needs positive billable hours and a
                // positive cost rate, because the weight is their product.
                var chybnyPohyb = vsechnyPohyby.FirstOrDefault(x => !x.FakturacniHodiny.HasValue || x.FakturacniHodiny.Value <= 0 || x.CenaNaklad <= 0);
                if (chybnyPohyb != null)
                {
                    chyba = $"Řádek faktury {radekSPozadavky.Radek.CisloRadku}: pohyb práce {chybnyPohyb.PohybOid} nemá kladné fakturační hodiny nebo nákladovou sazbu.";
                    return false;
                }

                // The weight per centre is the sum of hours times cost rate. 2 h at 300 plus 1 h
                // at 300 on centre A, against 1 h at 300 on centre B, gives 900 and 300, a 3:1
                // split.
                var rozdeleni = skupinyPodleStrediska
                    .Select(x => new RozdeleniVynosuPrace(
                        strediska[x.Key],
                        x.Sum(y => Convert.ToDecimal(y.FakturacniHodiny.Value) * y.CenaNaklad)))
                    .ToList();

                // The total weight must be positive before RozdelCastkuVynosu divides by it.
                if (rozdeleni.Sum(x => x.Vaha) <= 0)
                {
                    chyba = $"Řádek faktury {radekSPozadavky.Radek.CisloRadku}: součet vah pro rozdělení výnosu není kladný.";
                    return false;
                }

                rozdeleniPodleRadku[radekSPozadavky.Radek] = rozdeleni;
            }

            foreach (var radekPausalnihoPozadavku in radkyPausalnihoRozdeleni)
            {
                // A flat-rate line must map to exactly one request. Zero cannot occur here,
                // because such lines were dropped earlier, so this check catches two or more.
                if (radekPausalnihoPozadavku.Pozadavky.Count != 1)
                {
                    chyba = $"Řádek faktury {radekPausalnihoPozadavku.Radek.CisloRadku}: pro paušální produkt {radekPausalnihoPozadavku.Radek.Produkt.Kod} nelze jednoznačně určit řádek požadavku.";
                    return false;
                }

                var pozadavekOid = radekPausalnihoPozadavku.Pozadavky[0];

                // Spocitej returns success or an error text, the centre weights for the line, and
                // the movements to link to the request.
                var vysledek = RozdeleniVynosuPausalniPrace.Spocitej(
                    pausalniPohyby,
                    radekPausalnihoPozadavku.Radek.Produkt.Kod,
                    radekPausalnihoPozadavku.Radek.Zakazka.Oid,
                    pozadavekOid,
                    DUZP,
                    radekPausalnihoPozadavku.Radek.CisloRadku);

                if (!vysledek.Uspech)
                {
                    chyba = vysledek.Chyba;
                    return false;
                }

                // An empty split leaves the line on its own centre, but its movements are still
                // queued for linking below.
                if (vysledek.Rozdeleni.Count > 0)
                {
                    // Each returned centre Oid must be among the centres loaded from the flat-rate
                    // movements, because any other Oid makes the dictionary indexer throw.
                    rozdeleniPodleRadku[radekPausalnihoPozadavku.Radek] = vysledek.Rozdeleni
                        .Select(x => new RozdeleniVynosuPrace(strediska[x.StrediskoOid], x.Vaha))
                        .ToList();
                }

                // A movement may be queued for one flat-rate request only. Meeting it again for
                // the same request is harmless, but meeting it for a different request is an
                // error.
                foreach (Int32 pohybOid in vysledek.PohybyKVazbe)
                {
                    if (pausalniVazby.TryGetValue(pohybOid, out Int32 stavajiciPozadavek)
                        && stavajiciPozadavek != pozadavekOid)
                    {
                        chyba = $"Řádek faktury {radekPausalnihoPozadavku.Radek.CisloRadku}: pohyb práce {pohybOid} odpovídá více paušálním požadavkům.";
                        return false;
                    }

                    pausalniVazby[pohybOid] = pozadavekOid;
                }
            }

            return true;
        }

        /// <summary>
        /// Shared rule for which lines take part in revenue splitting: any non-zero amount,
        /// including negative ones.
        /// </summary>
        internal static Boolean JeRadekProRozdeleniVynosu(Decimal castka)
        {
            return castka != 0;
        }

        /// <summary>
        /// Writes the queued flat-rate links after a successful posting. Movements and requests are
        /// loaded in two queries, and a key that no longer loads throws. An unlinked movement is
        /// linked, one already linked to the same request is left alone, and one linked to another
        /// request throws. A null session or an empty map does nothing.
        /// </summary>
        internal static void NastavPausalniVazby(
            Session session,
            IReadOnlyDictionary<Int32, Int32> pausalniVazby)
        {
            if (session == null || pausalniVazby == null || pausalniVazby.Count == 0)
            {
                return;
            }

            List<Int32> pohybyOids = pausalniVazby.Keys.ToList();
            List<Int32> pozadavkyOids = pausalniVazby.Values.Distinct().ToList();

            Dictionary<Int32, PohybPrace> pohyby = session.Query<PohybPrace>()
                .Where(x => pohybyOids.Contains(x.Oid))
                .ToDictionary(x => x.Oid);
            Dictionary<Int32, PozadavekNaProdukt> pozadavky = session.Query<PozadavekNaProdukt>()
                .Where(x => pozadavkyOids.Contains(x.Oid))
                .ToDictionary(x => x.Oid);

            foreach (KeyValuePair<Int32, Int32> vazba in pausalniVazby)
            {
                if (!pohyby.TryGetValue(vazba.Key, out PohybPrace pohyb)
                    || !pozadavky.TryGetValue(vazba.Value, out PozadavekNaProdukt pozadavek))
                {
                    throw new InvalidOperationException(
                        $"Nelze uložit auditní vazbu paušálu pro pohyb práce {vazba.Key}.");
                }

                // Only unlinked movements are written, so running this again after a successful
                // posting finds them already linked to the same request and changes nothing.
                if (pohyb.PozadavekRadek == null)
                {
                    NastavPausalniVazbu(pohyb, pozadavek);
                }
                else if (pohyb.PozadavekRadek.Oid != pozadavek.Oid)
                {
                    throw new InvalidOperationException(
                        $"Pohyb práce {pohyb.Oid} je již navázán na jiný požadavek.");
                }
            }
        }

        /// <summary>
        /// Sets the movement's request after checking both arguments for null.
        /// </summary>
        internal static void NastavPausalniVazbu(PohybPrace pohyb, PozadavekNaProdukt pozadavek)
        {
            if (pohyb == null)
            {
                throw new ArgumentNullException(nameof(pohyb));
            }

            if (pozadavek == null)
            {
                throw new ArgumentNullException(nameof(pozadavek));
            }

            pohyb.PozadavekRadek = pozadavek;
        }

        /// <summary>
        /// Splits an amount by weights into 2-decimal shares that sum exactly to it. Each
        /// cumulative share is rounded away from zero, and each share is the step from the previous
        /// cumulative value. The last cumulative value is the amount itself. 100.00 with weights 1,
        /// 1, 1 gives cumulative values 33.33, 66.67 and 100.00, and shares 33.33, 33.34 and 33.33.
        /// Empty weights give an empty list, and with two or more weights their total must be
        /// non-zero.
        /// </summary>
        private static List<Decimal> RozdelCastkuVynosu(
            Decimal castka,
            IReadOnlyList<Decimal> vahy)
        {
            if (vahy == null || vahy.Count == 0)
            {
                return new();
            }

            Decimal celkovaVaha = vahy.Sum();
            Decimal predchoziCastka = 0;
            Decimal prubeznaVaha = 0;
            List<Decimal> castkyPrirazeni = new();

            for (int index = 0; index < vahy.Count; index++)
            {
                prubeznaVaha += vahy[index];
                Decimal kumulativniCastka = index == vahy.Count - 1
                    ? castka
                    : Math.Round(
                        castka * prubeznaVaha / celkovaVaha,
                        2,
                        MidpointRounding.AwayFromZero);

                castkyPrirazeni.Add(kumulativniCastka - predchoziCastka);
                predchoziCastka = kumulativniCastka;
            }

            return castkyPrirazeni;
        }

        /// <summary>
        /// Builds the invoice's entries in UcetniZapisy. Zapis 0 holds the receivable header (MD)
        /// and credit rows for revenue per line and centre, excise duty, rounding, DPH and a DPH
        /// exchange difference, with the last revenue row balancing any gap to Castka. Zapis 1
        /// settles advances against the receivable, and later Zapis numbers post advance DPH. The
        /// checks at the start return false before any entry is added, while a missing DPH account
        /// only sets the result to false.
        /// </summary>
        public bool ZuctujRadkyFaktury(ref String chyby)
        {
            Boolean uspech = true;
            // The ledger item is synced first, so its values match the header the entries are
            // built from.
            nastavPohledavku();

            // The accounting month is the monthly-turnover period whose date range contains the
            // invoice date. Without one, nothing is posted.
            UcetniMesic ucetniMesic = Session.Query<UcetniMesic>().Where(x => x.DatumOd.Date <= Datum.Date && x.DatumDo.Date >= Datum.Date && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();
            if (ucetniMesic == null)
            {
                chyby += String.Format("Nenalezeno účetní období pro datum {0}", Datum);
                return false;
            }

            Mena narodniMena = Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

            UcetniZapis ZapisPohledavky = new UcetniZapis(DatovyProstor);
            PolozkaSaldokonta polozkaPohledavky = PohybSaldokonta.PolozkaSalda;
            Ucet ucetPohledavky = UcetPohledavky;

            if (polozkaPohledavky == null)
            {
                chyby += String.Format("Chybí saldokontní položka pohledávky");
                return false;
            }

            if (ucetPohledavky == null)
            {
                chyby += String.Format("Chybí účet pohledávky");
                return false;
            }

            if (!ucetPohledavky.JeSaldokontni)
            {
                chyby += String.Format("Účet {0} není saldokontní", ucetPohledavky.Kod);
                return false;
            }
            // A zero rate is refused, because every national-currency amount below multiplies or
            // divides by it.
            if (Mena == null || this.KurzMeny == 0)
            {
                chyby += String.Format("Nezadána měna nebo kurs měny", ucetPohledavky.Kod);
                return false;
            }

            // The split is computed before the first entry is added, so a split error returns
            // while nothing has yet been added to UcetniZapisy.
            if (!ZkusNacistRozdeleniVynosuPrace(
                out Dictionary<RadekFakturyVystavene, List<RozdeleniVynosuPrace>> rozdeleniPodleRadku,
                out Dictionary<Int32, Int32> pausalniVazby,
                out String chybaRozdeleni))
            {
                chyby += chybaRozdeleni;
                return false;
            }

            // Header row: Zapis 0, Radek 0, receivable account and ledger item on the MD side. Its
            // amounts are not set in this method, and the credit rows are numbered from 1 under
            // the same Zapis.
            ZapisPohledavky.Datum = Datum;
            ZapisPohledavky.UcetniMesic = ucetniMesic;
            ZapisPohledavky.Zapis = 0;
            ZapisPohledavky.Radek = 0;
            ZapisPohledavky.Ucet = ucetPohledavky;
            ZapisPohledavky.PolozkaSalda = polozkaPohledavky;
            ZapisPohledavky.Strana = StranaObratuUctuEnum.MD;
            ZapisPohledavky.Mena = Mena;
            ZapisPohledavky.KurzMeny = KurzMeny;
            ZapisPohledavky.Poznamka = Popis;
            ZapisPohledavky.Subjekt = Subjekt;
            UcetniZapisy.Add(ZapisPohledavky);


            // Running totals of every credit row: the KC total runs over CastkaKC and the CM total
            // over Castka. Both are compared with the invoice total at the end.
            decimal CastkaPlneniCelkemKC= 0;
            decimal CastkaPlneniCelkemCM = 0;

            // The last revenue row written, which absorbs the final difference to Castka.
            UcetniZapis ZapisVynos_posledni = null;


            // Analytic dimensions of the first result-account revenue line that has them. The
            // rounding row and the advance difference row reuse them.
            Stredisko stredisko = null;
            Cinnost cinnost = null;
            Zakazka zakazka = null;
            Stroj stroj = null;

            string kodUctuDanPP = SupervisorKlasikCore.Nastaveni.KodUctuDaneZPevnychPaliv;
            decimal danPPKC = 0;
            decimal danPPCM = 0;
            Ucet ucetDanPP = null;

            // Zero-amount lines are skipped, in line with JeRadekProRozdeleniVynosu.
            foreach (RadekFakturyVystavene radek in Radky.Where(x => x.Castka != 0))
            {
                decimal currCastkaKC = 0;
                decimal currSpotrebniDanKC = 0;
                decimal currSpotrebniDanCM = 0;

                decimal puvCena = 0;

                if (radek.VynosyPristichObdobi > 0) //POKUD JSOU ZADÁNY VÝNOSY PŘÍŠTÍCH OBDOBÍ, UPRAVÍ SE ČÁSTKY VÝNOSŮ.
                {
                    // Cena is lowered by the deferred part, so CastkaBezDph covers only the
                    // current-period revenue. puvCena keeps the original price for restoring at
                    // the end of the deferral block.
                    puvCena = radek.Cena;
                    radek.Cena = radek.Cena - radek.VynosyPristichObdobi;
                }

                //prepocet na domaci menu
                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                {
                    // Net line amount in national currency at the invoice rate, rounded to 2
                    // places, with the same direct or inverse quoting used throughout.
                    currCastkaKC = Torravio.Framework.AXMath.Round(radek.CastkaBezDph / Convert.ToDecimal(KurzMeny), 2);
                }
                else
                {
                    currCastkaKC = Torravio.Framework.AXMath.Round(radek.CastkaBezDph * Convert.ToDecimal(KurzMeny), 2);
                }

                // currCastkaKCEET holds the document-currency net amount, which goes into each
                // revenue row's Castka.
                decimal currCastkaKCEET = 0;

                //spotrebni dan
                currCastkaKCEET = radek.CastkaBezDph;

                if (radek.SpotrebniDan != 0)
                {
                    currSpotrebniDanCM = radek.SpotrebniDan;

                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                    {
                        currSpotrebniDanKC = Torravio.Framework.AXMath.Round(radek.SpotrebniDan / Convert.ToDecimal(KurzMeny), 2);
                    }
                    else
                    {
                        currSpotrebniDanKC = Torravio.Framework.AXMath.Round(radek.SpotrebniDan * Convert.ToDecimal(KurzMeny), 2);
                    }

                    // The row's duty is already in national currency (PohybProduktu computes it from
                    // the national rates), so it reduces the national-currency revenue as it is, and
                    // the rate-applied value reduces the document-currency revenue. The tax entry
                    // below receives the same amounts, so each side is reduced by the same amount it
                    // later receives.
                    currCastkaKC = currCastkaKC - currSpotrebniDanCM;
                    currCastkaKCEET = currCastkaKCEET - currSpotrebniDanKC;

                    // Per-line duty is summed here for the single excise entry after the loop.
                    danPPKC = danPPKC + currSpotrebniDanKC;
                    danPPCM = danPPCM + currSpotrebniDanCM;

                }

                // The revenue account is the line's own, otherwise the product's UcetTrzby,
                // otherwise the account on Produkt.MS. It can remain null.
                Ucet ucetBilyRadek = radek.Ucet;
                if (ucetBilyRadek == null)
                {
                    if (radek.Produkt?.UcetTrzby != null)
                    {
                        ucetBilyRadek = radek.Produkt.UcetTrzby;
                    }
                }
                if (ucetBilyRadek == null)
                {
                    if (radek.Produkt?.MS?.UcetVynos != null)
                    {
                        ucetBilyRadek = radek.Produkt.MS.UcetVynos;
                    }
                }


                StranaObratuUctuEnum stranaBilyRadek = StranaObratuUctuEnum.Dal;
                Subjekt subjektBily = null;

                Stredisko strediskoBile = null;
                Cinnost cinnostBila = null;
                Zakazka zakazkaBila = null;
                Stroj strojBily = null;

                subjektBily = this.Subjekt;

                // Only a result account (JeVysledkovy) carries centre, activity, job and machine,
                // while a balance-sheet account gets none of them.
                if (ucetBilyRadek != null)
                {
                    if (ucetBilyRadek.JeVysledkovy)
                    {
                        strediskoBile = radek.Stredisko;
                        cinnostBila = radek.Cinnost;
                        zakazkaBila = radek.Zakazka;
                        strojBily = radek.Stroj;

                        // The first non-null value wins, so the rounding entries take the
                        // dimensions of the earliest line that had them.
                        if (stredisko == null)
                        {
                            stredisko = strediskoBile;
                        }
                        if (cinnost == null)
                        {
                            cinnost = cinnostBila;
                        }
                        if (zakazka == null)
                        {
                            zakazka = zakazkaBila;
                        }
                        if (stroj == null)
                        {
                            stroj = strojBily;
                        }
                    }
                }


                UcetniZapis user = null;

                // Lines without a split get one share of weight 1 on their own centre, so the loop
                // below handles both cases alike.
                List<RozdeleniVynosuPrace> cilovaStrediska;
                if (!rozdeleniPodleRadku.TryGetValue(radek, out cilovaStrediska))
                {
                    cilovaStrediska = new() { new RozdeleniVynosuPrace(strediskoBile, 1) };
                }

                // Both amounts are split by the same weights: castkyCMPodleStrediska divides the
                // national-currency amount, and castkyEETPodleStrediska divides the
                // document-currency amount. A national amount of 1000.00 with weights 900 and 300
                // gives 750.00 and 250.00.
                List<Decimal> castkyKCPodleStrediska = cilovaStrediska.Select(x => x.Vaha).ToList();
                List<Decimal> castkyCMPodleStrediska = RozdelCastkuVynosu(currCastkaKC, castkyKCPodleStrediska);
                List<Decimal> castkyEETPodleStrediska = RozdelCastkuVynosu(currCastkaKCEET, castkyKCPodleStrediska);

                for (int indexStrediska = 0; indexStrediska < cilovaStrediska.Count; indexStrediska++)
                {
                // On a result account the share's centre replaces the line's centre. On other
                // accounts the centre stays null, even for split lines.
                strediskoBile = ucetBilyRadek != null && ucetBilyRadek.JeVysledkovy
                    ? cilovaStrediska[indexStrediska].Stredisko
                    : null;
                if (stredisko == null)
                {
                    stredisko = strediskoBile;
                }

                // Rows are merged by Zapis, account, side, centre, activity and job. Machine and
                // subject are not compared, so lines that differ only in Stroj add into the first
                // row created.
                UcetniZapis ucetniZapis = UcetniZapisy
                                                    .Where(x => (x.Zapis == ZapisPohledavky.Zapis) && (x.Ucet == ucetBilyRadek) && (x.Strana == stranaBilyRadek) && x.Stredisko == strediskoBile && x.Cinnost == cinnostBila && x.Zakazka == zakazkaBila).FirstOrDefault();

                if (ucetniZapis == null)
                {
                    ucetniZapis = new UcetniZapis(Session);
                    ucetniZapis.Zapis = ZapisPohledavky.Zapis;
                    // Next row number under Zapis 0. The header row added earlier makes the
                    // collection non-empty here.
                    ucetniZapis.Radek = (UcetniZapisy.Count > 0 ? UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis).Max(x => x.Radek) : 0) + 1;
                    ucetniZapis.Datum = Datum;
                    ucetniZapis.UcetniMesic = ucetniMesic;
                    ucetniZapis.Ucet = ucetBilyRadek;
                    ucetniZapis.Strana = stranaBilyRadek;
                    ucetniZapis.Subjekt = subjektBily;
                    ucetniZapis.Stredisko = strediskoBile;
                    ucetniZapis.Cinnost = cinnostBila;
                    ucetniZapis.Zakazka = zakazkaBila;
                    ucetniZapis.Stroj = strojBily;
                    ucetniZapis.Mena = Mena;
                    ucetniZapis.Poznamka = radek.Text;
                    UcetniZapisy.Add(ucetniZapis);
                }
                // Currency and rate are set again on reused rows too.
                ucetniZapis.Mena = Mena;
                ucetniZapis.KurzMeny = KurzMeny;
                // Each share adds to the row, so several lines with the same key accumulate into
                // it.
                ucetniZapis.CastkaKC = ucetniZapis.CastkaKC + castkyCMPodleStrediska[indexStrediska];
                ucetniZapis.Castka = ucetniZapis.Castka + castkyEETPodleStrediska[indexStrediska];

                CastkaPlneniCelkemKC = CastkaPlneniCelkemKC + castkyCMPodleStrediska[indexStrediska];
                CastkaPlneniCelkemCM = CastkaPlneniCelkemCM + castkyEETPodleStrediska[indexStrediska];

                // After the loop this is the row of the last centre of the last posted line,
                // unless a deferral row follows.
                ZapisVynos_posledni = ucetniZapis;
                }

                if (radek.VynosyPristichObdobi > 0) //POKUD JSOU ZADÁNY VÝNOSY PŘÍŠTÍCH OBDOBÍ, PROVEDE SE ZÚČTOVÁNÍ S PŘÍSLUŠNÝM ÚČTEM.
                {
                    // Deferred part: the price becomes VynosyPristichObdobi, its amounts are
                    // computed as above, and they are posted without a centre split to the account
                    // found by the code given below.
                    radek.Cena = radek.VynosyPristichObdobi;

                    //prepocet na domaci menu
                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                    {
                        currCastkaKC = Torravio.Framework.AXMath.Round(radek.CastkaBezDph / Convert.ToDecimal(KurzMeny), 2);
                    }
                    else
                    {
                        currCastkaKC = Torravio.Framework.AXMath.Round(radek.CastkaBezDph * Convert.ToDecimal(KurzMeny), 2);
                    }

                    //spotrebni dan
                    currCastkaKCEET = radek.CastkaBezDph;

                    if (radek.SpotrebniDan != 0)
                    {
                        currSpotrebniDanCM = radek.SpotrebniDan;

                        if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                        {
                            currSpotrebniDanKC = Torravio.Framework.AXMath.Round(radek.SpotrebniDan / Convert.ToDecimal(KurzMeny), 2);
                        }
                        else
                        {
                            currSpotrebniDanKC = Torravio.Framework.AXMath.Round(radek.SpotrebniDan * Convert.ToDecimal(KurzMeny), 2);
                        }

                        currCastkaKC = currCastkaKC - currSpotrebniDanCM;
                        currCastkaKCEET = currCastkaKCEET - currSpotrebniDanKC;

                        danPPKC = danPPKC + currSpotrebniDanKC;
                        danPPCM = danPPCM + currSpotrebniDanCM;
                    }

                    // The account is looked up on every deferred line, and when no account has
                    // that code the row gets a null account.
                    ucetBilyRadek = Session.Query<Ucet>().Where(x => x.Kod == "384000").FirstOrDefault();

                    stranaBilyRadek = StranaObratuUctuEnum.Dal;
                    subjektBily = null;
                    strediskoBile = null;
                    cinnostBila = null;
                    zakazkaBila = null;
                    strojBily = null;

                    subjektBily = this.Subjekt;

                    if (ucetBilyRadek != null)
                    {
                        if (ucetBilyRadek.JeVysledkovy)
                        {
                            strediskoBile = radek.Stredisko;
                            cinnostBila = radek.Cinnost;
                            zakazkaBila = radek.Zakazka;
                            strojBily = radek.Stroj;

                            if (stredisko == null)
                            {
                                stredisko = strediskoBile;
                            }
                            if (cinnost == null)
                            {
                                cinnost = cinnostBila;
                            }
                            if (zakazka == null)
                            {
                                zakazka = zakazkaBila;
                            }
                            if (stroj == null)
                            {
                                stroj = strojBily;
                            }
                        }
                    }


                    user = null;

                    // Rows are merged by the same key as the revenue rows.
                    user = UcetniZapisy
                                                        .Where(x => (x.Zapis == ZapisPohledavky.Zapis) && (x.Ucet == ucetBilyRadek) && (x.Strana == stranaBilyRadek) && x.Stredisko == strediskoBile && x.Cinnost == cinnostBila && x.Zakazka == zakazkaBila).FirstOrDefault();

                    if (user == null)
                    {
                        user = new UcetniZapis(Session);
                        user.Zapis = ZapisPohledavky.Zapis;
                        user.Radek = (UcetniZapisy.Count > 0 ? UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis).Max(x => x.Radek) : 0) + 1;
                        user.Datum = Datum;
                        user.UcetniMesic = ucetniMesic;
                        user.Ucet = ucetBilyRadek;
                        user.Strana = stranaBilyRadek;
                        user.Subjekt = subjektBily;
                        user.Stredisko = strediskoBile;
                        user.Cinnost = cinnostBila;
                        user.Zakazka = zakazkaBila;
                        user.Stroj = strojBily;
                        user.Mena = Mena;
                        user.Poznamka = radek.Text;
                        UcetniZapisy.Add(user);
                    }
                    user.Mena = Mena;
                    user.KurzMeny = KurzMeny;
                    user.CastkaKC = user.CastkaKC + currCastkaKC;
                    user.Castka = user.Castka + currCastkaKCEET;

                    CastkaPlneniCelkemKC = CastkaPlneniCelkemKC + currCastkaKC;
                    CastkaPlneniCelkemCM = CastkaPlneniCelkemCM + currCastkaKCEET;

                    ZapisVynos_posledni = user;

                    radek.Cena = puvCena; //puvodni cena, navýšená o výnosy příštích období
                }
            }

            //spotrebni dan

            if (danPPCM != 0)
            {

                // One entry for the whole invoice goes on the account whose code comes from
                // KodUctuDaneZPevnychPaliv, found by code. Its two amounts are the sums collected
                // per line.
                if (ucetDanPP == null)
                {
                    ucetDanPP = Session.Query<Ucet>().Where(x => x.Kod == kodUctuDanPP).FirstOrDefault();
                }

                UcetniZapis ZapisDanPP = new UcetniZapis(Session);
                ZapisDanPP.Zapis = ZapisPohledavky.Zapis;
                ZapisDanPP.Radek = (UcetniZapisy.Count > 0 ? UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis).Max(x => x.Radek) : 0) + 1;
                ZapisDanPP.Datum = Datum;
                ZapisDanPP.UcetniMesic = ucetniMesic;
                ZapisDanPP.Ucet = ucetDanPP;
                ZapisDanPP.Strana = StranaObratuUctuEnum.Dal;
                ZapisDanPP.Mena = Mena;
                ZapisDanPP.KurzMeny = KurzMeny;
                ZapisDanPP.Subjekt = this.Subjekt;
                UcetniZapisy.Add(ZapisDanPP);

                ZapisDanPP.CastkaKC = danPPCM;
                ZapisDanPP.Castka = danPPKC;

                CastkaPlneniCelkemKC = CastkaPlneniCelkemKC + danPPCM;
                CastkaPlneniCelkemCM = CastkaPlneniCelkemCM + danPPKC;
            }

            // Invoice rounding goes to the account behind Ucet.OidUcetZaokrohleni, converted to
            // national currency at the invoice rate.
            if (CastkaZaokrouhleni != 0)
            {
                decimal zaokrouhleniKC = 0;

                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                {
                    zaokrouhleniKC = Torravio.Framework.AXMath.Round(CastkaZaokrouhleni / Convert.ToDecimal(KurzMeny), 2);
                }
                else
                {
                    zaokrouhleniKC = Torravio.Framework.AXMath.Round(CastkaZaokrouhleni * Convert.ToDecimal(KurzMeny), 2);
                }

                Ucet ucetBilyRadek = Session.GetObjectByKey<Ucet>(Ucet.OidUcetZaokrohleni);
                StranaObratuUctuEnum stranaBilyRadek = StranaObratuUctuEnum.Dal;
                Subjekt subjektBily = null;
                Stredisko strediskoBile = null;
                Cinnost cinnostBila = null;
                Zakazka zakazkaBila = null;
                Stroj strojBily = null;

                // On a result account the rounding carries the first line's dimensions gathered
                // above.
                if (ucetBilyRadek != null)
                {
                    if (ucetBilyRadek.JeVysledkovy)
                    {
                        subjektBily = this.Subjekt;
                        strediskoBile = stredisko;
                        cinnostBila = cinnost;
                        zakazkaBila = zakazka;
                        strojBily = stroj;
                    }
                }

                UcetniZapis user = UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis && x.Ucet == ucetBilyRadek && x.Strana == stranaBilyRadek &&
                x.Stredisko == strediskoBile && x.Cinnost == cinnostBila && x.Zakazka == zakazkaBila).FirstOrDefault();

                if (user == null)
                {
                    user = new UcetniZapis(Session);
                    user.Zapis = ZapisPohledavky.Zapis;
                    user.Radek = (UcetniZapisy.Count > 0 ? UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis).Max(x => x.Radek) : 0) + 1;
                    user.Datum = Datum;
                    user.UcetniMesic = ucetniMesic;
                    user.Ucet = ucetBilyRadek;
                    user.Strana = stranaBilyRadek;
                    user.Subjekt = subjektBily;
                    user.Stredisko = strediskoBile;
                    user.Cinnost = cinnostBila;
                    user.Zakazka = zakazkaBila;
                    user.Stroj = strojBily;
                    user.Mena = Mena;
                    // The subject is set to the invoice's Subjekt here, over the value chosen
                    // above, for either kind of account.
                    user.Subjekt = this.Subjekt;
                    UcetniZapisy.Add(user);
                }

                user.Mena = Mena;
                user.KurzMeny = KurzMeny;
                user.CastkaKC = user.CastkaKC + zaokrouhleniKC;
                user.Castka = user.Castka + CastkaZaokrouhleni;

                CastkaPlneniCelkemKC = CastkaPlneniCelkemKC + zaokrouhleniKC;
                CastkaPlneniCelkemCM = CastkaPlneniCelkemCM + CastkaZaokrouhleni;
            }

            //DPH
            decimal castkaDPHPovinnostKC = 0;
            // castkaDPHPovinnostKC sums the rows' stored national tax, while castkaDPHPovinnostCM
            // recomputes it from the document-currency tax at the invoice rate. Their whole-unit
            // difference is posted below.
            decimal castkaDPHPovinnostCM = 0;
            decimal kurzMenyDPH = Convert.ToDecimal(KurzMeny);
            // A zero rate is replaced by 1, so the inverse-quote division cannot fail.
            if (kurzMenyDPH == 0)
            {
                kurzMenyDPH = 1;
            }
            // Only own DPH rows with non-zero national tax are posted here, merged per DPH account
            // and side. Advance rows follow at the end.
            foreach (RadekDPH radekDPH in RadkyDPH.Where(x => x.DokladZaloha == null && x.DanPovinnostKC != 0))
            {

                Ucet ucetBilyDPH = radekDPH.SkupinaDPH?.UcetPovinnost;
               if (ucetBilyDPH == null)
               {
                    // A missing DPH account marks failure, but posting continues, so every such
                    // message is collected.
                    chyby += "Chybí účet DPH";
                    uspech = false;
               }
               else
                {
                    StranaObratuUctuEnum stranaBilyDPH = StranaObratuUctuEnum.Dal;



                    UcetniZapis zapisVat = UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis && x.Ucet == ucetBilyDPH && x.Strana == stranaBilyDPH).FirstOrDefault();

                    if (zapisVat == null)
                    {
                        zapisVat = new UcetniZapis(this.Session);
                        zapisVat.Zapis = ZapisPohledavky.Zapis;
                        zapisVat.Radek = UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis).Max(x => x.Radek) + 1;
                        zapisVat.Datum = Datum;
                        zapisVat.UcetniMesic = ucetniMesic;
                        zapisVat.Ucet = ucetBilyDPH;
                        zapisVat.Strana = stranaBilyDPH;
                        zapisVat.Subjekt = this.Subjekt;

                        UcetniZapisy.Add(zapisVat);
                    }
                    zapisVat.Mena = Mena;
                    zapisVat.KurzMeny = KurzMeny;
                    zapisVat.CastkaKC = zapisVat.CastkaKC + radekDPH.DanPovinnostKC;
                    zapisVat.Castka = zapisVat.Castka + radekDPH.DanPovinnostCM;

                    CastkaPlneniCelkemKC = CastkaPlneniCelkemKC + radekDPH.DanPovinnostKC;
                    CastkaPlneniCelkemCM = CastkaPlneniCelkemCM + radekDPH.DanPovinnostCM;

                    castkaDPHPovinnostKC += radekDPH.DanPovinnostKC;

                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                    {
                        castkaDPHPovinnostCM += AXMath.Round(radekDPH.DanPovinnostCM / kurzMenyDPH, 2);
                    }
                    else
                    {
                        castkaDPHPovinnostCM += AXMath.Round(radekDPH.DanPovinnostCM * kurzMenyDPH, 2);
                    }
                }

            }

            // The difference is rounded to whole units. Tax of 21.00 EUR at rate 25.10 gives
            // 527.10 against a stored 526.50, so 0.60 rounds to 1 and is posted.
            decimal zaokrouhleniKCDPH = AXMath.Round(castkaDPHPovinnostCM - castkaDPHPovinnostKC, 0);

            if (zaokrouhleniKCDPH != 0)
            {
                // Exchange-difference row: Dal side on the account behind
                // Ucet.OidUcetuKurzovyZisk, with the overhead centre and activity and a national
                // amount only. Its Castka keeps its default.
                UcetniZapis zapisKurzovniRozdil = new UcetniZapis(this.Session);
                zapisKurzovniRozdil.Zapis = ZapisPohledavky.Zapis;
                zapisKurzovniRozdil.Radek = UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis).Max(x => x.Radek) + 1;
                zapisKurzovniRozdil.Datum = Datum;
                UcetniZapisy.Add(zapisKurzovniRozdil);
                zapisKurzovniRozdil.UcetniMesic = ucetniMesic;
                Ucet ucetKurzovnihoZisku = Session.GetObjectByKey<Ucet>(Ucet.OidUcetuKurzovyZisk);
                zapisKurzovniRozdil.Ucet = ucetKurzovnihoZisku;
                zapisKurzovniRozdil.Strana = StranaObratuUctuEnum.Dal;
                zapisKurzovniRozdil.Mena = Mena;
                zapisKurzovniRozdil.KurzMeny = KurzMeny;
                zapisKurzovniRozdil.Subjekt = this.Subjekt;
                zapisKurzovniRozdil.CastkaKC = zaokrouhleniKCDPH;
                zapisKurzovniRozdil.Stredisko = Session.GetObjectByKey<Stredisko>(Stredisko.OidRezijniStredisko);
                zapisKurzovniRozdil.Cinnost = Session.GetObjectByKey<Cinnost>(Cinnost.OidRezijniCinnost);

                CastkaPlneniCelkemKC = CastkaPlneniCelkemKC + zaokrouhleniKCDPH;

            }

            // ZAPIS POHLEDAVKY
            decimal CastkaCelkemKC = 0;

            // Invoice total in national currency, compared with the credit totals.
            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
            {
                CastkaCelkemKC = AXMath.Round(this.Castka / Convert.ToDecimal(this.KurzMeny), 2);
            }
            else
            {
                CastkaCelkemKC = AXMath.Round(this.Castka * Convert.ToDecimal(this.KurzMeny), 2);
            }

            // Any gap in either currency is added to the last revenue row, so a total of 1210.00
            // against credits of 1209.99 adds 0.01. With no revenue row the gap remains.
            if ((this.Castka != CastkaPlneniCelkemCM) || (CastkaCelkemKC != CastkaPlneniCelkemKC))
            {
                if (ZapisVynos_posledni != null)
                {
                    ZapisVynos_posledni.CastkaKC = ZapisVynos_posledni.CastkaKC + (CastkaCelkemKC - CastkaPlneniCelkemKC);
                    ZapisVynos_posledni.Castka = ZapisVynos_posledni.Castka + (this.Castka - CastkaPlneniCelkemCM);
                }
            }

            // Advances are settled in Zapis 1: a Dal row on the receivable and its ledger item,
            // then one MD row per deduction on the account of the advance's ledger item, carrying
            // that deduction's movement.
            if (OdpoctyZaloh.Count > 0)
            {
                UcetniZapis UhradaPohledavky = new UcetniZapis(DatovyProstor);
                UhradaPohledavky.Datum = Datum;
                UhradaPohledavky.UcetniMesic = ucetniMesic;
                UhradaPohledavky.Zapis = ZapisPohledavky.Zapis + 1;
                UhradaPohledavky.Radek = 0;
                UhradaPohledavky.Ucet = ucetPohledavky;
                UhradaPohledavky.PolozkaSalda = polozkaPohledavky;
                UhradaPohledavky.Strana = StranaObratuUctuEnum.Dal;
                UhradaPohledavky.Mena = Mena;
                UhradaPohledavky.Subjekt = this.Subjekt;
                UhradaPohledavky.KurzMeny = KurzMeny;
                UcetniZapisy.Add(UhradaPohledavky);

                foreach (OdpocetZalohy odpocet in OdpoctyZaloh)
                {
                    PolozkaSaldokonta polozkaZalohy = odpocet.PolozkaSaldaZalohy;
                    decimal castka = odpocet.Castka;
                    Ucet ucet = polozkaZalohy?.Ucet;
                    StranaObratuUctuEnum strana = StranaObratuUctuEnum.MD;

                    UcetniZapis zapis = new UcetniZapis(this.Session);
                    zapis.Zapis = UhradaPohledavky.Zapis;
                    // The header row added just before makes Max defined for this Zapis.
                    zapis.Radek = UcetniZapisy.Where(x => x.Zapis == UhradaPohledavky.Zapis).Max(x => x.Radek) + 1;
                    zapis.Datum = Datum;
                    zapis.UcetniMesic = ucetniMesic;
                    zapis.PolozkaSalda = polozkaZalohy;
                    zapis.PohybSalda = odpocet.PohybSaldaZalohy;
                    zapis.Ucet = ucet;
                    zapis.Strana = strana;
                    zapis.Subjekt = this.Subjekt;
                    UcetniZapisy.Add(zapis);
                    zapis.Mena = Mena;
                    zapis.KurzMeny = KurzMeny;
                    zapis.Castka = castka;
                    decimal castkaKC = 0;
                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                    {
                        castkaKC = Torravio.Framework.AXMath.Round(castka / Convert.ToDecimal(KurzMeny), 2);
                    }
                    else
                    {
                        castkaKC = Torravio.Framework.AXMath.Round(castka * Convert.ToDecimal(KurzMeny), 2);
                    }
                    zapis.CastkaKC = castkaKC;
                    // Rows on a foreign-currency ledger item are further processed by
                    // BLUcetnictvi.RozepisUhraduSalda.
                    if (zapis.PolozkaSalda?.Mena != null && !zapis.PolozkaSalda.Mena.JeNarodniMena)
                    {
                        BLUcetnictvi.RozepisUhraduSalda(zapis);
                    }
                }
                //Rozdil_v_suhrnne_zauctovani_mezi_KC_uctu_a_KC_v_uct._zauctovani_uctovanim_do_kurs.zisk/ztraty
                if (KurzMeny != 1 && OdpoctyZaloh.Count > 1)
                {
                    decimal celkemPohledavka = UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis && x.Radek > 0).Sum(x => x.Castka);
                    decimal celkemPohledavkaKC = UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis && x.Radek > 0).Sum(x => x.CastkaKC);
                    decimal celkemZaloha = UcetniZapisy.Where(x => x.Zapis == UhradaPohledavky.Zapis && x.Radek > 0).Sum(x => x.Castka);
                    decimal celkemZalohaKC = UcetniZapisy.Where(x => x.Zapis == UhradaPohledavky.Zapis && x.Radek > 0).Sum(x => x.CastkaKC);

                    if (celkemPohledavka == celkemZaloha && celkemPohledavkaKC != celkemZalohaKC)
                    {
                        decimal rozdilKC = celkemPohledavkaKC - celkemZalohaKC;

                        UcetniZapis rozdilovyZapis = new UcetniZapis(this.Session);
                        rozdilovyZapis.Zapis = UhradaPohledavky.Zapis;
                        rozdilovyZapis.Radek = (UcetniZapisy.Count > 0 ? UcetniZapisy.Where(x => x.Zapis == UhradaPohledavky.Zapis).Max(x => x.Radek) : 0) + 1;
                        rozdilovyZapis.Datum = Datum;
                        rozdilovyZapis.UcetniMesic = ucetniMesic;
                        Ucet ucet = Session.GetObjectByKey<Ucet>(Ucet.OidUcetZaokrohleni);
                        rozdilovyZapis.Ucet = ucet;
                        rozdilovyZapis.Strana = StranaObratuUctuEnum.MD;
                        rozdilovyZapis.Stredisko = stredisko;
                        rozdilovyZapis.Cinnost = cinnost;
                        rozdilovyZapis.Zakazka = zakazka;
                        rozdilovyZapis.Stroj = stroj;
                        rozdilovyZapis.Mena = Mena;
                        rozdilovyZapis.Subjekt = this.Subjekt;
                        UcetniZapisy.Add(rozdilovyZapis);
                        rozdilovyZapis.Mena = Mena;
                        rozdilovyZapis.KurzMeny = KurzMeny;
                        rozdilovyZapis.Castka = 0;
                        rozdilovyZapis.CastkaKC = rozdilKC;
                    }
                }
            }

            UcetniZapis zapisDPHZalohy = null;
            // Each advance DPH row with non-zero national tax gets its own Zapis: an MD row on the
            // account with the code given below, and a Dal row on the group's DPH account for the
            // same tax.
            foreach (RadekDPH radekDPH in RadkyDPH.Where(x => x.DokladZaloha != null && x.DanPovinnostKC != 0))
            {
                String kodUctuDPHPrijateZalohy = "324343";
                // A missing account ends the method with false, and the rows added so far stay in
                // UcetniZapisy.
                Ucet ucetDPHPrijateZalohy = Session.Query<Ucet>().Where(x => x.Kod == kodUctuDPHPrijateZalohy).FirstOrDefault();
                if (ucetDPHPrijateZalohy == null)
                {
                    chyby += "Není nastaven účet zúčtování DPH přijaté zálohy";
                    return false;
                }

                zapisDPHZalohy = new UcetniZapis(DatovyProstor);
                zapisDPHZalohy.Datum = Datum;
                zapisDPHZalohy.UcetniMesic = ucetniMesic;
                // The new Zapis number is one above the highest header-row Zapis: 1 without
                // advance settlement, 2 with it, and one more for each following row.
                zapisDPHZalohy.Zapis = UcetniZapisy.Where(x => x.Radek == 0).Max(x => x.Zapis) + 1;
                zapisDPHZalohy.Radek = 0;
                zapisDPHZalohy.Ucet = ucetDPHPrijateZalohy;
                zapisDPHZalohy.Subjekt = this.Subjekt;
                if (ucetDPHPrijateZalohy.JeSaldokontni)
                {
                    // On a saldokontní account the row points to the item coded "J", the account
                    // code, a dash and the advance invoice number. An existing item of kind
                    // Jiné_saldokonto on that account is reused, and otherwise one is created.
                    String kodPolozky = String.Format("J{0}-{1}", ucetDPHPrijateZalohy.Kod, radekDPH.DokladZaloha.Cislo);
                    PolozkaSaldokonta polozkaSalda = Session.Query<PolozkaSaldokonta>().Where(x => x.Druh == DruhPolozkySaldaEnum.Jiné_saldokonto && x.Ucet == ucetDPHPrijateZalohy && x.Polozka == kodPolozky).FirstOrDefault();
                    if (polozkaSalda == null)
                    {
                        polozkaSalda = new PolozkaSaldokonta(Session);
                        polozkaSalda.Druh = DruhPolozkySaldaEnum.Jiné_saldokonto;
                        polozkaSalda.Polozka = kodPolozky;
                        polozkaSalda.Ucet = ucetDPHPrijateZalohy;
                    }
                    zapisDPHZalohy.PolozkaSalda = polozkaSalda;
                }

                zapisDPHZalohy.Strana = StranaObratuUctuEnum.MD;
                zapisDPHZalohy.Mena = Mena;
                zapisDPHZalohy.KurzMeny = KurzMeny;
                UcetniZapisy.Add(zapisDPHZalohy);

                Ucet ucetBilyDPH = radekDPH.SkupinaDPH?.UcetPovinnost;
                if (ucetBilyDPH == null)
                {
                    chyby += "Chybí účet DPH";
                    uspech = false;
                }
                else
                {
                    StranaObratuUctuEnum stranaBilyDPH = StranaObratuUctuEnum.Dal;
                    UcetniZapis zapisVat = UcetniZapisy.Where(x => x.Zapis == zapisDPHZalohy.Zapis && x.Ucet == ucetBilyDPH && x.Strana == stranaBilyDPH).FirstOrDefault();

                    if (zapisVat == null)
                    {
                        zapisVat = new UcetniZapis(this.Session);
                        zapisVat.Zapis = zapisDPHZalohy.Zapis;
                        zapisVat.Radek = UcetniZapisy.Where(x => x.Zapis == zapisDPHZalohy.Zapis).Max(x => x.Radek) + 1;
                        zapisVat.Datum = Datum;
                        zapisVat.UcetniMesic = ucetniMesic;
                        zapisVat.Ucet = ucetBilyDPH;
                        zapisVat.Strana = stranaBilyDPH;
                        zapisVat.Subjekt = this.Subjekt;
                        UcetniZapisy.Add(zapisVat);
                    }
                    zapisVat.Mena = Mena;
                    zapisVat.KurzMeny = KurzMeny;
                    zapisVat.CastkaKC = zapisVat.CastkaKC + radekDPH.DanPovinnostKC;
                    zapisVat.Castka = zapisVat.Castka + radekDPH.DanPovinnostCM;
                }

            }

            // Flat-rate links are written only when the whole posting succeeded, and every early
            // return skips them as well.
            if (uspech)
            {
                NastavPausalniVazby(Session, pausalniVazby);
            }

            return uspech;
        }

        /// <summary>
        /// Posts the invoice in the same order and with the same checks as ZuctujRadkyFaktury, but
        /// every line goes whole to its own centre and deferred revenue is not separated. This
        /// variant adds no DPH exchange-difference row, no national difference row for several
        /// advances and no flat-rate links. Each advance DPH row still gets its own Zapis, but the
        /// account and ledger item are looked up only once.
        /// </summary>
        public bool ZuctujRadkyFakturyOMEGAold(ref String chyby)
        {
            Boolean uspech = true;

            String kodUctuDPHPrijateZalohy;
            String kodPolozky324;

            nastavPohledavku();

            // Same monthly-turnover period lookup as in ZuctujRadkyFaktury.
            UcetniMesic ucetniMesic = Session.Query<UcetniMesic>().Where(x => x.DatumOd.Date <= Datum.Date && x.DatumDo.Date >= Datum.Date && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();
            if (ucetniMesic == null)
            {
                chyby += String.Format("Nenalezeno účetní období pro datum {0}", Datum);
                return false;
            }

            Mena narodniMena = Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
            UcetniZapis ZapisPohledavky = new UcetniZapis(DatovyProstor);
            PolozkaSaldokonta polozkaPohledavky = PohybSaldokonta.PolozkaSalda;
            Ucet ucetPohledavky = UcetPohledavky;
            // Same checks in the same order as ZuctujRadkyFaktury, with no revenue split computed
            // afterwards.
            if (polozkaPohledavky == null)
            {
                chyby += String.Format("Chybí saldokontní položka pohledávky");
                return false;
            }
            if (ucetPohledavky == null)
            {
                chyby += String.Format("Chybí účet pohledávky");
                return false;
            }
            if (!ucetPohledavky.JeSaldokontni)
            {
                chyby += String.Format("Účet {0} není saldokontní", ucetPohledavky.Kod);
                return false;
            }
            if (Mena == null || KurzMeny == 0)
            {
                chyby += String.Format("Nezadána měna nebo kurs měny", ucetPohledavky.Kod);
                return false;
            }

            ZapisPohledavky.Datum = Datum;
            ZapisPohledavky.UcetniMesic = ucetniMesic;
            ZapisPohledavky.Zapis = 0;
            ZapisPohledavky.Radek = 0;
            ZapisPohledavky.Ucet = ucetPohledavky;
            ZapisPohledavky.PolozkaSalda = polozkaPohledavky;
            ZapisPohledavky.Strana = StranaObratuUctuEnum.MD;
            ZapisPohledavky.Mena = Mena;
            ZapisPohledavky.KurzMeny = KurzMeny;
            ZapisPohledavky.Poznamka = Popis;
            ZapisPohledavky.Subjekt = Subjekt;
            UcetniZapisy.Add(ZapisPohledavky);


            decimal CastkaPlneniCelkemKC= 0;
            decimal CastkaPlneniCelkemCM = 0;

            UcetniZapis ZapisVynos_posledni = null;


            Stredisko stredisko = null;
            Cinnost cinnost = null;
            Zakazka zakazka = null;
            Stroj stroj = null;

            string kodUctuDanPP = SupervisorKlasikCore.Nastaveni.KodUctuDaneZPevnychPaliv;
            decimal danPPKC = 0;
            decimal danPPCM = 0;
            Ucet ucetDanPP = null;

            // Each non-zero line is posted whole, with no split by cost centre.
            foreach (RadekFakturyVystavene radek in Radky.Where(x => x.Castka != 0))
            {
                decimal currCastkaKC = 0;
                decimal currSpotrebniDanKC = 0;
                decimal currSpotrebniDanCM = 0;

                //prepocet na domaci menu
                if(SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                {
                    currCastkaKC = Torravio.Framework.AXMath.Round(radek.CastkaBezDph / Convert.ToDecimal(KurzMeny), 2);
                }
                else
                {
                    currCastkaKC = Torravio.Framework.AXMath.Round(radek.CastkaBezDph * Convert.ToDecimal(KurzMeny), 2);
                }

                decimal currCastkaKCEET = 0;

                //spotrebni dan
                currCastkaKCEET = radek.CastkaBezDph;

                if (radek.SpotrebniDan != 0)
                {
                    currSpotrebniDanCM = radek.SpotrebniDan;

                    if(SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                    {
                        currSpotrebniDanKC = Torravio.Framework.AXMath.Round(radek.SpotrebniDan / Convert.ToDecimal(KurzMeny), 2);
                    }
                    else
                    {
                        currSpotrebniDanKC = Torravio.Framework.AXMath.Round(radek.SpotrebniDan * Convert.ToDecimal(KurzMeny), 2);
                    }

                    // Excise duty is taken off the revenue in the same pairing as in
                    // ZuctujRadkyFaktury.
                    currCastkaKC = currCastkaKC - currSpotrebniDanCM;
                    currCastkaKCEET = currCastkaKCEET - currSpotrebniDanKC;

                    danPPKC = danPPKC + currSpotrebniDanKC;
                    danPPCM = danPPCM + currSpotrebniDanCM;
                    
                }

                Ucet ucetBilyRadek = radek.Ucet;
                if (ucetBilyRadek == null)
                {
                    if (radek.Produkt?.UcetTrzby != null)
                    {
                        ucetBilyRadek = radek.Produkt.UcetTrzby;
                    }
                }
                if (ucetBilyRadek == null)
                {
                    if (radek.Produkt?.MS?.UcetVynos != null)
                    {
                        ucetBilyRadek = radek.Produkt.MS.UcetVynos;
                    }
                }


                StranaObratuUctuEnum stranaBilyRadek = StranaObratuUctuEnum.Dal;
                Subjekt subjektBily = null;

                Stredisko strediskoBile = null;
                Cinnost cinnostBila = null;
                Zakazka zakazkaBila = null;
                Stroj strojBily = null;

                subjektBily = this.Subjekt;

                if (ucetBilyRadek != null)
                {
                    if (ucetBilyRadek.JeVysledkovy)
                    {
                        strediskoBile = radek.Stredisko;
                        cinnostBila = radek.Cinnost;
                        zakazkaBila = radek.Zakazka;
                        strojBily = radek.Stroj;

                        if (stredisko == null)
                        {
                            stredisko = strediskoBile;
                        }
                        if (cinnost == null)
                        {
                            cinnost = cinnostBila;
                        }
                        if (zakazka == null)
                        {
                            zakazka = zakazkaBila;
                        }
                        if (stroj == null)
                        {
                            stroj = strojBily;
                        }
                    }
                }

                // Rows merge by Zapis, account, side, centre, activity and job, as in
                // ZuctujRadkyFaktury.
                UcetniZapis user = UcetniZapisy
                                                    .Where(x => (x.Zapis == ZapisPohledavky.Zapis) && (x.Ucet == ucetBilyRadek) && (x.Strana == stranaBilyRadek) && x.Stredisko == strediskoBile && x.Cinnost == cinnostBila && x.Zakazka == zakazkaBila).FirstOrDefault();

                if (user == null)
                {
                    user = new UcetniZapis(Session);
                    user.Zapis = ZapisPohledavky.Zapis;
                    user.Radek = (UcetniZapisy.Count > 0 ? UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis).Max(x => x.Radek) : 0) + 1;
                    user.Datum = Datum;
                    user.UcetniMesic = ucetniMesic;
                    user.Ucet = ucetBilyRadek;
                    user.Strana = stranaBilyRadek;
                    user.Subjekt = subjektBily;
                    user.Stredisko = strediskoBile;
                    user.Cinnost = cinnostBila;
                    user.Zakazka = zakazkaBila;
                    user.Stroj = strojBily;
                    user.Mena = Mena;
                    user.Poznamka = radek.Text;
                    UcetniZapisy.Add(user);
                }
                user.Mena = Mena;
                user.KurzMeny = KurzMeny;
                user.CastkaKC = user.CastkaKC + currCastkaKC;
                user.Castka = user.Castka + currCastkaKCEET;

                CastkaPlneniCelkemKC = CastkaPlneniCelkemKC + currCastkaKC;
                CastkaPlneniCelkemCM = CastkaPlneniCelkemCM + currCastkaKCEET;

                // Last revenue row, used for the final balancing.
                ZapisVynos_posledni = user;
            }

            //spotrebni dan

            if (danPPCM != 0)
            {

                if (ucetDanPP == null)
                {
                    ucetDanPP = Session.Query<Ucet>().Where(x => x.Kod == kodUctuDanPP).FirstOrDefault();
                }

                UcetniZapis ZapisDanPP = new UcetniZapis(Session);
                ZapisDanPP.Zapis = ZapisPohledavky.Zapis;
                ZapisDanPP.Radek = (UcetniZapisy.Count > 0 ? UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis).Max(x => x.Radek) : 0) + 1;
                ZapisDanPP.Datum = Datum;
                ZapisDanPP.UcetniMesic = ucetniMesic;
                ZapisDanPP.Ucet = ucetDanPP;
                ZapisDanPP.Strana = StranaObratuUctuEnum.Dal;
                ZapisDanPP.Mena = Mena;
                ZapisDanPP.KurzMeny = KurzMeny;
                ZapisDanPP.Subjekt = this.Subjekt;
                UcetniZapisy.Add(ZapisDanPP);


                // Same amount pairing as in ZuctujRadkyFaktury: CastkaKC takes danPPCM and Castka
                // takes danPPKC.
                ZapisDanPP.CastkaKC = danPPCM;
                ZapisDanPP.Castka = danPPKC ;

                CastkaPlneniCelkemKC = CastkaPlneniCelkemKC + danPPCM;
                CastkaPlneniCelkemCM = CastkaPlneniCelkemCM + danPPKC;
            }

            if (CastkaZaokrouhleni != 0)
            {
                decimal zaokrouhleniKC = 0;

                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                {
                    zaokrouhleniKC = Torravio.Framework.AXMath.Round(CastkaZaokrouhleni / Convert.ToDecimal(KurzMeny), 2);
                }
                else
                {
                    zaokrouhleniKC = Torravio.Framework.AXMath.Round(CastkaZaokrouhleni * Convert.ToDecimal(KurzMeny), 2);
                }

                Ucet ucetBilyRadek = Session.GetObjectByKey<Ucet>(Ucet.OidUcetZaokrohleni);
                StranaObratuUctuEnum stranaBilyRadek = StranaObratuUctuEnum.Dal;
                Subjekt subjektBily = null;
                Stredisko strediskoBile = null;
                Cinnost cinnostBila = null;
                Zakazka zakazkaBila = null;
                Stroj strojBily = null;

                if (ucetBilyRadek != null)
                {
                    if (ucetBilyRadek.JeVysledkovy)
                    {
                        subjektBily = this.Subjekt;
                        strediskoBile = stredisko;
                        cinnostBila = cinnost;
                        zakazkaBila = zakazka;
                        strojBily = stroj;
                    }
                }

                UcetniZapis user = UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis && x.Ucet == ucetBilyRadek && x.Strana == stranaBilyRadek &&
                x.Stredisko == strediskoBile && x.Cinnost == cinnostBila && x.Zakazka == zakazkaBila).FirstOrDefault();

                if (user == null)
                {
                    user = new UcetniZapis(Session);
                    user.Zapis = ZapisPohledavky.Zapis;
                    user.Radek = (UcetniZapisy.Count > 0 ? UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis).Max(x => x.Radek) : 0) + 1;
                    user.Datum = Datum;
                    user.UcetniMesic = ucetniMesic;
                    user.Ucet = ucetBilyRadek;
                    user.Strana = stranaBilyRadek;
                    user.Subjekt = subjektBily;
                    user.Stredisko = strediskoBile;
                    user.Cinnost = cinnostBila;
                    user.Zakazka = zakazkaBila;
                    user.Stroj = strojBily;
                    user.Mena = Mena;
                    user.Subjekt = this.Subjekt;
                    UcetniZapisy.Add(user);
                }

                user.Mena = Mena;
                user.KurzMeny = KurzMeny;
                user.CastkaKC = user.CastkaKC + zaokrouhleniKC;
                user.Castka = user.Castka + CastkaZaokrouhleni;

                CastkaPlneniCelkemKC = CastkaPlneniCelkemKC + zaokrouhleniKC;
                CastkaPlneniCelkemCM = CastkaPlneniCelkemCM + CastkaZaokrouhleni;
            }

            //DPH
            foreach (RadekDPH radekDPH in RadkyDPH.Where(x => x.DokladZaloha == null && x.DanPovinnostKC != 0))
            {

                // DPH rows post per DPH account, and no exchange-difference row follows in this
                // variant.
                Ucet ucetBilyDPH = radekDPH.SkupinaDPH?.UcetPovinnost;
                if (ucetBilyDPH == null)
                {
                    chyby += "Chybí účet DPH";
                    uspech = false;
                }
                else
                {
                    StranaObratuUctuEnum stranaBilyDPH = StranaObratuUctuEnum.Dal;



                    UcetniZapis zapisVat = UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis && x.Ucet == ucetBilyDPH && x.Strana == stranaBilyDPH).FirstOrDefault();

                    if (zapisVat == null)
                    {
                        zapisVat = new UcetniZapis(this.Session);
                        zapisVat.Zapis = ZapisPohledavky.Zapis;
                        zapisVat.Radek = UcetniZapisy.Where(x => x.Zapis == ZapisPohledavky.Zapis).Max(x => x.Radek) + 1;
                        zapisVat.Datum = Datum;
                        zapisVat.UcetniMesic = ucetniMesic;
                        zapisVat.Ucet = ucetBilyDPH;
                        zapisVat.Strana = stranaBilyDPH;
                        zapisVat.Subjekt = this.Subjekt;
                        UcetniZapisy.Add(zapisVat);
                    }
                    zapisVat.Mena = Mena;
                    zapisVat.KurzMeny = KurzMeny;
                    zapisVat.CastkaKC = zapisVat.CastkaKC + radekDPH.DanPovinnostKC;
                    zapisVat.Castka = zapisVat.Castka + radekDPH.DanPovinnostCM;

                    CastkaPlneniCelkemKC = CastkaPlneniCelkemKC + radekDPH.DanPovinnostKC;
                    CastkaPlneniCelkemCM = CastkaPlneniCelkemCM + radekDPH.DanPovinnostCM;

                }



            }

            // ZAPIS POHLEDAVKY
            decimal CastkaCelkemKC = 0;

            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
            {
                CastkaCelkemKC = AXMath.Round(this.Castka / Convert.ToDecimal(this.KurzMeny), 2);
            }
            else
            {
                CastkaCelkemKC = AXMath.Round(this.Castka * Convert.ToDecimal(this.KurzMeny), 2);
            }

            // Any gap to the invoice total goes to the last revenue row, as in ZuctujRadkyFaktury.
            if ((this.Castka != CastkaPlneniCelkemCM) || (CastkaCelkemKC != CastkaPlneniCelkemKC))
            {
                if (ZapisVynos_posledni != null)
                {
                    ZapisVynos_posledni.CastkaKC = ZapisVynos_posledni.CastkaKC + (CastkaCelkemKC - CastkaPlneniCelkemKC);
                    ZapisVynos_posledni.Castka = ZapisVynos_posledni.Castka + (this.Castka - CastkaPlneniCelkemCM);
                }
            }



            // Advance settlement in Zapis 1, row for row as in ZuctujRadkyFaktury, without the
            // national difference row.
            if (OdpoctyZaloh.Count > 0)
            {
                UcetniZapis UhradaPohledavky = new UcetniZapis(DatovyProstor);
                UhradaPohledavky.Datum = Datum;
                UhradaPohledavky.UcetniMesic = ucetniMesic;
                UhradaPohledavky.Zapis = ZapisPohledavky.Zapis + 1;
                UhradaPohledavky.Radek = 0;
                UhradaPohledavky.Ucet = ucetPohledavky;
                UhradaPohledavky.PolozkaSalda = polozkaPohledavky;
                UhradaPohledavky.Strana = StranaObratuUctuEnum.Dal;
                UhradaPohledavky.Mena = Mena;
                UhradaPohledavky.Subjekt = this.Subjekt;
                UhradaPohledavky.KurzMeny = KurzMeny;
                UcetniZapisy.Add(UhradaPohledavky);

                foreach (OdpocetZalohy odpocet in OdpoctyZaloh)
                {
                    PolozkaSaldokonta polozkaZalohy = odpocet.PolozkaSaldaZalohy;
                     decimal castka = odpocet.Castka;
                    Ucet ucet = polozkaZalohy?.Ucet;
                    StranaObratuUctuEnum strana = StranaObratuUctuEnum.MD;

                    UcetniZapis zapis = new UcetniZapis(this.Session);
                    zapis.Zapis = UhradaPohledavky.Zapis;
                    zapis.Radek = UcetniZapisy.Where(x => x.Zapis == UhradaPohledavky.Zapis).Max(x => x.Radek) + 1;
                    zapis.Datum = Datum;
                    zapis.UcetniMesic = ucetniMesic;
                    zapis.PolozkaSalda = polozkaZalohy;
                    zapis.PohybSalda = odpocet.PohybSaldaZalohy;
                    zapis.Ucet = ucet;
                    zapis.Strana = strana;
                    zapis.Subjekt = this.Subjekt;
                    UcetniZapisy.Add(zapis);
                    zapis.Mena = Mena;
                    zapis.KurzMeny = KurzMeny;
                    zapis.Castka = castka;
                    decimal castkaKC = 0;
                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                    {
                        castkaKC = Torravio.Framework.AXMath.Round(castka / Convert.ToDecimal(KurzMeny), 2);
                    }
                    else
                    {
                        castkaKC = Torravio.Framework.AXMath.Round(castka * Convert.ToDecimal(KurzMeny), 2);
                    }
                    zapis.CastkaKC = castkaKC;
                    if (zapis.PolozkaSalda?.Mena != null && !zapis.PolozkaSalda.Mena.JeNarodniMena)
                    {
                        BLUcetnictvi.RozepisUhraduSalda(zapis);
                    }
                }
            }

            UcetniZapis zapisDPHZalohy = null;
            Ucet ucetDPHPrijateZalohy = null;
            PolozkaSaldokonta polozkaSaldaDPHZalohy = null;
            Boolean vytvoritNovyZapis = true;
            foreach (RadekDPH radekDPH in RadkyDPH.Where(x => x.DokladZaloha != null && x.DanPovinnostKC != 0))
            {
                // The flag makes the account and ledger-item lookup happen only once, for the
                // first advance row. The item code therefore carries the first row's advance
                // invoice number for every row, and a missing item is not created.
                if (vytvoritNovyZapis == true)
                {
                    kodUctuDPHPrijateZalohy = "324343";

                    kodPolozky324 = String.Format("J{0}-{1}", kodUctuDPHPrijateZalohy, radekDPH.DokladZaloha.Cislo);
                    ucetDPHPrijateZalohy = Session.Query<Ucet>().Where(x => x.Kod == kodUctuDPHPrijateZalohy).FirstOrDefault();
                    if (ucetDPHPrijateZalohy == null)
                    {
                        chyby += "Nenalezen účet " + kodUctuDPHPrijateZalohy + " ke zúčtování DPH přijaté zálohy";
                        return false;
                    }
                    // When no item matches, PolozkaSalda on the rows stays null.
                    polozkaSaldaDPHZalohy = Session.Query<PolozkaSaldokonta>().Where(x => x.Druh == DruhPolozkySaldaEnum.Jiné_saldokonto && x.Ucet == ucetDPHPrijateZalohy && x.Polozka == kodPolozky324).FirstOrDefault();
                    vytvoritNovyZapis = false;
                }

                zapisDPHZalohy = new UcetniZapis(DatovyProstor);
                zapisDPHZalohy.Datum = Datum;
                zapisDPHZalohy.UcetniMesic = ucetniMesic;
                // Each advance DPH row still opens a new Zapis, one above the highest header
                // Zapis.
                zapisDPHZalohy.Zapis = UcetniZapisy.Where(x => x.Radek == 0).Max(x => x.Zapis) + 1;
                zapisDPHZalohy.Radek = 0;
                zapisDPHZalohy.Ucet = ucetDPHPrijateZalohy;
                zapisDPHZalohy.Subjekt = this.Subjekt;
                if (ucetDPHPrijateZalohy.JeSaldokontni)
                {
                    zapisDPHZalohy.PolozkaSalda = polozkaSaldaDPHZalohy;
                }

                zapisDPHZalohy.Strana = StranaObratuUctuEnum.MD;
                zapisDPHZalohy.Mena = Mena;
                zapisDPHZalohy.KurzMeny = KurzMeny;
                UcetniZapisy.Add(zapisDPHZalohy);

                Ucet ucetBilyDPH = radekDPH.SkupinaDPH?.UcetPovinnost;
                if (ucetBilyDPH == null)
                {
                    chyby += "Chybí účet DPH";
                    uspech = false;
                }
                else
                {
                    StranaObratuUctuEnum stranaBilyDPH = StranaObratuUctuEnum.Dal;

                    UcetniZapis zapisVat = UcetniZapisy.Where(x => x.Zapis == zapisDPHZalohy.Zapis && x.Ucet == ucetBilyDPH && x.Strana == stranaBilyDPH).FirstOrDefault();

                    if (zapisVat == null)
                    {
                        zapisVat = new UcetniZapis(this.Session);
                        zapisVat.Zapis = zapisDPHZalohy.Zapis;
                        zapisVat.Radek = UcetniZapisy.Where(x => x.Zapis == zapisDPHZalohy.Zapis).Max(x => x.Radek) + 1;
                        zapisVat.Datum = Datum;
                        zapisVat.UcetniMesic = ucetniMesic;
                        zapisVat.Ucet = ucetBilyDPH;
                        zapisVat.Strana = stranaBilyDPH;
                        zapisVat.Subjekt = this.Subjekt;
                        UcetniZapisy.Add(zapisVat);
                    }
                    zapisVat.Mena = Mena;
                    zapisVat.KurzMeny = KurzMeny;
                    zapisVat.CastkaKC = zapisVat.CastkaKC + radekDPH.DanPovinnostKC;
                    zapisVat.Castka = zapisVat.Castka + radekDPH.DanPovinnostCM;
                }

            }

            return uspech;
        }

        /// <summary>
        /// Creates a reversing invoice in the same series. Returns null when the data space is
        /// read-only or Doklad.Poridit yields nothing. Otherwise it copies partner, seat and
        /// delivery address, currency, price mode, dates, delivery and payment method and HS_Obj,
        /// then copies each line with quantity and amount negated. KurzMeny is not copied.
        /// </summary>
        public FakturaVystavena VytvorStornoFakturu()
        {
            FakturaVystavena faktData = this;
            FakturaVystavena faktStorno = null;

            if (faktData.DatovyProstor.ReadOnly == true)
            {
                return faktStorno;
            }

            faktStorno = Doklad.Poridit<FakturaVystavena>(Rada, 0);

            if (faktStorno == null)
            {
                return faktStorno;
            }

            faktStorno.Subjekt = faktData.PravniSubjekt;
            faktStorno.PravniSubjektJmeno = faktData.PravniSubjektJmeno;
            faktStorno.PravniSubjektJmeno2 = faktData.PravniSubjektJmeno2;
            faktStorno.ProvozovnaJmeno = faktData.ProvozovnaJmeno;
            if (faktData.SubjektSidlo != null)
            {
                // A fresh seat address is attached to the new invoice before ZkopirujSidloZ copies
                // the values into it.
                faktStorno.SubjektSidlo = new PostovniAdresa(faktStorno.Session);
                faktStorno.ZkopirujSidloZ(faktData);
            }

            // The same-address flag is copied. Otherwise the delivery address fields are copied
            // one by one into an address created in the new invoice's Session.
            if (faktData.DodaciAdresaShodna)
            {
                faktStorno.DodaciAdresaShodna = true;
            }
            else if (faktData.ProvozovnaAdresa != null)
            {
                faktStorno.DodaciAdresaShodna = false;
                if (faktStorno.ProvozovnaAdresa == null)
                    faktStorno.ProvozovnaAdresa = new PostovniAdresa(faktStorno.Session);
                faktStorno.ProvozovnaAdresa.Adresat1 = faktData.ProvozovnaAdresa.Adresat1;
                faktStorno.ProvozovnaAdresa.Adresat2 = faktData.ProvozovnaAdresa.Adresat2;
                faktStorno.ProvozovnaAdresa.Ulice = faktData.ProvozovnaAdresa.Ulice;
                faktStorno.ProvozovnaAdresa.PSC = faktData.ProvozovnaAdresa.PSC;
                faktStorno.ProvozovnaAdresa.Obec = faktData.ProvozovnaAdresa.Obec;
                faktStorno.ProvozovnaAdresa.Zeme = faktData.ProvozovnaAdresa.Zeme;
            }

            faktStorno.Mena = faktData.Mena;
            faktStorno.JsouCenySDPH = faktData.JsouCenySDPH;
            faktStorno.DUZP = faktData.DUZP;
            faktStorno.Datum = faktData.Datum;
            faktStorno.ZpusobDodani = faktData.ZpusobDodani;
            faktStorno.ZpusobUhrady = faktData.ZpusobUhrady;
            faktStorno.HS_Obj = faktData.HS_Obj;

            faktStorno.Mena = faktData.Mena;

            // All copied lines share this one new group.
            SkupinaFakturyVystavene skupinaVydejek_dobropisu = new SkupinaFakturyVystavene(Session);

            foreach (RadekFakturyVystavene radekFaktury in faktData.Radky)
            {
                // Each new line is created in the original's Session and added to the new
                // invoice's Radky before its values are set.
                RadekFakturyVystavene radekDobropisu = new RadekFakturyVystavene(faktData.Session);
                faktStorno.Radky.Add(radekDobropisu);
                radekDobropisu.Produkt = radekFaktury.Produkt;
                radekDobropisu.Text = radekFaktury.Text;
                radekDobropisu.Text2 = radekFaktury.Text2;
                // Quantity and amount are negated while price and discount stay unchanged, so 3 ×
                // 100 = 300 becomes -3 × 100 = -300.
                radekDobropisu.Mnozstvi = -radekFaktury.Mnozstvi;
                radekDobropisu.Cena = radekFaktury.Cena;
                radekDobropisu.Sleva = radekFaktury.Sleva;
                radekDobropisu.SkupinaDPH = radekFaktury.SkupinaDPH;
                radekDobropisu.Serie = radekFaktury.Serie;
                radekDobropisu.Castka = -radekFaktury.Castka;
                radekDobropisu.Stredisko = radekFaktury.Stredisko;
                radekDobropisu.Cinnost = radekFaktury.Cinnost;
                radekDobropisu.Zakazka = radekFaktury.Zakazka;
                radekDobropisu.SpotrebniDan = radekFaktury.SpotrebniDan;
                radekDobropisu.Skupina = skupinaVydejek_dobropisu;
            }

            return faktStorno;
        }

        /// <summary>
        /// Refreshes the advance DPH rows from the deductions. All advance rows are zeroed first.
        /// Then, for each deduction with an advance invoice and each of its DPH parts with a group,
        /// the row keyed by group Oid and advance invoice Oid is found or created and the part is
        /// subtracted. Rows that no part reaches stay at zero, and PrepoctiDPH removes an advance
        /// row only when no deduction points to its advance invoice.
        /// </summary>
        public void DoplnDPHPodleZaloh()
        {
            foreach (RadekDPH radekDPH in RadkyDPH.Where(x => x.DokladZaloha != null))
            {
                radekDPH.ZakladCM = 0;
                radekDPH.DanPovinnostCM = 0;
                radekDPH.DanOdpocetCM = 0;
                radekDPH.CelkemCM = 0;

                radekDPH.ZakladKC = 0;
                radekDPH.DanOdpocetKC = 0;
                radekDPH.DanPovinnostKC = 0;
                radekDPH.CelkemCM = 0;

            }

            foreach (OdpocetZalohy zaloha in OdpoctyZaloh)
            {
                if (zaloha.ZalohovaFaktura != null)
                {
                    foreach (OdpocetDPHZalohy odpocet in zaloha.OdpocetDPH)
                    {
                        if (odpocet.SkupinaDPH != null)
                        {
                            RadekDPH radekDPH = RadkyDPH.Where(x => x.SkupinaDPH.Oid == odpocet.SkupinaDPH.Oid && x.DokladZaloha != null && x.DokladZaloha.Oid == zaloha.ZalohovaFaktura.Oid).FirstOrDefault();
                            if (radekDPH == null)
                            {
                                radekDPH = new RadekDPH(Session);
                                radekDPH.SkupinaDPH = odpocet.SkupinaDPH;
                                radekDPH.DokladZaloha = zaloha.ZalohovaFaktura;
                                RadkyDPH.Add(radekDPH);
                            }

                            // Parts are subtracted, so several parts of one advance and group
                            // accumulate. Base 1000 and tax 210 give a ZakladCM of -1000 and a
                            // DanPovinnostCM of -210. CelkemCM is the base plus DanOdpocetCM,
                            // which is 0, so it is -1000.
                            radekDPH.ZakladCM = radekDPH.ZakladCM - odpocet.Zaklad;
                            radekDPH.DanPovinnostCM = radekDPH.DanPovinnostCM - odpocet.Dan;
                            radekDPH.DanOdpocetCM = 0;
                            radekDPH.CelkemCM = radekDPH.ZakladCM + radekDPH.DanOdpocetCM;

                            // National amounts use the deduction's own rate, not the invoice's, so
                            // at rate 25 the base above becomes -25000, with the usual inverse
                            // quoting under NeprimaKotace.
                            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                            {
                                radekDPH.ZakladKC = Torravio.Framework.AXMath.Round(radekDPH.ZakladCM / Convert.ToDecimal(odpocet.KurzMeny), 2);
                                radekDPH.DanOdpocetKC = Torravio.Framework.AXMath.Round(radekDPH.DanOdpocetCM / Convert.ToDecimal(odpocet.KurzMeny), 2);
                                radekDPH.DanPovinnostKC = Torravio.Framework.AXMath.Round(radekDPH.DanPovinnostCM / Convert.ToDecimal(odpocet.KurzMeny), 2);
                                radekDPH.CelkemKC = Torravio.Framework.AXMath.Round(radekDPH.CelkemCM / Convert.ToDecimal(odpocet.KurzMeny), 2);
                            }
                            else
                            {
                                radekDPH.ZakladKC = Torravio.Framework.AXMath.Round(radekDPH.ZakladCM * Convert.ToDecimal(odpocet.KurzMeny), 2);
                                radekDPH.DanOdpocetKC = Torravio.Framework.AXMath.Round(radekDPH.DanOdpocetCM * Convert.ToDecimal(odpocet.KurzMeny), 2);
                                radekDPH.DanPovinnostKC = Torravio.Framework.AXMath.Round(radekDPH.DanPovinnostCM * Convert.ToDecimal(odpocet.KurzMeny), 2);
                                radekDPH.CelkemKC = Torravio.Framework.AXMath.Round(radekDPH.CelkemCM * Convert.ToDecimal(odpocet.KurzMeny), 2);
                            }

                        }
                    }

                }
            }
        }

        /// <summary>
        /// Fills this invoice as a credit note to the invoice with the given Oid. An unknown Oid
        /// changes nothing and leaves chyba as it was, and an original with a negative total is
        /// refused. Header, addresses, currency and rate, DPH mode, payment, DIC and MistoPlneni
        /// are copied, and EvidencniCisloDD goes into CisloPuvodnihoDD. Lines are copied negated,
        /// except those whose group has a DL. A remainder under 0.5 becomes a rounding line, and
        /// finally a refund account is taken from bank receipts.
        /// </summary>
        public void NactiSeJakoDobropis(int puvodniFakturaOid, ref string chyba)
        {
            FakturaVystavena puvFaktura = Session.Query<FakturaVystavena>().Where(x => x.Oid == puvodniFakturaOid).FirstOrDefault();
            if (puvFaktura != null)
            {
                if (puvFaktura.Castka < 0)
                {
                    chyba = "Dobropis k dobropisu nejde vystavit";
                    return;
                }

                // chyba is cleared once the original is accepted, and the DL message below may set
                // it again.
                chyba = null;

                this.Subjekt = puvFaktura.Subjekt;
                this.PravniSubjektJmeno = puvFaktura.PravniSubjektJmeno;
                this.PravniSubjektJmeno2 = puvFaktura.PravniSubjektJmeno2;
                this.ProvozovnaJmeno = puvFaktura.ProvozovnaJmeno;

                this.ZkopirujSidloZ(puvFaktura);

                if (puvFaktura.DodaciAdresaShodna)
                {
                    this.DodaciAdresaShodna = true;
                }
                else if (puvFaktura.ProvozovnaAdresa != null)
                {
                    this.DodaciAdresaShodna = false;
                    if (this.ProvozovnaAdresa == null)
                        this.ProvozovnaAdresa = new PostovniAdresa(this.Session);
                    this.ProvozovnaAdresa.Adresat1 = puvFaktura.ProvozovnaAdresa.Adresat1;
                    this.ProvozovnaAdresa.Adresat2 = puvFaktura.ProvozovnaAdresa.Adresat2;
                    this.ProvozovnaAdresa.Ulice = puvFaktura.ProvozovnaAdresa.Ulice;
                    this.ProvozovnaAdresa.PSC = puvFaktura.ProvozovnaAdresa.PSC;
                    this.ProvozovnaAdresa.Obec = puvFaktura.ProvozovnaAdresa.Obec;
                    this.ProvozovnaAdresa.Zeme = puvFaktura.ProvozovnaAdresa.Zeme;
                }

                this.Mena = puvFaktura.Mena;
                this.KurzMeny = puvFaktura.KurzMeny;
                this.JsouCenySDPH = puvFaktura.JsouCenySDPH;
                this.ZpusobDodani = puvFaktura.ZpusobDodani;
                this.ZpusobUhrady = puvFaktura.ZpusobUhrady;
                this.HS_Obj = puvFaktura.HS_Obj;
                this.DIC = puvFaktura.DIC;
                this.MistoPlneni = puvFaktura.MistoPlneni;
                this.CisloPuvodnihoDD = puvFaktura.EvidencniCisloDD;

                SkupinaFakturyVystavene skupinaVystavena = new SkupinaFakturyVystavene(Session);

                Boolean jsouRadkyVazbouNaDL = false;
                foreach (RadekFakturyVystavene radekFaktury in puvFaktura.Radky)
                {
                    // Lines whose group has a DL are not copied; they only trigger the message set
                    // after the loop.
                    if (radekFaktury.Skupina != null && radekFaktury.Skupina.DL != null)
                    {
                        jsouRadkyVazbouNaDL = true;
                    }
                    else
                    {
                        RadekFakturyVystavene radekDobropisu = new RadekFakturyVystavene(puvFaktura.Session);
                        this.Radky.Add(radekDobropisu);
                        radekDobropisu.Produkt = radekFaktury.Produkt;
                        radekDobropisu.Text = radekFaktury.Text;
                        radekDobropisu.Text2 = radekFaktury.Text2;
                        radekDobropisu.Mnozstvi = -radekFaktury.Mnozstvi;
                        radekDobropisu.Cena = radekFaktury.Cena;
                        radekDobropisu.Sleva = radekFaktury.Sleva;
                        radekDobropisu.SkupinaDPH = radekFaktury.SkupinaDPH;
                        radekDobropisu.Serie = radekFaktury.Serie;
                        radekDobropisu.Castka = -radekFaktury.Castka;
                        radekDobropisu.Stredisko = radekFaktury.Stredisko;
                        radekDobropisu.Cinnost = radekFaktury.Cinnost;
                        radekDobropisu.Zakazka = radekFaktury.Zakazka;
                        radekDobropisu.SpotrebniDan = radekFaktury.SpotrebniDan;

                        radekDobropisu.Skupina = skupinaVystavena;
                    }
                }

                if (jsouRadkyVazbouNaDL)
                {
                    chyba = "Řádky s vazbou na DL nebyly převzaty";
                }

                // The target total is the negated original total.
                decimal puvCastka = -puvFaktura.Castka;


                // A gap smaller than 0.5 becomes a line on the rounding account, using the first
                // not-subject-to-DPH group that has JePovinnost. A target of -1000.00 and a
                // current total of -999.60 give a line of -0.40. A gap of 0.5 or more is left as
                // it is.
                if (this.Castka != puvCastka && Math.Abs(this.Castka - puvCastka) < 0.5M)
                {
                    RadekFakturyVystavene radekDobropisu = new RadekFakturyVystavene(puvFaktura.Session);
                    this.Radky.Add(radekDobropisu);
                    radekDobropisu.Text = "Zaokrouhleni";
                    radekDobropisu.SkupinaDPH = Session.Query<SkupinaDPH>().Where(x => x.DruhSazby == DruhSazbyDPHEnum.Není_předmětem_DPH && x.JePovinnost).FirstOrDefault();
                    radekDobropisu.Castka = puvCastka - this.Castka;
                    radekDobropisu.Ucet = Session.GetObjectByKey<Ucet>(Ucet.OidUcetZaokrohleni);
                }

                RadekBankovnihoDokladu rBUv = null;
                // Looks for receipt rows on the original's ledger item whose IBAN or account
                // number is longer than 2 characters, largest amount first.
                rBUv = Session.Query<RadekBankovnihoDokladu>().Where(x => x.PolozkaSalda.Oid == puvFaktura.PolozkaSalda.Oid && x.Strana == StranaBankovniTransakceEnum.Příjem && (x.IBAN != null && x.IBAN.Length > 2 || x.CisloBU != null && x.CisloBU.Length > 2)).OrderByDescending(x => x.Castka).FirstOrDefault();
                if (rBUv != null)
                {
                    if (!String.IsNullOrWhiteSpace(rBUv.IBAN) || !String.IsNullOrWhiteSpace(rBUv.CisloBU))
                    {
                        // Both refund members write to this invoice's ledger item and do nothing
                        // without one. The account number is split on '/', so a number without a
                        // slash keeps the old bank code. The return stops at the first source that
                        // supplies a value.
                        this.BUvratkyCislo = rBUv.CisloBU;
                        this.BUvratkyIBAN = rBUv.IBAN;
                        return;
                    }
                }
                // Falls back to receipts that paid the original's advances, found through
                // dejRadekUhradyZalohyBankou.
                rBUv = puvFaktura.dejRadekUhradyZalohyBankou();
                if (rBUv != null)
                {
                    if (!String.IsNullOrWhiteSpace(rBUv.IBAN) || !String.IsNullOrWhiteSpace(rBUv.CisloBU))
                    {
                        this.BUvratkyCislo = rBUv.CisloBU;
                        this.BUvratkyIBAN = rBUv.IBAN;
                        return;
                    }
                }
            }

        }


        /// <summary>
        /// Adds two correcting lines when an advance's DPH group expired before DUZP and the
        /// current group of the same DruhSazby has a different rate. This runs only in automatic
        /// mode. For each expired group with a non-zero sum of base and tax, it looks for an own
        /// row of the same DruhSazby that is valid on DUZP. When that row's base plus tax is
        /// positive, one line carries the sum in the new group and one carries the negated sum in
        /// the old group, both on the first line's account.
        /// </summary>
        public void KorekceOdpoctuDPHZalohPriZmeneSazby()
        {
            if (ManualniKorekceDPH == false)
            {
                foreach (IGrouping<SkupinaDPH, RadekDPH> zalohy in RadkyDPH.Where(x => x.DokladZaloha != null && x.SkupinaDPH != null && x.SkupinaDPH.PlatnaDo < DUZP).GroupBy(x => x.SkupinaDPH))
                {
                    SkupinaDPH staraSkupinaDPH = zalohy.Key;
                    // zaklad holds base plus tax of the advance rows. Base -1000 and tax -150 give
                    // -1150, so the new-group line gets -1150 and the old-group line gets +1150.
                    decimal zaklad = zalohy.Sum(x => x.ZakladCM + x.DanPovinnostCM);
                    if (zaklad != 0)
                    {
                        if (staraSkupinaDPH != null)
                        {
                            RadekDPH nova = RadkyDPH.Where(x => x.DokladZaloha == null && x.SkupinaDPH.DruhSazby == staraSkupinaDPH.DruhSazby && x.SkupinaDPH.PlatnaDo >= DUZP).FirstOrDefault();
                            if (nova != null)
                            {
                                Ucet ucetBilyRadek = Radky.FirstOrDefault().Ucet;
                                if (nova.ZakladCM + nova.DanPovinnostCM > 0)
                                {
                                    if (staraSkupinaDPH.Sazba != nova.SkupinaDPH.Sazba)
                                    {
                                        RadekFakturyVystavene radek = new RadekFakturyVystavene(Session);
                                        Radky.Add(radek);
                                        radek.SkupinaDPH = nova.SkupinaDPH;
                                        radek.Text = "Korekce sazby DPH u daňové zálohy";
                                        radek.Castka = zaklad;
                                        radek.Ucet = ucetBilyRadek;

                                        RadekFakturyVystavene radek2 = new RadekFakturyVystavene(Session);
                                        Radky.Add(radek2);
                                        radek2.SkupinaDPH = staraSkupinaDPH;
                                        radek2.Text = "Korekce sazby DPH u daňové zálohy";
                                        radek2.Castka = -zaklad;
                                        radek2.Ucet = ucetBilyRadek;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds a bank receipt that paid one of this invoice's advances. The distinct ledger items
        /// of the deductions are collected, and then the largest receipt row on any of them with a
        /// non-null IBAN is returned. The result is null when no deduction has an item or no such
        /// row exists.
        /// </summary>
        public RadekBankovnihoDokladu dejRadekUhradyZalohyBankou()
        {
            RadekBankovnihoDokladu rBUv = null;
            List<int> kliceObj = new List<int>();
            foreach (OdpocetZalohy odpocet in OdpoctyZaloh)
            {
                PolozkaSaldokonta puvPolozkaSalda = odpocet.PolozkaSaldaZalohy;
                if (puvPolozkaSalda != null)
                {
                    // The Contains check keeps each item Oid in the list only once.
                    if (!kliceObj.Contains(puvPolozkaSalda.Oid))
                    {
                        kliceObj.Add(puvPolozkaSalda.Oid);
                    }
                }
            }
            if (kliceObj.Count > 0)
            {
                rBUv = Session.Query<RadekBankovnihoDokladu>().Where(x => kliceObj.Contains(x.PolozkaSalda.Oid) && x.Strana == StranaBankovniTransakceEnum.Příjem && x.IBAN != null).OrderByDescending(x => x.Castka).FirstOrDefault();
            }
            return rBUv;
        }
    }
}
