namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A commodity's texts in one language.
    /// </summary>
    public class CommodityLang
    {
        public string LanguageCode { get; set; }
        public string Name { get; set; }
        public string Annotation { get; set; }
        public string Description { get; set; }
    }
}
