/*
 * Sale request of type 00; Serialize fills field B with the amount, then adds partial-approval
 * support, currency, ECR id and variable symbol, and hands on to the base format.
 */
namespace Alvilia.Komunikace;

public class MonetSaleRequest : MonetMessage
{
    public decimal Amount { get; set; }

    public string VariableSymbol { get; set; }

    public string EcrIdentifier { get; set; }

    public MonetSaleRequest(decimal amount, string variableSymbol, string ecrIdentifier)
    {
        MessageType = "00";
        Amount = amount;
        VariableSymbol = variableSymbol;
        EcrIdentifier = ecrIdentifier;
    }

    public override string Serialize()
    {
        // The amount is not scaled here, only rounded to a whole number, halves to even.
        Fields["B"] = Math.Round(Amount, 0).ToString();
        AddPartialApprovalSupport();
        AddCurrencyCode();
        AddAlternateId(EcrIdentifier);
        AddVariableSymbol(VariableSymbol);
        return base.Serialize();
    }
}
