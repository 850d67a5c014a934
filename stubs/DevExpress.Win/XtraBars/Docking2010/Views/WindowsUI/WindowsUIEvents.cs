// Stand-in for the event arguments and small types of DevExpress.XtraBars.Docking2010.Views.WindowsUI
// (DevExpress isn't served).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.ButtonPanel;

namespace DevExpress.XtraBars.Docking2010.Views.WindowsUI
{
    public enum NavigationMode { New, Back, FromPreviousPage, Refresh }

    public enum ActionType { Default, Navigation, Context }

    public enum ActionEdge { Default, Left, Right }

    [Flags]
    public enum ActionBehavior { Default = 0, HideBarOnClick = 1, UpdateBarOnClick = 2 }

    public class BaseNavigationEventArgs : EventArgs
    {
        public BaseNavigationEventArgs(IContentContainer source, IContentContainer target, BaseDocument document, NavigationMode mode)
        {
            Source = source; Target = target; Document = document; NavigationMode = mode;
        }

        public IContentContainer Source { get; }
        public IContentContainer Target { get; }
        public BaseDocument Document { get; }
        public NavigationMode NavigationMode { get; }
    }

    public class NavigationEventArgs : BaseNavigationEventArgs
    {
        public NavigationEventArgs(IContentContainer source, IContentContainer target, BaseDocument document, NavigationMode mode)
            : base(source, target, document, mode) { }

        /// <summary>The tag of the tile that led to the target, if a tile did.</summary>
        public object Tag { get; internal set; }
    }

    public delegate void NavigationEventHandler(object sender, NavigationEventArgs e);

    public class ContentContainerEventArgs : EventArgs
    {
        public ContentContainerEventArgs(IContentContainer container) => ContentContainer = container;
        public IContentContainer ContentContainer { get; }
    }

    public delegate void ContentContainerEventHandler(object sender, ContentContainerEventArgs e);

    public class FlyoutResultEventArgs : EventArgs
    {
        public FlyoutResultEventArgs(DialogResult result) => Result = result;
        public DialogResult Result { get; }
    }

    public delegate void FlyoutResultEventHandler(object sender, FlyoutResultEventArgs e);

    public class BackButtonClickEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void BackButtonClickEventHandler(object sender, BackButtonClickEventArgs e);

    public class NavigationBarsCancelEventArgs : CancelEventArgs
    {
    }

    public delegate void NavigationBarsCancelEventHandler(object sender, NavigationBarsCancelEventArgs e);

    public class ButtonInfo
    {
        public Rectangle Bounds { get; set; }
        public IBaseButton Button { get; set; }
    }

    public class CustomDrawBackButtonEventArgs : EventArgs
    {
        public ButtonInfo ButtonInfo { get; } = new ButtonInfo();
        public bool Handled { get; set; }
    }

    public delegate void CustomDrawBackButtonEventHandler(object sender, CustomDrawBackButtonEventArgs e);

    public class ContentContainerActionCustomizationEventArgs : EventArgs
    {
        public ContentContainerActionCustomizationEventArgs(IContentContainer container) => ContentContainer = container;
        public IContentContainer ContentContainer { get; }
    }

    public delegate void ContentContainerActionCustomizationEventHandler(object sender, ContentContainerActionCustomizationEventArgs e);

    public class DocumentHeaderClickEventArgs : DocumentEventArgs
    {
        public DocumentHeaderClickEventArgs(BaseDocument document) : base(document) { }
    }

    public delegate void DocumentHeaderClickEventHandler(object sender, DocumentHeaderClickEventArgs e);

    public class TileClickEventArgs : EventArgs
    {
        public TileClickEventArgs(BaseTile tile) => Tile = tile;
        public BaseTile Tile { get; }
        public bool Handled { get; set; }
    }

    public delegate void TileClickEventHandler(object sender, TileClickEventArgs e);

    public interface IContentContainerAction
    {
        string Caption { get; }
    }

    /// <summary>An action of the view's action bar, run by the code's delegates.</summary>
    public class DelegateAction : IContentContainerAction
    {
        private readonly Func<bool> canExecute;
        private readonly Action execute;

        public DelegateAction(Func<bool> canExecute, Action execute)
        {
            this.canExecute = canExecute;
            this.execute = execute;
        }

        public string Caption { get; set; }
        public ActionType Type { get; set; }
        public ActionEdge Edge { get; set; }
        public ActionBehavior Behavior { get; set; }

        public bool CanExecute() => canExecute == null || canExecute();

        public void Execute() => execute?.Invoke();
    }
}
