// Stand-in for DevExpress.Services' mouse handler service (DevExpress isn't served): the service a control asks for
// its mouse handling (the scheduler registers its own), and the wrapper a program derives to change part of it.
namespace DevExpress.Services
{
    public interface IMouseHandlerService
    {
        void OnMouseWheel(DevExpress.Portable.Input.PortableMouseEventArgs e);
    }

    /// <summary>Passes each call to the service it wraps; a derived class overrides what it handles itself.</summary>
    public class MouseHandlerServiceWrapper : IMouseHandlerService
    {
        private readonly IMouseHandlerService service;

        public MouseHandlerServiceWrapper(IMouseHandlerService service) { this.service = service; }

        public virtual void OnMouseWheel(DevExpress.Portable.Input.PortableMouseEventArgs e) => service?.OnMouseWheel(e);
    }
}

namespace DevExpress.Portable.Input
{
    /// <summary>A mouse event as the services get it: where, and the wheel's turn (positive: away from the user).</summary>
    public class PortableMouseEventArgs : System.EventArgs
    {
        public PortableMouseEventArgs(int x, int y, int delta) { X = x; Y = y; Delta = delta; }

        public int X { get; }

        public int Y { get; }

        public int Delta { get; }
    }
}
