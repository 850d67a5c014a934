namespace Alvilia.Komunikace;

/// <summary>
/// Class for GPE Sale request
/// </summary>
public class GpeSaleRequest : GpeMessage
{
    /// <summary>
    /// Sale amount in hundredths of the currency unit.
    /// </summary>
    public decimal Amount { get; set; }
    
    /// <summary>
    /// Variable symbol, sent only when it has at most 10 characters.
    /// </summary>
    public string VariableSymbol { get; set; }
    
    /// <summary>
    /// Cash back amount, sent only when greater than zero.
    /// </summary>
    public decimal Cashback { get; set; }
    
    /// <summary>
    /// Cash register document number (ECR ID).
    /// </summary>
    public string EcrIdentifier { get; set; }

    /// <summary>
    /// The amount is expected in hundredths already; the constructor does not scale it.
    /// </summary>
    public GpeSaleRequest(decimal amount, decimal cashback, string variableSymbol, string ecrIdentifier)
    {
        MessageType = "00";
        Amount = amount;
        Cashback = cashback;
        VariableSymbol = variableSymbol;
        EcrIdentifier = ecrIdentifier;
    }

    // Override Serialize method to include specific sale fields
    public override string Serialize()
    {
        // Rounded to a whole number with banker's rounding. For example, 1234.5 gives "1234".
        Fields["B"] = Math.Round(Amount,0).ToString();
        Fields["X"] = EcrIdentifier;
        // A variable symbol longer than 10 characters is silently left out instead of rejected.
        if (!string.IsNullOrEmpty(VariableSymbol) && VariableSymbol.Length <= 10)
        {
            Fields["S"] = VariableSymbol;
        }

        // Cashback of zero or less omits field b. It is rounded but not scaled.
        if (Cashback > 0)
        {
            Fields["b"] = Math.Round(Cashback, 0).ToString();
        }
        return base.Serialize();
    }
}
