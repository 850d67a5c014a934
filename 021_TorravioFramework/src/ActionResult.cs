namespace Torravio.Framework;

/// <summary>
/// The answer of a check or an action (a right, a recalculation): whether it holds or succeeded, and a
/// message for the user. It reads as a bool where one is expected.
/// </summary>
public class ActionResult
{
    public ActionResult(bool result, string message = null)
    {
        Result = result;
        Message = message;
    }

    public bool Result { get; }

    public string Message { get; }

    public static implicit operator bool(ActionResult actionResult) => actionResult?.Result ?? false;

    public static implicit operator ActionResult(bool result) => new ActionResult(result);

    public override string ToString() => Message ?? Result.ToString();
}
