/*
 * Wraps a value with a function that supplies its display text, and converts back to the wrapped
 * value implicitly.
 */
namespace Torravio.Framework;

public class DataToString<T>
{
    public T Data;
    private Func<T, string> toString;

    public DataToString(T data, Func<T, string> toString)
    {
        Data = data;
        this.toString = toString;
    }

    public static implicit operator T(DataToString<T> data)
    {
        return data.Data;
    }

    /// <summary>
    /// Without a function, this falls back to Object.ToString.
    /// </summary>
    public override string ToString()
    {
        if (toString != null) return toString(Data); return base.ToString();
    }
}
