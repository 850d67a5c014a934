namespace Alvilia.Komunikace.Core.KB.KB05.Model
{
    /// <summary>
    /// An account statement as listed for an account.
    /// </summary>
    public class Statement
    {
    }
}
