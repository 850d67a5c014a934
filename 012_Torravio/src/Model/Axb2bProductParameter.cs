using Torravio.Framework;

namespace Torravio.Model
{
    public class Axb2bProductParameter : Axb2bCodeName
    {
        public int? FilterOrder { get; set; }

        /// <summary>
        /// The enum is declared in Torravio.Framework, so this model depends on that namespace.
        /// </summary>
        public VzhledParametruProduktuEnum ControlType { get; set; }
    }
}
