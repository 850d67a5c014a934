namespace Torravio.Framework;

/// <summary>
/// Marks a property that the framework shows and binds: its caption (DisplayName), short caption, mask or
/// format, its place in the filter, and how it is loaded and searched. AXMetadata takes only properties that
/// carry it (or a key, tree, calendar or categorized-by attribute) as members; AXMemberInfo reads its values.
/// Written from its callers: the constructors are the forms the attributes use.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
public class AXBindableAttribute : Attribute
{
    public AXBindableAttribute()
    {
    }

    public AXBindableAttribute(string nazev)
    {
        DisplayName = nazev;
    }

    /// <summary>Caption and mask ("n2", "dd.MM.yyyy", ...).</summary>
    public AXBindableAttribute(string caption, string mask)
    {
        DisplayName = caption;
        Mask = mask;
    }

    /// <summary>Caption, short caption and format string; a format mask (formatnimerka) is the mask.</summary>
    public AXBindableAttribute(string caption, string shortDisplayName = null, string format = null, string formatnimerka = null)
    {
        DisplayName = caption;
        if (shortDisplayName != null) ShortDisplayName = shortDisplayName;
        FormatString = format;
        if (formatnimerka != null) Mask = formatnimerka;
    }

    /// <summary>Caption, whether the member is offered in the filter, and its order there.</summary>
    public AXBindableAttribute(string caption, bool filter, int filterOrder)
    {
        DisplayName = caption;
        Filter = filter;
        FilterOrder = filterOrder;
    }

    public AXBindableAttribute(string caption, string mask, bool filter, int filterOrder) : this(caption, filter, filterOrder)
    {
        Mask = mask;
    }

    /// <summary>Captions given as a list; the first is the caption.</summary>
    public AXBindableAttribute(string[] nazvy)
    {
        DisplayName = nazvy?.FirstOrDefault();
    }

    public string DisplayName { get; set; }
    public string ShortDisplayName { get; set; }
    public string Mask { get; set; }
    public string FormatString { get; set; }
    public bool Filter { get; set; }
    public int FilterOrder { get; set; }
    /// <summary>The member is loaded only when it is read (delayed).</summary>
    public bool Delayed { get; set; }
    public bool Unique { get; set; }
    public AXDefaultOperatorEnum DefaultOperator { get; set; }

    /// <summary>
    /// TypeDescriptor.GetProperties(component, new Attribute[] { new AXBindableAttribute() }) lists the
    /// properties that carry the attribute whatever its values.
    /// </summary>
    public override bool Match(object obj) => obj is AXBindableAttribute;
}
