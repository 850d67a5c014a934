// Stand-in for DevExpress.XtraBars.Docking (DevExpress isn't served): a dock panel is a WinForms panel
// docked at an edge of its form, with its caption above its content.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Docking
{
    public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }

    public enum DockVisibility { Visible, Hidden, AutoHide }

    public class DockPanelEventArgs : EventArgs
    {
        public DockPanelEventArgs(DockPanel panel) => Panel = panel;
        public DockPanel Panel { get; }
    }

    public delegate void DockPanelEventHandler(object sender, DockPanelEventArgs e);

    public class VisibilityChangedEventArgs : DockPanelEventArgs
    {
        public VisibilityChangedEventArgs(DockPanel panel, DockVisibility visibility, DockVisibility oldVisibility) : base(panel)
        {
            Visibility = visibility; OldVisibility = oldVisibility;
        }
        public DockVisibility Visibility { get; }
        public DockVisibility OldVisibility { get; }
    }

    public delegate void VisibilityChangedEventHandler(object sender, VisibilityChangedEventArgs e);

    public class DockPanelCollection : Collection<DockPanel>
    {
        public void AddRange(DockPanel[] panels) { foreach (var p in panels) Add(p); }
    }

    public class DockManager : Component, ISupportInitialize
    {
        public DockManager() { }

        public DockManager(IContainer container) => container?.Add(this);

        public ContainerControl Form { get; set; }

        public DockPanelCollection Panels { get; } = new DockPanelCollection();

        /// <summary>
        /// Returns every panel in this stub, unlike DevExpress, where RootPanels holds only the
        /// panels not nested in another panel.
        /// </summary>
        public DockPanelCollection RootPanels => Panels;

        public List<string> TopZIndexControls { get; } = new List<string>();

        public event VisibilityChangedEventHandler VisibilityChanged;

        public event DockPanelEventHandler ClosingPanel;

        public event DockPanelEventHandler ClosedPanel;

        internal void RaiseVisibilityChanged(VisibilityChangedEventArgs e) => VisibilityChanged?.Invoke(this, e);

        internal void RaiseClosed(DockPanel panel)
        {
            // Raised only after the panel is already hidden, with no way to cancel, unlike
            // DevExpress, where ClosingPanel comes before the close and can cancel it.
            ClosingPanel?.Invoke(this, new DockPanelEventArgs(panel));
            ClosedPanel?.Invoke(this, new DockPanelEventArgs(panel));
        }

        /// <summary>Makes a panel docked at the side of the form.</summary>
        public DockPanel AddPanel(DockingStyle dock)
        {
            var panel = new DockPanel { DockManager = this, Dock = dock };
            Panels.Add(panel);
            Form?.Controls.Add(panel);
            return panel;
        }

        public void BeginInit() { }

        public void EndInit() { }
    }

    /// <summary>The panel that holds a dock panel's content.</summary>
    public class ControlContainer : Panel
    {
    }

    public class DockPanel : Panel
    {
        private readonly Label caption = new Label { Dock = DockStyle.Top, Height = 22, TextAlign = ContentAlignment.MiddleLeft, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private DockVisibility visibility;

        public DockPanel()
        {
            Width = 200;
            Controls.Add(caption);
        }

        public DockManager DockManager { get; set; }

        public Guid ID { get; set; } = Guid.NewGuid();

        public Size FloatSize { get; set; }

        public Point FloatLocation { get; set; }

        public Size OriginalSize { get; set; }

        public override string Text
        {
            get => caption.Text;
            set => caption.Text = value;
        }

        public new DockingStyle Dock
        {
            get => base.Dock == DockStyle.Top ? DockingStyle.Top : base.Dock == DockStyle.Bottom ? DockingStyle.Bottom
                : base.Dock == DockStyle.Left ? DockingStyle.Left : base.Dock == DockStyle.Right ? DockingStyle.Right
                : base.Dock == DockStyle.Fill ? DockingStyle.Fill : DockingStyle.Float;
            // Float maps to no docking here rather than to a floating window as in DevExpress.
            set => base.Dock = value == DockingStyle.Top ? DockStyle.Top : value == DockingStyle.Bottom ? DockStyle.Bottom
                : value == DockingStyle.Left ? DockStyle.Left : value == DockingStyle.Right ? DockStyle.Right
                : value == DockingStyle.Fill ? DockStyle.Fill : DockStyle.None;
        }

        public DockVisibility Visibility
        {
            get => visibility;
            set
            {
                DockVisibility old = visibility;
                visibility = value;
                // AutoHide just shows the panel in this stub, unlike DevExpress, which collapses
                // it to a tab at its edge.
                Visible = value != DockVisibility.Hidden;
                if (old != value)
                    DockManager?.RaiseVisibilityChanged(new VisibilityChangedEventArgs(this, value, old));
            }
        }

        public ControlContainer ControlContainer => Controls.OfType<ControlContainer>();

        public void Close()
        {
            Visibility = DockVisibility.Hidden;
            DockManager?.RaiseClosed(this);
        }

        public void Show() => Visibility = DockVisibility.Visible;

        /// <summary>Content goes under the caption.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control != caption)
                e.Control.BringToFront();
        }
    }

    internal static class ControlsExtensions
    {
        public static T OfType<T>(this Control.ControlCollection controls) where T : Control
        {
            foreach (Control c in controls)
                if (c is T t)
                    return t;
            return null;
        }
    }
}
