/*
 * Keeps the selected MainPane tab in step with the DruhDokladu of a ZmenaMajetku document. The tab
 * switches when that property changes on a ZmenaMajetku in the data space, and when focus moves to
 * a ZmenaMajetku. Tabs are matched by caption against the enum's ToString text. Init and
 * GenerujMenu only call the base.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    public class FormZmenaMajetku : Forms.FormDoklad<ZmenaMajetku>
    {
        public FormZmenaMajetku(AXFormTask task = null)
            : base(task)
        {
        }
        protected override void Init()
        {
            base.Init();
        }
        public override void GenerujMenu()
        {
            base.GenerujMenu();
        }
        /// <summary>
        /// Base handling runs first. After that, only a DruhDokladu change switches the tab, and
        /// the changed object need not be the focused one.
        /// </summary>
        public override void OnObjectInDataSpaceChanged(ObjectChangeEventArgs e )
        {
            base.OnObjectInDataSpaceChanged(e);
            if (e.Object is ZmenaMajetku dokladzmenymajetku && e.PropertyName == nameof(ZmenaMajetku.DruhDokladu))
                MainPane.SelectedTabCaption = dokladzmenymajetku.DruhDokladu.ToString();
        }
        public override void OnFocusedDataChanged()
        {
            base.OnFocusedDataChanged();
            // Other focused objects leave the current tab unchanged.
            if (FocusedDataObject is ZmenaMajetku zmenaMajetku)
            {
                MainPane.SelectedTabCaption = zmenaMajetku.DruhDokladu.ToString();
            }
        }
    }
}
