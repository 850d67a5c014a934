using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

/// <summary>
/// Default class for FormKnihaFakturDoslych objects.
/// </summary>
/// <remarks>
/// This class is usually used to provide special features for standard methods and event handling.
/// </remarks>
public class FormKnihaFakturDoslych : FormKniha<FakturaDosla>
{
    /// <summary>
    /// This object provides all information for application task processing.
    /// </summary>
    /// <param name="task">AXFormTask for inicialization</param>
    public FormKnihaFakturDoslych(AXFormTask? task = null) : base(task)
    {
    }
    /// <summary>
    /// Generating form menu.
    /// </summary>
    /// <remarks>
    /// In this method, the principle of forming a menu of the form is determined.
    /// </remarks>
    public override void GenerujMenu()
    {
        // Adds nothing to the base menu; this override is the place for menu items specific to
        // this book.
        base.GenerujMenu();
    }
}
