// Stand-in for DevExpress' FlyoutAction (DevExpress isn't served): the caption and description a flyout
// shows as its message.
namespace DevExpress.XtraBars.Docking2010.Views.WindowsUI
{
    public class FlyoutAction
    {
        public string Caption { get; set; }
        public string Description { get; set; }
    }
}
