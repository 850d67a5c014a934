namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// Body of the GenerateCodes request.
    /// </summary>
    public class GenerateCodesRequest
    {
    }
}
