/*
 * Stores one named lock per row: the key, the user and machine holding it, and the UTC times when
 * it was taken and when it expires. ExkluzivniZamekHelper reads and deletes these rows to decide
 * whether a key is free.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace;

[DataInfo("Exkluzivní zámek")]
[Persistent("ExkluzivniZamek")]
public class ExkluzivniZamek : DatovyObjekt {
    private string _Klic;
    private string _Uzivatel;
    private string _Stanice;
    private DateTime _ZamcenoDne;
    private DateTime _ExpiraceDo;

    public ExkluzivniZamek(Session session) : base(session) {
    }

    /// <summary>
    /// The unique index allows at most one row per key, so a concurrent second insert of the same
    /// key fails on save instead of creating a duplicate lock.
    /// </summary>
    [Indexed(Unique = true), Size(200)]
    public string Klic { get => _Klic; set => SetPropertyValue(nameof(Klic), ref _Klic, value); }

    [Size(200)]
    public string Uzivatel { get => _Uzivatel; set => SetPropertyValue(nameof(Uzivatel), ref _Uzivatel, value); }

    [Size(200)]
    public string Stanice { get => _Stanice; set => SetPropertyValue(nameof(Stanice), ref _Stanice, value); }

    public DateTime ZamcenoDne { get => _ZamcenoDne; set => SetPropertyValue(nameof(ZamcenoDne), ref _ZamcenoDne, value); }

    public DateTime ExpiraceDo { get => _ExpiraceDo; set => SetPropertyValue(nameof(ExpiraceDo), ref _ExpiraceDo, value); }

    public override string DejKratkyPopis() => $"{this.Klic} ({this.Uzivatel}, {Stanice})";
}
