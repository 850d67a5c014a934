/*
 * Shows an application menu tree as a DevExpress accordion and turns clicks on leaf entries into a
 * Navigated event. A caller assigns Menu and calls Load, which clears the elements and rebuilds
 * them recursively through NastaveMenu, storing each menu node in its element's Tag. Nodes with
 * children become groups and nodes without children become clickable items. Clicking an item reads
 * the task and parameters from the node in its Tag, hides the menu of the hosting ribbon form,
 * pumps pending window messages and then calls Navigate, which raises Navigated for subscribers.
 */
using System;
using System.Linq;
using Torravio.Framework;
using Torravio.Win;
using Alvilia.Aplikace;
using DevExpress.XtraBars.Navigation;

namespace Alvilia.Win
{
    public class HamburgerMenu : AccordionControl
    {
        /// <summary>
        /// Wires the click and expand handlers once per instance, and allows only a single expanded
        /// element at a time.
        /// </summary>
        public HamburgerMenu() :base()
        {
            this.ScrollBarMode = ScrollBarMode.Default;
            this.ShowFilterControl = ShowFilterControl.Never;
            this.ElementClick += new ElementClickEventHandler(AccordionControl1_ElementClick);
            this.ExpandStateChanged += new ExpandStateChangedEventHandler(AccordionControl1_ExpandStateChanged);
            this.ExpandElementMode = ExpandElementMode.Single;
            
        }

        private void AccordionControl1_ExpandStateChanged(object sender, ExpandStateChangedEventArgs e)
        {
            if (e.Element.Expanded)
            {
                foreach (AccordionControlElement element in this.Elements)
                {
                    collapse(element, e.Element);
                }
            }
        }

        private void collapse(AccordionControlElement element, AccordionControlElement exclude)
        {
        }
        private bool contains(AccordionControlElement element, AccordionControlElement child)
        {
            if (element == child)
                return true;

            return element.Elements.Any(x => contains(x, child));
        }

        /// <summary>
        /// Raised by Navigate with the chosen task, serialization and parameter string; this is the
        /// control's only output for a menu selection.
        /// </summary>
        public event IAXNavigationHandler Navigated;

        /// <summary>
        /// Funkce pro navigaci na task 
        /// </summary>
        /// <param name="task">Task, na který se má ovládací prvek navigovat</param>
        /// <param name="serialization">Serialization, která se má aplikovat na task</param>
        /// <param name="parameters">Parametry, které se senou do tasku</param>
        public void Navigate(IAXTask task, IAXSerialization serialization, string parameters)
        {
            // With no subscribers, a navigation request is silently dropped.
            if (Navigated != null)
                Navigated(this, new IAXNavigationEventArgs() { SelectedTask = task, SelectedSerialization = serialization, Parameters = parameters });
        }

        private void AccordionControl1_ElementClick(object sender, ElementClickEventArgs e)
        {
            // Group elements, which are nodes that have children, are skipped, so only leaves
            // navigate. Elements whose Tag is not an AXMenuTree are also ignored.
            if (e.Element.Style == ElementStyle.Item && e.Element.Tag is AXMenuTree)
            {
                AXMenuTree axtree = (AXMenuTree)e.Element.Tag;
                IAXTask task = null;
                IAXSerialization serialization = null;
                string parameters = null;

                if (axtree != null)
                {
                    task = axtree.Task;
                    parameters = axtree.Parameters;
                }
                (this.FindForm() as AXFormHlavniRibbon)?.HideMenu();
                // Processes queued window messages so the hide takes visible effect before the
                // Navigated handlers run.
                System.Windows.Forms.Application.DoEvents();

                this.Navigate(task, serialization, parameters);
            }
        }
        /// <summary>
        /// Adds one element per child of the given node to the given collection, recursing into the
        /// new element's own collection. For a node with children A (which holds A1 and A2) and B,
        /// the result is a group A holding items A1 and A2, plus an item B. The passed node itself
        /// gets no element.
        /// </summary>
        private void NastaveMenu(AccordionControlElementCollection parent , AXMenuTree menu)
        {
            foreach (var item in menu.Items)
            {
                AccordionControlElement control = parent.Add();
                control.Text = item.Caption;
                control.ImageOptions.ImageUri = SvgImagesHelper.ToSvgUri(item.ImageName); ;
                control.Tag = item;
                if (item.Items.Any())
                {
                    control.Style = DevExpress.XtraBars.Navigation.ElementStyle.Group;
                    this.NastaveMenu(control.Elements, item);
                }
                else
                    control.Style = DevExpress.XtraBars.Navigation.ElementStyle.Item;
            }
        }
        /// <summary>
        /// Assigning a new tree does not rebuild the elements; Load must be called afterwards.
        /// </summary>
        public Torravio.Framework.AXMenuTree Menu { get; set; }

        /// <summary>
        /// Clears the elements first, so repeated calls replace the tree instead of duplicating it.
        /// A null Menu leaves the control empty.
        /// </summary>
        public void Load() 
        {
            this.Elements.Clear();
            if (Menu != null)
            {
                this.NastaveMenu(this.Elements, Menu);
            }
        }
    }
}
