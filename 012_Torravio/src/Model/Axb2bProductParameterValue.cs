/*
 * One parameter value of a product, with a display name, a filter order, a control kind and an
 * optional colour stored as an integer.
 */
using Torravio.Framework;

namespace Torravio.Model
{
    public class Axb2bProductParameterValue : Axb2bBase
    {
        public int? FilterOrder { get; set; }
        public int ParameterOid { get; set; }
        public string Value { get; set; }
        public string Nazev { get; set; }
        public VzhledParametruProduktuEnum ControlType { get; set; }
        public int? Color { get; set; }
    }
}
