namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying GenerateCodesResponse.
    /// </summary>
    public class OkResponseOfGenerateCodesResponse
    {
    }
}
