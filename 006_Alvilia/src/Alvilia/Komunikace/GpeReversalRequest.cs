namespace Alvilia.Komunikace;

/// <summary>
/// Class for GPE Reversal request
/// </summary>
public class GpeReversalRequest : GpeMessage
{
    /// <summary>
    /// Reversal amount in hundredths of the currency unit.
    /// </summary>
    public decimal Amount { get; set; }
    
    /// <summary>
    /// Cash register document number (ECR ID).
    /// </summary>
    public string EcrIdentifier { get; set; }
    
    /// <summary>
    /// Authorization code from the previous transaction.
    /// </summary>
    public string AuthorizationCode { get; set; }
    
    public GpeReversalRequest(decimal amount, string ecrIdentifier, string authorizationCode)
    {
        MessageType = "10";
        // The amount is scaled to hundredths here, so callers pass currency units. For example,
        // 12.34 becomes 1234.
        Amount = amount*100;
        EcrIdentifier = ecrIdentifier;
        AuthorizationCode = authorizationCode;
    }

    // Override Serialize method to include specific reversal fields
    public override string Serialize()
    {
        // Rounded to whole hundredths; ToString uses the current culture.
        Fields["B"] = Math.Round(Amount, 0).ToString();
        Fields["X"] = EcrIdentifier;
        Fields["F"] = AuthorizationCode;
        return base.Serialize();
    }
}
