using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace Torravio.Framework;

/// <summary>
/// The data layer a data space works through: the XPO data layer over the connection provider, with the
/// switches of the framework's cache and of the data API (the API's data layer is not part of these parts;
/// its switches are kept so the programs can set them).
/// </summary>
public class AXDatalayer : ThreadSafeDataLayer
{
    /// <summary>
    /// The filters with every node of type TFrom replaced by what change makes of it (inner nodes first).
    /// </summary>
    public static IEnumerable<DevExpress.Data.Filtering.CriteriaOperator> ChangeFilter<TFrom, TTo>(Func<TFrom, TTo> change, params DevExpress.Data.Filtering.CriteriaOperator[] filters)
        where TFrom : DevExpress.Data.Filtering.CriteriaOperator
        where TTo : DevExpress.Data.Filtering.CriteriaOperator
    {
        return filters.Select(f => f.Rewrite(node => node is TFrom from ? change(from) : node)).ToList();
    }

    /// <summary>
    /// The filters compared without regard to case (PostgreSQL compares text case-sensitively): each text constant
    /// lower-cased and the operand compared with it (first operand of a function) passed through Lower.
    /// </summary>
    public static DevExpress.Data.Filtering.CriteriaOperator[] CriteriaToLower1(params DevExpress.Data.Filtering.CriteriaOperator[] filters)
    {
        var binary = ChangeFilter<BinaryOperator, DevExpress.Data.Filtering.CriteriaOperator>(b => b.RightOperand is OperandValue v && v.Value is string s
            ? new BinaryOperator(new FunctionOperator(FunctionOperatorType.Lower, b.LeftOperand), new OperandValue(s.ToLower()), b.OperatorType) : b, filters);
        return ChangeFilter<FunctionOperator, DevExpress.Data.Filtering.CriteriaOperator>(f => f.OperatorType != FunctionOperatorType.Lower && f.Operands.Skip(1).Any(o => o is OperandValue { Value: string })
            ? new FunctionOperator(f.OperatorType, new DevExpress.Data.Filtering.CriteriaOperator[] { new FunctionOperator(FunctionOperatorType.Lower, f.Operands[0]) }
                .Concat(f.Operands.Skip(1).Select(o => o is OperandValue { Value: string t } ? new OperandValue(t.ToLower()) : o)).ToArray())
            : f, binary.ToArray()).ToArray();
    }

    public AXDatalayer(XPDictionary dictionary, IDataStore provider) : base(dictionary, provider)
    {
    }

    /// <summary>The layer may answer selects of cached tables from the environment's cache.</summary>
    public bool CacheEnabled { get; set; } = true;

    /// <summary>Tables this layer never answers from the cache.</summary>
    public List<string> TypesExcluded { get; } = new List<string>();

    public static bool UseAPI2Select { get; set; }
    public static bool UseAPI2Modify { get; set; }
    public static bool UseAPI2Prefetch { get; set; }
    public static bool UseAPICached { get; set; }
    public static bool APICaching { get; set; }
    public static int MaximumSelectsNative { get; set; } = int.MaxValue;

    private static readonly HashSet<string> tablesToBeCached = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    /// <summary>Tables cached for every layer, besides those the environment caches.</summary>
    public static ICollection<string> TablesToBeCached => tablesToBeCached;

    /// <summary>Results the data API prefetched for this layer, by the key it gave each statement.</summary>
    public Dictionary<string, SelectStatementResult> PrefetchedResults { get; } = new Dictionary<string, SelectStatementResult>();

    /// <summary>Keeps the prefetched results; a later result under the same key replaces the earlier one.</summary>
    public void AddSelectResults(PrefetchedData data)
    {
        lock (PrefetchedResults)
            foreach (var item in data.Data)
                PrefetchedResults[item.Key] = item.Value;
    }

    public static bool IsTableToBeCachedStatic(string tableName)
    {
        return tableName != null && tablesToBeCached.Contains(tableName);
    }
}
