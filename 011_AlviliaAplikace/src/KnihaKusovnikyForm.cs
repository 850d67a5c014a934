/*
 * Book form over Kusovnik objects; it only forwards the optional task to FormKniha.
 */
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class KnihaKusovnikyForm : FormKniha<Kusovnik>
    {
        public KnihaKusovnikyForm(AXFormTask task = null) : base(task)
        {
        }
    }
}
