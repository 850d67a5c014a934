namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik resource (image or file) by its name.
    /// </summary>
    public class Resource
    {
        public string Name { get; set; }
    }
}
