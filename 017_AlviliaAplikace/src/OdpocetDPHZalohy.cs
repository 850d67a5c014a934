/*
 * Stores one VAT part of an advance deduction (base, tax, VAT group, exchange rate), tied to its
 * OdpocetZalohy through the "OdpocetZalohy-DphZalohy" association. When Zaklad or Dan changes, the
 * rule class has the parent invoice recompute VAT. It then sets the deduction's Castka to the sum
 * of base plus tax over all parts and revalidates the invoice.
 */
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;


[DataInfo("Odpočet DPH zálohy")]
public class OdpocetDPHZalohy : DatovyObjekt
{
    public OdpocetDPHZalohy(Session session) : base(session) { }

    public override bool GenerujeGUID => false;

    private OdpocetZalohy _OdpocetZalohy;
    [AXBindable("Odpočet zálohy")]
    [Association("OdpocetZalohy-DphZalohy")]
    public OdpocetZalohy OdpocetZalohy
    {
        get => GetMemberValue(nameof(OdpocetZalohy), ref _OdpocetZalohy);
        set => SetMemberValue(nameof(OdpocetZalohy), value, ref _OdpocetZalohy);
    }

    private decimal _Zaklad;
    [AXBindable("Základ")]
    public decimal Zaklad
    {
        get => GetMemberValue(nameof(Zaklad), ref _Zaklad);
        set => SetMemberValue(nameof(Zaklad), value, ref _Zaklad);
    }

    private decimal _dan;
	[AXBindable("Daň")]
	public decimal Dan
	{
		get => GetMemberValue(nameof(Dan), ref _dan);
		set => SetMemberValue(nameof(Dan), value, ref _dan);
	}

    private SkupinaDPH _SkupinaDPH;
    [AXBindable("Skupina DPH")]
    public SkupinaDPH SkupinaDPH
    {
        get => GetMemberValue(nameof(SkupinaDPH), ref _SkupinaDPH);
        set => SetMemberValue(nameof(SkupinaDPH), value, ref _SkupinaDPH);
    }

    private float _KurzMeny;
    [AXBindable("Kurz", "n6")]
    public float KurzMeny
    {
        // A stored rate of 0 reads as 1; the field itself keeps 0 until a value is set.
        get
        {
            float r = GetMemberValue(nameof(KurzMeny), ref _KurzMeny);
            return r == 0 ? 1 : r;
        }
        set => SetMemberValue(nameof(KurzMeny), value, ref _KurzMeny);
    }

}

[AXProxy(typeof(OdpocetDPHZalohy))]
public class OdpocetDPHZalohyValidace : AXDataRule<OdpocetDPHZalohy>
{
	public OdpocetDPHZalohyValidace(AXSpace dataSpace) : base(dataSpace) { }

    public override void OnChanged(OdpocetDPHZalohy data, IAXObjectChangedEventArgs e)
    {
        base.OnChanged(data, e);

        if (e.Reason == IAXObjectChangedReasonEnum.ValueChanged)
        {
            if (e.PropertyName == nameof(data.Zaklad) || e.PropertyName == nameof(data.Dan))
            {
                if (data.OdpocetZalohy != null && data.OdpocetZalohy.Doklad != null)
                {
	                // Received invoices first refill VAT from advances and then recompute VAT
	                // totals, while issued invoices only recompute VAT. Other document types skip
	                // straight to the Castka update.
	                if (data.OdpocetZalohy.Doklad is FakturaDosla)
	                {
		                ((FakturaDosla)data.OdpocetZalohy.Doklad).DoplnDPHPodleZaloh();
		                ((FakturaDosla)data.OdpocetZalohy.Doklad).PrepoctiSouctyDPH();
                    }
	                else if (data.OdpocetZalohy.Doklad is FakturaVystavena)
	                {
		                ((FakturaVystavena)data.OdpocetZalohy.Doklad).PrepoctiDPH();
	                }

	                // Adds base plus tax over all parts, e.g. 1000+210 and 500+105 give 1815.
	                var sumCelkovyOdpocet = data.OdpocetZalohy.OdpocetDPH.Sum(x => x.Zaklad + x.Dan);
                    // CanBeValidated is false only around the Castka write and is restored before
                    // the document is revalidated.
                    data.OdpocetZalohy.CanBeValidated = false;
                    data.OdpocetZalohy.Castka = sumCelkovyOdpocet;
                    data.OdpocetZalohy.CanBeValidated = true;
                    data.OdpocetZalohy.Doklad.ForceObjectValidation();
                }
            }
        }
    }

    /// <summary>
    /// Lists only Zaklad and Dan, the two properties OnChanged reacts to.
    /// </summary>
    public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate => new() {"Zaklad", "Dan" };
}
