/*
 * Holds one payment transaction for a document: card number, transaction ID, authorization code
 * and date. It is linked to a Doklad through the "Doklad-PlatebniTransakce" association. Every
 * property reads and writes its value through GetMemberValue and SetMemberValue, keyed by a name
 * string.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

/// <summary>
/// Informace o platební transakci
/// </summary>
[DataInfo("Platební transakce")]
public class PlatebniTransakce : DatovyObjekt
{
  public PlatebniTransakce(Session session) : base(session)
  {

  }

  /// <summary>
  /// Doklad
  /// </summary>
  [Association("Doklad-PlatebniTransakce")]
  [AXBindable("Doklad")]
  public Doklad Doklad
  {
    // The string key must match the property name, so renaming the property means changing both
    // strings.
    get { return GetMemberValue<Doklad>("Doklad"); }
    set { SetMemberValue(value, "Doklad"); }
  }
  /// <summary>
  /// Číslo karty
  /// </summary>
  [AXBindable("Číslo karty")]
  public string CisloKarty
  {
    get { return GetMemberValue<string>("CisloKarty"); }
    set { SetMemberValue(value, "CisloKarty"); }
  }

  /// <summary>
  /// ID Transakce
  /// </summary>
  [AXBindable("ID transakce")]
  public string IdTransakce
  {
    get { return GetMemberValue<string>("IdTransakce"); }
    set { SetMemberValue(value, "IdTransakce"); }
  }

  /// <summary>
  /// Autorizační kod
  /// </summary>
  [AXBindable("Autorizační kod")]
  public string AutorizacniKod
  {
    get { return GetMemberValue<string>("AutorizacniKod"); }
    set { SetMemberValue(value, "AutorizacniKod"); }
  }

  /// <summary>
  /// Datum
  /// </summary>
  [AXBindable("Datum")]
  public DateTime Datum
  {
    // Read with the same member-name keying as the string fields, but typed as DateTime.
    get { return GetMemberValue<DateTime>("Datum"); }
    set { SetMemberValue(value, "Datum"); }
  }

}
