/*
 * Names the next field to go to and whether to move to the next row.
 */
using Torravio.Framework.Application;

namespace Torravio.Framework
{
  public class NavigationDecision
  {
    /// <summary>
    /// A plain string converts to a jump to that field within the same row.
    /// </summary>
    public static implicit operator NavigationDecision(string fieldName)
    { return new NavigationDecision(fieldName, false); }


    public NavigationDecision(string nextFieldName, bool moveNext = false)
    {
      NextFieldName = nextFieldName;
      MoveNextRow = moveNext;
    }

    public bool MoveNextRow { get; set; }
    public string NextFieldName { get; set; }
    public string PreviousFieldName { get; set; }
  }
}
