/*
 * Defines a persistent "subject of VAT supply" record. It holds a code, a text, a validity start,
 * an optional end and a unit. Each property reads and writes its backing field through the base
 * object's GetMemberValue and SetMemberValue, keyed by the property name. DejKratkyPopis joins the
 * code and text into a short description.
 */
namespace Alvilia.Aplikace;

using System;
using Torravio.Framework;
using DevExpress.Xpo;

[DataInfo("Předmět plnění DPH")]
public class PredmetPlneniDPH : DatovyObjekt
{
    /// <summary>
    /// These are backing fields only. Reads and writes go through the properties so that the base
    /// object sees each change under the property name.
    /// </summary>
    private string _Kod;
    private string _Text;
    private DateTime _PlatnyOd;
    private DateTime? _PlatnyDo;
    private Jednotka _Jednotka;

    public PredmetPlneniDPH(Session session)
        : base(session)
    {
    }

    /// <summary>
    /// The AXSpace is cast to Session and passed to the base, so both constructors lead to the same
    /// base setup.
    /// </summary>
    public PredmetPlneniDPH(AXSpace dataSpace)
        : base((Session) dataSpace)
    {
    }

    [AXBindable("Kód")]
    public string Kod
    {
      get
      {
        return this.GetMemberValue<string>(nameof (Kod), ref this._Kod);
      }
      set
      {
        this.SetMemberValue<string>(nameof (Kod), value, ref this._Kod);
      }
    }

    [AXBindable("Text")]
    public string Text
    {
      get
      {
        return this.GetMemberValue<string>(nameof (Text), ref this._Text);
      }
      set
      {
        this.SetMemberValue<string>(nameof (Text), value, ref this._Text);
      }
    }

    [AXBindable("Platný od")]
    public DateTime PlatnyOd
    {
      get
      {
        return this.GetMemberValue<DateTime>(nameof (PlatnyOd), ref this._PlatnyOd);
      }
      set
      {
        this.SetMemberValue<DateTime>(nameof (PlatnyOd), value, ref this._PlatnyOd);
      }
    }

    /// <summary>
    /// PlatnyDo is nullable, unlike PlatnyOd, so a record may have no end date.
    /// </summary>
    [AXBindable("Platný do")]
    public DateTime? PlatnyDo
    {
      get
      {
        return this.GetMemberValue<DateTime?>(nameof (PlatnyDo), ref this._PlatnyDo);
      }
      set
      {
        this.SetMemberValue<DateTime?>(nameof (PlatnyDo), value, ref this._PlatnyDo);
      }
    }

    [AXBindable("Jednotka")]
    public Jednotka Jednotka
    {
      get
      {
        return this.GetMemberValue<Jednotka>(nameof (Jednotka), ref this._Jednotka);
      }
      set
      {
        this.SetMemberValue<Jednotka>(nameof (Jednotka), value, ref this._Jednotka);
      }
    }

    /// <summary>
    /// For example, Kod "A1" and Text "Dodání" give "A1 Dodání". A null value prints as empty, so a
    /// missing Kod leaves a leading space.
    /// </summary>
    public override string DejKratkyPopis()
    {
      return $"{this.Kod} {this.Text}";
    }
}
