/*
 * Maps an enum value to one of the strings given to an attribute, matching its name's position
 * among Enum.GetNames; an int indexer reads the strings by index instead.
 */
namespace Torravio.Framework;

public abstract class AXEnumDescriptionAttribute : Attribute
{
    string[] values;

    public string? this[Enum value]
    {
        get
        {
            int i = 0;
            var enumType = value.GetType();
            // An undefined value has no name, so nothing matches and the indexer returns null.
            string? name = Enum.GetName(enumType, value);
            foreach (string item in Enum.GetNames(enumType))
            {
                // Example: names A, B, C with args "x", "y", "z" give "y" for B, since B is at
                // position 1.
                if (name == item) { return values[i]; }
                i++;
            }

            return null;
        }
    }


    public string? this[int i]
    {
        get
        {
            if (i > 0 && i < values.Length)
            {
                return values[i];
            }

            return null;
        }
    }
    public AXEnumDescriptionAttribute(params string[] args)
    {
        values = args;
    }
}

public class AXEnumImagesDescriptionAttribute : AXEnumDescriptionAttribute
{ public AXEnumImagesDescriptionAttribute(params string[] args) : base(args) { } }

public class AXEnumCaptionsDescriptionAttribute : AXEnumDescriptionAttribute
{ public AXEnumCaptionsDescriptionAttribute(params string[] args) : base(args) { } }
