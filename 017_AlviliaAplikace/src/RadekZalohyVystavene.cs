/*
 * Defines the issued-advance line row stored through XPO, and a rule object that reacts to changes
 * on such rows. When a row's Faktura, Produkt, amount, price, quantity or discounts change, the
 * rule fills in text, unit, price, VAT group and discount from the product, price list and
 * customer. It recalculates Castka and has the parent ZalohaVystavena recompute its totals, and
 * detaching a row makes the former parent recompute. During validation the rule rejects a VAT
 * group whose place of supply doesn't fit the parent's. Gross and net prices and amounts are
 * derived by persistent aliases from Cena, Castka and the group rate, depending on whether the
 * parent's prices include VAT.
 */
using Torravio.Framework;
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Change rule for RadekZalohyVystavene rows; all its work happens in OnChanged, which branches
    /// on e.Reason and e.PropertyName.
    /// </summary>
    [AXProxy(typeof(RadekZalohyVystavene))]
    public class RadekZalohyVystaveneValidace : AXDataRule<RadekZalohyVystavene>
    {
        public RadekZalohyVystaveneValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        /// <summary>
        /// Under NaChanged the separate if blocks test different property names, so one event runs
        /// at most one of them; under Validace it checks that the row's VAT group has an allowed
        /// place of supply.
        /// </summary>
        public override void OnChanged(RadekZalohyVystavene data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e); //na začátek!

            if (e.Reason == IAXObjectChangedReasonEnum.NaChanged)
            {
                // When a row is detached from its advance, the former parent is read from
                // e.OldValue and its totals are redone. A tax document recomputes its VAT; any
                // other advance takes the sum of its rows' gross amounts as its net total with
                // zero VAT. The whole document is then recalculated.
                if (e.PropertyName == "Faktura" && data.Faktura == null)
                {
                    if (e.OldValue is ZalohaVystavena)
                    {
                        ZalohaVystavena b = e.OldValue as ZalohaVystavena;

                        if (b.JeDanovyDoklad)
                        {
                            b.PrepoctiDPH();
                        }
                        else
                        {
                            // Example: if Radky holds rows with CastkaSDph 121 and 50,
                            // CastkaBezDPH becomes 171 and CastkaDPH becomes 0.
                            b.CastkaBezDPH = b.Radky.Sum(x => x.CastkaSDph);
                            b.CastkaDPH = decimal.Zero;
                        }
                    }
                    (e.OldValue as ZalohaVystavena).PrepoctiDoklad();
                }

                // Only a new, not deleted row gets a number on being attached: one more than the
                // highest CisloRadku in the parent's Radky, or 1 when Radky is empty. For example,
                // rows numbered 1, 2 and 5 give 6; a stored row keeps its number.
                if (e.PropertyName == "Faktura" && data.IsNew && !data.IsDeleted && data.Faktura != null)
                {
                    int maxCislo = 0;
                    if (data.Faktura.Radky.Count > 0)
                    {
                        maxCislo = data.Faktura.Radky.Max(x => x.CisloRadku);
                    }
                    data.CisloRadku = maxCislo + 1;
                }

                // A changed amount or VAT group changes the parent's totals, so the parent
                // recalculates; a row without Faktura is skipped.
                if (e.PropertyName == "Castka" || e.PropertyName == "SkupinaDPH")
                {
                    if (data.Faktura != null)
                    {
                        data.Faktura.PrepoctiDoklad();
                    }
                }

                // Picking a product fills the line from it only once the row belongs to an
                // advance, because price, VAT group and discounts depend on the advance's price
                // list, dates, place of supply and customer.
                if (e.PropertyName == "Produkt" && data.Produkt != null && data.Faktura != null)
                {
                    data.Text = data.Produkt.Nazev;
                    data.Jednotka = data.Produkt.Jednotka;
                    if (data.Faktura.Cenik != null)
                    {
                        // The price comes from the advance's price list at the advance's Datum;
                        // with no price list the price is reset to zero.
                        data.Cena = Cenik.DejCenuPolozky(this.DataSpace.Session, data.Produkt, data.Faktura.Cenik, data.Faktura.Datum);
                    }
                    else
                    {
                        data.Cena = decimal.Zero;
                    }

                    // For a domestic or undetermined place of supply, the rule picks a domestic
                    // VAT group that matches the product's rate kind.
                    if (data.Faktura.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || data.Faktura.MistoPlneni == MistoPlneniDPHEnum.Neurceno)
                    {
                        // The VAT group's validity is checked against the advance's Splatna date.
                        DateTime datumplneni = data.Faktura.Splatna;
                        DruhSazbyDPHEnum druhPoKorekci = data.Produkt.DruhSazbyDPH;
                        // For a Splatna date in or after the year checked here, the second reduced
                        // rate kind is looked up as the plain reduced rate.
                        if (datumplneni.Year >= 2024)
                        {
                            if (data.Produkt.DruhSazbyDPH == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
                            {
                                druhPoKorekci = DruhSazbyDPHEnum.Snížená_sazba;
                            }
                        }
                        // Among groups valid on that date, offered for sale, of that rate kind,
                        // not reverse charge, and domestic or undetermined, the one with the
                        // latest PlatnaOd wins; with no match SkupinaDPH becomes null.
                        data.SkupinaDPH = this.DataSpace.Session.Query<SkupinaDPH>().Where(x => x.PlatnaOd <= datumplneni && x.PlatnaDo >= datumplneni && x.NabizetProProdej && x.DruhSazby == druhPoKorekci && !x.JePrenesenaDanovaPovinnost
                            && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno)).OrderByDescending(x => x.PlatnaOd).FirstOrDefault();
                    }
                    else
                    {
                        // Other places of supply use an exempt group for the same place whose
                        // Zkratka contains "zboží" or "služba". The product's own setting decides
                        // which, or its material group when the setting says to follow it; the
                        // default is "zboží".
                        string textVeZkratce = "zboží";
                        if (data.Produkt?.DPHuDodaniMimoCR == DPHuDodaniMimoCR.Služba)
                        {
                            textVeZkratce = "služba";
                        }
                        else if (data.Produkt?.DPHuDodaniMimoCR == DPHuDodaniMimoCR.Dle_Materiálové_skupiny)
                        {
                            if (data.Produkt?.MS?.SystemovyDruhProduktu == DruhProduktuEnum.Služba)
                            {
                                textVeZkratce = "služba";
                            }
                        }
                        // The first matching group is taken without any ordering; the result is
                        // null if none matches.
                        data.SkupinaDPH = this.DataSpace.Session.Query<SkupinaDPH>().Where(x => x.NabizetProProdej && x.DruhSazby == DruhSazbyDPHEnum.Osvobozeno && x.MistoPlneni == data.Faktura.MistoPlneni && x.Zkratka.Contains(textVeZkratce)).FirstOrDefault();
                    }

                    // Customer terms take precedence over the price-list value. A net price for
                    // this product replaces Cena and clears Sleva; otherwise a discount for the
                    // product's discount group sets Sleva; with neither, Sleva keeps its value.
                    if (data.Faktura.PravniSubjekt != null)
                    {
                        NettocenaProSubjekt f = data.Faktura.PravniSubjekt.Nettoceny.Where(x => x.Produkt?.Oid == data.Produkt.Oid).FirstOrDefault();
                        if (f != null)
                        {
                            data.Cena = f.Cena;
                            data.Sleva = 0;
                        }
                        else
                        {
                            if (data.Produkt.SkupinaSlevy != null)
                            {
                                SlevaProSubjekt g = data.Faktura.PravniSubjekt.Slevy.Where(x => x.SkupinaSlevy?.Oid == data.Produkt.SkupinaSlevy.Oid).FirstOrDefault();
                                if (g != null)
                                {
                                    data.Sleva = (float)g.Sleva;
                                }
                            }
                        }
                    }
                }

                // Castka is quantity times price with both percentage discounts applied one after
                // the other, rounded to 2 decimals; a deleted row or a zero quantity leaves Castka
                // unchanged.
                if (e.PropertyName == "Mnozstvi" || e.PropertyName == "Cena" || e.PropertyName == "Sleva" || e.PropertyName == "Sleva2")
                {
                    if (!data.IsDeleted && data.Mnozstvi != 0)
                    {
                        // Example: Mnozstvi 2, Cena 100, Sleva 10 and Sleva2 5 give
                        // 2*100*90/100*95/100 = 171.00. The product is computed in double and
                        // converted to decimal before rounding.
                        data.Castka = AXMath.Round((decimal)(data.Mnozstvi * (double)data.Cena * (100 - data.Sleva) / 100 * (100 - data.Sleva2) / 100), 2);
                        // For a unit with code "%" the amount is divided by 100, so the same
                        // inputs give 1.71.
                        if (data.Jednotka != null && data.Jednotka.Kod == "%")
                        {
                            data.Castka = AXMath.Round(data.Castka / (decimal)100, 2);
                        }
                    }
                }
            }

            // A deleted row passes. Otherwise, for each of four places of supply on the advance,
            // the row's group must have the same place or Neurceno, and the first mismatch sets
            // e.Error and returns. For example, an EU advance with a Tuzemsko group fails. A row
            // without an advance or a group, or an advance whose place is none of the four, is not
            // checked.
            if (e.Reason == IAXObjectChangedReasonEnum.Validace)
            {
                if (data.IsDeleted)
                {
                    return;
                }
                ZalohaVystavena f = data.Faktura;
                if (f != null && data.SkupinaDPH != null)
                {
                    if (f.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                    {
                        if (data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.Tuzemsko && data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.Neurceno)
                        {
                            e.Error = string.Format("Nepřípustná skupina {0} pro místo plnění {1}", data.SkupinaDPH.Text, f.MistoPlneni);
                            return;
                        }
                    }
                    else if (f.MistoPlneni == MistoPlneniDPHEnum.EU)
                    {
                        if (data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.EU && data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.Neurceno)
                        {
                            e.Error = string.Format("Nepřípustná skupina {0} pro místo plnění {1}", data.SkupinaDPH.Text, f.MistoPlneni);
                            return;
                        }
                    }
                    else if (f.MistoPlneni == MistoPlneniDPHEnum.MimoEU)
                    {
                        if (data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.MimoEU && data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.Neurceno)
                        {
                            e.Error = string.Format("Nepřípustná skupina {0} pro místo plnění {1}", data.SkupinaDPH.Text, f.MistoPlneni);
                            return;
                        }
                    }
                    else if (f.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU)
                    {
                        if (data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.Registrace_v_EU && data.SkupinaDPH.MistoPlneni != MistoPlneniDPHEnum.Neurceno)
                        {
                            e.Error = string.Format("Nepřípustná skupina {0} pro místo plnění {1}", data.SkupinaDPH.Text, f.MistoPlneni);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new collection on every read; the strings are the same names the properties
        /// pass to GetMemberValue and SetMemberValue.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>()
                {
                    "Produkt",
                    "Mnozstvi",
                    "Sleva",
                    "Zakazka",
                    "Cena",
                    "Castka",
                    "SkupinaDPH",
                    "Faktura"
                };
            }
        }
    }

    /// <summary>
    /// Persistent line of an issued advance; Faktura links it to its parent ZalohaVystavena through
    /// the ZV-RadkyZV association.
    /// </summary>
    [DataInfo("Řádek zálohy vystavené")]
    public class RadekZalohyVystavene : DatovyObjekt
    {
        private ZalohaVystavena _Faktura;
        private int _CisloRadku;
        private Produkt _Produkt;
        private string _Text;
        private double _Mnozstvi;
        private Jednotka _Jednotka;
        private string _Poznamka;
        private decimal _Cena;
        /// <summary>
        /// Sleva and Sleva2 are percentages held as float; Castka is multiplied by (100 -
        /// value)/100 for each of them.
        /// </summary>
        private float _Sleva;
        private float _Sleva2;
        private decimal _Castka;
        private SkupinaDPH _SkupinaDPH;
        private Stredisko _Stredisko;
        private Cinnost _Cinnost;
        private Stroj _Stroj;
        private Zakazka _Zakazka;

        public RadekZalohyVystavene(Session session)
            : base(session)
        { }

        /// <summary>
        /// Returns the owning advance, or null for a detached row.
        /// </summary>
        public override DatovyObjekt DejNadrizenyObjekt()
        {
            return Faktura;
        }

        public override bool GenerujeGUID
        {
            get
            {
                return false;
            }
        }

        [Association("ZV-RadkyZV")]
        [AXBindable("Doklad")]
        public ZalohaVystavena Faktura
        {
            get { return GetMemberValue<ZalohaVystavena>("Faktura", ref _Faktura); }
            set { SetMemberValue<ZalohaVystavena>("Faktura", value, ref _Faktura); }
        }

        [AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
        public int CisloRadku
        {
            get { return GetMemberValue<int>("CisloRadku", ref _CisloRadku); }
            set { SetMemberValue<int>("CisloRadku", value, ref _CisloRadku); }
        }

        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>("Produkt", ref _Produkt); }
            set { SetMemberValue<Produkt>("Produkt", value, ref _Produkt); }
        }

        [AXBindable("Název")]
        [Size(1024)]
        public string Text
        {
            get { return GetMemberValue<string>("Text", ref _Text); }
            set { SetMemberValue<string>("Text", value, ref _Text); }
        }

        [AXBindable("Množství", Mask = "n3")]
        public double Mnozstvi
        {
            get { return GetMemberValue<double>("Mnozstvi", ref _Mnozstvi); }
            set { SetMemberValue<double>("Mnozstvi", value, ref _Mnozstvi); }
        }

        [AXBindable("Jednotka", ShortDisplayName = "MJ")]
        public Jednotka Jednotka
        {
            get { return GetMemberValue<Jednotka>("Jednotka", ref _Jednotka); }
            set { SetMemberValue<Jednotka>("Jednotka", value, ref _Jednotka); }
        }

        [AXBindable("Poznámka")]
        [Size(SizeAttribute.Unlimited)]
        public string Poznamka
        {
            get { return GetMemberValue<string>("Poznamka", ref _Poznamka); }
            set { SetMemberValue<string>("Poznamka", value, ref _Poznamka); }
        }

        [AXBindable("Cena", Mask = "n3")]
        public decimal Cena
        {
            get { return GetMemberValue<decimal>("Cena", ref _Cena); }
            set { SetMemberValue<decimal>("Cena", value, ref _Cena); }
        }

        [AXBindable("Sleva", Mask = "P2")]
        public float Sleva
        {
            get { return GetMemberValue<float>("Sleva", ref _Sleva); }
            set { SetMemberValue<float>("Sleva", value, ref _Sleva); }
        }

        [AXBindable("Sleva2", Mask = "P2")]
        public float Sleva2
        {
            get { return GetMemberValue<float>("Sleva2", ref _Sleva2); }
            set { SetMemberValue<float>("Sleva2", value, ref _Sleva2); }
        }

        [AXBindable("Částka", Mask = "n2")]
        public decimal Castka
        {
            get { return GetMemberValue<decimal>("Castka", ref _Castka); }
            set { SetMemberValue<decimal>("Castka", value, ref _Castka); }
        }

        [AXBindable("DPH")]
        public SkupinaDPH SkupinaDPH
        {
            get { return GetMemberValue<SkupinaDPH>("SkupinaDPH", ref _SkupinaDPH); }
            set { SetMemberValue<SkupinaDPH>("SkupinaDPH", value, ref _SkupinaDPH); }
        }

        /// <summary>
        /// Gross unit price: with no group, no advance, or prices that already include VAT, it
        /// equals Cena; otherwise it is Cena*(100+Sazba)/100, so 100 at rate 21 gives 121.
        /// </summary>
        [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or Faktura.JsouCenySDPH,Cena,Cena*(100+SkupinaDPH.Sazba)/100)")]
        [AXCalculated("Cena", "SkupinaDPH")]
        [AXBindable("Cena s DPH")]
        public decimal CenaSDph
        {
            get { return Convert.ToDecimal(EvaluateAlias("CenaSDph")); }
        }

        /// <summary>
        /// Net unit price: Cena is divided back only when the advance's prices include VAT, so 121
        /// at rate 21 gives 121/121*100 = 100; otherwise it is Cena as is.
        /// </summary>
        [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or not Faktura.JsouCenySDPH,Cena,Cena/(100+SkupinaDPH.Sazba)*100)")]
        [AXCalculated("Cena", "SkupinaDPH")]
        [AXBindable("Cena bez DPH")]
        public decimal CenaBezDph
        {
            get { return Convert.ToDecimal(EvaluateAlias("CenaBezDph")); }
        }

        /// <summary>
        /// Same rule as CenaSDph, applied to Castka; a non-tax parent sums this value into its
        /// CastkaBezDPH when a row is detached.
        /// </summary>
        [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or Faktura.JsouCenySDPH,Castka,Castka*(100+SkupinaDPH.Sazba)/100)")]
        [AXCalculated("Castka", "SkupinaDPH")]
        [AXBindable("Částka s DPH")]
        public decimal CastkaSDph
        {
            get { return Convert.ToDecimal(EvaluateAlias("CastkaSDph")); }
        }

        /// <summary>
        /// Same rule as CenaBezDph, applied to Castka.
        /// </summary>
        [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or not Faktura.JsouCenySDPH,Castka,Castka/(100+SkupinaDPH.Sazba)*100)")]
        [AXCalculated("Castka", "SkupinaDPH")]
        [AXBindable("Částka bez DPH")]
        public decimal CastkaBezDph
        {
            get { return Convert.ToDecimal(EvaluateAlias("CastkaBezDph")); }
        }

        [AXBindable("Středisko")]
        public Stredisko Stredisko
        {
            get { return GetMemberValue<Stredisko>("Stredisko", ref _Stredisko); }
            set { SetMemberValue<Stredisko>("Stredisko", value, ref _Stredisko); }
        }

        [AXBindable("Činnost")]
        public Cinnost Cinnost
        {
            get { return GetMemberValue<Cinnost>("Cinnost", ref _Cinnost); }
            set { SetMemberValue<Cinnost>("Cinnost", value, ref _Cinnost); }
        }

        [AXBindable("Stroj")]
        public Stroj Stroj
        {
            get { return GetMemberValue<Stroj>("Stroj", ref _Stroj); }
            set { SetMemberValue<Stroj>("Stroj", value, ref _Stroj); }
        }

        [AXBindable("Zakázka")]
        public Zakazka Zakazka
        {
            get { return GetMemberValue<Zakazka>("Zakazka", ref _Zakazka); }
            set { SetMemberValue<Zakazka>("Zakazka", value, ref _Zakazka); }
        }
    }
}
