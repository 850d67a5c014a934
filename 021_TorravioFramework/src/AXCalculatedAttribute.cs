namespace Torravio.Framework;

/// <summary>
/// The member is calculated from the listed members: when one of them changes, the data object recalculates
/// and announces the member too (AXDataObject maps each source field to the members calculated from it).
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class AXCalculatedAttribute : Attribute
{
    public AXCalculatedAttribute(params string[] fields)
    {
        Fields = fields ?? Array.Empty<string>();
    }

    public string[] Fields { get; }
}

/// <summary>The member holds sensitive data (wages, personal numbers); only roles allowed to see sensitive data see it.</summary>
[AttributeUsage(AttributeTargets.Property)]
public class SensitiveAttribute : Attribute
{
}
