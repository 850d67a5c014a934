/*
 * Typed AXValue that converts implicitly to T.
 */
namespace Torravio.Framework
{
  public class AXValue<T> : AXValue
  {
    public T Value => (T) base.Value;
    public AXValue(T value, string description = null): base(value, description)
    {
    }
    /// <summary>
    /// Reads Value, so converting a null AXValue&lt;T&gt; throws NullReferenceException.
    /// </summary>
    public static implicit operator T(AXValue<T> value)
    {
      return value.Value;
    }
  }
}
