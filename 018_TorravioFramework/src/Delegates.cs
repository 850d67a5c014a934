/*
 * Declares delegate signatures for async operation requests, beacons, serialization changes,
 * progress, custom actions, criteria, lists and member-list updates, plus two callbacks that take
 * only an argument or nothing.
 */
using System.Threading.Tasks;
using Torravio.Framework.Application;

namespace Torravio.Framework
{
    public delegate void AXAsyncOperationRequestDelegate(object sender, AXAsyncOperationRequestArgs e);

    public delegate void AXBeaconShowDelegate(object sender, AXBeaconShowArgs e);

    /// <summary>
    /// Unlike the other handlers, this one returns a Task, so an invoker can await it. A multicast
    /// invocation returns only the last subscriber's task.
    /// </summary>
    public delegate Task AXChangeSerializationDelegate(object sender, AXChangeSerializationEventArgs e);

    public delegate void AXObjectArgumentFunctionDelegate(object argument);

    public delegate void AXParameterlessFunctionDelegate();

    public delegate void AXProgressRequestDelegate(object sender, AXProgressEventArgs e);

    public delegate void CustomActionHandler(object sender, CustomActionEventArgs e);

    public delegate void CustomCriteriaHandler(object sender, CustomCriteriaEventArgs e);

    public delegate void CustomListHandler(object sender, CustomListEventArgs e);

    public delegate void CustomUpdateMemberListHandler(object sender, UpdateMembersListEventArgs e);

    public delegate void CustomUserActionHandler(object sender, CustomUserActionEventArgs e);
}
