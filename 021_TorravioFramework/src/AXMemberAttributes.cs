namespace Torravio.Framework;

/// <summary>
/// Base of the attributes that name data types (<see cref="AXProxyAttribute"/> lists the types a rule or
/// metadata class serves).
/// </summary>
public class AXTypeAttribute : Attribute
{
    public AXTypeAttribute()
    {
    }

    public AXTypeAttribute(params Type[] types)
    {
        Types = types;
    }

    public Type[] Types { get; set; }
}

/// <summary>Maps a member onto a part of a calendar entry (start, end, subject, ...).</summary>
[AttributeUsage(AttributeTargets.Property)]
public class AXCalendarAttribute : Attribute
{
    public enum CalendarMappingEnum
    {
        Start,
        DateTimeStart = Start,
        End,
        DateTimeEnd = End,
        Subject,
        CalendarSubject,
        AllDayEvent,
        Frekvence,
        Min,
        Max,
    }

    public AXCalendarAttribute(CalendarMappingEnum mapping)
    {
        Mapping = mapping;
    }

    public CalendarMappingEnum Mapping { get; }
}

/// <summary>Marks the members that make a tree of the objects (the parent, the children, ...).</summary>
[AttributeUsage(AttributeTargets.Property)]
public class AXTreeAttribute : Attribute
{
    public enum TreeMappingEnum
    {
        Parent,
        Children,
        Childen = Children,
        ParentGiver,
        CollectionGiver,
        Key,
        Classic,
    }

    public AXTreeAttribute() : this(TreeMappingEnum.Parent)
    {
    }

    public AXTreeAttribute(TreeMappingEnum mappingMember)
    {
        MappingMember = mappingMember;
    }

    public TreeMappingEnum MappingMember { get; }
}

/// <summary>Marks the member whose value categorizes the objects; the category type is the member's type unless given.</summary>
[AttributeUsage(AttributeTargets.Property)]
public class AXCategoriziedByAttribute : Attribute
{
    public AXCategoriziedByAttribute()
    {
    }

    public AXCategoriziedByAttribute(Type categoryType)
    {
        CategoryType = categoryType;
    }

    public Type CategoryType { get; set; }
}

/// <summary>
/// The member's value in a view goes through the class's public static method named after the member plus
/// "Converter".
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class AXValueConverterAttribute : Attribute
{
}
