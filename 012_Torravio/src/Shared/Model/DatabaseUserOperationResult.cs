/*
 * Immutable outcome of a user operation: Ok may carry a message and an action URL, while Fail sets
 * Success to false with a message and leaves ActionUrl null.
 */
namespace Torravio.Shared.Model;

public sealed record DatabaseUserOperationResult(bool Success, string? Message = null, string? ActionUrl = null)
{
    public static DatabaseUserOperationResult Ok(string? message = null, string? actionUrl = null)
    {
        return new DatabaseUserOperationResult(true, message, actionUrl);
    }

    public static DatabaseUserOperationResult Fail(string message)
    {
        return new DatabaseUserOperationResult(false, message);
    }
}
