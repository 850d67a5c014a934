using DevExpress.Xpo.Metadata;

namespace Torravio.Framework;

/// <summary>
/// How far the data of each class is loaded with it: per class a default loading distance, per member a
/// distance of its own (<see cref="TypeLoadingStrategy"/>), the kind of data a class holds and whether its
/// data is cached. The data spaces and the environment's cache set it up from the application's behaviours.
/// </summary>
public class DataLoadingStrategy
{
    public enum TypeOfDataEnum
    {
        LookupData,
    }

    private readonly Dictionary<Type, TypeLoadingStrategy> types = new Dictionary<Type, TypeLoadingStrategy>();
    private readonly Dictionary<Type, int> defaultDistances = new Dictionary<Type, int>();
    private readonly Dictionary<Type, TypeOfDataEnum> typesOfData = new Dictionary<Type, TypeOfDataEnum>();
    private readonly Dictionary<Type, bool> cached = new Dictionary<Type, bool>();

    public DataLoadingStrategy(XPDictionary dictionary)
    {
        Dictionary = dictionary;
    }

    public XPDictionary Dictionary { get; }

    private TypeLoadingStrategy GetTypeStrategy(Type type)
    {
        if (!types.TryGetValue(type, out var strategy))
            types.Add(type, strategy = new TypeLoadingStrategy(Dictionary, type));
        return strategy;
    }

    /// <summary>The member of the class is loaded to the given distance (-1: not with the object).</summary>
    public void SetStrategy(Type type, string propertyName, int loadingDistance, bool force)
    {
        GetTypeStrategy(type).AddMember(propertyName, loadingDistance, force);
    }

    /// <summary>The class's members are loaded to the given distance unless set otherwise.</summary>
    public void SetDefaultStrategy(Type type, int loadingDistance)
    {
        defaultDistances[type] = loadingDistance;
    }

    public void SetDefaultStrategy<T>(int loadingDistance)
    {
        SetDefaultStrategy(typeof(T), loadingDistance);
    }

    public void SetDefaultStrategy<T>(TypeOfDataEnum typeOfData)
    {
        typesOfData[typeof(T)] = typeOfData;
    }

    /// <summary>The class's data is (or is not) cached; a missing class is passed over.</summary>
    public void SetDefaultCachedStrategy(Type type, bool isCached)
    {
        if (type != null)
            cached[type] = isCached;
    }
}
