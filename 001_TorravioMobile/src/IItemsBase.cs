/*
 * The base contract for item sources, holding a settable full-text filter string.
 */
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Torravio.Mobile.Views;

namespace Torravio.Mobile
{
    public interface IItemsBase
    {
        string FulltextFilter { get; set; }
    }
}
