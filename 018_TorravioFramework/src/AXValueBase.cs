namespace Torravio.Framework
{
    /// <summary>
    /// A value with its description, as offered in lists and menus (AXValue&lt;T&gt; types the value);
    /// it shows as its description.
    /// </summary>
    public class AXValue
    {
        public AXValue(object value, string description = null)
        {
            Value = value;
            Description = description;
        }

        public object Value { get; }

        public string Description { get; set; }

        public bool Enabled { get; set; } = true;

        public override string ToString() => Description ?? Value?.ToString();
    }
}
