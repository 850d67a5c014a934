/*
 * Builds a form that shows one pivot viewer control under a small toolbar menu. Init runs the base
 * setup, then GenerateMenu, then creates and adds the viewer, so an override of GenerateMenu runs
 * before the viewer exists. The menu offers a close button that closes the form and a refresh
 * button that reloads its data. On disposal both handlers are detached and the buttons disposed.
 */
using System;

namespace Torravio.Framework.Application
{
    public class AXPivotOLAPForm : AXForm
    {
        AXViewerControl _Grid;
        public AXViewerControl Viewer
        {
            get
            {
                return _Grid;
            }
            set
            {
                _Grid = value;
            }
        }

        public AXPivotOLAPForm(AXFormTask task = null) : base(task)
        {

        }

        protected override void Init()
        {
            base.Init();

            GenerateMenu();

            Viewer = new AXViewerControl(this, "PivotGrid");
            Viewer.ViewerControlType = AXViewerControlType.Pivot;
            Add(Viewer);
        }

        protected virtual void GenerateMenu()
        {
            // The toolbar holds one top menu with two submenus: one holding the close button and
            // one holding the refresh button. The top menu and the editing submenu are created
            // with the same name.
            AXMenu editMenu = new AXMenu(this, "Seznam") { Caption = "Analýza" };
            ToolBar.Items.Add(editMenu);

            AXMenu fileMenu = new AXMenu(this, "Úloha") { Caption = "Okno" };
            editMenu.Items.Add(fileMenu);
            // The buttons are kept in fields so that Dispose can unhook their Clicked handlers.
            CloseMenuButton = new AXMenuButton(this, null);
            CloseMenuButton.LargeImage = Supervisor.GetLargeImage("Close");
            CloseMenuButton.SmallImage = Supervisor.GetSmallImage("Close");
            CloseMenuButton.Caption = "Zavřít záložku";
            CloseMenuButton.Clicked += CloseMenuButton_Clicked;
            CloseMenuButton.Enabled = true;
            fileMenu.Items.Add(CloseMenuButton);

            AXMenu editItemsMenu = new AXMenu(this, "Seznam") { Caption = "Editace" };
            editMenu.Items.Add(editItemsMenu);

            RefreshMenuButton = new AXMenuButton(this, null);
            RefreshMenuButton.LargeImage = Supervisor.GetLargeImage("Refresh");
            RefreshMenuButton.SmallImage = Supervisor.GetSmallImage("Refresh");
            RefreshMenuButton.Caption = "Obnovit";
            RefreshMenuButton.BeginGroup = true;
            RefreshMenuButton.Clicked += RefreshMenuButton_Clicked;
            editItemsMenu.Items.Add(RefreshMenuButton);
        }

        void RefreshMenuButton_Clicked(object sender, EventArgs e)
        {
            ReloadData();
        }

        AXMenuButton CloseMenuButton;

        AXMenuButton RefreshMenuButton;

        void CloseMenuButton_Clicked(object sender, EventArgs e)
        {
            Close(true);
        }

        protected override void Dispose(bool disposing)
        {
            // Only the disposing path unhooks and disposes the buttons, and each field is nulled
            // so a repeated Dispose skips it.
            if (disposing)
            {
                if (CloseMenuButton != null)
                {
                    CloseMenuButton.Clicked -= CloseMenuButton_Clicked;
                    CloseMenuButton.Dispose();
                    CloseMenuButton = null;
                }
                if (RefreshMenuButton != null)
                {
                    RefreshMenuButton.Clicked -= RefreshMenuButton_Clicked;
                    RefreshMenuButton.Dispose();
                    RefreshMenuButton = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
