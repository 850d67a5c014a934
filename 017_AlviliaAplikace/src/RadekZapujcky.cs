/*
 * Persistent record for one line of a rental document. Each line links a product, warehouse,
 * series and machine to the owning loan, and stores issue and return dates, issued and returned
 * quantities, price, discount, amount and a billing mode. Computed members derive several values
 * from these fields: effective dates, quantities for stock and for invoicing, VAT-inclusive
 * figures and the line state. Billing facts come from linked VyuctovaniRadkuZapujcky records,
 * which are always read through DejVazbyVyuctovani. Several computed members also carry a
 * PersistentAlias expression so that database queries can filter and sort on them without loading
 * objects.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using QRCoder;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Display caption for the type; the class stores its data in an XPO session through the
    /// DatovyObjekt base.
    /// </summary>
    [DataInfoAttribute("Řádek zápůjčky")]
    public class RadekZapujcky : DatovyObjekt
    {
        /// <summary>
        /// Backing fields for the persistent properties below; they are read and written only
        /// through GetMemberValue and SetMemberValue, never assigned directly.
        /// </summary>
        private int _Poradi;
        private Zapujcka _Zapujcka;
        private Sklad _Sklad;
        private Nullable<DateTime> _DatumVydeje;
        private Produkt _Produkt;
        private RadekZapujcky _PrislusenstviKRadku;
        private RadekZapujcky _RadekSady;
        private Serie _Serie;
        private Stroj _Stroj;
        private DateTime? _DatumZapujcky;
        private DateTime? _DatumVratkyPlan;
        private DateTime? _DatumVratky;
        private DateTime? _DatumPrijmu;
        private Sklad _SkladVratky;
        private decimal _DnyZapujcky;
        private bool _NeprepisovatDny;
        private decimal _FakturacniDobaZapujcky;
        private double _Zapujceno;
        private double _Vraceno;
        private double _Mnozstvi;
        private Jednotka _MJ;
        private bool _Stornovano;
        private Jednotka _MJfakturacni;
        private decimal _Cena;
        private decimal _RucneZadanaCena;
        private bool _NeuplatnovatSlevuDleDnu;
        private float _Sleva;
        private decimal _Castka;
        private decimal _Jistina;
        private string _Text1;
        private string _Poznamka;
        private string _CarovyKod;
        private decimal _MotohodinyPocatek;
        private decimal _MotohodinyKonec;
        private PohybProduktu _RadekVýdeje;
        private PohybProduktu _RadekPrijmu;
        private StavZapujckyStrojeEnum _Stav;
        private TypRadkuZapujckyEnum _TypRadku;
        private ZpusobUctovaniRadkuZapujckyEnum _ZpusobUctovaniRadku;
        private RadekZapujcky _Parent;
        private RadekProtokoluPredani _RadekProtokoluPredani;
        private RadekProtokoluVraceni _RadekProtokoluVraceni;
        private bool _PokracovaniCastecneVratky;
        private bool _RozdeleneCastecneVrace;
        private ZpusobVypoctuCastkyZapujckyEnum _ZpusobVypoctuCastky;

        public bool ZobrazitChybuRezervace = true;
        public string ChybaRezervace = "";

        #region Konstruktory a prepisovane metody
        /// <summary>
        /// XPO creates and loads objects through this Session constructor, so it has to stay even
        /// though it adds nothing to the base constructor.
        /// </summary>
        public RadekZapujcky(Session session)
            : base(session)
        {
        }


        /// <summary>
        /// Returns the owning loan as the parent object, or null while the line has not been
        /// attached to one.
        /// </summary>
        public override DatovyObjekt DejNadrizenyObjekt()
        {
            return Zapujcka;
        }
        #endregion


        [AXBindable("Pořadí")]
        public int Poradi
        {
            get
            {
                // Every stored property follows this get/set pair, so the base class can track
                // changes to it for the session.
                return GetMemberValue(nameof(Poradi), ref _Poradi);
            }
            set
            {
                SetMemberValue(nameof(Poradi), value, ref _Poradi);
            }
        }


        /// <summary>
        /// Overrides the base flag to false for this type.
        /// </summary>
        public override Boolean GenerujeGUID
        {
            get { return false; }
        }

        /// <summary>
        /// XPO pairs this reference with the collection end of the same association name, so
        /// renaming one end breaks the link.
        /// </summary>
        [Association("Zapujcka-Radky")]
        [AXBindable("Zápůjčka")]
        public Zapujcka Zapujcka
        {
            get
            {
                return GetMemberValue(nameof(Zapujcka), ref _Zapujcka);
            }
            set
            {
                SetMemberValue(nameof(Zapujcka), value, ref _Zapujcka);
            }
        }


        [AXBindable("Sklad")]
        public Sklad Sklad
        {
            get
            {
                return GetMemberValue(nameof(Sklad), ref _Sklad);
            }
            set
            {
                SetMemberValue(nameof(Sklad), value, ref _Sklad);
            }
        }


        [AXBindable("Datum výdeje ze skladu")]
        public DateTime? DatumVydeje
        {
            get
            {
                return GetMemberValue(nameof(DatumVydeje), ref _DatumVydeje);
            }
            set
            {
                SetMemberValue(nameof(DatumVydeje), value, ref _DatumVydeje);
            }
        }


        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get
            {
                return GetMemberValue(nameof(Produkt), ref _Produkt);
            }
            set
            {
                SetMemberValue(nameof(Produkt), value, ref _Produkt);
            }
        }



        /// <summary>
        /// Sums, over the stock cards that match both this line's warehouse and product, the
        /// balance minus the reserved quantity. For example, cards with 10 on hand and 4 reserved
        /// give 6. The alias lets queries use the figure as well.
        /// </summary>
        [AXBindable("K dispozici", "n3")]
        [PersistentAlias("[<SkladovaKarta>][Sklad.Oid = ^.Sklad.Oid and Polozka.Oid = ^.Produkt.Oid].sum(ZustatekMnozstvi-RezervaceMnozstvi)")]
        public double KDispozici
        {
            get
            {
                // The value is evaluated from the alias expression above through the base-class
                // helper, not computed in C#.
                return AXEvaluateAliasCached<double>(nameof(KDispozici), false);
            }
        }


        /// <summary>
        /// Self reference to another line of the same type; it is stored as a plain reference with
        /// no association attribute.
        /// </summary>
        [AXBindable("Příslušenství k řádku")]
        public RadekZapujcky PrislusenstviKRadku
        {
            get
            {
                return GetMemberValue(nameof(PrislusenstviKRadku), ref _PrislusenstviKRadku);
            }
            set
            {
                SetMemberValue(nameof(PrislusenstviKRadku), value, ref _PrislusenstviKRadku);
            }
        }


        [AXBindable("Řádek sady")]
        public RadekZapujcky RadekSady
        {
            get
            {
                return GetMemberValue(nameof(RadekSady), ref _RadekSady);
            }
            set
            {
                SetMemberValue(nameof(RadekSady), value, ref _RadekSady);
            }
        }


        [AXBindable("Série")]
        public Serie Serie
        {
            get
            {
                return GetMemberValue(nameof(Serie), ref _Serie);
            }
            set
            {
                SetMemberValue(nameof(Serie), value, ref _Serie);
            }
        }


        [AXBindable("Stroj")]
        public Stroj Stroj
        {
            get
            {
                return GetMemberValue(nameof(Stroj), ref _Stroj);
            }
            set
            {
                SetMemberValue(nameof(Stroj), value, ref _Stroj);
            }
        }



        /// <summary>
        /// Effective start: the line's own date if set, otherwise the loan's start date, and null
        /// when both are missing; the getter and alias use the same fallback.
        /// </summary>
        [AXBindable("Datum zápůjčky vypočtený")]
        [PersistentAlias("isnull(DatumZapujcky,Zapujcka.DatumZahajeni)")]
        public DateTime? DatumZapujckyVypocteny
        {
            get
            {
                return DatumZapujcky ?? Zapujcka?.DatumZahajeni;
            }
        }


        /// <summary>
        /// Effective end, by precedence: warehouse receipt date, then return date, then the loan's
        /// end date. A line received on the 12th but returned on the 10th therefore reports the
        /// 12th.
        /// </summary>
        [AXBindable("Datum vratky vypočtený")]
        [PersistentAlias("isnull(DatumPrijmu,isnull(DatumVratky,Zapujcka.DatumUkonceni))")]
        public DateTime? DatumVratkyVypocteny
        {
            get
            {
                return DatumPrijmu ?? DatumVratky ?? Zapujcka?.DatumUkonceni;
            }
        }


        [AXBindable("Zapůjčeno dne")]
        public DateTime? DatumZapujcky
        {
            get
            {
                return GetMemberValue(nameof(DatumZapujcky), ref _DatumZapujcky);
            }
            set
            {
                SetMemberValue(nameof(DatumZapujcky), value, ref _DatumZapujcky);
            }
        }


        [AXBindable("Půjčeno do")]
        [NeKopirovat]
        public DateTime? DatumVratkyPlan
        {
            get
            {
                return GetMemberValue(nameof(DatumVratkyPlan), ref _DatumVratkyPlan);
            }
            set
            {
                SetMemberValue(nameof(DatumVratkyPlan), value, ref _DatumVratkyPlan);
            }
        }


        [AXBindable("Vráceno dne")]
        [NeKopirovat]
        public DateTime? DatumVratky
        {
            get
            {
                return GetMemberValue(nameof(DatumVratky), ref _DatumVratky);
            }
            set
            {
                SetMemberValue(nameof(DatumVratky), value, ref _DatumVratky);
            }
        }


        [NonPersistent]
        [AXBindable("Je vráceno")]
        public Boolean JeVraceno
        {
            // Derived entirely from DatumVratky; nothing of its own is stored.
            get { return DatumVratky != null ? true : false; }
            set
            {
                // Setting true stamps the current time only when no return date exists yet, so an
                // existing return date is kept.
                if (value && DatumVratky is null)
                {
                    DateTime now = DateTime.Now;
                    // Truncates to whole minutes: at 14:37:52 the stored value is 14:37:00 of
                    // today.
                    DatumVratky = now.Date.AddHours(now.Hour).AddMinutes(now.Minute);
                }
                // Setting false clears the return date, which also makes StavRadku stop treating
                // the line as returned.
                if (!value)
                    DatumVratky = null;
            }
        }


        [AXBindable("Datum příjmu na sklad")]
        public DateTime? DatumPrijmu
        {
            get
            {
                return GetMemberValue(nameof(DatumPrijmu), ref _DatumPrijmu);
            }
            set
            {
                SetMemberValue(nameof(DatumPrijmu), value, ref _DatumPrijmu);
            }
        }


        [AXBindable("Vráceno na sklad")]
        public Sklad SkladVratky
        {
            get
            {
                return GetMemberValue(nameof(SkladVratky), ref _SkladVratky);
            }
            set
            {
                SetMemberValue(nameof(SkladVratky), value, ref _SkladVratky);
            }
        }


        /// <summary>
        /// Number of days used as the multiplier in fakturacniMnozstvi when the line is billed per
        /// day; it is decimal, so fractional days are kept.
        /// </summary>
        [AXBindable("Dny zápůjčky", ShortDisplayName = "Dny")]
        public decimal DnyZapujcky
        {
            get
            {
                return GetMemberValue(nameof(DnyZapujcky), ref _DnyZapujcky);
            }
            set
            {
                SetMemberValue(nameof(DnyZapujcky), value, ref _DnyZapujcky);
            }
        }



        [AXBindable("Pevné dny?")]
        public Boolean NeprepisovatDny
        {
            get
            {
                return GetMemberValue(nameof(NeprepisovatDny), ref _NeprepisovatDny);
            }
            set
            {
                SetMemberValue(nameof(NeprepisovatDny), value, ref _NeprepisovatDny);
            }
        }


        [AXBindable("Fakturační doba", ShortDisplayName = "Doba")]
        public decimal FakturacniDobaZapujcky
        {
            get
            {
                return GetMemberValue(nameof(FakturacniDobaZapujcky), ref _FakturacniDobaZapujcky);
            }
            set
            {
                SetMemberValue(nameof(FakturacniDobaZapujcky), value, ref _FakturacniDobaZapujcky);
            }
        }


        /// <summary>
        /// Quantity issued; stock and billing quantities are derived from it together with Vraceno.
        /// </summary>
        [AXBindable("Půjčeno", ShortDisplayName = "Půjčeno množství", Mask = "f3")]
        public double Zapujceno
        {
            get
            {
                return GetMemberValue(nameof(Zapujceno), ref _Zapujceno);
            }
            set
            {
                SetMemberValue(nameof(Zapujceno), value, ref _Zapujceno);
            }
        }


        [AXBindable("Vráceno", ShortDisplayName = "Vráceno Mn", Mask = "f3")]
        public double Vraceno
        {
            get
            {
                return GetMemberValue(nameof(Vraceno), ref _Vraceno);
            }
            set
            {
                SetMemberValue(nameof(Vraceno), value, ref _Vraceno);
            }
        }



        /// <summary>
        /// Consumed quantity, issued minus returned, but only when the billing mode equals the
        /// value tested in the alias; otherwise it is 0. For example, 10 issued and 7 returned
        /// gives 3. The AXCalculated attribute names the two inputs.
        /// </summary>
        [AXBindable("Spotřebováno", ShortDisplayName = "Spotřeba", Mask = "f3")]
        [PersistentAlias("Iif(ZpusobUctovaniRadku=1,Zapujceno-Vraceno,0)")]
        [AXCalculated("Zapujceno", "Vraceno")]
        public double Spotrebovano
        {
            get
            {
                // Evaluated from the alias expression, so the getter and the database query cannot
                // disagree.
                return AXEvaluateAlias<double>();
            }
        }


        [AXBindable("Množství", ShortDisplayName = "Množství prodeje nebo služby")]
        public double Mnozstvi
        {
            get
            {
                return GetMemberValue(nameof(Mnozstvi), ref _Mnozstvi);
            }
            set
            {
                SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi);
            }
        }


        [AXBindable("MJ")]
        public Jednotka MJ
        {
            get
            {
                return GetMemberValue(nameof(MJ), ref _MJ);
            }
            set
            {
                SetMemberValue(nameof(MJ), value, ref _MJ);
            }
        }


        [AXBindable("Storno?")]
        public Boolean Stornovano
        {
            get
            {
                return GetMemberValue(nameof(Stornovano), ref _Stornovano);
            }
            set
            {
                SetMemberValue(nameof(Stornovano), value, ref _Stornovano);
                // Only setting the flag to true has a side effect; clearing it leaves DatumVratky
                // as it is.
                if (value)
                {
                    // A return date is filled in only when none exists yet and the owning loan has
                    // a start date.
                    if (DatumVratky == null && Zapujcka?.DatumZahajeni != null)
                    {
                        DateTime now = DateTime.Now;
                        // Cancelling before the loan has started records the start date as the
                        // return date; otherwise the current time to the minute is used.
                        if (now < Zapujcka.DatumZahajeni)
                            DatumVratky = Zapujcka.DatumZahajeni.Value;
                        else
                            DatumVratky = now.Date.AddHours(now.Hour).AddMinutes(now.Minute);
                    }
                }
            }
        }


        /// <summary>
        /// Quantity for stock purposes, chosen by the first matching case: services give 0, sales
        /// and per-day lines give Zapujceno. Any other line gives 1 when its product has two
        /// different units, else Zapujceno.
        /// </summary>
        [NonPersistent]
        public double evidencniMnozstvi
        {
            get
            {
                // The initial 1 is always overwritten by one of the branches below.
                double ret = 1;
                if (JeSluzba)
                {
                    ret = 0;
                }
                else if (JeProdej)
                {
                    ret = Zapujceno;
                }
                else if (JeUctovaniZaDny)
                {
                    ret = Zapujceno;
                }
                else
                {
                    // Units are compared by Oid, so two distinct unit objects count as different
                    // even when their codes match.
                    if (Produkt?.Jednotka != null && Produkt?.Jednotka2 != null && Produkt.Jednotka.Oid != Produkt.Jednotka2.Oid)
                    {
                        ret = 1;
                    }
                    else
                    {
                        ret = Zapujceno;
                    }
                }

                return ret;
            }
        }


        /// <summary>
        /// Same rule as evidencniMnozstvi, but applied to the original value of Zapujceno as
        /// tracked by the object rather than its current value. It does not test for services or
        /// sales.
        /// </summary>
        [NonPersistent]
        public double evidencniMnozstviPuvodni
        {
            get
            {
                object oldvalue = Values.GetValueInfo(nameof(Zapujceno)).OriginalValue;
                double ret = 1;
                // When the original value is not a double, for example null on a fresh object, the
                // result stays 1.
                if (oldvalue is double v)
                {
                    if (JeUctovaniZaDny)
                    {
                        ret = v;
                    }
                    else
                    {
                        if (Produkt?.Jednotka != null && Produkt?.Jednotka2 != null && Produkt.Jednotka.Oid != Produkt.Jednotka2.Oid)
                        {
                            ret = 1;
                        }
                        else
                        {
                            ret = v;
                        }
                    }
                }

                return ret;
            }
        }


        /// <summary>
        /// Invoicing quantity. The base quantity depends on the mode: Mnozstvi for quantity
        /// billing, Spotrebovano for wear billing, otherwise Zapujceno. Per-day lines then multiply
        /// by the days.
        /// </summary>
        [NonPersistent]
        public double fakturacniMnozstvi
        {
            get
            {
                double ret = 1;
                // The days are read once into a local before the branches run.
                decimal dnyZapujcky = DnyZapujcky;


                if (JeUctovaniDleMnozstvi)
                {
                    ret = Mnozstvi;
                }
                else if (JeUctovaniDleOpotrebeni)
                {
                    ret = this.Spotrebovano;
                }
                else
                {
                    // A zero issued quantity is treated as 1, so a per-day line with nothing
                    // issued still bills its days.
                    ret = Zapujceno == 0 ? 1 : Zapujceno;
                }


                // The day multiplier applies only to per-day billing. For example, 2 issued over
                // 3.5 days gives 7, and 0 issued over 3.5 days gives 3.5.
                if (JeUctovaniZaDny)
                {
                    // For the loan variant Akce the days are not multiplied in, so the quantity
                    // stays per piece; the same holds when no loan is attached, because the
                    // multiplier is skipped only for Akce.
                    if (Zapujcka == null || Zapujcka.VariantaVypockuCastky != VariantaVypoctuCastkyZapujckyEnum.Akce)
                        ret = Convert.ToDouble(dnyZapujcky) * ret;
                }
                return ret;
            }
        }


        /// <summary>
        /// Alias of JeUctovaniZaDny kept as a separate property.
        /// </summary>
        [NonPersistent]
        public Boolean JeZapujckaNaDny
        {
            get { return JeUctovaniZaDny; }
        }


        [NonPersistent]
        public Boolean JeZapujckaSeSpotrebou
        {
            get { return JeUctovaniDleOpotrebeni; }
        }


        /// <summary>
        /// True only when the product's group says its system kind is a service; false when the
        /// product or its group is missing.
        /// </summary>
        [NonPersistent]
        public Boolean JeSluzba
        {
            get
            {
                Boolean ret = false;
                if (Produkt != null)
                {
                    if (Produkt?.MS != null && Produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.Služba)
                        ret = true;
                }
                return ret;
            }
        }


        [NonPersistent]
        public Boolean JeProdej
        {
            get
            {
                Boolean ret = false;
                if (Produkt != null)
                {
                    // A stock item whose group is not marked as rental products is a sale;
                    // JeZapujcka below is the same test with the rental flag set.
                    if (Produkt?.MS != null && Produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka && !Produkt.MS.JsouProduktyPujcovny)
                        ret = true;
                }
                return ret;
            }
        }


        [NonPersistent]
        public Boolean JeZapujcka
        {
            get
            {
                Boolean ret = false;
                if (Produkt != null && Produkt?.MS != null && Produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka && Produkt.MS.JsouProduktyPujcovny)
                    ret = true;
                return ret;
            }
        }


        [AXBindable("MJ fakturační")]
        public Jednotka MJfakturacni
        {
            get
            {
                return GetMemberValue(nameof(MJfakturacni), ref _MJfakturacni);
            }
            set
            {
                SetMemberValue(nameof(MJfakturacni), value, ref _MJfakturacni);
            }
        }


        /// <summary>
        /// Unit price times issued quantity. The decimal price is cast to double, so the result
        /// carries double rounding.
        /// </summary>
        [AXBindable("Cena celkem")]
        [PersistentAlias("Cena*Zapujceno")]
        public double CenaCelkem
        {
            get
            {
                return (double)Cena * Zapujceno;
            }
        }


        [AXBindable("Cena")]
        public decimal Cena
        {
            get
            {
                return GetMemberValue(nameof(Cena), ref _Cena);
            }
            set
            {
                SetMemberValue(nameof(Cena), value, ref _Cena);
            }
        }

        [AXBindable("Ručně zadaná cena")]
        [NonPersistent]
        public decimal RucneZadanaCena
        {
            get { return Cena; }
            set { _RucneZadanaCena = Cena; SetMemberValue(nameof(RucneZadanaCena), value, ref _RucneZadanaCena); }
        }


        [AXBindable("Pevná sleva?")]
        public Boolean NeuplatnovatSlevuDleDnu
        {
            get
            {
                return GetMemberValue(nameof(NeuplatnovatSlevuDleDnu), ref _NeuplatnovatSlevuDleDnu);
            }
            set
            {
                SetMemberValue(nameof(NeuplatnovatSlevuDleDnu), value, ref _NeuplatnovatSlevuDleDnu);
            }
        }


        /// <summary>
        /// Price plus VAT at the product's rate, rounded to 2 places; without a product, the plain
        /// price is returned.
        /// </summary>
        [AXBindable("Cena s DPH", "n2")]
        [NonPersistent]
        public decimal CenaSDph
        {
            get
            {
                decimal ret = Cena;

                if (Produkt != null)
                {
                    // For example, a price of 100 at a rate of 21 gives 100 × 121 / 100 = 121.00.
                    ret = AXMath.Round(Cena * (100 + Convert.ToDecimal(Produkt.SazbaDPH)) / 100, 2);
                }

                return ret;
            }
        }


        [AXBindable("Sleva")]
        public float Sleva
        {
            get
            {
                return GetMemberValue(nameof(Sleva), ref _Sleva);
            }
            set
            {
                SetMemberValue(nameof(Sleva), value, ref _Sleva);
            }
        }


        [AXBindable("Částka", "n2")]
        public decimal Castka
        {
            get
            {
                return GetMemberValue(nameof(Castka), ref _Castka);
            }
            set
            {
                SetMemberValue(nameof(Castka), value, ref _Castka);
            }
        }

        /// <summary>
        /// Sum of revenue amounts from linked billing rows of the three listed document kinds; it
        /// is 0 when there are none, because an empty Sum returns 0.
        /// </summary>
        [AXBindable("Vyuctovano castka", "n2")]
        [PersistentAlias("IsNull([<VyuctovaniRadkuZapujcky>][RadekZapujcky.Oid = ^.Oid and DruhDokladu in (2,3,5) and RadekDL is not null].sum(RadekDL.CastkaVynos), 0)")]
        public decimal VyuctovanoCastka => DejVazbyVyuctovani(DruhDokladuZapujckyEnum.DL_konečný, DruhDokladuZapujckyEnum.DL_průběžný, DruhDokladuZapujckyEnum.DL_prodej).Sum(x => x.RadekDL?.CastkaVynos ?? 0m);


        /// <summary>
        /// Count of the same billing links that VyuctovanoCastka sums.
        /// </summary>
        [AXBindable("Počet řádků DL", "n2")]
        [PersistentAlias("IsNull([<VyuctovaniRadkuZapujcky>][RadekZapujcky.Oid = ^.Oid and DruhDokladu in (2,3,5) and RadekDL is not null].count(), 0)")]
        public decimal VyuctovanoRadkuDL => DejVazbyVyuctovani(DruhDokladuZapujckyEnum.DL_konečný, DruhDokladuZapujckyEnum.DL_průběžný, DruhDokladuZapujckyEnum.DL_prodej).Count();


        /// <summary>
        /// Latest DoData over the same links; Max over nullable dates returns null when there are
        /// no links.
        /// </summary>
        [AXBindable("Vyuctovano po den")]
        [PersistentAlias("[<VyuctovaniRadkuZapujcky>][RadekZapujcky.Oid = ^.Oid and DruhDokladu in (2,3,5) and RadekDL is not null].max(DoData)")]
        public DateTime? VyuctovanoPoDen => DejVazbyVyuctovani(DruhDokladuZapujckyEnum.DL_konečný, DruhDokladuZapujckyEnum.DL_průběžný, DruhDokladuZapujckyEnum.DL_prodej).Max(x => x.DoData);


        /// <summary>
        /// VAT-inclusive amount. VAT is added only when the loan's place of supply is not EU and a
        /// product is set; otherwise Castka is returned unchanged.
        /// </summary>
        [AXBindable("Částka s DPH", "n2")]
        [NonPersistent]
        public decimal CastkaSDph
        {
            get
            {
                decimal ret = Castka;

                // Reads Zapujcka directly, so the line needs an owning loan before this property
                // is read.
                if (Zapujcka.MistoPlneniDPH != MistoPlneniDPHEnum.EU && Produkt != null)
                {
                    ret = AXMath.Round(Castka * (100 + Convert.ToDecimal(Produkt.SazbaDPH)) / 100, 2);
                }

                return ret;
            }
        }


        [AXBindable("Jistina")]
        public decimal Jistina
        {
            get
            {
                return GetMemberValue(nameof(Jistina), ref _Jistina);
            }
            set
            {
                SetMemberValue(nameof(Jistina), value, ref _Jistina);
            }
        }


        [AXBindable("Název")]
        public String Text1
        {
            get
            {
                return GetMemberValue(nameof(Text1), ref _Text1);
            }
            set
            {
                SetMemberValue(nameof(Text1), value, ref _Text1);
            }
        }


        /// <summary>
        /// Stored with a 1024-character column size.
        /// </summary>
        [AXBindable("Poznámka")]
        [Size(1024)]
        public String Poznamka
        {
            get
            {
                return GetMemberValue(nameof(Poznamka), ref _Poznamka);
            }
            set
            {
                SetMemberValue(nameof(Poznamka), value, ref _Poznamka);
            }
        }


        [AXBindable("Čárový kód")]
        public String CarovyKod
        {
            get
            {
                return GetMemberValue(nameof(CarovyKod), ref _CarovyKod);
            }
            set
            {
                SetMemberValue(nameof(CarovyKod), value, ref _CarovyKod);
            }
        }

        [AXBindable("MotoHod počátek")]
        [NeKopirovat]
        public decimal MotohodinyPocatek
        {
            get
            {
                return GetMemberValue(nameof(MotohodinyPocatek), ref _MotohodinyPocatek);
            }
            set
            {
                SetMemberValue(nameof(MotohodinyPocatek), value, ref _MotohodinyPocatek);
            }
        }


        [AXBindable("MotoHod konec")]
        [NeKopirovat]
        public decimal MotohodinyKonec
        {
            get
            {
                return GetMemberValue(nameof(MotohodinyKonec), ref _MotohodinyKonec);
            }
            set
            {
                SetMemberValue(nameof(MotohodinyKonec), value, ref _MotohodinyKonec);
            }
        }


        /// <summary>
        /// The XPO Delayed attribute defers loading of the referenced stock movement until the
        /// property is first read.
        /// </summary>
        [AXBindable("Řádek výdeje")]
        [Delayed]
        [NeKopirovat]
        public PohybProduktu RadekVydeje
        {
            get
            {
                return GetMemberValue(nameof(RadekVydeje), ref _RadekVýdeje);
            }
            set
            {
                SetMemberValue(nameof(RadekVydeje), value, ref _RadekVýdeje);
            }
        }


        [AXBindable("Řádek příjmu")]
        [Delayed]
        [NeKopirovat]
        public PohybProduktu RadekPrijmu
        {
            get
            {
                return GetMemberValue(nameof(RadekPrijmu), ref _RadekPrijmu);
            }
            set
            {
                SetMemberValue(nameof(RadekPrijmu), value, ref _RadekPrijmu);
            }
        }


        [AXBindable("Stav")]
        [NeKopirovat]
        public StavZapujckyStrojeEnum Stav
        {
            get
            {
                return GetMemberValue(nameof(Stav), ref _Stav);
            }
            set
            {
                SetMemberValue(nameof(Stav), value, ref _Stav);
            }
        }


        /// <summary>
        /// Line state, evaluated by the first matching case. The stored states Stornováno, Nabídka,
        /// Rezervace and Vyúčtováno map directly. A returned line then counts as billed if it has
        /// any billing link, or as finished otherwise. Zapůjčeno maps next, and anything else means
        /// no loan. The alias gives queries the equivalent expression, so any change must be made
        /// in both places.
        /// </summary>
        [AXBindable("Stav řádku")]
        [NeKopirovat]
        [PersistentAlias("Iif(Stav=9,9,Iif(Stav=8,8,Iif(Stav=1,1,Iif(Stav=4,4,Iif(DatumVratky is not null and [<VyuctovaniRadkuZapujcky>][RadekZapujcky.Oid=^.Oid and RadekDL is not null].Exists(),4,Iif(DatumVratky is not null,3,Iif(Stav=2,2,0)))))))")]
        public StavRadkuZapujckyEnum StavRadku => Stav switch {
            StavZapujckyStrojeEnum.Stornováno => StavRadkuZapujckyEnum.Stornovano,
            StavZapujckyStrojeEnum.Nabídka => StavRadkuZapujckyEnum.Nabidka,
            StavZapujckyStrojeEnum.Rezervace => StavRadkuZapujckyEnum.Rezervace,
            StavZapujckyStrojeEnum.Vyúčtováno => StavRadkuZapujckyEnum.Vyuctovano,
            _ when DatumVratky != null => DejVazbyVyuctovani().Any() ? StavRadkuZapujckyEnum.Vyuctovano : StavRadkuZapujckyEnum.Dokonceno,
            _ when Stav == StavZapujckyStrojeEnum.Zapůjčeno => StavRadkuZapujckyEnum.Zapujceno,
            _ => StavRadkuZapujckyEnum.Neni_zapujcka,
        };


        /// <summary>
        /// XPO stores it as a non-nullable column; the DefaultValue attribute names Zápůjčka as the
        /// default.
        /// </summary>
        [AXBindable("Typ řádku", ShortDisplayName = "Typ")]
        [NeKopirovat]
        [Nullable(false)]
        [DefaultValue(TypRadkuZapujckyEnum.Zápůjčka)]
        public TypRadkuZapujckyEnum TypRadku
        {
            get
            {
                return GetMemberValue(nameof(TypRadku), ref _TypRadku);
            }
            set
            {
                SetMemberValue(nameof(TypRadku), value, ref _TypRadku);
            }
        }


        /// <summary>
        /// Billing mode that drives fakturacniMnozstvi, Spotrebovano, DruhRadkuZapujcky and
        /// JizUctovan; DejVychoziZpusobUctovaniRadku suggests an initial value for it.
        /// </summary>
        [AXBindable("Zpusob uctovani", ShortDisplayName = "Uctovani")]
        [NeKopirovat]
        [Nullable(false)]
        [DefaultValue(ZpusobUctovaniRadkuZapujckyEnum.Dny)]
        public ZpusobUctovaniRadkuZapujckyEnum ZpusobUctovaniRadku
        {
            get
            {
                return GetMemberValue(nameof(ZpusobUctovaniRadku), ref _ZpusobUctovaniRadku);
            }
            set
            {
                SetMemberValue(nameof(ZpusobUctovaniRadku), value, ref _ZpusobUctovaniRadku);
            }
        }


        /// <summary>
        /// These three flags each test one value of ZpusobUctovaniRadku, so at most one of them is
        /// true.
        /// </summary>
        [NonPersistent]
        [AXBindable("Uctovani za dny")]
        public Boolean JeUctovaniZaDny
        {
            get { return ZpusobUctovaniRadku == ZpusobUctovaniRadkuZapujckyEnum.Dny; }
        }


        [NonPersistent]
        [AXBindable("Uctovani dle opotrebeni")]
        public Boolean JeUctovaniDleOpotrebeni
        {
            get { return ZpusobUctovaniRadku == ZpusobUctovaniRadkuZapujckyEnum.Opotrebeni; }
        }


        [NonPersistent]
        [AXBindable("Uctovani dle mnozstvi")]
        public Boolean JeUctovaniDleMnozstvi
        {
            get { return ZpusobUctovaniRadku == ZpusobUctovaniRadkuZapujckyEnum.Mnozstvi; }
        }


        /// <summary>
        /// Combines the product kind with the billing mode. Order matters: a sale is reported
        /// before the billing mode is considered.
        /// </summary>
        [NonPersistent]
        [AXBindable("Druh radku zapujcky")]
        public DruhRadkuZapujckyEnum DruhRadkuZapujcky
        {
            get
            {
                if (JeProdej) return DruhRadkuZapujckyEnum.ProdejZbozi;
                if (JeSluzba)
                {
                    if (!JeUctovaniZaDny) return DruhRadkuZapujckyEnum.SluzbaDleMnozstvi;
                    return DruhRadkuZapujckyEnum.SluzbaZaDny;
                }

                if (JeZapujcka)
                {
                    // A rental product billed by quantity matches neither branch and falls through
                    // to Neurceno.
                    if (JeUctovaniZaDny) return DruhRadkuZapujckyEnum.ZapujckaProduktuPujcovnyZaDny;
                    else if (JeUctovaniDleOpotrebeni) return DruhRadkuZapujckyEnum.ZapujckaProduktuPujcovnyDleOpotrebeni;
                }
                return DruhRadkuZapujckyEnum.Neurceno;
            }
        }


        /// <summary>
        /// Suggests a billing mode from the product's second unit without changing
        /// ZpusobUctovaniRadku. Sold goods skip the day check.
        /// </summary>
        public ZpusobUctovaniRadkuZapujckyEnum DejVychoziZpusobUctovaniRadku()
        {
            if (Produkt != null && !JeProdej && Produkt.Jednotka2 != null && Produkt.Jednotka2.Typ == Jednotka.TypJednotkyEnum.Čas)
            {
                // Because && binds tighter than ||, the weekly-invoicing setting counts only when
                // the unit's coefficient exceeds 1. A code of "dny" is upper-cased to "DNY" and so
                // selects day billing.
                if (Produkt.Jednotka2.ZakladniJednotka || Produkt.Jednotka2.Kod?.ToUpper() == "DEN" || Produkt.Jednotka2.Kod?.ToUpper() == "DNY" || SupervisorKlasikCore.Nastaveni.PujcovneFakturovatTydny && Produkt.Jednotka2.KoeficientPrepoctu > 1)
                {
                    return ZpusobUctovaniRadkuZapujckyEnum.Dny;
                }
            }
            // A rental product whose second unit is not a time unit is billed by wear; all other
            // cases fall back to quantity billing.
            if (JeZapujcka && Produkt?.Jednotka2 != null && Produkt.Jednotka2.Typ != Jednotka.TypJednotkyEnum.Čas) return ZpusobUctovaniRadkuZapujckyEnum.Opotrebeni;
            return ZpusobUctovaniRadkuZapujckyEnum.Mnozstvi;
        }


        /// <summary>
        /// Self reference to another line, not copied when the object is copied.
        /// </summary>
        [AXBindable("Parent")]
        [NeKopirovat]
        public RadekZapujcky Parent
        {
            get
            {
                return GetMemberValue(nameof(Parent), ref _Parent);
            }
            set
            {
                SetMemberValue(nameof(Parent), value, ref _Parent);
            }
        }


        public override String DejKratkyPopis()
        {
            // Joins the loan's text and the product code with a hyphen; with neither set, the
            // result is just "-".
            return $"{(Zapujcka?.ThisString ?? "")}-{Produkt?.Kod}";
        }


        [AXBindable("Řádek protokolu předání")]
        public RadekProtokoluPredani RadekProtokoluPredani
        {
            get
            {
                return GetMemberValue(nameof(RadekProtokoluPredani), ref _RadekProtokoluPredani);
            }
            set
            {
                SetMemberValue(nameof(RadekProtokoluPredani), value, ref _RadekProtokoluPredani);
            }
        }


        [AXBindable("Řádek protokol vrácení")]
        public RadekProtokoluVraceni RadekProtokoluVraceni
        {
            get
            {
                return GetMemberValue(nameof(RadekProtokoluVraceni), ref _RadekProtokoluVraceni);
            }
            set
            {
                SetMemberValue(nameof(RadekProtokoluVraceni), value, ref _RadekProtokoluVraceni);
            }
        }


        /// <summary>
        /// Billing links of this line; DejVazbyVyuctovani filters them for every billed-value
        /// member.
        /// </summary>
        [Association("RadekZapujcky-RadekVyuctovani")]
        [AXBindable("Vyúčtování")]
        public XPCollection<VyuctovaniRadkuZapujcky> RadkyVyuctovani
        {
            get { return GetCollection<VyuctovaniRadkuZapujcky>(nameof(RadkyVyuctovani)); }
        }


        /// <summary>
        /// XPO column is non-nullable with a database default of false.
        /// </summary>
        [AXBindable("Pokračování částečné vratky?")]
        [NeKopirovat]
        [Nullable(false)]
        [ColumnDefaultValue(false)]
        public bool PokracovaniCastecneVratky
        {
            get { return GetMemberValue(nameof(PokracovaniCastecneVratky), ref _PokracovaniCastecneVratky); }
            set { SetMemberValue(nameof(PokracovaniCastecneVratky), value, ref _PokracovaniCastecneVratky); }
        }


        /// <summary>
        /// Marked NonPersistent, so the value lives only in memory and is lost on reload.
        /// </summary>
        [AXBindable("Částečné vrácení?")]
        [NonPersistent]
        public bool RozdeleneCastecneVrace
        {
            get { return GetMemberValue(nameof(RozdeleneCastecneVrace), ref _RozdeleneCastecneVrace); }
            set { SetMemberValue(nameof(RozdeleneCastecneVrace), value, ref _RozdeleneCastecneVrace); }
        }


        /// <summary>
        /// Reports only the stored continuation flag; no quantities are checked.
        /// </summary>
        public bool JeNevracenyZbytekCastecneVratky()
        {
            return PokracovaniCastecneVratky;
        }


        [AXBindable("Výpočet částky")]
        [Nullable(false)]
        [DefaultValue(ZpusobVypoctuCastkyZapujckyEnum.Množství_krát_cena)]
        public ZpusobVypoctuCastkyZapujckyEnum ZpusobVypoctuCastky
        {
            get { return GetMemberValue(nameof(ZpusobVypoctuCastky), ref _ZpusobVypoctuCastky); }
            set { SetMemberValue(nameof(ZpusobVypoctuCastky), value, ref _ZpusobVypoctuCastky); }
        }


        /// <summary>
        /// Keeps links that have a delivery-note row and whose document kind is not a cancellation
        /// kind. When kinds are passed, it narrows further to those kinds; passing none keeps all
        /// remaining links.
        /// </summary>
        public IEnumerable<VyuctovaniRadkuZapujcky> DejVazbyVyuctovani(params DruhDokladuZapujckyEnum[] druhyDokladu)
        {
            var ret = RadkyVyuctovani.Where(x => x.RadekDL != null && !DokladZapujcky.JeDruhStornaVyuctovani(x.DruhDokladu));
            // A null or empty kinds array skips the narrowing, so DejVazbyVyuctovani() means "any
            // non-cancellation kind".
            if (druhyDokladu != null && druhyDokladu.Length > 0) ret = ret.Where(x => druhyDokladu.Contains(x.DruhDokladu));
            return ret;
        }

        public DateTime? DejVyuctovanoPoDen(params DruhDokladuZapujckyEnum[] druhyDokladu)
        {
            // Each link contributes its DoData, or, failing that, the date of the delivery note's
            // document; links with neither are dropped.
            var datumy = DejVazbyVyuctovani(druhyDokladu).Select(x => x.DoData ?? x.RadekDL?.Doklad?.Datum).Where(x => x.HasValue).ToList();
            // Returns the latest of the collected dates, or null when none remain.
            return datumy.Any() ? datumy.Max() : null;
        }

        /// <summary>
        /// One-off billing applies only to lines not billed per day: any remaining link counts.
        /// </summary>
        public bool JeJednorazoveVyuctovan() => !JeUctovaniZaDny && DejVazbyVyuctovani().Any();

        [NonPersistent]
        [AXBindable("Již vyúčtován")]
        public bool JizUctovan
        {
            get
            {
                // A new, unsaved line always reports not billed, whatever links it already holds
                // in memory.
                if (IsNew)
                    return false;

                // A link of the final delivery-note kind means billed regardless of the billing
                // mode.
                if (DejVazbyVyuctovani(DruhDokladuZapujckyEnum.DL_konečný).Any())
                    return true;

                // Per-day lines count as billed once an interim delivery-note link exists.
                if (JeUctovaniZaDny)
                    return DejVazbyVyuctovani(DruhDokladuZapujckyEnum.DL_průběžný).Any();

                // Any other line falls back to the one-off rule: any non-cancellation link.
                return JeJednorazoveVyuctovan();
            }
        }
    }
}
