/*
 * Attribute holding one model property name, set through its constructor.
 */
namespace Torravio.Framework;

public class AxModelNameAttribute : Attribute
{
    public string? ModelPropertyName { get; set; }

    public AxModelNameAttribute(string name)
    {
        ModelPropertyName = name;
    }
}
