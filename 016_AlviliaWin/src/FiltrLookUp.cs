using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Controls;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Win
{
    /// <summary>
    /// The lookup behind a filter value editor: records of one type, looked up on the filter's form through the
    /// framework's lookup control, for the editor that its editor provider has active. Written from its callers
    /// (AXFilterControl's reference columns; PodminkaFiltruWin's report condition values).
    /// </summary>
    public class FiltrLookUp : AXLookUpControl
    {
        public FiltrLookUp(Type dataType, AXForm form, IAXActiveEditorProvider editorProvider) : base(form)
        {
            SetDataType(dataType);
            if (typeof(XPBaseObject).IsAssignableFrom(dataType))
                LookupClassinfo = form.DataSpace.GetXPClassInfo(dataType);
            EditorProvider = editorProvider;
        }

        /// <summary>The lookup of a report condition's value: records of the condition's type, narrowed by its lookup criteria.</summary>
        public FiltrLookUp(IPodminkaSestavy podminka, AXForm form, IAXActiveEditorProvider editorProvider) : this(podminka.Typ, form, editorProvider)
        {
            Criteria = podminka.GetLookupCriteria();
        }

        /// <summary>The control whose active editor shows the looked-up value.</summary>
        public IAXActiveEditorProvider EditorProvider { get; }
    }
}
