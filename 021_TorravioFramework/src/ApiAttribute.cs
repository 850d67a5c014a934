namespace Torravio.Framework;

/// <summary>
/// Marks a business-logic method that is offered through the application's API; a marker with no
/// members, any meaning comes from code that reads it.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class ApiAttribute : Attribute{
}
