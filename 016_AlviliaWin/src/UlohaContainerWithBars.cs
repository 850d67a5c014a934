/*
 * Extends the task container with turning AXMenuItem trees into DevExpress bar items on its
 * BarManager. Groups and submenus are converted recursively, and checkbox and plain items are
 * mapped to matching bar items. The class also owns a components container that is released when
 * the control is disposed.
 */
using System.ComponentModel;
using DevExpress.XtraBars;
using System.Drawing;
using Torravio.Framework;
using Torravio.Win.Containers;
using DevExpress.XtraEditors.Controls;
using Torravio.Framework.Application;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Docking;
using Torravio.Win;

namespace Alvilia.Win
{
    public class UlohaContainerWithBars : UlohaContainer
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Both constructors run InitializeComponent after the base constructor.
        /// </summary>
        public UlohaContainerWithBars()
        {
            InitializeComponent();
        }

        public UlohaContainerWithBars(AXForm form) : base(form)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null when there is no BarManager; otherwise the type of item picks the result. A
        /// button group becomes a BarButtonGroup whose children are shown small without text. A
        /// menu becomes an AXBarSubItem whose visibility follows Visible, with children added
        /// recursively. A checkbox becomes an AXBarCheckItem, and anything else an AXBarButtonItem.
        /// Example: a menu with two plain items yields one sub item holding two button items.
        /// </summary>
        public DevExpress.XtraBars.BarItem GetMenuItem(AXMenuItem item)
        {
            if (BarManager != null)
            {
                if (item is AXMenuButtonGroup) 
                {
                    AXMenuButtonGroup group = (AXMenuButtonGroup)item;
                    DevExpress.XtraBars.BarButtonGroup barGroup = new DevExpress.XtraBars.BarButtonGroup(this.BarManager);
                    barGroup.Border = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
                    barGroup.Enabled = item.Enabled;
                    foreach (AXMenuItem si in group.Items)
                    {
                        DevExpress.XtraBars.BarItem subItem = GetMenuItem(si);
                        // Items inside a group always show only their small glyph, whatever their
                        // own style.
                        subItem.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithoutText;

                        barGroup.AddItem(subItem);
                    }
                    return barGroup;
                }
                
                if (item is AXMenu)
                {
                    var menu = (AXMenu)item;
                    AXBarSubItem subItem = new AXBarSubItem(BarManager, item.Caption)
                    {
                        AXMenuItem = item,
                        LargeGlyph = item.LargeImage,
                        Glyph = item.SmallImage
                    };
                    subItem.Enabled = item.Enabled;
                    // A hidden menu item stays in the bar but is set to Never, so it is not
                    // displayed.
                    subItem.Visibility = item.Visible ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;

                    foreach (AXMenuItem si in menu.Items)
                        subItem.AddItem(GetMenuItem(si));

                    return subItem;
                }
                
                if (item is AXMenuCheckBox)
                {
                    return new AXBarCheckItem(BarManager)
                    {
                        AXMenuItem = (AXMenuCheckBox)item,
                        Caption = item.Caption
                    };
                }
                
                //return custom barItem with support of ChangeArgs on OnItemPress event
                return new AXBarButtonItem(BarManager, item.Caption)
                {
                    AXMenuItem = item,
                    LargeGlyph = item.LargeImage,
                    Glyph = item.SmallImage
                };                
            }
            return null;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only if it exists; the base cleanup always runs afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Name = "UlohaContainerWithBars";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
