using System.Collections.Generic;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

/// <summary>
/// Dostupnost produktu pro subjekt
/// </summary>
[DataInfo("Dostupnost produktu pro subjekt")]
[Ciselnik]
public class DostupnostProduktuProSubjekt : DatovyObjekt
{
    #region implementace

    public DostupnostProduktuProSubjekt(Session session) : base(session) { }

    /// <summary>
    /// Vrací DostupnostProduktu pro subjekt podle názvu dostupnosti; pokud je prázdný nebo nenalezen, použije DostupnostSkladem nebo DostupnostNeSkladem subjektu
    /// </summary>
    /// <param name="dostupnosti">Nalezené dostupnosti</param>
    /// <param name="subjekt">Subjekt u kterého hledáme DostupnostProduktu</param>
    /// <param name="dostupnostNazev">Název dostupnosti u XmlRouteru</param>
    /// <param name="dostupnostMnozstvi">Množství dostupnosti u XmlRouteru</param>
    /// <param name="dostupnost">Výstup DostupnostProduktu</param>
    /// <param name="skladem">Výstup true || false</param>
    /// <param name="mnozstvi">Výstup Množství</param>
    /// <returns>True --> dostupnost je platná.</returns>
    public static bool TryResolveKodProduktProSubjekt(
      Dictionary<string, DostupnostProduktuProSubjekt> dostupnosti,
      Subjekt subjekt,
      string dostupnostNazev,
      double? dostupnostMnozstvi,
      out DostupnostProduktu dostupnost,
      out bool skladem,
      out double mnozstvi)
    {
        // Lookup honours the dictionary's own key comparer, so case sensitivity depends on how the
        // caller built it.
        DostupnostProduktuProSubjekt dostupnostProduktuProSubjekt;
        // A blank name skips the lookup, so a null dictionary only throws for a non-blank name.
        if (!string.IsNullOrWhiteSpace(dostupnostNazev) && dostupnosti.TryGetValue(dostupnostNazev, out dostupnostProduktuProSubjekt))
        {
            dostupnost = dostupnostProduktuProSubjekt.Dostupnost;
            // A quantity supplied by the caller wins over the mapping's stored Mnozstvi. For
            // example, a mapping with Mnozstvi 5 and a caller value of null gives 5, while a
            // caller value of 2 gives 2.
            if (!dostupnostMnozstvi.HasValue)
                dostupnostMnozstvi = dostupnostProduktuProSubjekt.Mnozstvi;
        }
        else
            dostupnost = null;
        // A null quantity compares as false, so an unmapped name with no quantity falls into the
        // out-of-stock branch. Zero and negative quantities do too.
        if (dostupnostMnozstvi > 0.0)
        {
            // A mapped state is kept. Otherwise the subject's in-stock
            // default is used.
            dostupnost = dostupnost ?? subjekt.DostupnostSkladem;
            skladem = true;
            mnozstvi = dostupnostMnozstvi.Value;
        }
        else
        {
            // A mapped state is kept. Otherwise the subject's out-of-stock
            // default is used.
            dostupnost = dostupnost ?? subjekt.DostupnostNeSkladem;
            skladem = false;
            mnozstvi = 0.0;
        }
        // False only when the chosen subject default is null. The out values are still set in that
        // case.
        return dostupnost != null;
    }

    #endregion


    #region properties

    private string _Kod;
    /// <summary>
    /// Název dostupnosti pro subjekt
    /// </summary>
    [AXBindable("Kód")]
    public string Kod
    {
        get => GetMemberValue<string>(nameof(Kod), ref _Kod);
        set => SetMemberValue(nameof(Kod), value, ref _Kod);
    }

    Subjekt _Subjekt;
    /// <summary>
    /// Subjekt, ke kterému dostupnost patří
    /// </summary>
    [AXBindable("Subjekt")]
    public Subjekt Subjekt
    {
        get => GetMemberValue<Subjekt>(nameof(Subjekt), ref _Subjekt);
        set => SetMemberValue(nameof(Subjekt), value, ref _Subjekt);
    }

    DostupnostProduktu _Dostupnost;
    /// <summary>
    /// Výsledná DostupnostProduktu
    /// </summary>
    [AXBindable("Dostupnost produktu")]
    public DostupnostProduktu Dostupnost
    {
        get => GetMemberValue<DostupnostProduktu>(nameof(Dostupnost), ref _Dostupnost);
        set => SetMemberValue(nameof(Dostupnost), value, ref _Dostupnost);
    }

    double _Mnozstvi;
    /// <summary>
    /// Množství
    /// </summary>
    [AXBindable("Množství")]
    public double Mnozstvi
    {
        get => GetMemberValue<double>(nameof(Mnozstvi), ref _Mnozstvi);
        set => SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi);
    }

    #endregion

}
