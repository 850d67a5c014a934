/*
 * Persists one solver (Resitel) of an Ukol, with a Stredisko, a completion date, a read date and a
 * Stav. Setting the solver or the task keeps the task's Uzivatele list in step by adding the
 * solver there with PravoEditace. Deleting the record removes that entry again unless it is the
 * owner's. Hotovo is an unstored flag derived from HotovoDatum.
 */
using DevExpress.Xpo;
using Torravio.Framework;
namespace Alvilia.Aplikace;

/// <summary>
/// Řešitel úkolu
/// </summary>
[DataInfo("Řešitel úkolu")]
public class ResitelUkolu
    : DatovyObjekt
{
    

    #region Konstruktory


    public ResitelUkolu(Session session) : base(session)
    {


    }


    #endregion
    #region Vlastnosti


    private Uzivatel _Resitel;
    private Ukol _Ukol;



    #region Vazby


    [AXBindable("Ukol")]
    [Association("Ukol-Resitele")]
    public Ukol Ukol
    {
        get
        {
            return GetMemberValue(nameof(Ukol), ref _Ukol);
        }
        set
        {
            SetMemberValue(nameof(Ukol), value, ref _Ukol);
        }
    }


    #endregion

    [AXBindable("Resitel")]
    public Uzivatel Resitel
    {
        get
        {
            return GetMemberValue(nameof(Resitel), ref _Resitel);
        }
        set
        {
            SetMemberValue(nameof(Resitel), value, ref _Resitel);
        }
    }

    /// <summary>
    /// Středisko
    /// </summary>
    [AXBindable("Středisko")]
    public Stredisko Stredisko
    {
        get
        {
            return GetMemberValue<Stredisko>();
        }
        set
        {
            SetMemberValue(value);
        }
    }


    /// <summary>
    /// Setting true stamps the current local time, so setting true again on a finished entry
    /// overwrites the earlier date; false clears the date.
    /// </summary>
    [AXBindable("Hotovo")]
    [NonPersistent]
    public bool Hotovo
    {
        get
        {
            return HotovoDatum != null;
        }
        set
        {
            if (value)
                HotovoDatum = DateTime.Now;
            else
                HotovoDatum = null;
        }
    }

    [AXBindable("Datum ukončení")]
    public DateTime? HotovoDatum
    {
        get
        {
            return GetMemberValue<DateTime?>();
        }
        set
        {
            SetMemberValue(value);
        }
    }

    [AXBindable("Datum přečtení")]
    public DateTime? PrectenoDatum
    {
        get
        {
            return GetMemberValue<DateTime?>();
        }
        set
        {
            SetMemberValue(value);
        }
    }

    /// <summary>
    /// Runs when either link changes, once both are set. The Oid check prevents a second Uzivatele
    /// entry when the solver already has one, for example as owner or from an earlier assignment.
    /// An existing entry keeps its PravoEditace value.
    /// </summary>
    protected override void OnChanged(string propertyName, object oldValue, object newValue)
    {
        if (propertyName == nameof(Resitel) || propertyName == nameof(Ukol))
        {
            if (Ukol != null && Resitel != null && !Ukol.Uzivatele.Any(x => x.Uzivatel != null && x.Uzivatel.Oid == Resitel.Oid))
            {
                Ukol.Uzivatele.Add(new UzivatelAktivity(Session) { Uzivatel = Resitel, PravoEditace = true });
            }
        }
        base.OnChanged(propertyName, oldValue, newValue);
    }

    /// <summary>
    /// Removes the solver's Uzivatele entry before the base deletion runs. Only the first matching
    /// entry is removed, and an entry marked JeMajitel is kept, so an owner who stops being a
    /// solver keeps their ownership entry.
    /// </summary>
    protected override void OnDeleting()
    {
        if (Ukol != null && Resitel != null)
        {
            var vu = Ukol.Uzivatele.FirstOrDefault(x => x.Uzivatel != null && x.Uzivatel.Oid == Resitel.Oid);
            if (vu != null && !vu.JeMajitel)
                vu.Delete();
        }

        base.OnDeleting();
    }


    #region GUID / ID / Session

    public override bool GenerujeGUID { get { return false; } }


    #endregion
    #endregion
    #region Stav Řešení

    public enum ResitelUkoluStavEnum { Nezahájen, Probíhá, Dokončen, Čeká, Odložen, Zrušen, Přečteno, Nepřečteno, Na_vědomí }

    /// <summary>
    /// A new solver starts as Nezahájen.
    /// </summary>
    private ResitelUkoluStavEnum _Stav = ResitelUkoluStavEnum.Nezahájen;
    [AXBindable("Stav")]
    public ResitelUkoluStavEnum Stav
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

    #endregion

    #region Metody

    public override string DejKratkyPopis()
    {
        return
            Resitel != null ?
            Resitel.ToString() :
            base.ToString();
    }


    #endregion

}
