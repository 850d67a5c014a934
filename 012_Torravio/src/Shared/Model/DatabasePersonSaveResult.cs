/*
 * Immutable save outcome: Ok sets Success with a person id and an optional message, while Fail
 * clears Success and the id but keeps a message.
 */
namespace Torravio.Shared.Model;

public sealed record DatabasePersonSaveResult(bool Success, int? PersonId = null, string? Message = null)
{
    public static DatabasePersonSaveResult Ok(int personId, string? message = null)
    {
        return new DatabasePersonSaveResult(true, personId, message);
    }

    public static DatabasePersonSaveResult Fail(string message)
    {
        return new DatabasePersonSaveResult(false, null, message);
    }
}
