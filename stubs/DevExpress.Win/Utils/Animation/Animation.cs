// Stand-in for DevExpress.Utils.Animation (DevExpress isn't served): animation settings are accepted and
// nothing is animated.
namespace DevExpress.Utils.Animation
{
    public enum WaitingAnimatorType { Default, Bar, Line, Ring }
}

namespace DevExpress.Utils.Animation
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Forms;

    public enum PushEffectOptions { FromLeft, FromRight, FromTop, FromBottom, FadeOut }

    public class WaitingIndicatorProperties
    {
        public string Caption { get; set; }
        public string Description { get; set; }
        public bool ShowCaption { get; set; } = true;
        public int AnimationElementCount { get; set; }
    }

    public class TransitionParameters
    {
        public PushEffectOptions EffectOptions { get; set; }
    }

    public abstract class BaseTransition
    {
        public TransitionParameters Parameters { get; } = new TransitionParameters();
    }

    public class FadeTransition : BaseTransition { }

    public class SlideFadeTransition : BaseTransition { }

    public class PushTransition : BaseTransition { }

    /// <summary>A transition as the manager's list hands it out.</summary>
    public interface ITransition
    {
        Control Control { get; set; }
    }

    public class Transition : ITransition
    {
        public Control Control { get; set; }
        public BaseTransition TransitionType { get; set; }
        public WaitingIndicatorProperties WaitingIndicatorProperties { get; } = new WaitingIndicatorProperties();
        public DefaultBoolean ShowWaitingIndicator { get; set; }
        public WaitingIndicatorProperties BarWaitingIndicatorProperties { get; } = new WaitingIndicatorProperties();
        public WaitingIndicatorProperties LineWaitingIndicatorProperties { get; } = new WaitingIndicatorProperties();
        public WaitingIndicatorProperties RingWaitingIndicatorProperties { get; } = new WaitingIndicatorProperties();
    }

    public class TransitionCollection : Collection<Transition>
    {
    }

    /// <summary>Animates nothing: a transition started and ended leaves the control as the code left it.</summary>
    public class TransitionManager : Component
    {
        public TransitionManager() { }
        public TransitionManager(IContainer container) => container?.Add(this);

        public TransitionCollection Transitions { get; } = new TransitionCollection();
        public bool ShowWaitingIndicator { get; set; }
        public int FrameInterval { get; set; }
        public int FrameCount { get; set; }
        public bool IsTransition { get; private set; }

        /// <summary>
        /// Only flips IsTransition here: the control is neither captured nor animated, and
        /// FrameCount, FrameInterval, the transition type and the waiting indicator settings go
        /// unused. In DevExpress, StartTransition snapshots the control and EndTransition plays the
        /// chosen transition to its new look.
        /// </summary>
        public void StartTransition(Control control) => IsTransition = true;

        public void EndTransition() => IsTransition = false;
    }
}
