/*
 * Holds a cashback request of type 08; Serialize writes amount and cashback into fields B and C,
 * then currency, ECR id and variable symbol, before the base format.
 */
namespace Alvilia.Komunikace;

public class MonetCashbackRequest : MonetMessage
{
    public decimal Amount { get; set; }

    public decimal Cashback { get; set; }

    public string VariableSymbol { get; set; }

    public string EcrIdentifier { get; set; }

    public MonetCashbackRequest(decimal amount, decimal cashback, string variableSymbol, string ecrIdentifier)
    {
        MessageType = "08";
        Amount = amount;
        Cashback = cashback;
        VariableSymbol = variableSymbol;
        EcrIdentifier = ecrIdentifier;
    }

    public override string Serialize()
    {
        // Values are rounded to whole numbers, halves to even: 1250.5 becomes 1250.
        Fields["B"] = Math.Round(Amount, 0).ToString();
        Fields["C"] = Math.Round(Cashback, 0).ToString();
        AddCurrencyCode();
        AddAlternateId(EcrIdentifier);
        AddVariableSymbol(VariableSymbol);
        return base.Serialize();
    }
}
