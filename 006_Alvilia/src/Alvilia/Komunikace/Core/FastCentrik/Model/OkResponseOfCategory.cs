namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying Category.
    /// </summary>
    public class OkResponseOfCategory
    {
        public Category Item { get; set; }
    }
}
