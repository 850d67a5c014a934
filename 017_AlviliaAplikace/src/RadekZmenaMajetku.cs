/*
 * Defines one persisted line of a ZmenaMajetku document and the rules for which of its fields may
 * be edited. Each line belongs to its document through the ZM-RadkyZM association and to a Majetek
 * through Majetek-ZmenaMajetku. It carries the change kind, date, quantity, amount and assignment
 * fields. A computed alias looks across other lines of the same Majetek to find the next location
 * change after a person was assigned. The rights class decides per property whether a line is
 * read-only or fully editable, first from the parent document and its kind, then from the line's
 * change kind.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System;
using Torravio.Framework;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Helpers;

namespace Alvilia.Aplikace;
[DataInfo("Řádek změny majetku")]
public class RadekZmenaMajetku : DatovyObjekt
{
    public RadekZmenaMajetku(Session session) : base(session)
    { }

    public override bool GenerujeGUID => false;

    /// <summary>
    /// A null Doklad locks every property in RadekZmenaMajetkuRights and turns off property
    /// handling in RadekZmenaMajetkuValidace.
    /// </summary>
    [Association("ZM-RadkyZM")]
    [AXBindable("Doklad")]
    public ZmenaMajetku Doklad
    {
        get => GetMemberValue<ZmenaMajetku>();
        set => SetMemberValue(value);
    }

    [AXBindable("DP")]
    public DruhZmenyMajetku DruhZmeny
    {
        get => GetMemberValue<DruhZmenyMajetku>();
        set => SetMemberValue(value);
    }

    [AXBindable("Majetek")]
    [Association("Majetek-ZmenaMajetku")]
    public Majetek Majetek
    {
        get => GetMemberValue<Majetek>();
        set => SetMemberValue(value);
    }

    [AXBindable("Datum změny")]
    public DateTime? DatumZmeny
    {
        get => GetMemberValue<DateTime?>();
        set => SetMemberValue(value);
    }

    [AXBindable("Množství")]
    public decimal Mnozstvi
    {
        get => GetMemberValue<decimal>();
        set => SetMemberValue(value);
    }

    [AXBindable("Let odpisu")]
    public int LetOdpisovani
    {
        get => GetMemberValue<int>();
        set => SetMemberValue(value);
    }

    [AXBindable("Částka")]
    public decimal Castka
    {
        get => GetMemberValue<decimal>();
        set => SetMemberValue(value);
    }

    [AXBindable("Osoba")]
    public Osoba Osoba
    {
        get => GetMemberValue<Osoba>();
        set => SetMemberValue(value);
    }

    [AXBindable("Středisko")]
    public Stredisko Stredisko
    {
        get => GetMemberValue<Stredisko>();
        set => SetMemberValue(value);
    }

    [AXBindable("Činnost")]
    public Cinnost Cinnost
    {
        get => GetMemberValue<Cinnost>();
        set => SetMemberValue(value);
    }

    [AXBindable("Zakázka")]
    public Zakazka Zakazka
    {
        get => GetMemberValue<Zakazka>();
        set => SetMemberValue(value);
    }

    [AXBindable("Umístění")]
    public UmisteniMajetku Umisteni
    {
        get => GetMemberValue<UmisteniMajetku>();
        set => SetMemberValue(value);
    }

    [AXBindable("Stroj")]
    public Stroj Stroj
    {
        get => GetMemberValue<Stroj>();
        set => SetMemberValue(value);
    }

    [AXBindable("Klíč saldokonta")]
    public string KlicSalda
    {
        get => GetMemberValue<string>();
        set => SetMemberValue(value);
    }

    [AXBindable("Poznámka")]
    public string Poznamka
    {
        get => GetMemberValue<string>();
        set => SetMemberValue(value);
    }

    /// <summary>
    /// When Osoba is null the result is null. Otherwise it is the earliest DatumZmeny among
    /// RadekZmenaMajetku lines of the same Majetek that have an Osoba, a change kind with
    /// JeZmenaUmisteni, and a date strictly later than this line's. Example: this line is on day 5,
    /// and qualifying lines are on day 12 and day 20, so the result is day 12; a qualifying line on
    /// day 5 itself is not counted.
    /// </summary>
    [AXBindable("Osoba vráceno dne")]
    [PersistentAlias("iif(IsNull(Osoba), null,[<RadekZmenaMajetku>][Majetek.Oid =  ^.Majetek.Oid and Osoba is not null and DruhZmeny.JeZmenaUmisteni and DatumZmeny> ^.DatumZmeny].Min(DatumZmeny))")]
    public DateTime? OsobaVracenoDatum => AXEvaluateAlias<DateTime?>(nameof(OsobaVracenoDatum), true, false);
}

/// <summary>
/// Registered as the proxy for RadekZmenaMajetku, and only GetDataRightEnum is overridden.
/// </summary>
[AXProxy(typeof(RadekZmenaMajetku))]
public class RadekZmenaMajetkuRights : PravaKDatum
{
    public RadekZmenaMajetkuRights(AXSpace dataSpace) : base(dataSpace) { }

    protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
    {
        // Any data that is not a line stays fully editable.
        if (data is not RadekZmenaMajetku radek)
        {
            return RightEnum.Full;
        }

        var doklad = radek.Doklad;
        // A line not yet attached to a document is read-only in every property.
        if (doklad == null)
        {
            return RightEnum.Read;
        }

        // The change kind stays editable once a document exists, because every later rule depends
        // on it.
        if (propertyName == "DruhZmeny")
        {
            return RightEnum.Full;
        }

        // Until a change kind is chosen, every named property is read-only. A null or blank
        // property name skips this check and is settled by the later checks, none of which reads
        // druh for such a name.
        if (!string.IsNullOrWhiteSpace(propertyName) && radek.DruhZmeny == null)
        {
            return RightEnum.Read;
        }

        var druh = radek.DruhZmeny;

        // On a JeDrobny document the document kind is ignored. Only Castka and Mnozstvi are
        // restricted there, and they are editable solely when the accounting kind is Pořízení.
        if (doklad.JeDrobny)
        {
            if (propertyName is "Castka" or "Mnozstvi")
            {
                return druh.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení ? RightEnum.Full : RightEnum.Read;
            }
            return RightEnum.Full;
        }

        // Majetek, DatumZmeny and LetOdpisovani are read-only on Zařazení and Technické_zhodnocení
        // documents. RadekZmenaMajetkuValidace can fill the first two from the document when a new
        // line is attached.
        if (doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Zařazení || doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Technické_zhodnocení)
        {
            return propertyName is "Majetek" or "DatumZmeny" or "LetOdpisovani" ? RightEnum.Read : RightEnum.Full;
        }

        // Vyřazení also locks KlicSalda, Umisteni and Osoba.
        if (doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Vyřazení)
        {
            return propertyName is "Majetek" or "DatumZmeny" or "LetOdpisovani" or "KlicSalda" or "Umisteni" or "Osoba"
                ? RightEnum.Read
                : RightEnum.Full;
        }

        // Other document kinds decide per property from the line's change kind, and properties not
        // listed here stay editable.
        switch (propertyName)
        {
            case "Umisteni":
            case "Osoba":
                return druh.JeZmenaUmisteni ? RightEnum.Full : RightEnum.Read;

            case "Stredisko":
            case "Cinnost":
                return druh.JeZmenaUmisteni
                    || druh.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Odpis
                    || druh.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku
                    ? RightEnum.Full
                    : RightEnum.Read;

            // Only the tax kind is checked here. A line whose accounting kind is Odpis but whose
            // tax kind differs keeps LetOdpisovani read-only.
            case "LetOdpisovani":
                return druh.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Odpis ? RightEnum.Full : RightEnum.Read;

            // Castka is editable for Pořízení in either kind, tax Technické_zhodnocení, Odpis in
            // either kind, or accounting Vyřazení_cena_zůstatku. Every other combination leaves it
            // read-only.
            case "Castka":
                return druh.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení
                    || druh.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Pořízení
                    || druh.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Technické_zhodnocení
                    || druh.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Odpis
                    || druh.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Odpis
                    || druh.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku
                    ? RightEnum.Full
                    : RightEnum.Read;

            default:
                return RightEnum.Full;
        }
    }
}
