/*
 * A single row of a settlement, linked to its parent through the VyuctovaniDVS-Radky association.
 * Mesic 1–12 marks a monthly row and 13 the yearly summary that PrepocistVykaz fills in.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Vyúčtování DVS řádky")]
public class VyuctovaniDVSRadek : DatovyObjekt
{
    public VyuctovaniDVSRadek(Session session) : base(session)
    {
    }

    [AXBindable("Vyúčtování"), Association("VyuctovaniDVS-Radky")]
    public VyuctovaniDVS Vyuctovani
    {
        get => GetMemberValue(x => Vyuctovani);
        set => SetMemberValue(x => Vyuctovani, value);
    }

    /// <summary>
    /// 1–12 for months and 13 for the summary; export and recalculation treat every value up to 12
    /// as a month.
    /// </summary>
    [AXBindable("Měsíc")]
    public int Mesic
    {
        get => GetMemberValue(x => Mesic);
        set => SetMemberValue(x => Mesic, value);
    }

    [AXBindable("sl.1", ShortDisplayName = "Zálohy předpis")]
    public decimal Sl1
    {
        get => GetMemberValue(x => Sl1);
        set => SetMemberValue(x => Sl1, value);
    }

    [AXBindable("Sl.2")]
    public decimal Sl2
    {
        get => GetMemberValue(x => Sl2);
        set => SetMemberValue(x => Sl2, value);
    }

    [AXBindable("Sl.3")]
    public decimal Sl3
    {
        get => GetMemberValue(x => Sl3);
        set => SetMemberValue(x => Sl3, value);
    }

    [AXBindable("Sl.6")]
    public decimal Sl6
    {
        get => GetMemberValue(x => Sl6);
        set => SetMemberValue(x => Sl6, value);
    }

    [AXBindable("Sl.7 č.j.")]
    public string Sl7a
    {
        get => GetMemberValue(x => Sl7a);
        set => SetMemberValue(x => Sl7a, value);
    }

    /// <summary>
    /// Sl.7 is split into a reference text (Sl7a) and an amount (Sl7b); the amount is subtracted
    /// from Sl1 to give Sl8a.
    /// </summary>
    [AXBindable("Sl.7 částka")]
    public decimal Sl7b
    {
        get => GetMemberValue(x => Sl7b);
        set => SetMemberValue(x => Sl7b, value);
    }

    /// <summary>
    /// Recomputed as Sl1 − Sl7b by PrepocistVykaz, so manual edits are lost on the next
    /// recalculation.
    /// </summary>
    [AXBindable("Sl.8a")]
    public decimal Sl8a
    {
        get => GetMemberValue(x => Sl8a);
        set => SetMemberValue(x => Sl8a, value);
    }

    [AXBindable("Sl.9")]
    public decimal Sl9
    {
        get => GetMemberValue(x => Sl9);
        set => SetMemberValue(x => Sl9, value);
    }

    /// <summary>
    /// Overwritten with PlatbySrazkoveDane on each recalculation; the payments field itself is
    /// never exported.
    /// </summary>
    [AXBindable("Sl.10")]
    public decimal Sl10
    {
        get => GetMemberValue(x => Sl10);
        set => SetMemberValue(x => Sl10, value);
    }

    [AXBindable("Platby SD")]
    public decimal PlatbySrazkoveDane
    {
        get => GetMemberValue(x => PlatbySrazkoveDane);
        set => SetMemberValue(x => PlatbySrazkoveDane, value);
    }
}
