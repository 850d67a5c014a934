// Stand-in for TesseractOCR's enumerations: only the values the project uses, each with the
// tesseract command-line number it stands for.
namespace TesseractOCR.Enums
{
    public enum PageSegMode
    {
        Auto = 3
    }

    public enum EngineMode
    {
        Default = 3
    }
}
