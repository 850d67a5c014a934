/*
 * Control kinds for a product parameter, numbered 0 to 2: multichoice, singlechoice and slider.
 */
namespace Torravio.Framework
{
    public enum VzhledParametruProduktuEnum
    {
        multichoice,
        singlechoice,
        slider,
      
    }
}
