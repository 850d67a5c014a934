namespace Alvilia.Komunikace.Core
{
    /// <summary>
    /// A product description in one more language, beside the model's own Name and Description.
    /// </summary>
    public class UnifiedProductDescription
    {
    }

    /// <summary>
    /// A product parameter as the source shop or supplier lists it.
    /// </summary>
    public class UnifiedProductParameter
    {
    }

    /// <summary>
    /// A product label (flag) as the source shop shows it.
    /// </summary>
    public class UnifiedProductLabel
    {
    }
}
