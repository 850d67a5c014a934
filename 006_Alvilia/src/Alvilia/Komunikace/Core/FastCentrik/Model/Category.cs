using System.Collections.Generic;

namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik Category as the API sends and takes it.
    /// </summary>
    public class Category
    {
        public string Code { get; set; }
        public string ParentCode { get; set; }
        public bool IsDisabled { get; set; }
        public List<CategoryLang> Descriptions { get; set; }
    }
}
