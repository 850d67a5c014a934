namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A category's texts in one language.
    /// </summary>
    public class CategoryLang
    {
        public string LanguageCode { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
