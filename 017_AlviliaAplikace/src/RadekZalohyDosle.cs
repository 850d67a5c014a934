/*
 * Defines one persisted line of a ZalohaDosla, holding product, quantity, unit, unit price, two
 * discounts, amount, VAT group and VAT subject, plus assignment to cost centre, activity, machine,
 * job and account. The parent is the ZalohaDosla in Faktura, reached through the ZD-RadkyZD
 * association and returned by DejNadrizenyObjekt. Four read-only properties convert Cena and
 * Castka between their with-VAT and without-VAT forms. They evaluate PersistentAlias expressions
 * that combine the line's VAT rate with the parent's JsouCenySDPH flag, and convert the result
 * with Convert.ToDecimal. All other properties read and write their backing fields through
 * GetMemberValue and SetMemberValue.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using System;


namespace Alvilia.Aplikace
{


    [DataInfo("Řádek zálohy došlé")]
    public class RadekZalohyDosle : DatovyObjekt
    {
        private Ucet _Ucet;
        private float _Sleva2;
        private PredmetPlneniDPH _PredmetPlneniDPH;
        private ZalohaDosla _Faktura;
        private Zakazka _Zakazka;
        private Cinnost _Cinnost;
        private Stredisko _Stredisko;
        private SkupinaDPH _SkupinaDPH;
        private decimal _Castka;
        private float _Sleva;
        private decimal _Cena;
        private string _Poznamka;
        private string _Text;
        private Jednotka _Jednotka;
        private double _Mnozstvi;
        private Produkt _Produkt;
        private int _CisloRadku;
        private Stroj _Stroj;

        public RadekZalohyDosle(Session session) : base(session) { }

        public override bool GenerujeGUID => false;

        /// <summary>
        /// Reports Faktura as the parent object, so a line without a parent document returns null.
        /// </summary>
        public override DatovyObjekt DejNadrizenyObjekt()
        {
            return Faktura;
        }

        /// <summary>
        /// Both ends of the ZD-RadkyZD association must use the same name. The alias properties
        /// also read JsouCenySDPH through this reference.
        /// </summary>
        [Association("ZD-RadkyZD")]
        [AXBindable("Faktura")]
        public ZalohaDosla Faktura { get { return GetMemberValue<ZalohaDosla>(nameof(Faktura), ref _Faktura); } set { SetMemberValue<ZalohaDosla>(nameof(Faktura), value, ref _Faktura); } }

        /// <summary>
        /// Nothing in this class assigns the number, so it stays 0 until set from outside.
        /// </summary>
        [AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
        public int CisloRadku { get { return GetMemberValue<int>(nameof(CisloRadku), ref _CisloRadku); } set { SetMemberValue<int>(nameof(CisloRadku), value, ref _CisloRadku); } }

        [AXBindable("Produkt")]
        public Produkt Produkt { get { return GetMemberValue<Produkt>(nameof(Produkt), ref _Produkt); } set { SetMemberValue<Produkt>(nameof(Produkt), value, ref _Produkt); } }

        [AXBindable("Text")]
        public string Text { get { return GetMemberValue<string>(nameof(Text), ref _Text); } set { SetMemberValue<string>(nameof(Text), value, ref _Text); } }

        /// <summary>
        /// Stored as double while Cena and Castka are decimal.
        /// </summary>
        [AXBindable("Množství")]
        public double Mnozstvi { get { return GetMemberValue<double>(nameof(Mnozstvi), ref _Mnozstvi); } set { SetMemberValue<double>(nameof(Mnozstvi), value, ref _Mnozstvi); } }

        [AXBindable("Jednotka")]
        public Jednotka Jednotka { get { return GetMemberValue<Jednotka>(nameof(Jednotka), ref _Jednotka); } set { SetMemberValue<Jednotka>(nameof(Jednotka), value, ref _Jednotka); } }

        [Size(SizeAttribute.Unlimited), AXBindable("Poznámka")]
        public string Poznamka { get { return GetMemberValue<string>(nameof(Poznamka), ref _Poznamka); } set { SetMemberValue<string>(nameof(Poznamka), value, ref _Poznamka); } }

        /// <summary>
        /// Held in whichever form the parent declares: gross when Faktura.JsouCenySDPH is true, net
        /// otherwise. CenaSDph and CenaBezDph derive both forms from it.
        /// </summary>
        [AXBindable("Cena", "n3")]
        public decimal Cena { get { return GetMemberValue<decimal>(nameof(Cena), ref _Cena); } set { SetMemberValue<decimal>(nameof(Cena), value, ref _Cena); } }

        /// <summary>
        /// Sleva and Sleva2 are stored as float. This class does not apply them to Cena or Castka.
        /// </summary>
        [AXBindable("Sleva")]
        public float Sleva { get { return GetMemberValue<float>(nameof(Sleva), ref _Sleva); } set { SetMemberValue<float>(nameof(Sleva), value, ref _Sleva); } }

        [AXBindable("Sleva2")]
        public float Sleva2 { get { return GetMemberValue<float>(nameof(Sleva2), ref _Sleva2); } set { SetMemberValue<float>(nameof(Sleva2), value, ref _Sleva2); } }

        /// <summary>
        /// Like Cena, held in the parent's declared VAT form. CastkaSDph and CastkaBezDph derive
        /// both forms from it with the same formulas.
        /// </summary>
        [AXBindable("Částka", "n2")]
        public decimal Castka { get { return GetMemberValue<decimal>(nameof(Castka), ref _Castka); } set { SetMemberValue<decimal>(nameof(Castka), value, ref _Castka); } }

        /// <summary>
        /// Its Sazba acts as a percentage in all four alias formulas. With net prices, Cena 100 and
        /// Sazba 21 give CenaSDph 100*(100+21)/100 = 121, while CenaBezDph stays 100. With gross
        /// prices, Cena 121 gives CenaBezDph 121/(100+21)*100 = 100, while CenaSDph stays 121. With
        /// no VAT group or no Faktura, both forms return the stored value unchanged.
        /// </summary>
        [AXBindable("SkupinaDPH")]
        public SkupinaDPH SkupinaDPH { get { return GetMemberValue<SkupinaDPH>(nameof(SkupinaDPH), ref _SkupinaDPH); } set { SetMemberValue<SkupinaDPH>(nameof(SkupinaDPH), value, ref _SkupinaDPH); } }

        [AXBindable("Předmě plnění DPH")]
        public PredmetPlneniDPH PredmetPlneniDPH { get { return GetMemberValue<PredmetPlneniDPH>(nameof(PredmetPlneniDPH), ref _PredmetPlneniDPH); } set { SetMemberValue<PredmetPlneniDPH>(nameof(PredmetPlneniDPH), value, ref _PredmetPlneniDPH); } }

        /// <summary>
        /// Cena s DPH
        /// </summary>
        [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or Faktura.JsouCenySDPH,Cena,Cena*(100+SkupinaDPH.Sazba)/100)"), AXBindable("Cena s DPH"), AXCalculated(nameof(Cena), nameof(SkupinaDPH))]
        public decimal CenaSDph { get { return Convert.ToDecimal(EvaluateAlias(nameof(CenaSDph))); } }

        /// <summary>
        /// Cena bez DPH
        /// </summary>
        [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or not Faktura.JsouCenySDPH,Cena,Cena/(100+SkupinaDPH.Sazba)*100)"), AXBindable("Cena bez DPH"), AXCalculated(nameof(Cena), nameof(SkupinaDPH))]
        public decimal CenaBezDph { get { return Convert.ToDecimal(EvaluateAlias(nameof(CenaBezDph))); } }


        /// <summary>
        /// Částka s DPH
        /// </summary>
        [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or Faktura.JsouCenySDPH,Castka,Castka*(100+SkupinaDPH.Sazba)/100)"), AXBindable("Castka s DPH"), AXCalculated(nameof(Castka), nameof(SkupinaDPH))]
        public decimal CastkaSDph { get { return Convert.ToDecimal(EvaluateAlias(nameof(CastkaSDph))); } }

        /// <summary>
        /// Částka bez DPH
        /// </summary>
        [PersistentAlias("Iif(SkupinaDPH is null or Faktura is null or not Faktura.JsouCenySDPH,Castka,Castka/(100+SkupinaDPH.Sazba)*100)"), AXBindable("Částka bez DPH"), AXCalculated(nameof(Castka), nameof(SkupinaDPH))]
        public decimal CastkaBezDph { get { return Convert.ToDecimal(EvaluateAlias(nameof(CastkaBezDph))); } }

        /// <summary>
        /// This reference and the four after it assign the line to a cost centre, activity,
        /// machine, job and account. The class puts no rule on them, so each may stay null.
        /// </summary>
        [AXBindable("Středisko")]
        public Stredisko Stredisko { get { return GetMemberValue<Stredisko>(nameof(Stredisko), ref _Stredisko); } set { SetMemberValue<Stredisko>(nameof(Stredisko), value, ref _Stredisko); } }

        [AXBindable("Činnost")]
        public Cinnost Cinnost { get { return GetMemberValue<Cinnost>(nameof(Cinnost), ref _Cinnost); } set { SetMemberValue<Cinnost>(nameof(Cinnost), value, ref _Cinnost); } }

        [AXBindable("Stroj")]
        public Stroj Stroj { get { return GetMemberValue<Stroj>(nameof(Stroj), ref _Stroj); } set { SetMemberValue<Stroj>(nameof(Stroj), value, ref _Stroj); } }

        [AXBindable("Zakázka")]
        public Zakazka Zakazka { get { return GetMemberValue<Zakazka>(nameof(Zakazka), ref _Zakazka); } set { SetMemberValue<Zakazka>(nameof(Zakazka), value, ref _Zakazka); } }

        [AXBindable("Účet")]
        public Ucet Ucet { get { return GetMemberValue<Ucet>(nameof(Ucet), ref _Ucet); } set { SetMemberValue<Ucet>(nameof(Ucet), value, ref _Ucet); } }
    }
}
