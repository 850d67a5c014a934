/*
 * Holds the controls of a pane and limits which control types may be created from serialized form.
 * The permitted types are kept in one static list shared by every instance. It starts with the
 * built-in controls and grows through RegisterAXControl. ComponentTypes turns that list into a
 * fresh array on each read. Each created control is pointed at the collection's current Pane, so
 * Pane must be set before creation if the controls are to know their pane.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torravio.Framework.Application
{
    public class DataFieldsColl : AXSerializialbleCollection<AXControl>
    {
        public DataFieldsColl(AXForm form, string name = null) : base(form, name) { }
        public AXPane Pane { get; set; }
        public override bool DelayedLoading => true;
        /// <summary>
        /// Returns a fixed caption, whatever the collection contains.
        /// </summary>
        public override string ToString()
        {
            return "Komponenty";
        }
        /// <summary>
        /// A new array is built from Types on each access, so types registered later are seen by
        /// every later read.
        /// </summary>
        protected override Type[] ComponentTypes => Types.ToArray();
        /// <summary>
        /// This list is static and mutable: a type added here applies to every DataFieldsColl in
        /// the process.
        /// </summary>
        public static List<Type> Types = new List<Type> { typeof(AXPane)
                                                         ,typeof(AXColorControl)
                                                         ,typeof(AXTimeSpanComboControl)
                                                         ,typeof(AXBrowserControl)
                                                         ,typeof(AXTrackBarControl)
                                                         ,typeof(AXMonthControl)
                                                         ,typeof(AXSpinControl)
                                                         ,typeof(AXTimeControl)
                                                         ,typeof(AXTimeSpanControl)
                                                         ,typeof(AXCheckButtonControl)
                                                         ,typeof(AXCheckBoxControl)
                                                         ,typeof(AXRichTextControl)
                                                         ,typeof(AXSimpleGaugeControl)
                                                         ,typeof(AXSimpleGraphControl)
                                                         ,typeof(AXComboEdit)
                                                         ,typeof(AXMemoDataField)
                                                         ,typeof(AXCheckedLookUpControl)
                                                         ,typeof(AXDataTypeImageDataField)
                                                         ,typeof(AXCaptionDataField)
                                                         ,typeof(AXTextDataField)
                                                         ,typeof(AXDateTimeDataField)
                                                         ,typeof(AXViewerControl)
                                                         ,typeof(AXDokladControl)
                                                         ,typeof(AXCustomControl)
                                                         ,typeof(AXLookUpControl)
                                                         ,typeof(AXExplorerControl)
                                                         ,typeof(AXPivotViewControl)
                                                         ,typeof(AXLabelControl)
                                                         ,typeof(AXCategorizationControl)
                                                         };
        /// <summary>
        /// Accepts only strict subclasses of AXControl, because IsSubclassOf is false for AXControl
        /// itself. Other types, and types already in the list, are ignored without an error.
        /// </summary>
        public static void RegisterAXControl(Type type)
        {
            if (type.IsSubclassOf(typeof(AXControl)))
            {
                if (!Types.Contains(type))
                    Types.Add(type);
            }
        }
        /// <summary>
        /// The base handling runs first, then the new control's _Pane is set to this collection's
        /// current Pane; a null control is skipped.
        /// </summary>
        protected override void AfterComponentCreated(AXControl obj2add)
        {
            base.AfterComponentCreated(obj2add);
            if (obj2add != null)
            {
                obj2add._Pane = Pane;
            }
        }
    }




}
