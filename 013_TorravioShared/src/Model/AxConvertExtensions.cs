using System;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Conversion AxDataObjectBase.setvalue uses to bring a set value to the DTO member's type: the same type
    /// passes as is, null becomes the default, enums and IConvertible values go through Convert; a value that
    /// cannot be converted gives false and nothing is set.
    /// </summary>
    public static class AxConvertExtensions
    {
        public static bool ConvertObject<T, T2>(this object owner, T value, out T2 newValue)
        {
            newValue = default;
            if (value == null)
                return true;
            if (value is T2 same)
            {
                newValue = same;
                return true;
            }

            Type target = Nullable.GetUnderlyingType(typeof(T2)) ?? typeof(T2);
            try
            {
                object converted = target.IsEnum
                    ? (value is string s ? Enum.Parse(target, s) : Enum.ToObject(target, value))
                    : Convert.ChangeType(value, target);
                newValue = (T2)converted;
                return true;
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException || ex is ArgumentException)
            {
                return false;
            }
        }
    }
}
