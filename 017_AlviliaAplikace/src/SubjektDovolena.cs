/*
 * Defines a leave request of a Subjekt and the rights proxy that limits who may change it. A
 * request holds dates, a half-day flag, an approval state with who decided it and when, a
 * substitute and a link to payroll leave. Administrators and users with PravoMzdy fall through to
 * the base rules. Other users may read every request but change only their own, unless
 * ValidaceSubjektDovolena.JeSchvalovatel reports them as its approver. Saved requests that are
 * past a payroll closing, or approved according to BLDochazka.JeSchvalenaDovolena, become
 * read-only for those users.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;

namespace Alvilia.Aplikace;

[DataInfo("Subjekt dovolena")]
public class SubjektDovolena : DatovyObjekt
{
    public SubjektDovolena(Session session) : base(session) { }

    [Association("Subjekt-Dovolena")]
    [AXBindable("Subjekt")]
    public Subjekt Subjekt { get { return GetMemberValue(nameof(Subjekt), ref _Subjekt); } set { SetMemberValue(nameof(Subjekt), value, ref _Subjekt); } }
    /// <summary>
    /// Derived from Subjekt on each read and not stored; null when there is no Subjekt.
    /// </summary>
    [NonPersistent]
    public Zamestnanec Zamestnanec => Subjekt?.Zamestnanec;
    [AXBindable("Datum od")]
    public DateTime DatumOd
    {
        get => GetMemberValue(nameof(DatumOd), ref _DatumOd);
        set
        {
            SetMemberValue(nameof(DatumOd), value, ref _DatumOd);
        }
    }
    [AXBindable("Datum do")]
    public DateTime DatumDo
    {
        get => GetMemberValue(nameof(DatumDo), ref _DatumDo);
        set
        {
            SetMemberValue(nameof(DatumDo), value, ref _DatumDo);
        }
    }
    [AXBindable("Pul den")]
    public bool PulDen
    {
        get => GetMemberValue(nameof(PulDen), ref _PulDen);
        set
        {
            SetMemberValue(nameof(PulDen), value, ref _PulDen);
        }
    }
    [AXBindable("Stav")]
    public StavDovoleneEnum? Stav
    {
        get => GetMemberValue(nameof(Stav), ref _Stav);
        set
        {
            SetMemberValue(nameof(Stav), value, ref _Stav);
        }
    }
    /// <summary>
    /// Computed from the stored Stav. A request with no Stav counts as approved, and so does Stav
    /// stored as 1; any other value gives false.
    /// </summary>
    [AXBindable("Schvaleno")]
    [PersistentAlias("Stav is null or Stav = 1")]
    public bool Schvaleno
    {
        get => AXEvaluateAliasCached<bool>(nameof(Schvaleno), false);
    }
    [AXBindable("Datum zadosti")]
    public DateTime DatumZadosti
    {
        get => GetMemberValue(nameof(DatumZadosti), ref _DatumZadosti);
        set
        {
            SetMemberValue(nameof(DatumZadosti), value, ref _DatumZadosti);
        }
    }
    [AXBindable("Datum rozhodnuti")]
    public DateTime? RozhodnutiDatum
    {
        get => GetMemberValue(nameof(RozhodnutiDatum), ref _RozhodnutiDatum);
        set
        {
            SetMemberValue(nameof(RozhodnutiDatum), value, ref _RozhodnutiDatum);
        }
    }
    [AXBindable("Rozhodnuti uzivatel")]
    public Uzivatel RozhodnutiUzivatel
    {
        get => GetMemberValue(nameof(RozhodnutiUzivatel), ref _RozhodnutiUzivatel);
        set
        {
            SetMemberValue(nameof(RozhodnutiUzivatel), value, ref _RozhodnutiUzivatel);
        }
    }
    [AXBindable("Nahradnik")]
    public Subjekt Nahradnik
    {
        get => GetMemberValue(nameof(Nahradnik), ref _Nahradnik);
        set
        {
            SetMemberValue(nameof(Nahradnik), value, ref _Nahradnik);
        }
    }
    [AXBindable("Mzdova dovolena")]
    public ZamestnanecDovolena ZamestnanecDovolena
    {
        get => GetMemberValue(nameof(ZamestnanecDovolena), ref _ZamestnanecDovolena);
        set
        {
            SetMemberValue(nameof(ZamestnanecDovolena), value, ref _ZamestnanecDovolena);
        }
    }
    [AXBindable("Duvod")]
    [Size(250)]
    public string Duvod { get => GetMemberValue(nameof(Duvod), ref _Duvod); set => SetMemberValue(nameof(Duvod), value, ref _Duvod); }
    [AXBindable("Poznamka")]
    [Size(250)]
    public string Poznamka { get => GetMemberValue(nameof(Poznamka), ref _Poznamka); set => SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }

    /// <summary>
    /// Both dates use the current culture's short date pattern, and the subject part is empty when
    /// Subjekt is null.
    /// </summary>
    public override string DejKratkyPopis()
    {
        return $"Dov {DatumOd:d}-{DatumDo:d} {Subjekt?.ThisString}";
    }



    Subjekt _Subjekt;
    DateTime _DatumOd;
    DateTime _DatumDo;
	bool _PulDen;
	StavDovoleneEnum? _Stav;
	DateTime _DatumZadosti;
	DateTime? _RozhodnutiDatum;
	Uzivatel _RozhodnutiUzivatel;
	Subjekt _Nahradnik;
	ZamestnanecDovolena _ZamestnanecDovolena;
	string _Duvod;
	string _Poznamka;
}

[AXProxy(typeof(SubjektDovolena))]
public class SubjektDovolenaRights : PravaKDatum
{
    public SubjektDovolenaRights(AXSpace dataSpace) : base(dataSpace) { }

    /// <summary>
    /// Gives the coarse right for the whole record. Only saved records are narrowed to Read here,
    /// so a new request keeps the base right until it is first stored.
    /// </summary>
    protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
    {
        if ((Role.RolePrihlasenehouzivatele?.JeAdministrator ?? false) ||
            (Role.RolePrihlasenehouzivatele?.PravoMzdy ?? false))
        {
            return base.GetDataRightEnum(propertyName, data);
        }

        var dovolena = data as SubjektDovolena;
        if (dovolena != null && !dovolena.IsNew)
        {
            if (ValidaceSubjektDovolena.JePoUzaverceMezd(dovolena))
                return RightEnum.Read;

            if (BLDochazka.JeSchvalenaDovolena(dovolena))
                return RightEnum.Read;
        }

        return base.GetDataRightEnum(propertyName, data);
    }

    /// <summary>
    /// The per-action check grants Read to everyone before any ownership test. For other rights the
    /// order of checks matters. Ownership comes first, then the payroll closing, which blocks even
    /// approvers. Next, approval blocks only non-approvers, and last the decision fields are
    /// checked. Example: a non-approver with person Oid 12 editing Poznamka on an unsaved request
    /// of subject 12 passes every check, while the same edit on subject 15 is refused as someone
    /// else's leave.
    /// </summary>
    public override ActionResult HasDataRight(RightEnum rightType, string propertyName = null, object data = null)
    {
        if ((Role.RolePrihlasenehouzivatele?.JeAdministrator ?? false) ||
            (Role.RolePrihlasenehouzivatele?.PravoMzdy ?? false))
        {
            return base.HasDataRight(rightType, propertyName, data);
        }

        // Takes the user's own Subjekt Oid, falling back to the person of the linked employee, and
        // is 0 when neither exists. A user with 0 matches no saved subject, so they can change
        // only requests without a Subjekt or those they approve.
        int person = Uzivatel.PrihlasenehyUzivatel?.Subjekt?.Oid ?? 0;
        if (person <= 0)
            person = Uzivatel.PrihlasenehyUzivatel?.Zamestnanec?.Osoba?.Oid ?? 0;

        if (rightType == RightEnum.Read)
        {
            return new ActionResult(true, null);
        }

        var dovolena = data as SubjektDovolena;
        if (dovolena != null)
        {
            bool schvalovatel = ValidaceSubjektDovolena.JeSchvalovatel(dovolena);
            if (dovolena.Subjekt != null &&
                dovolena.Subjekt.Oid != person &&
                !schvalovatel)
            {
                return new ActionResult(false, "Cizi dovolenou lze pouze zobrazit.");
            }

            if (!dovolena.IsNew)
            {
                if (ValidaceSubjektDovolena.JePoUzaverceMezd(dovolena))
                    return new ActionResult(false, "Dovolenou nelze menit po uzaverce mezd.");

                if (BLDochazka.JeSchvalenaDovolena(dovolena) && !schvalovatel)
                    return new ActionResult(false, "Schvalenou dovolenou nelze menit.");
            }

            // Stav and the decision date and user are approver-only even on one's own request, so
            // a non-approver cannot set the decision on their own leave.
            if (propertyName == nameof(SubjektDovolena.Stav) ||
                propertyName == nameof(SubjektDovolena.RozhodnutiDatum) ||
                propertyName == nameof(SubjektDovolena.RozhodnutiUzivatel))
            {
                if (!schvalovatel)
                    return new ActionResult(false, "Stav dovolene muze zmenit jen nadrizeny, mzdy nebo administrator.");
            }

            return new ActionResult(true, null);
        }

        // Data that is not a SubjektDovolena, including null, goes to the base check for rights
        // other than Read.
        return base.HasDataRight(rightType, propertyName, data);
    }

    /// <summary>
    /// A user who is neither administrator nor payroll and has a resolved person gets null instead
    /// of the base criteria. Everyone else, including a user with no person, gets the base
    /// criteria. Because of the != true comparisons, a missing role counts as neither administrator
    /// nor payroll.
    /// </summary>
    public override CriteriaOperator GetTypeCriteria()
    {
        int person = Uzivatel.PrihlasenehyUzivatel?.Subjekt?.Oid ?? 0;
        if (person <= 0)
            person = Uzivatel.PrihlasenehyUzivatel?.Zamestnanec?.Osoba?.Oid ?? 0;

        if (Role.RolePrihlasenehouzivatele?.JeAdministrator != true)
        {
            if (Role.RolePrihlasenehouzivatele?.PravoMzdy != true && person > 0)
            {
                return null;
            }
        }

        return base.GetTypeCriteria();
    }
}
